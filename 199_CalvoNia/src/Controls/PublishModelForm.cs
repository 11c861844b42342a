using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalvoNia.Config;
using CalvoNia.Events;
using CalvoNia.Project;

namespace CalvoNia.Controls
{
    /// <summary>
    /// The publish window: the user picks a project, names the model and ticks the sheets to
    /// publish. Publish raises PublishModel with the choices; Reload asks the caller for a fresh
    /// project list (handed back through ReloadProjectsDropDown); Logout ends the session.
    /// </summary>
    public class PublishModelForm : Form
    {
        public event EventHandler<PublishModelEventArgs> PublishModel;
        public event EventHandler<ReloadProjectsEventArgs> ReloadProjects;
        public event EventHandler Logout;

        private readonly PluginConfig pluginConfig;
        private ComboBox projectsComboBox;
        private TextBox modelNameTextBox;
        private CheckedListBox sheetsListBox;
        private Button publishButton;
        private Button reloadButton;
        private Button logoutButton;

        public PublishModelForm(PluginConfig pluginConfig, List<Project.Project> projects, List<Sheet.Sheet> sheets)
        {
            this.pluginConfig = pluginConfig;

            this.projectsComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
            this.modelNameTextBox = new TextBox { Dock = DockStyle.Top, Text = DocumentName() };
            this.sheetsListBox = new CheckedListBox { Dock = DockStyle.Fill, DisplayMember = "Title", CheckOnClick = true };
            this.publishButton = new Button { Dock = DockStyle.Bottom, Text = "Publish" };
            this.reloadButton = new Button { Dock = DockStyle.Bottom, Text = "Reload projects" };
            this.logoutButton = new Button { Dock = DockStyle.Bottom, Text = "Logout" };

            this.publishButton.Click += this.publishButton_Click;
            this.reloadButton.Click += (s, e) => this.ReloadProjects?.Invoke(this, new ReloadProjectsEventArgs());
            this.logoutButton.Click += (s, e) => this.Logout?.Invoke(this, EventArgs.Empty);

            this.Text = "Publish model";
            this.ClientSize = new System.Drawing.Size(420, 480);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(this.sheetsListBox);
            this.Controls.Add(this.modelNameTextBox);
            this.Controls.Add(this.projectsComboBox);
            this.Controls.Add(this.publishButton);
            this.Controls.Add(this.reloadButton);
            this.Controls.Add(this.logoutButton);

            this.ReloadProjectsDropDown(projects);
            foreach (Sheet.Sheet sheet in sheets)
                this.sheetsListBox.Items.Add(sheet);
        }

        public void ReloadProjectsDropDown(List<Project.Project> projects)
        {
            this.projectsComboBox.Items.Clear();
            foreach (Project.Project project in projects)
                this.projectsComboBox.Items.Add(project);
            if (this.projectsComboBox.Items.Count > 0)
                this.projectsComboBox.SelectedIndex = 0;
        }

        private static string DocumentName()
        {
            Autodesk.Revit.DB.Document document = Utils.WelvoDorSystem.Instance.GetDocument();
            return document == null ? String.Empty : System.IO.Path.GetFileNameWithoutExtension(document.PathName);
        }

        private void publishButton_Click(object sender, EventArgs e)
        {
            Project.Project project = this.projectsComboBox.SelectedItem as Project.Project;
            string modelName = this.modelNameTextBox.Text;
            // An existing model of the project with the same name is written over; otherwise a new one is made.
            Model model = project?.Models?.FirstOrDefault(m => m.Name == modelName);
            List<string> disciplines = (this.pluginConfig.Disciplines ?? new List<Discipline>()).Select(d => d.Name).ToList();
            List<Sheet.Sheet> sheets = this.sheetsListBox.CheckedItems.Cast<Sheet.Sheet>().ToList();
            UploadType uploadType = this.pluginConfig.UseAsExternalPlugin ? UploadType.External : UploadType.Standard;

            this.PublishModel?.Invoke(this, new PublishModelEventArgs(
                project?.Id,
                project?.Name,
                model?.Id,
                modelName,
                disciplines,
                model == null ? DbAccessMode.WRITE : DbAccessMode.OVERWRITE,
                sheets,
                uploadType,
                null));
        }
    }
}
