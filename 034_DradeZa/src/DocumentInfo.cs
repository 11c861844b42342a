using System;
using System.Collections.Generic;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Properties;

namespace DradeZa
{
    /// <summary>
    /// Provides ability to view/manipulate a <see cref="DocumentInfo"/> entries
    /// </summary>
    public class DocumentInfo
    {

        #region Private Variables
        /// <summary>
        /// Title key
        /// </summary>
        private const string KEY_TITLE = "Title";

        /// <summary>
        /// Author key
        /// </summary>
        private const string KEY_AUTHOR = "Author";

        /// <summary>
        /// Subject key
        /// </summary>
        private const string KEY_SUBJECT = "Subject";

        /// <summary>
        /// Keywords key
        /// </summary>
        private const string KEY_KEYWORDS = "Keywords";

        /// <summary>
        /// Creator key
        /// </summary>
        private const string KEY_CREATOR = "Creator";

        /// <summary>
        /// Producer key
        /// </summary>
        private const string KEY_PRODUCER = "Producer";

        /// <summary>
        /// Creation date key
        /// </summary>
        private const string KEY_CREATIONDATE = "CreationDate";

        /// <summary>
        /// Modified date Key
        /// </summary>
        private const string KEY_MODDATE = "ModDate";

        /// <summary>
        /// Trapped Key
        /// </summary>
        private const string KEY_TRAPPED = "Trapped";

        // The Document
        private Document m_oDoc;

        // Underlying data
        private PDFDictionary m_oDict;

        // List of Standard Information entries
        private List<string> m_oStandardList;

        #endregion Private Variables

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pInformation">Information Entry</param>
        internal DocumentInfo(Document pDoc, PDFObject pInformation)
        {
            m_oDoc = pDoc;

            m_oDict = m_oDoc.GetXRefItem(pInformation) as PDFDictionary;
            m_oStandardList = new List<string>(STANDARD_ENTRIES);
        }

        #region Public Properties

        /// <summary>
        /// Unique identifier of this DocumentInfo
        /// </summary>
        public string Key { get { return m_oDoc.Key + m_oDict.Key; } }

        /// <summary>
        /// Get the underlying dictionary
        /// </summary>
        internal PDFDictionary Dict { get { return m_oDict; } }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Reloads the list of DocumentInfo in case of major changes were made
        /// </summary>
        public void ReloadList()
        {
            if (m_oDict != null)
            {
                // Re-reads the dictionary through its reference so this object sees edits made
                // through the document.
                m_oDict = m_oDoc.GetXRefItem(m_oDict.PDFXRefPtr) as PDFDictionary;
                // A null key tells listeners that any entry may have changed.
                m_oDoc.Documents.DoPropertyChanged(m_oDoc, this, null);
            }
        }

        /// <summary>
        /// Sets the key and value for the pKey entry
        ///     Key must be a valid pdf name that starts with / and is followed by a string
        ///     i.e. /Title, /Author, Producer, CreationDate
        ///     if pKey is null, function does nothing
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="pValue">Value</param>
        public void SetInfo(string pKey, string pValue)
        {
            if (pKey == null)
            {
                return;
            }
            if (pValue == null)
            {
                pValue = "";
            }

            // For non-ASCII characters, we need to encode the key as UTF-8 then write it as a string.
            byte[] aDecodedBytes = Encoding.UTF8.GetBytes(pKey); // bytes corresponding to the actual characters, using standard Unicode encoding
            // Keys are stored as raw UTF-8 bytes wrapped in a string, so "Title" stays "Title" but
            // a non-ASCII key becomes one char per byte; GetInfo and the Get*Info methods apply
            // the same wrapping or its reverse, and all must stay in step or lookups miss.
            pKey = PDFUtil.ByteToStr(aDecodedBytes); // special string to wrap the raw bytes

            PDFTextString oTextString = new PDFTextString(pValue);
            PDFString oString = oTextString.Encode();

            // Text that needs Unicode is written as a hex string; plain text stays a normal
            // literal string.
            if (oTextString.Unicode)
            {
                oString.EncodeEnum = PDFStringEncodeEnum.HEX;
            }
            else
            {
                oString.EncodeEnum = PDFStringEncodeEnum.NORMAL;
            }

            PDFXRef pXRef;

            // With no info dictionary yet, a new one is created and added, so the first SetInfo
            // call on a document without one creates it.
            if (m_oDict != null)
            {
                pXRef = m_oDoc.Edit(m_oDict.PDFXRefPtr);
            }
            else
            {
                m_oDict = new PDFDictionary();
                pXRef = m_oDoc.Add(m_oDict);
            }

            // The document is pointed at this dictionary's reference before the entry is changed,
            // in both the edit and the new-dictionary cases.
            m_oDoc.UpdateDocInfo(pXRef);

            // Setting an existing key replaces its value; an empty string is stored rather than
            // removing the entry when pValue was null.
            m_oDict[pKey] = oString;

            // Listeners get the wrapped key, not the caller's original text, which differs for
            // non-ASCII keys.
            m_oDoc.Documents.DoPropertyChanged(m_oDoc, this, pKey);
        }

        /// <summary>
        /// Attempt to return the decoded and decrypted string for the value of the entry with the given pKey.
        /// If this fails, the problem string will be passed through the decoding/decrypting and set as the info.
        /// </summary>
        /// <param name="pKey">The key value of the info entry to find</param>
        /// <returns>the decoded and decrypted string associated with the given key, or null if no such entry is present</returns>
        public string GetInfoChecked(string pKey)
        {
            string pOrig = GetInfo(pKey, false);
            // Reads the stored value twice, raw and decoded; if they differ the decoded text is
            // written back, so calling this can change the document and raise a property-changed
            // event.
            string pDecodedDecrypted = GetInfo(pKey, true);

            // Ordinal comparison so any byte-level difference, including case or culture-equal
            // forms, triggers the rewrite.
            if (string.Compare(pOrig, pDecodedDecrypted, StringComparison.Ordinal) != 0)
            {
                // When the entry is missing both reads are null, so nothing is written and null is
                // returned.
                SetInfo(pKey, pDecodedDecrypted);
            }

            return pDecodedDecrypted;
        }

        /// <summary>
        /// Returns the information stored in the defined key
        /// </summary>
        /// <param name="pKey">Pdf string, should start with "/"</param>
        /// <returns>Value of the key; returns null if pKey does not exist</returns>
        public string GetInfo(string pKey)
        {
            return GetInfo(pKey, true);
        }

        public string GetInfo(string pKey, bool pDecode)
        {
            if (pKey == null) return null;

            if (m_oDict == null) return null;

            // For non-ASCII characters, we need to encode the key as UTF-8 with special string wrapper
            byte[] aDecodedBytes = Encoding.UTF8.GetBytes(pKey); // bytes corresponding to the actual characters, using standard Unicode encoding
            // Must match the wrapping done in SetInfo, otherwise a non-ASCII key written there can
            // never be found here.
            pKey = PDFUtil.ByteToStr(aDecodedBytes); // special string to wrap the raw bytes

            PDFString oString = m_oDict[pKey] as PDFString;

            if (oString != null)
            {
                if (pDecode)
                {
                    // Decrypt and decode from our weird special encoding of the Unicode string
                    PDFTextString decryptedString = new PDFTextString(oString);
                    return decryptedString.Value;
                }
                else
                {
                    return oString.Value;
                }
            }

            // Entries such as Trapped may be stored as names rather than strings; their value is
            // returned as is, ignoring pDecode.
            PDFName pName = m_oDict[pKey] as PDFName;

            if (pName != null)
            {
                return pName.Value;
            }

            // Entries of any other type read as if absent.
            return null;
        }

        /// <summary>
        /// Sets the key and value for the pKey entry
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="pValue">Value</param>
        public void SetInfo(DocumentInfoStandardEnu pKey, string pValue)
        {
            string strPKey = null;

            switch (pKey)
            {
                case DocumentInfoStandardEnu.Author:
                    strPKey = KEY_AUTHOR;
                    break;

                case DocumentInfoStandardEnu.Creator:
                    strPKey = KEY_CREATOR;
                    break;

                case DocumentInfoStandardEnu.Keywords:
                    strPKey = KEY_KEYWORDS;
                    break;

                case DocumentInfoStandardEnu.Producer:
                    strPKey = KEY_PRODUCER;
                    break;

                case DocumentInfoStandardEnu.Subject:
                    strPKey = KEY_SUBJECT;
                    break;

                case DocumentInfoStandardEnu.Title:
                    strPKey = KEY_TITLE;
                    break;

                case DocumentInfoStandardEnu.Trapped:
                    strPKey = KEY_TRAPPED;
                    break;
            }

            // An enum value outside the switch leaves the key null, and SetInfo then does nothing.
            SetInfo(strPKey, pValue);
        }

        /// <summary>
        /// Attempt to return the decoded and decrypted string for the value of the entry with the given pKey.
        /// If this fails, the problem string will be passed through the decoding/decrypting and set as the info.
        /// </summary>
        /// <param name="pKey">The key value of the info entry to find</param>
        /// <returns>the decoded and decrypted string associated with the given key, or null if no such entry is present</returns>
        public string GetInfoChecked(DocumentInfoStandardEnu pKey)
        {
            string strPKey = null;

            switch (pKey)
            {
                case DocumentInfoStandardEnu.Author:
                    strPKey = KEY_AUTHOR;
                    break;

                case DocumentInfoStandardEnu.Creator:
                    strPKey = KEY_CREATOR;
                    break;

                case DocumentInfoStandardEnu.Keywords:
                    strPKey = KEY_KEYWORDS;
                    break;

                case DocumentInfoStandardEnu.Producer:
                    strPKey = KEY_PRODUCER;
                    break;

                case DocumentInfoStandardEnu.Subject:
                    strPKey = KEY_SUBJECT;
                    break;

                case DocumentInfoStandardEnu.Title:
                    strPKey = KEY_TITLE;
                    break;

                case DocumentInfoStandardEnu.Trapped:
                    strPKey = KEY_TRAPPED;
                    break;
            }

            // An unmapped enum value gives a null key, so the result is null.
            return GetInfoChecked(strPKey);
        }

        /// <summary>
        /// Returns the information stored in the defined key
        /// </summary>
        /// <param name="pKey">Enum value of the info entry</param>
        /// <returns>value of the key entry</returns>
        public string GetInfo(DocumentInfoStandardEnu pKey)
        {
            string strPKey = null;

            switch (pKey)
            {
                case DocumentInfoStandardEnu.Author:
                    strPKey = KEY_AUTHOR;
                    break;

                case DocumentInfoStandardEnu.Creator:
                    strPKey = KEY_CREATOR;
                    break;

                case DocumentInfoStandardEnu.Keywords:
                    strPKey = KEY_KEYWORDS;
                    break;

                case DocumentInfoStandardEnu.Producer:
                    strPKey = KEY_PRODUCER;
                    break;

                case DocumentInfoStandardEnu.Subject:
                    strPKey = KEY_SUBJECT;
                    break;

                case DocumentInfoStandardEnu.Title:
                    strPKey = KEY_TITLE;
                    break;

                case DocumentInfoStandardEnu.Trapped:
                    strPKey = KEY_TRAPPED;
                    break;

                case DocumentInfoStandardEnu.Locale:
                    strPKey = "Locale"; // the entry Document writes on save (APreferences.SaveLocale)
                    break;
            }

            // An unmapped enum value gives a null key, so the result is null.
            return GetInfo(strPKey);
        }

        /// <summary>
        /// Returns the formatted modify date
        /// </summary>
        public string FormattedModDate
        {
            get { return GetFormattedDate(KEY_MODDATE); }
        }

        /// <summary>
        /// Returns the formatted creation date
        /// </summary>
        public string FormattedCreationDate
        {
            get { return GetFormattedDate(KEY_CREATIONDATE); }
        }

        /// <summary>
        /// Returns the creation date
        /// </summary>
        internal PDFDate CreationDate 
        { 
            get 
            {
                // The null-conditional makes a missing info dictionary read as no date rather than
                // throw.
                var s = m_oDict?[KEY_CREATIONDATE] as PDFString;
                if (s == null) return null;

                return new PDFDate(s); 
            } 
        }

        /// <summary>
        /// Returns the modified date
        /// </summary>
        internal PDFDate ModifyDate
        { 
            get 
            {
                var s = m_oDict?[KEY_MODDATE] as PDFString;
                if (s == null) return null;

                return new PDFDate(s); 
            } 
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the formatted date specified by the defined key
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <returns>Formatted date</returns>
        private string GetFormattedDate(string pKey)
        {
            if (m_oDict == null) return null;

            PDFString oString = m_oDict[pKey] as PDFString;

            if (oString == null) return null;

            PDFDate oPDFDate = new PDFDate(oString);
            // "g" is the current culture's short date and short time pattern, so the text varies
            // by culture.
            return oPDFDate.DateTime.ToString("g");
        }

        /// <summary>
        /// Returns the date specified by the defined key
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <returns>Formatted date</returns>
        public string GetFormattedDateFromKey(string pKey)
        {
            // Keys other than the two date keys yield an empty string, while a date key with no
            // entry yields null.
            string strDate = "";
            switch(pKey)
            {
                case KEY_CREATIONDATE:
                    strDate = FormattedCreationDate;
                    break;
                case KEY_MODDATE:
                    strDate = FormattedModDate;
                    break;
            }

            return strDate;
        }

        #endregion Private Methods

        #region Internal Methods

        /// <summary>
        /// Sets the key and value for the ModDate entry
        /// </summary>
        /// <param name="pDateTime">Date</param>
        internal void SetModDate(DateTime pDateTime)
        {
            bool bChanged = false;
            try
            {
                // This method is called by WriteModDateTemporarily, so we can't assume that a write transaction is open yet.
                m_oDoc.TransactionStart(DradeZa.Properties.Resources.StrModified, DocTransRebuildEnum.info, null);
                // Set only after the transaction started, so a failure in TransactionStart does
                // not cancel a transaction this call never opened.
                bChanged = true;
                PDFDate oDate = new PDFDate(pDateTime);
                SetInfo(KEY_MODDATE, oDate.DateString.Value);
                m_oDoc.Documents.DoDocModDateUpdated(m_oDoc);
                m_oDoc.TransactionEnd();
            }
            catch
            {
                // Every failure is swallowed; the transaction is rolled back and the mod date
                // stays as it was.
                if (bChanged) m_oDoc.TransactionCancel(true);
            }
        }

        /// <summary>
        /// Sets the key and value for the CreateDate entry
        /// </summary>
        /// <param name="pDateTime">Date</param>
        internal void SetCreateDate(DateTime pDateTime)
        {
            PDFDate oDate = new PDFDate(pDateTime);
            // Unlike SetModDate this opens no transaction, so the caller's transaction state
            // applies.
            SetInfo(KEY_CREATIONDATE, oDate.DateString.Value);
        }

        /// <summary>
        /// Sets the key and value for the ModDate entry to the current time
        /// </summary>
        internal void SetModDate()
        {
            SetModDate(DateTime.Now);
        }

        /// <summary>
        /// Sets the key and value for the CreateDate entry to the current time
        /// </summary>
        internal void SetCreateDate()
        {
            SetCreateDate(DateTime.Now);
        }
        #endregion Internal Methods

        #region BarHandling

        /// <summary>
        /// Returns all information entries as a dictionary, the key does not have a "/" delimiter
        /// </summary>
        /// <returns>Entries dictionary</returns>
        public Dictionary<string, string> GetBuiltAllInInfo()
        {
            Dictionary<string, string> results = new Dictionary<string, string>();

            if (m_oDict != null)
            {
                // Entries that are neither strings nor names are left out of the result.
                foreach (string key in m_oDict.GetKeys())
                {
                    PDFObject obj = m_oDict[key];
                    byte[] resultKey = PDFUtil.StrToByte(key);
                    // Reverses the byte wrapping so callers see the readable key; the
                    // standard-list check elsewhere compares the wrapped form, which is the same
                    // only for ASCII keys.
                    string strKey = System.Text.Encoding.UTF8.GetString(resultKey);

                    if (obj is PDFString)
                    {
                        PDFTextString tempStr = new PDFTextString(obj as PDFString);
                        results.Add(strKey, tempStr.Value);
                    }
                    else if (obj is PDFName)
                    {
                        results.Add(strKey, (obj as PDFName).Value);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns all built in information entries as a dictionary, the key does not have a "/" delimiter
        /// </summary>
        /// <returns>Entries dictionary</returns>
        public Dictionary<string, string> GetBuiltInInfo()
        {
            Dictionary<string, string> results = new Dictionary<string, string>();

            if (m_oDict != null)
            {
                foreach (string key in m_oDict.GetKeys())
                {
                    // The standard list holds plain ASCII names, so this check works on the stored
                    // key form as long as standard keys are ASCII.
                    if (m_oStandardList.Contains(key))
                    {
                        byte[] resultKey = PDFUtil.StrToByte(key);
                        string strKey = System.Text.Encoding.UTF8.GetString(resultKey);
                        PDFObject obj = m_oDict[key];

                        if (obj is PDFString)
                        {
                            PDFTextString tempStr = new PDFTextString(obj as PDFString);
                            results.Add(strKey, tempStr.Value);
                        }
                        else if (obj is PDFName)
                        {
                            results.Add(strKey, (obj as PDFName).Value);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns all custom information entries as a dictionary, the key does not have a "/" delimiter
        /// </summary>
        /// <returns>Entries dictionary</returns>
        public Dictionary<string, string> GetCustomInfo()
        {
            Dictionary<string, string> results = new Dictionary<string, string>();

            if (m_oDict != null)
            {
                foreach (string key in m_oDict.GetKeys())
                {
                    if (!m_oStandardList.Contains(key))
                    {
                        byte[] resultKey = PDFUtil.StrToByte(key);
                        string strKey = System.Text.Encoding.UTF8.GetString(resultKey);
                        PDFObject obj = m_oDict[key];

                        if (obj is PDFString)
                        {
                            PDFTextString tempStr = new PDFTextString(obj as PDFString);
                            results.Add(strKey, tempStr.Value);
                        }
                        else if (obj is PDFName)
                        {
                            results.Add(strKey, (obj as PDFName).Value);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Removes all information entries except modified date and created date
        /// </summary>
        public void RemoveAll()
        {
            if (m_oDict != null)
            {
                // Keys are copied first so entries can be removed while looping.
                List<string> pKeys = new List<string>(m_oDict.GetKeys());

                int iLength = pKeys.Count;
                if (iLength > 0)
                {
                    // Edit is called only when there is at least one key; with none, no edit is
                    // recorded and no event is raised.
                    PDFXRef pXRef = m_oDoc.Edit(m_oDict.PDFXRefPtr);

                    for (int i = 0; i < iLength; i++)
                    {
                        string tempKey = pKeys[i];

                        // Both dates survive, so the dictionary is never fully emptied while
                        // either is present.
                        if ((tempKey != KEY_MODDATE) && (tempKey != KEY_CREATIONDATE))
                        {
                            m_oDict.Remove(tempKey);
                        }
                    }

                    m_oDoc.UpdateDocInfo(pXRef);
                    m_oDoc.Documents.DoPropertyChanged(m_oDoc, this, null);
                }
            }
        }

        /// <summary>
        /// method to handel removeting info from doc
        /// </summary>
        /// <param name="key">the key to remove</param>
        public void RemoveCustomInfo(string key)
        {
            if (m_oDict != null)
            {
                    // An edit is recorded and an event raised even if the key does not exist.
                    PDFXRef pXRef = m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    // The key gets the same UTF-8 wrapping SetInfo applies, so it matches its
                    // stored form.
                    m_oDict.Remove(PDFUtil.ByteToStr(Encoding.UTF8.GetBytes(key)));
                    m_oDoc.UpdateDocInfo(pXRef);
                    m_oDoc.Documents.DoPropertyChanged(m_oDoc, this, key);
            }
        }

        /// <summary>
        /// Verifies if the modify key is valid
        /// </summary>
        /// <param name="pKey">Modify key</param>
        /// <returns>True if valid, false otherwise</returns>
        public bool IsValidCustomInfoKey(string pKey)
        {
            // A null key counts as valid because the standard list contains no null.
            return !m_oStandardList.Contains(pKey);
        }

        /// <summary>
        /// Sets the key and value for the pKey custom entry
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="pValue">Value</param>
        public void SetCustomInfo(string pKey, string pValue)
        {
            // Check for Standard keys
            if (m_oStandardList.Contains(pKey))
            {
                // Standard keys are refused silently, so Title and the rest can only be set
                // through SetInfo.
                return;
            }

            SetInfo(pKey, pValue);
        }
        
        /// <summary>
        /// Copies all string information entries from pDocumentInfo
        /// </summary>
        /// <param name="pDocumentInfo">Information dictionary to be copied from</param>
        internal void SetInfo(DocumentInfo pDocumentInfo)
        {
            if (pDocumentInfo != null)
            {
                if (pDocumentInfo.m_oDict != null)
                {
                    // Copy from pDocumentInfo
                    List<string> pKeys = new List<string>(pDocumentInfo.m_oDict.GetKeys());
                    foreach (string pKey in pKeys)
                    {
                        // Only string entries are copied; name entries such as a Trapped name are
                        // skipped.
                        PDFString oString = pDocumentInfo.m_oDict[pKey] as PDFString;

                        if (oString != null)
                        {
                            PDFTextString obj = new PDFTextString(oString);
                            // The source key is already in wrapped form, so it is unwrapped first,
                            // as SetInfo wraps it again.
                            SetInfo(Encoding.UTF8.GetString(PDFUtil.StrToByte(pKey)), obj.Value);
                        }
                    }
                }
            }

            // Set the current creation date
            PDFDate oDate = new PDFDate(DateTime.Now);
            // Always runs, even when pDocumentInfo is null, so the copy gets a fresh creation date
            // that replaces any copied one.
            SetInfo(KEY_CREATIONDATE, oDate.DateString.Value);
        }

        /// <summary>
        /// Return if a key exists in this doc info
        /// </summary>
        /// <param name="pKey">Unformatted key, i.e. Title, CreationDate</param>
        /// <returns>True if the key exists</returns>
        internal bool ContainsKey(string pKey)
        {
            if (m_oDict == null)
            {
                return false;
            }
            return m_oDict.ContainsKey(pKey);
        }
        #endregion

        #region Static Properties

        /// <summary>
        /// Defines which keys count as built-in versus custom for the Get*Info,
        /// IsValidCustomInfoKey and SetCustomInfo methods.
        /// </summary>
        private static string[] STANDARD_ENTRIES = new string[] { KEY_TITLE, KEY_AUTHOR, KEY_SUBJECT, KEY_KEYWORDS, KEY_CREATOR, KEY_PRODUCER, KEY_CREATIONDATE, KEY_MODDATE, KEY_TRAPPED };

        /// <summary>
        /// Has no date members; the two dates are set only through the internal date methods or by
        /// key.
        /// </summary>
        public enum DocumentInfoStandardEnu
        {
            /// <summary>
            /// Title Entry
            /// </summary>
            Title,

            /// <summary>
            /// Author
            /// </summary>
            Author,

            /// <summary>
            /// Subject
            /// </summary>
            Subject,

            /// <summary>
            /// Keywords
            /// </summary>
            Keywords,

            /// <summary>
            /// Creator
            /// </summary>
            Creator,

            /// <summary>
            /// Producer
            /// </summary>
            Producer,

            /// <summary>
            /// Trapped
            /// </summary>
            Trapped,
            Locale // appended: the Info entry "Locale" (GetInfo)

        }
        #endregion Static Properties

    }
}
