using System;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
    /// <summary>
    /// The migration log's entry for one file of a migrated project: whether the file was
    /// migrated.
    /// </summary>
    [Serializable()]
    public class MigratedProjectFile
    {
        public bool Success { get; set; }
    }
}
