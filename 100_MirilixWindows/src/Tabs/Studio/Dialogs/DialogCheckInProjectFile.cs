using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    /// <summary>
    /// Asks for the comment of a check-in of one project file, shown by its path, and, where the
    /// server keeps major and minor versions, whether the new revision is a major one. A minor
    /// revision is the default.
    /// </summary>
    public class DialogCheckInProjectFile : Dialog
    {
        private TextBox textBoxPath;
        private Label labelComment;
        private TextBox textBoxComment;
        private Panel panelMajorMinor;
        private RadioButton radioButtonMajor;
        private RadioButton radioButtonMinor;

        public DialogCheckInProjectFile()
        {
            InitializeComponent();
            IsMajorMinorVisible = false;
        }

        /// <summary>
        /// The project path of the file checked in, shown read-only at the top.
        /// </summary>
        public string ProjectFilePath
        {
            get { return textBoxPath.Text; }
            set { textBoxPath.Text = value; }
        }

        /// <summary>
        /// The comment as typed.
        /// </summary>
        public string Comment
        {
            get { return textBoxComment.Text; }
            set { textBoxComment.Text = value; }
        }

        /// <summary>
        /// Whether the major and minor choice is offered; while it is hidden the revision stays a
        /// minor one.
        /// </summary>
        public bool IsMajorMinorVisible
        {
            get { return panelMajorMinor.Visible; }
            set { panelMajorMinor.Visible = value; }
        }

        public string IsMajorText
        {
            get { return radioButtonMajor.Text; }
            set { radioButtonMajor.Text = value; }
        }

        public string IsMinorText
        {
            get { return radioButtonMinor.Text; }
            set { radioButtonMinor.Text = value; }
        }

        public bool IsMajor
        {
            get { return radioButtonMajor.Checked; }
        }

        private void InitializeComponent()
        {
            textBoxPath = new TextBox();
            labelComment = new Label();
            textBoxComment = new TextBox();
            panelMajorMinor = new Panel();
            radioButtonMajor = new RadioButton();
            radioButtonMinor = new RadioButton();
            SuspendLayout();
            ClientSize = new Size(420, 196);
            int width = ClientSize.Width - 24;
            textBoxPath.Location = new Point(12, 12);
            textBoxPath.Name = "textBoxPath";
            textBoxPath.ReadOnly = true;
            textBoxPath.Width = width;
            textBoxPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelComment.AutoSize = true;
            labelComment.Location = new Point(12, 42);
            labelComment.Name = "labelComment";
            labelComment.Text = CoreLoc.Translated.StrComment;
            textBoxComment.Location = new Point(12, 62);
            textBoxComment.Name = "textBoxComment";
            textBoxComment.Multiline = true;
            textBoxComment.ScrollBars = ScrollBars.Vertical;
            textBoxComment.Size = new Size(width, 60);
            textBoxComment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelMajorMinor.Location = new Point(12, 128);
            panelMajorMinor.Name = "panelMajorMinor";
            panelMajorMinor.Size = new Size(width, 24);
            panelMajorMinor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            radioButtonMajor.AutoSize = true;
            radioButtonMajor.Location = new Point(0, 2);
            radioButtonMajor.Name = "radioButtonMajor";
            radioButtonMajor.Text = Properties.Resources.StrMajor;
            radioButtonMinor.AutoSize = true;
            radioButtonMinor.Location = new Point(width / 2, 2);
            radioButtonMinor.Name = "radioButtonMinor";
            radioButtonMinor.Text = Properties.Resources.StrMinor;
            radioButtonMinor.Checked = true;
            panelMajorMinor.Controls.Add(radioButtonMajor);
            panelMajorMinor.Controls.Add(radioButtonMinor);
            buttonCancel.Location = new Point(ClientSize.Width - 12 - buttonCancel.Width, 162);
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(buttonCancel.Left - 8 - buttonOK.Width, 162);
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(textBoxPath);
            Controls.Add(labelComment);
            Controls.Add(textBoxComment);
            Controls.Add(panelMajorMinor);
            Name = "DialogCheckInProjectFile";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
