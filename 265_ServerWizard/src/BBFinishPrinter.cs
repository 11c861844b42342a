using System.Drawing;
using System.Windows.Forms;



namespace Server_Wizard
{
	/// <summary>
	/// Last wizard page, with information on deploying the network printer; the base finish page
	/// supplies the layout and the Apply action, and this class sets only the texts.
	/// </summary>
	public class BBFinishPrinter : Server_Wizard.ABBFinish
	{
		private System.ComponentModel.IContainer components;



        #region Initialization

		public BBFinishPrinter( ABB pParent, SrvWizData pData ) : base( pParent, pData )
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.labelTitle.Text = "Network Printer Information";
			this.labelVerbage.Text = "A Mirilix network printer (Mirilix Net PDF) can be installed on client " +
								 "computers within your organization.  Click Apply to open Network Printer " +
								 "resources, or Click Cancel to exit the Wizard.";
			// These two check boxes are defined on the base finish page; only their captions are
			// set here.
			this.checkBoxOpenFile.Text = "Open Network Printer deployment README file";
			this.checkBoxExplore.Text = "Explore Network Printer Folder";
		} // end constructor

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
            this.SuspendLayout();
            // 
            // BBFinishPrinter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.Name = "BBFinishPrinter";
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion
		#endregion
	}
}
