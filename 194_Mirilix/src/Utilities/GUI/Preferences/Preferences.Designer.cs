namespace Mirilix.Utilities.GUI.Preferences
{
	partial class Preferences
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
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Preferences));
			this.m_oActionPanel = new System.Windows.Forms.Panel();
			this.m_oSeparatorLabel = new System.Windows.Forms.Label();
			this.m_oOKButton = new System.Windows.Forms.Button();
			this.m_oCancelButton = new System.Windows.Forms.Button();
			this.m_oApplyButton = new System.Windows.Forms.Button();
			this.m_oPreferencesContainerPanel = new System.Windows.Forms.Panel();
			this.m_oPreferencesPanel = new System.Windows.Forms.Panel();
			this.m_oMainPanel = new System.Windows.Forms.Panel();
			this.m_oCategoryPanel = new System.Windows.Forms.Panel();
			this.m_oPreferencesPageListBox = new System.Windows.Forms.ListBox();
			this.m_oActionPanel.SuspendLayout();
			this.m_oPreferencesContainerPanel.SuspendLayout();
			this.m_oMainPanel.SuspendLayout();
			this.m_oCategoryPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oActionPanel
			// 
			this.m_oActionPanel.Controls.Add(this.m_oSeparatorLabel);
			this.m_oActionPanel.Controls.Add(this.m_oOKButton);
			this.m_oActionPanel.Controls.Add(this.m_oCancelButton);
			this.m_oActionPanel.Controls.Add(this.m_oApplyButton);
			this.m_oActionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oActionPanel.Location = new System.Drawing.Point(0, 395);
			this.m_oActionPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_oActionPanel.Name = "m_oActionPanel";
			this.m_oActionPanel.Padding = new System.Windows.Forms.Padding(2, 0, 1, 0);
			this.m_oActionPanel.Size = new System.Drawing.Size(622, 40);
			this.m_oActionPanel.TabIndex = 0;
			// 
			// m_oSeparatorLabel
			// 
			this.m_oSeparatorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSeparatorLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oSeparatorLabel.Location = new System.Drawing.Point(2, 0);
			this.m_oSeparatorLabel.Name = "m_oSeparatorLabel";
			this.m_oSeparatorLabel.Size = new System.Drawing.Size(619, 2);
			this.m_oSeparatorLabel.TabIndex = 3;
			// 
			// m_oOKButton
			// 
			this.m_oOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oOKButton.AutoSize = true;
			this.m_oOKButton.Location = new System.Drawing.Point(460, 6);
			this.m_oOKButton.Name = "m_oOKButton";
			this.m_oOKButton.Size = new System.Drawing.Size(75, 28);
			this.m_oOKButton.TabIndex = 2;
			this.m_oOKButton.Text = "&OK";
			this.m_oOKButton.UseVisualStyleBackColor = true;
			this.m_oOKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// m_oCancelButton
			// 
			this.m_oCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oCancelButton.AutoSize = true;
			this.m_oCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oCancelButton.Location = new System.Drawing.Point(541, 6);
			this.m_oCancelButton.Name = "m_oCancelButton";
			this.m_oCancelButton.Size = new System.Drawing.Size(75, 28);
			this.m_oCancelButton.TabIndex = 1;
			this.m_oCancelButton.Text = "&Cancel";
			this.m_oCancelButton.UseVisualStyleBackColor = true;
			this.m_oCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// m_oApplyButton
			// 
			this.m_oApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oApplyButton.AutoSize = true;
			this.m_oApplyButton.Location = new System.Drawing.Point(379, 6);
			this.m_oApplyButton.Name = "m_oApplyButton";
			this.m_oApplyButton.Size = new System.Drawing.Size(75, 28);
			this.m_oApplyButton.TabIndex = 0;
			this.m_oApplyButton.Text = "&Apply";
			this.m_oApplyButton.UseVisualStyleBackColor = true;
			this.m_oApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
			// 
			// m_oPreferencesContainerPanel
			// 
			this.m_oPreferencesContainerPanel.Controls.Add(this.m_oPreferencesPanel);
			this.m_oPreferencesContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPreferencesContainerPanel.Location = new System.Drawing.Point(200, 0);
			this.m_oPreferencesContainerPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_oPreferencesContainerPanel.Name = "m_oPreferencesContainerPanel";
			this.m_oPreferencesContainerPanel.Padding = new System.Windows.Forms.Padding(6);
			this.m_oPreferencesContainerPanel.Size = new System.Drawing.Size(422, 395);
			this.m_oPreferencesContainerPanel.TabIndex = 2;
			// 
			// m_oPreferencesPanel
			// 
			this.m_oPreferencesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPreferencesPanel.Location = new System.Drawing.Point(6, 6);
			this.m_oPreferencesPanel.Name = "m_oPreferencesPanel";
			this.m_oPreferencesPanel.Size = new System.Drawing.Size(410, 383);
			this.m_oPreferencesPanel.TabIndex = 0;
			// 
			// m_oMainPanel
			// 
			this.m_oMainPanel.Controls.Add(this.m_oPreferencesContainerPanel);
			this.m_oMainPanel.Controls.Add(this.m_oCategoryPanel);
			this.m_oMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oMainPanel.Location = new System.Drawing.Point(0, 0);
			this.m_oMainPanel.Name = "m_oMainPanel";
			this.m_oMainPanel.Size = new System.Drawing.Size(622, 395);
			this.m_oMainPanel.TabIndex = 3;
			// 
			// m_oCategoryPanel
			// 
			this.m_oCategoryPanel.Controls.Add(this.m_oPreferencesPageListBox);
			this.m_oCategoryPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oCategoryPanel.Location = new System.Drawing.Point(0, 0);
			this.m_oCategoryPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_oCategoryPanel.Name = "m_oCategoryPanel";
			this.m_oCategoryPanel.Padding = new System.Windows.Forms.Padding(6);
			this.m_oCategoryPanel.Size = new System.Drawing.Size(200, 395);
			this.m_oCategoryPanel.TabIndex = 1;
			// 
			// m_oPreferencesPageListBox
			// 
			this.m_oPreferencesPageListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPreferencesPageListBox.FormattingEnabled = true;
			this.m_oPreferencesPageListBox.IntegralHeight = false;
			this.m_oPreferencesPageListBox.ItemHeight = 25;
			this.m_oPreferencesPageListBox.Location = new System.Drawing.Point(6, 6);
			this.m_oPreferencesPageListBox.Name = "m_oPreferencesPageListBox";
			this.m_oPreferencesPageListBox.Size = new System.Drawing.Size(188, 383);
			this.m_oPreferencesPageListBox.TabIndex = 0;
			this.m_oPreferencesPageListBox.SelectedValueChanged += new System.EventHandler(this.PreferencesPageListBox_SelectedValueChanged);
			// 
			// Preferences
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_oCancelButton;
			this.ClientSize = new System.Drawing.Size(622, 435);
			this.Controls.Add(this.m_oMainPanel);
			this.Controls.Add(this.m_oActionPanel);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "Preferences";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Preferences";
			this.Shown += new System.EventHandler(this.Preferences_Shown);
			this.m_oActionPanel.ResumeLayout(false);
			this.m_oActionPanel.PerformLayout();
			this.m_oPreferencesContainerPanel.ResumeLayout(false);
			this.m_oMainPanel.ResumeLayout(false);
			this.m_oCategoryPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		protected System.Windows.Forms.Panel m_oActionPanel;
		protected System.Windows.Forms.Panel m_oMainPanel;
		protected System.Windows.Forms.Panel m_oPreferencesPanel;
		protected System.Windows.Forms.Button m_oOKButton;
		protected System.Windows.Forms.Button m_oCancelButton;
		protected System.Windows.Forms.Button m_oApplyButton;
		protected System.Windows.Forms.Panel m_oPreferencesContainerPanel;
		protected System.Windows.Forms.Label m_oSeparatorLabel;
		protected System.Windows.Forms.Panel m_oCategoryPanel;
		protected System.Windows.Forms.ListBox m_oPreferencesPageListBox;
	}
}
