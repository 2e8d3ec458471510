namespace Tekla.Structures.Geometry3d { class _N {} }
namespace Tekla.Structures.Solid { class _N {} }
