using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Preferences
{
    /// <summary>
    ///     Summary description for Preferences.
    /// </summary>
    public partial class Preferences : Form, IPreferences
    {
        #region Controls

        protected Panel m_oActionPanel;
        protected Panel m_oMainPanel;
        protected Panel m_oPreferencesPanel;
        protected Button m_oOKButton;
        protected Button m_oCancelButton;
        protected Button m_oApplyButton;
        protected Panel m_oPreferencesContainerPanel;
        protected Label m_oSeparatorLabel;
        protected Panel m_oCategoryPanel;
        protected ListBox m_oPreferencesPageListBox;

        #endregion

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Preferences));
            m_oActionPanel = new Panel();
            m_oSeparatorLabel = new Label();
            m_oOKButton = new Button();
            m_oCancelButton = new Button();
            m_oApplyButton = new Button();
            m_oPreferencesContainerPanel = new Panel();
            m_oPreferencesPanel = new Panel();
            m_oMainPanel = new Panel();
            m_oCategoryPanel = new Panel();
            m_oPreferencesPageListBox = new ListBox();
            m_oActionPanel.SuspendLayout();
            m_oPreferencesContainerPanel.SuspendLayout();
            m_oMainPanel.SuspendLayout();
            m_oCategoryPanel.SuspendLayout();
            SuspendLayout();
            // m_oActionPanel
            m_oActionPanel.Controls.Add(m_oSeparatorLabel);
            m_oActionPanel.Controls.Add(m_oOKButton);
            m_oActionPanel.Controls.Add(m_oCancelButton);
            m_oActionPanel.Controls.Add(m_oApplyButton);
            m_oActionPanel.Dock = DockStyle.Bottom;
            m_oActionPanel.Location = new Point(0, 395);
            m_oActionPanel.Margin = new Padding(0);
            m_oActionPanel.Name = "m_oActionPanel";
            m_oActionPanel.Padding = new Padding(2, 0, 1, 0);
            m_oActionPanel.Size = new Size(622, 40);
            m_oActionPanel.TabIndex = 0;
            // m_oSeparatorLabel
            m_oSeparatorLabel.BorderStyle = BorderStyle.Fixed3D;
            m_oSeparatorLabel.Dock = DockStyle.Top;
            m_oSeparatorLabel.Location = new Point(2, 0);
            m_oSeparatorLabel.Name = "m_oSeparatorLabel";
            m_oSeparatorLabel.Size = new Size(619, 2);
            m_oSeparatorLabel.TabIndex = 3;
            // m_oOKButton
            m_oOKButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            m_oOKButton.AutoSize = true;
            m_oOKButton.Location = new Point(460, 6);
            m_oOKButton.Name = "m_oOKButton";
            m_oOKButton.Size = new Size(75, 28);
            m_oOKButton.TabIndex = 2;
            m_oOKButton.Text = "&OK";
            m_oOKButton.UseVisualStyleBackColor = true;
            m_oOKButton.Click += new EventHandler(m_oOKButton_Click);
            // m_oCancelButton
            m_oCancelButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            m_oCancelButton.AutoSize = true;
            m_oCancelButton.DialogResult = DialogResult.Cancel;
            m_oCancelButton.Location = new Point(541, 6);
            m_oCancelButton.Name = "m_oCancelButton";
            m_oCancelButton.Size = new Size(75, 28);
            m_oCancelButton.TabIndex = 1;
            m_oCancelButton.Text = "&Cancel";
            m_oCancelButton.UseVisualStyleBackColor = true;
            m_oCancelButton.Click += new EventHandler(m_oCancelButton_Click);
            // m_oApplyButton
            m_oApplyButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            m_oApplyButton.AutoSize = true;
            m_oApplyButton.Location = new Point(379, 6);
            m_oApplyButton.Name = "m_oApplyButton";
            m_oApplyButton.Size = new Size(75, 28);
            m_oApplyButton.TabIndex = 0;
            m_oApplyButton.Text = "&Apply";
            m_oApplyButton.UseVisualStyleBackColor = true;
            m_oApplyButton.Click += new EventHandler(m_oApplyButton_Click);
            // m_oPreferencesContainerPanel
            m_oPreferencesContainerPanel.Controls.Add(m_oPreferencesPanel);
            m_oPreferencesContainerPanel.Dock = DockStyle.Fill;
            m_oPreferencesContainerPanel.Location = new Point(200, 0);
            m_oPreferencesContainerPanel.Margin = new Padding(0);
            m_oPreferencesContainerPanel.Name = "m_oPreferencesContainerPanel";
            m_oPreferencesContainerPanel.Padding = new Padding(6);
            m_oPreferencesContainerPanel.Size = new Size(422, 395);
            m_oPreferencesContainerPanel.TabIndex = 2;
            // m_oPreferencesPanel
            m_oPreferencesPanel.Dock = DockStyle.Fill;
            m_oPreferencesPanel.Location = new Point(6, 6);
            m_oPreferencesPanel.Name = "m_oPreferencesPanel";
            m_oPreferencesPanel.Size = new Size(410, 383);
            m_oPreferencesPanel.TabIndex = 0;
            // m_oMainPanel
            m_oMainPanel.Controls.Add(m_oPreferencesContainerPanel);
            m_oMainPanel.Controls.Add(m_oCategoryPanel);
            m_oMainPanel.Dock = DockStyle.Fill;
            m_oMainPanel.Location = new Point(0, 0);
            m_oMainPanel.Name = "m_oMainPanel";
            m_oMainPanel.Size = new Size(622, 395);
            m_oMainPanel.TabIndex = 3;
            // m_oCategoryPanel
            m_oCategoryPanel.Controls.Add(m_oPreferencesPageListBox);
            m_oCategoryPanel.Dock = DockStyle.Left;
            m_oCategoryPanel.Location = new Point(0, 0);
            m_oCategoryPanel.Margin = new Padding(0);
            m_oCategoryPanel.Name = "m_oCategoryPanel";
            m_oCategoryPanel.Padding = new Padding(6);
            m_oCategoryPanel.Size = new Size(200, 395);
            m_oCategoryPanel.TabIndex = 1;
            // m_oPreferencesPageListBox
            m_oPreferencesPageListBox.Dock = DockStyle.Fill;
            m_oPreferencesPageListBox.FormattingEnabled = true;
            m_oPreferencesPageListBox.IntegralHeight = false;
            m_oPreferencesPageListBox.ItemHeight = 25;
            m_oPreferencesPageListBox.Location = new Point(6, 6);
            m_oPreferencesPageListBox.Name = "m_oPreferencesPageListBox";
            m_oPreferencesPageListBox.Size = new Size(188, 383);
            m_oPreferencesPageListBox.TabIndex = 0;
            m_oPreferencesPageListBox.SelectedValueChanged += new EventHandler(m_oPreferencesPageListBox_SelectedValueChanged);
            // Preferences
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_oCancelButton;
            ClientSize = new Size(622, 435);
            Controls.Add(m_oMainPanel);
            Controls.Add(m_oActionPanel);
            DoubleBuffered = true;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimumSize = new Size(640, 480);
            Name = "Preferences";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Preferences";
            Shown += new EventHandler(PreferencesDialog_Shown);
            m_oActionPanel.ResumeLayout(false);
            m_oActionPanel.PerformLayout();
            m_oPreferencesContainerPanel.ResumeLayout(false);
            m_oMainPanel.ResumeLayout(false);
            m_oCategoryPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
