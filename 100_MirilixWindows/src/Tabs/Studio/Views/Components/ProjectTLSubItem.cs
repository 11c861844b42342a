/*
 * Root row for a project: it reuses the folder sub-item for folder ID 0, draws the Project icon at
 * unscaled ImageScalingSize and shows NullIcon as the sync overlay.
 */
using System.Drawing;
using Mirilix.Studio.Client;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.Studio.Views.Services;

namespace Mirilix.Windows.Tabs.Studio.Views.Components
{
	public class ProjectTLSubItem : ProjectFolderTLSubItem
	{
		public ProjectTLSubItem(IProjectContext pProjectContext) : base(pProjectContext, pProjectContext.FindFolderByID(0))
		{
		}

		protected override SizeF GetIconRect()
		{
			return FormsUtil.ImageScalingSize;
		}

		public override Image Icon
		{
			get
			{
				return StudioIcons.Project;
			}
		}

		public override Image SyncOverlay
		{
			get
			{
				return StudioIcons.NullIcon;
			}
		}
	}
}
