using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dialogs.Actions
{
    /// <summary>
    /// The document-management file a launch action opens: the system that holds it and its path
    /// there. While the actions dialog holds one, the file is not looked for on disk.
    /// </summary>
    internal class DMSLaunchTarget
    {
        public DMSLaunchTarget(ADMS pDMS, string pDMSPath)
        {
            DMS = pDMS;
            DMSPath = pDMSPath;
        }

        public ADMS DMS { get; }

        public string DMSPath { get; }
    }
}
