// Stand-in for the maker's licence service (pelnovel.Security): the plug-in names itself and asks for permission; this stand-in always refuses.
namespace pelnovel
{
    public class Security
    {
        private static readonly Security instance = new Security();

        public static Security GetInstance()
        {
            return instance;
        }

        public string SecretProgramNameString { get; set; }

        public string SecretVersionNumberString { get; set; }

        /// <summary>No licence can be had here: permission is never granted.</summary>
        public bool ObtainPermission(bool showDialog)
        {
            return false;
        }
    }
}
