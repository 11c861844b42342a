/*
 * Dialog that lists projects with checkboxes and passes the user's choices to a migration
 * controller, while listening to the model for loaded projects and changes to the scheduled set.
 * On load it subscribes to the model's two events, scales the column widths for high DPI, then
 * asks the controller to load projects. Loaded projects arrive through the model event, are added
 * to the list as checked, and are each reported to the controller as checked. When the scheduled
 * set changes, OK is enabled only while at least one row is checked. Both subscriptions are
 * removed when the form closes.
 */
using Mirilix.Framework.Dialogs;
using DradeZa;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Models;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using Redline = Mirilix.Framework.Redline;
    using Project = Mirilix.Studio.Data.ResponseObjects.Project;
    public partial class MigrationOptionsView : Dialog, IMigrationOptionsView
    {
        /// <summary>
        /// Shared with the controller. It raises the events this view listens to.
        /// </summary>
        private readonly IMigrationOptionsModel model;
        /// <summary>
        /// Set at most once, or created on first read. See Controller.
        /// </summary>
        private IMigrationOptionsController controller;

        public MigrationOptionsView(IMigrationOptionsModel pModel)
        {
            model = pModel;

            InitializeComponent();
        }

        /// <summary>
        /// The projects sequence is enumerated twice, once to build rows and once to notify the
        /// controller, so a lazily produced sequence runs twice.
        /// </summary>
        public void AddItems(System.Collections.Generic.IEnumerable<Project> projects)
        {
            var listViewItems = projects.Select((Project aProject) =>
            {
                // Column order matches the designer's header order: public ID, then name. Tag
                // keeps the project so OnItemChecked can map a row back to it.
                var item = new ListViewItem(new[] { aProject.PublicID, aProject.Name });
                item.Tag = aProject;
                item.Checked = true;

                return item;
            }).ToArray();

            bufferedListViewProjects.SuspendLayout();
            bufferedListViewProjects.Items.AddRange(listViewItems);
            bufferedListViewProjects.ResumeLayout();

            // Every added project is reported to the controller as checked, matching the rows,
            // which are all created checked.
            foreach (var project in projects)
            {
                Controller.Check(project);
            }
        }

        /// <summary>
        /// Can be assigned once with a non-null value, and only before the first read. The first
        /// read with nothing assigned creates a default controller over the model, and any later
        /// set then throws InvalidOperationException. A custom controller must therefore be set
        /// before the form loads.
        /// </summary>
        public IMigrationOptionsController Controller
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (controller != null)
                {
                    throw new InvalidOperationException();
                }

                controller = value;
            }

            get
            {
                if (controller == null)
                {
                    controller = new MigrationOptionsController(model);
                }

                return controller;
            }
        }

        private void OnProjectsLoaded(object aSender, ItemsLoadedEventArgs<Project> aEventArgs)
        {
            if (InvokeRequired)
            {
                // Marshals asynchronously to the form's thread. AddItems then runs later on the UI
                // thread, not before this handler returns.
                BeginInvoke(new System.EventHandler<ItemsLoadedEventArgs<Project>>(OnProjectsLoaded),
                    new[] { aSender, aEventArgs });

                return;
            }

            AddItems(aEventArgs.LoadedItems);
        }

        private void OnScheduledProjectsChanged(object aSender, EventArgs aEventArgs)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new System.EventHandler<EventArgs>(OnScheduledProjectsChanged),
                    new[] { aSender, aEventArgs });

                return;
            }

            // OK depends on the checkbox state of the rows, not on the contents of the model.
            var listViewItems = bufferedListViewProjects.Items.OfType<ListViewItem>()
                .Where(item => item.Checked)
                .ToArray();

            buttonOK.Enabled = listViewItems.Any();
        }

        private void OnLoadEvent(object aSender, EventArgs aEventArgs)
        {
            // Subscribing before LoadProjects means a ProjectsLoadedEvent raised during that call
            // still reaches this view.
            model.ScheduledProjectsChangedEvent += OnScheduledProjectsChanged;
            model.ProjectsLoadedEvent += OnProjectsLoaded;

            //hi-res
            columnHeaderProjectID.Width = FormsUtil.ScaleUIHiRes(columnHeaderProjectID.Width);
            columnHeaderProjectName.Width = FormsUtil.ScaleUIHiRes(columnHeaderProjectName.Width);

            Controller.LoadProjects();
        }

        private void OnFormClosedEvent(object aSender, FormClosedEventArgs aEventArgs)
        {
            // Detaches from the model, which may outlive this dialog, so later model events do not
            // reach a closed form.
            model.ScheduledProjectsChangedEvent -= OnScheduledProjectsChanged;
            model.ProjectsLoadedEvent -= OnProjectsLoaded;
        }

        private void OnItemChecked(object aSender, ItemCheckedEventArgs aEventArgs)
        {
            // If a row's Tag is not a Project, null is passed to the controller.
            var project = aEventArgs.Item.Tag as Project;

            if (aEventArgs.Item.Checked)
            {
                Controller.Check(project);
            }
            else
            {
                Controller.Uncheck(project);
            }
        }

        /// <summary>
        /// Asks for confirmation first. Yes sets Cancel, which closes the modal dialog. Any other
        /// answer sets None, so the dialog stays open.
        /// </summary>
        private void OnCancelClickEvent(object aSender, EventArgs aEventArgs)
        {
            using (var dialog = new DialogQuestion())
            {
                dialog.SetupQuestion(Resources.StrCancelMigration, Resources.WarnStrByChoosingNotToMigratePendingChangesMayBeLost,
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                var result = dialog.ShowDialog(Redline.Core.DMSManager.ParentForm);

                switch (result)
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        break;
                    default:
                        DialogResult = System.Windows.Forms.DialogResult.None;
                        break;
                }
            }
        }

        /// <summary>
        /// On Yes the controller records the skip, and the dialog then closes with Cancel.
        /// MigrationWorkflow treats any result other than OK as cancellation and throws
        /// OperationCanceledException.
        /// </summary>
        private void OnSkipClickEvent(object aSender, EventArgs aEventArgs)
        {
            using (var dialog = new DialogQuestion())
            {
                dialog.SetupQuestion(Resources.StrSkipMigration, Resources.StrAreYouSureYouWantToSkipMigration,
                    DialogQuestion.DialogQuestionEnum.Yes_No);

                var result = dialog.ShowDialog(Redline.Core.DMSManager.ParentForm);

                switch (result)
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        Controller.SkipMigration();
                        DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        break;
                    default:
                        DialogResult = System.Windows.Forms.DialogResult.None;
                        break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region IDialog Members

        /// <summary>
        /// These explicit IDialog members forward to the Form's Show and ShowDialog overloads.
        /// </summary>
        void IDialog.Show(System.Windows.Forms.IWin32Window aOwner)
        {
            Show(aOwner);
        }

        System.Windows.Forms.DialogResult IDialog.ShowDialog()
        {
            return ShowDialog();
        }

        System.Windows.Forms.DialogResult IDialog.ShowDialog(System.Windows.Forms.IWin32Window aOwner)
        {
            return ShowDialog(aOwner);
        }

        #endregion
    }
}
