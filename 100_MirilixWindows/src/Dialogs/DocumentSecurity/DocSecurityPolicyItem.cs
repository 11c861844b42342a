/*
 * Holds one named document-security policy (encryption level, open and master passwords, and
 * printing, changing, copying and accessibility permissions), reads it from and writes it to
 * user-settings XML, and applies it to a Document. Each property setter that actually changes a
 * value marks the item dirty, and Save assigns a name and clears that mark. The two FromXML
 * factories build a default item and overlay whatever child elements are present, returning null
 * when parsing throws. SetPolicy turns the settings into a PrivilegesFlags mask and resolves the
 * DEFAULT_PASSWORD marker against passwords already entered for the document. It then writes the
 * result inside one document transaction only when something would change.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.DocumentSecurity
{
    using Redline = Mirilix.Framework.Redline;

    internal class DocSecurityPolicyItem
    {
        /// <summary>
        /// Passed to DialogShowAgainManager.ShowDialog as the identifier of the warning shown after
        /// a policy has been applied to a document.
        /// </summary>
        private const string KEY_SECURITY_MOD_MSG = "SecurityModMsg";
        /// <summary>
        /// SetPolicy treats a password equal to this string as not typed by the user: it passes
        /// null instead, or refuses with a warning when the document has no such password entered.
        /// </summary>
        public const string DEFAULT_PASSWORD = "********";
        /// <summary>
        /// Element names for the XML form; both LoadUserSettings overloads and SaveUserSettings
        /// must use the same names for saved policies to load back.
        /// </summary>
        private const string KEY_NAME = "Name";
        private const string KEY_ENCRYPTION_LEVEL = "EncryptionLevel";
        private const string KEY_HAS_OPEN_PASSWORD = "HasOpenPassword";
        private const string KEY_OPEN_PASSWORD = "OpenPassword";
        private const string KEY_HAS_MASTER_PASSWORD = "HasMasterPassword";
        private const string KEY_MASTER_PASSWORD = "MasterPassword";
        private const string KEY_ALLOW_PRINTING_LEVEL = "AllowPrintingLevel";
        private const string KEY_ALLOW_CHANGES_LEVEL = "AllowChangesLevel";
        private const string KEY_ALLOW_COPYING_TEXT_GRAPHICS = "AllowCopyingTextGraphics";
        private const string KEY_ALLOW_ACCESSIBILITY = "AllowAccessibility";

        private string m_sName;
        /// <summary>
        /// Set by every setter that actually changes a value, except HasOpenPassword and
        /// HasMasterPassword; cleared only by Save, and copied as-is by the copy constructor.
        /// </summary>
        private bool m_bDirty;
        private EncryptionLevelEnum m_eEncryptionLevel;
        private bool m_bHasOpenPassword;
        private string m_sOpenPassword;
        private bool m_bHasMasterPassword;
        private string m_sMasterPassword;
        private AllowPringingEnum m_eAllowPrinting;
        private AllowChangesEnum m_eAllowChanges;
        private bool m_bAllowCopyingTextGraphics;
        private bool m_bAllowAccessibility;
        private readonly IShowMessage _messageManager;

        /// <summary>
        /// Returns null when any element fails to parse, so callers must check; missing elements
        /// other than EncryptionLevel keep the constructor defaults.
        /// </summary>
        internal static DocSecurityPolicyItem FromXML(XmlNode pNode, IShowMessage messageManager)
        {
            var oRtnItem = new DocSecurityPolicyItem(messageManager);
            return oRtnItem.LoadUserSettings(pNode) ? oRtnItem : null;
        }

        /// <summary>
        /// Same contract as the XmlNode overload, for LINQ to XML input.
        /// </summary>
        internal static DocSecurityPolicyItem FromXML(XElement pXel, IShowMessage messageManager)
        {
            var oRtnItem = new DocSecurityPolicyItem(messageManager);
            return oRtnItem.LoadUserSettings(pXel) ? oRtnItem : null;
        }

        /// <summary>
        /// Defaults are AES128, no passwords, high-quality printing, all changes except page
        /// extraction, and copying and accessibility allowed; Name stays null until Save or loading
        /// sets it.
        /// </summary>
        public DocSecurityPolicyItem(IShowMessage messageManager)
        {
            m_sName = null;
            m_bDirty = false;
            m_eEncryptionLevel = EncryptionLevelEnum.AES128;
            m_bHasOpenPassword = false;
            m_sOpenPassword = "";
            m_bHasMasterPassword = false;
            m_sMasterPassword = "";
            m_eAllowPrinting = AllowPringingEnum.HighQty;
            m_eAllowChanges = AllowChangesEnum.AllModificationsExceptExtractingPages;
            m_bAllowCopyingTextGraphics = true;
            m_bAllowAccessibility = true;
            _messageManager = messageManager;
        }

        /// <summary>
        /// Copies every field, including the dirty flag and message sink; strings are immutable, so
        /// a clone can be edited without affecting its source.
        /// </summary>
        private DocSecurityPolicyItem(DocSecurityPolicyItem pCopy)
        {
            m_sName = pCopy.m_sName;
            m_bDirty = pCopy.m_bDirty;
            m_eEncryptionLevel = pCopy.m_eEncryptionLevel;
            m_bHasOpenPassword = pCopy.m_bHasOpenPassword;
            m_sOpenPassword = pCopy.m_sOpenPassword;
            m_bHasMasterPassword = pCopy.m_bHasMasterPassword;
            m_sMasterPassword = pCopy.m_sMasterPassword;
            m_eAllowPrinting = pCopy.m_eAllowPrinting;
            m_eAllowChanges = pCopy.m_eAllowChanges;
            m_bAllowCopyingTextGraphics = pCopy.m_bAllowCopyingTextGraphics;
            m_bAllowAccessibility = pCopy.m_bAllowAccessibility;
            _messageManager = pCopy._messageManager;
        }

        public DocSecurityPolicyItem Clone()
        {
            return new DocSecurityPolicyItem(this);
        }

        /// <summary>
        /// Reads each known child element in turn; an absent element leaves the current value.
        /// Boolean flags are stored as integers where exactly 1 means true, so "2" loads as false.
        /// Any parse failure is reported and yields false, with the fields read so far already
        /// changed.
        /// </summary>
        private bool LoadUserSettings(XElement pXel)
        {
            try
            {
                XElement element = pXel.Element(KEY_ENCRYPTION_LEVEL);
                // EncryptionLevel is stored by enum name, so an unknown name throws and fails the
                // whole load; when absent it falls back to Keg.EncryptionLevel rather than the
                // constructor default.
                m_eEncryptionLevel = element != null
                    ? (EncryptionLevelEnum) Enum.Parse(typeof(EncryptionLevelEnum), element.Value)
                    : Keg.EncryptionLevel;

                element = pXel.Element(KEY_HAS_OPEN_PASSWORD);
                m_bHasOpenPassword = element != null
                    ? int.Parse(element.Value, PDFUtil.NFI) == 1
                    : m_bHasOpenPassword;

                element = pXel.Element(KEY_OPEN_PASSWORD);
                m_sOpenPassword = element != null ? Keg.DecodePassword(element.Value) : m_sOpenPassword;

                element = pXel.Element(KEY_HAS_MASTER_PASSWORD);
                m_bHasMasterPassword = element != null
                    ? int.Parse(element.Value, PDFUtil.NFI) == 1
                    : m_bHasMasterPassword;

                element = pXel.Element(KEY_MASTER_PASSWORD);
                m_sMasterPassword = element != null ? Keg.DecodePassword(element.Value) : m_sMasterPassword;

                element = pXel.Element(KEY_ALLOW_PRINTING_LEVEL);
                // Printing and changes levels are stored as the enum's integer value, so the
                // numeric values of those enum members determine what saved settings mean.
                m_eAllowPrinting = element != null ? (AllowPringingEnum) int.Parse(element.Value) : m_eAllowPrinting;

                element = pXel.Element(KEY_ALLOW_CHANGES_LEVEL);
                m_eAllowChanges = element != null ? (AllowChangesEnum) int.Parse(element.Value) : m_eAllowChanges;

                element = pXel.Element(KEY_ALLOW_COPYING_TEXT_GRAPHICS);
                m_bAllowCopyingTextGraphics = element != null
                    ? int.Parse(element.Value, PDFUtil.NFI) == 1
                    : m_bAllowCopyingTextGraphics;

                element = pXel.Element(KEY_ALLOW_ACCESSIBILITY);
                m_bAllowAccessibility = element != null
                    ? int.Parse(element.Value, PDFUtil.NFI) == 1
                    : m_bAllowAccessibility;

                element = pXel.Element(KEY_NAME);
                m_sName = element != null ? element.Value : m_sName;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirror of the XElement overload for XmlDocument nodes; values come from each child's
        /// FirstChild, so an element that is present but empty has no FirstChild, the access
        /// throws, and the load returns false.
        /// </summary>
        private bool LoadUserSettings(XmlNode pXmlNode)
        {
            try
            {
                XmlNode xnSub = pXmlNode.SelectSingleNode(KEY_ENCRYPTION_LEVEL);
                m_eEncryptionLevel = xnSub != null
                    ? (EncryptionLevelEnum) Enum.Parse(typeof(EncryptionLevelEnum), xnSub.FirstChild.Value)
                    : Keg.EncryptionLevel;

                xnSub = pXmlNode.SelectSingleNode(KEY_HAS_OPEN_PASSWORD);
                m_bHasOpenPassword = xnSub != null
                    ? int.Parse(xnSub.FirstChild.Value, PDFUtil.NFI) == 1
                    : m_bHasOpenPassword;

                xnSub = pXmlNode.SelectSingleNode(KEY_OPEN_PASSWORD);
                m_sOpenPassword = xnSub != null ? Keg.DecodePassword(xnSub.FirstChild.Value) : m_sOpenPassword;

                xnSub = pXmlNode.SelectSingleNode(KEY_HAS_MASTER_PASSWORD);
                m_bHasMasterPassword = xnSub != null
                    ? int.Parse(xnSub.FirstChild.Value, PDFUtil.NFI) == 1
                    : m_bHasMasterPassword;

                xnSub = pXmlNode.SelectSingleNode(KEY_MASTER_PASSWORD);
                m_sMasterPassword = xnSub != null ? Keg.DecodePassword(xnSub.FirstChild.Value) : m_sMasterPassword;

                xnSub = pXmlNode.SelectSingleNode(KEY_ALLOW_PRINTING_LEVEL);
                m_eAllowPrinting = xnSub != null ? (AllowPringingEnum) int.Parse(xnSub.FirstChild.Value) : m_eAllowPrinting;

                xnSub = pXmlNode.SelectSingleNode(KEY_ALLOW_CHANGES_LEVEL);
                m_eAllowChanges = xnSub != null ? (AllowChangesEnum) int.Parse(xnSub.FirstChild.Value) : m_eAllowChanges;

                xnSub = pXmlNode.SelectSingleNode(KEY_ALLOW_COPYING_TEXT_GRAPHICS);
                m_bAllowCopyingTextGraphics = xnSub != null
                    ? int.Parse(xnSub.FirstChild.Value, PDFUtil.NFI) == 1
                    : m_bAllowCopyingTextGraphics;

                xnSub = pXmlNode.SelectSingleNode(KEY_ALLOW_ACCESSIBILITY);
                m_bAllowAccessibility = xnSub != null
                    ? int.Parse(xnSub.FirstChild.Value, PDFUtil.NFI) == 1
                    : m_bAllowAccessibility;

                xnSub = pXmlNode.SelectSingleNode(KEY_NAME);
                m_sName = xnSub != null ? xnSub.FirstChild.Value : m_sName;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the settings as sibling elements into an element the caller has already opened.
        /// Passwords are written only when non-empty and go through Keg.EncodePassword, the
        /// counterpart of Keg.DecodePassword used on load. Exceptions are reported and swallowed,
        /// so output may stop partway.
        /// </summary>
        internal void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            try
            {
                pXmlTextWriter.WriteElementString(KEY_ENCRYPTION_LEVEL, m_eEncryptionLevel.ToString());
                // Booleans are written as "1" or "0", matching the == 1 test on load.
                pXmlTextWriter.WriteElementString(KEY_HAS_OPEN_PASSWORD, m_bHasOpenPassword ? "1" : "0");
                if (!string.IsNullOrEmpty(m_sOpenPassword))
                {
                    pXmlTextWriter.WriteElementString(KEY_OPEN_PASSWORD, Keg.EncodePassword(m_sOpenPassword));
                }

                pXmlTextWriter.WriteElementString(KEY_HAS_MASTER_PASSWORD, m_bHasMasterPassword ? "1" : "0");
                if (!string.IsNullOrEmpty(m_sMasterPassword))
                {
                    pXmlTextWriter.WriteElementString(KEY_MASTER_PASSWORD, Keg.EncodePassword(m_sMasterPassword));
                }

                // Integers are formatted with PDFUtil.NFI; the loader reads these two back with
                // int.Parse.
                pXmlTextWriter.WriteElementString(KEY_ALLOW_PRINTING_LEVEL, ((int) m_eAllowPrinting).ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_ALLOW_CHANGES_LEVEL, ((int) m_eAllowChanges).ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_ALLOW_COPYING_TEXT_GRAPHICS, m_bAllowCopyingTextGraphics ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_ALLOW_ACCESSIBILITY, m_bAllowAccessibility ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        public bool IsDirty => m_bDirty;

        public string Name => m_sName;

        public EncryptionLevelEnum EncryptionLevel
        {
            get { return m_eEncryptionLevel; }
            set
            {
                if (m_eEncryptionLevel != value)
                {
                    m_eEncryptionLevel = value;
                    m_bDirty = true;
                }
            }
        }

        /// <summary>
        /// Changes only the flag: it neither marks the item dirty nor touches OpenPassword, though
        /// SetPolicy blanks the password when this is false.
        /// </summary>
        public bool HasOpenPassword
        {
            get { return m_bHasOpenPassword; }
            set { m_bHasOpenPassword = value; }
        }

        /// <summary>
        /// A real change marks the item dirty and sets HasOpenPassword to whether the new value is
        /// non-empty; for example setting "" turns the flag off.
        /// </summary>
        public string OpenPassword
        {
            get { return m_sOpenPassword; }
            set
            {
                if (m_sOpenPassword != value)
                {
                    m_bDirty = true;
                    m_sOpenPassword = value;
                    m_bHasOpenPassword = !string.IsNullOrEmpty(value);
                }
            }
        }

        /// <summary>
        /// Like HasOpenPassword, this setter does not mark the item dirty.
        /// </summary>
        public bool HasMasterPassword
        {
            get { return m_bHasMasterPassword; }
            set { m_bHasMasterPassword = value; }
        }

        /// <summary>
        /// Same rule as OpenPassword: a non-empty value turns HasMasterPassword on, null or ""
        /// turns it off.
        /// </summary>
        public string MasterPassword
        {
            get { return m_sMasterPassword; }
            set
            {
                if (m_sMasterPassword != value)
                {
                    m_bDirty = true;
                    m_sMasterPassword = value;
                    m_bHasMasterPassword = !string.IsNullOrEmpty(value);
                }
            }
        }

        public AllowPringingEnum AllowPrinting
        {
            get { return m_eAllowPrinting; }
            set
            {
                if (m_eAllowPrinting != value)
                {
                    m_bDirty = true;
                    m_eAllowPrinting = value;
                }
            }
        }

        public AllowChangesEnum AllowChanges
        {
            get { return m_eAllowChanges; }
            set
            {
                if (m_eAllowChanges != value)
                {
                    m_bDirty = true;
                    m_eAllowChanges = value;
                }
            }
        }

        /// <summary>
        /// Turning copying on also turns accessibility on, so copying always implies accessibility
        /// when set through these setters; turning copying off leaves accessibility unchanged.
        /// </summary>
        public bool AllowCopyingTextGraphics
        {
            get { return m_bAllowCopyingTextGraphics; }
            set
            {
                if (m_bAllowCopyingTextGraphics != value)
                {
                    m_bDirty = true;
                    m_bAllowCopyingTextGraphics = value;
                    if (value)
                    {
                        m_bAllowAccessibility = true;
                    }
                }
            }
        }

        /// <summary>
        /// Turning accessibility off also turns copying off, the other half of the same rule; e.g.
        /// with both true, setting this to false leaves both false.
        /// </summary>
        public bool AllowAccessibility
        {
            get { return m_bAllowAccessibility; }
            set
            {
                if (m_bAllowAccessibility != value)
                {
                    m_bDirty = true;
                    m_bAllowAccessibility = value;
                    if (!value)
                    {
                        m_bAllowCopyingTextGraphics = false;
                    }
                }
            }
        }

        /// <summary>
        /// The policy manager calls this just before storing a clone, so the stored copy carries
        /// the chosen name and a clear dirty flag.
        /// </summary>
        internal void Save(string pName)
        {
            m_sName = pName;
            m_bDirty = false;
        }

        /// <summary>
        /// Applies this policy with its own stored passwords and asks for the post-apply warning.
        /// </summary>
        internal bool SetPolicy(Document pDocument)
        {
            return SetPolicy(pDocument, m_sMasterPassword, m_sOpenPassword, true);
        }

        /// <summary>
        /// Returns false only when a DEFAULT_PASSWORD marker cannot be resolved; otherwise true,
        /// whether or not the document was changed. It also overwrites this item's stored passwords
        /// with the resolved values.
        /// </summary>
        internal bool SetPolicy(Document pDocument, string pMasterPassword, string pOpenPassword, bool pShowWarning)
        {
            // The three reserved bit groups are always included; permission bits are added to them
            // below.
            var oFlags = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32;

            if (m_bAllowCopyingTextGraphics)
            {
                oFlags = oFlags | PrivilegesFlags.CopyFrom;
            }

            if (m_bAllowAccessibility)
            {
                oFlags = oFlags | PrivilegesFlags.CopyFromWAccess;
            }

            // Each change level maps to a cumulative set of bits, except page assembly, which adds
            // only AssembleDoc; any other value adds none. For example markup level, low-quality
            // printing, copying off and accessibility on give reserved | CopyFromWAccess |
            // FillFormFields | Commenting | PrintDoc.
            switch (m_eAllowChanges)
            {
                case AllowChangesEnum.FillInFormFields:
                    oFlags = oFlags | PrivilegesFlags.FillFormFields;
                    break;
                case AllowChangesEnum.FillInFormFieldsAndAddMarkup:
                    oFlags = oFlags | PrivilegesFlags.FillFormFields | PrivilegesFlags.Commenting;
                    break;
                case AllowChangesEnum.AllModificationsExceptExtractingPages:
                    oFlags = oFlags | PrivilegesFlags.FillFormFields | PrivilegesFlags.Commenting | PrivilegesFlags.ModifyDoc;
                    break;
                case AllowChangesEnum.InsertReorderDeletePages:
                    oFlags = oFlags | PrivilegesFlags.AssembleDoc;
                    break;
            }

            // High quality adds both print bits; any printing value not listed adds no print bit.
            switch (m_eAllowPrinting)
            {
                case AllowPringingEnum.HighQty:
                    oFlags = oFlags | PrivilegesFlags.PrintDoc | PrivilegesFlags.PrintDocHigh;
                    break;
                case AllowPringingEnum.LowQty:
                    oFlags = oFlags | PrivilegesFlags.PrintDoc;
                    break;
            }

            // With the marker as master password, null is used when the document's owner password
            // has been entered. Otherwise only the fixed -4 flag value may be applied, with an
            // empty master password, and any other permission set is refused with a warning.
            if (pMasterPassword == DEFAULT_PASSWORD)
            {
                pMasterPassword = null;
                if (pDocument.SecurityOwnerPasswordEntered == null)
                {
                    if (oFlags != unchecked((PrivilegesFlags) (-4)))
                    {
                        _messageManager.DoWarningMessage(CoreLoc.Translated.StrMasterPasswordMustBeSetToChangePermissions);
                        return false;
                    }

                    pMasterPassword = "";
                }
            }

            // With the marker as open password, null is used only when the document's user
            // password has been entered; otherwise the user is warned and nothing is applied.
            if (pOpenPassword == DEFAULT_PASSWORD)
            {
                pOpenPassword = null;
                if (pDocument.SecurityUserPasswordEntered == null)
                {
                    _messageManager.DoWarningMessage(CoreLoc.Translated.ErrStrOpenPasswordMustBesetToLockTheDocument);
                    return false;
                }
            }

            m_sMasterPassword = pMasterPassword;
            m_sOpenPassword = pOpenPassword;
            // A password is kept only when its Has flag is set, so an unchecked password is
            // applied as empty even if text was typed.
            if (!m_bHasOpenPassword)
            {
                m_sOpenPassword = "";
            }

            if (!m_bHasMasterPassword)
            {
                m_sMasterPassword = "";
            }

            // Without a master password, the permission bits built above are replaced by the fixed
            // -4 value.
            if (!m_bHasMasterPassword)
            {
                oFlags = unchecked((PrivilegesFlags) (-4));
            }

            // Skips the rebuild when nothing differs from the document; only the Set flags are
            // compared, not the passwords themselves, so any non-empty password always forces an
            // update.
            if (m_bHasMasterPassword != pDocument.SecurityOwnerPasswordSet
                || m_bHasOpenPassword != pDocument.SecurityUserPasswordSet
                || oFlags != pDocument.DocSecurityFlags.FileFlags
                || m_eEncryptionLevel != pDocument.EncryptionLevel
                || !string.IsNullOrEmpty(m_sMasterPassword)
                || !string.IsNullOrEmpty(m_sOpenPassword))
            {
                pDocument.TransactionStart("Update Security", DocTransRebuildEnum.RebuildMax);
                pDocument.SetSecurityPrivilegeFlags(m_eEncryptionLevel, m_sMasterPassword, m_sOpenPassword, oFlags);
                pDocument.TransactionEnd();

                // The warning appears only when the document was actually updated and the caller
                // asked for it.
                if (pShowWarning)
                {
                    Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn,
                        CoreLoc.Translated.WarnPermissionsWillNotTakeEffect, KEY_SECURITY_MOD_MSG);
                }
            }

            return true;
        }
    }
}
