using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Shows the share link made for a project file, selected so it can be copied; Copy puts it on
    /// the clipboard.
    /// </summary>
    public class DialogProjectLinkResult : Dialog
    {
        private Label labelFile;
        private TextBox textBoxLink;
        private Button buttonCopy;

        public DialogProjectLinkResult(IStudioProjectFile pProjectFile, string pLinkURL)
        {
            InitializeComponent();
            Text = Properties.Resources.StrShareLink;
            labelFile.Text = pProjectFile?.Name ?? string.Empty;
            LinkURL = pLinkURL ?? string.Empty;
            textBoxLink.Text = LinkURL;
        }

        public string LinkURL { get; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            textBoxLink.SelectAll();
            textBoxLink.Focus();
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            if (LinkURL.Length > 0)
                Clipboard.SetText(LinkURL);
        }

        private void InitializeComponent()
        {
            labelFile = new Label();
            textBoxLink = new TextBox();
            buttonCopy = new Button();
            SuspendLayout();
            labelFile.AutoSize = true;
            labelFile.Location = new Point(12, 12);
            labelFile.Name = "labelFile";
            textBoxLink.Location = new Point(12, 32);
            textBoxLink.Name = "textBoxLink";
            textBoxLink.ReadOnly = true;
            textBoxLink.Width = ClientSize.Width - 24;
            textBoxLink.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            buttonCopy.AutoSize = true;
            buttonCopy.Location = new Point(12, 60);
            buttonCopy.Name = "buttonCopy";
            buttonCopy.Text = Properties.Resources.StrCopy;
            buttonCopy.Click += new EventHandler(buttonCopy_Click);
            buttonCancel.Visible = false;
            buttonOK.Text = Properties.Resources.StrClose;
            CancelButton = buttonOK;
            Controls.Add(labelFile);
            Controls.Add(textBoxLink);
            Controls.Add(buttonCopy);
            Name = "DialogProjectLinkResult";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
