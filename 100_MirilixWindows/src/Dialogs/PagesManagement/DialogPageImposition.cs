/*
 * A page imposition dialog that adds, to the page-range controls of DialogPageManBase, an options
 * group holding three drop-down lists for imposition, page layout and content rotation, filled
 * from resource strings. Its code only builds the controls and disposes them.
 */
using System.Windows.Forms;
using System.ComponentModel;

using Mirilix.Framework;
using Mirilix.Framework.Dialogs.PagesManagement;


namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class DialogPageImposition : DialogPageManBase
    {
        public DialogPageImposition()
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageImposition));
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.m_groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.m_comboBoxPageLayout = new System.Windows.Forms.ComboBox();
            this.m_comboBoxRotateContent = new System.Windows.Forms.ComboBox();
            this.m_comboBoxPageImposition = new System.Windows.Forms.ComboBox();
            this.labelPageLayout = new System.Windows.Forms.Label();
            this.labelRotateContent = new System.Windows.Forms.Label();
            this.labelPageImposition = new System.Windows.Forms.Label();
            this.m_groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonCurrentView
            // 
            resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // comboBoxPages
            // 
            resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
            // 
            // labelPages
            // 
            resources.ApplyResources(this.labelPages, "labelPages");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxPageRange
            // 
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            // 
            // groupBoxOptions
            // 
            resources.ApplyResources(this.m_groupBoxOptions, "groupBoxOptions");
            this.m_groupBoxOptions.Controls.Add(this.m_comboBoxPageLayout);
            this.m_groupBoxOptions.Controls.Add(this.m_comboBoxRotateContent);
            this.m_groupBoxOptions.Controls.Add(this.m_comboBoxPageImposition);
            this.m_groupBoxOptions.Controls.Add(this.labelPageLayout);
            this.m_groupBoxOptions.Controls.Add(this.labelRotateContent);
            this.m_groupBoxOptions.Controls.Add(this.labelPageImposition);
            this.m_groupBoxOptions.Name = "groupBoxOptions";
            this.m_groupBoxOptions.TabStop = false;
            // 
            // comboBoxPageLayout
            // 
            this.m_comboBoxPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxPageLayout.FormattingEnabled = true;
            this.m_comboBoxPageLayout.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageLayout.Items"),
            resources.GetString("comboBoxPageLayout.Items1"),
            resources.GetString("comboBoxPageLayout.Items2"),
            resources.GetString("comboBoxPageLayout.Items3")});
            resources.ApplyResources(this.m_comboBoxPageLayout, "comboBoxPageLayout");
            this.m_comboBoxPageLayout.Name = "comboBoxPageLayout";
            // 
            // comboBoxRotateContent
            // 
            this.m_comboBoxRotateContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxRotateContent.FormattingEnabled = true;
            this.m_comboBoxRotateContent.Items.AddRange(new object[] {
            resources.GetString("comboBoxRotateContent.Items"),
            resources.GetString("comboBoxRotateContent.Items1"),
            resources.GetString("comboBoxRotateContent.Items2"),
            resources.GetString("comboBoxRotateContent.Items3"),
            resources.GetString("comboBoxRotateContent.Items4")});
            resources.ApplyResources(this.m_comboBoxRotateContent, "comboBoxRotateContent");
            this.m_comboBoxRotateContent.Name = "comboBoxRotateContent";
            // 
            // comboBoxPageImposition
            // 
            this.m_comboBoxPageImposition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxPageImposition.FormattingEnabled = true;
            this.m_comboBoxPageImposition.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageImposition.Items"),
            resources.GetString("comboBoxPageImposition.Items1"),
            resources.GetString("comboBoxPageImposition.Items2"),
            resources.GetString("comboBoxPageImposition.Items3"),
            resources.GetString("comboBoxPageImposition.Items4"),
            resources.GetString("comboBoxPageImposition.Items5"),
            resources.GetString("comboBoxPageImposition.Items6"),
            resources.GetString("comboBoxPageImposition.Items7"),
            resources.GetString("comboBoxPageImposition.Items8"),
            resources.GetString("comboBoxPageImposition.Items9"),
            resources.GetString("comboBoxPageImposition.Items10")});
            resources.ApplyResources(this.m_comboBoxPageImposition, "comboBoxPageImposition");
            this.m_comboBoxPageImposition.Name = "comboBoxPageImposition";
            // 
            // labelPageLayout
            // 
            resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
            this.labelPageLayout.Name = "labelPageLayout";
            // 
            // labelRotateContent
            // 
            resources.ApplyResources(this.labelRotateContent, "labelRotateContent");
            this.labelRotateContent.Name = "labelRotateContent";
            // 
            // labelPageImposition
            // 
            resources.ApplyResources(this.labelPageImposition, "labelPageImposition");
            this.labelPageImposition.Name = "labelPageImposition";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxPageRange);
            this.Controls.Add(this.m_groupBoxOptions);
            this.Name = "DialogPageImposition";
            this.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.Controls.SetChildIndex(this.m_groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.Controls.SetChildIndex(this.comboBoxPages, 0);
            this.Controls.SetChildIndex(this.labelPages, 0);
            this.m_groupBoxOptions.ResumeLayout(false);
            this.m_groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Private Fields

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose finds it null and skips it.
        /// </summary>
        private IContainer components = null;
        private GroupBox groupBoxPageRange;
        private GroupBox m_groupBoxOptions;
        /// <summary>
        /// Filled with 11 fixed items; the page layout list has 4 and the rotate content list 5.
        /// </summary>
        private ComboBox m_comboBoxPageImposition;
        private Label labelPageImposition;
        private Label labelPageLayout;
        private Label labelRotateContent;
        private ComboBox m_comboBoxPageLayout;
        private ComboBox m_comboBoxRotateContent;

        #endregion
    }
}
