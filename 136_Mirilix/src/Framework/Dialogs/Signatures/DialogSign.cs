/*
 * Runs a modal signing dialog that either signs an existing signature field or certifies the whole
 * document through a newly created signature field. On load it opens the digital ID manager, lists
 * its IDs and restores the last choices from APreferences.Keg. Choosing an ID sets whether a
 * password login is needed before OK is enabled, and it refills the appearance list. Text edits
 * and logins restart a 250 ms timer whose single tick redraws the preview. OK checks the
 * certificate, saves the choices, asks for a target file and signs inside a document transaction,
 * rolling it back if signing fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Security;
using Mirilix.Properties;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.Signature;
using ADigitalID = Mirilix.Framework.Support.Security.DigitalIDManager.ADigitalID;
using DigitalIDPFX = Mirilix.Framework.Support.Security.DigitalIDManager.DigitalIDPFX;
using DigitalSignatureType = Mirilix.Types.Core.Enums.DigitalSignatureType;

namespace Mirilix.Framework.Dialogs.Signatures
{
	public class DialogSign : Dialog
	{
		/// <summary>
		/// Wraps one certification level so the permissions combo box can hold it and show
		/// localized text through ToString.
		/// </summary>
		private class CertifyPermissionItem
		{
			private DigitalSignatureType _SignatureType;

			public DigitalSignatureType SignatureType
			{
				get { return _SignatureType; }
			}

            public CertifyPermissionItem(DigitalSignatureType pSignatureType) { _SignatureType = pSignatureType; }

            /// <summary>
            /// Any value other than the three certification levels, including plain
            /// DigitalSignature, falls through to the generic signature text.
            /// </summary>
            public override string ToString()
            {
                switch (_SignatureType)
                {
                    case DigitalSignatureType.CertDocMDPNoChangesAllowed:
                        return Resources.StrNoChangesAllowed;
                    case DigitalSignatureType.CertDocMDPFillFormFields:
                        return Resources.StrFillInFormsAndDigitalSignatures;
                    case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
                        return Resources.StrMarkupsFillInFormsAndDigitalSignatures;
                    default:
                        return Resources.StrDigitalSignature;
                }
            }
		}

		/// <summary>
		/// Shared digital ID store, opened in DialogSignLoad and closed in DialogSignFormClosed
		/// unless opening failed.
		/// </summary>
		private DigitalIDManager _IDManager;
		private Document _Document;
		/// <summary>
		/// Null when the dialog was opened for the whole document; ButtonOKClick then creates a
		/// field and stores it here.
		/// </summary>
		private AcroFormFieldSignature _Field;
		/// <summary>
		/// Set when the ID manager fails to open, so the closing handler does not close a manager
		/// that was never opened.
		/// </summary>
		private bool _LoadError;
		/// <summary>
		/// Restarted by every edit so that a burst of changes produces one preview refresh, 250 ms
		/// after the last one.
		/// </summary>
		private Timer _UpdatePreviewTimer;
		private System.ComponentModel.IContainer components;
		private GroupBox groupBoxOptions;
		private TextBox textBoxContactInfo;
		private TextBox textBoxLocation;
		private ComboBox comboBoxReason;
		private Label labelContactInfo;
		private Label labelLocation;
		private Label labelReason;
		private GroupBox groupBoxAppearance;
		private Button buttonNewAppearance;
		private Button buttonEditAppearance;
		private ComboBox comboBoxAppearances;
		private ComboBox comboBoxDigitalID;
		private Button buttonViewDigitalID;
		private Button buttonNewDigitalID;
		private Label labelDigitalID;
		private Label labelPassword;
		private TextBox textBoxPassword;
		private GroupBox groupBoxSignatureType;
		private ComboBox comboBoxCertifyPermissions;
		private Label labelCertifyPermissions;
		private RadioButton radioButtonTypeDocumentCertification;
		private RadioButton radioButtonTypeDigitalSignature;
		private SignaturePreview signaturePreview;
		private Button buttonLogin;

		public DialogSign(AcroFormFieldSignature pField)
		{
			InitializeComponent();
			_Document = pField.Document;
			_Field = pField;
			PrivateInit();
		}

		public DialogSign(Document pDoc)
		{
			InitializeComponent();
			_Document = pDoc;
			_Field = null;
			PrivateInit();
		}

		/// <summary>
		/// Shared setup for both constructors; it must run after InitializeComponent because it
		/// touches the designer controls.
		/// </summary>
		private void PrivateInit()
		{
			_LoadError = false;
			// OK and Login stay disabled until an ID is selected and, for a PFX ID, logged in.
			textBoxPassword.Enabled = false;
			buttonOK.Enabled = false;
			buttonLogin.Enabled = false;
			comboBoxCertifyPermissions.Items.Add( new CertifyPermissionItem(DigitalSignatureType.CertDocMDPNoChangesAllowed) );
            comboBoxCertifyPermissions.Items.Add(new CertifyPermissionItem(DigitalSignatureType.CertDocMDPFillFormFields));
            comboBoxCertifyPermissions.Items.Add(new CertifyPermissionItem(DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup));
			// Index 1 is the form-filling level; InitializeValues later replaces it with the saved
			// preference.
			comboBoxCertifyPermissions.SelectedIndex = 1;
			// A plain signature needs an existing field, and certification is only offered while
			// the document carries no signature yet.
			radioButtonTypeDigitalSignature.Enabled = _Field != null;
			radioButtonTypeDocumentCertification.Enabled = !_Document.IsSigned;
			_UpdatePreviewTimer = new Timer();
			_UpdatePreviewTimer.Interval = 250;
			_UpdatePreviewTimer.Tick += new EventHandler(this.UpdatePreviewTimerTick);
			_IDManager = Redline.Core.DigitalIDManager;
		}

		/// <summary>
		/// Called whenever either radio button changes; the permission level only matters for
		/// certification.
		/// </summary>
		internal void UpdateLoginOptions()
		{
			labelCertifyPermissions.Enabled = comboBoxCertifyPermissions.Enabled = radioButtonTypeDocumentCertification.Checked;
			// Appearances cannot be created or edited when the ID manager was opened read-only.
			bool readOnly = _IDManager.OpenMode == DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly;
			buttonNewAppearance.Enabled = !readOnly;
			buttonEditAppearance.Enabled = !readOnly;
		}

		/// <summary>
		/// Only PFX IDs need a password, so for any other ID type the method does nothing.
		/// </summary>
		internal void PerformLogin()
		{
			ADigitalID selectedDigitalID = comboBoxDigitalID.SelectedItem as ADigitalID;

            if (selectedDigitalID == null)
			{
				Redline.Core.DoErrorMessage(Resources.ErrStrPleaseSelectDigitalID);
				return;
			}

			var pfxID = selectedDigitalID as DigitalIDPFX;
			if (pfxID != null)
			{
				if (pfxID.Status == DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
				{
                    Redline.Core.DoErrorMessage(Resources.ErrStrDigitalIDUnavailable);
					return;
                }
              	if (!pfxID.Login(textBoxPassword.Text))
				{
                    Redline.Core.DoErrorMessage(Resources.StrIncorrectPassword);
					return;
                }
                // After a successful login the password box is locked, and the preview timer is
                // restarted so the preview picks up the certificate now available.
                buttonOK.Enabled = true;
				buttonLogin.Enabled = false;
				textBoxPassword.Enabled = false;
                _UpdatePreviewTimer.Enabled = false;
                _UpdatePreviewTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Also fires when InitializeValues or ButtonNewDigitalIDClick set SelectedItem, which is
		/// how the appearance list gets filled.
		/// </summary>
		private void comboBoxDigitalIDSelectedIndexChanged(object sender, EventArgs e)
		{
			ADigitalID comboOption = comboBoxDigitalID.SelectedItem as ADigitalID;
			if (comboOption is DigitalIDPFX)
			{
                var pfxID = comboOption as DigitalIDPFX;
             	switch (pfxID.Status)
				{
                    case DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn:
                        // The ID is already logged in, so the password box is filled and locked
                        // and OK is enabled right away.
                        textBoxPassword.Text = "dummy";
						textBoxPassword.Enabled = false;
						buttonLogin.Enabled = false;
						buttonOK.Enabled = true;
						break;
                    default:
                        textBoxPassword.Text = "";
                        textBoxPassword.Enabled = true;
                        buttonLogin.Enabled = true;
                        buttonOK.Enabled = false;
                        break;
				}
			}
			else
			{
				textBoxPassword.Text = "";
				textBoxPassword.Enabled = false;
				buttonLogin.Enabled = false;
				buttonOK.Enabled = true;
			}
			comboBoxAppearances.Items.Clear();
			// A default appearance is added to the ID's own list when it has none, so the list is
			// never empty and index 0 can be selected.
			if (comboOption.Appearances.Count == 0) comboOption.Appearances.Add(new SignatureAppearance());
			comboBoxAppearances.Items.AddRange(comboOption.Appearances.ToArray());
			comboBoxAppearances.SelectedIndex = 0;
		}

		private void groupBoxSignatureTypeRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			UpdateLoginOptions();
		}

		private void radioButtonSignType_CheckedChanged(object sender, EventArgs e)
		{
			UpdateLoginOptions();
		}

		/// <summary>
		/// The steps run in order: hide the appearance area, open the manager, offer to add an ID
		/// if there are none, fill the ID list, then restore saved values.
		/// </summary>
		private void DialogSignLoad(object sender, EventArgs e)
		{
            if (_Field == null)
            {
                // With no field there is nothing visible to draw, so the form shrinks by the group
                // height plus the gap to the OK button; for a group 120 high with a 10 pixel gap
                // it loses 130 pixels.
                int buttonHeightOffset = buttonOK.Top - groupBoxAppearance.Bottom;
                Height -= groupBoxAppearance.Height + buttonHeightOffset;
                groupBoxAppearance.Visible = false;
            }

            if (!_IDManager.Open())
            {
                _LoadError = true;
                Redline.Core.DoErrorMessage(Resources.ErrStrErrorLoadingDigitalIDs);
                Close();
                return;
            }

            UpdateLoginOptions();

			ADigitalID digitalId;
            // With no IDs stored the user is offered to add one; declining or failing closes the
            // dialog.
            if (_IDManager.Count == 0 && !_IDManager.TryProcessAdd(this, out digitalId))
            {
                Close();
                return;
            }

	        foreach (ADigitalID id in _IDManager)
            {
                comboBoxDigitalID.Items.Add(id);
            }
            InitializeValues();
		}

		/// <summary>
		/// Selecting the ID first matters, because that fills the appearance list that the saved
		/// appearance title is then looked up in.
		/// </summary>
		private void InitializeValues()
		{
            String tempId = APreferences.Keg.SignDigitalID;
			// When a thumbprint is stored but no ID matches it, nothing is selected and OK stays
			// disabled.
			if (tempId!=null)
			{
				foreach( ADigitalID id in _IDManager )
				{
					if (id.Thumbprint == tempId)
					{
						comboBoxDigitalID.SelectedItem = id;
						break;
					}
				}
			} 
            else if (comboBoxDigitalID.Items.Count > 0) 
            {
                comboBoxDigitalID.SelectedIndex = 0; 
            }
            
            String tempS = APreferences.Keg.SignAppearance;
            if (tempS != null)
			{
				foreach( SignatureAppearance a in comboBoxAppearances.Items )
				{
					if (a.Title == tempS)
					{
						comboBoxAppearances.SelectedItem = a;
						break;
					}
				}	
			}

            bool tempBool = APreferences.Keg.SignCertificate;
          	int tempInt = APreferences.Keg.SignCertificateOptions;

			// The saved value is an index into the three permission items added in PrivateInit.
			comboBoxCertifyPermissions.SelectedIndex = tempInt;
			// Without a field only certification is possible; on a signed document only a plain
			// signature is; otherwise the saved choice decides.
			if (_Field == null)
			{
				radioButtonTypeDocumentCertification.Checked = true;
				radioButtonTypeDigitalSignature.Checked = false;
			}
			else if (!_Document.IsSigned)
			{
				radioButtonTypeDocumentCertification.Checked = tempBool;
				radioButtonTypeDigitalSignature.Checked = !tempBool;
			}
			else
			{
				radioButtonTypeDocumentCertification.Checked = false;
				radioButtonTypeDigitalSignature.Checked = true;
			}

            tempS = APreferences.Keg.SignReason;
            if (tempS != null) comboBoxReason.Text = tempS;

            tempS = APreferences.Keg.SignLocation;
            if (tempS != null) textBoxLocation.Text = tempS;

            tempS = APreferences.Keg.SignContactInfo;
            if (tempS != null) textBoxContactInfo.Text = tempS;
		}

		/// <summary>
		/// Writes the current choices back to APreferences.Keg so the next dialog opens with them.
		/// </summary>
		private void UpdateValues()
		{
		 	ADigitalID selectedID = comboBoxDigitalID.SelectedItem as ADigitalID;
			if(selectedID != null) APreferences.Keg.SignDigitalID = selectedID.Thumbprint;

			SignatureAppearance selectedApp = comboBoxAppearances.SelectedItem as SignatureAppearance;
			if(selectedApp != null) APreferences.Keg.SignAppearance = selectedApp.Title;

			// The signature type is only saved when the user could really choose it, so forced
			// choices do not overwrite the preference.
			if (!_Document.IsSigned && _Field != null)
			{
				APreferences.Keg.SignCertificate = radioButtonTypeDocumentCertification.Checked;
				APreferences.Keg.SignCertificateOptions = comboBoxCertifyPermissions.SelectedIndex;
			}

 			APreferences.Keg.SignReason = comboBoxReason.Text ;
 			APreferences.Keg.SignLocation = textBoxLocation.Text ;
 			APreferences.Keg.SignContactInfo = textBoxContactInfo.Text ;
		}

		private void DialogSignFormClosed(object sender, FormClosedEventArgs e)
		{
			_UpdatePreviewTimer.Enabled = false;
            if (!_LoadError) _IDManager.Close();
		}

		private void buttonViewDigitalID_Click(object sender, EventArgs e)
		{
			PerformLogin();
		}

		/// <summary>
		/// Pressing Enter in the password box logs in, and suppressing the key press stops the
		/// system beep.
		/// </summary>
		private void labelPassword_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.SuppressKeyPress = true;		// Don't make light beep!
				PerformLogin();
			}
		}

		private void labelPassword_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Marking Enter as an input key makes it reach the KeyDown handler instead of being
			// handled by the form.
			if (e.KeyCode == Keys.Enter) e.IsInputKey = true;
		}

		/// <summary>
		/// Every early return resets DialogResult to None so the dialog stays open for another try.
		/// </summary>
		private void ButtonOKClick(object sender, EventArgs e)
		{

			ADigitalID id = comboBoxDigitalID.SelectedItem as ADigitalID;
			if (id == null)
			{
				DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage(Resources.ErrStrPleaseSelectDigitalID);
				return;
			}

			// A PFX ID has no certificate until it is logged in, so OK logs in with the typed
			// password first.
			if (id.Certificate == null)
			{
				DigitalIDPFX pfxID = id as DigitalIDPFX;
				if (pfxID.Status == DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
				{
					DialogResult = DialogResult.None;
					Redline.Core.DoErrorMessage(Resources.ErrStrDigitalIDUnavailable);
					return;
				}
				if (!pfxID.Login(textBoxPassword.Text))
				{
					DialogResult = DialogResult.None;
					Redline.Core.DoErrorMessage(Resources.StrIncorrectPassword);
					return;
				}

				if (pfxID.Status == DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
				{
					textBoxPassword.Text = "dummy";
					textBoxPassword.Enabled = false;
				}
            }

			DateTime now = DateTime.Now;
			// The certificate must be valid right now: one whose NotAfter was yesterday, or whose
			// NotBefore is tomorrow, is rejected.
			if (id.Certificate.NotAfter < now || id.Certificate.NotBefore > now)
			{
				DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage(Resources.StrCertificateHasExpiredOrNotYetValid);
				return;
			}

			UpdateValues();

			String tempFilename = null;
			ADMSDocument outDoc = null;

			// A package attachment is signed in place at its local file; otherwise the DMS save
			// dialog picks the target.
			if (_Document.IsPackageAttachment)
			{
				tempFilename = _Document.LocalFileName;
			}
			else
			{
			    switch (Redline.Core.DMSManager.SaveAsDialog(_Document, _Document.LocalFileName, true, true, false, DMSFileFilterType.PDF, out outDoc))
			    {
                    case DialogResult.OK:
                        if (outDoc != null) tempFilename = outDoc.LocalFileName;
                        break;
                    // Retry from the DMS dialog falls back to a plain file save dialog, seeded
                    // with the current file name and folder.
                    case DialogResult.Retry:
                        SaveFileDialog dlg = new SaveFileDialog();
                        if (_Document.DMSDocument != null)
                        {
                            dlg.FileName = Path.GetFileName(_Document.LocalFileName);
                        }
                        else
                        {
                            String tempfilename = _Document.FileName;
                            if (String.IsNullOrWhiteSpace(tempfilename)) { dlg.FileName = String.Empty; }
                            else
                            {
                                dlg.FileName = Path.GetFileName(tempfilename);
                                dlg.InitialDirectory = Path.GetDirectoryName(tempfilename);
                            }
                        }
                        dlg.Filter = Resources.StrFilterPDF;
                        dlg.DefaultExt = "pdf";
                        dlg.RestoreDirectory = true;
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            // When the chosen path is checked and handled as a SharePoint path,
                            // the file name comes from the DMS document it returns.
                            if (APreferences.Keg.DMSTestIfSharePointPath && Redline.Core.DMSManager.SaveIfSharePoint(dlg.FileName, _Document, true, true, out outDoc))
                            {
                                if (outDoc != null) tempFilename = outDoc.LocalFileName;
                            }
                            else
                            {
                                tempFilename = dlg.FileName;
                            }
                        }
                        dlg.Dispose();
                        break;
                    // Any other result leaves tempFilename null, so the dialog stays open below.
                    default:
				        break;
				}
			}
			
 			if (!String.IsNullOrEmpty(tempFilename))
			{
				DocumentTransaction transaction = _Document.TransactionStart(Resources.StrSignDocument);
				SignatureAppearance appearance = null;
				// Certifying the whole document creates a document signature field, and the
				// appearance stays null because the appearance area was hidden.
				if (_Field == null)
				{
					AcroForm form = _Document.DocCatalog.CreateAcroForm();
					_Field = form.AddDocumentSignatureField() as AcroFormFieldSignature;
				}
				else
				{
					appearance = comboBoxAppearances.SelectedItem as SignatureAppearance;
				}

				// The revocation callback passed to WinSigner only shows an error message; the
				// boolean result decides between commit and rollback.
				if( _Field.SignAs(new WinSigner(id.Certificate, () => Redline.Core.DoErrorMessage(Mirilix.Core.Localization.CoreLoc.Translated.ErrStrSignatureCertRevoked)), GetDocumentPermissions(), appearance, tempFilename, textBoxLocation.Text, comboBoxReason.Text, textBoxContactInfo.Text, -1) )
				{
					Redline.Core.DoViewRefresh();
					_Document.TransactionEnd();
					bool finalize = true;
					bool done = false;

					// If the DMS returned the document already attached there is nothing left to
					// do; otherwise the DMS save is finalized first.
					if(outDoc != null)
					{
						if (_Document.DMSDocument == outDoc) done = true;
						else finalize = outDoc.FinalizeSaveAs(false, -1);
					}

					// After a finalized save, the previous DMS document is closed when it differs
					// and outDoc is attached; when outDoc is null this clears the link.
					if(finalize && !done)
					{
						if (_Document.DMSDocument != null && outDoc != _Document.DMSDocument) _Document.DMSDocument.Closed();
						_Document.SetDMSDocument(outDoc);
					}
				}
				else
				{
					// On failure the transaction is cancelled, the field is told signing was
					// cancelled and the document is rebuilt to drop the partial result.
					_Document.TransactionCancel(true);
					_Field.CanceledSign();
					_Document.DoDirtyUpdate(false);
					Redline.Core.RebuildDocument(_Document, DocTransRebuildEnum.RebuildInvalidateLinks | DocTransRebuildEnum.RebuildBitmap, false, transaction.Text);
				}
			}
			else
			{
				DialogResult = DialogResult.None;
			}
		}

        /// <summary>
        /// A plain signature ignores the permissions combo; certification uses the level stored in
        /// the selected item.
        /// </summary>
        private DigitalSignatureType GetDocumentPermissions()
        {
            return radioButtonTypeDigitalSignature.Checked
                ? DigitalSignatureType.DigitalSignature
                : (comboBoxCertifyPermissions.SelectedItem as CertifyPermissionItem).SignatureType;
        }

		/// <summary>
		/// Unlike OK, this logs in through a prompt owned by the dialog instead of the password
		/// box, then shows the certificate in the standard Windows viewer.
		/// </summary>
		private void ButtonViewDigitalIDClick(object sender, EventArgs e)
		{
			ADigitalID id = comboBoxDigitalID.SelectedItem as ADigitalID;
			if (id != null)
			{
				if (id.Certificate == null)
				{
					DigitalIDPFX pfxID = id as DigitalIDPFX;
					if (pfxID.Status == DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
					{
						Redline.Core.DoErrorMessage(Resources.ErrStrDigitalIDUnavailable);
						return;
                    }
					if (pfxID.Login(this))
					{
						textBoxPassword.Text = "dummy";
						textBoxPassword.Enabled = false;
					}
					else return;

				}
				X509Certificate2UI.DisplayCertificate(id.Certificate, Handle);
			}
		}

		private void ButtonNewDigitalIDClick(object sender, EventArgs e)
		{
            ADigitalID id;
            if (_IDManager.TryProcessAdd(this, out id))
            {
                comboBoxDigitalID.Items.Add(id);
                comboBoxDigitalID.SelectedItem = id;
           }
		}

		private void ComboBoxReasonTextChanged(object sender, EventArgs e)
		{
			_UpdatePreviewTimer.Enabled = false;
			_UpdatePreviewTimer.Enabled = true;
		}

		private void TextBoxLocationTextChanged(object sender, EventArgs e)
		{
			_UpdatePreviewTimer.Enabled = false;
			_UpdatePreviewTimer.Enabled = true;
		}

		private void TextBoxContactInfoTextChanged(object sender, EventArgs e)
		{
			_UpdatePreviewTimer.Enabled = false;
			_UpdatePreviewTimer.Enabled = true;
		}

		/// <summary>
		/// The timer stops itself so each restart yields one tick.
		/// </summary>
		private void UpdatePreviewTimerTick(object sender, EventArgs e)
		{
			_UpdatePreviewTimer.Enabled = false;
			// While OK is disabled no usable ID is ready, so the preview is cleared.
			if( !buttonOK.Enabled )
			{
				signaturePreview.Appearance = null;
				signaturePreview.Invalidate();
			} 
			else
			{
				X509Certificate2 cert = null;
				ADigitalID digitalID = comboBoxDigitalID.SelectedItem as ADigitalID;
				if (digitalID != null) cert = digitalID.Certificate;
				
				// With a certificate the preview is drawn with its details plus the current
				// contact, location and reason; otherwise only the appearance is shown.
				if( cert != null )
				{
					signaturePreview.SetAppearance(comboBoxAppearances.SelectedItem as SignatureAppearance, cert, textBoxContactInfo.Text, textBoxLocation.Text, comboBoxReason.Text);
				}
				else
				{
					signaturePreview.Appearance = comboBoxAppearances.SelectedItem as SignatureAppearance;
				}
			}
		}

		private void ComboBoxAppearancesSelectedIndexChanged(object sender, EventArgs e)
		{
			_UpdatePreviewTimer.Enabled = false;
			_UpdatePreviewTimer.Enabled = true;
		}

		private void ButtonEditAppearanceClick(object sender, EventArgs e)
		{
			SignatureAppearance appearance = comboBoxAppearances.SelectedItem as SignatureAppearance;
			if(appearance != null)
			{
				DialogSignatureAppearance dsa = new DialogSignatureAppearance();
				dsa.SetIDAndAppearance(comboBoxDigitalID.SelectedItem as ADigitalID, appearance);
				if( dsa.ShowDialog(this) == DialogResult.OK )
				{
					// The edited appearance is removed and reinserted at the same index so the
					// list shows its new title.
					int idx = comboBoxAppearances.Items.IndexOf(appearance);
					comboBoxAppearances.Items.RemoveAt(idx);
					comboBoxAppearances.Items.Insert(idx, appearance);
					comboBoxAppearances.SelectedItem = appearance;				
					signaturePreview.StartRefreshPreview();
				}
				dsa.Dispose();
			}
		}

		private void ButtonNewAppearanceClick(object sender, EventArgs e)
		{
			ADigitalID id = comboBoxDigitalID.SelectedItem as ADigitalID;
			if (id != null)
			{
				SignatureAppearance appearance = new SignatureAppearance();
				DialogSignatureAppearance dsa = new DialogSignatureAppearance();
				dsa.SetIDAndAppearance(id, appearance);
				if (dsa.ShowDialog(this) == DialogResult.OK)
				{
					// The new appearance is added to the ID's list and the combo box only when the
					// editor returns OK.
					id.Appearances.Add(appearance);
					comboBoxAppearances.Items.Add(appearance);
					comboBoxAppearances.SelectedItem = appearance;
				}
				dsa.Dispose();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The preview timer is not in the components container, so it is disposed here.
				_UpdatePreviewTimer?.Dispose();
			}
			base.Dispose( disposing );
		}

		#region InitializeComponent

		/// <summary>
		/// Both signature type radio buttons end up calling UpdateLoginOptions, and the plain
		/// signature button starts checked.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSign));
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.textBoxContactInfo = new System.Windows.Forms.TextBox();
            this.textBoxLocation = new System.Windows.Forms.TextBox();
            this.comboBoxReason = new System.Windows.Forms.ComboBox();
            this.labelContactInfo = new System.Windows.Forms.Label();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelReason = new System.Windows.Forms.Label();
            this.groupBoxAppearance = new System.Windows.Forms.GroupBox();
            this.signaturePreview = new Mirilix.Framework.Dialogs.Signatures.SignaturePreview();
            this.buttonNewAppearance = new System.Windows.Forms.Button();
            this.buttonEditAppearance = new System.Windows.Forms.Button();
            this.comboBoxAppearances = new System.Windows.Forms.ComboBox();
            this.comboBoxDigitalID = new System.Windows.Forms.ComboBox();
            this.buttonViewDigitalID = new System.Windows.Forms.Button();
            this.buttonNewDigitalID = new System.Windows.Forms.Button();
            this.labelDigitalID = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.groupBoxSignatureType = new System.Windows.Forms.GroupBox();
            this.comboBoxCertifyPermissions = new System.Windows.Forms.ComboBox();
            this.labelCertifyPermissions = new System.Windows.Forms.Label();
            this.radioButtonTypeDocumentCertification = new System.Windows.Forms.RadioButton();
            this.radioButtonTypeDigitalSignature = new System.Windows.Forms.RadioButton();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.groupBoxOptions.SuspendLayout();
            this.groupBoxAppearance.SuspendLayout();
            this.groupBoxSignatureType.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxOptions
            // 
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Controls.Add(this.textBoxContactInfo);
            this.groupBoxOptions.Controls.Add(this.textBoxLocation);
            this.groupBoxOptions.Controls.Add(this.comboBoxReason);
            this.groupBoxOptions.Controls.Add(this.labelContactInfo);
            this.groupBoxOptions.Controls.Add(this.labelLocation);
            this.groupBoxOptions.Controls.Add(this.labelReason);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // textBoxContactInfo
            // 
            resources.ApplyResources(this.textBoxContactInfo, "textBoxContactInfo");
            this.textBoxContactInfo.Name = "textBoxContactInfo";
            this.textBoxContactInfo.TextChanged += new System.EventHandler(this.TextBoxContactInfoTextChanged);
            // 
            // textBoxLocation
            // 
            resources.ApplyResources(this.textBoxLocation, "textBoxLocation");
            this.textBoxLocation.Name = "textBoxLocation";
            this.textBoxLocation.TextChanged += new System.EventHandler(this.TextBoxLocationTextChanged);
            // 
            // comboBoxReason
            // 
            this.comboBoxReason.DropDownWidth = 500;
            this.comboBoxReason.FormattingEnabled = true;
            this.comboBoxReason.Items.AddRange(new object[] {
            resources.GetString("comboBoxReason.Items"),
            resources.GetString("comboBoxReason.Items1"),
            resources.GetString("comboBoxReason.Items2"),
            resources.GetString("comboBoxReason.Items3"),
            resources.GetString("comboBoxReason.Items4"),
            resources.GetString("comboBoxReason.Items5")});
            resources.ApplyResources(this.comboBoxReason, "comboBoxReason");
            this.comboBoxReason.Name = "comboBoxReason";
            this.comboBoxReason.TextChanged += new System.EventHandler(this.ComboBoxReasonTextChanged);
            // 
            // labelContactInfo
            // 
            resources.ApplyResources(this.labelContactInfo, "labelContactInfo");
            this.labelContactInfo.Name = "labelContactInfo";
            // 
            // labelLocation
            // 
            resources.ApplyResources(this.labelLocation, "labelLocation");
            this.labelLocation.Name = "labelLocation";
            // 
            // labelReason
            // 
            resources.ApplyResources(this.labelReason, "labelReason");
            this.labelReason.Name = "labelReason";
            // 
            // groupBoxAppearance
            // 
            resources.ApplyResources(this.groupBoxAppearance, "groupBoxAppearance");
            this.groupBoxAppearance.Controls.Add(this.signaturePreview);
            this.groupBoxAppearance.Controls.Add(this.buttonNewAppearance);
            this.groupBoxAppearance.Controls.Add(this.buttonEditAppearance);
            this.groupBoxAppearance.Controls.Add(this.comboBoxAppearances);
            this.groupBoxAppearance.Name = "groupBoxAppearance";
            this.groupBoxAppearance.TabStop = false;
            // 
            // signaturePreview
            // 
            this.signaturePreview.Appearance = null;
            this.signaturePreview.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.signaturePreview, "signaturePreview");
            this.signaturePreview.Name = "signaturePreview";
            // 
            // buttonNewAppearance
            // 
            resources.ApplyResources(this.buttonNewAppearance, "buttonNewAppearance");
            this.buttonNewAppearance.Name = "buttonNewAppearance";
            this.buttonNewAppearance.UseVisualStyleBackColor = true;
            this.buttonNewAppearance.Click += new System.EventHandler(this.ButtonNewAppearanceClick);
            // 
            // buttonEditAppearance
            // 
            resources.ApplyResources(this.buttonEditAppearance, "buttonEditAppearance");
            this.buttonEditAppearance.Name = "buttonEditAppearance";
            this.buttonEditAppearance.UseVisualStyleBackColor = true;
            this.buttonEditAppearance.Click += new System.EventHandler(this.ButtonEditAppearanceClick);
            // 
            // comboBoxAppearances
            // 
            this.comboBoxAppearances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAppearances.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxAppearances, "comboBoxAppearances");
            this.comboBoxAppearances.Name = "comboBoxAppearances";
            this.comboBoxAppearances.SelectedIndexChanged += new System.EventHandler(this.ComboBoxAppearancesSelectedIndexChanged);
            // 
            // comboBoxDigitalID
            // 
            resources.ApplyResources(this.comboBoxDigitalID, "comboBoxDigitalID");
            this.comboBoxDigitalID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDigitalID.FormattingEnabled = true;
            this.comboBoxDigitalID.Name = "comboBoxDigitalID";
            this.comboBoxDigitalID.SelectedIndexChanged += new System.EventHandler(this.comboBoxDigitalIDSelectedIndexChanged);
            // 
            // buttonViewDigitalID
            // 
            resources.ApplyResources(this.buttonViewDigitalID, "buttonViewDigitalID");
            this.buttonViewDigitalID.Name = "buttonViewDigitalID";
            this.buttonViewDigitalID.UseVisualStyleBackColor = true;
            this.buttonViewDigitalID.Click += new System.EventHandler(this.ButtonViewDigitalIDClick);
            // 
            // buttonNewDigitalID
            // 
            resources.ApplyResources(this.buttonNewDigitalID, "buttonNewDigitalID");
            this.buttonNewDigitalID.Name = "buttonNewDigitalID";
            this.buttonNewDigitalID.UseVisualStyleBackColor = true;
            this.buttonNewDigitalID.Click += new System.EventHandler(this.ButtonNewDigitalIDClick);
            // 
            // labelDigitalID
            // 
            resources.ApplyResources(this.labelDigitalID, "labelDigitalID");
            this.labelDigitalID.Name = "labelDigitalID";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.labelPassword_KeyDown);
            this.textBoxPassword.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.labelPassword_PreviewKeyDown);
            // 
            // groupBoxSignatureType
            // 
            resources.ApplyResources(this.groupBoxSignatureType, "groupBoxSignatureType");
            this.groupBoxSignatureType.Controls.Add(this.comboBoxCertifyPermissions);
            this.groupBoxSignatureType.Controls.Add(this.labelCertifyPermissions);
            this.groupBoxSignatureType.Controls.Add(this.radioButtonTypeDocumentCertification);
            this.groupBoxSignatureType.Controls.Add(this.radioButtonTypeDigitalSignature);
            this.groupBoxSignatureType.Name = "groupBoxSignatureType";
            this.groupBoxSignatureType.TabStop = false;
            // 
            // comboBoxCertifyPermissions
            // 
            this.comboBoxCertifyPermissions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCertifyPermissions.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCertifyPermissions, "comboBoxCertifyPermissions");
            this.comboBoxCertifyPermissions.Name = "comboBoxCertifyPermissions";
            // 
            // labelCertifyPermissions
            // 
            resources.ApplyResources(this.labelCertifyPermissions, "labelCertifyPermissions");
            this.labelCertifyPermissions.Name = "labelCertifyPermissions";
            // 
            // radioButtonTypeDocumentCertification
            // 
            resources.ApplyResources(this.radioButtonTypeDocumentCertification, "radioButtonTypeDocumentCertification");
            this.radioButtonTypeDocumentCertification.Name = "radioButtonTypeDocumentCertification";
            this.radioButtonTypeDocumentCertification.UseVisualStyleBackColor = true;
            this.radioButtonTypeDocumentCertification.CheckedChanged += new System.EventHandler(this.radioButtonSignType_CheckedChanged);
            // 
            // radioButtonTypeDigitalSignature
            // 
            resources.ApplyResources(this.radioButtonTypeDigitalSignature, "radioButtonTypeDigitalSignature");
            this.radioButtonTypeDigitalSignature.Checked = true;
            this.radioButtonTypeDigitalSignature.Name = "radioButtonTypeDigitalSignature";
            this.radioButtonTypeDigitalSignature.TabStop = true;
            this.radioButtonTypeDigitalSignature.UseVisualStyleBackColor = true;
            this.radioButtonTypeDigitalSignature.CheckedChanged += new System.EventHandler(this.groupBoxSignatureTypeRadioButtonCheckedChanged);
            // 
            // buttonLogin
            // 
            resources.ApplyResources(this.buttonLogin, "buttonLogin");
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new System.EventHandler(this.buttonViewDigitalID_Click);
            // 
            // DialogSign
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.groupBoxSignatureType);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.labelDigitalID);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.comboBoxDigitalID);
            this.Controls.Add(this.groupBoxAppearance);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.buttonViewDigitalID);
            this.Controls.Add(this.buttonNewDigitalID);
            this.Name = "DialogSign";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogSignFormClosed);
            this.Load += new System.EventHandler(this.DialogSignLoad);
            this.Controls.SetChildIndex(this.buttonNewDigitalID, 0);
            this.Controls.SetChildIndex(this.buttonViewDigitalID, 0);
            this.Controls.SetChildIndex(this.labelPassword, 0);
            this.Controls.SetChildIndex(this.groupBoxAppearance, 0);
            this.Controls.SetChildIndex(this.comboBoxDigitalID, 0);
            this.Controls.SetChildIndex(this.textBoxPassword, 0);
            this.Controls.SetChildIndex(this.labelDigitalID, 0);
            this.Controls.SetChildIndex(this.buttonLogin, 0);
            this.Controls.SetChildIndex(this.groupBoxSignatureType, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBoxAppearance.ResumeLayout(false);
            this.groupBoxSignatureType.ResumeLayout(false);
            this.groupBoxSignatureType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}


		#endregion
	}
}
