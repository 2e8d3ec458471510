namespace Library
{
    internal static class GeometryDemo
    {
        /// <summary>Filled by the issue on cut angles and unfolding.</summary>
        public static void Run() { }
    }
}
