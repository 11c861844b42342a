using System.Windows.Forms;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.DMS;
using DMSManager = Mirilix.Framework.DMS.DMSManager;
using Mirilix.Core.RecentsDb;

using System.IO;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// A RecenItem object represents a single RecentItem inside the fileManager
    /// </summary>
    public abstract class RecentItem : BaseItem
    {
        public const int FOLDER_INDENT = 0;
        /// <summary>
        /// File rows are indented by a scaled 28 units, while folder rows get no indent.
        /// </summary>
        public static readonly int FILE_INDENT = FormsUtil.ScaleUIHiRes(28);

        protected RecentDbItem m_oDbItem;

        public RecentItem(IWinDMSManager dmsManager) : base(dmsManager)
        {
            this.m_oDbItem = null;
        }

        public virtual string NameSimple
        {
            get
            {
                string name = this.Name;
                // A null name is returned as is, so callers that search on NameSimple must handle
                // null.
                if (name == null) return name;

                string path = this.Path;

                // In theory we want to use the DMS manager for GetFileName() here.
                // But NameSimple isn't only used for presentation; it's also used in searches.
                string fullPath = StudioPathString.Combine(path, name);

                // Studio project paths are checked first, so a path that validates as a Studio
                // path never reaches the DMS checks below.
                if (StudioPathString.Validate(fullPath))
                    return System.IO.Path.GetFileName(StudioPathString.FromString(fullPath).ToString());

                if (DMSManager.IsProjectWise(path))
                    return System.IO.Path.GetFileNameWithoutExtension(name);

                return name;
            }
        }

        public override string FullPathSimple
        {
            get
            {
                string path = this.Path;
                string name = this.Name;

                // When there is no name, the path alone is returned, and that path may itself be
                // null.
                if (name == null)
                    return path == null ? null : path;

                if (path == null)
                    return name;

                var fullPath = StudioPathString.Combine(path, name);

                if (StudioPathString.Validate(fullPath))
                    return StudioPathString.FromString(fullPath).ToString();

                // ProjectWise entries are shown without their extension, and the combined full
                // path drops it as well, so it matches what NameSimple returns.
                if (DMSManager.IsProjectWise(path))
                    return System.IO.Path.Combine(path, System.IO.Path.GetFileNameWithoutExtension(name));

                // don't apply IO.Path transformations to path that stand a chance of being SharePoint.
                if (DMSManager.IsSharePoint(path))
                    return path + "/" + name;

                return System.IO.Path.Combine(path, name);
            }
        }

        protected override void OnMouseSelect(object sender, MouseEventArgs e)
        {
            // Passing a null bool leaves the reopen option to LoadRecent.
            Revu.Application.RecentFileManager.LoadRecent(this, default(bool?));
        }
        
    }
}
