using Mirilix.Utilities.Cryptography;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Security
{
    /// <summary>
    /// Secruity handler implementing the "Standard" PDF security filter.

    /// </summary>
    internal class SecurityHandlerStandard : ISecurityHandler
    {
        #region Constants
        private const string KEY_R = "R";
        private const string KEY_OWNER_PW = "O";
        private const string KEY_USER_PW = "U";
        private const string KEY_OE = "OE";
        private const string KEY_UE = "UE";
        private const string KEY_P_FLAGS = "P";
        private const string KEY_PERMS = "Perms";
        private const string KEY_CF = "CF";
        private const string KEY_STMF = "StmF";
        private const string KEY_STRF = "StrF";
        private const string KEY_EFF = "EFF";
        private const string KEY_ENCRYPT_METADATA = "EncryptMetadata";
        private const string VAL_FILTER_STANDARD = "Standard";

        private const string VAL_FILTER_IDENTITY = "Identity";
        #endregion

        private DocSecurityManager  m_oManager;
        private byte[]              m_bKey;
        private bool                m_bPromptForPassword;
        private bool                m_bIsOwner;
        private bool                m_bHasNoOwnerPassword;
        private bool                m_bHasNoUserPassword;
        internal string             m_sOwnerPassword;
        internal string             m_sUserPassword;

        /// <summary>
        /// Dictionary of crypt filters
        /// </summary>
        private Dictionary<string, DocSecurityCryptFilter> m_oCryptFilters;

        /// <summary>
        /// The default crypt filters for streams and strings
        /// </summary>
        private string m_sDefaultStreamCryptFilter, m_sDefaultStringCryptFilter, m_sDefaultEmbeddedFileCryptFilter;

        /// <summary>
        /// Constructs a new SecurityHandlerStandard.
        /// </summary>
        /// <param name="pDocSecurityManager">The security manager for the file.</param>
        public SecurityHandlerStandard(DocSecurityManager pDocSecurityManager)
        {
            m_oManager = pDocSecurityManager;
            m_bIsOwner = false;

            m_oCryptFilters = new Dictionary<string, DocSecurityCryptFilter>();
        }

        /// <summary>
        /// Clones this instance for another doc security manager (used with incremental saving)
        /// </summary>
        /// <param name="pDocSecurityManager"></param>
        public ISecurityHandler Clone(DocSecurityManager pDocSecurityManager)
        {
            return new SecurityHandlerStandard(pDocSecurityManager)
            {
                m_bHasNoOwnerPassword = this.m_bHasNoOwnerPassword,
                m_bHasNoUserPassword = this.m_bHasNoUserPassword,
                m_bIsOwner = this.m_bIsOwner,
                m_bKey = (byte[])this.m_bKey.Clone(),
                m_bPromptForPassword = this.m_bPromptForPassword,
                m_oCryptFilters = new Dictionary<string, DocSecurityCryptFilter>(this.m_oCryptFilters),
                m_sDefaultEmbeddedFileCryptFilter = this.m_sDefaultEmbeddedFileCryptFilter,
                m_sDefaultStreamCryptFilter = this.m_sDefaultStreamCryptFilter,
                m_sDefaultStringCryptFilter = this.m_sDefaultStringCryptFilter,
                m_sOwnerPassword = this.m_sOwnerPassword,
                m_sUserPassword = this.m_sUserPassword
            };
        }


        /// <summary>
        /// Returns the default encryption algorithm and key length for this document
        /// </summary>
        /// <param name="pKeyLength">[out] Length of the key in bits</param>
        /// <returns>The algorithm (EncryptionAlgorithmEnum.None if we aren't using an encryption algorithm for strings)</returns>
        public EncryptionAlgorithmEnum GetAlgorithmDefault(out int? pKeyLength)
        {
            pKeyLength = null;

            if (m_sDefaultStringCryptFilter == null)
            {
                return EncryptionAlgorithmEnum.V2;    // old way (R < 4) is always RC4 with a 128 bit key
            }
            if (m_sDefaultStringCryptFilter == SecurityHandlerStandard.VAL_FILTER_IDENTITY)
            {
                return EncryptionAlgorithmEnum.None;
            }

            DocSecurityCryptFilter oCryptFilter = null;
            if (m_oCryptFilters.TryGetValue(m_sDefaultStringCryptFilter, out oCryptFilter) == true)
            {
                pKeyLength = oCryptFilter.Length;
                return oCryptFilter.CFM;
            }

            return EncryptionAlgorithmEnum.None;
        }

        /// <summary>
        /// Returns the default algorithm and key length that should be used for streams
        /// </summary>
        /// <param name="pFilter">The /Filter value of the stream</param>
        /// <param name="pDecodeParameterName">The crypt filter name from the stream's DecodeParms (used if the /Filter value is Crypt)</param>
        /// <param name="pKeyLength">[out] The key length in bits, null if algorithm is None</param>
        /// <returns>The algorithm, EncryptionAlgorithmEnum.None if the stream shouldn't be encrypted</returns>
        public EncryptionAlgorithmEnum GetAlgorithmForStream(string pFilter, string pDecodeParameterName, out int? pKeyLength)
        {
            pKeyLength = null;

            if (m_sDefaultStreamCryptFilter == null)
            {
                // if default stream filter is null then R<4 so use RC4 always
                return EncryptionAlgorithmEnum.V2;
            }

            string sCryptFilterName = m_sDefaultStreamCryptFilter;
            if (pFilter == "Crypt")
            {
                sCryptFilterName = (pDecodeParameterName != null ? pDecodeParameterName : SecurityHandlerStandard.VAL_FILTER_IDENTITY);
            }


            if (sCryptFilterName == SecurityHandlerStandard.VAL_FILTER_IDENTITY)
            {
                return EncryptionAlgorithmEnum.None;
            }

            DocSecurityCryptFilter oCryptFilter = null;
            if (m_oCryptFilters.TryGetValue(sCryptFilterName, out oCryptFilter) == false)
            {
                return EncryptionAlgorithmEnum.None;
            }

            pKeyLength = oCryptFilter.Length;
            return oCryptFilter.CFM;
        }

        /// <summary>
        /// Initializes the handler, prepares for use.
        /// </summary>
        /// <param name="pUnlocked">[out] if true, the document is unlocked and all permissions have been given.</param>
        /// <returns>The instance privileges.</returns>
        public PrivilegesFlags Initialize(out bool pUnlocked)
        {
            m_bHasNoOwnerPassword = true;
            m_bHasNoUserPassword = true;

            PDFDictionary oDict = m_oManager.Encrypt;
            PrivilegesFlags oPrivileges;
            int iRevision = m_oManager.Version;

            switch (iRevision) //there is a default case
            {
                case 0:
                    PDFUtil.Report.Msg("Crypt\\Version", "Standard version: " + m_oManager.Version.ToString());
                    throw new NotImplementedException(Resources.ErrMsgEncryptedWithAnUnsupportedFilterVersion + m_oManager.Version.ToString());

                case 4:
                case 5:

                    // Retrieve the crypt filters
                    PDFDictionary oCryptFilters = oDict[KEY_CF] as PDFDictionary;
                    if (oCryptFilters != null)
                    {
                        foreach (string sKey in oCryptFilters.GetKeys())
                        {
                            PDFDictionary oCryptFilter = oCryptFilters[sKey] as PDFDictionary;
                            if (oCryptFilter != null)
                            {
                                m_oCryptFilters[sKey] = new DocSecurityCryptFilter(m_oManager.Document, oCryptFilter);
                            }
                        }
                    }
                    else
                    {
                        m_oCryptFilters.Clear();
                    }

                    // Retrieve the default filters
                    PDFName oStmF = oDict[KEY_STMF] as PDFName;
                    if (oStmF != null)
                    {
                        m_sDefaultStreamCryptFilter = oStmF.Value;
                    }
                    else
                    {
                        m_sDefaultStreamCryptFilter = VAL_FILTER_IDENTITY;
                    }

                    PDFName oStrF = oDict[KEY_STRF] as PDFName;
                    if (oStrF != null)
                    {
                        m_sDefaultStringCryptFilter = oStrF.Value;
                    }
                    else
                    {
                        m_sDefaultStringCryptFilter = VAL_FILTER_IDENTITY;
                    }

                    PDFName oEFF = oDict[KEY_EFF] as PDFName;
                    if (oEFF != null)
                    {
                        m_sDefaultEmbeddedFileCryptFilter = oEFF.Value;
                    }
                    else
                    {
                        m_sDefaultEmbeddedFileCryptFilter = m_sDefaultStreamCryptFilter;
                    }


                    break;

                default:

                    // These keys are only defined from version 4 on, and even then, the default crypt filter for streams
                    // and strings can be "Identity", so we explicitly remove them for the older versions.
                    m_sDefaultStreamCryptFilter = null;
                    m_sDefaultStringCryptFilter = null;
                    m_sDefaultEmbeddedFileCryptFilter = null;

                    m_oCryptFilters.Clear();
                    break;
            }



            m_bHasNoOwnerPassword = CheckOwnerPassword("") && (Privileges == (PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 |
                PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 |
                PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32));

            m_bHasNoUserPassword = CheckUserPassword("");
            if (m_bHasNoUserPassword)
            {
                m_bPromptForPassword = false;
            }
            else
            {
                m_bPromptForPassword = true;
            }

            pUnlocked = false;
            if (m_bHasNoOwnerPassword)
            {
                oPrivileges = PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 |
                    PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 |
                    PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
                pUnlocked = true;
            }
            else if (Revision >= 5 && !(m_bHasNoUserPassword))
            {
                //If the user password is not the empty string and it is non-empty,
                //documents should be treated read-only and with no privileges.
                //Irrespective of the values stored in the encrypt dictionary, this should be the overloaded privilege.
                oPrivileges = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32;
            }
            else
                oPrivileges = Privileges; //based on the dictionary privileges

            return oPrivileges;
        }

        /// <summary>
        /// Checks if this handler can create a new encryption dictionary and secure a file.
        /// </summary>
        public bool CanCreate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates and edits an encryption dictionary.
        /// </summary>
        /// <param name="pOptions">The security options.</param>
        public void Create(ISecurityOptions pOptions)
        {
            SecurityOptionsStandard oOptions = pOptions as SecurityOptionsStandard;
            if (oOptions == null)
            {
                // ISecurityOptions objects can be/are of other classes so we need to check here.
                throw new InvalidCastException();
            }

            PDFDictionary encrypt = m_oManager.Encrypt;
            encrypt["Filter"] = new PDFName(VAL_FILTER_STANDARD, false);

            switch (oOptions.EncryptionLevel)
            {
                case EncryptionLevelEnum.RC4:
                    encrypt["V"] = new PDFNumberInt(2);
                    encrypt["Length"] = new PDFNumberInt(128);
                    encrypt["R"] = new PDFNumberInt(3);
                    break;

                case EncryptionLevelEnum.AES128:
                    encrypt["V"] = new PDFNumberInt(4);
                    encrypt["Length"] = new PDFNumberInt(128);
                    encrypt["R"] = new PDFNumberInt(4);

                    PDFDictionary aesdict128 = new PDFDictionary();
                    aesdict128["AuthEvent"] = new PDFName("DocOpen", false);
                    aesdict128["CFM"] = new PDFName("AESV2", false);
                    aesdict128["Length"] = new PDFNumberInt(16);

                    PDFDictionary dict128 = new PDFDictionary();
                    dict128["StdCF"] = aesdict128;

                    encrypt[KEY_CF] = dict128;
                    encrypt[KEY_STMF] = new PDFName("StdCF", false);
                    encrypt[KEY_STRF] = new PDFName("StdCF", false);
                    break;

                case EncryptionLevelEnum.AES256:
                    encrypt["V"] = new PDFNumberInt(5);
                    encrypt["Length"] = new PDFNumberInt(256);
                    encrypt["R"] = new PDFNumberInt(6);

                    PDFDictionary aesdict256 = new PDFDictionary();
                    aesdict256["AuthEvent"] = new PDFName("DocOpen", false);
                    aesdict256["CFM"] = new PDFName("AESV3", false);
                    aesdict256["Length"] = new PDFNumberInt(32);

                    PDFDictionary dict256 = new PDFDictionary();
                    dict256["StdCF"] = aesdict256;

                    encrypt[KEY_CF] = dict256;
                    encrypt[KEY_STMF] = new PDFName("StdCF", false);
                    encrypt[KEY_STRF] = new PDFName("StdCF", false);
                    break;
            }
            encrypt["P"] = new PDFNumberInt((int)oOptions.Flags);

            m_bIsOwner = false;
            m_oCryptFilters = new Dictionary<string, DocSecurityCryptFilter>();
            switch (Revision)
            {
                case 5:
                    ComputeV5(oOptions.OwnerPassword, oOptions.UserPassword, (int)oOptions.Flags);
                    break;
                case 6:
                    ComputeV6(oOptions.OwnerPassword, oOptions.UserPassword, (int)oOptions.Flags); 
                    break;
                default:
                    PDFString oOwner = new PDFString(
                        ComputeOVal(oOptions.UserPassword, oOptions.OwnerPassword),
                        PDFStringEncodeEnum.HEX);
                    oOwner.EncodeEnum = PDFStringEncodeEnum.HEX;
                    encrypt["O"] = oOwner;
                    PDFString oUser = new PDFString(
                        ComputeUVal(oOptions.UserPassword),
                        PDFStringEncodeEnum.HEX);
                    oUser.EncodeEnum = PDFStringEncodeEnum.HEX;
                    encrypt["U"] = oUser;
                    break;
            }
            m_sOwnerPassword = oOptions.OwnerPassword;
            m_sUserPassword = oOptions.UserPassword;
            SetPrivileges(m_sOwnerPassword, m_sUserPassword, pOptions.Flags);
        }

        /// <summary>
        /// A string that describes the exceptions that are thrown with this filter.
        /// </summary>
        public string ExceptionKey
        {
            get
            {
                return "Standard.Failure";
            }
        }

        /// <summary>
        /// Indicates if this handler supports file encryption/decryption.
        /// </summary>
        /// <returns>true if the filter is ready for file transformations.</returns>
        public bool CanTransform
        {
            get
            {
                return !m_bPromptForPassword;
            }
        }

        /// <summary>
        /// The filer name for this filter.
        /// </summary>
        public string Filter
        {
            get { return VAL_FILTER_STANDARD; }
        }

        /// <summary>
        /// The privileges for this session.
        /// </summary>
        public PrivilegesFlags Privileges
        {
            get
            {
                PrivilegesFlags oRetVal;
                if (Revision >= 5)
                {
                    oRetVal = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32;

                    Aes aes = Aes.Create();
                    aes.Mode = CipherMode.ECB;
                    aes.KeySize = 256;

                    // [0] = b0..b7
                    // [1] = b8..b15
                    // [2] = b16..b23
                    // [3] = b24..b31
                    // [4]..[7] = 0xFF
                    // [8] = 'T' if EncryptMetadata, 'F' otherwise
                    // [9] = a (lowercase)
                    // [10] = d (lowercase)
                    // [11] = b (lowercase)
                    // [12]..[15] = random bytes
                    PDFString oPermsString = m_oManager.Encrypt[KEY_PERMS] as PDFString;
                    if (oPermsString == null || oPermsString.Value.Length < 16)
                    {
                        return oRetVal;
                    }
                    byte[] bPerms = TrimByteArr(StrToByteArr(oPermsString.Value), 16);

                    ICryptoTransform oDecryptor = aes.CreateDecryptor(m_bKey, new byte[16]);

                    int iEnd = bPerms.Length;

                    int iPos = 0;
                    int iIndex = 0;
                    while (iIndex != iEnd)
                    {
                        int iNumBytes = oDecryptor.TransformBlock(bPerms, iPos, iEnd - iPos, bPerms, iPos);
                        iPos += iNumBytes;
                        iIndex += iNumBytes;
                    }
                     
                    if (bPerms[9] == 'a' && bPerms[10] == 'd' && bPerms[11] == 'b') // validate against perms beginning
                    {
                        int p = bPerms[3] << 24 | bPerms[2] << 16 | bPerms[1] << 8 | bPerms[0];
                        bool bEncryptMetadata = this.EncryptMetadata;

                        if (bPerms[8] == 'T' == bEncryptMetadata)
                        {
                            oRetVal = (PrivilegesFlags)((uint)p & uint.MaxValue); //cast int as unint
                        }
                    }
                }
                else
                {
                    PDFNumber oPrivilegeFlags = m_oManager.Encrypt[KEY_P_FLAGS] as PDFNumber;
                    if (oPrivilegeFlags != null)
                    {
                        return (PrivilegesFlags)oPrivilegeFlags.ValueInt;
                    }
                    else
                    {
                        return PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 |
                        PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 |
                        PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
                    }
                }
                return oRetVal;
            }
        }

        /// <summary>
        /// Activates the handler.
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// Disables the handler.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Access to the instance key.
        /// </summary>
        public byte[] Key
        {
            get { return m_bKey; }
        }

        /// <summary>
        /// The standard options revision number.
        /// </summary>
        public int Revision
        {
            get
            {
                PDFNumber o_ver = m_oManager.Encrypt[KEY_R] as PDFNumber;
                if (o_ver == null)
                    return 0;
                return o_ver.ValueInt;
            }
        }

        /// <summary>
        /// Indicates if document level encryption includes document metadata.
        /// </summary>
        public bool EncryptMetadata
        {
            get
            {
                PDFBool oMetadata = m_oManager.Encrypt[KEY_ENCRYPT_METADATA] as PDFBool;

                if (oMetadata == null)
                    return true;
                else
                    return oMetadata.Value;
            }
        }

        /// <summary>
        /// Permissions prompt flag.
        /// </summary>
        public bool PromptForPassword
        {
            get { return m_bPromptForPassword; }
        }

        /// <summary>
        /// Authenticate this security handler as the given security handler that was already authenticated.
        /// This method is used to authenticate security handlers during document saving.
        /// </summary>
        internal void Authenticate(SecurityHandlerStandard pSecurityHandler)
        {
            if (pSecurityHandler.m_oManager.Document == m_oManager.Document)
            {
                m_sUserPassword = pSecurityHandler.m_sUserPassword;
                m_sOwnerPassword = pSecurityHandler.m_sOwnerPassword;

                if (pSecurityHandler.OwnerPasswordEntered != null && m_sOwnerPassword.Length > 0)
                {
                    Authenticate(pSecurityHandler.m_sOwnerPassword);
                }
                else
                {
                    m_sOwnerPassword = null;
                    if (pSecurityHandler.UserPasswordEntered != null)
                    {
                        Authenticate(pSecurityHandler.m_sUserPassword);
                    }
                }
            }
        }

        /// <summary>
        /// Tries to AUthenticate using the password previously entered for the user password.
        /// </summary>
        public bool ReAuthenticateUser()
        {
            return this.Authenticate(m_sUserPassword);
        }

        /// <summary>
        /// Authenticates the handler using a password, and updates privileges accordingly.
        /// </summary>
        /// <param name="pPassword">The password used to decode the file</param>
        /// <returns>true if the password was correct and the file has been decoded.</returns>
        public bool Authenticate(string pPassword)
        {
            bool bCanEntreat = false;

            if (CheckOwnerPassword(pPassword))
            {
                if (CheckUserPassword(pPassword))
                {
                    m_sUserPassword = pPassword;
                    m_bHasNoOwnerPassword = string.IsNullOrEmpty(m_sOwnerPassword); //as the user password matches we now know the true owner password
                }
                else
                {
                    m_sOwnerPassword = pPassword;
                    CheckOwnerPassword(pPassword);
                }

                bCanEntreat = true;

                m_oManager.UpdatePrivileges(PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 |
                           PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 | PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 |
                           PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 | PrivilegesFlags.Bit11 | 
                           PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32, false, true);

            }
            else if (CheckUserPassword(pPassword))
            {
                m_sUserPassword = pPassword;
                bCanEntreat = true;

                m_bHasNoOwnerPassword = this.CheckOwnerPassword(""); //no owner password, it would pass the test

                CheckUserPassword(pPassword);
                m_oManager.UpdatePrivileges(this.Privileges, false, true);
            }
            else
            {
                m_oManager.UpdatePrivileges(PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32, false, true);
            }

            m_bPromptForPassword = bCanEntreat == false;
            return bCanEntreat;
        }

        /// <summary>
        /// Access to the owner password.
        /// </summary>
        public string OwnerPassword
        {
            get
            {
                PDFString o_ownerpass = m_oManager.Encrypt[KEY_OWNER_PW] as PDFString;
                if (o_ownerpass != null)
                {
                    String sString = o_ownerpass.Value;
                    if (m_oManager.Version == 5)
                    {
                        //substring from b0 - b47
                        return sString.Length > 48 ? sString.Substring(0, 48) : sString;
                    }
                    //PDFs which come from Acrobat, have newline characters inserted at random points in
                    //in the userpassword or an ownerpassword strings, located in the /Encypt under the /O and /U keys.
                    //The following loop, searches for any \n in the string at the end of the string and repeatedly removes the last occurance
                    //until the end of string or no \n are present, whichever comes first.
                    int iIndex = -1;
                    while (sString.Length > 32 && (iIndex = sString.LastIndexOf('\n')) >= 0)
                    {
                        sString = sString.Remove(iIndex, 1);
                    }

                    //Return at most the first 32 characters of the string
                    return sString.Length > 32 ? sString.Substring(0, 32) : sString;
                }
                return "";
            }
        }

        /// <summary>
        /// Access to the user password.
        /// </summary>
        public string UserPassword
        {
            get
            {
                PDFString o_userpass = m_oManager.Encrypt[KEY_USER_PW] as PDFString;
                if (o_userpass != null)
                {
                    String sString = o_userpass.Value;
                    if (m_oManager.Version == 5)
                    {
                        //substring from b0 - b47
                        return sString.Length > 48 ? sString.Substring(0, 48) : sString;
                    }
                    //PDFs which come from Acrobat, have newline characters inserted at random points in
                    //in the userpassword or an ownerpassword strings, located in the /Encypt under the /O and /U keys.
                    //The following loop, searches for any \n in the string at the end of the string and repeatedly removes the last occurance
                    //until the end of string or no \n are present, whichever comes first.
                    int iIndex = -1;
                    while (sString.Length > 32 && (iIndex = sString.LastIndexOf('\n')) >= 0)
                    {
                        sString = sString.Remove(iIndex, 1);
                    }

                    //Return at most the first 32 characters of the string
                    return sString.Length > 32 ? sString.Substring(0, 32) : sString;
                }
                return "";
            }
        }

        public bool UserPasswordSet { get { return !m_bHasNoUserPassword; } }
        public bool OwnerPasswordSet { get { return !m_bHasNoOwnerPassword; } }

        public string OwnerPasswordEntered { get { return m_sOwnerPassword; } }
        public string UserPasswordEntered { get { return m_sUserPassword; } }
        public bool ArePasswordsEmpty { get { return (string.IsNullOrEmpty(m_sUserPassword) && string.IsNullOrEmpty(m_sOwnerPassword)); } }
        public bool IsOwner { get { return m_bIsOwner; } }

        public void SetPrivileges(string pOwnerPassword, string pUserPassword, PrivilegesFlags pPrivileges)
        {
            if (pOwnerPassword == null)
            {
                pOwnerPassword = m_sOwnerPassword;
            }
            if (pUserPassword == null)
            {
                pUserPassword = m_sUserPassword;
            }

            PDFDictionary oDict = m_oManager.Encrypt;

            // mark as dirty before we change anything.
            m_oManager.Document.Edit(oDict.PDFXRefPtr);

            oDict[KEY_P_FLAGS] = new PDFNumberInt((int)pPrivileges);
            m_oManager.UpdateFileFlags(pPrivileges);
            switch (Revision)
            {
                case 5:
                    ComputeV5(pOwnerPassword, pUserPassword, (int)pPrivileges);
                    break;
                case 6:
                    ComputeV6(pOwnerPassword, pUserPassword, (int)pPrivileges); 
                    break;
                default:
                    PDFString oOwner = new PDFString(
                        ComputeOVal(pUserPassword, pOwnerPassword),
                        PDFStringEncodeEnum.HEX);
                    oOwner.EncodeEnum = PDFStringEncodeEnum.HEX;
                    oDict[KEY_OWNER_PW] = oOwner;
                    PDFString oUser = new PDFString(
                        ComputeUVal(pUserPassword),
                        PDFStringEncodeEnum.HEX);
                    oUser.EncodeEnum = PDFStringEncodeEnum.HEX;
                    oDict[KEY_USER_PW] = oUser;
                    break;
            }

            m_sOwnerPassword = pOwnerPassword;
            m_sUserPassword = pUserPassword;
            m_bIsOwner = false;

            bool bDump;
            Initialize(out bDump);
            if (pOwnerPassword != null && pOwnerPassword.Length > 0)
            {
                this.Authenticate(pOwnerPassword);
            }
            else if (pUserPassword != null && pUserPassword.Length > 0)
            {
                this.Authenticate(pUserPassword);
            }
        }

        private void ComputeV5(string pOwnerPassword, string pUserPassword, int pPrivileges)
        {
            PDFDictionary encrypt = m_oManager.Encrypt;
            encrypt["R"] = new PDFNumberInt(6); // Rev 5 has been discredited by Adobe as a flawed test algorithm. 
                                                // It can be used to create AES 256 keys but must be deleted should the creator wish anyone to be able to use the file

            ComputeV6(pOwnerPassword, pUserPassword, pPrivileges); // intentional fall-thru
        }

        // PDF 1.7 Adobe version 8, Extension Level 3
        private void ComputeV6(string pOwnerPassword, string pUserPassword, int pPrivileges)
        {
            // Ensure strings are not null.
            if (pOwnerPassword == null)
                pOwnerPassword = string.Empty;
            if (pUserPassword == null)
                pUserPassword = string.Empty;

            // Implements the Adobe algorithm 8
            var bCryptoService = new RNGCryptoServiceProvider();
            byte[] bValidationSalt = new byte[8];
            byte[] bKeySalt = new byte[8];
            byte[] bRandKeyFile = new byte[32];

            bCryptoService.GetBytes(bValidationSalt);
            bCryptoService.GetBytes(bKeySalt);
            bCryptoService.GetBytes(bRandKeyFile);

            byte[] bUser = TrimByteArr(Encoding.UTF8.GetBytes(pUserPassword), 127);

            int iPWLength = bUser.Length; // will be different than the length of the sPW string because of UTF8 encoding

            byte[] bInput = new byte[iPWLength + 8];
            Buffer.BlockCopy(bUser, 0, bInput, 0, iPWLength);
            Buffer.BlockCopy(bValidationSalt, 0, bInput, iPWLength, 8);

            // Calculate the hash via algorithm 2.B
            byte[] bHash = Algorithm2BHash(bUser, bInput, null); // B(utf8_newpw, utf8_newpw.len + validation_salt)

            byte[] bU = new byte[48]; //store this as the /U string
            Buffer.BlockCopy(bHash, 0, bU, 0, 32);
            Buffer.BlockCopy(bValidationSalt, 0, bU, 32, 8);
            Buffer.BlockCopy(bKeySalt, 0, bU, 40, 8);

            // Calculate the hash via algorithm 2.B for the UDK
            Buffer.BlockCopy(bKeySalt, 0, bInput, iPWLength, 8);
            bHash = Algorithm2BHash(bUser, bInput, null); // B(utf8_newpw, utf8_newpw.len + salt)

            var oAes = Aes.Create();

            oAes.Mode = CipherMode.CBC;
            oAes.Padding = PaddingMode.None;
            oAes.KeySize = 256;

            var ctor = oAes.CreateEncryptor(bHash, new byte[16]);

            int iDataLength = bHash.Length; // AES cipher length

            int iPos = 0;
            int iIndex = 0;
            byte[] bUE = new byte[32];
            while (iIndex != iDataLength) //enc key encrypted to store as /UE
            {
                int iNumBytes = ctor.TransformBlock(bRandKeyFile, iPos, iDataLength - iPos, bUE, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            // Setup /U and /UE
            var encrypt = m_oManager.Encrypt;

            var ub = ByteArrToStr(bU);
            var ue = ByteArrToStr(bUE);
            var oU = new PDFString(ub, PDFStringEncodeEnum.HEX);
            oU.EncodeEnum = PDFStringEncodeEnum.HEX;
            encrypt[KEY_USER_PW] = oU;
            var oUE = new PDFString(ue, PDFStringEncodeEnum.HEX);
            oUE.EncodeEnum = PDFStringEncodeEnum.HEX;
            encrypt[KEY_UE] = oUE;

            //Calculate /O and /OE

            bCryptoService.GetBytes(bValidationSalt);
            bCryptoService.GetBytes(bKeySalt);

            byte[] bOwner = TrimByteArr(Encoding.UTF8.GetBytes(pOwnerPassword), 127);

            int iOPWLength = bOwner.Length; // will be different than the length of the sPW string because of UTF8 encoding

            bInput = new byte[iOPWLength + 8 + bU.Length]; //(upper pw validation) + (/U value)
            
            Buffer.BlockCopy(bOwner, 0, bInput, 0, iOPWLength);
            Buffer.BlockCopy(bValidationSalt, 0, bInput, iOPWLength, 8);
            Buffer.BlockCopy(bU, 0, bInput, iOPWLength + 8, bU.Length);

            // Calculate the hash via algorithm 2.B
            bHash = Algorithm2BHash(bOwner, bInput, bU); // B(utf8_newpw, utf8_newpw.len + validation_salt)

            byte[] bO = new byte[48]; //store this as the /O string
            Buffer.BlockCopy(bHash, 0, bO, 0, 32);
            Buffer.BlockCopy(bValidationSalt, 0, bO, 32, 8);
            Buffer.BlockCopy(bKeySalt, 0, bO, 40, 8);

            // Calculate the hash via algorithm 2.B for the OE key
            Buffer.BlockCopy(bKeySalt, 0, bInput, iOPWLength, 8);
            bHash = Algorithm2BHash(bOwner, bInput, bU); // B(utf8_newpw, utf8_newpw.len + salt)
            ctor = oAes.CreateEncryptor(bHash, new byte[16]);

            iDataLength = bHash.Length; // AES cipher length

            iPos = 0;
            iIndex = 0;
            bUE = new byte[32];
            while (iIndex != iDataLength) //enc key encrypted to store as /OE
            {
                int iNumBytes = ctor.TransformBlock(bRandKeyFile, iPos, iDataLength - iPos, bUE, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            // Setup /O and /OE

            var o = ByteArrToStr(bO);
            ue = ByteArrToStr(bUE);
            var oO = new PDFString(o, PDFStringEncodeEnum.HEX);
            oO.EncodeEnum = PDFStringEncodeEnum.HEX;
            encrypt[KEY_OWNER_PW] = oO;
            var oOE = new PDFString(ue, PDFStringEncodeEnum.HEX);
            oOE.EncodeEnum = PDFStringEncodeEnum.HEX;
            encrypt[KEY_OE] = oOE;

            // Write the perms flags encrypted with the enc key
            byte[] bPerms = new byte[16];
            ulong ulPerms = (uint)pPrivileges;
            ulPerms |= 0xFFFFFFFF00000000;
            byte[] bRandomPermFileData = new byte[4];
            bCryptoService.GetBytes(bRandomPermFileData);
            bPerms[0] = (byte)ulPerms;
            bPerms[1] = (byte)(ulPerms >> 8);
            bPerms[2] = (byte)(ulPerms >> 16);
            bPerms[3] = (byte)(ulPerms >> 24);
            bPerms[4] = (byte)(ulPerms >> 32);
            bPerms[5] = (byte)(ulPerms >> 40);
            bPerms[6] = (byte)(ulPerms >> 48);
            bPerms[7] = (byte)(ulPerms >> 56);
            bPerms[8] = (byte)(EncryptMetadata ? 'T' : 'F');
            bPerms[9] = (byte)'a';
            bPerms[10] = (byte)'d';
            bPerms[11] = (byte)'b';
            bPerms[12] = bRandomPermFileData[0];
            bPerms[13] = bRandomPermFileData[1];
            bPerms[14] = bRandomPermFileData[2];
            bPerms[15] = bRandomPermFileData[3];

            oAes = Aes.Create();
            oAes.Mode = CipherMode.ECB;
            oAes.KeySize = 256;
            ctor = oAes.CreateEncryptor(bRandKeyFile, new byte[16]); //enc key

            iDataLength = bPerms.Length; // AES cipher length

            iPos = 0;
            iIndex = 0;
            byte[] bPermsEnc = new byte[16];
            while (iIndex != iDataLength) //perms encrypted to store as /Perms
            {
                int iNumBytes = ctor.TransformBlock(bPerms, iPos, iDataLength - iPos, bPermsEnc, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            // put in the Perms dictionary field
            var oPerms = new PDFString(ByteArrToStr(bPermsEnc), PDFStringEncodeEnum.HEX);
            oPerms.EncodeEnum = PDFStringEncodeEnum.HEX;
            encrypt[KEY_PERMS] = oPerms;
        }

        /// <summary>
        /// Adobe Extention no 8 algorithm 2.B
        /// 
        /// The algorithm is mostly defined in paragraph 3.5 of ISO 32000-2, which states that for R>=6 “Adobe Supplement to the ISO 32000” 
        /// should be used, available at http://www.adobe.com/devnet-docs/acrobatetk/tools/AppSec/xdcs.html
        /// </summary>
        /// <param name="pPassword"></param>
        /// <param name="pInput"></param>
        /// <param name="pValidationKey"></param>
        /// <returns></returns>
        private byte[] Algorithm2BHash(byte[] pPassword, byte[] pInput, byte[] pValidationKey)
        {
            SHA256Cng oSHA256 = new SHA256Cng(); // default hash value
            SHA384 oSHA384 = SHA384.Create();
            SHA512 oSHA512 = SHA512.Create();
            byte[] bHash = oSHA256.ComputeHash(pInput); // SHA256
            byte[] bAesKey = new byte[16];
            byte[] bAesIV = new byte[16];
            byte[] data = null;
            int i;

            for (i = 0; i < 64 || (data != null && (((int)(data[data.Length - 1]) & 0xFF) > i - 32)); ++i)
            {
                // Step a - merge input password, the current hash value, and the possible validation key
                int iKpLen = pPassword.Length + bHash.Length + (pValidationKey == null ? 0 : pValidationKey.Length);
                byte[] bInputData = new byte[iKpLen * 64];

                for (int j = 0; j < 64; ++j)
                {
                    int iOffset = j * iKpLen;
                    Buffer.BlockCopy(pPassword, 0, bInputData, iOffset, pPassword.Length);
                    Buffer.BlockCopy(bHash, 0, bInputData, iOffset + pPassword.Length, bHash.Length);
                    if (pValidationKey != null)
                    {
                        Buffer.BlockCopy(pValidationKey, 0, bInputData, iOffset + pPassword.Length + bHash.Length, pValidationKey.Length);
                    }
                }
                // Step B - encrypt the new data using AES + the key and initialization vector which are the current hash value
                var oAes = Aes.Create();

                oAes.Mode = CipherMode.CBC;
                oAes.Padding = PaddingMode.None;
                oAes.KeySize = 128;
                Buffer.BlockCopy(bHash, 0, bAesKey, 0, 16);
                Buffer.BlockCopy(bHash, 16, bAesIV, 0, 16);
                var ctor = oAes.CreateEncryptor(bAesKey, bAesIV);

                int iDataLength = bInputData.Length; // AES cipher length
                int iPos = 0;
                int iIndex = 0;
                data = new byte[iDataLength];
                while (iIndex != iDataLength)
                {
                    int iNumBytes = ctor.TransformBlock(bInputData, iPos, iDataLength - iPos, data, iPos);
                    iPos += iNumBytes;
                    iIndex += iNumBytes;
                }

                //step c - Calc next hash value
                uint dwMod = 0;
                for (int j = 0; j < 16; ++j)
                    dwMod += (uint)data[j];
                dwMod %= 3;

                switch (dwMod)
                {
                    default:
                        bHash = oSHA256.ComputeHash(data);
                        break;
                    case 1:
                        bHash = oSHA384.ComputeHash(data);
                        break;
                    case 2:
                        bHash = oSHA512.ComputeHash(data);
                        break;
                }
            }

            byte[] result = new byte[32]; // always return 32 bytes
            Buffer.BlockCopy(bHash, 0, result, 0, 32);
            return result;
        }

        // PDF 1.7 Adobe version 8, Extension Level 3
        private bool CheckUserPasswordV6(string pUserPassword)
        {
            string u = UserPassword;
            if (u.Length < 48)
                return false;

            // Validate the user password 
            string sValidate = u.Substring(32, 8);

            byte[] b_pw = System.Text.Encoding.UTF8.GetBytes(pUserPassword);

            byte[] bInput = new byte[b_pw.Length + 8]; // length of (additional password and salt) is not exceeding 127 bytes

            Buffer.BlockCopy(b_pw, 0, bInput, 0, b_pw.Length);

            byte[] bHash;
            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }
            // Calculate the hash via algorithm 2.B
            bHash = Algorithm2BHash(b_pw, bInput, null); // B(passwordBytes (input utf8), bInput)

            for (int i = 0; i < 32; i++)
            {
                if ((char)bHash[i] != u[i])
                    return false;
            }

            // User password is valid. set the key. (more or less a copy from above)
            sValidate = u.Substring(40, 8);

            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }
            // Calculate the hash via algorithm 2.B
            bHash = Algorithm2BHash(b_pw, bInput, null); // B(passwordBytes (input utf8), bInput)

            // decryption of the encryption key

            // decrypt UE using the hash as the key
            PDFString oUE = m_oManager.Encrypt[KEY_UE] as PDFString;
            if (oUE == null || oUE.Value.Length < 32)
                return false;
            var u_str = oUE.Value.Substring(0, 32);

            // decryption step (AES 256 w/o IV)
            var oAes = Aes.Create();

            oAes.Mode = CipherMode.CBC;
            oAes.Padding = PaddingMode.None;
            oAes.KeySize = 256;

            var ctor = oAes.CreateDecryptor(bHash, new byte[16]);

            byte[] decodedText = StrToByteArr(u_str);

            int iDataLength = decodedText.Length;

            int iPos = 0;
            int iIndex = 0;
            while (iIndex != iDataLength)
            {
                int iNumBytes = ctor.TransformBlock(decodedText, iPos, iDataLength - iPos, decodedText, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            m_bKey = decodedText;

            return true;
        }

        /// <summary>
        /// Calculates the OVal value handling both revision 2 and revision 3 encryption types.
        /// </summary>
        /// <param name="pUserPassword">The user password to be used in the calculation</param>
        /// <param name="pOwnerPassword">The owner password to be used in the calculation</param>
        /// <returns>The OVal value.</returns>
        private string ComputeOVal(string pUserPassword, string pOwnerPassword)
        {
            int iRev = Revision;

            if (pOwnerPassword == null || pOwnerPassword.Length == 0)
            {
                pOwnerPassword = pUserPassword;
            }
            if (pOwnerPassword.Length < 32)
            {
                pOwnerPassword += PAD_KEY;
            }
            pOwnerPassword = pOwnerPassword.Substring(0, 32);

            byte[] bOwning = BBMD5.ComputeHash(StrToByteArr(pOwnerPassword));
            int iLength = m_oManager.Length;
            int iBitSize = (iLength == 256) ? (iLength / 16) : (iLength / 8); // In bytes
            byte[] bKeyArr;
            if (iRev >= 3)
            {
                for (int i = 0; i < 50; ++i)
                {
                    bOwning = BBMD5.ComputeHash(bOwning, 0, iBitSize);
                }
            }

            bKeyArr = new byte[iBitSize];
            Array.Copy(bOwning, 0, bKeyArr, 0, iBitSize);

            if (pUserPassword.Length < 32)
            {
                pUserPassword += PAD_KEY;
            }
            pUserPassword = pUserPassword.Substring(0, 32);
            byte[] bCoUserPassword = StrToByteArr(pUserPassword);
            m_oManager.RC4.ComputeData(bCoUserPassword, bKeyArr);

            if (iRev >= 3)
            {
                // add code for RC4 definition in ISO 32000-1:2007
                byte[] bTemp = new byte[bKeyArr.Length];
                for (int i = 1; i <= 19; ++i)
                {
                    for (int j = 0; j < bKeyArr.Length; ++j)
                    {
                        bTemp[j] = (byte)((bKeyArr[j] ^ i) & 0xFF);
                    }
                    m_oManager.RC4.ComputeData(bCoUserPassword, bTemp);
                }
            }
            return ByteArrToStr(bCoUserPassword);
        }

        /// <summary>
        /// Calculates the UVal value.
        /// </summary>
        /// <param name="pUserPassword">The user password to be used in the calculation.</param>
        /// <returns>The UVal value.</returns>
        private string ComputeUVal(string pUserPassword)
        {
            string sUVal = "";
            SetKey(pUserPassword);

            pUserPassword = PAD_KEY;
            if (Revision < 3)
            {
                byte[] bData = StrToByteArr(pUserPassword);
                m_oManager.RC4.ComputeData(bData, m_bKey);
                sUVal = ByteArrToStr(bData);
            }
            else
            {
                StringBuilder oSBData = new StringBuilder(32);
                oSBData.Append(pUserPassword);

                string sID = (m_oManager.ID != null && m_oManager.ID.Length > 0) ?
                    ((PDFString)m_oManager.ID[0]).Value : String.Empty;
                oSBData.Append(sID);
                byte[] bData = BBMD5.ComputeHash(StrToByteArr(oSBData.ToString()));
                m_oManager.RC4.ComputeData(bData, m_bKey);

                // add code for RC4 definition in ISO 32000-1:2007
                byte[] bTemp = new byte[m_bKey.Length];
                for (int i = 1; i <= 19; ++i)
                {
                    for (int j = 0; j < m_bKey.Length; ++j)
                    {
                        bTemp[j] = (byte)((m_bKey[j] ^ i) & 0xFF);
                    }
                    m_oManager.RC4.ComputeData(bData, bTemp);
                }

                sUVal = ByteArrToStr(bData);
                sUVal += PAD_KEY.Substring(0, 32 - sUVal.Length);
            }

            return sUVal;
        }

        /// <summary>
        /// Computes whether the user password is valid.
        /// </summary>
        /// <param name="pUserPassword">The user password to be checked</param>
        /// <returns>Whether the user password is valid or not</returns>
        private bool CheckUserPassword(string pUserPassword)
        {
            int iRev = Revision;

            if (iRev == 5)
                return CheckUserPasswordV5(pUserPassword);
            if (iRev == 6)
                return CheckUserPasswordV6(pUserPassword);

            string sUVal = ComputeUVal(pUserPassword);
            bool bPasswordOK = false;
            string sUserPassword = UserPassword;
            if (iRev < 3)
            {
                bPasswordOK = sUVal == sUserPassword;
            }
            else
            {
                bPasswordOK = sUserPassword.Length >= 16 && sUVal.StartsWith(sUserPassword.Substring(0, 16), StringComparison.Ordinal);
            }

            return bPasswordOK;
        }

        /// <summary>
        /// Computes whether the owner password is valid.
        /// </summary>
        /// <param name="pOwnerPassword">The owner password to be checked</param>
        /// <returns>Whether the owner password is valid or not</returns>
        /// <remarks>
        /// See 7.6.3.3 Encryption Key Algorithm (page 76) in PDF 32000-1:2008 for algorithm
        /// </remarks>
        private bool CheckOwnerPassword(string pOwnerPassword)
        {
            int iRev = Revision;

            if (iRev == 5)
                return CheckOwnerPasswordV5(pOwnerPassword);
            if (iRev == 6)
                return CheckOwnerPasswordV6(pOwnerPassword);

            if (pOwnerPassword == null || pOwnerPassword.Length == 0)
            {
                if (m_sUserPassword != null)
                {
                    pOwnerPassword = m_sUserPassword;
                }
            }
            if (pOwnerPassword == null)
            {
                return false;
            }

            if (pOwnerPassword.Length < 32)
            {
                pOwnerPassword += PAD_KEY;
            }
            pOwnerPassword = pOwnerPassword.Substring(0, 32);

            // step (a)
            byte[] data = BBMD5.ComputeHash(StrToByteArr(pOwnerPassword));
            int iLength = m_oManager.Length;
            int iBitSize = (iLength == 256) ? (iLength / 16) : (iLength / 8); // In bytes

            if (iRev >= 3)
            {
                for (int i = 0; i < 50; ++i)
                {
                    data = BBMD5.ComputeHash(data, 0, iBitSize);
                }
            }

            // step (d)
            byte[] key = new byte[iBitSize];
            Array.Copy(data, 0, key, 0, iBitSize);

            // step (e)
            byte[] bUserPassword = null;

            // Copy of the "Computing the encryption dictionary's "U" (user password) value (Algorithm 3.4 & 3.5 of 3.3.4, page 26-28).
            byte[] tkey = new byte[key.Length];
            if (iRev >= 3)
            {
                // step (e) - optimization
                for (int i = 19; i >= 0; i--)
                {
                    for (int j = 0; j < key.Length; j++)
                    {
                        tkey[j] = (byte)((key[j] ^ (byte)((uint)i & 0xFF)) & 0xFF);
                    }
                    if (bUserPassword == null)
                    {
                        bUserPassword = StrToByteArr(OwnerPassword);
                    }
                    m_oManager.RC4.ComputeData(bUserPassword, tkey);
                }
            }
            else
            {
                // step (e)
                bUserPassword = StrToByteArr(OwnerPassword);
                m_oManager.RC4.ComputeData(bUserPassword, key);
            }

            string sUserPassword = ByteArrToStr(bUserPassword);
            m_bIsOwner = CheckUserPassword(sUserPassword);
            if (m_bIsOwner)
                m_sUserPassword = StripPadding(sUserPassword); //User pass was used to authenticate against owner password, thus we have now found the true user password
            return m_bIsOwner;
        }

        /// <summary>
        /// Removes the padding (PAD_KEY) from the password if found.
        /// The code originally assumed that the password was the first value
        /// immediately following the padding key. As this was not always
        /// the case a new function was implemented to find any occurance of
        /// the padding key.
        /// </summary>
        /// <param name="pPassword">Password with possible padding</param>
        /// <returns>Password string with any padding removed</returns>
        private string StripPadding(string pPassword)
        {
            //Modified to search the entire string for the padding key
            int iPos = -1;
            for (int i = 0; i < pPassword.Length; i++)
            {
                for (int j = 0; j < PAD_KEY.Length; j++)
                {
                    if (i + j < PAD_KEY.Length) //Prevents overrun
                    {
                        if (pPassword[i + j] == PAD_KEY[j])
                        {
                            if (iPos < 0)
                            {
                                iPos = i;
                            }
                        }
                        else
                        {
                            iPos = -1;
                            break;
                        }
                    }
                }
                if (iPos >= 0)
                {
                    return pPassword.Substring(0, iPos);
                }
            }
            return pPassword;
        }

        // PDF 1.7 Adobe version 8, Extension Level 3
        private bool CheckUserPasswordV5(string pUserPassword)
        {
            String u = this.UserPassword;
            if (u.Length < 48)
                return false;
            // Validate the user password 
            string sValidate = u.Substring(32, 8);

            byte[] b_pw = TrimByteArr(Encoding.UTF8.GetBytes(pUserPassword), 127);
            byte[] bInput = new byte[b_pw.Length + 8]; // length of (additional password and salt) is not exceeding 127 bytes

            Buffer.BlockCopy(b_pw, 0, bInput, 0, b_pw.Length);

            // AES encryption is described at Chapter 7.6.3.4 Encryption Key Algoritihms, Revision 6, of the PDF Refernce 1.7.
            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }

            SHA256Cng oSHA256 = new SHA256Cng();

            // calculate the SHA-256 hash of the password and the validation salt
            byte[] bHash = oSHA256.ComputeHash(bInput);
            for (int i = 0; i < 32; i++)
            {
                if ((char)bHash[i] != u[i])
                    return false;
            }

            // user password is valid. set the key. (more or less a copy from above)
            sValidate = u.Substring(40, 8);

            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }

            bHash = oSHA256.ComputeHash(bInput); // hash of the additional password and the key salt

            // decryption of the encryption key

            // decrypt UE using the hash as the key
            PDFString oUE = m_oManager.Encrypt[KEY_UE] as PDFString;
            if (oUE == null || oUE.Value.Length < 32)
                return false;
            var u_str = oUE.Value.Substring(0, 32);

            // decryption step (AES 256 w/o IV)
            var oAes = Aes.Create();

            oAes.Mode = CipherMode.CBC;
            oAes.Padding = PaddingMode.None;
            oAes.KeySize = 256;

            var ctor = oAes.CreateDecryptor(bHash, new byte[16]);

            byte[] decodedText = StrToByteArr(u_str);

            int iDataLength = decodedText.Length;

            int iPos = 0;
            int iIndex = 0;
            while (iIndex != iDataLength)
            {
                int iNumBytes = ctor.TransformBlock(decodedText, iPos, iDataLength - iPos, decodedText, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            m_bKey = decodedText;

            return true;
        }

        // PDF 1.7 Adobe version 8, Extension Level 3
        private bool CheckOwnerPasswordV5(string pOwnerPassword)
        {
            if (pOwnerPassword == null || pOwnerPassword.Length == 0)
            {
                if (m_sUserPassword != null)
                {
                    pOwnerPassword = m_sUserPassword;
                }
            }

            String o = this.OwnerPassword;
            if (o.Length < 48)
                return false;
            byte[] u = StrToByteArr(this.UserPassword);
            // Validate the owner password 
            string sValidate = o.Substring(32, 8);

            byte[] b_pw = TrimByteArr(Encoding.UTF8.GetBytes(pOwnerPassword), 127);
            byte[] bInput = new byte[b_pw.Length + 8 + u.Length]; //(owner pw) + (salt) + (/U value)

            Buffer.BlockCopy(b_pw, 0, bInput, 0, b_pw.Length);
            Buffer.BlockCopy(u, 0, bInput, b_pw.Length + 8, u.Length);

            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }

            SHA256Cng oSHA256 = new SHA256Cng();

            // calculate the SHA-256 hash of the password and the validation salt
            byte[] bHash = oSHA256.ComputeHash(bInput);
            for (int i = 0; i < 32; i++)
            {
                if ((char)bHash[i] != o[i])
                    return false;
            }

            // owner password is valid. set the key.
            sValidate = o.Substring(40, 8);
            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }
            bHash = oSHA256.ComputeHash(bInput);

            // decryption of the encryption key

            // decrypt OE using the hash as the key
            PDFString oOE = m_oManager.Encrypt[KEY_OE] as PDFString;
            if (oOE == null || oOE.Value.Length < 32)
                return false;
            var o_str = oOE.Value.Substring(0, 32);

            // decryption step (AES 256 w/o IV)
            var oAes = Aes.Create();

            oAes.Mode = CipherMode.CBC;
            oAes.Padding = PaddingMode.None;
            oAes.KeySize = 256;

            var ctor = oAes.CreateDecryptor(bHash, new byte[16]);

            byte[] decodedText = StrToByteArr(o_str);

            int iDataLength = decodedText.Length;

            int iPos = 0;
            int iIndex = 0;
            while (iIndex != iDataLength)
            {
                int iNumBytes = ctor.TransformBlock(decodedText, iPos, iDataLength - iPos, decodedText, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            m_bKey = decodedText;

            return true;
        }

        // PDF 1.7 Adobe version 8, Extension Level 3
        private bool CheckOwnerPasswordV6(string pOwnerPassword)
        {
            String o = this.OwnerPassword;
            if (o.Length < 48)
                return false;
            byte[] u = StrToByteArr(this.UserPassword);

            // Validate the owner password 
            string sValidate = o.Substring(32, 8);
            byte[] b_pw = TrimByteArr(Encoding.UTF8.GetBytes(pOwnerPassword), 127);

            // total password length is not exceeding 127 bytes
            byte[] bInput = new byte[b_pw.Length + 8 + u.Length]; //(owner pw) + (user password validation) + (/U value)

            Buffer.BlockCopy(b_pw, 0, bInput, 0, b_pw.Length);
            Buffer.BlockCopy(u, 0, bInput, b_pw.Length + 8, u.Length);

            byte[] bHash; // algorithm 2.B
            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }

            // hash of the additional password and the key salt
            bHash = Algorithm2BHash(b_pw, bInput, u); // B(passwordBytes (input utf8), bInput)

            for (int i = 0; i < 32; i++) // B(passwordBytes (input utf8), bInput) check
            {
                if ((char)bHash[i] != o[i])
                {
                    return false;
                }
            }

            // Owner password is valid. set the key. (more or less a copy from above)
            sValidate = o.Substring(40, 8);

            for (int i = 0; i < 8; i++)
            {
                bInput[b_pw.Length + i] = (byte)sValidate[i];
            }

            bHash = Algorithm2BHash(b_pw, bInput, u); // B(passwordBytes (input utf8), bInput)

            // decryption of the encryption key

            // decrypt OE using the hash as the key
            PDFString oOE = m_oManager.Encrypt[KEY_OE] as PDFString;
            if (oOE == null || oOE.Value.Length < 32)
                return false;
            var o_str = oOE.Value.Substring(0, 32);

            // decryption step (AES 256 w/o IV)
            var oAes = Aes.Create();

            oAes.Mode = CipherMode.CBC;
            oAes.Padding = PaddingMode.None;
            oAes.KeySize = 256;

            var ctor = oAes.CreateDecryptor(bHash, new byte[16]);

            byte[] decodedText = StrToByteArr(o_str);

            int iDataLength = decodedText.Length;
            int iPos = 0;
            int iIndex = 0;
            while (iIndex != iDataLength)
            {
                int iNumBytes = ctor.TransformBlock(decodedText, iPos, iDataLength - iPos, decodedText, iPos);
                iPos += iNumBytes;
                iIndex += iNumBytes;
            }

            m_bKey = decodedText;

            return true;
        }

        /// <summary>
        /// Sets the decryption key using the password
        /// </summary>
        /// <param name="pPassword"></param>
        public void SetKey(string pPassword)
        {
            StringBuilder oData = new StringBuilder(32);
            if (pPassword.Length < PAD_KEY.Length)
                pPassword += PAD_KEY;
            pPassword = pPassword.Substring(0, PAD_KEY.Length);

            oData.Append(pPassword);
            oData.Append(OwnerPassword); // !!! might not ever be 32 bytes

            unchecked
            {
                uint ui = (uint)Privileges;
                oData.Append((char)(ui & 0xFF));
                oData.Append((char)((ui >> 8) & 0xFF));
                oData.Append((char)((ui >> 16) & 0xFF));
                oData.Append((char)((ui >> 24) & 0xFF));
            }

            if (m_oManager.ID != null && m_oManager.ID.Length > 0 && m_oManager.ID[0] != null)
            {
                oData.Append(((PDFString)m_oManager.ID[0]).Value);
            }

            int rev = Revision;
            if (!EncryptMetadata && rev == 4)
            {
                oData.Append('\xFF');
                oData.Append('\xFF');
                oData.Append('\xFF');
                oData.Append('\xFF');
            }
            int iLength = m_oManager.Length;
            int iBitSize = (iLength == 256) ? (iLength / 16) : (iLength / 8); // In Bytes
            byte[] bHash = BBMD5.ComputeHash(StrToByteArr(oData.ToString()));
            if (rev >= 3)
            {
                for (int i = 0; i < 50; ++i)
                {
                    bHash = BBMD5.ComputeHash(bHash, 0, iBitSize);
                }
            }

            m_bKey = new Byte[iBitSize];
            Array.Copy(bHash, 0, m_bKey, 0, iBitSize);
        }

        /// <summary>
        /// Converts a string to a byte array.
        /// </summary>
        /// <param name="pStr">The string to convert.</param>
        /// <returns>The converted byte array.</returns>
        private byte[] StrToByteArr(string pStr)
        {
            int iLen = pStr.Length;
            byte[] bArr = new byte[iLen];
            for (int i = 0; i < iLen; ++i)
            {
                bArr[i] = (byte)pStr[i];
            }

            return bArr;
        }

        /// <summary>
        /// Converts a byte array to a string.
        /// </summary>
        /// <param name="pData">The byte array to convert.</param>
        /// <returns>The converted string.</returns>
        private string ByteArrToStr(byte[] pData)
        {
            StringBuilder oSBData = new StringBuilder(32);
            for (int i = 0; i < pData.Length; ++i)
            {
                oSBData.Append((char)pData[i]);
            }
            return oSBData.ToString();
        }

        /// <summary>
        /// Takes an array of bytes and removes portions of it depending on the max data length passed.
        /// </summary>
        /// <param name="pData">Byte array to trim.</param>
        /// <param name="pLength">The max length of the array. Any portion of the array exceeding this length is removed.</param>
        /// <returns>Returns a trimmed byte array not to exceed the specified max length.</returns>
        private byte[] TrimByteArr(byte[] pData, int pLength)
        {
            if (pData.Length <= pLength) return pData;

            byte[] newData = new byte[pLength];
            Buffer.BlockCopy(pData, 0, newData, 0, pLength);

            return newData;
        }
        #region PAD_KEY
        private const string HEX_PAD_KEY = "<28 BF 4E 5E 4E 75 8A 41 64 00 4E 56 FF FA 01 08 2E 2E 00 B6 D0 68 3E 80 2F 0C A9 FE 64 53 69 7A>";
        static readonly private string PAD_KEY;
        static SecurityHandlerStandard()
        {
            string _str = HEX_PAD_KEY;
            var _ind = 0;
            PAD_KEY = PDFString.ParseData(new PDFBlockStream(_str), ref _ind).Value;
        }
        #endregion //PAD_KEY
    }
}
