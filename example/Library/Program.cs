// One short example of the pelnovel library, in the host stand-in:
//   Library.exe geometry   prints the cut angles of a beam and the unfolded segments of a rebar
//   Library.exe dialogs    shows the log control with its window, the message dialog and the serial dialog
using System;

namespace Library
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string what = args.Length > 0 ? args[0] : "geometry";
            if (what == "geometry")
                GeometryDemo.Run();
            else if (what == "dialogs")
                DialogsDemo.Run();
            else
            {
                Console.Error.WriteLine("usage: Library.exe geometry|dialogs");
                return 2;
            }
            return 0;
        }
    }
}
