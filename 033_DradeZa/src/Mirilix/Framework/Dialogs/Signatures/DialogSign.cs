/*
 * Runs a modal dialog that signs or certifies a document with a digital ID held by the shared
 * DigitalIDManager. DialogSign_Load opens the manager, lists its IDs and restores the last choices
 * through LoadPreferences. Changing the ID selection sets up the password and login controls and
 * rebuilds the appearance list. Edits to the reason, location, contact or appearance restart a 250
 * ms timer, and its tick redraws the preview. buttonOK_Click saves preferences, picks a target
 * file, signs inside a document transaction and updates the document's DMS link, and FormClosed
 * closes the manager only if Open succeeded. The enabled state of buttonOK also serves as the
 * "selected ID is usable" flag that the preview tick reads.
 */
using Mirilix.Framework.Controls;
using Mirilix.Framework.Drawing;
using Mirilix.Framework.Proxies.HttpHandlers;
using Mirilix.Framework.Support.Security;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Signatures
{
	/// <summary>
	/// Defines the <see cref="T:Mirilix.Framework.Dialogs.Signatures.DialogSign" />
	/// </summary>
	public class DialogSign : Dialog
	{
		/// <summary>
		/// Defines the digitalIDManager
		/// </summary>
		private DigitalIDManager digitalIDManager;

		/// <summary>
		/// Defines the document
		/// </summary>
		private DradeZa.Document document;

		/// <summary>
		/// Defines the signatureField
		/// </summary>
		private AcroFormFieldSignature signatureField;

		/// <summary>
		/// Defines the managerOpenFailed
		/// </summary>
		private bool managerOpenFailed;

		/// <summary>
		/// Defines the previewTimer
		/// </summary>
		private Timer previewTimer;

		/// <summary>
		/// Defines the components
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Defines the groupBoxOptions
		/// </summary>
		private GroupBox groupBoxOptions;

		/// <summary>
		/// Defines the textBoxContactInfo
		/// </summary>
		private TextBox textBoxContactInfo;

		/// <summary>
		/// Defines the textBoxLocation
		/// </summary>
		private TextBox textBoxLocation;

		/// <summary>
		/// Defines the comboBoxReason
		/// </summary>
		private ComboBox comboBoxReason;

		/// <summary>
		/// Defines the labelContactInfo
		/// </summary>
		private Label labelContactInfo;

		/// <summary>
		/// Defines the labelLocation
		/// </summary>
		private Label labelLocation;

		/// <summary>
		/// Defines the labelReason
		/// </summary>
		private Label labelReason;

		/// <summary>
		/// Defines the groupBoxAppearance
		/// </summary>
		private GroupBox groupBoxAppearance;

		/// <summary>
		/// Defines the buttonNewAppearance
		/// </summary>
		private Button buttonNewAppearance;

		/// <summary>
		/// Defines the buttonEditAppearance
		/// </summary>
		private Button buttonEditAppearance;

		/// <summary>
		/// Defines the comboBoxAppearances
		/// </summary>
		private ComboBox comboBoxAppearances;

		/// <summary>
		/// Defines the comboBoxDigitalID
		/// </summary>
		private ComboBox comboBoxDigitalID;

		/// <summary>
		/// Defines the buttonViewDigitalID
		/// </summary>
		private Button buttonViewDigitalID;

		/// <summary>
		/// Defines the buttonNewDigitalID
		/// </summary>
		private Button buttonNewDigitalID;

		/// <summary>
		/// Defines the labelDigitalID
		/// </summary>
		private Label labelDigitalID;

		/// <summary>
		/// Defines the labelPassword
		/// </summary>
		private Label labelPassword;

		/// <summary>
		/// Defines the textBoxPassword
		/// </summary>
		private TextBox textBoxPassword;

		/// <summary>
		/// Defines the groupBoxSignatureType
		/// </summary>
		private GroupBox groupBoxSignatureType;

		/// <summary>
		/// Defines the radioButtonTypeDocumentCertification
		/// </summary>
		private RadioButton radioButtonTypeDocumentCertification;

		/// <summary>
		/// Defines the radioButtonTypeDigitalSignature
		/// </summary>
		private RadioButton radioButtonTypeDigitalSignature;

		/// <summary>
		/// Defines the comboBoxCertifyPermissions
		/// </summary>
		private ComboBox comboBoxCertifyPermissions;

		/// <summary>
		/// Defines the labelCertifyPermissions
		/// </summary>
		private Label labelCertifyPermissions;

		/// <summary>
		/// Defines the signaturePreview
		/// </summary>
		private SignaturePreview signaturePreview;

		/// <summary>
		/// Defines the buttonLogin
		/// </summary>
		private Button buttonLogin;

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogSign"/> class.
		/// </summary>
		/// <param name="pField">The pField<see cref="AcroFormFieldSignature"/></param>
		public DialogSign(AcroFormFieldSignature pField)
		{
			// InitializeComponent must run before InitializeDialog, because InitializeDialog
			// writes to the controls it creates. The document comes from the field, so signing
			// goes into that existing field.
			this.InitializeComponent();
			this.document = pField.Document;
			this.signatureField = pField;
			this.InitializeDialog();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogSign"/> class.
		/// </summary>
		/// <param name="pDoc">The pDoc<see cref="Document"/></param>
		public DialogSign(Document pDoc)
		{
			// With no field, signatureField stays null. That hides the appearance group, forces
			// certification as the type, and makes OK create a new document-level signature field.
			this.InitializeComponent();
			this.document = pDoc;
			this.signatureField = null;
			this.InitializeDialog();
		}

		/// <summary>
		/// The InitializeDialog
		/// </summary>
		private void InitializeDialog()
		{
			// Login and OK start disabled and stay so until comboBoxDigitalID_SelectedIndexChanged
			// or LoginDigitalID finds a usable ID.
			this.managerOpenFailed = false;
			this.textBoxPassword.Enabled = false;
			this.buttonOK.Enabled = false;
			this.buttonLogin.Enabled = false;
			// The three permission levels are added in this fixed order, so SelectedIndex and the
			// saved SignCertificateOptions map to them by position: 0 no changes, 1 form filling,
			// 2 form filling and markup. Index 1 is the default.
			this.comboBoxCertifyPermissions.Items.Add(new DialogSign.CertifyPermissionItem(DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPNoChangesAllowed));
			this.comboBoxCertifyPermissions.Items.Add(new DialogSign.CertifyPermissionItem(DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFields));
			this.comboBoxCertifyPermissions.Items.Add(new DialogSign.CertifyPermissionItem(DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup));
			this.comboBoxCertifyPermissions.SelectedIndex = 1;
			// A plain digital signature needs an existing field, so without one only certification
			// can be chosen. Certification is blocked once the document is already signed.
			this.radioButtonTypeDigitalSignature.Enabled = (this.signatureField != null);
			this.radioButtonTypeDocumentCertification.Enabled = !this.document.IsSigned;
			// The timer debounces the preview. Each trigger sets Enabled off and then on, which
			// restarts the 250 ms wait, so several keystrokes typed within 250 ms of each other
			// give one refresh after the last one.
			this.previewTimer = new Timer();
			this.previewTimer.Interval = 250;
			this.previewTimer.Tick += new EventHandler(this.previewTimer_Tick);
			// The manager is shared through Redline.Core. It is opened in DialogSign_Load and
			// closed in DialogSign_FormClosed.
			this.digitalIDManager = Redline.Core.DigitalIDManager;
		}

		/// <summary>
		/// The UpdateControlStates
		/// </summary>
		internal void UpdateControlStates()
		{
			// The chained assignment enables the permission combo and its label together, and only
			// while certification is checked.
			this.labelCertifyPermissions.Enabled = (this.comboBoxCertifyPermissions.Enabled = this.radioButtonTypeDocumentCertification.Checked);
			// In read-only open mode appearances cannot be created or edited, so both appearance
			// buttons are disabled.
			bool flag = this.digitalIDManager.OpenMode == DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly;
			this.buttonNewAppearance.Enabled = !flag;
			this.buttonEditAppearance.Enabled = !flag;
		}

		/// <summary>
		/// The LoginDigitalID
		/// </summary>
		internal void LoginDigitalID()
		{
			// Unlocks the selected ID with the typed password. A non-PFX ID returns without any
			// message because it has no password step.
			DigitalIDManager.ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID;
			if (aDigitalID == null)
			{
				Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrPleaseSelectDigitalID);
				return;
			}
			DigitalIDManager.DigitalIDPFX digitalIDPFX = aDigitalID as DigitalIDManager.DigitalIDPFX;
			if (digitalIDPFX == null)
			{
				return;
			}
			// An unavailable PFX ID is rejected before any password is tried.
			if (digitalIDPFX.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
			{
				Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrDigitalIDUnavailable);
				return;
			}
			if (!digitalIDPFX.Login(this.textBoxPassword.Text))
			{
				Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrIncorrectPassword);
				return;
			}
			// On success OK becomes usable and the password input is locked. The timer restart
			// lets the preview pick up the certificate that is now available.
			this.buttonOK.Enabled = true;
			this.buttonLogin.Enabled = false;
			this.textBoxPassword.Enabled = false;
			this.previewTimer.Enabled = false;
			this.previewTimer.Enabled = true;
		}

		/// <summary>
		/// The comboBoxDigitalID_SelectedIndexChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void comboBoxDigitalID_SelectedIndexChanged(object a, EventArgs b)
		{
			// First sets the login controls for the kind and state of the newly selected ID, then
			// refills the appearance combo from that ID's own appearance list.
			DigitalIDManager.ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID;
			if (aDigitalID is DigitalIDManager.DigitalIDPFX)
			{
				DigitalIDManager.DigitalIDPFX digitalIDPFX = aDigitalID as DigitalIDManager.DigitalIDPFX;
				DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum status = digitalIDPFX.Status;
				// An already logged-in PFX ID needs no password. The masked box gets non-empty
				// text and is locked, and OK is enabled directly.
				if (status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
				{
					this.textBoxPassword.Text = "dummy";
					this.textBoxPassword.Enabled = false;
					this.buttonLogin.Enabled = false;
					this.buttonOK.Enabled = true;
				}
				else
				{
					// A PFX ID that is not logged in keeps OK disabled until LoginDigitalID
					// succeeds.
					this.textBoxPassword.Text = "";
					this.textBoxPassword.Enabled = true;
					this.buttonLogin.Enabled = true;
					this.buttonOK.Enabled = false;
				}
			}
			else
			{
				// Any other kind of ID is usable without a password.
				this.textBoxPassword.Text = "";
				this.textBoxPassword.Enabled = false;
				this.buttonLogin.Enabled = false;
				this.buttonOK.Enabled = true;
			}
			this.comboBoxAppearances.Items.Clear();
			// An ID with no appearances gets one default SignatureAppearance added to its own
			// collection, not just to the combo, so there is always an item 0 to select.
			if (aDigitalID.Appearances.Count == 0)
			{
				aDigitalID.Appearances.Add(new SignatureAppearance());
			}
			this.comboBoxAppearances.Items.AddRange(aDigitalID.Appearances.ToArray());
			// Selecting index 0 raises comboBoxAppearances_SelectedIndexChanged, which restarts
			// the preview timer.
			this.comboBoxAppearances.SelectedIndex = 0;
		}

		/// <summary>
		/// The radioButtonTypeDigitalSignature_CheckedChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void radioButtonTypeDigitalSignature_CheckedChanged(object a, EventArgs b)
		{
			// Both radio handlers only refresh the enabled states, because the permission controls
			// depend on which type is checked.
			this.UpdateControlStates();
		}

		/// <summary>
		/// The radioButtonTypeDocumentCertification_CheckedChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void radioButtonTypeDocumentCertification_CheckedChanged(object a, EventArgs b)
		{
			// When the pair toggles, both handlers fire, so UpdateControlStates can run twice for
			// one switch. It only sets Enabled flags, so the second run gives the same result.
			this.UpdateControlStates();
		}

		/// <summary>
		/// The DialogSign_Load
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void DialogSign_Load(object a, EventArgs b)
		{
			// Without a field no appearance is used, so the group is hidden. The form shrinks by
			// the group's height plus the gap down to the OK button. Example: a 120-pixel group
			// with OK 20 pixels below it makes the form 140 pixels shorter.
			if (this.signatureField == null)
			{
				int num = this.buttonOK.Top - this.groupBoxAppearance.Bottom;
				base.Height -= this.groupBoxAppearance.Height + num;
				this.groupBoxAppearance.Visible = false;
			}
			// If Open fails, managerOpenFailed is set so that FormClosed skips Close, and the
			// dialog closes at once.
			if (!this.digitalIDManager.Open())
			{
				this.managerOpenFailed = true;
				Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrErrorLoadingDigitalIDs);
				base.Close();
				return;
			}
			// This call comes after Open because UpdateControlStates reads the manager's OpenMode.
			this.UpdateControlStates();
			// With no IDs the user is asked to add one, and refusing closes the dialog. The loop
			// below then lists whatever the manager holds.
			if (this.digitalIDManager.Count == 0)
			{
				DigitalIDManager.ADigitalID aDigitalID;
				if (!this.digitalIDManager.TryProcessAdd(this, out aDigitalID))
				{
					base.Close();
					return;
				}
			}
			foreach (DigitalIDManager.ADigitalID aDigitalID2 in this.digitalIDManager)
			{
				this.comboBoxDigitalID.Items.Add(aDigitalID2);
			}
			// LoadPreferences must follow the filling of the combo, because it selects items from
			// it.
			this.LoadPreferences();
		}

		/// <summary>
		/// The LoadPreferences
		/// </summary>
		private void LoadPreferences()
		{
			// The saved ID is matched by thumbprint. If a saved thumbprint matches nothing, no ID
			// is selected and OK stays disabled. The first ID is chosen only when no thumbprint
			// was saved.
			string signDigitalID = PreferenceKeg.SignDigitalID;
			if (signDigitalID != null)
			{
				foreach (DigitalIDManager.ADigitalID current in this.digitalIDManager)
				{
					if (current.Thumbprint == signDigitalID)
					{
						this.comboBoxDigitalID.SelectedItem = current;
						break;
					}
				}
			}
			else if (this.comboBoxDigitalID.Items.Count > 0)
			{
				this.comboBoxDigitalID.SelectedIndex = 0;
			}
			// Appearances are matched by title among the combo's items. Those items were loaded by
			// the ID selection just above, so this step has to come after it.
			string signAppearance = PreferenceKeg.SignAppearance;
			if (signAppearance != null)
			{
				foreach (SignatureAppearance signatureAppearance in this.comboBoxAppearances.Items)
				{
					if (signatureAppearance.Title == signAppearance)
					{
						this.comboBoxAppearances.SelectedItem = signatureAppearance;
						break;
					}
				}
			}
			bool signCertificate = PreferenceKeg.SignCertificate;
			int signCertificateOptions = PreferenceKeg.SignCertificateOptions;
			// The saved index is applied by position to the three permission items added in
			// InitializeDialog.
			this.comboBoxCertifyPermissions.SelectedIndex = signCertificateOptions;
			// The type follows the enabled states set in InitializeDialog. No field forces
			// certification, a signed document forces a plain signature, and only an unsigned
			// document with a field uses the saved preference.
			if (this.signatureField == null)
			{
				this.radioButtonTypeDigitalSignature.Checked = false;
				this.radioButtonTypeDocumentCertification.Checked = true;
			}
			else if (!this.document.IsSigned)
			{
				this.radioButtonTypeDigitalSignature.Checked = !signCertificate;
				this.radioButtonTypeDocumentCertification.Checked = signCertificate;
			}
			else
			{
				this.radioButtonTypeDigitalSignature.Checked = true;
				this.radioButtonTypeDocumentCertification.Checked = false;
			}
			// Each text is restored only when it is non-null. Each assignment raises TextChanged,
			// which restarts the preview timer.
			string signReason = PreferenceKeg.SignReason;
			if (signReason != null)
			{
				this.comboBoxReason.Text = signReason;
			}
			string signLocation = PreferenceKeg.SignLocation;
			if (signLocation != null)
			{
				this.textBoxLocation.Text = signLocation;
			}
			string signContactInfo = PreferenceKeg.SignContactInfo;
			if (signContactInfo != null)
			{
				this.textBoxContactInfo.Text = signContactInfo;
			}
		}

		/// <summary>
		/// The SavePreferences
		/// </summary>
		private void SavePreferences()
		{
			// buttonOK_Click calls this before choosing the target file, so the choices persist
			// even if saving or signing fails or is cancelled afterwards.
			DigitalIDManager.ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID;
			if (aDigitalID != null)
			{
				PreferenceKeg.SignDigitalID = aDigitalID.Thumbprint;
			}
			SignatureAppearance signatureAppearance = this.comboBoxAppearances.SelectedItem as SignatureAppearance;
			if (signatureAppearance != null)
			{
				PreferenceKeg.SignAppearance = signatureAppearance.Title;
			}
			// Type and permission level are saved only when both radio buttons were choosable.
			// Saving in the forced cases would overwrite the user's real preference with a value
			// the dialog imposed.
			if (!this.document.IsSigned && this.signatureField != null)
			{
				PreferenceKeg.SignCertificate = this.radioButtonTypeDocumentCertification.Checked;
				PreferenceKeg.SignCertificateOptions = this.comboBoxCertifyPermissions.SelectedIndex;
			}
			// Reason, location and contact are always written, empty text included, so an empty
			// box replaces an earlier value at the next load.
			PreferenceKeg.SignReason = this.comboBoxReason.Text;
			PreferenceKeg.SignLocation = this.textBoxLocation.Text;
			PreferenceKeg.SignContactInfo = this.textBoxContactInfo.Text;
		}

		/// <summary>
		/// The DialogSign_FormClosed
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="FormClosedEventArgs"/></param>
		private void DialogSign_FormClosed(object a, FormClosedEventArgs b)
		{
			// Pairs Close with a successful Open from DialogSign_Load.
			if (!this.managerOpenFailed)
			{
				this.digitalIDManager.Close();
			}
		}

		/// <summary>
		/// The buttonLogin_Click
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void buttonLogin_Click(object a, EventArgs b)
		{
			// Runs the same unlock path as pressing Enter in the password box.
			this.LoginDigitalID();
		}

		/// <summary>
		/// The textBoxPassword_KeyDown
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="KeyEventArgs"/></param>
		private void textBoxPassword_KeyDown(object a, KeyEventArgs b)
		{
			// Enter runs the login. SuppressKeyPress stops the keystroke from being processed any
			// further once it has been handled here.
			if (b.KeyCode != Keys.Return)
			{
				return;
			}
			b.SuppressKeyPress = true;
			this.LoginDigitalID();
		}

		/// <summary>
		/// The textBoxPassword_PreviewKeyDown
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="PreviewKeyDownEventArgs"/></param>
		private void textBoxPassword_PreviewKeyDown(object a, PreviewKeyDownEventArgs b)
		{
			// Marking Enter as an input key makes it reach the KeyDown handler above, instead of
			// being taken by the form as a dialog key.
			if (b.KeyCode != Keys.Return)
			{
				return;
			}
			b.IsInputKey = true;
		}

		/// <summary>
		/// The buttonOK_Click
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void buttonOK_Click(object a, EventArgs b)
		{
			// Setting DialogResult to None after each error keeps the modal form open so the user
			// can correct the input.
			DigitalIDManager.ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID;
			if (aDigitalID == null)
			{
				this.DialogResult = DialogResult.None;
				Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrPleaseSelectDigitalID);
				return;
			}
			// When the ID exposes no certificate yet, it is handled as a PFX ID and logged in with
			// the typed password before signing.
			if (aDigitalID.Certificate == null)
			{
				DigitalIDManager.DigitalIDPFX digitalIDPFX = aDigitalID as DigitalIDManager.DigitalIDPFX;
				DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum status = digitalIDPFX.Status;
				if (status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
				{
					this.DialogResult = DialogResult.None;
					Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrDigitalIDUnavailable);
					return;
				}
				if (!digitalIDPFX.Login(this.textBoxPassword.Text))
				{
					this.DialogResult = DialogResult.None;
					Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.StrIncorrectPassword);
					return;
				}
				// After a successful login the password box is filled and locked, the same as when
				// an already logged-in ID is selected.
				DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum status2 = digitalIDPFX.Status;
				if (status2 == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
				{
					this.textBoxPassword.Text = "dummy";
					this.textBoxPassword.Enabled = false;
				}
			}
			this.SavePreferences();
			string text = null;
			Mirilix.Framework.DMS.ADMSDocument aDMSDocument = null;
			// A package attachment is signed at its existing local file. Any other document goes
			// through the DMS save-as dialog.
			if (this.document.IsPackageAttachment)
			{
				text = this.document.LocalFileName;
			}
			else
			{
				// OK yields the DMS document's local file, or no path if no DMS document was
				// returned. Retry falls back to a plain file dialog. Any other result leaves text
				// null, so the final else keeps the dialog open.
				DialogResult dialogResult = Redline.Core.DMSManager.SaveAsDialog(this.document, this.document.LocalFileName, true, true, false, out aDMSDocument);
				DialogResult dialogResult2 = dialogResult;
				if (dialogResult2 != DialogResult.OK)
				{
					if (dialogResult2 == DialogResult.Retry)
					{
						SaveFileDialog saveFileDialog = new SaveFileDialog();
						// For a DMS document only the local file's name is suggested. Otherwise
						// the document's own name and folder are suggested, or an empty name when
						// it has no file name.
						if (this.document.DMSDocument != null)
						{
							saveFileDialog.FileName = Path.GetFileName(this.document.LocalFileName);
						}
						else
						{
							string fileName = this.document.FileName;
							if (string.IsNullOrWhiteSpace(fileName))
							{
								saveFileDialog.FileName = string.Empty;
							}
							else
							{
								saveFileDialog.FileName = Path.GetFileName(fileName);
								saveFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
							}
						}
						saveFileDialog.Filter = Mirilix.Properties.Resources.StrFilterPDF;
						saveFileDialog.DefaultExt = "pdf";
						saveFileDialog.RestoreDirectory = true;
						if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
						{
							// With the SharePoint check on, a path that SaveIfSharePoint accepts
							// is saved through DMS and its local copy is used. If it is accepted
							// but no DMS document is returned, text stays null. Otherwise the
							// chosen path is used directly.
							if (PreferenceKeg.DMSTestIfSharePointPath && Redline.Core.DMSManager.SaveIfSharePoint(saveFileDialog.FileName, this.document, true, true, out aDMSDocument))
							{
								if (aDMSDocument != null)
								{
									text = aDMSDocument.LocalFileName;
								}
							}
							else
							{
								text = saveFileDialog.FileName;
							}
						}
						// The file dialog is disposed whether or not the user confirmed it.
						saveFileDialog.Dispose();
					}
				}
				else if (aDMSDocument != null)
				{
					text = aDMSDocument.LocalFileName;
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				// The transaction lets a failed SignAs be rolled back with TransactionCancel.
				this.document.TransactionStart(Mirilix.Properties.Resources.StrSignDocument, DocTransRebuildEnum.doc, null);
				SignatureAppearance signatureAppearance = null;
				// Without a field, a new document signature field is created in the catalog's
				// AcroForm and the appearance stays null. With a field, the appearance selected in
				// the combo is used.
				if (this.signatureField == null)
				{
					this.signatureField = this.document.DocCatalog.CreateAcroForm().AddDocumentSignatureField();
				}
				else
				{
					signatureAppearance = (this.comboBoxAppearances.SelectedItem as SignatureAppearance);
				}
				// The texts are passed to SignAs in the order location, reason, contact, and the
				// type comes from GetSignatureType.
				if (this.signatureField.SignAs(aDigitalID.Certificate, this.GetSignatureType(), signatureAppearance, text, this.textBoxLocation.Text, this.comboBoxReason.Text, this.textBoxContactInfo.Text, -1))
				{
					Redline.Core.DoViewRefresh();
					this.document.TransactionEnd();
				}
				else
				{
					// On failure the transaction is cancelled, the field is told signing was
					// cancelled and the dirty state is refreshed. DialogResult Cancel then closes
					// the dialog without reporting success.
					this.document.TransactionCancel(true);
					this.signatureField.CanceledSign();
					this.document.DoDirtyUpdate(false);
					this.DialogResult = DialogResult.Cancel;
					return;
				}
				// flag records whether finalizing the DMS save succeeded. flag2 is true when the
				// document already belongs to that same DMS document, and then nothing is
				// finalized or swapped.
				bool flag = true;
				bool flag2 = false;
				if (aDMSDocument != null)
				{
					flag2 = (this.document.DMSDocument == aDMSDocument);
					if (!flag2)
					{
						flag = aDMSDocument.FinalizeSaveAs(false, -1);
					}
				}
				// With no DMS document, or after a successful finalize, any different previous DMS
				// document is closed and replaced. The replacement can be null: a plain file save
				// on a document linked to a DMS document closes that link and clears it.
				if (flag && !flag2)
				{
					if (this.document.DMSDocument != null)
					{
						if (aDMSDocument != this.document.DMSDocument)
						{
							this.document.DMSDocument.Closed();
						}
					}
					this.document.SetDMSDocument(aDMSDocument);
					return;
				}
			}
			else
			{
				// No target path was chosen, so the dialog stays open.
				this.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// The buttonViewDigitalID_Click
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void buttonViewDigitalID_Click(object a, EventArgs b)
		{
			// Shows the selected ID's certificate in the system certificate viewer. A locked PFX
			// ID is unlocked first through a prompt owned by this dialog rather than the password
			// box. On success the password box is filled and locked, and on failure nothing is
			// shown.
			DigitalIDManager.ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID;
			if (aDigitalID != null)
			{
				if (aDigitalID.Certificate == null)
				{
					DigitalIDManager.DigitalIDPFX digitalIDPFX = aDigitalID as DigitalIDManager.DigitalIDPFX;
					if (digitalIDPFX.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
					{
						Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrDigitalIDUnavailable);
						return;
					}
					if (digitalIDPFX.Login(this))
					{
						this.textBoxPassword.Text = "dummy";
						this.textBoxPassword.Enabled = false;
					}
					else
					{
						return;
					}
				}
				X509Certificate2UI.DisplayCertificate(aDigitalID.Certificate, this.Handle);
			}
		}

		/// <summary>
		/// The buttonNewDigitalID_Click
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void buttonNewDigitalID_Click(object a, EventArgs b)
		{
			// Adding a new ID appends it and selects it. The selection raises the handler that
			// sets up the login controls and appearances.
			DigitalIDManager.ADigitalID aDigitalID;
			if (this.digitalIDManager.TryProcessAdd(this, out aDigitalID))
			{
				this.comboBoxDigitalID.Items.Add(aDigitalID);
				this.comboBoxDigitalID.SelectedItem = aDigitalID;
			}
		}

		/// <summary>
		/// The GetSignatureType
		/// </summary>
		/// <returns>The <see cref="DigitalSignatureType"/></returns>
		private DigitalSignatureType GetSignatureType()
		{
			// Plain signature returns DigitalSignature. Otherwise the level comes from the
			// selected CertifyPermissionItem.
			if (this.radioButtonTypeDigitalSignature.Checked)
			{
				return DigitalSignatureType.DigitalSignature;
			}
			return (this.comboBoxCertifyPermissions.SelectedItem as DialogSign.CertifyPermissionItem).SignatureType;
		}

		/// <summary>
		/// The comboBoxReason_TextChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void comboBoxReason_TextChanged(object a, EventArgs b)
		{
			// Restarts the debounce so the preview redraws 250 ms after the last reason edit.
			this.previewTimer.Enabled = false;
			this.previewTimer.Enabled = true;
		}

		/// <summary>
		/// The textBoxLocation_TextChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void textBoxLocation_TextChanged(object a, EventArgs b)
		{
			// Same debounce restart for location edits.
			this.previewTimer.Enabled = false;
			this.previewTimer.Enabled = true;
		}

		/// <summary>
		/// The textBoxContactInfo_TextChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void textBoxContactInfo_TextChanged(object a, EventArgs b)
		{
			// Same debounce restart for contact edits.
			this.previewTimer.Enabled = false;
			this.previewTimer.Enabled = true;
		}

		/// <summary>
		/// The comboBoxAppearances_SelectedIndexChanged
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void comboBoxAppearances_SelectedIndexChanged(object a, EventArgs b)
		{
			// A new appearance choice also goes through the debounce rather than redrawing at
			// once.
			this.previewTimer.Enabled = false;
			this.previewTimer.Enabled = true;
		}

		/// <summary>
		/// The previewTimer_Tick
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void previewTimer_Tick(object a, EventArgs b)
		{
			// The tick disables its own timer, so each restart gives exactly one refresh. A
			// disabled OK button means the ID is not usable yet, so the preview is cleared.
			this.previewTimer.Enabled = false;
			if (!this.buttonOK.Enabled)
			{
				this.signaturePreview.Appearance = null;
				this.signaturePreview.Invalidate();
				return;
			}
			X509Certificate2 certificate = null;
			if (this.comboBoxDigitalID.SelectedItem is DigitalIDManager.ADigitalID aDigitalID)
			{
				certificate = aDigitalID.Certificate;
			}
			// With a certificate the preview is built from the appearance, the certificate and the
			// texts, in the order contact, location, reason, which differs from the order given to
			// SignAs. Without a certificate only the appearance is shown.
			if (certificate != null)
			{
				this.signaturePreview.SetAppearance(this.comboBoxAppearances.SelectedItem as SignatureAppearance, certificate, this.textBoxContactInfo.Text, this.textBoxLocation.Text, this.comboBoxReason.Text);
				return;
			}
			this.signaturePreview.Appearance = (this.comboBoxAppearances.SelectedItem as SignatureAppearance);
		}

		/// <summary>
		/// The buttonEditAppearance_Click
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void buttonEditAppearance_Click(object a, EventArgs b)
		{
			// Edits the selected appearance object in place. On OK the item is removed and
			// reinserted at the same index so the combo redraws its text, such as a changed title.
			// It is then reselected and the preview refreshed.
			SignatureAppearance signatureAppearance = this.comboBoxAppearances.SelectedItem as SignatureAppearance;
			if (signatureAppearance != null)
			{
				DialogSignatureAppearance dialogSignatureAppearance = new DialogSignatureAppearance();
				dialogSignatureAppearance.SetIDAndAppearance(this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID, signatureAppearance);
				if (dialogSignatureAppearance.ShowDialog(this) == DialogResult.OK)
				{
					int index = this.comboBoxAppearances.Items.IndexOf(signatureAppearance);
					this.comboBoxAppearances.Items.RemoveAt(index);
					this.comboBoxAppearances.Items.Insert(index, signatureAppearance);
					this.comboBoxAppearances.SelectedItem = signatureAppearance;
					this.signaturePreview.StartRefreshPreview();
				}
				dialogSignatureAppearance.Dispose();
			}
		}

		/// <summary>
		/// The buttonNewAppearance_Click
		/// </summary>
		/// <param name="a">The a<see cref="object"/></param>
		/// <param name="b">The b<see cref="EventArgs"/></param>
		private void buttonNewAppearance_Click(object a, EventArgs b)
		{
			// The new appearance is added to the ID's collection and the combo only when the
			// editor returns OK, and otherwise it is discarded. Selecting it restarts the preview
			// timer.
			DigitalIDManager.ADigitalID aDigitalID = this.comboBoxDigitalID.SelectedItem as DigitalIDManager.ADigitalID;
			if (aDigitalID != null)
			{
				SignatureAppearance signatureAppearance = new SignatureAppearance();
				DialogSignatureAppearance dialogSignatureAppearance = new DialogSignatureAppearance();
				dialogSignatureAppearance.SetIDAndAppearance(aDigitalID, signatureAppearance);
				if (dialogSignatureAppearance.ShowDialog(this) == DialogResult.OK)
				{
					aDigitalID.Appearances.Add(signatureAppearance);
					this.comboBoxAppearances.Items.Add(signatureAppearance);
					this.comboBoxAppearances.SelectedItem = signatureAppearance;
				}
				dialogSignatureAppearance.Dispose();
			}
		}

		/// <summary>
		/// The Dispose
		/// </summary>
		/// <param name="disposing">The disposing<see cref="bool"/></param>
		protected override void Dispose(bool disposing)
		{
			// Designer dispose pattern: the component container is released only when disposing is
			// true, and the base form's Dispose runs either way.
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogSign));
			this.groupBoxOptions = new GroupBox();
			this.textBoxContactInfo = new TextBox();
			this.textBoxLocation = new TextBox();
			this.comboBoxReason = new ComboBox();
			this.labelContactInfo = new Label();
			this.labelLocation = new Label();
			this.labelReason = new Label();
			this.groupBoxAppearance = new GroupBox();
			this.signaturePreview = new SignaturePreview();
			this.buttonNewAppearance = new Button();
			this.buttonEditAppearance = new Button();
			this.comboBoxAppearances = new ComboBox();
			this.comboBoxDigitalID = new ComboBox();
			this.buttonViewDigitalID = new Button();
			this.buttonNewDigitalID = new Button();
			this.labelDigitalID = new Label();
			this.labelPassword = new Label();
			this.textBoxPassword = new TextBox();
			this.groupBoxSignatureType = new GroupBox();
			this.comboBoxCertifyPermissions = new ComboBox();
			this.labelCertifyPermissions = new Label();
			this.radioButtonTypeDocumentCertification = new RadioButton();
			this.radioButtonTypeDigitalSignature = new RadioButton();
			this.buttonLogin = new Button();
			this.groupBoxOptions.SuspendLayout();
			this.groupBoxAppearance.SuspendLayout();
			this.groupBoxSignatureType.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
			this.groupBoxOptions.Controls.Add(this.textBoxContactInfo);
			this.groupBoxOptions.Controls.Add(this.textBoxLocation);
			this.groupBoxOptions.Controls.Add(this.comboBoxReason);
			this.groupBoxOptions.Controls.Add(this.labelContactInfo);
			this.groupBoxOptions.Controls.Add(this.labelLocation);
			this.groupBoxOptions.Controls.Add(this.labelReason);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.TabStop = false;
			componentResourceManager.ApplyResources(this.textBoxContactInfo, "textBoxContactInfo");
			this.textBoxContactInfo.Name = "textBoxContactInfo";
			this.textBoxContactInfo.TextChanged += new EventHandler(this.textBoxContactInfo_TextChanged);
			componentResourceManager.ApplyResources(this.textBoxLocation, "textBoxLocation");
			this.textBoxLocation.Name = "textBoxLocation";
			this.textBoxLocation.TextChanged += new EventHandler(this.textBoxLocation_TextChanged);
			this.comboBoxReason.DropDownWidth = 500;
			this.comboBoxReason.FormattingEnabled = true;
			this.comboBoxReason.Items.AddRange(new object[]
			{
				componentResourceManager.GetString("comboBoxReason.Items"),
				componentResourceManager.GetString("comboBoxReason.Items1"),
				componentResourceManager.GetString("comboBoxReason.Items2"),
				componentResourceManager.GetString("comboBoxReason.Items3"),
				componentResourceManager.GetString("comboBoxReason.Items4"),
				componentResourceManager.GetString("comboBoxReason.Items5")
			});
			componentResourceManager.ApplyResources(this.comboBoxReason, "comboBoxReason");
			this.comboBoxReason.Name = "comboBoxReason";
			this.comboBoxReason.TextChanged += new EventHandler(this.comboBoxReason_TextChanged);
			componentResourceManager.ApplyResources(this.labelContactInfo, "labelContactInfo");
			this.labelContactInfo.Name = "labelContactInfo";
			componentResourceManager.ApplyResources(this.labelLocation, "labelLocation");
			this.labelLocation.Name = "labelLocation";
			componentResourceManager.ApplyResources(this.labelReason, "labelReason");
			this.labelReason.Name = "labelReason";
			componentResourceManager.ApplyResources(this.groupBoxAppearance, "groupBoxAppearance");
			this.groupBoxAppearance.Controls.Add(this.signaturePreview);
			this.groupBoxAppearance.Controls.Add(this.buttonNewAppearance);
			this.groupBoxAppearance.Controls.Add(this.buttonEditAppearance);
			this.groupBoxAppearance.Controls.Add(this.comboBoxAppearances);
			this.groupBoxAppearance.Name = "groupBoxAppearance";
			this.groupBoxAppearance.TabStop = false;
			this.signaturePreview.Appearance = null;
			this.signaturePreview.BackColor = Color.White;
			componentResourceManager.ApplyResources(this.signaturePreview, "signaturePreview");
			this.signaturePreview.Name = "signaturePreview";
			componentResourceManager.ApplyResources(this.buttonNewAppearance, "buttonNewAppearance");
			this.buttonNewAppearance.Name = "buttonNewAppearance";
			this.buttonNewAppearance.UseVisualStyleBackColor = true;
			this.buttonNewAppearance.Click += new EventHandler(this.buttonNewAppearance_Click);
			componentResourceManager.ApplyResources(this.buttonEditAppearance, "buttonEditAppearance");
			this.buttonEditAppearance.Name = "buttonEditAppearance";
			this.buttonEditAppearance.UseVisualStyleBackColor = true;
			this.buttonEditAppearance.Click += new EventHandler(this.buttonEditAppearance_Click);
			this.comboBoxAppearances.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxAppearances.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxAppearances, "comboBoxAppearances");
			this.comboBoxAppearances.Name = "comboBoxAppearances";
			this.comboBoxAppearances.SelectedIndexChanged += new EventHandler(this.comboBoxAppearances_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.comboBoxDigitalID, "comboBoxDigitalID");
			this.comboBoxDigitalID.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxDigitalID.FormattingEnabled = true;
			this.comboBoxDigitalID.Name = "comboBoxDigitalID";
			this.comboBoxDigitalID.SelectedIndexChanged += new EventHandler(this.comboBoxDigitalID_SelectedIndexChanged);
			componentResourceManager.ApplyResources(this.buttonViewDigitalID, "buttonViewDigitalID");
			this.buttonViewDigitalID.Name = "buttonViewDigitalID";
			this.buttonViewDigitalID.UseVisualStyleBackColor = true;
			this.buttonViewDigitalID.Click += new EventHandler(this.buttonViewDigitalID_Click);
			componentResourceManager.ApplyResources(this.buttonNewDigitalID, "buttonNewDigitalID");
			this.buttonNewDigitalID.Name = "buttonNewDigitalID";
			this.buttonNewDigitalID.UseVisualStyleBackColor = true;
			this.buttonNewDigitalID.Click += new EventHandler(this.buttonNewDigitalID_Click);
			componentResourceManager.ApplyResources(this.labelDigitalID, "labelDigitalID");
			this.labelDigitalID.Name = "labelDigitalID";
			componentResourceManager.ApplyResources(this.labelPassword, "labelPassword");
			this.labelPassword.Name = "labelPassword";
			componentResourceManager.ApplyResources(this.textBoxPassword, "textBoxPassword");
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.UseSystemPasswordChar = true;
			this.textBoxPassword.KeyDown += new KeyEventHandler(this.textBoxPassword_KeyDown);
			this.textBoxPassword.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBoxPassword_PreviewKeyDown);
			componentResourceManager.ApplyResources(this.groupBoxSignatureType, "groupBoxSignatureType");
			this.groupBoxSignatureType.Controls.Add(this.comboBoxCertifyPermissions);
			this.groupBoxSignatureType.Controls.Add(this.labelCertifyPermissions);
			this.groupBoxSignatureType.Controls.Add(this.radioButtonTypeDocumentCertification);
			this.groupBoxSignatureType.Controls.Add(this.radioButtonTypeDigitalSignature);
			this.groupBoxSignatureType.Name = "groupBoxSignatureType";
			this.groupBoxSignatureType.TabStop = false;
			this.comboBoxCertifyPermissions.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxCertifyPermissions.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this.comboBoxCertifyPermissions, "comboBoxCertifyPermissions");
			this.comboBoxCertifyPermissions.Name = "comboBoxCertifyPermissions";
			componentResourceManager.ApplyResources(this.labelCertifyPermissions, "labelCertifyPermissions");
			this.labelCertifyPermissions.Name = "labelCertifyPermissions";
			componentResourceManager.ApplyResources(this.radioButtonTypeDocumentCertification, "radioButtonTypeDocumentCertification");
			this.radioButtonTypeDocumentCertification.Name = "radioButtonTypeDocumentCertification";
			this.radioButtonTypeDocumentCertification.UseVisualStyleBackColor = true;
			this.radioButtonTypeDocumentCertification.CheckedChanged += new EventHandler(this.radioButtonTypeDocumentCertification_CheckedChanged);
			componentResourceManager.ApplyResources(this.radioButtonTypeDigitalSignature, "radioButtonTypeDigitalSignature");
			this.radioButtonTypeDigitalSignature.Checked = true;
			this.radioButtonTypeDigitalSignature.Name = "radioButtonTypeDigitalSignature";
			this.radioButtonTypeDigitalSignature.TabStop = true;
			this.radioButtonTypeDigitalSignature.UseVisualStyleBackColor = true;
			this.radioButtonTypeDigitalSignature.CheckedChanged += new EventHandler(this.radioButtonTypeDigitalSignature_CheckedChanged);
			componentResourceManager.ApplyResources(this.buttonLogin, "buttonLogin");
			this.buttonLogin.Name = "buttonLogin";
			this.buttonLogin.UseVisualStyleBackColor = true;
			this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.groupBoxOptions);
			base.Controls.Add(this.groupBoxSignatureType);
			base.Controls.Add(this.buttonLogin);
			base.Controls.Add(this.labelDigitalID);
			base.Controls.Add(this.textBoxPassword);
			base.Controls.Add(this.comboBoxDigitalID);
			base.Controls.Add(this.groupBoxAppearance);
			base.Controls.Add(this.labelPassword);
			base.Controls.Add(this.buttonViewDigitalID);
			base.Controls.Add(this.buttonNewDigitalID);
			base.Name = "DialogSign";
			base.FormClosed += new FormClosedEventHandler(this.DialogSign_FormClosed);
			base.Load += new EventHandler(this.DialogSign_Load);
			base.Controls.SetChildIndex(this.buttonNewDigitalID, 0);
			base.Controls.SetChildIndex(this.buttonViewDigitalID, 0);
			base.Controls.SetChildIndex(this.labelPassword, 0);
			base.Controls.SetChildIndex(this.groupBoxAppearance, 0);
			base.Controls.SetChildIndex(this.comboBoxDigitalID, 0);
			base.Controls.SetChildIndex(this.textBoxPassword, 0);
			base.Controls.SetChildIndex(this.labelDigitalID, 0);
			base.Controls.SetChildIndex(this.buttonLogin, 0);
			base.Controls.SetChildIndex(this.groupBoxSignatureType, 0);
			base.Controls.SetChildIndex(this.groupBoxOptions, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxOptions.ResumeLayout(false);
			this.groupBoxOptions.PerformLayout();
			this.groupBoxAppearance.ResumeLayout(false);
			this.groupBoxSignatureType.ResumeLayout(false);
			this.groupBoxSignatureType.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Combo item that pairs a certification level with the text the combo shows through
		/// ToString.
		/// </summary>
		private class CertifyPermissionItem
		{
			private DigitalSignatureType signatureType;

			public CertifyPermissionItem(DigitalSignatureType pSignatureType)
			{
				this.signatureType = pSignatureType;
			}

			public DigitalSignatureType SignatureType
			{
				get
				{
					return this.signatureType;
				}
			}

			/// <summary>
			/// Maps each of the three certification levels to its localized label. Any other value,
			/// DigitalSignature included, falls back to the plain-signature label.
			/// </summary>
			public override string ToString()
			{
				switch (this.signatureType)
				{
				case DigitalSignatureType.CertDocMDPNoChangesAllowed:
					return Mirilix.Properties.Resources.StrNoChangesAllowed;
				case DigitalSignatureType.CertDocMDPFillFormFields:
					return Mirilix.Properties.Resources.StrFillInFormsAndDigitalSignatures;
				case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
					return Mirilix.Properties.Resources.StrMarkupsFillInFormsAndDigitalSignatures;
				default:
					return Mirilix.Properties.Resources.StrDigitalSignature;
				}
			}
		}
	}
}
