using System.Reflection;
using System.Runtime.CompilerServices;

namespace pelnovel
{
    /// <summary>
    /// The host's values of plug-in attributes that were never set, and the tool's version text.
    /// </summary>
    public static class Constants
    {
        /// <summary>The host's value of a number that was never set.</summary>
        public const int DEF = int.MinValue;

        /// <summary>The host's value of a string that was never set.</summary>
        public const string DEF_STR = "";

        /// <summary>The version of the assembly that asks, as the dialog shows it.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetProtectedVersion()
        {
            return Assembly.GetCallingAssembly().GetName().Version.ToString();
        }
    }
}
