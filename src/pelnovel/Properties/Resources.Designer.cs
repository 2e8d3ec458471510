namespace pelnovel.Properties
{
    /// <summary>The texts of the log, read from Resources.resx.</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("pelnovel.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static string LogInfoMessage
        {
            get { return ResourceManager.GetString("LogInfoMessage"); }
        }

        internal static string LogWarningMessage
        {
            get { return ResourceManager.GetString("LogWarningMessage"); }
        }

        internal static string LogErrorMessage
        {
            get { return ResourceManager.GetString("LogErrorMessage"); }
        }

        internal static string LogMessageSessionStart
        {
            get { return ResourceManager.GetString("LogMessageSessionStart"); }
        }

        internal static string LogColumnEventtype
        {
            get { return ResourceManager.GetString("LogColumnEventtype"); }
        }

        internal static string LogColumnProcessGUID
        {
            get { return ResourceManager.GetString("LogColumnProcessGUID"); }
        }

        internal static string LogColumnEvent
        {
            get { return ResourceManager.GetString("LogColumnEvent"); }
        }

        internal static string LogColumnParentGUID
        {
            get { return ResourceManager.GetString("LogColumnParentGUID"); }
        }

        internal static string LogColumnParentName
        {
            get { return ResourceManager.GetString("LogColumnParentName"); }
        }

        internal static string LogColumnParentProfile
        {
            get { return ResourceManager.GetString("LogColumnParentProfile"); }
        }

        internal static string LogColumnSummary
        {
            get { return ResourceManager.GetString("LogColumnSummary"); }
        }
    }
}
