/*
 * Runs the SetPDFSecurity script command, which applies permission restrictions and passwords to
 * the active document. The script passes the permissions as an integer sum of the private
 * PDFSecurityFlags values. Run tests each bit and builds the library's PrivilegesFlags from it,
 * starting from BaseMinimum. It then chooses the user password and encryption level and applies
 * everything with SetSecurityPrivilegeFlags, but only when the owner password is absent or
 * unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.NORTEVEX;
using DradeZa.Security;


namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Script command SetPDFSecurity
    /// 
    /// </summary>
    internal class SCmdSetPDFSecurity : ASCmd
    {

        /// <summary>
        /// Flags for PDF Permissions
        /// </summary>
        private enum PDFSecurityFlags
        {
            /// <summary>
            /// Each value is a single bit and matches the numbers listed in the help text, so
            /// script values add up without overlap. For example, 13 = 1 + 4 + 8 selects Print,
            /// FillForms and EditMarkups.
            /// </summary>
            Print                       = 0x1,
            PrintLowOnly                = 0x2,
            FillForms                   = 0x4,
            EditMarkups                 = 0x8,
            EditDocument                = 0x10,
            PageManipulation            = 0x20,
            CopyContent                 = 0x40,
            Accessibility               = 0x80
        }

        //------ generic members ----------------------------------------------------------
    
        /// <summary>Name used from script editor</summary>
        public const String NAME = "SetPDFSecurity";

        /// <summary>lower case name to test when executing script. name should be unique in script context</summary>
        public const String NAME_LOWER = "setpdfsecurity";

        /// <summary>flags for this script command type</summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>Help constructor.</summary>
        internal static HelpSCmd HELP()
        {
            HelpSCmd oSCmdHelp = new HelpSCmd( NAME, ScriptCmdTypeEnum.All, "Applies security permissions to the active document." );
            oSCmdHelp.AddParam( "pPermissionPassword",      SCmdParamType.String,   "Password to lock pdf permissions" );
            oSCmdHelp.AddParam( "pFlags",                   SCmdParamType.NumberInt,"Specifies what permission are allowed" + Environment.NewLine + Environment.NewLine +
                                                                                "  Print = 1" + Environment.NewLine +
                                                                                "  PrintLowOnly = 2" + Environment.NewLine +
                                                                                "  FillForms = 4" + Environment.NewLine +
                                                                                "  EditMarkups = 8" + Environment.NewLine +
                                                                                "  EditDocument = 16" + Environment.NewLine +
                                                                                "  PageManipulation = 32" + Environment.NewLine +
                                                                                "  CopyContent = 64" + Environment.NewLine +
                                                                                "  Accessibility = 128" + Environment.NewLine + Environment.NewLine +
                                                                                "Add together values to set permissions" + Environment.NewLine + Environment.NewLine );
            oSCmdHelp.AddParam( "pOpenPassword",            SCmdParamType.String,   true,  "Password used to open the pdf file" );
            oSCmdHelp.AddParam( "pEncryptionLevel",         SCmdParamType.String,   true,  "AES128",       "Encryption Level to use. Values can be RC4, AES128 or AES256." );
            
            oSCmdHelp.AddExample( SCmdExampleType.Script, "SetPDFSecurity(“master”, 1)"   );
            oSCmdHelp.AddExample( SCmdExampleType.Script, "SetPDFSecurity(“master”, 13, “open”)"   );
            return oSCmdHelp;
        }

        /// <summary>Constructor.</summary>
        public SCmdSetPDFSecurity(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        /// <summary>CmdType accessor. Value of ScriptCmdTypeEnum.All.</summary>
        public override ScriptCmdTypeEnum CmdType        { get { return ScriptCmdTypeEnum.All; } }


        /// <summary>Run the command.</summary>
        public override Boolean Run()
        {
            ReportRun();

            if (m_oParameters.Count < 2 ||
                m_oParameters.Count > 4 )
                throw new Exception("Invalid PDFSecurity Parameters");

            DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

            String oOwnerPassword   = m_oParameters[0];
            // Int32.Parse throws on anything that is not an integer. The cast accepts any integer,
            // but only the eight bits tested below have an effect, so higher bits are ignored.
            PDFSecurityFlags oFlags = (PDFSecurityFlags) Int32.Parse(m_oParameters[1]);

            // BaseMinimum is the starting point, and each requested permission is ORed onto it.
            PrivilegesFlags oPrivileges = PrivilegesFlags.BaseMinimum;

            // Print always grants PrintMarkups and adds HighQualityPrint unless PrintLowOnly is
            // also set. For example, 1 gives both, 3 gives only PrintMarkups, and 2 on its own
            // grants no print permission at all.
            if ((oFlags & PDFSecurityFlags.Print) == PDFSecurityFlags.Print)
            {
                if ((oFlags & PDFSecurityFlags.PrintLowOnly) != PDFSecurityFlags.PrintLowOnly)
                    oPrivileges |= PrivilegesFlags.HighQualityPrint;
                oPrivileges |= PrivilegesFlags.PrintMarkups;
            }

            if ((oFlags & PDFSecurityFlags.CopyContent) == PDFSecurityFlags.CopyContent)
                oPrivileges |= PrivilegesFlags.CopyContent;

            if ((oFlags & PDFSecurityFlags.Accessibility) == PDFSecurityFlags.Accessibility)
                oPrivileges |= PrivilegesFlags.Accessibility;

            if ((oFlags & PDFSecurityFlags.FillForms) == PDFSecurityFlags.FillForms)
                oPrivileges |= PrivilegesFlags.FillForms;
            
            // PageManipulation maps to the single library flag that covers inserting, rotating and
            // deleting pages.
            if ((oFlags & PDFSecurityFlags.PageManipulation) == PDFSecurityFlags.PageManipulation)
                oPrivileges |= PrivilegesFlags.InsertRotateDeletePages;

            if ((oFlags & PDFSecurityFlags.EditMarkups) == PDFSecurityFlags.EditMarkups)
                oPrivileges |= PrivilegesFlags.AddMarkups;

            if ((oFlags & PDFSecurityFlags.EditDocument) == PDFSecurityFlags.EditDocument)
                oPrivileges |= PrivilegesFlags.EditDocument;

            // With no third argument, the user password is null when the document already has one
            // and an empty string when it does not. A third argument always replaces this default.
            String oUserPassword    = oDoc.SecurityUserPasswordSet ? null : "";

            if( m_oParameters.Count >= 3 )
                oUserPassword = m_oParameters[2];

            // AES128 is the default when no fourth argument is given.
            EncryptionLevelEnum oEncryptionLevel = EncryptionLevelEnum.AES128;

            if( m_oParameters.Count >= 4 )
            {
                // Level names are matched exactly and with letter case, so any other spelling
                // throws.
                switch(m_oParameters[3])
                {
                    case "RC4":
                        oEncryptionLevel = EncryptionLevelEnum.RC4;
                        break;
                    case "AES128":
                        oEncryptionLevel = EncryptionLevelEnum.AES128;
                        break;
                    case "AES256":
                        oEncryptionLevel = EncryptionLevelEnum.AES256;
                        break;
                    default:
                        throw new Exception("Invalid SetOpenPassword Encryption Level");
                }
            }

            // Security can only be changed when there is no owner password or the owner password
            // has been unlocked. The owner password, the chosen user password and the built
            // privileges are applied in one call.
            if (!oDoc.SecurityOwnerPasswordSet ||
                    (oDoc.SecurityOwnerPasswordSet && oDoc.SecurityOwnerUnlocked)
                )
                oDoc.SetSecurityPrivilegeFlags(oEncryptionLevel, oOwnerPassword, oUserPassword, oPrivileges);
            else
				throw new Exception("Did not open file with owner password!");

            return true;
        }



    }
}
