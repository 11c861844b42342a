/*
 * Wizard page that collects three web reporting choices: whether to install IIS, allow remote log
 * viewing and allow remote process control. The constructor locks the IIS option off when the
 * shared wizard data says IIS is already installed. A check-change handler ties log viewing to
 * process control, and UpdateData copies the three check states into the shared data when Next is
 * pressed.
 */
using System;
using System.Windows.Forms;
using System.Web.UI;
using System.Drawing;
using System.Diagnostics;
using System.Xml.XPath;
using System.DirectoryServices;





namespace Server_Wizard
{
    public class BBReporting1 : ABB
    {
        #region Component Declarations
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxWebReporting;
        private System.Windows.Forms.CheckBox checkBoxProcessControl;
        private System.Windows.Forms.CheckBox checkBoxLogViewing;
        private System.Windows.Forms.CheckBox checkBoxIIS;
        private System.Windows.Forms.Label labelReporting;
        #endregion

        #region Initialization
		public BBReporting1( ABB pParent, SrvWizData pData ) : base( pParent, pData )
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.labelTitle.Text = "Configure Web Reporting Tools    (Step 1 of 3)";

            // The box is unchecked as well as disabled, so UpdateData reports false for installing
            // IIS and the user cannot turn it back on.
            if ( true == this.m_oData.bAlreadyInstalledIIS )
            {
                this.checkBoxIIS.Checked = false;
                this.checkBoxIIS.Enabled = false;
            }
		}

		#endregion



		#region Public interface

		// called by Next to port BB info into data
		public override void UpdateData()
		{
			// Values are read straight from the boxes, so a disabled IIS box still yields its
			// unchecked value, false.
			this.m_oData.bInstallIIS = this.checkBoxIIS.Checked;
			this.m_oData.bEnableLogViewing = this.checkBoxLogViewing.Checked;
			this.m_oData.bEnableProcessControl = this.checkBoxProcessControl.Checked;
		} // end UpdateData()

		#endregion



		#region Private interface

        private void checkBoxProcessControl_CheckedChanged( object sender, System.EventArgs e )
        {
            // enable/disable & set log viewing for process control option
            this.checkBoxLogViewing.Enabled = ! this.checkBoxProcessControl.Checked;
            // This runs on every toggle. Checking process control forces log viewing on and greys
            // it out. Unchecking re-enables the box but leaves it checked, so the user must clear
            // it by hand.
            this.checkBoxLogViewing.Checked = true;
        } // end checkBoxProcessControl_CheckedChanged()

		#endregion



		#region Component designer generated method

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxWebReporting = new System.Windows.Forms.GroupBox();
            this.checkBoxProcessControl = new System.Windows.Forms.CheckBox();
            this.checkBoxLogViewing = new System.Windows.Forms.CheckBox();
            this.checkBoxIIS = new System.Windows.Forms.CheckBox();
            this.labelReporting = new System.Windows.Forms.Label();
            this.groupBoxWebReporting.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxWebReporting
            // 
            this.groupBoxWebReporting.Controls.Add( this.checkBoxProcessControl );
            this.groupBoxWebReporting.Controls.Add( this.checkBoxLogViewing );
            this.groupBoxWebReporting.Controls.Add( this.checkBoxIIS );
            this.groupBoxWebReporting.Location = new System.Drawing.Point( 66, 121 );
            this.groupBoxWebReporting.Name = "groupBoxWebReporting";
            this.groupBoxWebReporting.Size = new System.Drawing.Size( 421, 134 );
            this.groupBoxWebReporting.TabIndex = 6;
            this.groupBoxWebReporting.TabStop = false;
            this.groupBoxWebReporting.Text = "Web Reporting Options";
            // 
            // checkBoxProcessControl
            // 
            this.checkBoxProcessControl.AutoSize = true;
            this.checkBoxProcessControl.Location = new System.Drawing.Point( 32, 97 );
            this.checkBoxProcessControl.Name = "checkBoxProcessControl";
            this.checkBoxProcessControl.Size = new System.Drawing.Size( 231, 21 );
            this.checkBoxProcessControl.TabIndex = 2;
            this.checkBoxProcessControl.Text = "Enable Remote Process Control";
            this.checkBoxProcessControl.UseVisualStyleBackColor = true;
            this.checkBoxProcessControl.CheckedChanged += new System.EventHandler( this.checkBoxProcessControl_CheckedChanged );
            // 
            // checkBoxLogViewing
            // 
            this.checkBoxLogViewing.AutoSize = true;
            this.checkBoxLogViewing.Checked = true;
            this.checkBoxLogViewing.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxLogViewing.Location = new System.Drawing.Point( 32, 64 );
            this.checkBoxLogViewing.Name = "checkBoxLogViewing";
            this.checkBoxLogViewing.Size = new System.Drawing.Size( 207, 21 );
            this.checkBoxLogViewing.TabIndex = 1;
            this.checkBoxLogViewing.Text = "Enable Remote Log Viewing";
            this.checkBoxLogViewing.UseVisualStyleBackColor = true;
            // 
            // checkBoxIIS
            // 
            this.checkBoxIIS.AutoSize = true;
            this.checkBoxIIS.Checked = true;
            this.checkBoxIIS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIIS.Location = new System.Drawing.Point( 32, 31 );
            this.checkBoxIIS.Name = "checkBoxIIS";
            this.checkBoxIIS.Size = new System.Drawing.Size( 279, 21 );
            this.checkBoxIIS.TabIndex = 0;
            this.checkBoxIIS.Text = "Install Internet Information Services (IIS)";
            this.checkBoxIIS.UseVisualStyleBackColor = true;
            // 
            // labelReporting
            // 
            this.labelReporting.Location = new System.Drawing.Point( 25, 54 );
            this.labelReporting.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.labelReporting.Name = "labelReporting";
            this.labelReporting.Size = new System.Drawing.Size( 532, 64 );
            this.labelReporting.TabIndex = 7;
            this.labelReporting.Text = "The Web Reporting Tools use IIS to serve a variety of on-line reporting and \r\nmoni" +
                "toring tools.  If you do not yet have IIS installed, you may need your \r\nWindows " +
                "CD to complete the setup.";
            // 
            // BBReporting1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 16F );
            this.Controls.Add( this.labelReporting );
            this.Controls.Add( this.groupBoxWebReporting );
            this.Name = "BBReporting1";
            this.Controls.SetChildIndex( this.groupBoxWebReporting, 0 );
            this.Controls.SetChildIndex( this.labelReporting, 0 );
            this.groupBoxWebReporting.ResumeLayout( false );
            this.groupBoxWebReporting.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }
        #endregion
        #endregion
    } // end class
}
