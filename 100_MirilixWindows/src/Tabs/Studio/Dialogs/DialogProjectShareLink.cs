using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using CreateShareLinkDto = Mirilix.Studio.API.Client.Model.Share.CreateShareLinkDto;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Asks how a project file is shared (an expiry date, a password, flattened markups) and, on
    /// OK, has the server make the share link; LinkURL then holds it. A failure is shown and the
    /// dialog stays open.
    /// </summary>
    public class DialogProjectShareLink : Dialog
    {
        private readonly IStudioProjectFile _projectFile;

        private Label labelFile;
        private CheckBox checkBoxExpires;
        private DateTimePicker dateTimePickerExpires;
        private CheckBox checkBoxPassword;
        private TextBox textBoxPassword;
        private CheckBox checkBoxFlatten;

        public DialogProjectShareLink(IStudioProjectFile pProjectFile)
        {
            _projectFile = pProjectFile ?? throw new ArgumentNullException(nameof(pProjectFile));
            InitializeComponent();
            Text = Properties.Resources.StrShareLink;
            labelFile.Text = pProjectFile.Name;
        }

        /// <summary>
        /// The link the server made; null until OK succeeded.
        /// </summary>
        public string LinkURL { get; private set; }

        /// <summary>
        /// The link stops working at the end of this day; null when it does not expire.
        /// </summary>
        public DateTime? Expires => checkBoxExpires.Checked ? dateTimePickerExpires.Value.Date.AddDays(1).AddTicks(-1) : (DateTime?)null;

        /// <summary>
        /// The password the link asks for; null when it asks for none (an empty box asks for none).
        /// </summary>
        public string Password => checkBoxPassword.Checked && !string.IsNullOrEmpty(textBoxPassword.Text) ? textBoxPassword.Text : null;

        public bool Flatten => checkBoxFlatten.Checked;

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (Expires.HasValue && Expires.Value < DateTime.Now)
            {
                Redline.Core.DoErrorMessage(CoreLoc.Translated.StrPastExpirationDate);
                DialogResult = DialogResult.None;
                return;
            }

            try
            {
                LinkURL = CreateLink();
            }
            catch (Exception error)
            {
                Redline.Core.DoErrorMessage(error.GetBaseException().Message);
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// The server makes the link for the file of the joined project; it needs the user signed
        /// in online.
        /// </summary>
        private string CreateLink()
        {
            IAuthenticatedStudioConnection connection = StudioManager.Instance.StudioViewModel.StudioUser?.AuthenticatedConnection;
            if (connection == null)
            {
                throw new InvalidOperationException(Properties.Resources.StrPermissionDenied);
            }

            Task<string> linkTask = connection.CreateShareLink(new CreateShareLinkDto
            {
                PublicProjectID = _projectFile.Project.PublicID,
                ProjectItemID = _projectFile.ID,
                PasswordProtected = Password != null,
                Password = Password,
                Expires = Expires,
                Flatten = Flatten
            });
            StudioManager.WaitToFinishAsyncTask(linkTask);
            return linkTask.Result;
        }

        private void checkBoxExpires_CheckedChanged(object sender, EventArgs e)
        {
            dateTimePickerExpires.Enabled = checkBoxExpires.Checked;
        }

        private void checkBoxPassword_CheckedChanged(object sender, EventArgs e)
        {
            textBoxPassword.Enabled = checkBoxPassword.Checked;
        }

        private void InitializeComponent()
        {
            labelFile = new Label();
            checkBoxExpires = new CheckBox();
            dateTimePickerExpires = new DateTimePicker();
            checkBoxPassword = new CheckBox();
            textBoxPassword = new TextBox();
            checkBoxFlatten = new CheckBox();
            SuspendLayout();
            labelFile.AutoSize = true;
            labelFile.Location = new Point(12, 12);
            labelFile.Name = "labelFile";
            checkBoxExpires.AutoSize = true;
            checkBoxExpires.Location = new Point(12, 40);
            checkBoxExpires.Name = "checkBoxExpires";
            checkBoxExpires.Text = CoreLoc.Translated.StrExpiresColon;
            checkBoxExpires.CheckedChanged += new EventHandler(checkBoxExpires_CheckedChanged);
            dateTimePickerExpires.Location = new Point(140, 38);
            dateTimePickerExpires.Name = "dateTimePickerExpires";
            dateTimePickerExpires.Format = DateTimePickerFormat.Short;
            dateTimePickerExpires.MinDate = DateTime.Today;
            dateTimePickerExpires.Value = DateTime.Today.AddDays(7);
            dateTimePickerExpires.Enabled = false;
            checkBoxPassword.AutoSize = true;
            checkBoxPassword.Location = new Point(12, 70);
            checkBoxPassword.Name = "checkBoxPassword";
            checkBoxPassword.Text = Properties.Resources.StrPassword;
            checkBoxPassword.CheckedChanged += new EventHandler(checkBoxPassword_CheckedChanged);
            textBoxPassword.Location = new Point(140, 68);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.UseSystemPasswordChar = true;
            textBoxPassword.Width = ClientSize.Width - 152;
            textBoxPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxPassword.Enabled = false;
            checkBoxFlatten.AutoSize = true;
            checkBoxFlatten.Location = new Point(12, 100);
            checkBoxFlatten.Name = "checkBoxFlatten";
            checkBoxFlatten.Text = Properties.Resources.StrFlattenMarkups;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Controls.Add(labelFile);
            Controls.Add(checkBoxExpires);
            Controls.Add(dateTimePickerExpires);
            Controls.Add(checkBoxPassword);
            Controls.Add(textBoxPassword);
            Controls.Add(checkBoxFlatten);
            Name = "DialogProjectShareLink";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
