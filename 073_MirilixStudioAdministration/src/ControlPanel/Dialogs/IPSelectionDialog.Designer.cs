using System;

namespace Mirilix.Studio.Administration.ControlPanel.Dialogs
{
    public partial class IPSelectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Check if disposing
            if (disposing && components != null)
                // Dispose of components
                components.Dispose();

            // Call base
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPSelectionDialog));
            this._bottomPanel = new System.Windows.Forms.Panel();
            this.hLine = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._mainPanel = new System.Windows.Forms.Panel();
            this.MajorIPLv = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this._bottomPanel.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this.hLine);
            this._bottomPanel.Controls.Add(this._okButton);
            this._bottomPanel.Controls.Add(this._cancelButton);
            this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._bottomPanel.Location = new System.Drawing.Point(0, 407);
            this._bottomPanel.Name = "_bottomPanel";
            this._bottomPanel.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
            this._bottomPanel.Size = new System.Drawing.Size(594, 40);
            this._bottomPanel.TabIndex = 0;
            // 
            // hLine
            // 
            this.hLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.hLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.hLine.Location = new System.Drawing.Point(2, 0);
            this.hLine.Name = "hLine";
            this.hLine.Size = new System.Drawing.Size(591, 2);
            this.hLine.TabIndex = 2;
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(432, 6);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 28);
            this._okButton.TabIndex = 1;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(513, 6);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 28);
            this._cancelButton.TabIndex = 0;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _mainPanel
            // 
            this._mainPanel.Controls.Add(this.MajorIPLv);
            this._mainPanel.Controls.Add(this.label1);
            this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(0, 0);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.Padding = new System.Windows.Forms.Padding(3);
            this._mainPanel.Size = new System.Drawing.Size(594, 407);
            this._mainPanel.TabIndex = 1;
            // 
            // MajorIPLv
            // 
            this.MajorIPLv.CheckBoxes = true;
            this.MajorIPLv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MajorIPLv.FullRowSelect = true;
            this.MajorIPLv.GridLines = true;
            this.MajorIPLv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.MajorIPLv.HideSelection = false;
            this.MajorIPLv.Location = new System.Drawing.Point(3, 27);
            this.MajorIPLv.MultiSelect = false;
            this.MajorIPLv.Name = "MajorIPLv";
            this.MajorIPLv.Size = new System.Drawing.Size(588, 377);
            this.MajorIPLv.TabIndex = 0;
            this.MajorIPLv.UseCompatibleStateImageBehavior = false;
            this.MajorIPLv.View = System.Windows.Forms.View.Details;
            this.MajorIPLv.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck);
            this.MajorIPLv.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnListViewItemSelectionChanged);
            this.MajorIPLv.SelectedIndexChanged += new System.EventHandler(this.OnSelectedItemChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(588, 24);
            this.label1.TabIndex = 1;
            this.label1.Text = "The following entries were commonly selected for the Domain Name or IP Address an" +
    "d Port fields:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // IPSelectionDialog
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(594, 447);
            this.Controls.Add(this._mainPanel);
            this.Controls.Add(this._bottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 480);
            this.Name = "IPSelectionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IP and Port Selection Dialog";
            this.Load += new System.EventHandler(this.OnFormLoad);
            this._bottomPanel.ResumeLayout(false);
            this._mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel _bottomPanel;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Panel _mainPanel;
        private System.Windows.Forms.ListView MajorIPLv;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label hLine;
    }
}
