/*
 * Runs the SetOpenPassword script command, which sets the password needed to open the active
 * document, with an optional encryption level. Run reads the password and level from the script
 * arguments, then checks owner access before applying them. When the owner password is missing or
 * unlocked, it calls SetSecurityPrivilegeFlags with the new password as the user password and the
 * document's current file permission flags. Otherwise it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa;
using Mirilix.Utilities;
using Mirilix.Core.Utilities;
using DradeZa.Security;


namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Script command SCmdSetOpenPassword
    /// 
    /// </summary>
    internal class SCmdSetOpenPassword : ASCmd
    {
        //------ generic members ----------------------------------------------------------
    
        /// <summary>Name used from script editor</summary>
        public const String NAME = "SetOpenPassword";

        /// <summary>lower case name to test when executing script. name should be unique in script context</summary>
        public const String NAME_LOWER = "setopenpassword";

        /// <summary>flags for this script command type</summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>Help constructor.</summary>
        internal static HelpSCmd HELP()
        {
            HelpSCmd oSCmdHelp = new HelpSCmd( NAME, ScriptCmdTypeEnum.All, "Sets open password on active document." );

            oSCmdHelp.AddParam( "pOpenPassword",            SCmdParamType.String,   "The open password need to open PDF" );
            oSCmdHelp.AddParam( "pEncryptionLevel",         SCmdParamType.String,   true,  "AES128",       "Encryption Level to use. Values can be RC4, AES128 or AES256." );
            
            oSCmdHelp.AddExample( SCmdExampleType.Script, "SetOpenPassword(“abacadabra”)"   );
            return oSCmdHelp;
        }

        /// <summary>Constructor.</summary>
        public SCmdSetOpenPassword(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        /// <summary>CmdType accessor. Value of ScriptCmdTypeEnum.All.</summary>
        public override ScriptCmdTypeEnum CmdType        { get { return ScriptCmdTypeEnum.All; } }


        /// <summary>Run the command.</summary>
        public override Boolean Run()
        {
            ReportRun();

            // One or two arguments are accepted: the password and, optionally, the encryption
            // level name.
            if (m_oParameters.Count < 1 ||
                m_oParameters.Count > 2 )
                throw new Exception("Invalid SetOpenPassword Parameters");

            DradeZa.Document oDoc = m_oScriptEngine.ActiveDocument;

            String oPassword = m_oParameters[0];

            // AES128 is used when no level argument is given, which matches the default shown in
            // the help.
            EncryptionLevelEnum oEncryptionLevel = EncryptionLevelEnum.AES128;

            if( m_oParameters.Count >= 2 )
            {
                // The level name must match exactly, including letter case, so "aes128" falls to
                // the default branch and throws.
                switch( m_oParameters[1] )
                {
                    case "RC4":
                        oEncryptionLevel = EncryptionLevelEnum.RC4;
                        break;
                    case "AES128" :
                        oEncryptionLevel = EncryptionLevelEnum.AES128;
                        break;
                    case "AES256":
                        oEncryptionLevel = EncryptionLevelEnum.AES256;
                        break;
                    default:
                        throw new Exception("Invalid SetOpenPassword Encryption Level");
                }
            }
            
            // The change is allowed when the document has no owner password, or has one that has
            // been unlocked. The call passes null for the owner password argument and reuses
            // DocSecurityFlags.FileFlags instead of building new permission flags.
            if(  !oDoc.SecurityOwnerPasswordSet ||
                    (oDoc.SecurityOwnerPasswordSet && oDoc.SecurityOwnerUnlocked)
                )
                oDoc.SetSecurityPrivilegeFlags(oEncryptionLevel, null, oPassword, oDoc.DocSecurityFlags.FileFlags );
            else
            throw new Exception("To change security, this document must have been opened with the owner password");

            return true;
        }



    }
}
