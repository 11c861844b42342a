namespace Mirilix.Framework.DMS.DMSDialogs {
    partial class DialogSelectDMS {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSelectDMS));
            this.listViewDMS = new System.Windows.Forms.ListView();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLocation = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.buttonDMSLogout = new System.Windows.Forms.Button();
            this.buttonDMSLogin = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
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
            resources.ApplyResources(this.listViewDMS, "listViewDMS");
            this.listViewDMS.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderType,
            this.columnHeaderLocation,
            this.columnHeaderStatus});
            this.listViewDMS.FullRowSelect = true;
            this.listViewDMS.HideSelection = false;
            this.listViewDMS.MultiSelect = false;
            this.listViewDMS.Name = "listViewDMS";
            this.listViewDMS.UseCompatibleStateImageBehavior = false;
            this.listViewDMS.View = System.Windows.Forms.View.Details;
            this.listViewDMS.SelectedIndexChanged += new System.EventHandler(this.listViewDMS_SelectedIndexChanged);
            this.listViewDMS.DoubleClick += new System.EventHandler(this.listViewDMS_DoubleClick);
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
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // DialogSelectDMS
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonDMSLogout);
            this.Controls.Add(this.buttonDMSLogin);
            this.Controls.Add(this.listViewDMS);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSelectDMS";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogSelectDMS_FormClosing);
            this.Load += new System.EventHandler(this.OnADMSStateUpdate);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.listViewDMS, 0);
            this.Controls.SetChildIndex(this.buttonDMSLogin, 0);
            this.Controls.SetChildIndex(this.buttonDMSLogout, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listViewDMS;
        private System.Windows.Forms.ColumnHeader columnHeaderType;
        private System.Windows.Forms.ColumnHeader columnHeaderLocation;
        private System.Windows.Forms.ColumnHeader columnHeaderStatus;
        private System.Windows.Forms.Button buttonDMSLogout;
        private System.Windows.Forms.Button buttonDMSLogin;
        private System.Windows.Forms.Button buttonAdd;
    }
}
