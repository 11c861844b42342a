/*
 * Shows the closing step of license registration: it checks a license, authorizes it and fills in
 * a confirmation window. ShowModal stores the license and the show flag, then calls Display, which
 * sets the labels. The window opens only when both the show and stay-on-top flags are set. The
 * caller gets Retry when a check fails, Cancel when the license is null and Abort on an exception.
 * The unregister button reuses the stored license and sets DialogResult to Retry, so the caller's
 * loop checks the license again.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.Properties;
using Mirilix.Core.Utilities.Brand;

#endregion

namespace Mirilix.Core.Registration.Dialogs
{
	public class FormFinishReg2 : RegistrationDialogs, IRegistrationFinishDialog
	{
		#region Constants

		private const string CLASS_NAME = "Registration.FormFinishReg2";

		#endregion

		#region Member Variables

		/// <summary>
		/// Copied from pShowFinish in ShowModal before Display reads it, so it must be set first.
		/// </summary>
		private bool m_bUnregister; // Passes if we should display the unregister button (as well as the prod names)
		/// <summary>
		/// Null until ShowModal stores the caller's license, and buttonUnregister_Click later works
		/// on that same object.
		/// </summary>
		private IDataLicense m_dataLicense;
		private readonly IBrandManager _brand;
		/// <summary>
		/// Not shown in this form; it is only passed on to PerformUnregister.
		/// </summary>
		private readonly string _msgComplete;
		
		#endregion Member Variables

		#region Dialog Wizard Controlled Variables

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelline;
		protected System.Windows.Forms.Label labelTrialLimit;
		protected System.Windows.Forms.Label labelSubTitle;
		protected System.Windows.Forms.Label labelVersion;
		protected System.Windows.Forms.Label labelProduct;
		protected System.Windows.Forms.Panel panelIMageLogo;
		protected System.Windows.Forms.PictureBox pictureBoxLogo;
		private System.Windows.Forms.Button buttonUnregister;
		private System.Windows.Forms.Button buttonFinish;
		private System.Windows.Forms.Label labelStatusMessage;


		#endregion

		#region Constructors

        public FormFinishReg2(IRegistration registration, IBrandManager brand, string msgComplete)
			: base(registration)
		{
			m_dataLicense = null;
            m_bUnregister = false;
		    _registration = registration;
		    _brand = brand;
		    _msgComplete = msgComplete;
			// Runs after the fields are set, so the controls exist before ShowModal or Display
			// touch them.
			InitializeComponent();
		}

		#endregion

		#region Window Events

		private void pictureBoxLogo_Click(Object sender, EventArgs e)
		{
			try
			{
				// Opens the CompanyURL resource with the system's default handler; the panel and
				// the picture box both use this handler.
				Process clickEvent = new Process {StartInfo = {FileName = Resources.CompanyURL}};
			    clickEvent.Start();                
			}
            catch (Exception ex)
			{
                // A failed launch is only logged, so the click has no visible effect.
                _registration.Logger.Err(CLASS_NAME + "pictureBoxLogo_Click", null, ex);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// This method will show the success/fail of the authorization of the license
		/// </summary>
		private void Display()
		{
			try
			{
				// The inner try keeps a failure in product info or the logo from skipping the
				// button and message text below it.
				try 
				{
	                labelProduct.Text = ProductInformation.ProductName;
	                labelVersion.Text = "Version " + ProductInformation.ProductDisplayVersion;
	                pictureBoxLogo.Image = (Image)_brand.RegistrationLogo;

				}
	            catch (Exception ex)
				{
	                _registration.Logger.Err(CLASS_NAME + "Display", null, ex);
				}

				// Show all the text controls
				// ----------------------------
				buttonUnregister.Text = Resources.StrBtnUnregister;
				buttonFinish.Text = Resources.StrBtnFinish;
				Text = Resources.StrDlgFinishTitle;

				labelSubTitle.Text = Resources.StrMsgAuthSuccessful;
	            // The text is the thank-you string, a colon, a line break and four spaces, then
	            // the product name, " version " and the display version.
	            labelTrialLimit.Text = Resources.StrMsgThankYou + ":\n    " + ProductInformation.ProductName + 
	                                   " version " + ProductInformation.ProductDisplayVersion;

				// The product and version labels appear only together with the unregister button.
				labelVersion.Visible = m_bUnregister;
				labelProduct.Visible = m_bUnregister;
				buttonUnregister.Visible = m_bUnregister;
				// Display always hides the red status label.
				labelStatusMessage.Visible = false;
			}
			catch (Exception ex)
			{
				_registration.Logger.Err(CLASS_NAME + "Display", null, ex);
			}
		}

		#endregion

		#region Public Methods

		public BBRegDialogResult ShowModal(Object pOwner, bool pStayOntop, bool pShowFinish, IDataLicense pLicense)
		{
			try 
			{
                m_bUnregister = pShowFinish;
                // The stay-on-top flag also controls the taskbar entry and the minimize box,
                // overriding the designer's false defaults.
                this.TopMost = pStayOntop;
                this.ShowInTaskbar = pStayOntop;
                this.MinimizeBox = pStayOntop;

				// Make our local copy of the license 
				// ----------------------------------
				m_dataLicense = pLicense;

				// Only authorize the License and show if there is a valid license object
				// -------------------------------------------------------------------------
				if (m_dataLicense != null)
				{
					// Only authorize if there's an actual license 
					// ---------------------------
					if (m_dataLicense.Registered == "True" && m_dataLicense.SerialNumber.Length > 5 
						&& Char.IsDigit(m_dataLicense.SerialNumber[3]))
					{
						// Reached only when Registered is "True" and the serial has more than five
						// characters with a digit at index 3, so "AB-1234" passes and "ABCDEF"
						// does not. The length test guarantees index 3 exists. Both AuthorizeKeys
						// and a later Authorized value of "True" are needed to continue.
						var compKey = m_dataLicense.ComputerKey;

						// Authorize this license and see if it's any good
						// -------------------------------------------------
						if (m_dataLicense.AuthorizeKeys(compKey, _registration.RegistrationDialogComputerName) && m_dataLicense.Authorized == "True")
						{

							// Show the important stuff
							// --------------------------------
							Display();

							// Show the dialog if we're supposed to
							// ---------------------------
							if (pShowFinish & pStayOntop)
								return Util.ConvertToBB(ShowDialog((IWin32Window)pOwner));

							// Display has already run here even though the window stays hidden.
							return BBRegDialogResult.OK; // Just use this since it will close the Auth dialog

						}
						// Authorization failed; Registered is left unchanged.
						return BBRegDialogResult.Retry;

					}
					// A license that fails the serial or Registered test is marked unregistered
					// before the caller retries.
					m_dataLicense.Registered = "False";
					return BBRegDialogResult.Retry;

				}

			    // Reached only for a null license: a warning box is shown, then Cancel is
			    // returned.
			    _registration.MsgBox(pOwner, Resources.WARN_PROC_LICENSE_FILE, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
			        IUIMsgBoxEnums.MSGBOX_ICON.WARNING, 51, true);
			    return BBRegDialogResult.Cancel;
			}
            catch (Exception ex)
			{
                _registration.Logger.Err(CLASS_NAME + "ProcessShow", null, ex);
				// Any exception in the steps above ends in Abort, after it is logged.
				return BBRegDialogResult.Abort;
			}
		}

		#endregion Public Methods

		#region Local Control Handlers

		private void buttonUnregister_Click(object sender, System.EventArgs e)
		{
			try 
			{
                // Registered is set to "False" only when PerformUnregister reports OK.
                if (_registration.PerformUnregister(this, m_dataLicense, true, true, false, _msgComplete, true) == BBRegDialogResult.OK)
                {
                    m_dataLicense.Registered = "False";
                }
                else
                {
                    // On failure an error box is shown and the license keeps its state.
                    _registration.MsgBox(this, Resources.ERR_LICENCE_FAILED_TO_UNREGISTER, IUIMsgBoxEnums.MSGBOX_BUTTONS.OK,
                        IUIMsgBoxEnums.MSGBOX_ICON.ERROR, 51, true);
                }

				// Recheck our outside loop
				// ---------------------
				this.DialogResult = DialogResult.Retry;
			}
            catch (Exception ex)
			{
                _registration.Logger.Err(CLASS_NAME + "buttonUnReg_Click", null, ex);
			}

		}		
		
		/// <summary>
		/// Attached to the form and both buttons: Escape closes the modal dialog with Cancel and
		/// Return closes it with OK.
		/// </summary>
		private void FormFinishReg_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Esc
			// -----
			if (e.KeyCode == Keys.Escape)
				this.DialogResult = DialogResult.Cancel;

			// OK
			// -----
			if (e.KeyCode == Keys.Return)
				this.DialogResult = DialogResult.OK;

		}


		#endregion

		#region Dialog Wizard Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, not from a finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFinishReg2));
            this.panelline = new System.Windows.Forms.Panel();
            this.labelTrialLimit = new System.Windows.Forms.Label();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelProduct = new System.Windows.Forms.Label();
            this.panelIMageLogo = new System.Windows.Forms.Panel();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonUnregister = new System.Windows.Forms.Button();
            this.buttonFinish = new System.Windows.Forms.Button();
            this.labelStatusMessage = new System.Windows.Forms.Label();
            this.panelIMageLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // panelline
            // 
            this.panelline.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelline, "panelline");
            this.panelline.Name = "panelline";
            // 
            // labelTrialLimit
            // 
            resources.ApplyResources(this.labelTrialLimit, "labelTrialLimit");
            this.labelTrialLimit.Name = "labelTrialLimit";
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.labelSubTitle, "labelSubTitle");
            this.labelSubTitle.Name = "labelSubTitle";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelProduct
            // 
            resources.ApplyResources(this.labelProduct, "labelProduct");
            this.labelProduct.Name = "labelProduct";
            // 
            // panelIMageLogo
            // 
            this.panelIMageLogo.BackColor = System.Drawing.Color.White;
            this.panelIMageLogo.Controls.Add(this.pictureBoxLogo);
            this.panelIMageLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.panelIMageLogo, "panelIMageLogo");
            this.panelIMageLogo.Name = "panelIMageLogo";
            this.panelIMageLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // buttonUnregister
            // 
            resources.ApplyResources(this.buttonUnregister, "buttonUnregister");
            this.buttonUnregister.Name = "buttonUnregister";
            this.buttonUnregister.Click += new System.EventHandler(this.buttonUnregister_Click);
            this.buttonUnregister.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFinishReg_KeyDown);
            // 
            // buttonFinish
            // 
            this.buttonFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonFinish, "buttonFinish");
            this.buttonFinish.Name = "buttonFinish";
            this.buttonFinish.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFinishReg_KeyDown);
            // 
            // labelStatusMessage
            // 
            this.labelStatusMessage.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.labelStatusMessage, "labelStatusMessage");
            this.labelStatusMessage.Name = "labelStatusMessage";
            // 
            // FormFinishReg2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelStatusMessage);
            this.Controls.Add(this.buttonUnregister);
            this.Controls.Add(this.buttonFinish);
            this.Controls.Add(this.panelline);
            this.Controls.Add(this.labelTrialLimit);
            this.Controls.Add(this.labelSubTitle);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.panelIMageLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFinishReg2";
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormFinishReg_KeyDown);
            this.panelIMageLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

	}
}
