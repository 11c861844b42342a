/*
 * Passes project migration choices through to the model given at construction. Checking a project
 * schedules it, unchecking unschedules it, and loading and skipping are forwarded unchanged.
 */
using static DradeZa.APreferences;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Controllers
{
	using Project = Mirilix.Studio.Data.ResponseObjects.Project;
	public class MigrationOptionsController : IMigrationOptionsController
	{
		public MigrationOptionsController(IMigrationOptionsModel pModel)
		{
			this.model = pModel;
		}

		public void LoadProjects()
		{
			this.Model.LoadProjects();
		}

		/// <summary>
		/// Check and Uncheck map the view's checkbox state onto ScheduleItem and UnscheduleItem for
		/// the same project object.
		/// </summary>
		public void Check(Project pProject)
		{
			this.Model.ScheduleItem(pProject);
		}

		public void Uncheck(Project pProject)
		{
			this.Model.UnscheduleItem(pProject);
		}

		public IMigrationOptionsModel Model
		{
			get
			{
				return this.model;
			}
		}

		public void SkipMigration()
		{
			this.Model.SkipMigration();
		}

		private readonly IMigrationOptionsModel model;
	}
}
