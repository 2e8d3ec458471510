namespace Library
{
    internal static class DialogsDemo
    {
        /// <summary>Filled by the issue on the log, the message dialog and the serial dialog.</summary>
        public static void Run() { }
    }
}
