/*
 * Holds one set of document security choices (open and master password state, encryption level,
 * printing, change, copying and accessibility permissions, and a preset name) and moves it between
 * three sources: the security state of an open Document, an XML element of saved preferences, and
 * an XmlTextWriter. The Document constructor maps existing security flags onto the dialog's
 * Printing and Changes enums and shows already-set passwords as DEFAULT_PASSWORD. The XElement
 * constructor reads back what SaveUserSettings writes, using the same element names. The
 * parameterless constructor leaves everything at defaults for callers that assign properties
 * themselves. Both the XML read and write paths catch any exception and report it through
 * PDFUtil.Report.Err instead of throwing.
 */
using System.Xml.Linq;
using System;
using DradeZa;
using DradeZa.Security;
using DradeZa.Util;
using static DradeZa.APreferences;
using System.Xml;

namespace Mirilix.Core.Application
{
    public class ChangePermissionsModel : IChangePermissionsModel
    {
        #region Keys
        private const string KEY_SECURITY_MOD_MSG = "SecurityModMsg";

        /// <summary>
        /// Shown in both password fields when the document already has that password; the view
        /// model's SetPolicy compares against its own copy of the same text to decide whether to
        /// keep the existing password.
        /// </summary>
        public const string DEFAULT_PASSWORD = "********";
        /// <summary>
        /// These element names are used both by SaveUserSettings and by Init(XElement), so renaming
        /// one stops previously saved presets from being read back.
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

        #endregion

        #region Constructors
        /// <summary>
        /// All properties stay at their type defaults: booleans false, strings null,
        /// PrintingQuality at 0 (LowRes) and ChangeType at 0 (FormFields), so every value must be
        /// assigned by the caller before use.
        /// </summary>
        public ChangePermissionsModel()
        {
          
        }

        /// <summary>
        /// The password strings are set to empty before Init so they are non-null even when pDoc is
        /// null and Init returns early.
        /// </summary>
        public ChangePermissionsModel(Document pDoc)
        {
            OpenPassword = string.Empty;
            OpenPasswordConfirm = string.Empty;
            MasterPassword = string.Empty;
            MasterPasswordConfirm = string.Empty;
            Init(pDoc);
        }

        /// <summary>
        /// Passwords are not pre-set here, so any password element missing from pXmlNode leaves
        /// that property null; the view model's LoadModel turns null into an empty string.
        /// </summary>
        public ChangePermissionsModel(XElement pXmlNode)
        {
            Init(pXmlNode);
        }
        #endregion

        #region Properties
        public string DefaultPassword
        {
            get
            {
                return DEFAULT_PASSWORD;
            }
        }

        /// <summary>
        /// Whether an open (user) password is wanted; saved as HasOpenPassword.
        /// </summary>
        public bool RequirePassword
        {
            get;
            set;
        }

        public string OpenPassword
        {
            get;
            set;
        }

        public string OpenPasswordConfirm
        {
            get;
            set;
        }

        /// <summary>
        /// Whether a master (owner) password with restricted permissions is wanted; saved as
        /// HasMasterPassword.
        /// </summary>
        public bool EnablePermissions
        {
            get;
            set;
        }

        public string MasterPassword
        {
            get;
            set;
        }

        public string MasterPasswordConfirm
        {
            get;
            set;
        }

        public bool AllowPrinting
        {
            get;
            set;
        }

        /// <summary>
        /// NoPrinting (-1) means printing is off; Init(XElement) derives AllowPrinting from this
        /// value instead of reading it.
        /// </summary>
        public ChangePermissionsViewModel.Printing PrintingQuality
        {
            get;
            set;
        }

        public bool AllowChanges
        {
            get;
            set;
        }

        /// <summary>
        /// None (-1) means no changes are allowed; Init(XElement) derives AllowChanges from this
        /// value.
        /// </summary>
        public ChangePermissionsViewModel.Changes ChangeType
        {
            get;
            set;
        }

        public bool AllowCopying
        {
            get;
            set;
        }

        /// <summary>
        /// Corresponds to the view model's AllowExtracting and to the CopyFromWAccess privilege.
        /// </summary>
        public bool AllowAccessibility
        {
            get;
            set;
        }

        public EncryptionLevelEnum EncryptionLevel
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Translates the document's current security into dialog values. The passwords themselves
        /// are never read back, only whether each one is set; a set password is shown as
        /// DEFAULT_PASSWORD in both the field and its confirmation, so the two entries match.
        /// </summary>
        private void Init(Document pDoc)
        {
            if (pDoc == null)
            {
                return;
            }

            // Every permission decision below reads the Flag properties of this object.
            DocSecurityFlags flags = pDoc.DocSecurityFlagsUpdated.FileDocSecurityFlags;

            if (pDoc.SecurityUserPasswordSet == true)
            {
                RequirePassword = true;
                OpenPassword = DefaultPassword;
                OpenPasswordConfirm = DefaultPassword;
            }
            else
            {
                RequirePassword = false;
                OpenPassword = string.Empty;
                OpenPasswordConfirm = string.Empty;
            }

            if (pDoc.SecurityOwnerPasswordSet == true)
            {
                EnablePermissions = true;
                MasterPassword = DefaultPassword;
                MasterPasswordConfirm = DefaultPassword;
            }
            else
            {
                EnablePermissions = false;
                MasterPassword = string.Empty;
                MasterPasswordConfirm = string.Empty;
            }

            EncryptionLevel = pDoc.EncryptionLevel;

            // PrintDocHigh only matters when PrintDoc is set; PrintDocHigh without PrintDoc still
            // yields NoPrinting.
            if (flags.FlagPrintDoc)
            {
                AllowPrinting = true;
                if (flags.FlagPrintDocHigh)
                {
                    PrintingQuality = ChangePermissionsViewModel.Printing.HighRes;
                }
                else
                {
                    PrintingQuality = ChangePermissionsViewModel.Printing.LowRes;
                }
            }
            else
            {
                AllowPrinting = false;
                PrintingQuality = ChangePermissionsViewModel.Printing.NoPrinting;
            }

            AllowCopying = false;
            AllowAccessibility = false;

            // CopyFrom sets both copying and accessibility; CopyFromWAccess without CopyFrom sets
            // only accessibility.
            if (flags.FlagCopyFrom)
            {
                AllowCopying = true;
                AllowAccessibility = true;
            }
            else if (flags.FlagCopyFromWAccess)
            {
                AllowAccessibility = true;
            }

            // The checks run from broadest to narrowest and the first match wins: a document with
            // ModifyDoc and FillFormFields maps to AllExceptExtract, and AssembleDoc is reported
            // only when none of the other three is set.
            if (flags.FlagModifyDoc)
            {
                ChangeType = ChangePermissionsViewModel.Changes.AllExceptExtract;
            }
            else if (flags.FlagCommenting)
            {
                ChangeType = ChangePermissionsViewModel.Changes.FormFieldsAndMarkups;
            }
            else if (flags.FlagFillFormFields)
            {
                ChangeType = ChangePermissionsViewModel.Changes.FormFields;
            }
            else if (flags.FlagAssembleDoc)
            {
                ChangeType = ChangePermissionsViewModel.Changes.InsertDeleteRotate;
            }
            else
            {
                ChangeType = ChangePermissionsViewModel.Changes.None;
            }

            // AllowChanges is derived: true for every ChangeType except None.
            if (ChangeType != ChangePermissionsViewModel.Changes.None)
            {
                AllowChanges = true;
            }
            else
            {
                AllowChanges = false;
            }

            // The document-derived model carries no preset name.
            Name = string.Empty;
        }
         
         /// <summary>
         /// Restores a saved preset. Each element is optional, and a missing one leaves the
         /// property at its current value, which after the XElement constructor is the type
         /// default. Parsing stops at the first bad value, such as an unknown encryption level name
         /// or non-numeric text, and the catch reports it. Properties read before the failure keep
         /// their parsed values and the rest stay at defaults.
         /// </summary>
         private void Init(XElement pXmlNode)
        {
            // No document open, load a prefs-saved state
            try
            {       
                #region Security Changes

                XElement encryptionLevelXelement = pXmlNode.Element(KEY_ENCRYPTION_LEVEL);
                // Stored as the enum member's name, as SaveUserSettings writes it; when the
                // element is absent the value comes from APreferences.Keg.EncryptionLevel.
                this.EncryptionLevel = encryptionLevelXelement != null
                    ? (EncryptionLevelEnum)Enum.Parse(typeof(EncryptionLevelEnum), encryptionLevelXelement.Value)
                    : APreferences.Keg.EncryptionLevel;

                // Determine whether we have an open password or not.
                XElement hasOpenPasswordXelement = pXmlNode.Element(KEY_HAS_OPEN_PASSWORD);
                // Only the integer 1 counts as true; 0 or any other integer gives false.
                this.RequirePassword = hasOpenPasswordXelement != null ? int.Parse(hasOpenPasswordXelement.Value, PDFUtil.NFI) == 1 : this.RequirePassword;

                // Get the open password (if available).
                XElement openPasswordXelement = pXmlNode.Element(KEY_OPEN_PASSWORD);
                this.OpenPasswordConfirm = openPasswordXelement != null ? APreferences.Keg.DecodePassword(openPasswordXelement.Value) : this.OpenPasswordConfirm;

                // Determine whether we have a master password or not.
                XElement hasMasterPasswordXelement = pXmlNode.Element(KEY_HAS_MASTER_PASSWORD);
                this.EnablePermissions = hasMasterPasswordXelement != null ? int.Parse(hasMasterPasswordXelement.Value, PDFUtil.NFI) == 1 : this.EnablePermissions;

                // Get the master password (if available).
                XElement masterPasswordXelement = pXmlNode.Element(KEY_MASTER_PASSWORD);
                this.MasterPasswordConfirm = masterPasswordXelement != null ? APreferences.Keg.DecodePassword(masterPasswordXelement.Value) : this.MasterPasswordConfirm;

                // What printing privilege level should be used.
                XElement allowPrintingLevelXelement = pXmlNode.Element(KEY_ALLOW_PRINTING_LEVEL);
                // Stored as the enum's integer: 0 is LowRes, 1 is HighRes and -1 is NoPrinting. An
                // integer with no matching member is still cast without error.
                this.PrintingQuality = (ChangePermissionsViewModel.Printing)(allowPrintingLevelXelement != null ? int.Parse(allowPrintingLevelXelement.Value) : (int)this.PrintingQuality);
                // AllowPrinting is not saved but rebuilt from the level, so a stored -1 yields
                // false.
                this.AllowPrinting = this.PrintingQuality != ChangePermissionsViewModel.Printing.NoPrinting;

                // What change privilege level should be used.
                XElement allowChangesLevelXelement = pXmlNode.Element(KEY_ALLOW_CHANGES_LEVEL);
                // The same integer encoding for Changes: 0 FormFields, 1 FormFieldsAndMarkups, 2
                // InsertDeleteRotate, 3 AllExceptExtract, -1 None.
                this.ChangeType = (ChangePermissionsViewModel.Changes)(allowChangesLevelXelement != null ? int.Parse(allowChangesLevelXelement.Value) : (int)this.ChangeType);
                this.AllowChanges = this.ChangeType != ChangePermissionsViewModel.Changes.None;

                // Determine whether copying of text and graphics is allowed or not.
                XElement allowCopyingTextGraphicsXelement = pXmlNode.Element(KEY_ALLOW_COPYING_TEXT_GRAPHICS);
                this.AllowCopying = allowCopyingTextGraphicsXelement != null ? int.Parse(allowCopyingTextGraphicsXelement.Value, PDFUtil.NFI) == 1 : this.AllowCopying;

                // Determine whether accessibility is allowed or not.
                XElement allowAccessibilityXelement = pXmlNode.Element(KEY_ALLOW_ACCESSIBILITY);
                this.AllowAccessibility = allowAccessibilityXelement != null ? int.Parse(allowAccessibilityXelement.Value, PDFUtil.NFI) == 1 : this.AllowAccessibility;

                // Get the preset name (if available).
                XElement NameXelement = pXmlNode.Element(KEY_NAME);
                this.Name = NameXelement != null ? NameXelement.Value : this.Name;
                #endregion

            }
            catch (Exception e)
            {     
                PDFUtil.Report.Err(e);
            }
        }
         #endregion


        #region saving user settings
        /// <summary>
        /// Writes the preset as sibling elements at the writer's current position, so the caller
        /// provides the enclosing element. Booleans become 1 or 0 and enum levels their integer
        /// formatted with PDFUtil.NFI, which Init(XElement) parses back.
        /// </summary>
        public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            try
            {
                pXmlTextWriter.WriteElementString(KEY_ENCRYPTION_LEVEL, this.EncryptionLevel.ToString());
                pXmlTextWriter.WriteElementString(KEY_HAS_OPEN_PASSWORD, this.RequirePassword ? "1" : "0");

                // A password element is written only for a non-empty password, encoded with
                // APreferences.Keg.EncodePassword to match DecodePassword on load.
                if (!string.IsNullOrEmpty(this.OpenPassword))
                    pXmlTextWriter.WriteElementString(KEY_OPEN_PASSWORD, APreferences.Keg.EncodePassword(this.OpenPassword));

                pXmlTextWriter.WriteElementString(KEY_HAS_MASTER_PASSWORD, this.EnablePermissions ? "1" : "0");

                if (!string.IsNullOrEmpty(this.MasterPassword))
                    pXmlTextWriter.WriteElementString(KEY_MASTER_PASSWORD, APreferences.Keg.EncodePassword(this.MasterPassword));

                pXmlTextWriter.WriteElementString(KEY_ALLOW_PRINTING_LEVEL, ((int)this.PrintingQuality).ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_ALLOW_CHANGES_LEVEL, ((int)this.ChangeType).ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_ALLOW_COPYING_TEXT_GRAPHICS, this.AllowCopying ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_ALLOW_ACCESSIBILITY, this.AllowAccessibility ? "1" : "0");
                pXmlTextWriter.WriteElementString(KEY_NAME, this.Name);
            }
            catch (Exception e)
            {
                // A failure part way through leaves the elements written so far in the output.
                PDFUtil.Report.Err(e);
            }
        } 
        #endregion

    }
}
