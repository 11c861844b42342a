/*
 * A modal dialog for editing a title and a URL. It can start empty or prefilled, and callers read
 * the edited text back through FavTitle and FavUrl. The OK button handler keeps the dialog open
 * while either box is empty. The OK and Cancel buttons are used here but not declared in this
 * class, so they come from the Dialog base.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Redline.Dialogs
{
    public class DialogEditSingleFavorite : Dialog
    {
        private IContainer components;
        protected TextBox textBoxTitle;
        protected Label labelTitle;
        protected TextBox textBoxUrl;
        protected Label labelUrl;
        private GroupBox groupBoxEditFavorite;

        public DialogEditSingleFavorite()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prefills both boxes after the controls exist, so the caller's values replace whatever
        /// text the resources applied.
        /// </summary>
        public DialogEditSingleFavorite(string pTitle, string pUrl)
        {
            InitializeComponent();
            textBoxTitle.Text = pTitle;
            textBoxUrl.Text = pUrl;
        }

        public string FavTitle
        {
            get
            {
                return textBoxTitle.Text;
            }
        }

        public string FavUrl
        {
            get
            {
                return textBoxUrl.Text;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only an exactly empty string is rejected, so a title of spaces passes.
            if (textBoxTitle.Text == "")
            {
                MessageBox.Show(Mirilix.Redline.Properties.Resources.ᐥ());
                // Resetting the result to None cancels the close that the OK click would otherwise
                // cause, so the user can correct the field.
                this.DialogResult = DialogResult.None;
                return;
            }
            if (textBoxUrl.Text == "")
            {
                MessageBox.Show(Mirilix.Redline.Properties.Resources.ᐦ());
                this.DialogResult = DialogResult.None;
                return;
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogEditSingleFavorite));
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxUrl = new System.Windows.Forms.TextBox();
            this.labelUrl = new System.Windows.Forms.Label();
            this.groupBoxEditFavorite = new System.Windows.Forms.GroupBox();
            this.groupBoxEditFavorite.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // textBoxUrl
            // 
            resources.ApplyResources(this.textBoxUrl, "textBoxUrl");
            this.textBoxUrl.Name = "textBoxUrl";
            // 
            // labelUrl
            // 
            resources.ApplyResources(this.labelUrl, "labelUrl");
            this.labelUrl.Name = "labelUrl";
            // 
            // groupBoxEditFavorite
            // 
            resources.ApplyResources(this.groupBoxEditFavorite, "groupBoxEditFavorite");
            this.groupBoxEditFavorite.Controls.Add(this.textBoxUrl);
            this.groupBoxEditFavorite.Controls.Add(this.labelUrl);
            this.groupBoxEditFavorite.Controls.Add(this.textBoxTitle);
            this.groupBoxEditFavorite.Controls.Add(this.labelTitle);
            this.groupBoxEditFavorite.Name = "groupBoxEditFavorite";
            this.groupBoxEditFavorite.TabStop = false;
            // 
            // DialogEditSingleFavorite
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxEditFavorite);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogEditSingleFavorite";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxEditFavorite, 0);
            this.groupBoxEditFavorite.ResumeLayout(false);
            this.groupBoxEditFavorite.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
