/*
 * Holds one named document security policy: open and master passwords, printing level, change
 * level, and copy and accessibility permissions. CreateFromXML and WriteXML load and save it, with
 * passwords passed through Zed_Text and PDFUtil's zipped hex encoding. SetPolicyOnDocument turns
 * the settings into PrivilegesFlags and writes them with the passwords to a Document inside a
 * transaction. Setters that change a value mark the item dirty, and SetName clears that mark.
 */
using System;
using System.Text;
using DradeZa;
using DradeZa.Util;
using System.Xml;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.DocumentSecurity {
	internal class DocSecurityPolicyItem {
		#region Constants
		/// <summary>
		/// A password equal to this string is not applied literally: SetPolicyOnDocument replaces
		/// it with null and requires the document's matching password to have been entered.
		/// </summary>
		public const string DEFAULT_PASSWORD = "********";
		/// <summary>
		/// SetPolicyOnDocument strips the eight permission bits it controls from this set, adds
		/// them back per setting, and uses it whole when there is no master password.
		/// </summary>
		private const PrivilegesFlags ALL_PRIVILEGES = unchecked((PrivilegesFlags)(-4));
		#endregion

		#region Enums
		/// <summary>
		/// Stored in XML by integer value (HighQty 0, LowQty 1, NoPrinting 2), so reordering
		/// members changes what saved policies mean; the same holds for AllowChangesEnum, whose
		/// values run from None at -1 to 3.
		/// </summary>
		public enum AllowPringingEnum {
			HighQty,
			LowQty,
			NoPrinting
		};
		public enum AllowChangesEnum {
			None = -1,
			FillInFormFields,
			FillInFormFieldsAndAddMarkup,
			InsertReorderDeletePages,
			AllModificationsExceptExtractingPages,
		};
		#endregion

		#region Fields
		private Redline m_oRedline;
		private string m_sName;
		private bool m_bIsDirty;
		private bool m_bHasUserPassword;
		private string m_sUserPassword;
		private bool m_bHasMasterPassword;
		private string m_sMasterPassword;
		private AllowPringingEnum m_eAllowPrinting;
		private AllowChangesEnum m_eAllowChanges;
		private bool m_bAllowCopyingTextGarphics;
		private bool m_bAllowAccessibility;
		#endregion

		#region Static Functions
		/// <summary>
		/// Returns null when any present element fails to parse; absent elements keep the
		/// constructor defaults.
		/// </summary>
		internal static DocSecurityPolicyItem CreateFromXML(Redline pRedline, XmlNode pNode) {
			DocSecurityPolicyItem i = new DocSecurityPolicyItem(pRedline);
			if (i.ReadXML(pNode))
				return i;
			return null;
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Defaults allow everything: no passwords, high-quality printing, all modifications except
		/// page extraction, copying and accessibility.
		/// </summary>
		public DocSecurityPolicyItem(Redline pRedline) {
			m_oRedline = pRedline;
			m_sName = null;
			m_bIsDirty = false;
			m_bHasUserPassword = false;
			m_sUserPassword = "";
			m_bHasMasterPassword = false;
			m_sMasterPassword = "";
			m_eAllowPrinting = AllowPringingEnum.HighQty;
			m_eAllowChanges = AllowChangesEnum.AllModificationsExceptExtractingPages;
			m_bAllowCopyingTextGarphics = true;
			m_bAllowAccessibility = true;
		}
		private DocSecurityPolicyItem(DocSecurityPolicyItem pCopy) {
			m_oRedline = pCopy.m_oRedline;
			m_sName = pCopy.m_sName;
			m_bIsDirty = pCopy.m_bIsDirty;
			m_bHasUserPassword = pCopy.m_bHasUserPassword;
			m_sUserPassword = pCopy.m_sUserPassword;
			m_bHasMasterPassword = pCopy.m_bHasMasterPassword;
			m_sMasterPassword = pCopy.m_sMasterPassword;
			m_eAllowPrinting = pCopy.m_eAllowPrinting;
			m_eAllowChanges = pCopy.m_eAllowChanges;
			m_bAllowCopyingTextGarphics = pCopy.m_bAllowCopyingTextGarphics;
			m_bAllowAccessibility = pCopy.m_bAllowAccessibility;
		}
		public DocSecurityPolicyItem Clone() {
			return new DocSecurityPolicyItem(this);
		}
		#endregion
		#region Public Properties/Access Methods
		public bool IsDirty {
			get {
				return m_bIsDirty;
			}
		}
		public string Name {
			get {
				return m_sName;
			}
		}
		/// <summary>
		/// Unlike the password setters, this setter does not mark the item dirty.
		/// </summary>
		public bool HasOpenPassword {
			get {
				return m_bHasUserPassword;
			}
			set {
				m_bHasUserPassword = value;
			}
		}
		/// <summary>
		/// A different value marks the item dirty and sets HasOpenPassword to whether it is
		/// non-empty; assigning the current value changes nothing.
		/// </summary>
		public string OpenPassword {
			get {
				return m_sUserPassword;
			}
			set {
				if (m_sUserPassword != value) {
					m_bIsDirty = true;
					m_sUserPassword = value;
					m_bHasUserPassword = !string.IsNullOrEmpty(value);
				}
			}
		}
		public bool HasMasterPassword {
			get {
				return m_bHasMasterPassword;
			}
			set {
				m_bHasMasterPassword = value;
			}
		}
		public string MasterPassword {
			get {
				return m_sMasterPassword;
			}
			set {
				if (m_sMasterPassword != value) {
					m_bIsDirty = true;
					m_sMasterPassword = value;
					m_bHasMasterPassword = !string.IsNullOrEmpty(value);
				}
			}
		}
		public AllowPringingEnum AllowPrinting {
			get {
				return m_eAllowPrinting;
			}
			set {
				if (m_eAllowPrinting != value) {
					m_bIsDirty = true;
					m_eAllowPrinting = value;
				}
			}
		}
		public AllowChangesEnum AllowChanges {
			get {
				return m_eAllowChanges;
			}
			set {
				if (m_eAllowChanges != value) {
					m_bIsDirty = true;
					m_eAllowChanges = value;
				}
			}
		}
		/// <summary>
		/// Enabling copying also enables accessibility, and AllowAccessibility disables copying
		/// when turned off, so through these setters copying is never allowed without
		/// accessibility.
		/// </summary>
		public bool AllowCopyingTextGraphics {
			get {
				return m_bAllowCopyingTextGarphics;
			}
			set {
				if (m_bAllowCopyingTextGarphics != value) {
					m_bIsDirty = true;
					m_bAllowCopyingTextGarphics = value;
					if (value)
						m_bAllowAccessibility = true;
				}
			}
		}
		public bool AllowAccessibility {
			get {
				return m_bAllowAccessibility;
			}
			set {
				if (m_bAllowAccessibility != value) {
					m_bIsDirty = true;
					m_bAllowAccessibility = value;
					if (!value)
						m_bAllowCopyingTextGarphics = false;
				}
			}
		}
		/// <summary>
		/// Resets the dirty mark, so IsDirty reflects only edits made after the last SetName.
		/// </summary>
		internal void SetName(string pName) {
			m_sName = pName;
			m_bIsDirty = false;
		}
		internal bool SetPolicyOnDocument(Document pDocument) {
			return SetPolicyOnDocument(pDocument, m_sMasterPassword, m_sUserPassword, true);
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Replaces each character with the bitwise complement of its low byte, e.g. 'A' (0x41)
		/// becomes 0xBE. Applying it twice returns any character up to U+00FF unchanged, which lets
		/// ReadXML reverse what WriteXML stored.
		/// </summary>
		private string Zed_Text(string value) {
			#region INITIALISATIONS
			StringBuilder sb = new StringBuilder();
			#endregion

			char TempChar;
			byte TempByte;

			#region TRAITEMENT
			foreach (char c in value) {
                TempChar = c;
                TempByte = (byte)TempChar;
                TempByte = (byte)~TempByte;
				sb.Append((char)TempByte);
			}
			#endregion

			#region RETURN
			return sb.ToString();
			#endregion
		}

		/// <summary>
		/// Each element is optional; a present one overwrites its field, with flags read as
		/// integers where 1 means true and levels cast straight to the enums. Any exception is
		/// reported and gives false.
		/// </summary>
		private bool ReadXML(XmlNode pNode) {
			try {
				XmlNode node;
				node = pNode.SelectSingleNode("HasOpenPassword");
				m_bHasUserPassword = node != null ? int.Parse(node.FirstChild.Value, PDFUtil.NFI) == 1 : m_bHasUserPassword;
				node = pNode.SelectSingleNode("OpenPassword");
				m_sUserPassword = node != null ? Zed_Text(PDFUtil.ZippedHexStringToString(node.FirstChild.Value)) : m_sUserPassword;
				node = pNode.SelectSingleNode("HasMasterPassword");
				m_bHasMasterPassword = node != null ? int.Parse(node.FirstChild.Value, PDFUtil.NFI) == 1 : m_bHasMasterPassword;
				node = pNode.SelectSingleNode("MasterPassword");
				m_sMasterPassword = node != null ? Zed_Text(PDFUtil.ZippedHexStringToString(node.FirstChild.Value)) : m_sMasterPassword;
				node = pNode.SelectSingleNode("AllowPrintingLevel");
				m_eAllowPrinting = node != null ? (AllowPringingEnum)int.Parse(node.FirstChild.Value) : m_eAllowPrinting;
				node = pNode.SelectSingleNode("AllowChangesLevel");
				m_eAllowChanges = node != null ? (AllowChangesEnum)int.Parse(node.FirstChild.Value) : m_eAllowChanges;
				node = pNode.SelectSingleNode("AllowCopyingTextGraphics");
				m_bAllowCopyingTextGarphics = node != null ? int.Parse(node.FirstChild.Value, PDFUtil.NFI) == 1 : m_bAllowCopyingTextGarphics;
				node = pNode.SelectSingleNode("AllowAccessibility");
				m_bAllowAccessibility = node != null ? int.Parse(node.FirstChild.Value, PDFUtil.NFI) == 1 : m_bAllowAccessibility;
				node = pNode.SelectSingleNode("Name");
				m_sName = node != null ? node.FirstChild.Value : m_sName;
			}
			catch (Exception e) {
				PDFUtil.Report.Err(e);
				return false;
			}
			return true;
		}
		internal void WriteXML(XmlTextWriter pWriter) {
			try {
				pWriter.WriteElementString("HasOpenPassword", m_bHasUserPassword ? "1" : "0");
				// Password elements are written only for non-empty passwords, so ReadXML then
				// keeps the empty default.
				if (!string.IsNullOrEmpty(m_sUserPassword))
					pWriter.WriteElementString("OpenPassword", PDFUtil.StringToZippedHexString(Zed_Text(m_sUserPassword)));
				pWriter.WriteElementString("HasMasterPassword", m_bHasMasterPassword ? "1" : "0");
				if (!string.IsNullOrEmpty(m_sMasterPassword))
					pWriter.WriteElementString("MasterPassword", PDFUtil.StringToZippedHexString(Zed_Text(m_sMasterPassword)));
				pWriter.WriteElementString("AllowPrintingLevel", ((int)m_eAllowPrinting).ToString(PDFUtil.NFI));
				pWriter.WriteElementString("AllowChangesLevel", ((int)m_eAllowChanges).ToString(PDFUtil.NFI));
				pWriter.WriteElementString("AllowCopyingTextGraphics", m_bAllowCopyingTextGarphics ? "1" : "0");
				pWriter.WriteElementString("AllowAccessibility", m_bAllowAccessibility ? "1" : "0");
				pWriter.WriteElementString("Name", m_sName);
			}
			catch (Exception e) {
				PDFUtil.Report.Err(e);
			}
		}
		#endregion
		#region Document Methods
		/// <summary>
		/// Builds the flags, resolves DEFAULT_PASSWORD values against the document, stores the
		/// resolved passwords in the item, and writes to the document only when something differs.
		/// Returns false only after a missing-password warning; returns true both after an update
		/// and when nothing changed.
		/// </summary>
		internal bool SetPolicyOnDocument(Document pDocument, string pMasterPassword, string pUserPassword, bool pShowMessage) {
			// Example: copying off, accessibility on, FillInFormFieldsAndAddMarkup and LowQty give
			// the baseline plus Accessibility, FillForms, UseMarkup and Print; NoPrinting and
			// AllowChangesEnum.None add nothing.
			PrivilegesFlags pf = ALL_PRIVILEGES & ~(PrivilegesFlags.Print | PrivilegesFlags.PrintHighRes | PrivilegesFlags.ModificationOther | PrivilegesFlags.UseCopy | PrivilegesFlags.UseMarkup | PrivilegesFlags.FillForms | PrivilegesFlags.Accessibility | PrivilegesFlags.AssembleDoc);
			if (m_bAllowCopyingTextGarphics)
				pf |= PrivilegesFlags.UseCopy | PrivilegesFlags.Accessibility;
			else if (m_bAllowAccessibility)
				pf |= PrivilegesFlags.Accessibility;
			switch (m_eAllowChanges) {
				case AllowChangesEnum.FillInFormFields:
					pf |= PrivilegesFlags.FillForms;
					break;
				case AllowChangesEnum.FillInFormFieldsAndAddMarkup:
					pf |= PrivilegesFlags.FillForms | PrivilegesFlags.UseMarkup;
					break;
				case AllowChangesEnum.AllModificationsExceptExtractingPages:
					pf |= PrivilegesFlags.FillForms | PrivilegesFlags.UseMarkup | PrivilegesFlags.ModificationOther;
					break;
				case AllowChangesEnum.InsertReorderDeletePages:
					pf |= PrivilegesFlags.AssembleDoc;
					break;
			}
			switch (m_eAllowPrinting) {
				case AllowPringingEnum.HighQty:
					pf |= PrivilegesFlags.Print;
					pf |= PrivilegesFlags.PrintHighRes;
					break;
				case AllowPringingEnum.LowQty:
					pf |= PrivilegesFlags.Print;
					break;
			}
			// With no owner password entered on the document, only an unrestricted flag set
			// passes, using an empty master password; any restriction warns and returns false.
			// With one entered, null is passed on.
			if (pMasterPassword == DEFAULT_PASSWORD) {
				pMasterPassword = null;
				if (pDocument.SecurityOwnerPasswordEntered == null) {
					if (pf != ALL_PRIVILEGES) {
						m_oRedline.DoWarningMessage(LocalizableResources.DocumentSecurity_Master_Password_Msg);
						return false;
					}
					pMasterPassword = "";
				}
			}
			// The user password must have been entered on the document, whatever the flags.
			if (pUserPassword == DEFAULT_PASSWORD) {
				pUserPassword = null;
				if (pDocument.SecurityUserPasswordEntered == null) {
					m_oRedline.DoWarningMessage(LocalizableResources.DocumentSecurity_User_Password_Msg);
					return false;
				}
			}
			// The resolved passwords overwrite the item's fields, then any password whose Has flag
			// is off is blanked.
			m_sMasterPassword = pMasterPassword;
			m_sUserPassword = pUserPassword;
			if (!m_bHasUserPassword)
				m_sUserPassword = "";
			if (!m_bHasMasterPassword) {
				m_sMasterPassword = "";
			}
			// Without a master password no restrictions apply, so the flags revert to the
			// baseline.
			if (!m_bHasMasterPassword) {
				pf = ALL_PRIVILEGES;
			}
			// Any non-empty password forces a write even when flags and password presence already
			// match the document.
			if (m_bHasMasterPassword != pDocument.SecurityOwnerPasswordSet || 
					m_bHasUserPassword != pDocument.SecurityUserPasswordSet || 
					pf != pDocument.DocSecurityFlags.FileFlags || 
					!string.IsNullOrEmpty(m_sMasterPassword) || 
					!string.IsNullOrEmpty(m_sUserPassword)) {
				pDocument.TransactionStart("Update Security", DocTransRebuildEnum.AppearanceAll, null);
				pDocument.SetSecurityPrivilegeFlags(m_sMasterPassword, m_sUserPassword, pf);
				pDocument.TransactionEnd();
				if (pShowMessage)
					m_oRedline.Message.ShowDialog(DialogMessage.DialogMessageEnum.Warn, LocalizableResources.DialogMessegeDocWasChanged, "SecurityModMsg", false);
			}
			return true;
		}
		#endregion
	}
}
