using Xunit;

// The host stand-in keeps one model, one work plane and one selection for the whole process,
// as the host does, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
