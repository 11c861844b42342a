/*
 * Reads or builds a PDF document's encryption dictionary, chooses a security handler from the
 * dictionary's filter name, and then encrypts or decrypts indirect objects in place.
 * TransformDecrypt and TransformEncrypt check an object's Decrypted flag and take a shared lock.
 * They then call Transform, which walks streams, dictionaries, arrays and strings recursively and
 * flips the flag afterwards. Each string or stream is handled in one of three ways, as the handler
 * chooses: RC4 (V2), AES with a key derived per object through MD5 (AESV2), or AES-256 with the
 * handler's key used directly (AESV3). The handler must exist before any transform, Privileges,
 * Activate or Close call; the options constructor, Initialize or Clone creates it.
 */
using Mirilix.Utilities.Cryptography;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Core.Utilities.Cryptography;

namespace DradeZa.Security
{
    public class DocSecurityManager
    {
        /// <summary>
        /// Keys shared within the assembly; KEY_FILTER names the handler in the encryption
        /// dictionary and is also read as a stream's Filter entry in TransformStream.
        /// </summary>
        internal const string KEY_FILTER = "Filter";
        internal const string KEY_SUBFILTER = "SubFilter";
        internal const string KEY_V_CODE = "V";
        internal const string KEY_LENGTH = "Length";
        /// <summary>
        /// Read from a stream's DecodeParms to get the crypt filter name that is passed to
        /// GetAlgorithmForStream.
        /// </summary>
        private const string KEY_NAME = "Name";

        /// <summary>
        /// Every named privilege bit plus the reserved bits; Initialize grants this set when the
        /// document has no encryption dictionary.
        /// </summary>
        public const PrivilegesFlags PrivilegesAll =
              PrivilegesFlags.Bit3
            | PrivilegesFlags.Bit4
            | PrivilegesFlags.Bit5
            | PrivilegesFlags.Bit6
            | PrivilegesFlags._Reserved7
            | PrivilegesFlags._Reserved8
            | PrivilegesFlags.Bit9
            | PrivilegesFlags.Bit10
            | PrivilegesFlags.Bit11
            | PrivilegesFlags.Bit12
            | PrivilegesFlags._Reserved13to32;

        /// <summary>
        /// Only the reserved bits; this is the same combination the reading constructor gives
        /// DocSecurityFlags before Initialize updates it.
        /// </summary>
        public const PrivilegesFlags PrivilegesNone =
              PrivilegesFlags._Reserved7
            | PrivilegesFlags._Reserved8
            | PrivilegesFlags._Reserved13to32;

        /// <summary>
        /// Null after the reading constructor until Initialize or Clone sets it; Privileges,
        /// Transform, Activate and Close dereference it.
        /// </summary>
        private ISecurityHandler m_oSecurityHandler;
        /// <summary>
        /// One RC4 provider reused for every V2 transform; Transform only runs inside
        /// _transformPdfObjectLock, so these uses are serialised.
        /// </summary>
        private RC4CryptoServiceProvider m_oRC4;
        private Document m_oDoc;
        /// <summary>
        /// The trailer's ID array, looked up once at construction and exposed through ID.
        /// </summary>
        private PDFArray m_oID;
        /// <summary>
        /// The encryption dictionary: taken from the trailer when reading, or newly created when
        /// setting up encryption; Initialize treats null as an unencrypted document.
        /// </summary>
        private PDFDictionary m_oEncrypt;
        private DocSecurityFlags m_oDocSecurityFlags;

        /// <summary>
        /// A single static generator that supplies the random AES initial vectors for encrypted
        /// strings.
        /// </summary>
        private static readonly RandomNumberGenerator RANDOM = RandomNumberGenerator.Create();

        /// <summary>
        /// Serialises every object transform so the check of an object's Decrypted flag and the
        /// transform that flips it happen as one step.
        /// </summary>
        private readonly object _transformPdfObjectLock = new object();

        /// <summary>
        /// Opens the manager for an existing document. It reads the ID and the encryption
        /// dictionary from the trailer and starts the flags with only the reserved bits. It creates
        /// no handler, so Initialize must follow before objects are transformed.
        /// </summary>
        public DocSecurityManager(Document pDoc)
        {
            m_oRC4 = new RC4CryptoServiceProvider();
            m_oDoc = pDoc;

            Trailer oTrailer = m_oDoc.Trailer;
            m_oID = m_oDoc.GetXRefItem(oTrailer.ID) as PDFArray;
            m_oEncrypt = oTrailer.Encryption;
            // When the encryption dictionary is an indirect object, its xref entry is barred from
            // compression so it is not packed into an object stream, which would itself be
            // encrypted and so unreadable before a key exists.
            PDFXRefPtr oPlace = m_oEncrypt.PDFXRefPtr;
            if (oPlace != null)
            {
                PDFXRef oXRef = m_oDoc.GetXRef(oPlace);
                if (oXRef != null)
                {
                    oXRef.AllowCompression = false;
                }
            }
            m_oDocSecurityFlags = new DocSecurityFlags(m_oDoc, PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32);
            // Remote documents also hand their remote source to the flags object, in both
            // constructors.
            if (pDoc.IsRemote)
            {
                m_oDocSecurityFlags.SetRemoteDocument(pDoc.RemoteDocument);
            }
        }

        /// <summary>
        /// Sets up encryption for a document being written. It creates an empty encryption
        /// dictionary, adds it as an indirect object that cannot be compressed, and points the
        /// trailer's encryption entry at it. Only then does it build the handler named by the
        /// options and call Create with those options.
        /// </summary>
        public DocSecurityManager(Document pDoc, ISecurityOptions pOptions)
        {
            m_oRC4 = new RC4CryptoServiceProvider();
            m_oDoc = pDoc;
            m_oEncrypt = new PDFDictionary();

            PDFXRef oXRef = m_oDoc.Add(m_oEncrypt);
            oXRef.AllowCompression = false;
            Trailer oTrailer = m_oDoc.Trailer;
            m_oID = m_oDoc.GetXRefItem(oTrailer.ID) as PDFArray;
            oTrailer.SetEncryption(oXRef.GetXRefPtr());
            m_oDocSecurityFlags = new DocSecurityFlags(m_oDoc, pOptions.Flags);
            // CreateSecurityHandler throws for an unknown filter. At that point the new dictionary
            // is already added to the document and linked from the trailer.
            m_oSecurityHandler = CreateSecurityHandler(this, pOptions.Filter);
            m_oSecurityHandler.Create(pOptions);
            if (pDoc.IsRemote)
            {
                m_oDocSecurityFlags.SetRemoteDocument(pDoc.RemoteDocument);
            }
        }

        /// <summary>
        /// Picks the handler: the name "Standard" gets the built-in handler, and any other
        /// non-empty name is looked up through Documents.GetExtendedSecurityHandlers. A null or
        /// empty name, or a lookup that returns null, is logged with the dictionary's Filter,
        /// Version and Length, and then PDFUnsupportedEncryptionException is thrown.
        /// </summary>
        private ISecurityHandler CreateSecurityHandler(DocSecurityManager pDocSecurityManager, string pFilter)
        {
            if (pFilter == "Standard")
            {
                return new SecurityHandlerStandard(pDocSecurityManager);
            }

            if (!string.IsNullOrEmpty(pFilter))
            {
                ISecurityHandler securityHandler = Documents.GetExtendedSecurityHandlers(pDocSecurityManager, pFilter);

                if (securityHandler != null)
                {
                    return securityHandler;
                }
            }

            PDFUtil.Report.Msg("Crypt\\Filter", pDocSecurityManager.Filter + " v: " + pDocSecurityManager.Version + " len: " + pDocSecurityManager.Length);

            string sErrMsg = Properties.Resources.ErrMsgFileIncompatible + " " + Properties.Resources.ErrMsgEncryptedWithAnUnsupportedFilter + " [" + pDocSecurityManager.Filter + "]";
            throw new PDFUnsupportedEncryptionException(pDocSecurityManager, sErrMsg);
        }

        /// <summary>
        /// Builds a manager over the cloned document with the reading constructor, so it picks up
        /// that document's trailer entries. Instead of calling Initialize, it installs clones of
        /// this manager's handler and flags, so this manager's handler must not be null.
        /// </summary>
        internal DocSecurityManager Clone(Document pCloneDoc)
        {
            DocSecurityManager oCloneDocSecurityManager = new DocSecurityManager(pCloneDoc);
            oCloneDocSecurityManager.m_oSecurityHandler = m_oSecurityHandler.Clone(oCloneDocSecurityManager);
            oCloneDocSecurityManager.m_oDocSecurityFlags = m_oDocSecurityFlags.Clone();
            return oCloneDocSecurityManager;
        }

        internal ISecurityHandler SecurityHandler { get { return m_oSecurityHandler; } }

        /// conceptor we have document security manager parent is document
        /// in sign plugin we want sign document security manager parent is pseudo document that belongs to signed document
        public Document Document { get { return m_oDoc; } }
        internal RC4CryptoServiceProvider RC4 { get { return m_oRC4; } }

        /// <summary>
        /// For an encrypted document, creates the handler from the dictionary's Filter. The handler
        /// then works out the privileges and whether metadata is encrypted, and both are passed on
        /// to the flags. With no dictionary, PrivilegesAll is granted and no handler is created, so
        /// Transform would fail on a null handler.
        /// </summary>
        internal void Initialize()
        {
            bool bMetadataEncryption;
            if (m_oEncrypt != null)
            {
                m_oSecurityHandler = CreateSecurityHandler(this, Filter);
                PrivilegesFlags oPriv = m_oSecurityHandler.Initialize(out bMetadataEncryption);
                m_oDocSecurityFlags.UpdateFlags(oPriv, true, bMetadataEncryption);
            }
            else
            {
                m_oDocSecurityFlags.UpdateFlags(PrivilegesAll, true, true);
            }
        }

        /// <summary>
        /// Returns null when the key is missing or its value is not a PDFString, for example a name
        /// or a number.
        /// </summary>
        public string GetString(string pKey)
        {
            PDFString oStr = m_oEncrypt[pKey] as PDFString;
            return oStr == null ? null : oStr.Value;
        }

        internal PDFDictionary Encrypt { get { return m_oEncrypt; } }
        internal PDFArray ID { get { return m_oID; } }

        /// <summary>
        /// The level comes only from V, not from any crypt filter entries: 4 gives AES128, 5 gives
        /// AES256, and every other value, including a missing V read as 0, gives RC4.
        /// </summary>
        public EncryptionLevelEnum EncryptionLevel
        {
            get 
            {
                switch (Version)
                {
                    case 4: return EncryptionLevelEnum.AES128;
                    case 5: return EncryptionLevelEnum.AES256;
                    default: return EncryptionLevelEnum.RC4;
                }
            }
        }

        /// 0 Undocumented. 
        /// 1 An algorithm that is undocumented 
        ///   This algorithm is used to decrypt the document. 
        /// 2 (Optional; PDF 1.4) An algorithm that may employ
        ///   encryption keys longer than 40 bits, 
        ///   which shall be documented in Standard Security Handler 3.2.4, "Extended Encryption" 
        /// 3 (Security handlers of revision 5 shall not use this value) 
        ///   Undocumented. 
        /// 4 (Optional; PDF 1.5 RC4) The security handler defines use of encryption and 
        ///   decryption in the document, using the rules specified by the CF, StmF and StrF 
        ///   entries using RC4 algorithm. The length of the encryption key shall 
        ///   be 40 bits up to 128 bits.
        /// 5 (Optional; PDF 1.7 AES256) The security handler defines use of encryption and 
        ///   decryption in the document, using the rules specified by the CF, StmF and StrF 
        ///   entries using AES algorithm with a key of 256 bits.
        public int Version
        {
            get 
            {
                // The literal "V" matches KEY_V_CODE. A missing or non-numeric entry yields 0.
                PDFNumber oInt = m_oEncrypt["V"] as PDFNumber;
                return oInt == null ? 0 : oInt.ValueInt;
            }
        }

        /// <summary>
        /// Null when the entry is absent or is not a name.
        /// </summary>
        public string Filter { get { return (m_oEncrypt[KEY_FILTER] as PDFName)?.Value; } }

        //Optional; PDF 1.6 (Security handlers of revision 5) 
        public string SubFilter 
        {
            get
            {
                PDFName oName = m_oEncrypt[KEY_SUBFILTER] as PDFName;
                return oName == null ? null : oName.Value;
            }
        }

        /// [V >= 1] 
        /// Read-only. 
        /// The length of the key, in bits. 
        /// The value shall be a multiple of 8,
        /// in the range 40 to 256. The default value shall be 40. 
        public int Length 
        {
            get 
            {
                // V of 1 forces 40 bits whatever Length says. Otherwise the entry is used, with 40
                // as the default. For example, V=2 with Length 128 gives 128, and V=2 with no
                // Length gives 40.
                if (Version == 1)
                    return 40;
                else
                { 
                    PDFNumber oInt = m_oEncrypt[KEY_LENGTH] as PDFNumber;
                    return oInt == null ? 40 : oInt.ValueInt;
                }
            }
        }

        public PrivilegesFlags Privileges
        {
            get
            {
                // Delegates to the handler, so reading it before Initialize on the reading path
                // throws a NullReferenceException.
                return m_oSecurityHandler.Privileges;
            }
        }

        /// document is not modified here
        internal void UpdatePrivileges(PrivilegesFlags pPrivileges, bool pUpdateFileFlags, bool pUnlocked)
        {
            // Passes straight to the flags object; the third argument is forwarded unchanged.
            m_oDocSecurityFlags.UpdateFlags(pPrivileges, pUpdateFileFlags, pUnlocked);
        }

        /// document is not modified here
        internal void UpdateFileFlags(PrivilegesFlags pPrivileges)
        {
            m_oDocSecurityFlags.UpdateFileFlags(pPrivileges);
        }

        /// this doesn always reflect the actual underlying permissions stored within the pdf
        public DocSecurityFlags DocSecurityFlags { get { return m_oDocSecurityFlags; } }

        /// <summary>
        /// Double-checked. An object already marked decrypted returns without taking the lock, and
        /// the flag is tested again inside the lock, so two threads cannot both decrypt the same
        /// object. A null pXRef passes the first test, because null is not equal to true, but fails
        /// the inner test, so nothing happens.
        /// </summary>
        internal void TransformDecrypt(PDFXRef pXRef, PDFObject pPdfObj)
        {
            if (pXRef?.Decrypted == true)
            {
                return;
            }

            lock(_transformPdfObjectLock)
            {
                if(pXRef?.Decrypted == false)
                {
                    Transform(pXRef, pPdfObj);
                }
            }
        }

        /// <summary>
        /// Mirror of TransformDecrypt: only objects currently marked Decrypted are encrypted, and a
        /// null pXRef passes the outer test but is stopped by the inner one.
        /// </summary>
        internal void TransformEncrypt(PDFXRef pXRef, PDFObject pPdfObj)
        {
            if (pXRef?.Decrypted == false)
            {
                return;
            }

            lock(_transformPdfObjectLock)
            {
                if(pXRef?.Decrypted == true)
                {
                    Transform(pXRef, pPdfObj);
                }
            }
        }

        /// <summary>
        /// Serves both directions; each algorithm method reads pXRef.Decrypted to choose between
        /// encrypting and decrypting. When the handler cannot transform, it returns before the flag
        /// is flipped, so the object keeps its state.
        /// </summary>
        private void Transform(PDFXRef pXRef, PDFObject pPdfObj)
        {
            if (!m_oSecurityHandler.CanTransform)
            {
                return;
            }

            // Streams are tested first: a PDFStream is passed to TransformDict, so it is also a
            // dictionary and would otherwise take the dictionary branch and skip its data. For a
            // stream, the data is handled first, then the strings in its dictionary.
            if (pPdfObj is PDFStream)
            {
                PDFStream oStream = pPdfObj as PDFStream;
                TransformStream(pXRef, oStream);
                TransformDict(pXRef, oStream);
            }
            else if (pPdfObj is PDFDictionary && m_oEncrypt != null && !pXRef.PDFXRefPtr.Equals(m_oEncrypt.PDFXRefPtr))
            {
                // Plain dictionaries are handled only when an encryption dictionary exists and
                // this object is not that dictionary, so the encryption dictionary's own strings
                // are never transformed.
                TransformDict(pXRef, pPdfObj as PDFDictionary);
            }
            else if (pPdfObj is PDFArray)
            {
                TransformArray(pXRef, pPdfObj as PDFArray);
            }
            else if (pPdfObj is PDFString)
            {
                TransformString(pXRef, pPdfObj as PDFString);
            }

            // The flag flips for any object that reaches here, including types that match no
            // branch, such as numbers. This makes the next call run in the opposite direction.
            pXRef.Decrypted = !pXRef.Decrypted;
        }

        /// <summary>
        /// Takes the stream's filter name and the Name in its decode parameters, and asks the
        /// handler for an algorithm and a key length. With an array of filters, only the first
        /// filter and the first DecodeParms dictionary are looked at. An algorithm value other than
        /// the three handled here leaves the data unchanged.
        /// </summary>
        private void TransformStream(PDFXRef pXRef, PDFStream pPDFStream)
        {
            if (pPDFStream != null)
            {
                string sFilter = null;
                string sDecodeParms = null;

                PDFObject oObjFilter = pPDFStream[KEY_FILTER];
                // A single Filter name pairs with a single DecodeParms dictionary; a Filter array
                // pairs with a DecodeParms array.
                if (oObjFilter is PDFName)
                {
                    sFilter = (oObjFilter as PDFName).Value;

                    PDFDictionary oDecodeParms = pPDFStream["DecodeParms"] as PDFDictionary;
                    if (oDecodeParms != null)
                    {
                        PDFName oName = (oDecodeParms[KEY_NAME] as PDFName);
                        if (oName != null)
                        {
                            sDecodeParms = (oName.Value);
                        }
                    }
                }
                else
                {
                    PDFArray oFilter = oObjFilter as PDFArray;

                    if (oFilter != null && oFilter.Length > 0)
                    {
                        PDFName oFilterName = oFilter[0] as PDFName;
                        if (oFilterName != null)
                        {
                            sFilter = oFilterName.Value;

                            PDFArray oDecodeParms = pPDFStream["DecodeParms"] as PDFArray;
                            if(oDecodeParms != null && oDecodeParms.Length > 0)
                            {
                                PDFDictionary oFirstParam = oDecodeParms[0] as PDFDictionary;// when more than 1.
                                if (oFirstParam != null)
                                {
                                    PDFName oName = (oFirstParam[KEY_NAME] as PDFName);
                                    if (oName != null)
                                    {
                                        sDecodeParms = (oName.Value);
                                    }
                                }
                            }
                        }
                    }
                }

                // indeed we shouldn't have ended up at this step if key length were nil
                int? iObjKeyLength;

                // For AESV2 and AESV3, the key length returned by the handler is unwrapped with
                // Value, which throws InvalidOperationException if the handler returned null.
                switch (m_oSecurityHandler.GetAlgorithmForStream(sFilter, sDecodeParms, out iObjKeyLength))
                {
                    case EncryptionAlgorithmEnum.V2:
                        TransformStreamV2(pXRef, pPDFStream);
                        break;
                    case EncryptionAlgorithmEnum.AESV2:
                        TransformStreamAESV2(pXRef, pPDFStream, iObjKeyLength.Value); //Length in byte
                        break;
                    case EncryptionAlgorithmEnum.AESV3:
                        TransformStreamAESV3(pXRef, pPDFStream, iObjKeyLength.Value); //Length in byte
                        break;
                }
            }
        }

        /// <summary>
        /// The RC4 key for each object is the handler key, then the low three bytes of the object
        /// number and the low two bytes of the generation, least significant first, hashed with MD5
        /// and cut to min(n+5, 16) bytes. For example, a 5-byte key gives 10 input bytes and a
        /// 10-byte RC4 key, while a 16-byte key gives 21 bytes and a 16-byte key. RC4 is symmetric,
        /// so there is no direction branch.
        /// </summary>
        private void TransformStreamV2(PDFXRef pXRef, PDFStream pPDFStream)
        {
            if (pPDFStream != null)
            {
                int iKeySize = m_oSecurityHandler.Key.Length;
                byte[] oTmp = new byte[iKeySize + 5];
                m_oSecurityHandler.Key.CopyTo(oTmp, 0);
                oTmp[iKeySize] = (byte)((int)pXRef.Index & 0xFF);
                oTmp[iKeySize + 1] = (byte)((int)pXRef.Index >> 8 & 0xFF);
                oTmp[iKeySize + 2] = (byte)((int)pXRef.Index >> 16 & 0xFF);
                oTmp[iKeySize + 3] = (byte)((int)pXRef.Generation & 0xFF);
                oTmp[iKeySize + 4] = (byte)((int)pXRef.Generation >> 8 & 0xFF);
                byte[] oHash = BBMD5.ComputeHash(oTmp);
                int i = iKeySize + 5 > 16 ? 16 : iKeySize + 5;
                byte[] oHashRC4 = new byte[i];
                Array.Copy(oHash, 0, oHashRC4, 0, i);

                m_oRC4.ComputeData(pPDFStream.DataBlock, oHashRC4);
            }
        }

        /// <summary>
        /// Derives the key like V2 but appends four more bytes before hashing. The cut still uses
        /// n+5, not n+9, so a 16-byte handler key gives 25 hashed bytes and a 16-byte AES key.
        /// </summary>
        private void TransformStreamAESV2(PDFXRef pXRef, PDFStream pPDFStream, int pKeyLength)
        {
            if (pPDFStream != null)
            {
                int iKeySize = m_oSecurityHandler.Key.Length;
                byte[] oTmp = new byte[iKeySize + 5 + 4];
                m_oSecurityHandler.Key.CopyTo(oTmp, 0);
                oTmp[iKeySize] = (byte)((int)pXRef.Index & 0xFF);
                oTmp[iKeySize + 1] = (byte)((int)pXRef.Index >> 8 & 0xFF);
                oTmp[iKeySize + 2] = (byte)((int)pXRef.Index >> 16 & 0xFF);
                oTmp[iKeySize + 3] = (byte)((int)pXRef.Generation & 0xFF);
                oTmp[iKeySize + 4] = (byte)((int)pXRef.Generation >> 8 & 0xFF);
                oTmp[iKeySize + 5] = 115; // 's'
                oTmp[iKeySize + 6] = 65;  // 'A'
                oTmp[iKeySize + 7] = 108; // 'l'
                oTmp[iKeySize + 8] = 84;  // 'T'

                byte[] oHash = BBMD5.ComputeHash(oTmp);
                int i = iKeySize + 5 > 16 ? 16 : iKeySize + 5;
                byte[] oHashAES = new byte[i];
                Array.Copy(oHash, 0, oHashAES, 0, i);

                Aes oAES = Aes.Create();
                //Specifies the key size to use -> 128 bits
                //No need when decrypt string as string can be null
                if (pKeyLength > 0)
                {
                    // Lengths up to 16 are taken as bytes and turned into bits, and larger values
                    // are taken as bits: 16 becomes 128, and 128 stays 128. Zero or a negative
                    // value leaves the Aes default.
                    oAES.KeySize = pKeyLength <= 16 ? pKeyLength * 8 : pKeyLength;
                }  

                // Both directions act on the trimmed data block.
                pPDFStream.TrimToLength(m_oDoc, false);

                // Decrypted true means the data is plaintext now and is encrypted with an initial
                // vector supplied by the data block. Otherwise, the first 16 bytes of the stored
                // data are the initial vector.
                if (pXRef.Decrypted)
                {
                    byte[] oInitialVector = pPDFStream.DataBlock.GetAESInitialVector();
                    ICryptoTransform oEncryptor = oAES.CreateEncryptor(oHashAES, oInitialVector);

                    pPDFStream.DataBlock.DocSecurityHandlerAESEncrypt(oEncryptor, oInitialVector);
                }
                else
                {
                    //Read first 16 bytes as initial vector value
                    byte[] oInitialVector = pPDFStream.DataBlock.SubBlock(0, 16).ToByteArray();
                    ICryptoTransform oEncryptor = oAES.CreateDecryptor(oHashAES, oInitialVector);

                    pPDFStream.DataBlock.DocSecurityHandlerAESDecrypt(oEncryptor);
                }

                // The Length entry is rewritten because encryption adds the 16-byte vector and
                // block padding, and decryption removes them.
                pPDFStream[KEY_LENGTH] = new PDFNumberInt((int)pPDFStream.DataBlock.Length);
            }
        }

        /// <summary>
        /// Uses the handler's key directly, with no per-object derivation and no MD5, in CBC mode.
        /// The direction logic and the Length update are the same as in AESV2.
        /// </summary>
        private void TransformStreamAESV3(PDFXRef pXRef, PDFStream pPDFStream, int pKeyLength) //Length in byte
        {
            if (pPDFStream != null)
            {
                Aes oAES = Aes.Create();
                oAES.Mode = CipherMode.CBC; //Specifies CBC
                // 256 bits matches the 32-byte key the handler is expected to supply.
                oAES.KeySize = 256;         //Specifies the key size to use -> 32 bytes

                pPDFStream.TrimToLength(m_oDoc, false);

                if (pXRef.Decrypted) //encrypt
                {
                    byte[] oInitialVector = pPDFStream.DataBlock.GetAESInitialVector();
                    ICryptoTransform oEncryptor = oAES.CreateEncryptor(m_oSecurityHandler.Key, oInitialVector);

                    pPDFStream.DataBlock.DocSecurityHandlerAESEncrypt(oEncryptor, oInitialVector);
                }
                else //decrypt
                {
                    byte[] oInitialVector = pPDFStream.DataBlock.SubBlock(0, 16).ToByteArray();

                    ICryptoTransform oDecryptor = oAES.CreateDecryptor(m_oSecurityHandler.Key, oInitialVector);
                    pPDFStream.DataBlock.DocSecurityHandlerAESDecrypt(oDecryptor);
                }

                pPDFStream[KEY_LENGTH] = new PDFNumberInt((int)pPDFStream.DataBlock.Length);
            }
        }

        /// <summary>
        /// Recurses through nested dictionaries, arrays and strings, using the owning object's
        /// pXRef throughout, so every nested string gets that object's number and generation in its
        /// key. Other values, such as names, numbers and references, are left untouched. The key
        /// list is copied before the loop.
        /// </summary>
        private void TransformDict(PDFXRef pXRef, PDFDictionary pPDFDict)
        {
            if (pPDFDict != null)
            {
                PDFName oType = pPDFDict["Type"] as PDFName;
                // A dictionary counts as a signature only when its Type is the name Sig; only then
                // is its Contents entry skipped.
                bool bIsSig = oType != null && oType.Value == "Sig";

                System.Collections.Generic.List<string> lstKeys = new System.Collections.Generic.List<string>(pPDFDict.GetKeys());
                foreach (string sKey in lstKeys)
                {
                    // DO NOT TRANSFORM SIGNATURE KEY
                    // Signature contents must NOT be modified
                    if (bIsSig && sKey == "Contents")
                        continue;

                    PDFObject oObj = pPDFDict[sKey];
                    if (oObj is PDFDictionary)
                    {
                        TransformDict(pXRef, oObj as PDFDictionary);
                    }
                    else if (oObj is PDFArray)
                    {
                        TransformArray(pXRef, oObj as PDFArray);
                    }
                    else if (oObj is PDFString)
                    {
                        TransformString(pXRef, oObj as PDFString);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same element-type dispatch as TransformDict to each array element, in index
        /// order.
        /// </summary>
        private void TransformArray(PDFXRef pXRef, PDFArray pPDFArray)
        {
            if (pPDFArray != null)
            {
                for (int i = 0, j = pPDFArray.Length; i < j; i++)
                {
                    PDFObject oObj = pPDFArray[i];
                    if (oObj is PDFDictionary)
                    {
                        TransformDict(pXRef, oObj as PDFDictionary);
                    }
                    else if (oObj is PDFArray)
                    {
                        TransformArray(pXRef, oObj as PDFArray);
                    }
                    else if (oObj is PDFString)
                    {
                        TransformString(pXRef, oObj as PDFString);
                    }
                }
            }
        }

        /// <summary>
        /// Strings use the handler's default algorithm, not the stream-specific choice, and receive
        /// the same key length handling as streams.
        /// </summary>
        private void TransformString(PDFXRef pXRef, PDFString pPDFString)
        {
            if (pPDFString != null)
            {
                int? iObjKeyLength;

                switch(m_oSecurityHandler.GetAlgorithmDefault(out iObjKeyLength))
                {
                    case EncryptionAlgorithmEnum.V2:
                        TransformStringV2(pXRef, pPDFString);
                        break;
                    case EncryptionAlgorithmEnum.AESV2:
                        TransformStringAESV2(pXRef, pPDFString, iObjKeyLength.Value); //Length in byte
                        break;
                     case EncryptionAlgorithmEnum.AESV3:
                        TransformStringAESV3(pXRef, pPDFString, iObjKeyLength.Value); //Length in byte
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same per-object RC4 key as TransformStreamV2. The string is turned into bytes,
        /// transformed, and turned back into a string value.
        /// </summary>
        private void TransformStringV2(PDFXRef pXRef, PDFString pPDFString)
        {
            if (pPDFString != null)
            {
                int iKeySize = m_oSecurityHandler.Key.Length;
                byte[] oTmp = new byte[iKeySize + 5];
                m_oSecurityHandler.Key.CopyTo(oTmp, 0);
                oTmp[iKeySize] = (byte)((int)pXRef.Index & 0xFF);
                oTmp[iKeySize + 1] = (byte)((int)pXRef.Index >> 8 & 0xFF);
                oTmp[iKeySize + 2] = (byte)((int)pXRef.Index >> 16 & 0xFF);
                oTmp[iKeySize + 3] = (byte)((int)pXRef.Generation & 0xFF);
                oTmp[iKeySize + 4] = (byte)((int)pXRef.Generation >> 8 & 0xFF);
                byte[] oHash = BBMD5.ComputeHash(oTmp);
                int i = iKeySize + 5 > 16 ? 16 : iKeySize + 5;
                byte[] oHashRC4 = new byte[i];
                Array.Copy(oHash, 0, oHashRC4, 0, i);
                byte[] oArr = PDFUtil.StrToByte(pPDFString.Value);

                m_oRC4.ComputeData(oArr, oHashRC4);
                pPDFString.Value = PDFUtil.ByteToStr(oArr);
            }
        }

        /// <summary>
        /// Uses the same key derivation as TransformStreamAESV2. Any exception is caught and
        /// reported, and because the string's Value is assigned only as the last step of each
        /// branch, a failure leaves the string unchanged.
        /// </summary>
        private void TransformStringAESV2(PDFXRef pXRef, PDFString pPDFString, int pKeyLength)
        {
            try
            {
                if (pPDFString != null)
                {
                    int iKeySize = m_oSecurityHandler.Key.Length;
                    byte[] oTmp = new byte[iKeySize + 5 + 4];
                    m_oSecurityHandler.Key.CopyTo(oTmp, 0);
                    oTmp[iKeySize] = (byte)((int)pXRef.Index & 0xFF);
                    oTmp[iKeySize + 1] = (byte)((int)pXRef.Index >> 8 & 0xFF);
                    oTmp[iKeySize + 2] = (byte)((int)pXRef.Index >> 16 & 0xFF);
                    oTmp[iKeySize + 3] = (byte)((int)pXRef.Generation & 0xFF);
                    oTmp[iKeySize + 4] = (byte)((int)pXRef.Generation >> 8 & 0xFF);
                    oTmp[iKeySize + 5] = 115; // 's'
                    oTmp[iKeySize + 6] = 65;  // 'A'
                    oTmp[iKeySize + 7] = 108; // 'l'
                    oTmp[iKeySize + 8] = 84;  // 'T'

                    byte[] oHash = Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(oTmp);
                    int i = iKeySize + 5 > 16 ? 16 : iKeySize + 5;
                    byte[] oHashAES = new byte[i];
                    Array.Copy(oHash, 0, oHashAES, 0, i);

                    Aes oAES = Aes.Create();

                    //Specifies the key size to use -> 128 bits
                    //No need when decrypt string as string can be null
                    if (pKeyLength > 0)
                    {
                        oAES.KeySize = pKeyLength <= 16 ? pKeyLength * 8 : pKeyLength;
                    }

                    if (pXRef.Decrypted)
                    {
                        // Each encrypted string gets a fresh random vector, which is written as
                        // the first 16 characters of the result.
                        byte[] oInitialVector = GenerateRandomInitialVector();
                        ICryptoTransform oEncryptor = oAES.CreateEncryptor(oHashAES, oInitialVector);

                        string sOriginalStr = pPDFString.Value;
                        int iLen = sOriginalStr.Length;
                        byte[] aData = PDFUtil.StrToByte(sOriginalStr);

                        // The default PKCS7 padding adds 1 to 16 bytes, so the ciphertext is the
                        // next multiple of 16 above the length. For example, 5 characters give 16
                        // bytes and a 32-character result, and 16 characters give 32 bytes and a
                        // 48-character result. The length counts characters, so one byte per
                        // character is assumed.
                        int iMaxLen = (iLen / 16 + 1) * 16;
                        MemoryStream oOutputStream = new MemoryStream(iMaxLen);
                        
                        using (CryptoStream oCStream = new CryptoStream(oOutputStream, oEncryptor, CryptoStreamMode.Write))
                        {
                            oCStream.Write(aData, 0, iLen);
                            oCStream.FlushFinalBlock();

                            oOutputStream.Position = 0;
                            byte[] oBuffer = oOutputStream.ToArray();

                            StringBuilder sbStr = new StringBuilder();
                            for (int i1 = 0; i1 < 16; i1++)
                            {
                                sbStr.Append((char)oInitialVector[i1]);
                            }
                            for (int i1 = 0; i1 < iMaxLen; i1++)
                            {
                                sbStr.Append((char)oBuffer[i1]);
                            }
                            pPDFString.Value = sbStr.ToString();
                        }
                    }
                    else  //decrypt
                    {
                        string sOriginalStr = pPDFString.Value;
                        int iLen = sOriginalStr.Length;
                        // Stored AES strings are a 16-character vector followed by whole 16-byte
                        // blocks. Any other length returns without changing the value.
                        if (iLen % 16 != 0)
                        {
                            //string value passed in must be multipler of 16
                            return;
                        }

                        // Each character becomes one byte by keeping its low 8 bits, which matches
                        // how the encrypt branch built the string from bytes.
                        byte[] initVector = new byte[16];
                        for (int k = 0; k < 16; k++)
                        {
                            initVector[k] = (byte)sOriginalStr[k];
                        }

                        ICryptoTransform oDecryptor = oAES.CreateDecryptor(oHashAES, initVector);

                        int iContentLen = iLen - 16;
                        MemoryStream oInputBytes = new MemoryStream(iContentLen);
                        for (int i1 = 16; i1 < sOriginalStr.Length; i1++)
                        {
                            oInputBytes.WriteByte((byte)sOriginalStr[i1]);
                        }
                        oInputBytes.Position = 0;

                        CryptoStream oCStream = new CryptoStream(oInputBytes, oDecryptor, CryptoStreamMode.Read);
                        byte[] aOutData = new byte[iContentLen];

                        int iStartIdx = 0, iLength = -1;
                        // Read is called until it returns 0, so iStartIdx ends as the plaintext
                        // length after padding is removed. For example, a 48-character input holds
                        // 32 ciphertext bytes, and a 20-byte plaintext ends with iStartIdx at 20.
                        while (iLength != 0)
                        {
                            iLength = oCStream.Read(aOutData, iStartIdx, iContentLen - iStartIdx);
                            iStartIdx += iLength;
                        }
                        string sRetVal = PDFUtil.ByteToStr(aOutData);
                        // The buffer is sized to the ciphertext, which is longer than the unpadded
                        // plaintext, so only the bytes read are kept.
                        pPDFString.Value = sRetVal.Substring(0, iStartIdx);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Works like TransformStringAESV2 but uses the handler's 32-byte key directly and has no
        /// catch. Exceptions therefore reach the caller of TransformDecrypt or TransformEncrypt,
        /// and the lock statement releases the lock as they pass.
        /// </summary>
        private void TransformStringAESV3(PDFXRef pXRef, PDFString pPDFString, int pKeyLength) //Length in byte
        {
            if (pPDFString != null)
            {
                Aes oAES = Aes.Create();
                oAES.Mode = CipherMode.CBC; //Specifies CBC
                oAES.KeySize = 256;         //Specifies the key size to use -> 32 bytes

                if (pXRef.Decrypted) //encrypt
                {
                    byte[] oInitialVector = GenerateRandomInitialVector();
                    ICryptoTransform oEncryptor = oAES.CreateEncryptor(m_oSecurityHandler.Key, oInitialVector);

                    string sOriginalStr = pPDFString.Value;
                    int iLen = sOriginalStr.Length;
                    byte[] aData = PDFUtil.StrToByte(sOriginalStr);

                    // Same sizing as in AESV2: the output is the 16-character vector followed by
                    // the padded ciphertext, so 5 characters give a 32-character result.
                    int iMaxLen = (iLen / 16 + 1) * 16;
                    MemoryStream oOutputStream = new MemoryStream(iMaxLen);

                    using (CryptoStream oCStream = new CryptoStream(oOutputStream, oEncryptor, CryptoStreamMode.Write))
                    {
                        oCStream.Write(aData, 0, iLen);
                        oCStream.FlushFinalBlock();

                        oOutputStream.Position = 0;
                        byte[] oBuffer = oOutputStream.ToArray();

                        StringBuilder sbStr = new StringBuilder();
                        for (int i1 = 0; i1 < 16; i1++)
                        {
                            sbStr.Append((char)oInitialVector[i1]);
                        }
                        for (int i1 = 0; i1 < iMaxLen; i1++)
                        {
                            sbStr.Append((char)oBuffer[i1]);
                        }
                        pPDFString.Value = sbStr.ToString();
                    }
                }
                else //decrypt
                {
                    string sOriginalStr = pPDFString.Value;
                    int iLen = sOriginalStr.Length;
                    // Also rejects strings shorter than 16, so an empty string returns unchanged
                    // instead of failing where the vector is read.
                    if (iLen % 16 != 0 || iLen < 16)
                    {
                        // string value passed in must be multipler of 16
                        return;
                    }

                    byte[] initVector = new byte[16];
                    for (int k = 0; k < 16; k++)
                    {
                        initVector[k] = (byte)sOriginalStr[k];
                    }

                    ICryptoTransform oDecryptor = oAES.CreateDecryptor(m_oSecurityHandler.Key, initVector);

                    int iContentLen = iLen - 16; 
                    MemoryStream oInputBytes = new MemoryStream(iContentLen);
                    for (int i1 = 16; i1 < sOriginalStr.Length; i1++)
                    {
                        oInputBytes.WriteByte((byte)sOriginalStr[i1]);
                    }
                    oInputBytes.Position = 0;

                    CryptoStream oCStream = new CryptoStream(oInputBytes, oDecryptor, CryptoStreamMode.Read);
                    byte[] aOutData = new byte[iContentLen];

                    int iStartIdx = 0; 
                    int iLength = -1;
                    while (iLength != 0)
                    {
                        // Reads until the stream returns 0 bytes, so iStartIdx holds the unpadded
                        // plaintext length.
                        iLength = oCStream.Read(aOutData, iStartIdx, iContentLen - iStartIdx);
                        iStartIdx += iLength;
                    }
                    string sRetVal = PDFUtil.ByteToStr(aOutData);
                    // Zero bytes left over past the plaintext in the ciphertext-sized buffer are
                    // dropped: only the bytes read are kept.
                    pPDFString.Value = sRetVal.Substring(0, iStartIdx);
                }
            }
        }

        /// <summary>
        /// 16 bytes is the AES block size and so the length of a CBC initial vector; the bytes come
        /// from the shared cryptographic generator.
        /// </summary>
        internal static byte[] GenerateRandomInitialVector()
        {
            byte[] initVector = new byte[16];

            RANDOM.GetBytes(initVector);

            return initVector;
        }

        // Called on after Undo/Redo
        internal void UndoRedoUpdate()
        {
            // Fetches the encryption dictionary again through its xref pointer, so later reads go
            // to the object the document holds after undo or redo. m_oEncrypt must not be null
            // here.
            m_oEncrypt = m_oDoc.GetXRefItem(m_oEncrypt.PDFXRefPtr) as PDFDictionary;
        }

        /// <summary>
        /// Delegates to the handler, which must already exist.
        /// </summary>
        internal void Activate()
        {
            m_oSecurityHandler.Activate();
        }

        /// <summary>
        /// Delegates to the handler; like Activate, it needs a handler set by the options
        /// constructor, Initialize or Clone.
        /// </summary>
        internal void Close()
        {
            m_oSecurityHandler.Close();
        }
    }
}
