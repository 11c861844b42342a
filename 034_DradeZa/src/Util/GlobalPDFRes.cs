using Mirilix.Utilities.Cryptography;
using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Core.Utilities.Cryptography;
using System.Security.Cryptography;
using System.Text;

namespace DradeZa.Util
{
    /// <summary>
    /// This is global resource for PDF objects that must be shared between several documents.
    /// Every PDF object placed in to global space will get an unique ID.
    /// When needed, a simple string with the ID can be used to obtain a copy of the data with new XRef objects.
    /// The structure of the PDF object gets preserved, including any cyclic references.
    /// This class is thread-safe.
    /// </summary>
    public class GlobalPDFRes
    {
        /// <summary>
        /// Each entry in the global resource is based on PDF stream object.
        /// The code shares the common implementation, to make it easier to add the recursive structure capability.
        /// In order to preserve the recursive nature of the structures in stream object's dictionary,
        /// PDFXRefPtrs have to be converted to PDFNames, and those have to be converted back recursively.
        /// The name objects have to start with a magic prefix to identify which names should be looked up
        /// and replaced with XRefPtrs.
        /// This constant is that magic prefix.
        /// </summary>
        private const string NAME_PTR_PREFIX = "BBObjPtr_";

        /// <summary>
        /// Resources - mapping from ID to PDF data as string
        /// </summary>
        private Dictionary<string, GlobalPDFResItem> m_oLookupRes;

        /// <summary>
        /// This mapping caches the generated IDs.
        /// The key is a string combining the XRef ID and XRef number.
        /// The IDs may randomly change from session to session even if
        /// the document hasn't changed.
        /// </summary>
        private Dictionary<string, string> m_oIDCache;

        private Object _syncRoot = new Object();

        /// <summary>
        /// Constructor. Requires no parameters as inputs.
        /// </summary>
        public GlobalPDFRes()
        {
            m_oLookupRes = new Dictionary<string, GlobalPDFResItem>();
            m_oIDCache = new Dictionary<string, string>();
        }

        #region Set

        /// <summary>
        /// Creates a type of shallow copy of the pObject given, where pointers are converted to names, recursively
        /// This means that all pointed-to Objects will now become direct objects. As such, they must then
        /// be converted into string PDF data and added to the global PDFRes with an ID corresponding to the HashCode
        /// of the pointer, and the PDFName to created becomes that ID.
        /// 
        /// Since this may be used to convert data from one document to a scratch space (or back), the createDeepCopy
        /// flag tells us whether we should 'RemapIDs', or preserve them. The createDeepCopy will convert the whole object
        /// graph into a brand new PDF dictionary.
        /// </summary>
        /// <param name="pDoc">Document that contains the data being added</param>
        /// <param name="pObject">PDFObject that contains recursive values</param>
        /// <param name="createDeepCopy">If true, will 'RemapIDs' on all of the objects. Else, preserves all indirect object IDs.</param>
        /// <returns></returns>
        internal HashSet<string> SetRecursiveCreatePointer(Document pDoc, PDFObject pObject, bool createDeepCopy, out PDFObject pObjNew)
        {
            // A pointer needs no wrapper entry of its own; direct objects get a fresh ID and a
            // prefixed name standing in for them.
            if (pObject is PDFXRefPtr)
            {
                return SetRecursive(pDoc, pObject, createDeepCopy, out pObjNew);
            }

            HashSet<string> pIDs = new HashSet<string>();
            Dictionary<PDFXRefPtr, PDFName> pPtrCache = new Dictionary<PDFXRefPtr, PDFName>();
            string ID = "";

            if (createDeepCopy)
            {
                ID = GenerateIDNoPointer(pObject);
            }
            else
            {
                ID = GenerateIDNoPointer(pDoc, pObject);
            }

            // The returned name carries the prefix so a later get turns it back into a pointer.
            PDFName pdfName = new PDFName(NAME_PTR_PREFIX + ID, false);
            pIDs.Add(ID);

            PDFObject newObj = ProcessSetRecursive(pDoc, pObject, pIDs, pPtrCache, createDeepCopy);

            lock (_syncRoot)
            {
                m_oLookupRes[ID] = new GlobalPDFResItem(ID, newObj);
            }

            pObjNew = pdfName;

            return pIDs;
        }

        /// <summary>
        /// Creates a type of shallow copy of the pObject given, where pointers are converted to names, recursively
        /// This means that all pointed-to Objects will now become direct objects. As such, they must then
        /// be converted into string PDF data and added to the global PDFRes with an ID corresponding to the HashCode
        /// of the pointer.
        /// 
        /// Since this may be used to convert data from one document to a scratch space (or back), the createDeepCopy
        /// flag tells us whether we should 'RemapIDs', or preserve them. The createDeepCopy will convert the whole object
        /// graph into a brand new PDF dictionary.
        /// </summary>
        /// <param name="pDoc">Document that contains the data being added</param>
        /// <param name="pObj">PDFObject that contains recursive values</param>
        /// <param name="createDeepCopy">If true, will 'RemapIDs' on all of the objects. Else, preserves all indirect object IDs.</param>
        /// <returns></returns>
        internal HashSet<string> SetRecursive(Document pDoc, PDFObject pObj, bool createDeepCopy, out PDFObject pObjNew)
        {
            HashSet<string> pIDs = new HashSet<string>();
            Dictionary<PDFXRefPtr, PDFName> pPtrCache = new Dictionary<PDFXRefPtr, PDFName>();

            pObjNew = ProcessSetRecursive(pDoc, pObj, pIDs, pPtrCache, createDeepCopy);

            return pIDs;
        }

        /// <summary>
        /// Helper function that recursively directly copies everything from the original pdfObject, and converts
        /// the appropriate pointers into named references that get placed in to the GlobalPdfResource. Note that this
        /// is a direct copy of the pdf object graph. There is no generating of objects starting from pointers or names.
        /// Note that since the GlobalPDFRes must reference a different document, pIDs is keeping track of the keys that
        /// are entered in to this resource, so that they can remained associated as a connected graph.
        /// </summary>
        /// <param name="pDoc">The document the originally created object resided in</param>
        /// <param name="pObj">Object to convert</param>
        /// <param name="pIDs">The keys to this resource that are being added to</param>
        /// <param name="pPtrCache">A dictionary to keep track of any duplicated canonical pointers or names</param>
        /// <param name="createDeepCopy">Whether we should do a 'RemapIDs' or not</param>
        /// <returns></returns>
        private PDFObject ProcessSetRecursive(Document pDoc, PDFObject pObj, HashSet<string> pIDs, Dictionary<PDFXRefPtr, PDFName> pPtrCache, bool createDeepCopy)
        {
            PDFObject newObj;
            if (pObj is PDFXRefPtr)
            {
                PDFXRefPtr pPtr = pObj as PDFXRefPtr;
                PDFName newName;
                // The cache is filled before recursing, so a cycle back to this pointer finds the
                // name and stops instead of looping forever.
                if (!pPtrCache.TryGetValue(pPtr, out newName))
                {
                    // Each pointer seen once in a walk maps to one name, so shared targets stay
                    // shared in the stored graph.
                    PDFObject pdfObj = pDoc.GetXRefItem(pPtr);
                    string ID = "";
                    if (createDeepCopy)
                    {
                        // create deep copy replaces the PDFXRef ID with a new one to help dissociate
                        // the Document that the GlobalPDFRes is "sharing" with, but has to reference another Document
                        // so that it is fully associated throughout an export. createDeepCopy should only be used when
                        // porting data from a document that shouldn't be the Document being exported, ex. Markup Exporting.
                        ID = GenerateID(pPtr);
                    }
                    else
                    {
                        ID = GenerateID(pDoc, pPtr);
                    }
                    newName = new PDFName(NAME_PTR_PREFIX + ID, false);
                    if (!pIDs.Contains(ID))
                    {
                        pIDs.Add(ID);
                    }
                    
                    pPtrCache[pPtr] = newName;

                    PDFObject subNewObj = ProcessSetRecursive(pDoc, pdfObj, pIDs, pPtrCache, createDeepCopy);
                    // This write is under the lock, like the other writes to the lookup
                    // table.
                    lock (_syncRoot)
                    {
                        m_oLookupRes[ID] = new GlobalPDFResItem(ID, subNewObj);
                    }
                }
                newObj = newName;
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary pDic = pObj as PDFDictionary;
                PDFDictionary newDic;
                if (pObj is PDFStream)
                {
                    newDic = new PDFStream((pObj as PDFStream).DataBlock.Clone());
                }
                else
                {
                    newDic = new PDFDictionary();
                }
                
                List<string> keys = new List<string>(pDic.GetKeys());
                foreach (string key in keys)
                {
                    PDFObject pVal = pDic[key];
                    // A Name entry pointing back at the dictionary's own pointer is dropped so it
                    // is not stored as a self-reference.
                    if (key == "Name" && pVal is PDFXRefPtr && (pVal as PDFXRefPtr).Equals(pDic.PDFXRefPtr))
                        continue;
                    newDic[key] = ProcessSetRecursive(pDoc, pVal, pIDs, pPtrCache, createDeepCopy);
                }
                newObj = newDic;
            }
            else if (pObj is PDFArray)
            {
                PDFArray pArray = pObj as PDFArray;
                PDFArray newArray = new PDFArray();
                for (int i = 0; i < pArray.Length; i++)
                {
                    PDFObject pVal = pArray[i];
                    newArray.Add(ProcessSetRecursive(pDoc, pVal, pIDs, pPtrCache, createDeepCopy));
                }
                newObj = newArray;
            }
            else if (pObj != null)
            {
                newObj = pObj.Clone();
            }
            else
            {
                // A null value becomes the PDF null object, so the copied graph never holds a raw
                // null.
                newObj = PDFNull.PDF_NULL;
            }

            return newObj;
        }

        /// <summary>
        /// Sets the pPtr into Global resources and caches its position so that it may be used later on
        /// </summary>
        /// <remarks> Only use this when you do NOT need to map all of the subReferences to an identical graph</remarks>
        /// <param name="pDoc">Document the PDFXRefPtr resided in</param>
        /// <param name="pPtr">Pointer to add to the GlobalResource Data structure</param>
        /// <returns></returns>
        internal string Set(Document pDoc, PDFXRefPtr pPtr)
        {
            try
            {
                PDFObject pObj = pDoc.GetXRefItem(pPtr);
                string pID = GenerateID(pDoc, pPtr);

                lock (_syncRoot)
                {
                    m_oLookupRes[pID] = new GlobalPDFResItem(pID, pObj);
                }

                return pID;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return null;
            }
        }

        /// <summary>
        /// Gets the prefix to use as part of the unique id to uniquely ID canonical reference
        /// to the originating document this PDFXRef is located in, and its id/num to the PDFXref
        /// </summary>
        /// <param name="pDoc">Document that the pPtr is located</param>
        /// <param name="pPtr">Pointer to refer to/use for ID gen</param>
        /// <returns>Prefix of the ID</returns>
        private string GetIDPrefix(Document pDoc, PDFXRefPtr pPtr)
        {
            StringBuilder idBuilder = new StringBuilder();
            // Combining the document ID hash with the pointer hash lets the same object number in
            // two documents map to different IDs.
            idBuilder.Append(pDoc.ID.GetHashCode());
            idBuilder.Append('+');
            idBuilder.Append(pPtr.HashCode);
            idBuilder.Append('+');

            return idBuilder.ToString();
        }

        /// <summary>
        /// Gets the prefix to use as part of the unique id to uniquely ID canonical reference
        /// to the PDFXRef
        /// </summary>
        /// <param name="pPtr">Pointer to refer to/use for ID gen</param>
        /// <returns>Prefix of the ID</returns>
        private string GetIDPrefix(PDFXRefPtr pPtr)
        {
            StringBuilder idBuilder = new StringBuilder();
            idBuilder.Append(pPtr.HashCode);
            idBuilder.Append('+');

            return idBuilder.ToString();
        }

        /// <summary>
        /// Generates an ID based on the Document that the PDFXRef resides in, and the pointer to the PDFXRef
        /// 
        /// This ID is not guaranteed to be unique, per session, but in practice should be.
        /// It is useful when you need to generate an ID disassociated with an incrementing value, and instead
        /// prefers a "canonical", yet "noised" ID.
        /// </summary>
        /// <param name="pDoc">Document that contains the data</param>
        /// <param name="pPtr">Pointer to locate the data</param>
        /// <returns></returns>
        private string GenerateID(Document pDoc, PDFXRefPtr pPtr)
        {
            string prefix = GetIDPrefix(pDoc, pPtr);

            // Temporary documents never read or write the cache, so their IDs are fresh each time.
            lock (_syncRoot)
            {
                if (!pDoc.IsTemp && m_oIDCache.TryGetValue(prefix, out string cachedID))
                {
                    return cachedID;
                }
            }

            // Noise "bits" tend to mess up charset encoding, and so we need to "hash" the bits down into a
            // printable Ascii set of characters.

            StringBuilder idBuilder = new StringBuilder(); // avoid idstr manipulation
            idBuilder.Append(prefix);
            // The current time adds noise, so an uncached prefix gives a different ID in each
            // session.
            idBuilder.Append(DateTime.Now.ToBinary());

            string newID = MutateStringBuilderIDToHash(idBuilder);

            // Only the first ID made for a prefix is kept; later ones do not replace it.
            lock (_syncRoot)
            {
                if (!pDoc.IsTemp && !m_oIDCache.ContainsKey(prefix))
                {
                    m_oIDCache[prefix] = newID;
                }
            }

            return newID;
        }

        /// <summary>
        /// Generates an ID based on the PDFXRef pointer. Don't use this if you're looking
        /// to max out the IDs
        /// </summary>
        /// <param name="pPtr">Pointer to locate the data</param>
        /// <returns></returns>
        private string GenerateID(PDFXRefPtr pPtr)
        {
            string prefix = GetIDPrefix(pPtr);

            lock (_syncRoot)
            {
                if (m_oIDCache.TryGetValue(prefix, out string cachedID))
                {
                    return cachedID;
                }
            }

            // Noise "bits" tend to mess up charset encoding, and so we need to "hash" the bits down into a
            // printable Ascii set of characters.

            StringBuilder idBuilder = new StringBuilder(); // avoid idstr manipulation
            idBuilder.Append(prefix);
            idBuilder.Append(DateTime.Now.ToBinary());

            string newID = MutateStringBuilderIDToHash(idBuilder);

            lock (_syncRoot)
            {
                if (!m_oIDCache.ContainsKey(prefix))
                {
                    m_oIDCache[prefix] = newID;
                }
            }

            return newID;
        }

        /// <summary>
        /// Generates an ID based on the pObj. Don't use this if you're looking to maximize the lookup table.
        /// </summary>
        /// <param name="pObj">PDFObject</param>
        /// <returns></returns>
        private string GenerateIDNoPointer(PDFObject pObj)
        {
            StringBuilder idBuilder = new StringBuilder();
            idBuilder.Append(pObj.ToPDFString());
            idBuilder.Append('+');
            idBuilder.Append(DateTime.Now.ToBinary());

            return MutateStringBuilderIDToHash(idBuilder);
        }

        /// <summary>
        /// Generates an ID based on a pPDFObject that is not a pointer type, and doesn't have an XRefObject already
        /// associated with it.
        /// </summary>
        /// <param name="pDoc">Document that needs a GlobalPdfRes ID matched up on it</param>
        /// <param name="pObj">PDFObject without an XRefPtr that is to be referred to as a Dictionary</param>
        /// <returns></returns>
        private string GenerateIDNoPointer(Document pDoc, PDFObject pObj)
        {
            // Noise "bits" tend to mess up charset encoding, and so we need to "hash" the bits down into a
            // printable Ascii set of characters.

            StringBuilder idBuilder = new StringBuilder(); // avoid idstr manipulation
            idBuilder.Append(pDoc.ID.GetHashCode());
            idBuilder.Append('+');
            idBuilder.Append(pObj.ToPDFString());
            idBuilder.Append('+');
            idBuilder.Append(DateTime.Now.ToBinary());

            return MutateStringBuilderIDToHash(idBuilder);
        }

        private string MutateStringBuilderIDToHash(StringBuilder idBuilder)
        {
            byte[] bytesIdStr = new byte[idBuilder.Length];

            for (int i = 0; i < idBuilder.Length; i++)
            {
                // Casting to byte keeps only the low eight bits of each character, so non-ASCII
                // text can fold into the same bytes.
                bytesIdStr[i] = (byte)idBuilder[i];
            }

            // Clear the builder and pretty it up
            idBuilder.Length = 0;
            byte[] bytesEncodedStr = BBMD5.ComputeHash(bytesIdStr);

            for (int i = 0; i < bytesEncodedStr.Length; i++)
            {
                // Each hash byte maps into the 26 letters A to Z, giving an uppercase ID with one
                // letter per hash byte; byte 27 becomes 'B' since 27 % 26 is 1.
                idBuilder.Append((char)((bytesEncodedStr[i] % ('Z' - 'A' + 1)) + 'A'));
            }

            return idBuilder.ToString();
        }

        /// <summary>
        /// Sets the raw data to the ID
        /// </summary>
        /// <param name="pID">What ID to associated the data to</param>
        /// <param name="pData">Raw data that could be original, or produced from another type of pdf data</param>
        /// <returns></returns>
        public bool Set(string pID, string pData)
        {
            try
            {
                lock (_syncRoot)
                {
                    m_oLookupRes[pID] = new GlobalPDFResItem(pID, pData);
                }
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Sets the data IFF the CRC values are equal. Equivalent to UpdateCheckTime, but with added helper for
        /// storing CRCs
        /// </summary>
        /// <param name="pID">What ID to associated the data to</param>
        /// <param name="pData">Raw data that could be original, or produced from another type of pdf data</param>
        /// <param name="pCRC">The CRC of the original data</param>
        public bool UpdateCheckCRC(string pID, string pData, string pCRC)
        {
            lock (_syncRoot)
            {
                // An existing item is replaced only when the CRC differs; a new ID is always
                // stored and reports true.
                if (m_oLookupRes.TryGetValue(pID, out GlobalPDFResItem oID))
                {
                    return oID.UpdateCheckCrc(pData, pCRC);
                }
                else
                {
                    m_oLookupRes[pID] = new GlobalPDFResItem(pID, pData, pCRC);
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the data if and only if the DateTime now is latest vs the last update
        /// </summary>
        /// <param name="pID">What ID to associated the data to</param>
        /// <param name="pData">Raw data that could be original, or produced from another type of pdf data</param>
        /// <returns></returns>
        internal bool UpdateCheckTime(string pID, PDFObject pData, DateTime pTimeStamp)
        {
            lock (_syncRoot)
            {
                // An existing item only takes data with a newer timestamp than its own; a new ID
                // is stored at once.
                if (m_oLookupRes.TryGetValue(pID, out GlobalPDFResItem oID))
                {
                    return oID.UpdateCheckTime(pData, pTimeStamp);
                }
                else
                {
                    m_oLookupRes[pID] = new GlobalPDFResItem(pID, pData);
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the incoming id and compares the CRC. If the ID doesn't exist or the CRC differs,
        /// it means an update should be performed
        /// </summary>
        /// <param name="pID">Id of the item to check</param>
        /// <param name="crc">CRC of the pPayload of the resource</param>
        /// <returns>
        /// True if it should be updated
        /// False if the CRCs correspond - and there's no need for an update
        /// </returns>
        public bool RequiresUpdate(string pID, string crc)
        {
            lock (_syncRoot)
            {
                if (m_oLookupRes.TryGetValue(pID, out GlobalPDFResItem oID))
                {
                    // An unknown ID also reports that an update is needed.
                    return oID.CRC != crc;
                }
            }

            return true;
        }

        #endregion Set

        #region Get

        /// <summary>
        /// Merely returns a copy of the original referenced object and de-runs the Recursive names back into PDFXRefPtrs.
        /// </summary>
        /// <param name="pDoc">The document you need the data to be associated with. The named pointers will be converted to pointer formats of this Doc's XRef</param>
        /// <param name="pObj">Object pointer you want to get as a PDF Object and referenced in this Document</param>
        /// <param name="pNewObject">Output of the requested Object associated with this Document</param>
        /// <returns></returns>
        internal HashSet<string> GetRecursive(Document pDoc, PDFObject pObj,out PDFObject pNewObject)
        {
            HashSet<string> pIDs = new HashSet<string>();
            Dictionary<string, PDFXRefPtr> pPtrCache = new Dictionary<string, PDFXRefPtr>();

            pNewObject = ProcessGetRecursive(pDoc, pObj, pIDs, pPtrCache);

            // Pointers made in this document are cached under its prefix, so a later set of the
            // same pointer reuses the existing ID and the graph round-trips.
            if (!pDoc.IsTemp)
            {
                // Remember to cache the new mappings as well
                foreach (var key in pPtrCache.Keys)
                {
                    string prefix = GetIDPrefix(pDoc, pPtrCache[key]);
                    lock (_syncRoot)
                    {
                        if (!m_oIDCache.ContainsKey(prefix))
                        {
                            m_oIDCache[prefix] = key;
                        }
                    }
                }
            }

            return pIDs;
        }

        /// <summary>
        /// Recursively processes the incoming pObj to generate the graph of data to present to the calling context.
        /// </summary>
        /// <param name="pDoc">The document you need the data to be associated with. The named pointers will be converted to pointer formats of this Doc's XRef</param>
        /// <param name="pObj">Object pointer you want to get as a PDF Object and referenced in this Document</param>
        /// <param name="pIDs">This tells you which IDs were originally touched. This is an important aid for knowing what data is graph-associated with the data retrieved</param>
        /// <param name="pPtrCache">This is a cache between the retrieved data item ID and the new XRef'd item. If you're trying to re-create a graph-chain with the ID, this preserves the 'canonical pointer'</param>
        /// <returns>The rehydrated resource object</returns>
        private PDFObject ProcessGetRecursive(Document pDoc, PDFObject pObj, HashSet<string> pIDs, Dictionary<string, PDFXRefPtr> pPtrCache)
        {
            PDFObject newObj = null;
            if (pObj is PDFName)
            {
                PDFName pPdfName = pObj as PDFName;
                string pName;
                if (TryStripNamePtrPrefix(pPdfName, out pName)) // check if it's a resource name created as pointer
                {
                    if (!pIDs.Contains(pName))
                    {
                        pIDs.Add(pName);
                    }
                    PDFXRefPtr pPointer;
                    // A name already turned into a pointer in this walk returns that pointer,
                    // which keeps cycles and shared targets as one object.
                    if (pPtrCache.TryGetValue(pName, out pPointer))
                    {
                        return pPointer;
                    }
                    GlobalPDFResItem item;
                    if (m_oLookupRes.TryGetValue(pName, out item))
                    {
                        // Create a new pointer copy... (this ptr will also ensure that cyclic references don't result in duplicate copies)
                        PDFObject newItemObj = pPdfName.Clone();
                        // The object is added with a placeholder first so its pointer exists
                        // before recursing; the real data replaces it afterwards.
                        PDFXRef pXref = pDoc.Add(newItemObj, false);

                        pPointer = pXref.GetXRefPtr();
                        pPtrCache.Add(pName, pPointer);

                        newItemObj = ProcessGetRecursive(pDoc, item.PDFObject, pIDs, pPtrCache);

                        pDoc.AddReplaceData(pXref, newItemObj);

                        newObj = pPointer;
                    }
                    else
                    {
                        // An unknown ID leaves the result null, and dictionaries and arrays then
                        // skip that entry.
                        PDFUtil.Report.Msg("Error mapping name to pointer in Global PDF Resource");
                    }
                }
                else
                {
                    newObj = pPdfName.Clone();
                }
            }
            else if (pObj is PDFDictionary)
            {
                PDFDictionary pObjDict = pObj as PDFDictionary;

                PDFDictionary newDict;
                if (pObj is PDFStream)
                {
                    newDict = new PDFStream((pObj as PDFStream).DataBlock.Clone());
                }
                else
                {
                    newDict = new PDFDictionary();
                }

                foreach (string key in new List<string>(pObjDict.GetKeys()))
                {
                    PDFObject newValue = ProcessGetRecursive(pDoc, pObjDict[key], pIDs, pPtrCache);
                    if (newValue != null)
                    {
                        newDict[key] = newValue;
                    }
                }

                newObj = newDict;
            }
            else if (pObj is PDFArray)
            {
                PDFArray pArray = pObj as PDFArray;
                PDFArray newArray = new PDFArray();
                for (int i = 0; i < pArray.Length; i++)
                {
                    PDFObject newValue = ProcessGetRecursive(pDoc, pArray[i], pIDs, pPtrCache);
                    if (newValue != null)
                    {
                        newArray.Add(newValue);
                    }
                }
                newObj = newArray;
            }
            else
            {
                // Pointers are not expected here; stored graphs hold only prefixed names in their
                // place.
                newObj = pObj.Clone();
            }

            return newObj;
        }

        /// <summary>
        /// Helper function for checking pPdfName for the GlobalResource's "canonically-serialized" ID.
        /// </summary>
        /// <param name="pName">The PDF Name of the PDFObject obtained from the Global Resource Id</param>
        /// <param name="pID">The ID of the resource</param>
        /// <returns>
        /// True if it's **our** PDF Name
        /// False if it's a normal PDF Name
        /// </returns>
        private bool TryStripNamePtrPrefix(PDFName pName, out string pID)
        {
            pID = null;
            string pNameStr = pName.Value;
            if (pNameStr.StartsWith(NAME_PTR_PREFIX))
            {
                pID = pNameStr.Substring(NAME_PTR_PREFIX.Length);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function doesn't convert the GlobalPDFRes ID names into a Document PDFxrefobject, so this should
        /// mainly be used when the Document does not need it.
        /// </summary>
        /// <param name="pID"></param>
        /// <returns></returns>
        internal PDFObject Get(string pID)
        {
            try
            {
                GlobalPDFResItem item = null;
                // This read takes no lock and returns the stored object itself, not a copy.
                if (m_oLookupRes.TryGetValue(pID, out item))
                {
                    return item.PDFObject;
                }
                return null;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return null;
            }
        }

        /// <summary>
        /// Gets the data associated with pID and moves it to the output parameter pData.
        /// Constants unlikely to change as source data is.
        /// </summary>
        /// <param name="pID">ID of data entry to retrieve. Search is done quickly by hash lookup</param>
        /// <param name="pData">Data associated with this ID. String concatentation is done so repeated calls probably not ideal for large amounts of data</param>
        public bool Get(string pID, out string pData)
        {
            pData = "";
            try
            {
                GlobalPDFResItem item = null;
                if (m_oLookupRes.TryGetValue(pID, out item))
                {
                    pData = item.PDFObject.ToPDFString();
                    return true;
                }                
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return false;            
        }

        /// <summary>
        /// Gets the data size
        /// </summary>
        /// <param name="pID">ID of data to look up quickly by hash</param>
        /// <returns>Number of bytes for the item retrieved</returns>
        public long GetSize(string pID)
        {
            try
            {
                GlobalPDFResItem item = null;
                if (m_oLookupRes.TryGetValue(pID, out item))
                {
                    return item.PDFObject.GetSize();
                }                
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return 0;
        }

        /// <summary>
        /// Checks if the ID exists anywhere in the resource
        /// </summary>
        internal bool Contains(string pID)
        {
            return m_oLookupRes.ContainsKey(pID);
        }

        #endregion Get
    }


    /// <summary>
    /// Each GlobalPDFRes item is stored here. This is a helper class to store the item itself, as well as meta
    /// data associated with the item itself.
    /// </summary>
    internal class GlobalPDFResItem
    {
        #region Data
        /// <summary>
        /// ID of the item
        /// </summary>
        private String m_sID;

        /// <summary>
        /// CRC of the item
        /// </summary>
        private String m_sCRC;

        /// <summary>
        /// PDF Object of the item. Nothing should be stored on this class as a Document associated object,
        /// this should be pure data separated from any Mirilix Document class instances
        /// </summary>
        private PDFObject m_oPDFObject;

        /// <summary>
        /// Last used stamp of this data item, used to determine freshness
        /// </summary>
        private DateTime m_dTimeStamp;

        #endregion Data

        #region Constructor

        /// <summary>
        /// Constructs the item given it's ID and pPDFObject
        /// </summary>
        /// <param name="pID">ID of item</param>
        /// <param name="pPDFObject">Data to store in the resource</param>
        internal GlobalPDFResItem(String pID, PDFObject pPDFObject)
        {
            m_sID = pID;
            // The stored object is a clone, so later changes to the caller's object do not reach
            // the resource.
            m_oPDFObject = pPDFObject.Clone();
            m_dTimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Constructs the item given it's ID and pPDFObject from raw PDF data, which pares the PDF data into a PDFObject
        /// </summary>
        /// <param name="pID">ID of item</param>
        /// <param name="pPDFObject">Data to store in the resource as raw data, which is parsed into a PDFObject</param>
        internal GlobalPDFResItem(String pID, String pPDFObject)
        {
            m_sID = pID;
            m_oPDFObject = PDFObject.ParseData(pPDFObject);
            m_dTimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Constructs the item given it's ID and pPDFObject from raw PDF data, and
        /// stores along the CRC as well, which pares the PDF data into a PDFObject
        /// </summary>
        /// <param name="pID">ID of item</param>
        /// <param name="pPDFObject">Data to store in the resource as raw data, which is parsed into a PDFObject</param>
        /// <param name="pCRC">CRC of the associated data</param>
        internal GlobalPDFResItem(String pID, String pPDFObject, String pCRC)
        {
            m_sID = pID;
            m_oPDFObject = PDFObject.ParseData(pPDFObject);
            m_dTimeStamp = DateTime.Now;
            m_sCRC = pCRC;
        }


        #endregion Constructor

        #region Actions

        /// <summary>
        /// Updates the pPDFObject with what ever is input, and updates the timestamp accordingly for last usage
        /// </summary>
        /// <param name="pPDFObject">Data to reference for data retreival with</param>
        internal void Update(PDFObject pPDFObject)
        {
            m_oPDFObject = pPDFObject.Clone();
            m_dTimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Updates the data based on raw PDF data. Also updates the timestamp accordingly for
        /// last usage
        /// </summary>
        /// <param name="pPDFObject">Raw PDF Data</param>
        internal void Update(String pPDFObject)
        {
            m_oPDFObject = PDFObject.ParseData(pPDFObject);
            m_dTimeStamp = DateTime.Now;
        }

        #endregion Actions

        #region Properties

        /// <summary>
        /// Read-only property to inspect what ID is associated with this item
        /// </summary>
        internal String ID
        {
            get
            {
                return m_sID;
            }
        }

        /// <summary>
        /// Read-only property to retreive the associated PDF Object data with this item
        /// </summary>
        internal PDFObject PDFObject
        {
            get
            {
                return m_oPDFObject;
            }
        }

        /// <summary>
        /// Read-only property to inspect the current timestamp on this item. This is the
        /// last usage timestamp, and isn't a direct representation of modified time
        /// </summary>
        internal DateTime TimeStamp
        {
            get
            {
                return m_dTimeStamp;
            }
        }

        /// <summary>
        /// Read-only property to expose the CRC of this item if CRCs are required for this item
        /// </summary>
        public String CRC
        {
            get
            {
                return m_sCRC;
            }
        }

        #endregion Properties

        #region Advance Actions

        /// <summary>
        /// Updates the fields only if the new CRC is different than previous one. Pertains to when
        /// CRCs are required for this item
        /// </summary>
        /// <param name="pPDFObject">New data to store</param>
        /// <param name="CRC">New CRC to store</param>
        /// <returns>True if the CRC different from the old CRC was, and the item was stored over</returns>
        internal bool UpdateCheckCrc(String pPDFObject, String CRC)
        {
            // The item is replaced when the CRC differs, including when no CRC was stored before.
            if (m_sCRC != CRC)
            {
                m_oPDFObject = PDFObject.ParseData(pPDFObject);
                m_dTimeStamp = DateTime.Now;
                m_sCRC = CRC;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the item if and only if the last time stamp passed as input is more recent than the
        /// last time this item was updated. Mainly makes sure that stale items don't accidentally update
        /// a more recent item in the resource
        /// </summary>
        /// <param name="pPDFObject">PDF Object to update the resource item with - based on the raw pdf string data</param>
        /// <param name="pTimeStamp">Last access timestamp</param>
        /// <returns>True if the item was updated with this new data</returns>
        internal bool UpdateCheckTime(String pPDFObject, DateTime pTimeStamp)
        {
            // Only a strictly newer timestamp replaces the data; an equal timestamp is rejected.
            if (pTimeStamp > m_dTimeStamp)
            {
                m_oPDFObject = PDFObject.ParseData(pPDFObject);
                m_dTimeStamp = pTimeStamp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the item if and only if the last time stamp passed as input is more recent than the
        /// last time this item was updated. Mainly makes sure that stale items don't accidentally update
        /// a more recent item in the resource
        /// </summary>
        /// <param name="pPDFObject">PDF Object to update the resource item with</param>
        /// <param name="pTimeStamp">Last access timestamp</param>
        /// <returns>True if the item was updated with this new data</returns>
        internal bool UpdateCheckTime(PDFObject pPDFObject, DateTime pTimeStamp)
        {
            if (pTimeStamp > m_dTimeStamp)
            {
                m_oPDFObject = pPDFObject.Clone();
                m_dTimeStamp = pTimeStamp;
                return true;
            }

            return false;
        }

        #endregion Advance Actions
    }

}
