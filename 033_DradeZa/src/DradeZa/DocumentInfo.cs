using System;
using Mirilix.Framework.View;
using System.Text;
using DradeZa.PDFTypes;
using System.Collections.Generic;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;

namespace DradeZa
{

    /// =Summary
    /// The DocumentInfo class is used to access file data like the Title, Subject, Author and etc. This 
    /// class may also be used to get or set if the meta data is trapped.
    /// =EndSummary
    public class DocumentInfo
    {
        /// <summary>
        /// Owning document. It resolves references, registers edits and runs the transactions that
        /// make date changes undoable.
        /// </summary>
        private Document pDoc;
        /// <summary>
        /// Info dictionary, or null if the document has none. SetInfo creates it on first write.
        /// Every reader must treat null as "no entries".
        /// </summary>
        private PDFDictionary pDictionary;
        /// <summary>
        /// Per-instance copy of pStaticInfoKeyList. Entries are plain ASCII, so they match stored
        /// keys both before and after the UTF-8 byte mapping.
        /// </summary>
        private List<String> pStaticInfoKeys;

        internal DocumentInfo(Document pDoc, PDFObject pInformation)
        {
            this.pDoc = pDoc;
            // A missing or non-dictionary info object gives null here instead of throwing.
            pDictionary = pDoc.DirectObject(pInformation) as PDFDictionary;
            pStaticInfoKeys = new List<string>(pStaticInfoKeyList);
        }

        internal PDFDictionary SystemInfo
        {
            get { return pDictionary; }
        }

        /// =Summary
        /// Re-read the document information to ensure it is up to date
        /// 
        /// Should not really need to use this function
        /// =EndSummary
        public void ReloadList()
        {
            // With no dictionary there is no reference to reload. It stays null until a write
            // creates one.
            if(pDictionary != null)
            {
                pDictionary = pDoc.DirectObject(pDictionary.Reference) as PDFDictionary;
            }
        }

        /// =Summary
        /// Set the value of a specific key
        /// =Parameter Name="pKey" =Desc="The key to set" =EndParam
        /// =Parameter Name="pValue" =Desc="The value that the key should have" =EndParam
        /// =EndSummary
        public void SetInfo(String pKey, String pValue)
        {
            // A null key is ignored silently. This is also how an unmapped enum value reaches here
            // from the standard-key overloads.
            if (pKey == null)
            {
                return;
            }
            if (pValue == null)
            {
                pValue = "";
            }
            // Keys are stored as their UTF-8 bytes, one char per byte. A non-ASCII key therefore
            // becomes several chars. GetInfo does the same mapping, and the Get*Info methods
            // reverse it with StrToByte plus UTF8.GetString. All three must stay in step, or
            // custom keys written here will not be found or listed.
            byte[] sFarsi = System.Text.Encoding.UTF8.GetBytes(pKey);
            pKey = PDFUtil.ByteToStr(sFarsi);
            PDFTextString lText = new PDFTextString(pValue);
            PDFString lString = lText.Encode();
            // Text that needs Unicode is written as a hex string. Plain text stays a literal
            // string, so simple values stay readable in the file.
            if (lText.Unicode)
            {
                lString.EncodeEnum = PDFStringEncodeEnum.HEX;
            }
            else
            {
                lString.EncodeEnum = PDFStringEncodeEnum.NORMAL;
            }

            PDFXRef lXRef;
            // An existing dictionary is updated in place under its own reference. Otherwise a new
            // dictionary is created and given a free reference, so the first write on a document
            // without info also creates the info object.
            if(pDictionary != null)
            {
                lXRef = pDoc.FindRefForObject(pDictionary.Reference);
            }
            else
            {
                pDictionary = new PDFDictionary();
                lXRef = pDoc.FindAvailableRefForObject(pDictionary);
            }
            // The reference is marked as changed before the value is stored. Both happen in the
            // same call, so the write is always recorded.
            pDoc.UpdateReference(lXRef);

            pDictionary[pKey] = lString;
        }

        /// <summary>
        /// Return converted string with correct characters from the Document info.
        /// Ensures that the values in the mData member are consistant with the encoding in the documnet
        /// </summary>
        public string GetInfoChecked(String pKey)
        {

            // Raw string bytes versus the decoded text. If they differ, the stored value still
            // holds escaped or encoded characters.
            string lChecked = GetInfo(pKey, false);

            string lDecodedChecked = GetInfo(pKey, true);

            if (string.Compare(lChecked, lDecodedChecked, StringComparison.Ordinal) != 0)
            {
                // The decoded text is written back, so later raw reads and saves see the same
                // value as decoded reads. As a side effect, a plain read can modify the document.
                SetInfo(pKey, lDecodedChecked);
            }

            return lDecodedChecked;
        }

        /// =Summary
        /// Get the document info value for a specific key
        /// =Parameter Name="pKey" =Desc="The key for which script to get" =EndParam
        /// =Returns =Desc="The value for the specified key, or nothing if the key does not exist" =EndReturns
        /// =EndSummary
        public String GetInfo(String pKey)
        {
            return GetInfo(pKey, true);
        }

        /// <summary>
        /// Decodes a PDF Document Information property value
        /// </summary>
        /// <param name="pKey">The name of the property </param>
        /// <param name="pDecode"><para>If the value of the property is a string, set this to true if you want it decoded and false if you just want the straight bytes.</para> 
        /// <para> This is different than just decoding the string and returning it with UTF-8 encoding because its goal it to decipher the string back to a human readable value.</para>
        /// </param>
        public string GetInfo(String pKey, bool pDecode)
        {
            if (pKey == null)
            {
                return null;
            }
            if (pDictionary == null)
            {
                return null;
            }
            byte[] sFarsi = System.Text.Encoding.UTF8.GetBytes(pKey);
            pKey = PDFUtil.ByteToStr(sFarsi);

            // Only strings and names give a value. Any other object type under the key returns
            // null, the same as a missing key.
            PDFString lString = pDictionary[pKey] as PDFString;
            if (lString != null)
            {
                if (pDecode)
                {
                    PDFTextString lText;
                    lText = new PDFTextString(lString);

                    // Decoded value, for example with byte order mark or escape handling applied,
                    // rather than the raw byte characters.
                    return lText.Value;
                }
                
                    return lString.Value;
                
            }
            PDFName lName = pDictionary[pKey] as PDFName;
            if (lName != null)
            {
                // Names such as the Trapped flag are returned by their value. The pDecode flag
                // does not apply to them.
                return lName.Value;
            }
            return null;
        }

        /// =Summary
        /// Set the value for a standard key
        /// =Parameter Name="pKey" =Desc="The standard key for which to set the valeu" =EndParam
        /// =Parameter Name="pValue" =Desc="The new value for the standard key" =EndParam
        /// =EndSummary
        public void SetInfo(DocumentInfoStandardEnu pKey, String pValue)
        {
            string lKeyText = null;
            // The enum has no CreationDate or ModDate member. Dates go through the dedicated date
            // members instead. An unlisted value leaves lKeyText null, which makes the call a
            // no-op.
            switch (pKey)
            {
                case DocumentInfoStandardEnu.Author:
                    lKeyText = "Author";
                    break;
                case DocumentInfoStandardEnu.Creator:
                    lKeyText = "Creator";
                    break;
                case DocumentInfoStandardEnu.Keywords:
                    lKeyText = "Keywords";
                    break;
                case DocumentInfoStandardEnu.Producer:
                    lKeyText = "Producer";
                    break;
                case DocumentInfoStandardEnu.Subject:
                    lKeyText = "Subject";
                    break;
                case DocumentInfoStandardEnu.Title:
                    lKeyText = "Title";
                    break;
                case DocumentInfoStandardEnu.Trapped:
                    lKeyText = "Trapped";
                    break;
            }
            SetInfo(lKeyText, pValue);
        }
        // PS-37720 Content. Description: The document information items have characters escaped using PDF syntax
        // so it is important to decorate the uses all these properties with unescaping of the proper escaping
        // syntax is used. The getter can decode now but might already have the encoded characters loaded into
        // memory already. Setting it back to disk fixes this and we need to update our cache to the decoded
        // values.

        /// <summary>
        /// Convert all document info with proper Unicode characters. PDF format can use Universal escaping characters.
        /// GetInfoChecked 						
        /// </summary>
        public string GetInfoChecked(DocumentInfoStandardEnu pKey)
        {
            string lKeyText = null;
            // Same key mapping as SetInfo(DocumentInfoStandardEnu). Keep the three switches in
            // step when adding members.
            switch (pKey)
            {
                case DocumentInfoStandardEnu.Author:
                    lKeyText = "Author";
                    break;
                case DocumentInfoStandardEnu.Creator:
                    lKeyText = "Creator";
                    break;
                case DocumentInfoStandardEnu.Keywords:
                    lKeyText = "Keywords";
                    break;
                case DocumentInfoStandardEnu.Producer:
                    lKeyText = "Producer";
                    break;
                case DocumentInfoStandardEnu.Subject:
                    lKeyText = "Subject";
                    break;
                case DocumentInfoStandardEnu.Title:
                    lKeyText = "Title";
                    break;
                case DocumentInfoStandardEnu.Trapped:
                    lKeyText = "Trapped";
                    break;
            }
            return GetInfoChecked(lKeyText);
        }

        /// =Summary
        /// Get the value for a standard key
        /// =Parameter Name="pKey" =Desc="The key of which to get the value" =EndParam
        /// =Returns =Desc="The value of the standard key" =EndReturns
        /// =EndSummary
        public String GetInfo(DocumentInfoStandardEnu pKey)
        {
            string lKeyText = null;
            switch (pKey)
            {
                case DocumentInfoStandardEnu.Author:
                    lKeyText = "Author";
                    break;
                case DocumentInfoStandardEnu.Creator:
                    lKeyText = "Creator";
                    break;
                case DocumentInfoStandardEnu.Keywords:
                    lKeyText = "Keywords";
                    break;
                case DocumentInfoStandardEnu.Producer:
                    lKeyText = "Producer";
                    break;
                case DocumentInfoStandardEnu.Subject:
                    lKeyText = "Subject";
                    break;
                case DocumentInfoStandardEnu.Title:
                    lKeyText = "Title";
                    break;
                case DocumentInfoStandardEnu.Trapped:
                    lKeyText = "Trapped";
                    break;
            }
            return GetInfo(lKeyText);
        }

        /// =Summary
        /// The modification date as a well-formatted string
        /// =EndSummary
        public string FormattedModDate
        {
            get { return GetFormattedMemberDate("ModDate"); }
        }
        /// =Summary
        /// The creation date as a well-formatted string
        /// =EndSummary
        public string FormattedCreationDate
        {
            get { return GetFormattedMemberDate("CreationDate"); }
        }

        internal PDFDate CreationDate
        {
            get
            {
                if (pDictionary == null)
                {
                    return null;
                }
                // A date stored as anything other than a string counts as absent.
                PDFString lDateString = pDictionary["CreationDate"] as PDFString;
                if (lDateString == null)
                {
                    return null;
                }
                return new PDFDate(lDateString);
            }
        }

        internal PDFDate ModDate
        {
            get
            {
                if (pDictionary == null)
                {
                    return null;
                }
                PDFString lDateString = pDictionary["ModDate"] as PDFString;
                if (lDateString == null)
                {
                    return null;
                }
                return new PDFDate(lDateString);
            }
        }

        /// <summary>
        /// Returns null when the entry is missing or not a string. The text uses the current
        /// culture's short date and short time, so it is for display, not for parsing back.
        /// </summary>
        private string GetFormattedMemberDate(string pKey)
        {
            if (pDictionary == null)
            {
                return null;
            }
            PDFString lDateString = pDictionary[pKey] as PDFString;
            if (lDateString == null)
            {
                return null;
            }
            PDFDate lDate = new PDFDate(lDateString);

            StringBuilder lTemp = new StringBuilder();
            lTemp.Append(lDate.DateTime.ToShortDateString());
            lTemp.Append(' ');
            lTemp.Append(lDate.DateTime.ToShortTimeString());

            return lTemp.ToString();
        }

        /// =Summary
        /// Sets the Modified Date key to the provided Date
        /// =Parameter Name="pDate" =Desc="The new Modified Date" =EndParam
        /// =EndSummary
        internal void SetModDate(DateTime pDate)
        {
            //PS-46228 Content. Description: Settings a document's ModDate or CreationDate can be accomplished underneath an undo operation
            bool lStarted = false;
            try
            {
                pDoc.TransactionStart(Resources.StrModified,
                    DocTransRebuildEnum.info, null);
                lStarted = true;

                PDFDate lDate = new PDFDate(pDate);
                SetInfo("ModDate", lDate.DateString.Value);

                // DE16758 Description: After doing a Compress & Flatten, some apps may set the Modification Date
                // 	to the current time and date like so. This caused recent-doc sorting not to work after 
                //	saving the file, as the time stamps on the new file and recent docs entry were out of sync.
                pDoc.Documents.PropertiesChange(pDoc);
                pDoc.TransactionEnd();
            }
            catch (Exception)
            {
                if (lStarted)
                {
                    pDoc.TransactionCancel(true);
                }
            }
        }

        /// =Summary
        /// Sets the Creation Date key to the provided Date
        /// =Parameter Name="pDate" =Desc="The new Creation Date" =EndParam
        /// =EndSummary
        internal void SetCreationDate(DateTime pDate)
        {
            // Unlike SetModDate, this write runs outside any transaction and sends no
            // property-change notification.
            PDFDate lDate = new PDFDate(pDate);
            SetInfo("CreationDate", lDate.DateString.Value);
        }

        internal void ResetModDate()
        {
            // Uses local time. The stored string comes from PDFDate's formatting of that value.
            SetModDate(DateTime.Now);
        }

        internal void ResetCreationDate()
        {
            SetCreationDate(DateTime.Now);
        }

        /// =Summary
        /// Gets all the document's information dictionary data, whether or not the keys are built-in ones
        /// =Returns =Desc="Collecion of key/value pairs of the document's information dictionary" =EndReturns
        /// =EndSummary
        public Dictionary<string, string> GetBuiltAllInInfo()
        {
            Dictionary<string, string> lDict = new Dictionary<string, string>();

            //DE37256, PS-38063 Content. Description: We were wrongfully checking if a given property in the document information dictionary was a built-in key here.  This caused properties that weren't in our list of built-in properties to be incorrectly filtered out.
            if (pDictionary != null)
            {
                // Every key is listed, standard or not. Only string and name values are included;
                // other object types are skipped.
                ICollection<string> lKeys = pDictionary.GetKeys();
                foreach (string lKey in lKeys)
                {
                    PDFObject lObj = pDictionary[lKey];
                    byte[] sFarsi = PDFUtil.StrToByte(lKey);
                    // Turns the stored byte chars back into readable text. Dictionary.Add throws
                    // if two stored keys decode to the same text.
                    string lKeyString = Encoding.UTF8.GetString(sFarsi);
                    if (lObj is PDFString)
                    {
                        PDFTextString lTextString = new PDFTextString(lObj as PDFString);
                        lDict.Add(lKeyString, lTextString.Value);
                    }
                    else if (lObj is PDFName)
                    {
                        lDict.Add(lKeyString, (lObj as PDFName).Value);
                    }
                }
            }

            return lDict;
        }

        /// =Summary
        /// Gets the requisite key/value pairs in the document's information dictionary.  The requisite keys being that which are either Title, Author, Subject, Keywords, Creator, Producer, CreationDate, ModDate, Trapped 
        /// Described in the PDF Reference: Section 10.2.1 Document Information Dictionary
        /// =Returns =Desc="Collecion of key/value pairs of the document's information dictionary indicated keys" =EndReturns
        /// =EndSummary
        public Dictionary<string, string> GetBuiltInInfo()
        {
            Dictionary<string, string> lDict = new Dictionary<string, string>();

            if (pDictionary != null)
            {
                ICollection<string> lKeys = pDictionary.GetKeys();
                foreach (string lKey in lKeys)
                {
                    // Compares the stored form of the key. This works because every standard key
                    // is ASCII.
                    if (pStaticInfoKeys.Contains(lKey))
                    {
                        byte[] sFarsi = PDFUtil.StrToByte(lKey);
                        string lKeyString = Encoding.UTF8.GetString(sFarsi);
                        PDFObject lObj = pDictionary[lKey];
                        if (lObj is PDFString)
                        {
                            PDFTextString lTextString =
                                new PDFTextString(lObj as PDFString);
                            lDict.Add(lKeyString, lTextString.Value);
                        }
                        else if (lObj is PDFName)
                        {
                            lDict.Add(lKeyString, (lObj as PDFName).Value);
                        }
                    }
                }
            }

            return lDict;
        }

        /// =Summary
        /// Gets the non-standard key/value pairs in the document's information dictionary.  The standard keys being that which are either Title, Author, Subject, Keywords, Creator, Producer, CreationDate, ModDate, Trapped 
        /// =Returns =Desc="Collecion of non-standard key/value pairs of the document's information dictionary" =EndReturns
        /// =EndSummary
        public Dictionary<string, string> GetCustomInfo()
        {
            Dictionary<string, string> lDict = new Dictionary<string, string>();

            if (pDictionary != null)
            {
                ICollection<string> lKeys = pDictionary.GetKeys();
                foreach (string lKey in lKeys)
                {
                    // Anything outside the nine standard keys counts as custom, including keys
                    // that hold non-string objects. Those are still skipped below.
                    if (!pStaticInfoKeys.Contains(lKey))
                    {
                        byte[] sFarsi = PDFUtil.StrToByte(lKey);
                        string lKeyString = Encoding.UTF8.GetString(sFarsi);
                        PDFObject lObj = pDictionary[lKey];
                        if (lObj is PDFString)
                        {
                            PDFTextString lTextString =
                                new PDFTextString(lObj as PDFString);
                            lDict.Add(lKeyString, lTextString.Value);
                        }
                        else if (lObj is PDFName)
                        {
                            lDict.Add(lKeyString, (lObj as PDFName).Value);
                        }
                    }
                }
            }

            return lDict;
        }

        /// =Summary
        /// Removes all document information in the Document information dictionary except the creation and modification dates
        /// =EndSummary
        public void RemoveAll()
        {
            if (pDictionary != null)
            {
                // The keys are copied first because entries are removed inside the loop.
                // Enumerating the live key collection while removing from it would break.
                List<string> lTemp = new List<string>(pDictionary.GetKeys());
                int lCount = lTemp.Count;

                if (lCount > 0)
                {
                    PDFXRef lXRef = pDoc.FindRefForObject(pDictionary.Reference);
                    for (int lLoop = 0; lLoop < lCount; lLoop++)
                    {
                        string lKey = lTemp[lLoop];
                        // PS-49900 Content. Description: Stamping a document clears all the Doc Info properties
                        // but it is not supposed to remove the CreationDate and ModDate properties
                        // because they keep track of the creation date and modification date of the document itself and not a given stamp.
                        if (lKey != "ModDate" && lKey != "CreationDate")
                        {
                            pDictionary.Remove(lKey);

                        }
                    }
                    // The reference is marked as changed only once, after all removals, and only
                    // when there was at least one key.
                    pDoc.UpdateReference(lXRef);
                }
            }
        }

        /// =Summary
        /// Removes a non-standard key from the document's information dictionary
        /// =Parameter Name="key" =Desc="The non-standard key to remove" =EndParam
        /// =EndSummary
        public void RemoveCustomInfo(String key)
        {
            if (pDictionary != null)
            {
                PDFXRef lXRef = pDoc.FindRefForObject(pDictionary.Reference);
                // Removes any key passed in, standard ones included. The key gets the same byte
                // mapping SetInfo applies, so a non-ASCII custom key matches its stored form.
                pDictionary.Remove(PDFUtil.ByteToStr(Encoding.UTF8.GetBytes(key)));
                pDoc.UpdateReference(lXRef);
            }
        }

        /// =Summary
        /// Determines if a key is non-standard in the document's information dictionary
        /// =Parameter Name="pKey" =Desc="The key to check for non-standardness" =EndParam
        /// =Returns =Desc="true if the key is a non-standard key, false if not" =EndReturns
        /// =EndSummary
        public bool IsValidCustomInfoKey(String pKey)
        {
            // Also true for null or a key that does not exist. The check is against the standard
            // list only.
            return !pStaticInfoKeys.Contains(pKey);
        }

        /// =Summary
        /// Sets the non-standard key to the provided value
        /// =Parameter Name="pKey" =Desc="The non-standard key to set" =EndParam
        /// =Parameter Name="pValue" =Desc="The new value for the given key" =EndParam
        /// =EndSummary
        public void SetCustomInfo(String pKey, String pValue)
        {
            // Standard keys are refused silently, so they can only change through SetInfo.
            if (pStaticInfoKeys.Contains(pKey))
            {
                return;
            }
            SetInfo(pKey, pValue);
        }

        /// =Summary
        /// Sets the values of the DocumentInformation structure
        /// =Parameter Name="pDocInfo" =Desc="The DocumentInformation structure with the values to set" =EndParam
        /// =EndSummary
        internal void SetDocumentInfo(DocumentInfo pDocInfo)
        {
            if (pDocInfo != null && pDocInfo.pDictionary != null)
            {
                ICollection<string> lKeys = pDocInfo.pDictionary.GetKeys();
                // Only string entries are copied. Name values such as Trapped are not carried
                // over. Stored keys are turned back into text first, as SetInfo maps them again.
                foreach (string lKey in lKeys)
                {
                    PDFString lString = pDocInfo.pDictionary[lKey] as PDFString;
                    if (lString != null)
                    {
                        PDFTextString lText = new PDFTextString(lString);
                        SetInfo(Encoding.UTF8.GetString(PDFUtil.StrToByte(lKey)), lText.Value);
                    }
                }
            }

            {
                // PS-49936 Content. Description: Save As Flatten does not update the creation date of the document
                // We will always update the CreationDate when we call this function
				PDFDate lDate = new PDFDate(DateTime.Now);
                // Runs even when pDocInfo is null, and overwrites any CreationDate copied in the
                // loop above with the current time.
                SetInfo("CreationDate", lDate.DateString.Value);
            }
        }

        /// =Summary
        /// Determines if a key exists in the document's information dictionary
        /// =Parameter Name="key" =Desc="The key to look for" =EndParam
        /// =Returns =Desc="true if the key exists, false if not" =EndReturns
        /// =EndSummary
        internal bool IsBuiltInInfoKey(string key)
        {
            // True for any key present, standard or custom. The name says built-in, but the check
            // is only for presence.
            return pDictionary != null && pDictionary.KeyExists(key);
        }

        /// <summary>
        /// Covers the two date keys as well. Those are absent from DocumentInfoStandardEnu but
        /// still count as standard for the custom-key checks.
        /// </summary>
        private static readonly string[] pStaticInfoKeyList = { "Title", "Author", "Subject", "Keywords", "Creator", "Producer", "CreationDate",
                                "ModDate", "Trapped" };

        /// =Summary
        /// The standard keys of the document's information dictionary
        /// =EndSummary
        public enum DocumentInfoStandardEnu
        {
            Title = 0,
            Author = 1,
            Subject = 2,
            Keywords = 3,
            Creator = 4,
            Producer = 5,
            Trapped = 6,
        }
    }
}
