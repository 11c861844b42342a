using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using Mirilix.Utilities.Cryptography;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa
{
  /// <summary>
  /// A Handler class that maintains info and functions relevant to opening or securing a Mirilix Document.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The owner of a document can set and unset privileges of a document. Anyone else setting privileges at time of 
  /// document authentication will cause the privileges to be weakened.
  /// </para>
  /// <para>
  /// The document will take whatever flags it sees as the lowest privilege when editing takes place.
  /// Example.  An owner puts a document with owner: "two" and user:"one" and flags = {Bit4, Bit10}.
  /// You then enter the owner password and then later unset the password or have a weaker privilege password used.
  /// The privileges you have set would then be ignored because the weaker privilege password was used.
  /// </para>
  /// <para>
  /// The Access status is shown in two properties.  UserPasswordSet and OwnerPasswordSet return booleans.  
  /// If true, a password is set for the corresponding level.
  /// </para>
  /// </remarks>
  internal class DocSecurityHandler
  {
    #region Constants
    /// <summary>
    /// Privilege Flags that allows all operations on a Mirilix file.
    /// </summary>
    public const PrivilegesFlags PrivilegesAll = PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 |
        PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 |
        PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
    /// <summary>
    /// Privelege Flags that do not allow any security modifications.
    /// </summary>
    public const PrivilegesFlags PrivilegesNone = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32;
    /// <summary>
    /// Message text of the exception LoadEncryption throws when the FileOpen handler cannot be
    /// built or reports failure. Because it is a public constant, code that catches the exception
    /// can compare its message against this value.
    /// </summary>
    public const string KEY_FILE_OPEN_FAILURE = "FileOpen.Failure";
    #endregion //Constants

    #region Static
    /// <summary>
    /// Filled once by the static constructor. Passwords shorter than 32 characters get it appended
    /// before being cut to 32. It also completes the revision 3+ U value, and FindRealUserPassword
    /// searches for it to find where a recovered user password ends.
    /// </summary>
    private static string s_strPadding;
    #endregion

    #region Fields

    //These fields are not changed based on the user passwords
    private FileOpen m_oFileHandler;
    private DradeZa.Document m_oDoc;
    /// <summary>
    /// The trailer's ID array, or null when the trailer's ID is not an array. Its first element is
    /// mixed into SetKey and into the revision 3+ U computation.
    /// </summary>
    private PDFArray m_aID;

    //These fields are changed by the user password
    private PDFDictionary m_oEncrypt;
    /// <summary>
    /// A single RC4 engine shared by every RC4 step. Each use calls SetKey on it first, so a key
    /// left by one method never carries over to the next.
    /// </summary>
    private RC4CryptoServiceProvider m_oCrypto;

    //Fields directly linked to the File's EncryptionFlags
    private bool m_bPromptPassword;
    /// <summary>
    /// Set by OwnerPasswordCheck for revisions below 5 to whether the decrypted O value verifies as
    /// a user password. SetPrivileges resets it.
    /// </summary>
    private bool m_bIsOwner;
    /// <summary>
    /// True when owner access needs no password. OwnerPasswordSet returns its negation.
    /// </summary>
    private bool m_bOwnerAuthd;
    /// <summary>
    /// True when the empty string opens the document. UserPasswordSet returns its negation, and
    /// LoadEncryption turns on the password prompt when it is false.
    /// </summary>
    private bool m_bUserAuthd;

    /// <summary>
    /// The owner and user passwords last entered or set. OwnerPasswordCheck overwrites m_strUser
    /// with the user password it recovers from O, and the revision 5 owner check falls back to
    /// m_strUser when given an empty password.
    /// </summary>
    internal string m_strOwner;
    internal string m_strUser;
    /// <summary>
    /// Effective privileges after authentication, separate from the raw P or Perms value that the
    /// Privileges property reads.
    /// </summary>
    private DocSecurityFlags m_oFlags;

    //Crypt Filters
    Dictionary<string, DocSecurityCryptFilter> m_dctCryptFilters;
    /// <summary>
    /// The CryptFilter used for crypting streams
    /// </summary>
    private string m_strCryptStrm;
    /// <summary>
    /// The CryptFilter used for crypting strings
    /// </summary>
    private string m_strCryptStr;
    /// <summary>
    /// The CryptFilter used for crypting embedded file streams
    /// </summary>
    private string m_strCryptEFS;

    /// <summary>
    /// The file encryption key. For revisions below 5, SetKey derives it with a length of Length/8
    /// bytes, for example 16 bytes for 128 bits. For revisions 5 and 6 it is the 32 bytes decrypted
    /// from UE or OE. Under FileOpen it comes from that handler. CloneForDocument clones it, so it
    /// must be set by then.
    /// </summary>
    private byte[] m_abyKey;

    #endregion //Fields

    #region Constructors

    /// <summary>
    /// Parses the padding once for all instances, before any password is padded.
    /// </summary>
    static DocSecurityHandler()
    {
      // The literal uses PDF hex-string syntax so that PDFString.ParseData can read it with the
      // document's normal parser.
      string strPad = "<28 BF 4E 5E 4E 75 8A 41 64 00 4E 56 FF FA 01 08 2E 2E 00 B6 D0 68 3E 80 2F 0C A9 FE 64 53 69 7A>";
      // Parse offset passed by ref. Parsing starts at the first character of the literal.
      int n = 0;
      PDFString pdfStr = PDFString.ParseData(new PDFBlock(strPad), ref n);
      s_strPadding = pdfStr.Value;
    }

    /// <summary>
    /// Opens the security handler of a loaded document. It reads the ID and the Encrypt dictionary
    /// through the trailer, starts the flags at the reserved bits only, and leaves the access
    /// decision to LoadEncryption.
    /// </summary>
    public DocSecurityHandler(DradeZa.Document pDoc)
    {
      m_oCrypto = new RC4CryptoServiceProvider();
      m_oDoc = pDoc;
      
      Trailer pTrailer = m_oDoc.ITrailer;
      // The "as" cast leaves m_aID null when the ID entry is absent or not an array, and the key
      // derivation then skips it.
      m_aID = m_oDoc.Block(pTrailer.ID) as PDFArray;
      PDFXRef xref = m_oDoc.GetXRef(pTrailer.Encryption);
      xref.AllowCompression = false;
      m_oEncrypt = m_oDoc.Block(xref) as PDFDictionary;

      // The starting flags equal PrivilegesNone. LoadEncryption replaces them once it knows which
      // passwords, if any, are needed.
      m_oFlags = new DocSecurityFlags(m_oDoc, PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32);
      if (pDoc.IsRemote)
        m_oFlags.SetRemote(pDoc.RemoteDocument);
      m_bIsOwner = false;
      m_dctCryptFilters = new Dictionary<string, DocSecurityCryptFilter>();
      
      // Stays null unless LoadEncryption finds the alternative filter with an INFO string.
      m_oFileHandler = null;

      // Must run last, because it reads m_oEncrypt, m_oFlags and m_dctCryptFilters, which are all
      // set above.
      LoadEncryption();
    }

    /// <summary>
    /// Secures a document. It creates a fresh Encrypt dictionary, registers it as a block, points
    /// the trailer at it and writes the V, Length, R and crypt-filter entries for the chosen level.
    /// It then writes the password-derived entries and reloads everything as though the file had
    /// just been opened.
    /// </summary>
    public DocSecurityHandler(DradeZa.Document pDoc, EncryptionLevelEnum pEncryptionLevel, string pOwnerPassword, string pUserPassword, PrivilegesFlags pFlags, DocSecurityHandler pOldSecurityHandler)
    {
      m_oCrypto = new RC4CryptoServiceProvider();
      m_oDoc = pDoc;

      m_oEncrypt = new PDFDictionary();
      PDFXRef xref = m_oDoc.AddBlock(m_oEncrypt);
      xref.AllowCompression = false;
      Trailer trailer = m_oDoc.ITrailer;
      m_aID = m_oDoc.Block(trailer.ID) as PDFArray;
      // The trailer must reference the new xref so that later reads through ITrailer, including
      // CloneForDocument, find this dictionary.
      trailer.SetEncryption(xref.GetXRefPtr());

      m_oEncrypt["Filter"] = new PDFName("Standard", false);
      switch(pEncryptionLevel)
      {
        // The RC4 level writes V 2, R 3 and a 128-bit length, so SetKey later produces a 128 / 8 =
        // 16 byte key.
        case EncryptionLevelEnum.RC4:
          //The StandardSecurityHandler with RC4.
          //32-byte padded user and owner keys must be set, and the key length should be ~40-128bits
          m_oEncrypt["V"] = new PDFNumber(2);
          m_oEncrypt["Length"] = new PDFNumber(128);
          m_oEncrypt["R"] = new PDFNumber(3);

          break;

        // The AES-128 level uses V 4 and R 4 with a single crypt filter named StdCF (AESV2,
        // 16-byte key) for both streams and strings. LoadEncryption reads these entries back into
        // m_dctCryptFilters.
        case EncryptionLevelEnum.AES128:
          m_oEncrypt["V"] = new PDFNumber(4);
          m_oEncrypt["Length"] = new PDFNumber(128);
          m_oEncrypt["R"] = new PDFNumber(4);

          //Standard Crypt Filter
          PDFDictionary pStdCF = new PDFDictionary();
          pStdCF["AuthEvent"] = new PDFName("DocOpen", false);
          pStdCF["CFM"] = new PDFName("AESV2", false);
          pStdCF["Length"] = new PDFNumber(16);
          //Crypt Filter Dictionary in Security Handler
          PDFDictionary pCF = new PDFDictionary();
          pCF["StdCF"] = pStdCF;
          m_oEncrypt["CF"] = pCF;

          m_oEncrypt["StmF"] = new PDFName("StdCF", false);
          m_oEncrypt["StrF"] = new PDFName("StdCF", false);

          break;

        // The AES-256 level uses V 5 and R 6 with StdCF set to AESV3 and a 32-byte key. Because R
        // is 6, the dispatch below takes the DeriveAES128Keys branch.
        case EncryptionLevelEnum.AES256:
          m_oEncrypt["V"] = new PDFNumber(5);
          m_oEncrypt["Length"] = new PDFNumber(256);
          m_oEncrypt["R"] = new PDFNumber(6);

          //Standard Crypt Filter
          PDFDictionary pStdCF256 = new PDFDictionary();
          pStdCF256["AuthEvent"] = new PDFName("DocOpen", false);
          pStdCF256["CFM"] = new PDFName("AESV3", false);
          pStdCF256["Length"] = new PDFNumber(32);
          //Crypt Filter Dictionary in Security Handler
          PDFDictionary pCF256 = new PDFDictionary();
          pCF256["StdCF"] = pStdCF256;
          m_oEncrypt["CF"] = pCF256;

          m_oEncrypt["StmF"] = new PDFName("StdCF", false);
          m_oEncrypt["StrF"] = new PDFName("StdCF", false);

          break;
      }

      // P holds the flags as a signed 32-bit number. For revisions below 5, SetKey reads it back
      // through Privileges, so it must be written before O and U are computed.
      m_oEncrypt["P"] = new PDFNumber((int)pFlags);

      m_bIsOwner = false;
      m_dctCryptFilters = new Dictionary<string, DocSecurityCryptFilter>();
      
      // Revision is read back from the dictionary just written. RC4 and AES-128 give 3 and 4 and
      // take the MD5/RC4 branch. AES-256 gives 6 and calls DeriveAES128Keys directly. A value of 5
      // goes through DeriveAES256Keys, which first rewrites R to 6.
      int i = Revision;
      if(i == 5)
        DeriveAES256Keys(pOwnerPassword, pUserPassword, (int)pFlags);
      else if(i == 6)
        DeriveAES128Keys(pOwnerPassword, pUserPassword, (int)pFlags);
      else
      {
        // O must be written before U, because GetUserPasswordCrypted calls SetKey, which reads
        // OwnerPassword from the O entry. Note that the user password is passed first.
        PDFString pStr = new PDFString(GetOwnerPassword(pUserPassword, pOwnerPassword), 0);
        // Hex encoding lets the binary bytes of O and U be written without escaping.
        pStr.EncodeEnum = PDFStringEncodeEnum.HEX;
        m_oEncrypt["O"] = pStr;
        PDFString pStr1 = new PDFString(GetUserPasswordCrypted(pUserPassword), 0);
        pStr1.EncodeEnum = PDFStringEncodeEnum.HEX;
        m_oEncrypt["U"] = pStr1;
      }

      // Stored before LoadEncryption so that its empty-password owner check can fall back to
      // m_strUser.
      m_strOwner = pOwnerPassword;
      m_strUser = pUserPassword;
      m_oFlags = new DocSecurityFlags(m_oDoc, pFlags);
      if (pDoc.IsRemote)
        m_oFlags.SetRemote(pDoc.RemoteDocument);
      
      m_oFileHandler = null;

      // Finds the crypt filters and tries empty passwords against the new O and U. With a
      // non-empty user password this leaves PromptForPassword on until Authenticate is called.
      LoadEncryption();
    }

    /// <summary>
    /// Builds a handler for pDoc from that document's own Encrypt dictionary, then overwrites the
    /// constructor's LoadEncryption results with this handler's authentication state, key, filter
    /// names and passwords. The clone can therefore transform objects without authenticating again.
    /// m_abyKey must be non-null here.
    /// </summary>
    internal DocSecurityHandler CloneForDocument(DradeZa.Document pDoc)
    {
      DocSecurityHandler pNew = new DocSecurityHandler(pDoc);

      pNew.m_bIsOwner = m_bIsOwner;
      pNew.m_bUserAuthd = m_bUserAuthd;
      pNew.m_bOwnerAuthd = m_bOwnerAuthd;
      pNew.m_abyKey = (byte[])m_abyKey.Clone();
      pNew.m_bPromptPassword = m_bPromptPassword;
      // A new dictionary is created, but it holds the same DocSecurityCryptFilter instances as
      // this handler.
      pNew.m_dctCryptFilters = new Dictionary<string, DocSecurityCryptFilter>(m_dctCryptFilters);
      pNew.m_oFlags = m_oFlags.Clone();
      pNew.m_strCryptEFS = m_strCryptEFS;
      pNew.m_strCryptStr = m_strCryptStr;
      pNew.m_strCryptStrm = m_strCryptStrm;
      pNew.m_strOwner = m_strOwner;
      pNew.m_strUser = m_strUser;

      return pNew;
    }
    /// <summary>
    /// Convert a PDF String into a Byte Array
    /// </summary>
    /// <param name="a">Input String</param>
    /// <returns>Byte Array</returns>
    private byte[] GetStrAsBytes(string a)
    {
      // Each character becomes one byte by keeping its low 8 bits, so PDF strings carry raw bytes
      // one per character. For example, 'A' (65) becomes 65, and a character above 255 loses its
      // high bits.
      int iLen = a.Length;
      byte[] strB = new byte[iLen];
      for (int i = 0; i < iLen; i++)
      {
        strB[i] = (byte)a[i];
      }
      return strB;
    }
    /// <summary>
    /// Convert a Byte Array into a PDF String
    /// </summary>
    /// <param name="a">Input Byte Array</param>
    /// <returns>PDF String</returns>
    private string GetBytesAsStr(byte[] a)
    {
      // The inverse of GetStrAsBytes: each byte becomes a character from 0 to 255. The round trip
      // is exact for strings whose characters are all below 256.
      StringBuilder str = new StringBuilder();
      for (int i = 0; i < a.Length; i++)
      {
        str.Append((char)a[i]);
      }
      return str.ToString();
    }
    /// <summary>
    /// Truncate a byte array to a specified length
    /// </summary>
    /// <remarks>
    /// if the byte array is shorter or equal to the desired length, the array is returned unchanged.
    /// This method will not pad.
    /// </remarks>
    /// <param name="a">The byte array</param>
    /// <param name="b">The required length.</param>
    private byte[] Trunc(byte[] a, int b)
    {
      // Returns the same array instance when it is already short enough, so the caller then shares
      // it. For example, 200 bytes with b = 127 yields a new array holding the first 127 bytes.
      if (a.Length <= b)
        return a;
      byte[] pTruncArray = new byte[b];
      System.Buffer.BlockCopy(a, 0, pTruncArray, 0, b);
      return pTruncArray;
    }
    /// <summary>
    /// Interprets m_oEncrypt in three steps: it checks the Filter, fills the crypt-filter table
    /// according to Version, then works out the starting access and privileges. A document without
    /// an Encrypt dictionary gets all privileges. An unsupported filter or version 0 throws.
    /// </summary>
    private void LoadEncryption()
    {
      // Both flags default to true so that an unencrypted document reports no passwords set.
      m_bOwnerAuthd = true;
      m_bUserAuthd = true;

      if (m_oEncrypt != null)
      {
        // Filter requires the Filter entry to be a name. Only Standard and the FileOpen filter
        // continue past this switch.
        switch (Filter)
        {
          case "Standard":
            //This method is named self explanatory, but doesn't make a lot of sense.
            //The reason for this is that we need to be able to interpret more than simply
            //the standard filter.
            break;
          // Builds FileOpen from the INFO string. If INFO is missing, no handler is created and
          // the standard empty-password checks further down apply instead.
          case "FOPN_foweb":  //The MasterFile requests
            //Initialize the FileOpen Object
            try
            {
              PDFString pInfoArray = m_oEncrypt["INFO"] as PDFString;
              if (pInfoArray != null)
              {
                m_oFileHandler = new FileOpen(m_oDoc, pInfoArray.Value);
                if (!m_oFileHandler.Success)
                {
                  throw new Exception(KEY_FILE_OPEN_FAILURE);
                }
              }
            }
            catch
            {
              // This catch also receives the exception thrown just above, so every failure of the
              // FileOpen setup surfaces as the same KEY_FILE_OPEN_FAILURE message, without the
              // inner exception.
              throw new Exception(KEY_FILE_OPEN_FAILURE);
            }
            break;
          default:
            // Logs the filter, version and length before rejecting the document.
            PDFUtil.Report.Msg("Crypt\\Filter", Filter + " v: " + Version.ToString() + " len: " + Length.ToString());
            throw new NotImplementedException(Mirilix.Properties.Resources.ErrMsgEncryptedWithAnUnsupportedFilter + Filter + " v: " + Version.ToString() + " len: " + Length.ToString());
        }
        
        // Only versions 4 and 5 read named crypt filters. Every other accepted version clears the
        // names, which sends EncryptStream and EncryptString to the RC4 path with the file key.
        switch (Version)
        {
          case 0: //No Encryption algorithm, security level stated by the length key

            PDFUtil.Report.Msg("Crypt\\Version", "Standard version: " + Version.ToString());

            throw new NotImplementedException(Mirilix.Properties.Resources.ErrMsgEncryptedWithAnUnsupportedFilterVersion + Version.ToString());
          case 4:
          case 5:
            //AES
            PDFDictionary pCF = m_oEncrypt["CF"] as PDFDictionary;
            if (pCF != null)
            {
              // Each CF entry that is a dictionary becomes a DocSecurityCryptFilter under its
              // name, for example StdCF. Entries that are not dictionaries are skipped, and an
              // entry with the same name replaces the earlier one.
              foreach (string str in pCF.GetKeys())
              {
                PDFDictionary pCFval = pCF[str] as PDFDictionary;
                if (pCFval != null)
                {
                  m_dctCryptFilters[str] = new DocSecurityCryptFilter(m_oDoc, pCFval);
                }
              }
            }
            else
            {
              // With no CF dictionary, a StmF or StrF name other than Identity finds nothing, and
              // EncryptStream and EncryptString then leave the data unchanged.
              m_dctCryptFilters.Clear();
            }
            // A missing StmF means Identity, which leaves streams untouched.
            PDFName pStmF = m_oEncrypt["StmF"] as PDFName;
            if (pStmF != null)
              m_strCryptStrm = pStmF.Value;
            else
              m_strCryptStrm = "Identity";
            PDFName pStrF = m_oEncrypt["StrF"] as PDFName;
            if (pStrF != null)
              m_strCryptStr = pStrF.Value;
            else
              m_strCryptStr = "Identity";
            // Embedded-file streams fall back to the stream filter when EFF is absent.
            PDFName pEFF = m_oEncrypt["EFF"] as PDFName;
            if (pEFF != null)
              m_strCryptEFS = pEFF.Value;
            else
              m_strCryptEFS = m_strCryptStrm;

            break;
          // Null filter names are how EncryptStream and EncryptString know to use RC4 directly.
          default:
            //Let the filter hande the password.  
            m_strCryptStrm = null;
            m_strCryptStr = null;
            m_strCryptEFS = null;
            m_dctCryptFilters.Clear();
            break;
        }

        if (SubFilter != null)
          PDFUtil.Report.Msg("Crypt\\FilterSub", SubFilter.ToString());

        // Under FileOpen, the key and permissions come from the handler. Both authenticated flags
        // become false, so both Set properties report true, but no password prompt is raised.
        if (m_oFileHandler != null)
        {
          m_bOwnerAuthd = false;
          m_bUserAuthd = false;
          m_bPromptPassword = false;
          m_abyKey = m_oFileHandler.Key;
          m_oFlags.Set(Privileges, true, true);
          m_oFlags.SetAccess();

        }
        else
        {
          //Check authentication with empty passwords
          m_bOwnerAuthd = OwnerPasswordCheck("") && Privileges == (PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 |
                  PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 |
                  PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32);

          // Just before this, the empty-password owner check succeeds only if the privileges also
          // equal every bit. For revisions below 5 that check uses m_strUser, and for revisions 5
          // and 6 a passing check also fills m_abyKey. If the empty string opens the document as
          // user, no prompt is needed.
          m_bUserAuthd = UserPasswordCheck("");
          if (m_bUserAuthd)
            m_bPromptPassword = false;
          else
            m_bPromptPassword = true;

          // There are three outcomes. An owner gets every privilege. For revisions below 5, or
          // when the user check passed, the document's own Privileges apply. Otherwise only the
          // reserved bits apply, because for revisions 5 and 6 Privileges decrypts Perms with
          // m_abyKey, which no check has set yet.
          if (m_bOwnerAuthd)
          {
            m_oFlags.Set(PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 |
                PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 |
                PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32, true, true);
          }
          else if (Revision < 5 || m_bUserAuthd)
          {
            m_oFlags.Set(Privileges, true, false);
          }
          else
          {
            m_oFlags.Set(PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32, true, false);
          }
        }
      }
      else
      {
        // Without an Encrypt dictionary nothing is restricted.
        m_oFlags.Set(PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 |
                PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 |
                PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32, true, true);
      }
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// Is it required to Prompt for a User or Owner password at time of document load.
    /// </summary>
    /// <remarks>
    /// True when the open password is required for any type of access to Document.
    /// This does not mean the document always opens after this, since the password entered may be an invalid password.
    /// </remarks>
    public bool PromptForPassword
    {
      get { return m_bPromptPassword; }
    } 

    /// <summary>
    /// Identifies the encryption level of the document.
    /// </summary>
    public EncryptionLevelEnum EncryptionLevel
    {
      get 
      {
        // Maps V 4 to AES128 and V 5 to AES256. Every other value, including 0 from a missing V
        // and 2 from the RC4 constructor, reports RC4.
        switch (Version)
        {
          case 4:
            return EncryptionLevelEnum.AES128;
          case 5:
            return EncryptionLevelEnum.AES256;
          default:
            return EncryptionLevelEnum.RC4;
        }
      }
    }

    /// <summary>
    /// Takes the passwords from another handler of the same document and authenticates again,
    /// preferring the owner password. For a different document it does nothing.
    /// </summary>
    internal void Copy(DocSecurityHandler pSecurityHandler)
    {
      if (pSecurityHandler.m_oDoc == m_oDoc)
      {
        m_strUser = pSecurityHandler.m_strUser;
        m_strOwner = pSecurityHandler.m_strOwner;

        // After the assignment above, m_strOwner equals the other handler's owner password. An
        // empty owner password therefore skips this branch: it is cleared to null and the user
        // password is tried instead.
        if (pSecurityHandler.OwnerPasswordEntered != null && m_strOwner.Length > 0)
        {
          Authenticate(pSecurityHandler.m_strOwner);
          return;
        }
        else
        {
          m_strOwner = null;
        }
        
        // The user password is retried only when the other handler had one entered.
        if (pSecurityHandler.UserPasswordEntered != null)
        {
          Authenticate(m_strUser);
        }
      }
    }

    public bool ReAuthenticateUser()
    {
      // Authenticates again with the stored user password, for example after the Encrypt
      // dictionary has changed.
      return Authenticate(m_strUser);
    }

    /// <summary>
    /// Check the password provided against the Access Level of the Document.  
    /// </summary>
    /// <param name="pPassword">The password provided.</param>
    /// <returns>True if the authentication was successful.  False if it was invalid</returns>
    public bool Authenticate(string pPassword)
    {
      // Tries the password as owner first, then as user, and on failure drops to the reserved
      // bits. Only a success turns the password prompt off.
      bool bPasswordAccepted = false;

      // For revisions below 5, a passing owner check also overwrites m_strUser with the user
      // password recovered from O. For revisions 5 and 6 it decrypts OE into m_abyKey.
      if (OwnerPasswordCheck(pPassword))
      {              
        
        // When the same string also passes as the user password, it is kept as the user password,
        // and the owner counts as authenticated only if no owner password is stored.
        if (UserPasswordCheck(pPassword))
        {
          m_strUser = pPassword;
          m_bOwnerAuthd = string.IsNullOrEmpty(m_strOwner);
        }
        else
        {
          // Otherwise the string is the owner password. For revisions below 5, the failed user
          // check above ran SetKey with this string and left m_abyKey wrong. Repeating the owner
          // check ends with UserPasswordCheck on the recovered user password, which restores the
          // real file key.
          m_strOwner = pPassword;
          OwnerPasswordCheck(pPassword);
        }
        // An authenticated owner gets every privilege.
        m_oFlags.Set(PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 |
                 PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 |
                 PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32, false, true);

        bPasswordAccepted = true;
      }
      else if (UserPasswordCheck(pPassword))
      {
        // The string is a user password. The empty-password owner check on the next line
        // recomputes m_abyKey from other inputs, so UserPasswordCheck runs again afterwards to
        // leave the key derived from this password.
        m_strUser = pPassword;
        bPasswordAccepted = true;
        m_bOwnerAuthd = OwnerPasswordCheck("");
        UserPasswordCheck(pPassword);
        // A user gets the document's own privilege flags.
        m_oFlags.Set(Privileges, false, true);

      }
      else  //Reset the effective permissions if user completely unauthenticates.
      {
        // A failed attempt removes every privilege except the reserved bits, even if an earlier
        // call had succeeded.
        m_oFlags.Set(PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags._Reserved13to32, false, true);
      }

      m_bPromptPassword = !bPasswordAccepted;

      return bPasswordAccepted;
    }

    /// <summary>
    /// Gets the revision of the Standard Security Handler.
    /// </summary>
    public int Revision
    {
      get
      {
        // A missing or non-number R reads as 0, which the checks treat as a revision below 3.
        PDFNumber pRevision = m_oEncrypt["R"] as PDFNumber;
        if (pRevision == null)
          return 0;

        return pRevision.ValueInt;
      }
    }

    /// <summary>
    /// Gets the version of the Standard Security Handler.
    /// </summary>
    public int Version
    {
      get
      {
        // A missing V reads as 0, which LoadEncryption rejects as unsupported.
        PDFNumber pVersion = m_oEncrypt["V"] as PDFNumber;
        if (pVersion == null)
          return 0;

        return pVersion.ValueInt;
      }
    }

    public bool EncryptMetadata
    {
      get
      {
        // A missing EncryptMetadata entry means true. That affects SetKey only at revision 4, and
        // the T or F byte of Perms.
        PDFBool pEncryptMetadata = m_oEncrypt["EncryptMetadata"] as PDFBool;
        if (pEncryptMetadata == null)
          return true;

        return pEncryptMetadata.Value;
      }
    }

    /// <summary>
    /// Gets the Filter that should be used for the security handler.  Only Documents with a Filter of type "Standard" can be productively worked with.
    /// </summary>
    public string Filter
    {
      get
      {
        // Filter requires the entry to be a name, because there is no null check before Value.
        PDFName pFilter = m_oEncrypt["Filter"] as PDFName;

        return pFilter.Value;
      }
    }

    /// <summary>
    /// Gets the Subfilter that should be used for the security handler.
    /// </summary>
    public string SubFilter
    {
      get
      {
        // Returns null rather than an empty string when SubFilter is missing or not a name.
        PDFName pSubFilter = m_oEncrypt["SubFilter"] as PDFName;
        if (pSubFilter == null)
          return null;

        return pSubFilter.Value;
      }
    }

    /// <summary>
    /// Gets the bit length of the encryption algorithm Key.
    /// </summary>
    /// <remarks>When no key is present, drops to 40bit.</remarks>
    public int Length
    {
      get
      {
        // V 1 always means 40 bits. Otherwise the Length entry is used, for example 128, falling
        // back to 40 when it is missing.
        if (Version == 1)
          return 40;

        PDFNumber pLength = m_oEncrypt["Length"] as PDFNumber;
        if (pLength == null)
          return 40;

        return pLength.ValueInt;
      }
    }
  
    /// <summary>
    /// Gets the owner password.
    /// </summary>
    public string OwnerPassword
    {
      get
      {
        // Returns the stored O value, which is a hash and not the password itself. At V 5 it is
        // the first 48 characters (32 hash, 8 validation salt, 8 key salt). Otherwise it must have
        // at least 32 characters and is cut to 32.
        PDFString pStr = m_oEncrypt["O"] as PDFString;
        if (pStr != null)
        {
          string strO = pStr.Value;
          if (Version == 5)
          {
            return strO.Length > 48 ? strO.Substring(0, 48) : strO;
          }
          else
          {
            int iNxt = -1;
            // While the value is longer than 32, its last line feed is removed. For example, a
            // 33-character value containing a line feed becomes 32 characters. A longer value
            // without line feeds is simply cut.
            for (; strO.Length > 32 && (iNxt = strO.LastIndexOf('\n')) >= 0; strO = strO.Remove(iNxt, 1)) ;
            return strO.Substring(0, 32);
          }
        }
        else
          return "";
      }
    }

    /// <summary>
    /// Gets the user password.
    /// </summary>
    public string UserPassword
    {
      get
      {
        // The same rules as OwnerPassword, applied to the U entry.
        PDFString pStr = m_oEncrypt["U"] as PDFString;
        if (pStr != null)
        {
          string strU = pStr.Value;
          if (Version == 5)
          {
            return strU.Length > 48 ? strU.Substring(0, 48) : strU;
          }
          else
          {
            int iNxt = -1;
            for (; strU.Length > 32 && (iNxt = strU.LastIndexOf('\n')) >= 0; strU = strU.Remove(iNxt, 1)) ;
            return strU.Substring(0, 32);
          }
        }
        else
          return "";
      }
    }

    /// <summary>
    /// Returns if a password is set for User Level Access
    /// </summary>
    public bool UserPasswordSet
    {
      // True when the empty string did not open the document as user, or after FileOpen set up the
      // handler.
      get { return !m_bUserAuthd; }
    }

    public bool OwnerPasswordSet
    {
      get { return !m_bOwnerAuthd; }
    }

    /// <summary>
    /// Gets the owner password entered at the current time.
    /// </summary>
    public string OwnerPasswordEntered
    {
      get { return m_strOwner; }
    }

    public string UserPasswordEntered
    {
      get { return m_strUser; }
    }

    public bool ArePasswordsEmpty
    {
      // True when neither password is set, whether it is null or empty.
      get { return string.IsNullOrEmpty(m_strUser) && string.IsNullOrEmpty(m_strOwner); }
    }

    /// <summary>
    /// Gets the privilege flags of the document.
    /// </summary>
    public PrivilegesFlags Privileges
    {
      get
      {
        // FileOpen permissions override everything stored in the dictionary.
        if (m_oFileHandler != null)
          return (PrivilegesFlags)m_oFileHandler.Permissions;

        // For revisions 5 and 6, the permissions come from Perms rather than P. If Perms is
        // missing, shorter than 16 characters or not a whole number of 16-byte blocks, only the
        // reserved bits are returned.
        if(Revision >= 5)
        {
          PrivilegesFlags flag = PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8| PrivilegesFlags._Reserved13to32;

          // ECB ignores the IV, so the zero IV passed below has no effect.
          System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
          aes.Mode = System.Security.Cryptography.CipherMode.ECB;
          aes.KeySize = 256;          
          PDFString pPerms = m_oEncrypt["Perms"] as PDFString;
          if (pPerms == null || pPerms.Value.Length < 16 || (pPerms.Value.Length % 16) != 0)
            return flag;
          string strEncPerms = pPerms.Value;
          byte[] abyEncPerms = GetStrAsBytes(strEncPerms);
          // m_abyKey must already hold the 32-byte file key from a revision 5 or 6 password check.
          System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(m_abyKey, new byte[16]);
          int length = abyEncPerms.Length;
          // Decrypts in place, looping until the transform has consumed every byte.
          for (int n = 0, t = 0; t != length; )
          {
            int count = decryptor.TransformBlock(abyEncPerms, n, length - n, abyEncPerms, n);
            n += count;
            t += count;
          }
        
          // Bytes 9 to 11 must match the marker that DeriveAES128Keys writes; otherwise the
          // decryption is treated as wrong and only the reserved bits are returned.
          if (abyEncPerms[9] == 97 && abyEncPerms[10] == 100 && abyEncPerms[11] == 98)     //adb
          {
            // Bytes 0 to 3 are read little-endian. For example, FC FF FF FF gives 0xFFFFFFFC,
            // which is -4 as a signed value.
            int iPerm = (abyEncPerms[3] << 24) | (abyEncPerms[2] << 16) | (abyEncPerms[1] << 8) | (abyEncPerms[0]);
            bool bEncryptMetadata = this.EncryptMetadata;

            // Byte 8 must be T when EncryptMetadata is true and something else when it is false; a
            // mismatch keeps the reserved-only flags.
            if ((abyEncPerms[8] == 84) == bEncryptMetadata)        //T
              flag = (PrivilegesFlags)iPerm;
          }

          return flag;
        }

        // Revisions below 5 use P directly. Without P, every privilege is returned.
        PDFNumber pPerm = m_oEncrypt["P"] as PDFNumber;
        if (pPerm != null)
          return (PrivilegesFlags)pPerm.ValueInt;

        return PrivilegesFlags.Bit3 | PrivilegesFlags.Bit4 | PrivilegesFlags.Bit5 | PrivilegesFlags.Bit6 |
                PrivilegesFlags._Reserved7 | PrivilegesFlags._Reserved8 | PrivilegesFlags.Bit9 | PrivilegesFlags.Bit10 |
                PrivilegesFlags.Bit11 | PrivilegesFlags.Bit12 | PrivilegesFlags._Reserved13to32;
      }
    }

    public DocSecurityFlags DocSecurityFlags { get { return m_oFlags; } }

    public bool IsOwner
    {
      get { return m_bIsOwner; }
    }

    #endregion //Properties

    #region Methods

    /// <summary>
    /// Sets the privileges of this Document with the specified password and flags provided.
    /// </summary>
    /// <param name="pOwnerPassword">The owner password to set.</param>
    /// <param name="pUserPassword">The user password to set, can be empty string, not null.</param>
    /// <param name="pPrivileges">Privilege flags to set.</param>
    public void SetPrivileges(string pOwnerPassword, string pUserPassword, PrivilegesFlags pPrivileges)
    {
      // A null argument keeps the current password. An empty string is a real value and clears
      // that password.
      if (pOwnerPassword == null)
        pOwnerPassword = m_strOwner;
      if (pUserPassword == null)
        pUserPassword = m_strUser;

      m_oDoc.ReplaceBlockWithXRef(m_oEncrypt.GetXRef());

      // P is written first, because for revisions below 5 SetKey, called while computing U, reads
      // it back through Privileges. For revisions 5 and 6, Perms is rebuilt by the derive method
      // instead.
      m_oEncrypt["P"] = new PDFNumber((int)pPrivileges);
      m_oFlags.Set(pPrivileges);

      // The same revision dispatch as the securing constructor: 5 and 6 rebuild every SHA-based
      // entry, and lower revisions rebuild O and U.
      int Rev = Revision;
      if (Rev == 5)
        DeriveAES256Keys(pOwnerPassword, pUserPassword, (int)pPrivileges);
      else if (Rev == 6)
        DeriveAES128Keys(pOwnerPassword, pUserPassword, (int)pPrivileges);
      else
      {
        // O comes before U because GetUserPasswordCrypted calls SetKey, which reads the new O.
        PDFString pStr = new PDFString(GetOwnerPassword(pUserPassword, pOwnerPassword), 0);
        pStr.EncodeEnum = PDFStringEncodeEnum.HEX;
        m_oEncrypt["O"] = pStr;
        PDFString pStr1 = new PDFString(GetUserPasswordCrypted(pUserPassword), 0);
        pStr1.EncodeEnum = PDFStringEncodeEnum.HEX;
        m_oEncrypt["U"] = pStr1;
      }

      //Changing the password has the effect of logging you out, so set appropriately
      m_strOwner = pOwnerPassword;
      m_strUser = pUserPassword;
      // The owner status is cleared so that LoadEncryption and Authenticate decide it again
      // against the new values.
      m_bIsOwner = false;

      
      // Recomputes filters and the empty-password access against the new O, U and P.
      LoadEncryption();

      //Now log back in and reauthenticate, otherwise you lose your permissions for no reason
      //Only do this if the password provided is non-null and non-empty
      if (pOwnerPassword != null && pOwnerPassword.Length != 0)
      {
        // Logs back in with the owner password if one was given, otherwise with a non-empty user
        // password. With both empty, the access from LoadEncryption stands.
        Authenticate(pOwnerPassword);
      }
      else if(pUserPassword != null && pUserPassword.Length !=0)
      {
        Authenticate(pUserPassword);
      }
    }

    /// <summary>
    /// Forces R to 6 before delegating, so every later check on this document takes the revision 6
    /// path.
    /// </summary>
    private void DeriveAES256Keys(string pOwnerPassword, string pUserPassword, int pPrivileges)
    {
      m_oEncrypt["R"] = new PDFNumber(6);
      DeriveAES128Keys(pOwnerPassword, pUserPassword, pPrivileges);
    }

    /// <summary>
    /// Builds the revision 6 style entries: a random 32-byte file key, U and UE from the user
    /// password, O and OE from the owner password, and Perms. The new key is kept only inside UE,
    /// OE and Perms, and reaches m_abyKey when a later check decrypts UE or OE.
    /// </summary>
    private void DeriveAES128Keys(string pOwnerPassword, string pUserPassword, int pPrivileges)
    {
      if (pOwnerPassword == null)
        pOwnerPassword = string.Empty;
      if (pUserPassword == null)
        pUserPassword = string.Empty;

      // The salts and the file key are drawn fresh on every call, so the same passwords produce
      // different U, O and Perms values and a different file key each time.
      RNGCryptoServiceProvider rand = new RNGCryptoServiceProvider();
      byte[] abyUserValidationSalt = new byte[8];
      byte[] abyUserKeySalt = new byte[8];
      byte[] abyKey = new byte[32];
      rand.GetBytes(abyUserValidationSalt);
      rand.GetBytes(abyUserKeySalt);
      rand.GetBytes(abyKey);

      //compute contents of U (save appended 8 byte salts, which are removed later)
      //hash
      byte[] abyUP = Trunc(System.Text.Encoding.UTF8.GetBytes(pUserPassword), 127);
      // Holds the password bytes followed by an 8-byte salt slot. For example, "abc" gives 3 + 8 =
      // 11 bytes. The slot is overwritten with the key salt further down.
      byte[] abyOut = new byte[abyUP.Length + 8];
      System.Buffer.BlockCopy(abyUP, 0, abyOut, 0, abyUP.Length);
      System.Buffer.BlockCopy(abyUserValidationSalt, 0, abyOut, abyUP.Length, 8);
      // With no third argument, ComputeHash runs the iterated hash over the password and the
      // validation salt only. It returns 32 bytes.
      byte[] abyHy = ComputeHash(abyUP, abyOut);
      // U is 48 bytes: the 32-byte hash, the validation salt at offset 32 and the key salt at
      // offset 40. These are the offsets the revision 6 user check reads.
      byte[] abyOutS = new byte[48];
      System.Buffer.BlockCopy(abyHy, 0, abyOutS, 0, 32);
      System.Buffer.BlockCopy(abyUserValidationSalt, 0, abyOutS, 32, 8);
      System.Buffer.BlockCopy(abyUserKeySalt, 0, abyOutS, 40, 8);

      //now the encryption key
      System.Buffer.BlockCopy(abyUserKeySalt, 0, abyOut, abyUP.Length, 8);
      // The intermediate key is hashed with the key salt instead of the validation salt.
      byte[] abyK = ComputeHash(abyUP, abyOut);
      System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();

      // With CBC, no padding and a zero IV, the 32-byte file key is two whole AES blocks, so UE
      // comes out at exactly 32 bytes, which is the length the checks require.
      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.None;
      aes.KeySize = 256;
      System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(abyK, new byte[16]);
      int length = abyK.Length;
      int t = 0;
      int n = 0;
      byte[] abyOutt = new byte[32];
      // Loops until every byte of the file key is encrypted. The loop's length comes from abyK,
      // which is also 32 bytes.
      while (n != length)
      {
        int c = encryptor.TransformBlock(abyKey, t, length - t, abyOutt, t);
        t += c;
        n += c;
      }

      string strU = GetBytesAsStr(abyOutS);
      string strUE = GetBytesAsStr(abyOutt);

      PDFString pUStr = new PDFString(strU, 0);
      pUStr.EncodeEnum = PDFStringEncodeEnum.HEX;
      m_oEncrypt["U"] = pUStr;
      PDFString pUEStr = new PDFString(strUE, 0);
      pUEStr.EncodeEnum = PDFStringEncodeEnum.HEX;
      m_oEncrypt["UE"] = pUEStr;

      // The owner side gets its own fresh validation and key salts.
      rand.GetBytes(abyUserValidationSalt);
      rand.GetBytes(abyUserKeySalt);

      //compute contents of O
      byte[] abyOP = Trunc(System.Text.Encoding.UTF8.GetBytes(pOwnerPassword), 127);
      // The owner hash covers the password, the salt and the whole 48-byte U. O therefore depends
      // on U and has to be computed after it.
      abyOut = new byte[abyOP.Length + 8 + abyOutS.Length];
      System.Buffer.BlockCopy(abyOP, 0, abyOut, 0, abyOP.Length);
      System.Buffer.BlockCopy(abyUserValidationSalt, 0, abyOut, abyOP.Length, 8);
      System.Buffer.BlockCopy(abyOutS, 0, abyOut, abyOP.Length + 8, abyOutS.Length);

      // U is passed as the third argument so that every round of ComputeHash also appends it,
      // matching OwnerPasswordCheckRev6.
      abyHy = ComputeHash(abyOP, abyOut, abyOutS);
      // O has the same 48-byte layout as U: hash, then validation salt, then key salt.
      byte[] abyHy256 = new byte[48];
      System.Buffer.BlockCopy(abyHy, 0, abyHy256, 0, 32);
      System.Buffer.BlockCopy(abyUserValidationSalt, 0, abyHy256, 32, 8);
      System.Buffer.BlockCopy(abyUserKeySalt, 0, abyHy256, 40, 8);


      // Reuses the owner buffer with the key salt in the salt slot to derive the key that encrypts
      // OE.
      System.Buffer.BlockCopy(abyUserKeySalt, 0, abyOut, abyOP.Length, 8); //reuse temp array

      abyHy = ComputeHash(abyOP, abyOut, abyOutS);
      encryptor = aes.CreateEncryptor(abyHy, new byte[16]);
      length = abyHy.Length;
      t = 0;
      n = 0;
      byte[] abyOuts = new byte[32];
      while (n != length)
      {
        int count = encryptor.TransformBlock(abyKey, t, length - t, abyOuts, t);
        t += count;
        n += count;
      }
      
      string strO = GetBytesAsStr(abyHy256);
      // strU is reused here to hold OE, not U.
      strU = GetBytesAsStr(abyOuts);
      PDFString pOStr = new PDFString(strO, 0);
      pOStr.EncodeEnum = PDFStringEncodeEnum.HEX;
      m_oEncrypt["O"] = pOStr;
      PDFString pOEStr = new PDFString(strU, 0);
      pOEStr.EncodeEnum = PDFStringEncodeEnum.HEX;
      m_oEncrypt["OE"] = pOEStr;

      //compute Perms value
      byte[] abyPerms = new byte[16];
      unchecked
      {
        // The privileges fill the low 4 bytes and the upper 4 bytes are forced to FF. For example,
        // 3900 (0x0F3C) gives 3C 0F 00 00 FF FF FF FF.
        ulong x = (ulong)pPrivileges;
        x |= 0xffffffff00000000;
        byte[] y = new byte[4];
        rand.GetBytes(y);
        abyPerms[0] = (byte)x;
        abyPerms[1] = (byte)(x >> 8);
        abyPerms[2] = (byte)(x >> 16);
        abyPerms[3] = (byte)(x >> 24);
        abyPerms[4] = (byte)(x >> 32);
        abyPerms[5] = (byte)(x >> 40);
        abyPerms[6] = (byte)(x >> 48);
        abyPerms[7] = (byte)(x >> 56);
        // Byte 8 is T when EncryptMetadata is true and F otherwise. A missing entry gives T, and
        // Privileges checks this byte against EncryptMetadata.
        abyPerms[8] = (byte)(EncryptMetadata ? 84 : 70);    //T|F
        abyPerms[9] = 97;     //a
        abyPerms[10] = 100;   //d
        abyPerms[11] = 98;    //b
        abyPerms[12] = y[0];  //four random bytes
        abyPerms[13] = y[1];
        abyPerms[14] = y[2];
        abyPerms[15] = y[3];
      }

      // Perms is a single block, encrypted with AES-256 in ECB mode under the new file key.
      // Privileges decrypts it the same way.
      aes = System.Security.Cryptography.Aes.Create();
      aes.Mode = System.Security.Cryptography.CipherMode.ECB;
      aes.KeySize = 256;
      encryptor = aes.CreateEncryptor(abyKey /* abyKey holds the file encryption key! */, new byte[16]);
      length = abyPerms.Length;

      t = 0;
      n = 0;

      byte[] outPerms = new byte[16];

      int count1;
      while (n != length)
      {
        count1 = encryptor.TransformBlock(abyPerms, t, length - t, outPerms, t);
        t += count1;
        n += count1;
      }
      string strPerms = GetBytesAsStr(outPerms);
      PDFString pPermsStr = new PDFString(strPerms, 0);
      pPermsStr.EncodeEnum = PDFStringEncodeEnum.HEX;
      m_oEncrypt["Perms"] = pPermsStr;
    }

    /// <summary>
    /// Gets the computed owner string to be placed in the File Trailer, also known as "O"
    /// </summary>
    /// <param name="user">User Password for the file. This is encoded to 32 bytes using latin1.</param>
    /// <param name="owner">Owner Password for the file. This is encoded to 32 bytes using latin1.</param>
    /// <returns>One of the 32 byte strings that need to be placed on the File Trailer.</returns>
    private string GetOwnerPassword(String user, String owner)
    {
      //Algorithm 3.3

      //step b
      if (owner == null || owner.Length == 0)
      {
        //Use the userPassword
        owner = user;
      }
      //Step c)
      if (owner.Length < 32)
      {
        // An empty owner password has already been replaced by the user password, so the user
        // password must not be null then. A short value is padded: "abc" plus the padding is cut
        // to 32 characters.
        owner += s_strPadding;
      }

      //Step d) Trim the owner password or the padded password to 32 bytes
      owner = owner.Substring(0, 32);

      int iRev = Revision;

      //Step e)
      byte[] abyHsh = BBMD5.ComputeHash(GetStrAsBytes(owner));                    //Get an MD5 out of the owner password string.
      int iLength = Length;

      // Key length in bytes: 128 bits gives 16, 40 gives 5, and 256 gives 256 / 16 = 16, which
      // matches the 16-byte MD5 digest.
      int key_length = iLength == 256 ? iLength / 16 : iLength / 8;

      //Step f) R==3,R==4
      if (iRev >= 3)
      {
        // From revision 3 on, the digest is hashed 50 more times, each time over only its first
        // key_length bytes.
        for (int i = 0; i < 50; i++)
        {
          abyHsh = BBMD5.ComputeHash(abyHsh, 0, key_length);
        }
      }

      //Step g)
      byte[] abyKey = new byte[key_length];
      Array.Copy(abyHsh, 0, abyKey, 0, key_length);
      // The RC4 key is the first key_length bytes of the final digest.
      m_oCrypto.SetKey(abyKey);                                                   //Create an RC4 Encryption "engine" with said key/

      // The user password is padded and cut to 32 characters exactly as the owner password was,
      // then RC4-encrypted in place.
      if(user.Length < 32)
      {
        user += s_strPadding;
      }
      user = user.Substring(0, 32);
      byte[] abyEnPwd = GetStrAsBytes(user);
      m_oCrypto.ComputeData(abyEnPwd);

      //Step i) R==3,R==4
      if (iRev >= 3)
      {
        byte[] abyNewKey = new byte[abyKey.Length];
        // From revision 3 on, there are 19 more RC4 passes with every key byte XORed with the pass
        // number. For example, key byte 0x10 becomes 0x13 on pass 3.
        for (int iX = 1; iX <= 19; iX++)
        {
          for (int jX = 0; jX < abyKey.Length; jX++)
          {
            abyNewKey[jX] = (byte)(abyKey[jX] ^ iX);
          }
          m_oCrypto.SetKey(abyNewKey);
          m_oCrypto.ComputeData(abyEnPwd);
        }
      }
      // The 32 encrypted characters become the O value.
      return GetBytesAsStr(abyEnPwd);
    }

    /// <summary>
    /// Gets the user encoded password to be placed in the File Trailer, also known as "U".
    /// </summary>
    /// <param name="owner">User Password for the file. Should be encoded with latin1</param>
    /// <returns>One of the 32 bytes required to fill the XRef for the file.</returns>
    private string GetUserPasswordCrypted(String owner)
    {
      // The parameter is the user password despite its name.
      string strU = "";

      // Sets m_abyKey from this password together with O, P and the ID. Every call, including a
      // check of a wrong password, therefore replaces the file key.
      SetKey(owner);
      string strPadded = s_strPadding;

      // Revision 2 RC4-encrypts the padding itself, giving a 32-character U.
      if (Revision < 3)
      {
        m_oCrypto.SetKey(m_abyKey);

        byte[] abyKey = GetStrAsBytes(strPadded);
        m_oCrypto.ComputeData(abyKey);                                            //Encrypt key with the key engine.

        strU = GetBytesAsStr(abyKey);
      }
      else
      {
        StringBuilder strData = new StringBuilder();
        strData.Append(strPadded);
        // The first ID element is used when present, otherwise nothing is appended.
        string strFile = m_aID != null && m_aID.Length > 0 ? (m_aID[0] as PDFString).Value : string.Empty;
        strData.Append(strFile);

        // Revision 3+ hashes the padding plus the ID with MD5 (16 bytes), encrypts that with the
        // file key, then makes 19 passes with the key XORed by 1 through 19.
        byte[] abyKey = BBMD5.ComputeHash(GetStrAsBytes(strData.ToString()));
        m_oCrypto.SetKey(m_abyKey);
        m_oCrypto.ComputeData(abyKey);

        byte[] keyNew = new byte[m_abyKey.Length];
        for (int i = 1; i <= 19; i++)
        {
          for (int j = 0; j < m_abyKey.Length; j++)
          {
            keyNew[j] = (byte)(m_abyKey[j] ^ i);
          }
          m_oCrypto.SetKey(keyNew);
          m_oCrypto.ComputeData(abyKey);
        }

        strU = GetBytesAsStr(abyKey);
        // The 16 result characters are padded with the first 16 padding characters to reach 32.
        // UserPasswordCheck compares only the first 16.
        strU += s_strPadding.Substring(0, 32 - strU.Length);
      }
      return strU;
    }

    /// <summary>
    /// Determine if a user password is valid
    /// </summary>
    /// <param name="pPassword">The password to check</param>
    /// <returns>True if User Authentication is successful.  False if fail.</returns>
    private bool UserPasswordCheck(String pPassword)
    {
      int iRev = Revision;	//The revision of the encryption algorithm

      // Revisions 5 and 6 have their own checks, and those also set m_abyKey on success.
      if (iRev == 5)
        return UserPasswordCheckRev5(pPassword);
      else if (iRev == 6)
        return UserPasswordCheckRev6(pPassword);
        
      String pCrypted = GetUserPasswordCrypted(pPassword);
      bool bAuthd = false;
      
			// Revision 2 compares all 32 characters. Revision 3+ compares only the first 16,
			// because the stored tail is arbitrary padding.
			if(iRev < 3) 
				bAuthd = pCrypted == UserPassword;
			else
				bAuthd = pCrypted.StartsWith(UserPassword.Substring(0, 16), StringComparison.Ordinal);
			
			return bAuthd;
		}

    /// <summary>
    /// Determine when a password provided is Valid
    /// </summary>
    /// <remarks>
    /// If the password provided is null or empty, the entered user password is checked instead.
    /// </remarks>
    /// <param name="pPassword">The password to check</param>
    /// <returns>True if validated as Owner, False if it fails.</returns>
		private bool OwnerPasswordCheck(String pPassword)
    {
      // For revisions below 5, this decrypts O with the owner key to recover the padded user
      // password, then checks that as a user password.
      int iRev = Revision;

      if (iRev == 5)
        return OwnerPasswordCheckRev5(pPassword);
      // Revisions 5 and 6 verify O and decrypt OE instead.
      if (iRev == 6)
        return OwnerPasswordCheckRev6(pPassword);

      //If the pPassword provided is empty (not set), check against the user password.  
      if(pPassword == null || pPassword.Length == 0)
      {
        // An empty password falls back to the stored user password.
        if(m_strUser != null)
          pPassword = m_strUser;
      }

      //Step a)
      if(pPassword.Length < 32)
      {
        pPassword += s_strPadding;
      }

      //Step b)
      pPassword = pPassword.Substring(0,32);

      // The same key derivation as GetOwnerPassword, so a correct owner password reproduces the
      // RC4 key used to build O.
      byte[] pHash = BBMD5.ComputeHash(GetStrAsBytes(pPassword));

      int iLength = Length;
      int iKeyLength = iLength == 256 ? iLength / 16 : iLength / 8;
      
      //Step c
      if(iRev >= 3)
      {
        for (int i = 0; i < 50; i++)
        {
          pHash = BBMD5.ComputeHash(pHash, 0, iKeyLength);
        }
      }

      byte[] abyKey = new byte[iKeyLength];
      Array.Copy(pHash, 0, abyKey, 0, iKeyLength);
      m_oCrypto.SetKey(abyKey);

      byte[] abyOwnerCrypted = null;
      byte[] abyKeyNew = new byte[abyKey.Length];
      if (iRev >= 3)
      {
        // Reverses GetOwnerPassword by running the passes with XOR values from 19 down to 0. Pass
        // 0 uses the unmodified key, undoing the first encryption last.
        for (int i = 19; i >= 0; i--)
        {
          for (int j = 0; j < abyKey.Length; j++)
            abyKeyNew[j] = (byte)(abyKey[j] ^ i);
          m_oCrypto.SetKey(abyKeyNew);

          // O is read on the first pass only and then decrypted in place by every later pass.
          if (abyOwnerCrypted == null)
            abyOwnerCrypted = GetStrAsBytes(OwnerPassword);

          m_oCrypto.ComputeData(abyOwnerCrypted);
        }
      }
      else
      {
        // Revision 2 needs a single RC4 pass with the unmodified key.
        abyOwnerCrypted = GetStrAsBytes(OwnerPassword);
        m_oCrypto.ComputeData(abyOwnerCrypted);
      }

      string strOAsUserCrypted  = GetBytesAsStr(abyOwnerCrypted);
      // Checking the recovered string as a user password also runs SetKey with it, so on success
      // m_abyKey ends up as the real file key.
      m_bIsOwner = UserPasswordCheck(strOAsUserCrypted);
      if (m_bIsOwner)
        m_strUser = FindRealUserPassword(strOAsUserCrypted);

      return m_bIsOwner;
    }

    /// <summary>
    /// Returns the prefix before the point where the padding starts. For example, "abc" followed by
    /// the first 29 padding characters: at position 3, characters 3 to 31 match padding 0 to 28, so
    /// "abc" is returned. If nothing matches, the whole string is returned.
    /// </summary>
    private string FindRealUserPassword(string strOAsUserCrypted)
    {
      int iFindLettet = -1;
      for (int iStr = 0; iStr < strOAsUserCrypted.Length; iStr++)
      {
        // Comparison stops at index 31 of the padding, so a match needs only the characters that
        // fit within 32. At position 0 a full match yields an empty user password.
        for (int iFind = 0; iFind < s_strPadding.Length && (iStr + iFind) < s_strPadding.Length; iFind++)
        {
          if (strOAsUserCrypted[iStr + iFind] == s_strPadding[iFind])
          {
            if (iFindLettet < 0)
              iFindLettet = iStr;
          }
          else
          {
            // One mismatching character abandons this start position and moves on to the next one.
            iFindLettet = -1;
            break;
          }
        }
        if (iFindLettet >= 0)
          return strOAsUserCrypted.Substring(0, iFindLettet);
      }
      return strOAsUserCrypted;
    }

    private bool UserPasswordCheckRev5(String pPassword)
    {
      // U must hold the 48-character hash, validation salt and key salt layout, or the check
      // fails.
      String strPassword = UserPassword;
      if (strPassword.Length < 48)
        return false;
      // The validation salt sits at offsets 32 to 39.
      String strValidS = strPassword.Substring(32, 8);

      // The password is used as UTF-8, cut to 127 bytes.
      byte[] abyUP = Trunc(System.Text.Encoding.UTF8.GetBytes(pPassword), 127);
      byte[] abyHValidS = new byte[abyUP.Length + 8];
      System.Buffer.BlockCopy(abyUP, 0, abyHValidS, 0, abyUP.Length);
      for (int i = 0; i < 8; i++)
      {
        abyHValidS[abyUP.Length + i] = (byte)strValidS[i];
      }
      System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create();
      // SHA-256 over the password and the validation salt must equal the first 32 characters of U.
      byte[] abyHsh = sha.ComputeHash(abyHValidS);

      for (int i = 0; i < 32; i++)
      {
        if (abyHsh[i] != (byte)(strPassword[i]))
        {
          return false;
        }
      }

      // The key salt at offsets 40 to 47 replaces the validation salt in the same buffer.
      strValidS = strPassword.Substring(40, 8);
      for (int i = 0; i < 8; i++)
      {
        abyHValidS[abyUP.Length + i] = (byte)strValidS[i];
      }
      // This hash is the AES key that decrypts UE.
      abyHsh = sha.ComputeHash(abyHValidS);
      PDFString pUE = m_oEncrypt["UE"] as PDFString;
      // UE must be exactly 32 characters, two AES blocks.
      if (pUE == null || pUE.Value.Length != 32)
        return false;
      String strKBase = pUE.Value;

      System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.None;
      aes.KeySize = 256;
      // AES-256 CBC with a zero IV and no padding, decrypting in place.
      System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(abyHsh, new byte[16]);
      byte[] abyEncK = GetStrAsBytes(strKBase);
      int length = abyEncK.Length;
      for (int n = 0, t = 0; t != length;)
      {
        int count = decryptor.TransformBlock(abyEncK, n, length - n, abyEncK, n);
        n += count;
        t += count;
      }

      // The decrypted bytes become the file key. The check has already passed on the hash
      // comparison above, so the key itself is not verified.
      m_abyKey = abyEncK;

      return true;
    }

    /// <summary>
    /// Iterated hash for revision 6. It starts from SHA-256 of input0, then repeats rounds that
    /// AES-encrypt 64 copies of the password, the current hash and input1, and hash the result with
    /// SHA-256, SHA-384 or SHA-512.
    /// </summary>
    private byte[] ComputeHash(byte[] password, byte[] input0, byte[] input1 = null)
    {
      System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create();
      System.Security.Cryptography.SHA384 sha384 = System.Security.Cryptography.SHA384.Create();
      System.Security.Cryptography.SHA512 sha512 = System.Security.Cryptography.SHA512.Create();
      byte[] i = sha256.ComputeHash(input0);
      byte[] iv = new byte[16];
      byte[] key = new byte[16];
      byte[] abyinputJ = null;
      // At least 64 rounds run. After that, the loop continues while the round number is below the
      // last byte of the newest ciphertext plus 32. For example, a last byte of 40 allows rounds
      // up to 71.
      for (int i_j = 0; i_j < 64 || (abyinputJ != null && i_j < abyinputJ[abyinputJ.Length - 1] + 32); i_j++)
      {
        // The current hash is 32, 48 or 64 bytes depending on which SHA ran in the last round, so
        // the size of the repeated unit changes between rounds.
        int size = password.Length + i.Length + (input1 != null ? input1.Length : 0);
        // 64 copies give a multiple of 64 bytes, so CBC without padding always works on whole
        // blocks.
        byte[] input = new byte[size * 64];
        for (int x = 0; x < 64; x++)
        {
          int y = x * size;
          System.Buffer.BlockCopy(password, 0, input, y, password.Length);
          System.Buffer.BlockCopy(i, 0, input, y + password.Length, i.Length);
          if (input1 != null)
            System.Buffer.BlockCopy(input1, 0, input, y + password.Length + i.Length, input1.Length);
        }

        System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
        aes.Mode = System.Security.Cryptography.CipherMode.CBC;
        aes.Padding = System.Security.Cryptography.PaddingMode.None;
        aes.KeySize = 128;
        System.Buffer.BlockCopy(i, 0, iv, 0, 16);
        System.Buffer.BlockCopy(i, 16, key, 0, 16);
        // CreateEncryptor takes the key first. The buffer named iv, bytes 0 to 15 of the hash, is
        // therefore the AES-128 key, and the buffer named key, bytes 16 to 31, is the IV.
        System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(iv, key);
        int length = input.Length;
        int t = 0;
        int n = 0;
        abyinputJ = new byte[length];
        while (n != length)
        {
          int count = encryptor.TransformBlock(input, t, length - t, abyinputJ, t);
          t += count;
          n += count;
        }

        // The sum of the first 16 ciphertext bytes, taken mod 3, picks the next hash: 0 for
        // SHA-256, 1 for SHA-384, 2 for SHA-512.
        uint E = 0;
        for (int j = 0; j < 16; j++)
        {
          E += abyinputJ[j];
        }

        uint mod = E % 3;
        System.Security.Cryptography.HashAlgorithm hasher;
        switch (mod)
        {
          default:
          case 0:
            hasher = sha256;
            break;
          case 1:
            hasher = sha384;
            break;
          case 2:
            hasher = sha512;
            break;
        }
        // The new hash feeds the next round's AES key, IV and input.
        i = hasher.ComputeHash(abyinputJ);
      }
      // Only the first 32 bytes are returned, whichever SHA produced the final value.
      byte[] tmp = new byte[32];
      System.Buffer.BlockCopy(i, 0, tmp, 0, 32);
      return tmp;
    }

    /// <summary>
    /// Works like the revision 5 check, but both hashes come from ComputeHash over the password and
    /// salt.
    /// </summary>
    private bool UserPasswordCheckRev6(String pPassword)
    {
      String strPassword = UserPassword;
      if (strPassword.Length < 48)
        return false;
      String strValidS = strPassword.Substring(32, 8);

      // Unlike the revision 5 check, the UTF-8 bytes are not cut to 127 here.
      byte[] abyUP = System.Text.Encoding.UTF8.GetBytes(pPassword);
      byte[] abyHValidS = new byte[abyUP.Length + 8];
      System.Buffer.BlockCopy(abyUP, 0, abyHValidS, 0, abyUP.Length);
      for (int i = 0; i < 8; i++)
      {
        abyHValidS[abyUP.Length + i] = (byte)strValidS[i];
      }

      //compute the hash using algorithm 2.B
      byte[] abyHsh = ComputeHash(abyUP, abyHValidS);

      for (int i = 0; i < 32; i++)
      {
        if (abyHsh[i] != (byte)(strPassword[i]))
        {
          return false;
        }
      }

      strValidS = strPassword.Substring(40, 8);
      for (int i = 0; i < 8; i++)
      {
        abyHValidS[abyUP.Length + i] = (byte)strValidS[i];
      }
      abyHsh = ComputeHash(abyUP, abyHValidS);

      PDFString pUE = m_oEncrypt["UE"] as PDFString;
      if (pUE == null || pUE.Value.Length != 32)
        return false;
      String strKBase = pUE.Value;

      System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.None;
      aes.KeySize = 256;
      System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(abyHsh, new byte[16]);
      byte[] encK = GetStrAsBytes(strKBase);
      int length = encK.Length;
      for (int n = 0, t = 0; t != length; )
      {
        int count = decryptor.TransformBlock(encK, n, length - n, encK, n);
        n += count;
        t += count;
      }

      // The decrypted UE becomes the file key, which Privileges and the AESV3 transforms use.
      m_abyKey = encK;

      return true;
    }

    /// <summary>
    /// Verifies O with SHA-256 over the password, a salt and U. On success it decrypts OE into the
    /// file key.
    /// </summary>
    private bool OwnerPasswordCheckRev5(String pPassword)
    {
      //If the pPassword provided is empty (not set), check against the user password.  
      if (pPassword == null || pPassword.Length == 0)
        if (m_strUser != null)
          pPassword = m_strUser;

      //compute the hash code using algorithm 2.B
      String strPassword = OwnerPassword;
      // O must have the 48-character layout.
      if (strPassword.Length < 48)
        return false;
      String strValidS = strPassword.Substring(32, 8);

      // The input is password, then 8 salt bytes, then the 48-character U, cut to 127 password
      // bytes like the user check.
      byte[] abyOP = Trunc(System.Text.Encoding.UTF8.GetBytes(pPassword), 127);
      byte[] abyUPt = GetStrAsBytes(UserPassword);
      byte[] abyHValidS = new byte[abyOP.Length + 8 + abyUPt.Length];
      System.Buffer.BlockCopy(abyOP, 0, abyHValidS, 0, abyOP.Length);
      // U is copied after the 8-byte gap that the loop below fills with the salt.
      System.Buffer.BlockCopy(abyUPt, 0, abyHValidS, abyOP.Length + 8, abyUPt.Length);
      for (int ix = 0; ix < 8; ix++)
      {
        abyHValidS[abyOP.Length + ix] = (byte)(strValidS[ix]);
      }
      System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create();
      byte[] hashcode = sha.ComputeHash(abyHValidS);

      for (int ix = 0; ix < 32; ix++)
      {
        if (hashcode[ix] != (byte)(strPassword[ix]))
        {
          return false;
        }
      }

      // The key salt replaces the validation salt, and the next hash becomes the AES key for OE.
      strValidS = strPassword.Substring(40, 8);
      for (int ix = 0; ix < 8; ix++)
      {
        abyHValidS[abyOP.Length + ix] = (byte)(strValidS[ix]);
      }
      hashcode = sha.ComputeHash(abyHValidS);
      // OE must be exactly 32 characters.
      PDFString pOE = m_oEncrypt["OE"] as PDFString;
      if (pOE == null || pOE.Value.Length != 32)
        return false;
      String strKBase = pOE.Value;

      System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.None;
      aes.KeySize = 256;
      System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(hashcode, new byte[16]);
      byte[] encK = GetStrAsBytes(strKBase);
      //Attempt a decryption to finish Algorithm 2.A
      int length = encK.Length;
      for (int n = 0, t = 0; t != length; )
      {
        int count = decryptor.TransformBlock(encK, n, length - n, encK, n);
        n += count;
        t += count;
      }

      m_abyKey = encK;

      return true;
    }

    /// <summary>
    /// The revision 6 owner check. Unlike revision 5 there is no fallback to the stored user
    /// password, so an empty string is checked as it is.
    /// </summary>
    private bool OwnerPasswordCheckRev6(String pPassword)
    {
      String strPassword = OwnerPassword;
      if (strPassword.Length < 48)
        return false;

      //compute the hash code using algorithm 2.B
      String strValidS = strPassword.Substring(32, 8);
      byte[] abyUPt = GetStrAsBytes(UserPassword);
      byte[] abyOP = Trunc(System.Text.Encoding.UTF8.GetBytes(pPassword), 127);

      byte[] abyHValidS = new byte[abyOP.Length + 8 + abyUPt.Length];
      System.Buffer.BlockCopy(abyOP, 0, abyHValidS, 0, abyOP.Length);
      System.Buffer.BlockCopy(abyUPt, 0, abyHValidS, abyOP.Length + 8, abyUPt.Length);
      for (int ix = 0; ix < 8; ix++)
      {
        abyHValidS[abyOP.Length + ix] = (byte)(strValidS[ix]);
      }
      // Passing U as the third argument matches how DeriveAES128Keys built O.
      byte[] hashcode = ComputeHash(abyOP, abyHValidS, abyUPt);

      for (int ix = 0; ix < 32; ix++)
      {
        if (hashcode[ix] != (byte)(strPassword[ix]))
        {
          return false;
        }
      }

      strValidS = strPassword.Substring(40, 8);
      for (int ix = 0; ix < 8; ix++)
      {
        abyHValidS[abyOP.Length + ix] = (byte)(strValidS[ix]);
      }
      hashcode = ComputeHash(abyOP, abyHValidS, abyUPt);
      PDFString pOE = m_oEncrypt["OE"] as PDFString;
      if (pOE == null || pOE.Value.Length != 32)
        return false;
      String strKBase = pOE.Value;

      System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();

      aes.Mode = System.Security.Cryptography.CipherMode.CBC;
      aes.Padding = System.Security.Cryptography.PaddingMode.None;
      aes.KeySize = 256;
      System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(hashcode, new byte[16]);

      byte[] encK = GetStrAsBytes(strKBase);
      //Attempt a decryption to finish Algorithm 2.A
      int length = encK.Length;
      for (int n = 0, t = 0; t != length; )
      {
        int count = decryptor.TransformBlock(encK, n, length - n, encK, n);
        n += count;
        t += count;
      }

      // The decrypted OE becomes the file key.
      m_abyKey = encK;

      return true;
    }

    /// <summary>
    /// Computes the key to encrypt data with based on user input and document's ID
    /// </summary>
    /// <remarks>
    /// Must be called before any encryption or decryption can be accomplished.  
    /// Call when new keys are generated (for example setting privileges on new documents)
    /// </remarks>
    /// <param name="pPassword">User password used to encrypt the document.</param>
    public void SetKey(String pPassword)
		{
			//Algorithm 3.2
			//Step a) Already stored in this instance

			//Step b)
      StringBuilder builder = new StringBuilder();
      // The user password is padded and cut to 32 characters, like every other revision 2 to 4
      // input.
      if (pPassword.Length < 32)
      {
        pPassword += s_strPadding;
      }
      pPassword = pPassword.Substring(0, 32);
      builder.Append(pPassword);

			//Step c)
			builder.Append(OwnerPassword);

			//Step d)
			uint P = (uint)Privileges;
			// P is appended low byte first. For example, 0xFFFFF0C0 contributes C0 F0 FF FF.
			builder.Append((char)(P & 0xff));
			builder.Append((char)((P >> 8) & 0xff));
			builder.Append((char)((P >> 16) & 0xff));
			builder.Append((char)((P >> 24) & 0xff));

			//Step e)
      if (m_aID != null && m_aID[0] != null)
        builder.Append((m_aID[0] as PDFString).Value);

			//Step f)
			int rev = Revision;
			// Only revision 4 with EncryptMetadata false appends four FF bytes.
			if ((!EncryptMetadata) && rev == 4)
			{
				builder.Append((char)(0xff));
				builder.Append((char)(0xff));
				builder.Append((char)(0xff));
				builder.Append((char)(0xff));
			}
			string fill = builder.ToString();

			//Step g) 
			int length = Length;
			// The same key-length rule as GetOwnerPassword: 40 bits gives 5 bytes, 128 gives 16.
			int key_length = length == 256 ? length / 16 : length / 8;
			
			// The digest is 16 bytes, so key_length cannot usefully go above 16.
			byte[] hash = BBMD5.ComputeHash(GetStrAsBytes(fill));
			//Step h) If Revision > 3 & meta data encrypted
			if(rev >= 3)
			{
				//Step i) For 50 times hash the first bytes of the given hash
				for(int i = 0; i < 50; i++)
				{
					// From revision 3 on, there are 50 more rounds over the first key_length
					// bytes.
					hash = BBMD5.ComputeHash(hash, 0, key_length);
				}
			}
			//Step j)
			m_abyKey = new byte[key_length];
			// The file key is the first key_length bytes of the final digest, for example 5 bytes
			// for a 40-bit document.
			Array.Copy(hash, 0, m_abyKey, 0, key_length);
		}

    /// <summary>
    /// Performs decryption of a Block or XRef
    /// </summary>
    /// <param name="pXRef"></param>
    /// <param name="pPdfObj"></param>
    public void Transform(PDFXRef pXRef, PDFObject pPdfObj)
    {
      // With the prompt still on, no key is known, so objects are passed through unchanged and
      // their flag is not touched.
      if (m_bPromptPassword)
        return;

      // A stream has its data transformed, then the strings in its dictionary.
      if (pPdfObj is PDFStream)
      {
        PDFStream pStream = pPdfObj as PDFStream;
        EncryptStream(pXRef, pStream);
        EncryptDictionary(pXRef, pStream);
      }
      else if (pPdfObj is PDFDictionary && m_oEncrypt != null && !pXRef.GetXRef().Equals(m_oEncrypt.GetXRef()))
      {
        // The Encrypt dictionary itself is skipped, so its O, U and other strings are never
        // transformed.
        EncryptDictionary(pXRef, pPdfObj as PDFDictionary);
      }
      else if (pPdfObj is PDFArray)
      {
        // Arrays and strings are walked with the same recursion used for dictionary values.
        EncryptArray(pXRef, pPdfObj as PDFArray);
      }
      else if (pPdfObj is PDFString)
      {
        EncryptString(pXRef, pPdfObj as PDFString);
      }

      // The flag is flipped after every call, even when the object matched no branch. The AES
      // helpers read it before the flip: true means encrypt, false means decrypt.
      pXRef.IsEncrypted = !pXRef.IsEncrypted;

    }

    private void EncryptStream(PDFXRef pXRef, PDFStream pStream)
    {
      if (pStream != null)
      {
        // A null stream filter name, meaning a version other than 4 or 5, always means RC4 with
        // the file key.
        if (m_strCryptStrm == null)
        {
          EncryptStreamRC4(pXRef, pStream);
          return;
        }

        // StmF is the default, but a stream whose Filter is Crypt uses the name from its
        // DecodeParms, or Identity when none is given.
        string strFilter = m_strCryptStrm;
        PDFObject pObjFilter = pStream["Filter"];
        if (pObjFilter is PDFName)
        {
          if ((pObjFilter as PDFName).Value == "Crypt") //Crypt Data
          {
            strFilter = "Identity";
            PDFDictionary pDP = pStream["DecodeParms"] as PDFDictionary;
            if (pDP != null)
            {
              PDFName pNameCrypt = pDP["Name"] as PDFName;
              if (pNameCrypt != null)
                strFilter = pNameCrypt.Value;
            }
          }
        }
        else if (pObjFilter is PDFArray)
        {
          // With a filter array, Crypt counts only as the first filter, and its name comes from
          // the first DecodeParms entry.
          PDFArray pArrFilter = pObjFilter as PDFArray;
          if (pArrFilter.Length > 0)
          {
            PDFName pNameCrypt = pArrFilter[0] as PDFName;
            if (pNameCrypt != null && pNameCrypt.Value == "Crypt") //Crypt Data
            {
              strFilter = "Identity";
              PDFArray pArrDP = pStream["DecodeParms"] as PDFArray;
              if (pArrDP != null && pArrDP.Length > 0)
              {
                PDFDictionary pDP = pArrDP[0] as PDFDictionary;
                if (pDP != null)
                {
                  PDFName pNameCryptIn = pDP["Name"] as PDFName;
                  if (pNameCryptIn != null)
                    strFilter = pNameCryptIn.Value;
                }
              }
            }
          }
        }

        DocSecurityCryptFilter pCFilter;
        switch (strFilter)
        {
          case "Identity":
            return;
          default:
            pCFilter = null;
            // A filter name that is not in the table leaves the stream unchanged.
            if (m_dctCryptFilters.TryGetValue(strFilter, out pCFilter))
            {
              // CFM decides the cipher: None or an unknown value leaves data alone, V2 uses RC4,
              // AESV2 uses a per-object AES key and AESV3 uses the file key directly.
              switch (pCFilter.CFM)
              {
                default:
                case DocSecurityCryptFilter.CFMEnum.None:
                break;
                case DocSecurityCryptFilter.CFMEnum.V2:
                EncryptStreamRC4(pXRef, pStream);
                break;
                case DocSecurityCryptFilter.CFMEnum.AESV2:
                EncryptStreamAES(pXRef, pStream, pCFilter.Length);
                break;
                case DocSecurityCryptFilter.CFMEnum.AESV3:
                EncryptStreamAES256(pXRef, pStream, pCFilter.Length);
                break;
              }
            }
            break;
        }
      }
    }

    private void EncryptStreamRC4(PDFXRef pXRef, PDFStream pStream)
    {
      if (pStream != null)
      {
        //Step a
        //m_abyKey.Length is a 16-byte MD5 hash
        //so add 5 bytes to the end and MD5
        int len = m_abyKey.Length;
        // The per-object key source is the file key plus the low 3 bytes of the object number and
        // the low 2 bytes of the generation. For example, object 12 generation 0 appends 0C 00 00
        // 00 00.
        byte[] extra = new byte[len + 5];
        m_abyKey.CopyTo(extra, 0);
        extra[len] = (byte)(pXRef.Index & 0xff);
        extra[len + 1] = (byte)((pXRef.Index >> 8) & 0xff);
        extra[len + 2] = (byte)((pXRef.Index >> 16) & 0xff);
        extra[len + 3] = (byte)(pXRef.Generation & 0xff);
        extra[len + 4] = (byte)((pXRef.Generation >> 8) & 0xff);

        byte[] temp = BBMD5.ComputeHash(extra);
        // The per-object key is the first n + 5 bytes of the MD5 digest, capped at 16. A 5-byte
        // file key gives 10 bytes, and a 16-byte file key gives 16.
        int newlen = len + 5 > 16 ? 16 : len + 5;
        byte[] newRecoveredKey = new byte[newlen];

        //Step b
        Array.Copy(temp, 0, newRecoveredKey, 0, newlen);

        //Step c
        m_oCrypto.SetKey(newRecoveredKey);

        // RC4 encryption and decryption are the same operation, done in place, so one call serves
        // both directions.
        m_oCrypto.ComputeData(pStream.Data);
      }
    }

    private void EncryptStreamAES(PDFXRef pXRef, PDFStream pStream, int iKeyLength)
    {
      if (pStream != null)
      {
        //Step a
        //m_abyKey.Length is a 16-byte MD5 hash
        //so add 5 bytes + 4 bytes "salT" to the end and MD5
        int len = m_abyKey.Length;
        // AESV2 appends the four bytes s, A, l, T after the object number and generation before
        // hashing.
        byte[] extra = new byte[len + 5 + 4];
        m_abyKey.CopyTo(extra, 0);
        extra[len] = (byte)(pXRef.Index & 0xff);
        extra[len + 1] = (byte)((pXRef.Index >> 8) & 0xff);
        extra[len + 2] = (byte)((pXRef.Index >> 16) & 0xff);
        extra[len + 3] = (byte)(pXRef.Generation & 0xff);
        extra[len + 4] = (byte)((pXRef.Generation >> 8) & 0xff);
        extra[len + 5] = (byte)'s';
        extra[len + 6] = (byte)'A';
        extra[len + 7] = (byte)'l';
        extra[len + 8] = (byte)'T';

        byte[] temp = BBMD5.ComputeHash(extra);
        int newlen = len + 5 > 16 ? 16 : len + 5;
        byte[] newRecoveredKey = new byte[newlen];

        //Step b
        Array.Copy(temp, 0, newRecoveredKey, 0, newlen);

        System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
        // A key length of 16 or less is taken as bytes and turned into bits (16 becomes 128). A
        // larger value is taken as bits. Zero keeps the default.
        if (iKeyLength > 0)
          aes.KeySize = iKeyLength <= 16 ? (iKeyLength * 8) : iKeyLength;
        // The data is trimmed to its stated length before the transform.
        pStream.TrimToLength(m_oDoc, false);
        if (pXRef.IsEncrypted)
        {
          // Encryption uses the IV from GetInitialVector. Decryption takes the IV from the first
          // 16 bytes of the data.
          byte[] init = pStream.Data.GetInitialVector();
          System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(newRecoveredKey, init);
          pStream.Data.Encrypt(encryptor, init);
        }
        else
        {
          byte[] abyIV = pStream.Data.SubBlock(0, 16).ToByteArray();
          System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(newRecoveredKey, abyIV);
          pStream.Data.Decrypt(decryptor);
        }
        // Length is rewritten because adding or removing the IV and the padding changes the data
        // size.
        pStream["Length"] = new PDFNumber((int)pStream.Data.Length);
      }
    }

    private void EncryptStreamAES256(PDFXRef pXRef, PDFStream pStream, int iKeyLength)
    {
      if (pStream != null)
      {
        // AESV3 streams use the 32-byte file key directly, with no per-object key.
        System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
        aes.Mode = System.Security.Cryptography.CipherMode.CBC;
        aes.KeySize = 256;

        pStream.TrimToLength(m_oDoc, false);
        if (pXRef.IsEncrypted)
        {
          byte[] init = pStream.Data.GetInitialVector();
          System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(m_abyKey, init);
          pStream.Data.Encrypt(encryptor, init);
        }
        else
        {
          byte[] abyIV = pStream.Data.SubBlock(0, 16).ToByteArray();
          System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(m_abyKey, abyIV);
          pStream.Data.Decrypt(decryptor);
        }
        pStream["Length"] = new PDFNumber((int)pStream.Data.Length);
      }
    }

    private void EncryptDictionary(PDFXRef pXRef, PDFDictionary pDict)
    {
      if (pDict != null)
      {
        PDFName pType = pDict["Type"] as PDFName;
        // In a signature dictionary (Type Sig) the Contents string is skipped and is left as it
        // is.
        bool bIsSigDict = pType != null && pType.Value == "Sig";

        ICollection<string> pKeys = pDict.GetKeys();
        foreach (string strKey in pKeys)
        {
          if (bIsSigDict && strKey == "Contents")
            continue;

          // Nested dictionaries and arrays are walked recursively. Only strings are transformed,
          // and numbers, names and references are left unchanged.
          PDFObject pObj = pDict[strKey];
          if (pObj is PDFDictionary)
          {
            EncryptDictionary(pXRef, pObj as PDFDictionary);
          }
          else if (pObj is PDFArray)
          {
            EncryptArray(pXRef, pObj as PDFArray);
          }
          else if (pObj is PDFString)
          {
            EncryptString(pXRef, pObj as PDFString);
          }
        }
      }
    }

    private void EncryptArray(PDFXRef pXRef, PDFArray pArr)
    {
      if (pArr != null)
      {
        int len = pArr.Length;
        for (int i = 0; i < len; i++)
        {
          // Every element is visited in order, with the same rules as dictionary values.
          PDFObject pObj = pArr[i];
          if (pObj is PDFDictionary)
          {
            EncryptDictionary(pXRef, pObj as PDFDictionary);
          }
          else if (pObj is PDFArray)
          {
            EncryptArray(pXRef, pObj as PDFArray);
          }
          else if (pObj is PDFString)
          {
            EncryptString(pXRef, pObj as PDFString);
          }
        }
      }
    }

    private void EncryptString(PDFXRef pXRef, PDFString pStr)
    {
      if (pStr != null)
      {
        // Strings always use StrF. Unlike streams, they have no per-object Crypt override.
        if (m_strCryptStr == null)
        {
          EncryptStringRC4(pXRef, pStr);
          return;
        }

        // Identity and unknown filter names leave the string unchanged.
        switch (m_strCryptStr)
        {
          case "Identity":
            return;
          default:
            DocSecurityCryptFilter pCFilter;
            if (m_dctCryptFilters.TryGetValue(m_strCryptStr, out pCFilter))
            {
              switch (pCFilter.CFM)
              {
                default:
                case DocSecurityCryptFilter.CFMEnum.None:
                break;
                case DocSecurityCryptFilter.CFMEnum.V2:
                EncryptStringRC4(pXRef, pStr);
                break;
                case DocSecurityCryptFilter.CFMEnum.AESV2:
                EncryptStringAES(pXRef, pStr, pCFilter.Length);
                break;
                case DocSecurityCryptFilter.CFMEnum.AESV3:
                EncryptStringAES256(pXRef, pStr, pCFilter.Length);
                break;
              }
            }
            break;
        }
      }
    }

    private void EncryptStringRC4(PDFXRef pXRef, PDFString pStr)
    {
      if (pStr != null)
      {
        //Step a
        //m_abyKey.Length is a 16-byte MD5 hash
        //so add 5 bytes to the end and MD5
        int len = m_abyKey.Length;
        // The same per-object key as EncryptStreamRC4.
        byte[] extra = new byte[len + 5];
        m_abyKey.CopyTo(extra, 0);
        extra[len] = (byte)(pXRef.Index & 0xff);
        extra[len + 1] = (byte)((pXRef.Index >> 8) & 0xff);
        extra[len + 2] = (byte)((pXRef.Index >> 16) & 0xff);
        extra[len + 3] = (byte)(pXRef.Generation & 0xff);
        extra[len + 4] = (byte)((pXRef.Generation >> 8) & 0xff);

        byte[] temp = BBMD5.ComputeHash(extra);
        int newlen = len + 5 > 16 ? 16 : len + 5;
        byte[] newRecoveredKey = new byte[newlen];

        //Step b
        Array.Copy(temp, 0, newRecoveredKey, 0, newlen);

        //Step c
        m_oCrypto.SetKey(newRecoveredKey);

        byte[] abyPdfObj = GetStrAsBytes(pStr.Value);

        m_oCrypto.ComputeData(abyPdfObj);

        // The string's characters are replaced by the transformed bytes, one byte per character.
        pStr.Value = GetBytesAsStr(abyPdfObj);
      }
    }

    private void EncryptStringAES(PDFXRef pXRef, PDFString pStr, int iKeyLength)
    {
      // Any exception during the transform is reported through PDFUtil.Report.Err, and the string
      // keeps the value it had before the failure.
      try
      {
        if (pStr != null)
        {
          //Step a
          //m_abyKey.Length is a 16-byte MD5 hash
          //so add 5 bytes + 4 bytes "salT" to the end and MD5
          int len = m_abyKey.Length;
          byte[] extra = new byte[len + 5 + 4];
          m_abyKey.CopyTo(extra, 0);
          extra[len] = (byte)(pXRef.Index & 0xff);
          extra[len + 1] = (byte)((pXRef.Index >> 8) & 0xff);
          extra[len + 2] = (byte)((pXRef.Index >> 16) & 0xff);
          extra[len + 3] = (byte)(pXRef.Generation & 0xff);
          extra[len + 4] = (byte)((pXRef.Generation >> 8) & 0xff);
          extra[len + 5] = (byte)'s';
          extra[len + 6] = (byte)'A';
          extra[len + 7] = (byte)'l';
          extra[len + 8] = (byte)'T';

          byte[] temp = BBMD5.ComputeHash(extra);
          int newlen = len + 5 > 16 ? 16 : len + 5;
          byte[] newRecoveredKey = new byte[newlen];

          //Step b
          Array.Copy(temp, 0, newRecoveredKey, 0, newlen);

          System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();

          //default to 16bytes!
          if (iKeyLength > 0)
            aes.KeySize = iKeyLength <= 16 ? (iKeyLength * 8) : iKeyLength;
          // When the flag is true, the string is encrypted with a fresh random IV. The new value
          // is the 16 IV characters followed by the ciphertext.
          if (pXRef.IsEncrypted)
          {
            byte[] init = GetInitVector();
            System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(newRecoveredKey, init);
            string val = pStr.Value;
            int cnt = val.Length;
            byte[] data = GetStrAsBytes(val);
            // The default PKCS7 padding always adds 1 to 16 bytes. For example, 20 characters
            // become 32 bytes and 16 characters also become 32.
            int size = ((cnt / 16) + 1) * 16;
            MemoryStream msEncrypt = new MemoryStream(size);
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

            csEncrypt.Write(data, 0, cnt);
            csEncrypt.FlushFinalBlock();
            msEncrypt.Position = 0;

            byte[] all = msEncrypt.ToArray();

            StringBuilder bldr = new StringBuilder();
            for (int i = 0; i < 16; i++)
            {
              bldr.Append((char)init[i]);
            }
            for (int i = 0; i < size; i++)
            {
              bldr.Append((char)all[i]);
            }
            pStr.Value = bldr.ToString();
            csEncrypt.Close();
          }
          else
          {
            string val = pStr.Value;
            // A value whose length is not a whole number of 16-byte blocks is left unchanged.
            if ((val.Length % 16) != 0)
              return;

            // The IV is the first 16 characters, and the rest is ciphertext.
            byte[] init = new byte[16];
            for (int i = 0; i < 16; i++)
            {
              init[i] = (byte)val[i];
            }

            System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(newRecoveredKey, init);
            int cnt = val.Length - 16;
            MemoryStream msDecrypt = new MemoryStream(cnt);
            for (int i = 16; i < val.Length; i++)
            {
              msDecrypt.WriteByte((byte)val[i]);
            }
            msDecrypt.Position = 0;

            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
            byte[] data = new byte[cnt];
            int iRead = 0;
            // Reads until Read returns 0. iRead then counts the plaintext bytes left after padding
            // is removed: a 48-character value holding 20 padded bytes gives 20.
            for (int c = -1; c != 0; )
              iRead += (c = csDecrypt.Read(data, iRead, cnt - iRead));

            string result = GetBytesAsStr(data);
            pStr.Value = result.Substring(0, iRead);
          }
        }
      }
      catch(Exception ex)
      {
        PDFUtil.Report.Err(ex);
      }
    }

    private void EncryptStringAES256(PDFXRef pXRef, PDFString pStr, int iKeyLength)
    {
      if (pStr != null)
      {
        // AESV3 strings use the file key directly and keep the same layout of 16 IV characters
        // followed by ciphertext.
        System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
        aes.Mode = System.Security.Cryptography.CipherMode.CBC;
        aes.KeySize = 256;
        // There is no catch here, so an exception from the transform reaches the caller of
        // Transform.
        if (pXRef.IsEncrypted)
        {
          byte[] init = GetInitVector();
          System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(m_abyKey, init);
          string val = pStr.Value;
          int cnt = val.Length;
          byte[] data = GetStrAsBytes(val);
          int size = ((cnt / 16) + 1) * 16;
          MemoryStream msEncrypt = new MemoryStream(size);
          CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);

          csEncrypt.Write(data, 0, cnt);
          csEncrypt.FlushFinalBlock();
          msEncrypt.Position = 0;

          byte[] all = msEncrypt.ToArray();

          StringBuilder bldr = new StringBuilder();
          for (int i = 0; i < 16; i++)
          {
            bldr.Append((char)init[i]);
          }
          for (int i = 0; i < size; i++)
          {
            bldr.Append((char)all[i]);
          }
          pStr.Value = bldr.ToString();
          csEncrypt.Close();
        }
        else
        {
          string val = pStr.Value;
          if ((val.Length % 16) != 0)
            return;

          byte[] init = new byte[16];
          for (int i = 0; i < 16; i++)
          {
            init[i] = (byte)val[i];
          }

          System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor(m_abyKey, init);
          int cnt = val.Length - 16;
          MemoryStream msDecrypt = new MemoryStream(cnt);
          for (int i = 16; i < val.Length; i++)
          {
            msDecrypt.WriteByte((byte)val[i]);
          }
          msDecrypt.Position = 0;

          CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
          byte[] data = new byte[cnt];
          int len = 0;
          // Loops until the decrypting stream is exhausted. len is the plaintext length after
          // padding is removed.
          for (int c = -1; c != 0; )
            len += (c = csDecrypt.Read(data, len, cnt - len));

          string result = GetBytesAsStr(data);
          pStr.Value = result.Substring(0, len);
        }
      }
    }

    /// <summary>
    /// Gets a random 16 byte IV
    /// </summary>
    internal static byte[] GetInitVector()
    {
      // Returns 16 fresh random bytes on every call, so no two encrypted strings share an IV.
      byte[] iv = new byte[16];
      using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
      {
        rng.GetBytes(iv);
      }
      return iv;
    }

    internal void ReInitDoc()
    {
      // Reloads the Encrypt dictionary through its xref, so this handler follows the document's
      // current block after the document has been reinitialised.
      m_oEncrypt = m_oDoc.Block(m_oEncrypt.GetXRef()) as PDFDictionary;
    }

    internal void DocSwitchTabBegin()
    {
      // Activates the FileOpen handler. Documents without it are unaffected.
      if (m_oFileHandler != null)
        m_oFileHandler.Activate();
    }

    internal void DocSwitchTabEnd()
    {
      // Closes the FileOpen handler. Documents without it are unaffected.
      if (m_oFileHandler != null)
        m_oFileHandler.Close();
    }
    #endregion //Methods
  }
}
