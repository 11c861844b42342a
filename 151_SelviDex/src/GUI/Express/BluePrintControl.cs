using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;

using ICSharpCode.SharpZipLib.Zip;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Windows.Utilities.UI; // FormProgress (044, in the core)
using IProgressCallback = Mirilix.Core.Utilities.GUI.IProgressCallback; // the one FormProgress (044) implements

using SelviDex.GUI;
using SelviDex.Properties;

namespace SelviDex.GUI.Express
{
	/// <summary>
	/// Implements the user interface for the BluePrint control in Mirilix
	/// PDF Publisher.  Implements the IBbExpressPanel interface.
	/// </summary>
	public class BluePrintControl : System.Windows.Forms.UserControl, IBbExpressPanel
	{
		// this is just so we can easily find the code regions in this
		// extremely large file, fold all collapsable regions and open just
		// this one region
		#region Static and Instance Data

		// results reported by the progress threads
		private const int ResultOK = 0;
		private const int ResultUploadFailed = -1;
		private const int ResultServerFailed = -2;
		private const int ResultNetworkFailed = -3;

		// results returned by the ftp client dialog
		private const int FtpResultDone = 1;
		private const int FtpResultCanceled = 2;

		// the address of the XML document that hands out our order number
		private string mPath = "";

		// our ftp server and its login
		private string mSite = "";
		private string mUser = "";
		private string mPass = "";

		// the address template of the order page and the resolved address
		private string mURL = "";
		private string mPubCiteURL = "";

		// the addresses behind our links
		private string mStoreEmailURL = "";
		private string mWebStoreURL = "";
		private string mAuthorEmail = "";

		// our temporary directory where we will be dropping our PDF files and
		// 'job order' XML document to send to BluePrint
		private string mAppDir = "";

		// the zip file and the 'job order' XML document that we send
		private string mZipPath = "";
		private string mXmlPath = "";

		// and our ftp object
		private FTPClient mClient = null;

		// the order number handed out by the server
		private string mOrderID = "";

		// our temporary variables for saving the open in viewer user setting
		private bool mTempOpenInViewer = false;
		private bool mAppvOpenInViewer = false;

		// plugin pointer
		private APlugin mPlugin;

		// our 'job order' XML document
		private XmlTextWriter mAppXml = null;

		// our user interface
		private System.Windows.Forms.GroupBox mLinksGroupBox;
		private System.Windows.Forms.Label mInfoLabel1;
		private System.Windows.Forms.Label mInfoLabel2;
		private System.Windows.Forms.LinkLabel mStoreEmailLink;
		private System.Windows.Forms.LinkLabel mWebStoreLink;
		private System.Windows.Forms.LinkLabel mMoreInfoLink;
		private System.Windows.Forms.GroupBox mOptionsGroupBox;
		private System.Windows.Forms.Label mOptionsLabel;
		private System.Windows.Forms.CheckBox mOpenInURLCheckBox;
		private System.Windows.Forms.CheckBox mOpenInViewerCheckBox;
		private System.Windows.Forms.TextBox mUserNameBox;
		private System.Windows.Forms.Label mUserNameLabel;
		private System.Windows.Forms.GroupBox mProjectGroupBox;
		private System.Windows.Forms.TextBox mFirmBox;
		private System.Windows.Forms.TextBox mNumberBox;
		private System.Windows.Forms.TextBox mProjectBox;
		private System.Windows.Forms.Label mFirmLabel;
		private System.Windows.Forms.Label mNumberLabel;
		private System.Windows.Forms.Label mProjectLabel;
		private System.Windows.Forms.Panel mLogoPanel;
		private System.Windows.Forms.Label mLogoLabel;
		private System.Windows.Forms.PictureBox mLogoPictureBox;
		private System.Windows.Forms.Button mDefaultButton;
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructors
		/// <summary>
		/// Constructor for the BluePrint Express control.
		/// </summary>
		public BluePrintControl(APlugin pPlugin)
		{
			mPath   = "";
			mSite   = "";
			mUser   = "";
			mPass   = "";
			mURL    = "";
			mPubCiteURL = "";

			mAppDir  = "";
			mZipPath = "";
			mXmlPath = "";

			mStoreEmailURL = "";
			mWebStoreURL   = "";
			mAuthorEmail   = "";

			mAppXml    = null;
			mClient   = null;
			OnSend = null;

			// save a reference to our plugin
			mPlugin = pPlugin;

			mTempOpenInViewer = false;
			mAppvOpenInViewer = false;

			mAppDir   = "";
			// initialize the user interface
			InitializeComponent();	//windows generated code

			// load the users saved settings
			LoadSettings();

			// let our listeners know that we are ready to send
			if (OnSend != null)
				OnSend();
		}

		#endregion

		#region Accessors


		public string ProjectFirm
		{
			get { return mFirmBox.Text; }
		}
		public string ProjectName
		{
			get { return mProjectBox.Text; }
		}
		public string ProjectNumber
		{
			get { return mNumberBox.Text; }
		}
		public string Username
		{
			get { return mUserNameBox.Text; }
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// Clean up any resources being used, used with the designer.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// cleanup our container
			if( disposing && components != null)
				components.Dispose();

			// now the user control dispose
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( BluePrintControl ) );
			this.mLinksGroupBox = new System.Windows.Forms.GroupBox();
			this.mInfoLabel1 = new System.Windows.Forms.Label();
			this.mInfoLabel2 = new System.Windows.Forms.Label();
			this.mStoreEmailLink = new System.Windows.Forms.LinkLabel();
			this.mWebStoreLink = new System.Windows.Forms.LinkLabel();
			this.mMoreInfoLink = new System.Windows.Forms.LinkLabel();
			this.mOptionsGroupBox = new System.Windows.Forms.GroupBox();
			this.mOptionsLabel = new System.Windows.Forms.Label();
			this.mOpenInURLCheckBox = new System.Windows.Forms.CheckBox();
			this.mOpenInViewerCheckBox = new System.Windows.Forms.CheckBox();
			this.mUserNameBox = new System.Windows.Forms.TextBox();
			this.mUserNameLabel = new System.Windows.Forms.Label();
			this.mProjectGroupBox = new System.Windows.Forms.GroupBox();
			this.mDefaultButton = new System.Windows.Forms.Button();
			this.mFirmBox = new System.Windows.Forms.TextBox();
			this.mNumberBox = new System.Windows.Forms.TextBox();
			this.mProjectBox = new System.Windows.Forms.TextBox();
			this.mFirmLabel = new System.Windows.Forms.Label();
			this.mNumberLabel = new System.Windows.Forms.Label();
			this.mProjectLabel = new System.Windows.Forms.Label();
			this.mLogoPanel = new System.Windows.Forms.Panel();
			this.mLogoLabel = new System.Windows.Forms.Label();
			this.mLogoPictureBox = new System.Windows.Forms.PictureBox();
			this.mLinksGroupBox.SuspendLayout();
			this.mOptionsGroupBox.SuspendLayout();
			this.mProjectGroupBox.SuspendLayout();
			this.mLogoPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mLogoPictureBox)).BeginInit();
			this.SuspendLayout();
			//
			// mLinksGroupBox
			//
			resources.ApplyResources( this.mLinksGroupBox, "mLinksGroupBox" );
			this.mLinksGroupBox.Controls.Add( this.mInfoLabel1 );
			this.mLinksGroupBox.Controls.Add( this.mInfoLabel2 );
			this.mLinksGroupBox.Controls.Add( this.mStoreEmailLink );
			this.mLinksGroupBox.Controls.Add( this.mWebStoreLink );
			this.mLinksGroupBox.Controls.Add( this.mMoreInfoLink );
			this.mLinksGroupBox.Name = "mLinksGroupBox";
			this.mLinksGroupBox.TabStop = false;
			//
			// mInfoLabel1
			//
			resources.ApplyResources( this.mInfoLabel1, "mInfoLabel1" );
			this.mInfoLabel1.Name = "mInfoLabel1";
			//
			// mInfoLabel2
			//
			resources.ApplyResources( this.mInfoLabel2, "mInfoLabel2" );
			this.mInfoLabel2.Name = "mInfoLabel2";
			//
			// mStoreEmailLink
			//
			resources.ApplyResources( this.mStoreEmailLink, "mStoreEmailLink" );
			this.mStoreEmailLink.Name = "mStoreEmailLink";
			this.mStoreEmailLink.TabStop = true;
			this.mStoreEmailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.mOpenAcrobat_com );
			//
			// mWebStoreLink
			//
			resources.ApplyResources( this.mWebStoreLink, "mWebStoreLink" );
			this.mWebStoreLink.Name = "mWebStoreLink";
			this.mWebStoreLink.TabStop = true;
			this.mWebStoreLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.OpenBbLink );
			//
			// mMoreInfoLink
			//
			resources.ApplyResources( this.mMoreInfoLink, "mMoreInfoLink" );
			this.mMoreInfoLink.Name = "mMoreInfoLink";
			this.mMoreInfoLink.TabStop = true;
			this.mMoreInfoLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.OpenBbUsGetMoreInfo );
			//
			// mOptionsGroupBox
			//
			resources.ApplyResources( this.mOptionsGroupBox, "mOptionsGroupBox" );
			this.mOptionsGroupBox.Controls.Add( this.mOptionsLabel );
			this.mOptionsGroupBox.Controls.Add( this.mOpenInURLCheckBox );
			this.mOptionsGroupBox.Controls.Add( this.mOpenInViewerCheckBox );
			this.mOptionsGroupBox.Controls.Add( this.mUserNameBox );
			this.mOptionsGroupBox.Controls.Add( this.mUserNameLabel );
			this.mOptionsGroupBox.Name = "mOptionsGroupBox";
			this.mOptionsGroupBox.TabStop = false;
			//
			// mOptionsLabel
			//
			resources.ApplyResources( this.mOptionsLabel, "mOptionsLabel" );
			this.mOptionsLabel.Name = "mOptionsLabel";
			//
			// mOpenInURLCheckBox
			//
			resources.ApplyResources( this.mOpenInURLCheckBox, "mOpenInURLCheckBox" );
			this.mOpenInURLCheckBox.Name = "mOpenInURLCheckBox";
			//
			// mOpenInViewerCheckBox
			//
			resources.ApplyResources( this.mOpenInViewerCheckBox, "mOpenInViewerCheckBox" );
			this.mOpenInViewerCheckBox.Name = "mOpenInViewerCheckBox";
			//
			// mUserNameBox
			//
			resources.ApplyResources( this.mUserNameBox, "mUserNameBox" );
			this.mUserNameBox.Name = "mUserNameBox";
			//
			// mUserNameLabel
			//
			resources.ApplyResources( this.mUserNameLabel, "mUserNameLabel" );
			this.mUserNameLabel.Name = "mUserNameLabel";
			//
			// mProjectGroupBox
			//
			resources.ApplyResources( this.mProjectGroupBox, "mProjectGroupBox" );
			this.mProjectGroupBox.Controls.Add( this.mDefaultButton );
			this.mProjectGroupBox.Controls.Add( this.mFirmBox );
			this.mProjectGroupBox.Controls.Add( this.mNumberBox );
			this.mProjectGroupBox.Controls.Add( this.mProjectBox );
			this.mProjectGroupBox.Controls.Add( this.mFirmLabel );
			this.mProjectGroupBox.Controls.Add( this.mNumberLabel );
			this.mProjectGroupBox.Controls.Add( this.mProjectLabel );
			this.mProjectGroupBox.Name = "mProjectGroupBox";
			this.mProjectGroupBox.TabStop = false;
			//
			// mDefaultButton
			//
			resources.ApplyResources( this.mDefaultButton, "mDefaultButton" );
			this.mDefaultButton.Name = "mDefaultButton";
			this.mDefaultButton.Click += new System.EventHandler( this.mDefaultButton_Click );
			//
			// mFirmBox
			//
			resources.ApplyResources( this.mFirmBox, "mFirmBox" );
			this.mFirmBox.Name = "mFirmBox";
			//
			// mNumberBox
			//
			resources.ApplyResources( this.mNumberBox, "mNumberBox" );
			this.mNumberBox.Name = "mNumberBox";
			//
			// mProjectBox
			//
			resources.ApplyResources( this.mProjectBox, "mProjectBox" );
			this.mProjectBox.Name = "mProjectBox";
			//
			// mFirmLabel
			//
			resources.ApplyResources( this.mFirmLabel, "mFirmLabel" );
			this.mFirmLabel.Name = "mFirmLabel";
			//
			// mNumberLabel
			//
			resources.ApplyResources( this.mNumberLabel, "mNumberLabel" );
			this.mNumberLabel.Name = "mNumberLabel";
			//
			// mProjectLabel
			//
			resources.ApplyResources( this.mProjectLabel, "mProjectLabel" );
			this.mProjectLabel.Name = "mProjectLabel";
			//
			// mLogoPanel
			//
			resources.ApplyResources( this.mLogoPanel, "mLogoPanel" );
			this.mLogoPanel.BackColor = System.Drawing.Color.White;
			this.mLogoPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mLogoPanel.Controls.Add( this.mLogoLabel );
			this.mLogoPanel.Controls.Add( this.mLogoPictureBox );
			this.mLogoPanel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mLogoPanel.Name = "mLogoPanel";
			this.mLogoPanel.Click += new System.EventHandler( this.mOpenMirilixCom );
			//
			// mLogoLabel
			//
			resources.ApplyResources( this.mLogoLabel, "mLogoLabel" );
			this.mLogoLabel.Name = "mLogoLabel";
			this.mLogoLabel.Click += new System.EventHandler( this.mOpenMirilixCom );
			//
			// mLogoPictureBox
			//
			resources.ApplyResources( this.mLogoPictureBox, "mLogoPictureBox" );
			this.mLogoPictureBox.Name = "mLogoPictureBox";
			this.mLogoPictureBox.TabStop = false;
			this.mLogoPictureBox.Click += new System.EventHandler( this.mOpenMirilixCom );
			//
			// BluePrintControl
			//
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.mLogoPanel );
			this.Controls.Add( this.mLinksGroupBox );
			this.Controls.Add( this.mOptionsGroupBox );
			this.Controls.Add( this.mProjectGroupBox );
			this.Name = "BluePrintControl";
			this.mLinksGroupBox.ResumeLayout( false );
			this.mOptionsGroupBox.ResumeLayout( false );
			this.mOptionsGroupBox.PerformLayout();
			this.mProjectGroupBox.ResumeLayout( false );
			this.mProjectGroupBox.PerformLayout();
			this.mLogoPanel.ResumeLayout( false );
			this.mLogoPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mLogoPictureBox)).EndInit();
			this.ResumeLayout( false );
		}

		private void mDefaultButton_Click( object pSender, System.EventArgs e )
		{
			// clear all of the project fields
			mFirmBox.Text = "";
			mProjectBox.Text = "";
			mNumberBox.Text = "";
		}

		private void LoadSettings()
		{
			try
			{
				// blank out all of our fields to make sure that any failed
				// reads will return valid, blank settings
				mFirmBox.Text = "";
				mProjectBox.Text = "";
				mNumberBox.Text = "";
				mUserNameBox.Text = "";
				mOrderID = "";

				// Both boxes start checked, so a missing registry value means "1".
				mOpenInViewerCheckBox.Checked = true;
				mOpenInURLCheckBox.Checked = true;


				// read the user's saved settings
				RegistryKey ourKey = Registry.CurrentUser.CreateSubKey( @"Software\Adobe\Adobe Acrobat\DC\Unlimited\User Specific\Pushbuttons\eDoc" );

				if( ourKey != null )
				{
					// if we have a key, then our project settings are
					// saved
					mOpenInViewerCheckBox.Checked = (((string)ourKey.GetValue(@"OpenCreatedFile", "1")) == "1");

					// The project fields and the URL option are restored only when the viewer
					// option is on. This matches OnOk, which saves them only in that case.
					if (mOpenInViewerCheckBox.Checked)
					{
						mFirmBox.Text = (string)ourKey.GetValue(@"ProjectFirm", "");
						mProjectBox.Text = (string)ourKey.GetValue(@"ProjectName", "");
						mNumberBox.Text = (string)ourKey.GetValue(@"ProjectNumber", "");
						mUserNameBox.Text = (string)ourKey.GetValue(@"ProjectUsername", "");

						mOpenInURLCheckBox.Checked = (((string)ourKey.GetValue(@"OpenInUrl", "1")) == "1");
					}

					ourKey.Close();
				}

				// now try to read the administrator's settings
				ourKey = Registry.LocalMachine.OpenSubKey( @"Software\Adobe\Adobe Acrobat\DC\Unlimited\Pushbuttons\eDoc" );

				if( ourKey != null )
				{
					// Any of these values missing leaves the field null rather than "".
					mPath          = (string)ourKey.GetValue(@"eDocument_URL_ToZip");
					mSite          = (string)ourKey.GetValue(@"FtpHost");
					mUser          = (string)ourKey.GetValue(@"FtpUser");
					mPass          = (string)ourKey.GetValue(@"FtpPassword");
					mURL           = (string)ourKey.GetValue(@"eDocument_URL");
					mStoreEmailURL = (string)ourKey.GetValue(@"WebStoreEmailURL");
					mWebStoreURL   = (string)ourKey.GetValue(@"WebStoreURL");
					mAuthorEmail   = (string)ourKey.GetValue(@"GetMoreInfoURL");

					ourKey.Close();
				}
			}
			catch( Exception err )
			{
				PushbuttonPub.log.Err("BluePrintControl.LoadSettings", null, err);
			}
		}

		/// <summary>
		/// The current values must be read before both are forced to "0", or RestoreUserSettings
		/// would put back the zeros. Start calls this first, and Cancel, Submit and Start's failure
		/// handlers undo it.
		/// </summary>
		private void SuspendUserSettings()
		{
			// get our open in viewer setting from the registry
			mTempOpenInViewer = (DefaultRead( "eDocumentOpenInViewer", "0" ) == "1");

			// get our open in URL setting from the registry
			mAppvOpenInViewer = (DefaultRead( "eDocumentOpenInURL", "0" ) == "1");

			// set both settings in the registry to false
			DefaultWrite( "eDocumentOpenInViewer", "0" );
			DefaultWrite( "eDocumentOpenInURL", "0" );
		}

		private void RestoreUserSettings()
		{
			// put back the settings that we saved before publishing
			DefaultWrite( "eDocumentOpenInViewer", mTempOpenInViewer ? "1" : "0" );
			DefaultWrite( "eDocumentOpenInURL", mAppvOpenInViewer ? "1" : "0" );
		}

		private string DefaultRead( string pKeyEntry, string pDefault)
		{
			string key   = "";
			RegistryKey ourKey;

			string Root = mPlugin.GlobalConversionSettings.GetString( "PluginNameId" );
			// CreateSubKey opens the key if it exists, so reading also creates an empty Settings
			// key on first use.
			ourKey = Registry.CurrentUser.CreateSubKey( Root + @"\Settings" );

			if( ourKey != null )
			{
				Object o = ourKey.GetValue( pKeyEntry,pDefault );
				// A value that is absent resolves to the default. A stored value that is not a
				// string throws InvalidCastException to the caller.
				key = (o == null) ? pDefault : (string)o;
				ourKey.Close();
				return key;
			}
			else
				return pDefault;
		}

		private void DefaultWrite( string pKeyEntry, string pValue )
		{
			RegistryKey ourKey;

			string Root = mPlugin.GlobalConversionSettings.GetString( "PluginNameId" );

			ourKey = Registry.CurrentUser.CreateSubKey( Root + @"\Settings" );

			if (  ourKey != null  )
			{
				ourKey.SetValue( pKeyEntry, pValue );
				ourKey.Close();
			}
		}


		private void mReadProgressProc( object pWinWrapper )
		{
			IProgressCallback callback = (IProgressCallback)pWinWrapper;

			try
			{
				callback.Begin( 0, 100 );
				callback.SetText( Resources.GetServerBP() );

				// open an XML file that has our information
				XmlTextReader txtReader = new XmlTextReader( mPath );
				// With a null resolver, any DTD or external entity in the server's document is not
				// fetched.
				txtReader.XmlResolver = null;


				callback.StepTo( 10 );

				callback.SetText( Resources.GetReadingFileBP() );

				// save the order number that the server handed out
				mOrderID = txtReader.ReadElementString( "account" ).Substring(2);

				// close our document
				txtReader.Close();


				callback.StepTo( 97 );

				callback.SetText( Resources.GetFilesCopiedBP() );

				callback.Result = ResultOK;
				callback.End();
			}
			catch( System.Net.WebException err )
			{
				PushbuttonPub.log.Err("BluePrintControl.ReadOrder", null, err);
				callback.Result = ResultNetworkFailed;
				callback.End();
			}
			catch( System.Exception err )
			{
				PushbuttonPub.log.Err("BluePrintControl.ReadOrder", null, err);
				callback.Result = ResultServerFailed;
				callback.End();
			}
		}

		private void mPublishProgressProc( object pWinWrapper )
		{
			try
			{
				if( mClient != null )
				{
					mClient.RemoteHost = mSite;
					mClient.RemoteUser = mUser;
					mClient.RemotePass = mPass;
					// connect our users to BluePrint
					mClient.Login();

					// switch to binary mode if they aren't cancelled
					if( !mClient.IsProcessCanceled )
						mClient.SetBinaryMode( true );

					// post them if they aren't cancelled
					if( !mClient.IsProcessCanceled )
						mClient.Upload( mZipPath );

					// post them if they aren't cancelled
					if( !mClient.IsProcessCanceled )
						mClient.Upload( mXmlPath );

					// disconnect them from BP now
					mClient.Close();
				}
			}
			catch( System.Exception err )
			{
				// save and log details of our error
				PushbuttonPub.log.Err("BluePrintControl.Upload", null, err);

				// flag us as having an error and return
				IProgressCallback callback = (IProgressCallback)pWinWrapper;
				// Result is set only when an exception occurs. A run that completes or is
				// cancelled leaves it to the FTP client.
				callback.Result = ResultUploadFailed;

				// disconnect our client so it doesn't hang around
				if( mClient != null )
					mClient.Close();
			}
		}

		// return the success or failure on the compression of the files in the
		// source directory into the destination zip file
		private bool ConvertToZip( string pSrcPath, string pDstPath )
		{
			// our directory where we will be receiving files, and a file
			// interface for our zip data
			// this could error out, so make sure we have a try/catch to
			//  handle the error
			try
			{
				// get the path to our fileset
				string[] arrFiles = System.IO.Directory.GetFiles( pSrcPath );

				// open a file to receive our big zip data and set our compression level
				using ZipOutputStream zipStream = new ZipOutputStream( System.IO.File.Create( pDstPath ) );
				zipStream.SetLevel( 9 );

				// loop through all files that we got
				foreach( string strFile in arrFiles )
				{
					// create a file stream to read data back down
					using System.IO.FileStream fStream = System.IO.File.OpenRead( strFile );

					// read all of the file's data
					byte[] arrData = new byte[ fStream.Length ];
					fStream.Read( arrData, 0, arrData.Length );

					// create a new entry in our zip file for our PDF
					ZipEntry theEntry = new ZipEntry( System.IO.Path.GetFileName( strFile ) );
					theEntry.DateTime = DateTime.Now;

					fStream.Close();

					// add our PDF to the ZIP that we're creating
					zipStream.PutNextEntry( theEntry );
					zipStream.Write( arrData, 0, arrData.Length );
				}

				// close our full ZIP object out
				zipStream.Finish();
				zipStream.Close();
			}
			catch( System.Exception err )
			{
				// log the error
				PushbuttonPub.log.Err("BluePrintControl.Zip", pDstPath, err);
				// Failure is reported only by the return value. A partly written zip file may
				// remain at pDstPath.
				return false;
			}

			// our compression at the destination has succeeded
			return true;
		}

		private void mOpenAcrobat_com( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				System.Diagnostics.Process.Start( mStoreEmailURL );
			}
			catch( System.Exception err )
			{
				PushbuttonPub.log.Err("BluePrintControl.StoreEmailLink", null, err);
			}
		}

		private void OpenBbLink( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				System.Diagnostics.Process.Start( mWebStoreURL );
			}
			catch( System.Exception err )
			{
				PushbuttonPub.log.Err("BluePrintControl.WebStoreLink", null, err);
			}
		}

		private void OpenBbUsGetMoreInfo( object sender, LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				System.Diagnostics.Process.Start( mAuthorEmail );
			}
			catch( System.Exception err )
			{
				PushbuttonPub.log.Err("BluePrintControl.MoreInfoLink", null, err);
			}
		}

		private void mOpenMirilixCom( object sender, EventArgs e )
		{
			try
			{
				System.Diagnostics.Process.Start("http://www.mirilix.example");
			}
			catch( System.Exception )
			{
			}
		}
		#endregion

		#region IBbExpressPanel Members

		/// <summary>
		/// Method that is called when the dialog is closed to save the current
		/// state of the user interface.
		/// </summary>
		public void OnOk()
		{
			// save our settings on exit
			try
			{
				// save our global data
				RegistryKey ourKey = Registry.CurrentUser.CreateSubKey( @"Software\Adobe\Adobe Acrobat\DC\Unlimited\User Specific\Pushbuttons\eDoc" );

				if( ourKey != null )
				{
					ourKey.SetValue( @"OpenCreatedFile", mOpenInViewerCheckBox.Checked ? "1" : "0" );

					// With the viewer option off, earlier saved project values remain in the
					// registry but are not read back, because LoadSettings applies the same
					// condition.
					if( mOpenInViewerCheckBox.Checked )
					{
						ourKey.SetValue( @"ProjectFirm", mFirmBox.Text );
						ourKey.SetValue( @"ProjectName", mProjectBox.Text );
						ourKey.SetValue( @"ProjectNumber", mNumberBox.Text );
						ourKey .SetValue( @"ProjectUsername", mUserNameBox.Text );

						ourKey.SetValue( @"OpenInUrl", mOpenInURLCheckBox.Checked ? "1" : "0" );
					}

					ourKey.Close();
				}
			}
			catch( Exception err )
			{
				PushbuttonPub.log.Err("BluePrintControl.OnOk", null, err);
			}
		}

		/// <summary>
		/// Method that is called to show the help for this panel.
		/// </summary>
		public void OnHelp()
		{
			// 440 is the help topic passed for this panel.
			PushbuttonPub.ShowHelp(null, 440);
		}

		/// <summary>
		/// Method that is launched by the plugin to get the text for the
		/// publish button.
		/// </summary>
		/// <returns>
		/// Returns the text that will be displayed on the publish button in
		/// the plugin user interface.
		/// </returns>
		public string GetButtonText()
		{
			return SelviDex.Properties.Resources.GetPostButton();
		}

		// get our order number and start our 'job order' XML document
		public bool Start( IntPtr pHwnd, int pPDFCount )
		{
			try
			{
				// save the user's open settings and turn them off
				SuspendUserSettings();

				// clear out our current order number
				mOrderID = "";

				// ensure that any settings are committed
				Application.DoEvents();

				// log that we're opening up
				PushbuttonPub.log.Begin( "BluePrintControl.Start" );

				// clear out our settings just to make sure that no other Start wasn't finished
				mAppXml = null;

				// open our status dialog but don't have it refreshed until
				// the time is right and can be done by a background
				// thread, which we're starting right now
				FormProgress formStatus = new FormProgress( SelviDex.Properties.Resources.GetWaitingDataBP() );

				// The worker reports only through the dialog's callback. ShowDialog below blocks
				// until the worker calls End, so formStatus.Result is final once it returns.
				ThreadPool.QueueUserWorkItem( new WaitCallback( mReadProgressProc ), formStatus );

				// show our little window and wait to see what our background thread
				// has to tell us
				formStatus.ShowDialog( new WinWrapper( pHwnd ));

				// save our result, we'll handle this in a moment
				int theResult = formStatus.Result;

				// get rid of our window now
				formStatus = null;

				// depending on what our result is, we'll tell the user what
				// we're going to have to do about our current state
				switch( theResult )
				{
				// Only ResultOK continues. ResultServerFailed and any other value fall to the
				// generic message.
				case ResultNetworkFailed :
					PushbuttonPub.MsgBox( pHwnd, "PublishNetworkError" );
					return false;

				case ResultOK :
					break;

				default :
					PushbuttonPub.MsgBox( pHwnd, "PublishError" );
					return false;
				}


				// fill the order number and the user name into the address of the order page
				mPubCiteURL = mURL.Replace("~order~", mOrderID).Replace("~user~", Username);

				// save off the paths of the zip file and the XML document, these
				// variables are used by the compression and the transmission phases
				// so they need to be allocated for later use
				if( mOrderID.IndexOfAny( System.IO.Path.GetInvalidFileNameChars() ) >= 0 )
					throw new System.IO.InvalidDataException( "The order number is not a valid file name: " + mOrderID );

				// Reading OrderTempDir here fixes mAppDir. ConvertToZip later zips that same
				// folder, so the .eml written next to the PDFs travels inside the zip and is also
				// uploaded on its own.
				mZipPath = OrderTempDir + mOrderID + ".zip";
				mXmlPath = OrderTempDir + mOrderID + ".eml";

				// clear out anything from our temporary directory
				if (System.IO.Directory.Exists(OrderTempDir))
					System.IO.Directory.Delete(OrderTempDir, true);

				// always create our temporary directory
				System.IO.Directory.CreateDirectory(OrderTempDir);

				// create our XML object that we will save in the temporary directory along
				// with the PDF(s); this is the file that we're sending to BluePrint and it
				// has all of the user's project information that was typed into the dialog
				mAppXml = new XmlTextWriter( new System.IO.StreamWriter( mXmlPath, false, Encoding.UTF8) );
				// The writer stays open after Start returns. Submit adds the closing tags, or
				// Cancel closes it, and XmlDataFile hands it to others in between.
				mAppXml.Formatting = Formatting.Indented;
				mAppXml.Indentation = 2;

				// now set up all of the standard elements in our XML document
				mAppXml.WriteStartDocument();

				// set up a new order element in our XML document
				mAppXml.WriteStartElement( "eDocument" );

				// set the order number for this project
				mAppXml.WriteStartAttribute( "entry", "" );
				mAppXml.WriteString( mOrderID );
				mAppXml.WriteEndAttribute();

				// set the title for this project
				mAppXml.WriteStartAttribute( @"ProjectName", "" );
				mAppXml.WriteString( ProjectName );
				mAppXml.WriteEndAttribute();

				// set the number for this project
				mAppXml.WriteStartAttribute( "ProjectNumber", "" );
				mAppXml.WriteString( ProjectNumber );
				mAppXml.WriteEndAttribute();

				mAppXml.WriteStartAttribute( "ProjectFirm", "" );
				mAppXml.WriteString( ProjectFirm );
				mAppXml.WriteEndAttribute();

				// set the total number of files for this project
				mAppXml.WriteStartAttribute( "pages", "" );
				// This records the count passed by the caller, not a count of the files actually
				// found in the folder.
				mAppXml.WriteString( pPDFCount.ToString() );
				mAppXml.WriteEndAttribute();


				return true;
			}
			catch( System.Net.WebException err )
			{
				PushbuttonPub.log.Err( null, null, err );
				PushbuttonPub.MsgBox( pHwnd, "PublishNetworkError" );
				RestoreUserSettings();

				return false;
			}
			catch( Exception err )
			{
				PushbuttonPub.log.Err( null, null, err );
				PushbuttonPub.MsgBox( pHwnd, "PublishError" );
				RestoreUserSettings();

				return false;
			}
			finally
			{
				// log that we've ended
				PushbuttonPub.log.End();
			}
		}

		public bool Cancel( IntPtr pHwnd, bool pError )
		{
			try
			{
				// restore our user setting to the state it was before we jumbled it up
				RestoreUserSettings();

				// ensure that any settings are committed
				Application.DoEvents();

				// log that we're canceling out and leaving
				PushbuttonPub.log.Begin( "BluePrintControl.Cancel" );

				// make sure that our XML object is still in a valid state
				if( mAppXml == null)
					return false;

				// close the XML document
				mAppXml.Close();

				// check to see if the Temporary Directory is still there
				// and get rid of it if it's still there.
				if(System.IO.Directory.Exists(mAppDir))
					System.IO.Directory.Delete( mAppDir, true );
			}
			catch( Exception err )
			{
				PushbuttonPub.log.Err( null, null, err );
				return false;
			}
			finally
			{
				// log that we've ended
				PushbuttonPub.log.End();

				// release our XML object
				mAppXml = null;

				// forget the old temporary directory
				mAppDir = "";
			}

			// if we are in error mode then we'll tell the user that the outcome has bad data
			// otherwise, we'll just tell them they canceled
			if( pError )
				PushbuttonPub.MsgBox( pHwnd, "PublishError" );
			else
				PushbuttonPub.MsgBox( pHwnd, "PublishCanceled" );

			return true;
		}

		// build up our ftp client object
		public bool Submit( IntPtr pHwnd )
		{
			try
			{
				// ensure that any settings are committed
				Application.DoEvents();

				// log that we're submitting time!
				PushbuttonPub.log.Begin( "BluePrintControl.Submit" );

				// make sure that our XML object is still in a valid state
				if( mAppXml == null)
					return false;

				// close out our XML document... we're done adding to it
				mAppXml.WriteEndElement();
				mAppXml.WriteEndDocument();
				mAppXml.Close();

				// A failed zip is already logged by ConvertToZip. The finally block still restores
				// the settings, but no message is shown.
				if( ConvertToZip( mAppDir, mZipPath ) )
				{
					WinWrapper owner = new WinWrapper( pHwnd );

					mClient = new FTPClient();

					// ProcessShow runs mPublishProgressProc and returns a code. That code is
					// compared with both the FTP dialog results (1, 2) and the worker result
					// ResultUploadFailed (-1), so those values must not overlap.
					switch (  mClient.ProcessShow( owner, new WaitCallback( mPublishProgressProc ))      )
					{

					case FtpResultDone : // open the URL
						// The order page opens only after a completed upload, using the address
						// built in Start.
						Process.Start( mPubCiteURL );
						break;

					case FtpResultCanceled :
						PushbuttonPub.MsgBox( pHwnd, "PublishCanceled" );
						break;

					case ResultUploadFailed : // bad stuff!
						PushbuttonPub.MsgBox( pHwnd, "PublishUploadError" );
						break;

					default : // generic error
						PushbuttonPub.MsgBox( pHwnd, "PublishError" );
						break;
					}
				}
				else
				{
					return false;
				}
			}
			catch( System.Net.WebException err )
			{
				PushbuttonPub.log.Err( null, null, err );
				PushbuttonPub.MsgBox( pHwnd, "PublishNetworkError" );
				return false;
			}
			catch( Exception err )
			{
				PushbuttonPub.log.Err( null, System.IO.Path.GetFileName( mXmlPath ), err );
				PushbuttonPub.MsgBox( pHwnd, "PublishError" );
				return false;
			}
			finally
			{
				// restore our user setting to the state it was before we jumbled it up
				RestoreUserSettings();

				// log that we've ended
				PushbuttonPub.log.End();

				// no longer need our XML object
				mAppXml = null;

				// forget the old temporary directory
				mAppDir = "";
			}

			return true;
		}

		public void Switch()
		{
			// tell the GUI that our button is valid
			if ( OnButtonValid != null)
				OnButtonValid( true );
		}


		#endregion

		#region Accessor Methods
		public XmlTextWriter XmlDataFile
		{
			get { return mAppXml; }
		}

		public bool OpenInViewer
		{
			// This reports the open-in-URL box, not the open-in-viewer box.
			get { return mOpenInURLCheckBox.Checked; }
		}

		public string OrderTempDir
		{
			get
			{
				// if we don't have one yet then create one
				if( mAppDir == null || mAppDir == "" )
				{
					// The folder name is built once and cached until Cancel or Submit clears
					// mAppDir. The "hh" field is a 12-hour clock, so 02:05:09 in the morning and
					// in the afternoon give the same "...-02-05-09-" suffix. The trailing
					// backslash lets callers append a file name directly.
					mAppDir = System.IO.Path.GetTempPath() + @"eDocument-" + DateTime.Now.ToString( "yyyy-MM-dd-hh-mm-ss-") + @"\";
				}

				// get out of door now
				return mAppDir;
			}
		}

		/// <summary>
		/// This panel always asks for processed files.
		/// </summary>
		public bool ProcessFiles
		{
			get { return true; }
		}

		/// <summary>
		/// This panel always asks for PDF output only.
		/// </summary>
		public bool PDFOnly
		{
			get { return true; }
		}

		public event OnButtonValidDelegate OnButtonValid;
		public event OnSendDelegate OnSend;

		#endregion
	}
}
