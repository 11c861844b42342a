/*
 * Builds the go-to-page dialog's page label, range label and page text box from localized
 * resources, wires OK to buttonOK_Click, and frees the designer container when disposing.
 */
namespace Mirilix.Framework.Dialogs
{
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class DialogGoToPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogGoToPage));
            this.labelPage = new Label();
            this.labelPageRange = new Label();
            this.textBoxPage = new TextBox();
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
            // labelPage
            // 
            resources.ApplyResources(this.labelPage, "labelPage");
            this.labelPage.Name = "labelPage";
            // 
            // labelPageRange
            // 
            this.labelPageRange.AutoEllipsis = true;
            resources.ApplyResources(this.labelPageRange, "labelPageRange");
            this.labelPageRange.Name = "labelPageRange";
            // 
            // textBoxPage
            // 
            resources.ApplyResources(this.textBoxPage, "textBoxPage");
            this.textBoxPage.Name = "textBoxPage";
            // 
            // DialogGoToPage
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxPage);
            this.Controls.Add(this.labelPage);
            this.Controls.Add(this.labelPageRange);
            this.Name = "DialogGoToPage";
            this.Controls.SetChildIndex(this.labelPageRange, 0);
            this.Controls.SetChildIndex(this.labelPage, 0);
            this.Controls.SetChildIndex(this.textBoxPage, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelPage;
        private Label labelPageRange;
        private TextBox textBoxPage;
    }
}
