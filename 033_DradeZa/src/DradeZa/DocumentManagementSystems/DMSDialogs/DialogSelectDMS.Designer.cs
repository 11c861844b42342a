using System.Windows.Forms;
using System.ComponentModel;
namespace DradeZa.DocumentManagementSystems.DMSDialogs {
    partial class DialogSelectDMS {

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponentDMS() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSelectDMS));
            this.listViewDMSBase = new System.Windows.Forms.ListView();
            this.columnHeaderType = new ColumnHeader();
            this.columnHeaderLocation = new ColumnHeader();
            this.columnHeaderStatus = new ColumnHeader();
            this.buttonDMSLogout = new System.Windows.Forms.Button();
            this.buttonDMSLogin = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // listViewDMS
            // 
            resources.ApplyResources(this.listViewDMSBase, "listViewDMS");
            this.listViewDMSBase.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderType,
            this.columnHeaderLocation,
            this.columnHeaderStatus});
            this.listViewDMSBase.FullRowSelect = true;
            this.listViewDMSBase.HideSelection = false;
            this.listViewDMSBase.MultiSelect = false;
            this.listViewDMSBase.Name = "listViewDMS";
            this.listViewDMSBase.UseCompatibleStateImageBehavior = false;
            this.listViewDMSBase.View = System.Windows.Forms.View.Details;
            this.listViewDMSBase.SelectedIndexChanged += new System.EventHandler(this.listViewDMS_SelectedIndexChanged);
            this.listViewDMSBase.DoubleClick += new System.EventHandler(this.listViewDMSBase_DoubleClick);
            // 
            // columnHeaderType
            // 
            resources.ApplyResources(this.columnHeaderType, "columnHeaderType");
            // 
            // columnHeaderLocation
            // 
            resources.ApplyResources(this.columnHeaderLocation, "columnHeaderLocation");
            // 
            // columnHeaderStatus
            // 
            resources.ApplyResources(this.columnHeaderStatus, "columnHeaderStatus");
            // 
            // buttonDMSLogout
            // 
            resources.ApplyResources(this.buttonDMSLogout, "buttonDMSLogout");
            this.buttonDMSLogout.Name = "buttonDMSLogout";
            this.buttonDMSLogout.UseVisualStyleBackColor = true;
            this.buttonDMSLogout.Click += new System.EventHandler(this.buttonDMSLogout_Click);
            // 
            // buttonDMSLogin
            // 
            resources.ApplyResources(this.buttonDMSLogin, "buttonDMSLogin");
            this.buttonDMSLogin.Name = "buttonDMSLogin";
            this.buttonDMSLogin.UseVisualStyleBackColor = true;
            this.buttonDMSLogin.Click += new System.EventHandler(this.buttonDMSLogin_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonDMSLogout);
            this.Controls.Add(this.buttonDMSLogin);
            this.Controls.Add(this.listViewDMSBase);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.listViewDMSBase, 0);
            this.Controls.SetChildIndex(this.buttonDMSLogin, 0);
            this.Controls.SetChildIndex(this.buttonDMSLogout, 0);
            this.Load += new System.EventHandler(this.DialogSelectDMS_Load);
            // 
            // DialogSelectDMS
            // 
            this.FormBorderStyle = FormBorderStyle.Sizable;

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogSelectDMS_FormClosing);
            this.Name = "DialogSelectDMS";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListView listViewDMSBase;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderLocation;
        private Button buttonDMSLogout;
        private Button buttonDMSLogin;
        private ColumnHeader columnHeaderStatus;
    }
}
