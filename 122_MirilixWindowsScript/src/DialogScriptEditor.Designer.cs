namespace Mirilix.Windows.Script
{
    partial class DialogScriptEditor
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBoxProperties;
        private System.Windows.Forms.GroupBox groupBoxScript;
        private Mirilix.Script.ScriptEditBox scriptEditBox;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelIcon;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.ListBox listBoxIcon;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonIconDelete;
        private System.Windows.Forms.CheckBox checkBoxCommitChanges;
        private System.Windows.Forms.Button buttonColor;
        private System.Windows.Forms.Label labelColor;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogScriptEditor));
            this.groupBoxProperties = new System.Windows.Forms.GroupBox();
            this.buttonColor = new System.Windows.Forms.Button();
            this.labelColor = new System.Windows.Forms.Label();
            this.checkBoxCommitChanges = new System.Windows.Forms.CheckBox();
            this.buttonIconDelete = new System.Windows.Forms.Button();
            this.listBoxIcon = new System.Windows.Forms.ListBox();
            this.buttonImport = new System.Windows.Forms.Button();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelIcon = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.groupBoxScript = new System.Windows.Forms.GroupBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.scriptEditBox = new Mirilix.Script.ScriptEditBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxProperties.SuspendLayout();
            this.groupBoxScript.SuspendLayout();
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
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxProperties
            // 
            resources.ApplyResources(this.groupBoxProperties, "groupBoxProperties");
            this.groupBoxProperties.Controls.Add(this.buttonColor);
            this.groupBoxProperties.Controls.Add(this.labelColor);
            this.groupBoxProperties.Controls.Add(this.checkBoxCommitChanges);
            this.groupBoxProperties.Controls.Add(this.buttonIconDelete);
            this.groupBoxProperties.Controls.Add(this.listBoxIcon);
            this.groupBoxProperties.Controls.Add(this.buttonImport);
            this.groupBoxProperties.Controls.Add(this.textBoxName);
            this.groupBoxProperties.Controls.Add(this.labelIcon);
            this.groupBoxProperties.Controls.Add(this.labelName);
            this.groupBoxProperties.Name = "groupBoxProperties";
            this.groupBoxProperties.TabStop = false;
            // 
            // buttonColor
            // 
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.BackColor = System.Drawing.Color.Blue;
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.UseVisualStyleBackColor = false;
            this.buttonColor.Visible = false;
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            this.labelColor.Name = "labelColor";
            this.labelColor.Visible = false;
            // 
            // checkBoxCommitChanges
            // 
            resources.ApplyResources(this.checkBoxCommitChanges, "checkBoxCommitChanges");
            this.checkBoxCommitChanges.Name = "checkBoxCommitChanges";
            this.checkBoxCommitChanges.UseVisualStyleBackColor = true;
            // 
            // buttonIconDelete
            // 
            resources.ApplyResources(this.buttonIconDelete, "buttonIconDelete");
            this.buttonIconDelete.Name = "buttonIconDelete";
            this.buttonIconDelete.UseVisualStyleBackColor = true;
            this.buttonIconDelete.Click += new System.EventHandler(this.buttonIconDelete_Click);
            // 
            // listBoxIcon
            // 
            resources.ApplyResources(this.listBoxIcon, "listBoxIcon");
            this.listBoxIcon.FormattingEnabled = true;
            this.listBoxIcon.Name = "listBoxIcon";
            this.listBoxIcon.SelectedIndexChanged += new System.EventHandler(this.listBoxIcon_SelectedIndexChanged);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // labelIcon
            // 
            resources.ApplyResources(this.labelIcon, "labelIcon");
            this.labelIcon.Name = "labelIcon";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // groupBoxScript
            // 
            resources.ApplyResources(this.groupBoxScript, "groupBoxScript");
            this.groupBoxScript.Controls.Add(this.labelStatus);
            this.groupBoxScript.Controls.Add(this.scriptEditBox);
            this.groupBoxScript.Name = "groupBoxScript";
            this.groupBoxScript.TabStop = false;
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // scriptEditBox
            // 
            this.scriptEditBox.AcceptsTab = true;
            resources.ApplyResources(this.scriptEditBox, "scriptEditBox");
            this.scriptEditBox.HideSelection = false;
            this.scriptEditBox.Name = "scriptEditBox";
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // DialogScriptEditor
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxProperties);
            this.Controls.Add(this.groupBoxScript);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.Name = "DialogScriptEditor";
            this.Controls.SetChildIndex(this.groupBoxScript, 0);
            this.Controls.SetChildIndex(this.groupBoxProperties, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxProperties.ResumeLayout(false);
            this.groupBoxProperties.PerformLayout();
            this.groupBoxScript.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
