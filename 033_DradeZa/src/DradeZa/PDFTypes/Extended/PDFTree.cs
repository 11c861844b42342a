using System;
using System.Collections.Generic;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// Extended representation of the PDF Name Tree Specification object
    /// </summary>
    internal partial class PDFTree<TKey> where TKey : IComparable<TKey>
    {
        #region Private members

        /// <summary>
        /// Root node
        /// </summary>
        private PDFTreeNode<TKey> m_root;

        #endregion

        #region Constructor

        /// <summary>
        /// PDFTree constructor
        /// </summary>
        /// <param name="pDoc">Document to which the tree belongs</param>
        /// <param name="pDictObj">The dictionary representing the root PDFTreeNode</param>
        /// <exception cref="System.NullReferenceException"/>
        /// <exception cref="System.InvalidCastException"/>
        public PDFTree(DradeZa.PDFTypes.Document pDoc, PDFObject pDictObj)
        {
            m_root = new PDFTreeNode<TKey>(pDoc, null, pDoc.GetPDFObject(pDictObj) as PDFDictionary);
        }

        /// <summary>
        /// Create a name tree to the document, adding a dictionary representing a PDFTreeNode
        /// </summary>
        /// <param name="pDoc">Document to which the tree belongs</param>
        public PDFTree(DradeZa.PDFTypes.Document pDoc)
        {
            m_root = new PDFTreeNode<TKey>(pDoc, null);
        }

        /// <summary>
        /// Ptr to root node
        /// </summary>
        internal PDFXRefPtr PDFXRefPtrRoot
        {
            get { return m_root.PDFXRefPtrRoot; }
        }

        #endregion

        #region Public wrapper functions

        /// <summary>
        /// Get all keys and values from the name/number tree.
        /// </summary>
        /// <returns>A dictionary of key-value mappings from the tree.</returns>
        public Dictionary<TKey, PDFObject> GetAll()
        {
            Dictionary<TKey, PDFObject> allKeys = new Dictionary<TKey, PDFObject>();
            m_root.GetAll(allKeys);
            return allKeys;
        }

        /// <summary>
        /// Get a PDF Name or Number tree value by key.
        /// </summary>
        /// <param name="pKey">PDF Name or Number key.</param>
        /// <returns>The requested value, or null if it does not exist.</returns>
        /// <exception cref="System.NullReferenceException"/>
        /// <exception cref="System.InvalidCastException"/>
        public PDFObject Get(TKey pKey)
        {
            return m_root.Search(pKey);
        }

        /// <summary>
        /// Gets a PDF name or number value by key. If the key does not exist, the
        /// function will return the value of the floor key, and set the OUT parameter
        /// pFloorKey to that entry's key.
        /// </summary>
        /// <param name="pKey">The key value to search for.</param>
        /// <param name="pFloorKey">OUT - the value of the floor key.</param>
        /// <returns>The requested value if it exists, or the value for the floor
        /// key if it does not. Can also return null if nothing in the tree comes
        /// before pKey.</returns>
        /// <exception cref="System.NullReferenceException"/>
        /// <exception cref="System.InvalidCastException"/>
        public PDFObject GetFloor(TKey pKey, out TKey pFloorKey)
        {
            return m_root.Search(pKey, out pFloorKey);
        }

        /// <summary>
        /// Batch adds multiple key-value pairs into this name/number tree. This method
        /// should be significantly more efficient for bulk operations as opposed to
        /// individual Add function calls.
        /// </summary>
        /// <param name="pKeys">The key-value mappings to be added.</param>
        /// <param name="pForceUnicode">Whether or not to for text encoding on the
        /// text keys.</param>
        public void AddRange(Dictionary<TKey, PDFObject> pKeys, bool pForceUnicode)
        {
            int numKeys = pKeys.Count;
            int innerLoopCount = (numKeys / 100) + 1;
            List<TKey> keys = new List<TKey>(pKeys.Keys);

            for (int i = 0; i < 100; ++i)
            {
                for (int j = 0; j < innerLoopCount; ++j)
                {
                    int index = (j * 100) + i;
                    if (index < numKeys)
                    {
                        TKey key = keys[index];
                        m_root.AddContinuation(key, pKeys[key], pForceUnicode);
                    }
                }
            }
        }

        /// <summary>
        /// Add a PDF name or number key-value pair to the name/number tree. If the
        /// name/number already exists in the dict, this function will overwrite the
        /// existing value.
        /// </summary>
        /// <param name="pKey">PDF name or number key.</param>
        /// <param name="pValue">PDF object</param>
        /// <param name="pForceUnicode">Whether or not to force Unicode text strings</param>
        /// <returns>true - if added successfully</returns>
        /// <exception cref="System.NullReferenceException"/>
        /// <exception cref="System.InvalidCastException"/>
        public bool Add(TKey pKey, PDFObject pValue, bool pForceUnicode)
        {
            return m_root.AddContinuation(pKey, pValue, pForceUnicode);
        }

        /// <summary>
        /// Remove a key-value pair from the PDF name/number tree
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="pForceUnicode">Whether or not to force Unicode text strings</param>
        /// <returns>True if the pair was removed </returns>
        internal bool Remove(TKey pKey, bool pForceUnicode)
        {
            return m_root.RemoveContinuation(pKey, pForceUnicode);
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Gets a key based on the given key that is not yet used in the tree
        /// </summary>
        internal TKey GetUniqueKey(TKey key)
        {
            return m_root.ComputeUniqueKey(key);
        }

        /// <summary>
        /// Get the number of elements in the tree
        /// </summary>
        internal int Count
        {
            get
            {
                if (m_root != null)
                {
                    return m_root.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Adds label sequences to the number tree.
        /// </summary>
        /// <param name="pDoc">The document PDF to which the label sequences are applied.</param>
        /// <param name="pIndices">
        /// A sorted list of zero-based page indices. These serve as locations in the PDF where
        /// the provided label sequences are inserted.
        /// </param>
        /// <param name="pStyle">A label sequence style</param>
        /// <param name="pPrefix">The prefix to use on this sequence</param>
        /// <param name="pStart">The starting point for this sequence</param>
        /// <exception cref="System.NullReferenceException"/>
        /// <exception cref="System.InvalidCastException"/>
        internal void AddSequences(DradeZa.PDFTypes.Document pDoc, List<int> pIndices, SequenceBuilder.SequenceStyle pStyle, string pPrefix, int pStart, bool pNoShiftLater)
        {
            // Applicablem only for number trees.
            if (typeof(TKey) != typeof(int))
            {
                return;
            }

            // pIndices must be a non-nullorempty list, sorted in ascending order.
            if (pIndices == null || pIndices.Count <= 0)
            {
                return;
            }
            pIndices.Sort();

            // T implicit continue flag. 
            // Tracks whether or not to do the implicit continue operation at the last
            // operation.
            bool implicit_continue = true;

            // Calculate the min and max values of the new indices
            int minPage = pIndices[0];
            int maxPage = pIndices[pIndices.Count - 1];

            // Save a list of all the vals between the min and max values of the new indices
            List<int> copyWhenEdited = new List<int>();
            for (int i = minPage; i <= maxPage; i++)
            {
                copyWhenEdited.Add(i);
            }

            if (maxPage < pDoc.DocCatalog.Pages.Count - 1 )
            {

                TKey tempFloorKey;
                PDFDictionary floorNodeNextLargest = this.GetFloor((TKey)(object)(maxPage + 1), out tempFloorKey) as PDFDictionary;
                SequenceBuilder nextSeq = null;

                if (floorNodeNextLargest != null)
                {
                    nextSeq = new SequenceBuilder(pDoc, floorNodeNextLargest, (int)(object)tempFloorKey);
                }
                else
                {
                    implicit_continue = false;
                    tempFloorKey = (TKey)(object)1;
                    nextSeq = new SequenceBuilder(pDoc, SequenceBuilder.SequenceStyle.Number, string.Empty, (int)(object)tempFloorKey);
                }

                // Perform an explicit continue
                this.ExplicitContinueAt(copyWhenEdited, false);
                if (((int)(object)tempFloorKey != maxPage + 1 || pStyle == SequenceBuilder.SequenceStyle.None) && !pNoShiftLater)
                {
                    PDFDictionary copy_nextSeq = nextSeq.GetDict().Clone() as PDFDictionary;
                    int newStartNum = ((int)nextSeq.Start + (maxPage + 1 - (implicit_continue ? (int)(object)tempFloorKey : 0)));
                    if (newStartNum > 1)
                    {
                        copy_nextSeq["St"] = new PDFNumber(newStartNum);
                    }
                    m_root.AddContinuation((TKey)(object)(maxPage + 1), copy_nextSeq, false);
                }
            }
            else
            {
                this.ExplicitContinueAt(copyWhenEdited, false);
            }

            SequenceBuilder seq = new SequenceBuilder(pDoc, pStyle, pPrefix, pStart);
            m_root.AddContinuation((TKey)(object)minPage, seq.GetDict(), false);
        }

        /// <summary>
        /// Remove the sequences at pIndices from the number tree, but maintain visual continuity.
        /// </summary>
        /// <param name="pIndices">A sorted list of page indices whose sequences are to be removed.</param>
        internal void ExplicitContinueAt(List<int> pIndices, bool pForceUnicode)
        {
            // Applicablem only for number trees.
            if (typeof(TKey) != typeof(int))
            {
                return;
            }

            pIndices.Sort();
            var dict = new Dictionary<TKey, PDFObject>();
            m_root.GetAll(dict);

            List<TKey> allKeys = new List<TKey>(dict.Keys);
            allKeys.Sort();
            foreach (TKey item in allKeys)
            {
                if (pIndices.Count > 0 && pIndices.IndexOf((int)(object)item) > -1)
                {
                    m_root.RemoveContinuation(item, pForceUnicode);
                }
            }
        }

        /// <summary>
        /// Remove the given sequences at pIndices and explicit continue.
        /// </summary>
        /// <param name="pIndices">Zero-based indices of PDF sequence labels, sorted in ascending order</param>
        internal void EraseSequences(List<int> pIndices, bool pForceUnicode)
        {
            // This function is only applicable when tree requested is a PDF number tree
            if (typeof(TKey) != typeof(int))
            {
                return;
            }

            // Sorting the vector of indices provided, just to be sure.
            pIndices.Sort();
            var dict = new Dictionary<TKey, PDFObject>();
            m_root.GetAll(dict);

            List<TKey> allKeys = new List<TKey>(dict.Keys);
            allKeys.Sort();
            int idIndex = 0;
            var replacementDict = new Dictionary<int, PDFObject>();

            foreach (TKey key in allKeys)
            {
                while (idIndex < pIndices.Count && pIndices[idIndex] < (int)(object)key)
                {
                    ++idIndex;
                }

                replacementDict[(int)(object)key - idIndex] = dict[key];
                m_root.RemoveContinuation(key, pForceUnicode);
            }

            // Required to ensure that keys aren't being overwritten - seems to work better this way
            List<int> sortedKeys = new List<int>(replacementDict.Keys);
            sortedKeys.Sort();

            foreach (int key in sortedKeys)
            {
                m_root.AddContinuation((TKey)(object)key, replacementDict[key], pForceUnicode);
            }
        }

        /// <summary>
        /// Inserts pInsertNum empty elements at pIndex, pushing back the rest of the sequence
        /// </summary>
        /// <param name="pIndex">A zero based page index </param>
        /// <param name="pInsertNum">Number of pages inserted</param>
        /// <param name="pForceUnicode"> Whether or not text encoding should be forced to unicode</param>
        internal void PageInsert(int pIndex, int pInsertNum, bool pForceUnicode)
        {
            if (typeof(TKey) != typeof(int))
            {
                return;
            }

            var dict = new Dictionary<TKey, PDFObject>();
            m_root.GetAll(dict);
            List<TKey> allKeys = new List<TKey>(dict.Keys);
            allKeys.Sort();

            int diff = 0;
            var newDict = new Dictionary<int, PDFObject>();

            bool added = false;

            foreach (TKey key in allKeys)
            {
                if (!added)
                {
                    if (pIndex <= (int)(object)key)
                    {
                        diff += pInsertNum;
                        added = true;
                    }
                }

                newDict[(int)(object)key + diff] = dict[key];
                m_root.RemoveContinuation(key, pForceUnicode);
            }

            List<int> sortedKeys = new List<int>(newDict.Keys);
            sortedKeys.Sort();

            foreach (int key in sortedKeys)
            {
                m_root.AddContinuation((TKey)(object)key, newDict[key], pForceUnicode);
            }
        }

        /// <summary>
        /// Inserts pInsertPDF at pIndex, pushing back the rest of the sequence
        /// by pInsertNum. if pIndex is greater than the current number of pages,
        /// pages are inserted instead at the last current page.
        /// </summary>
        /// <param name="pDoc">
        /// The document to which the labels are applied.
        /// </param>
        /// <param name="pIndex">
        /// A zero based page index of source PDF
        /// </param>
        /// <param name="pIndices">
        /// The list of new pages. The same list is applied to both the source and dest PDFs.
        /// </param>
        /// <param name="pForceUnicode">
        /// Whether or not to force text encodings to unicode.
        /// </param>
        internal void PageInsert(DradeZa.PDFTypes.Document pDoc, int pIndex, List<int> pIndices, bool pForceUnicode)
        {
            if (typeof(TKey) != typeof(int))
            {
                return;
            }

            if(pIndex >= pDoc.DocCatalog.Pages.Count)
            {
                pIndex = pDoc.DocCatalog.Pages.Count - 1;
            }

            pIndices.Sort();

            var dict = new Dictionary<TKey, PDFObject>();
            m_root.GetAll(dict);
            List<TKey> allKeys = new List<TKey>(dict.Keys);
            allKeys.Sort();

            int inc = 0;
            int diff = 0;

            bool added = false;
            var firstDict = new Dictionary<int, PDFObject>();
            var secondDict = new Dictionary<int, PDFObject>();

            foreach (TKey key in allKeys)
            {
                bool inc_diff = false;
                PDFObject value = dict[key];
                //Retrieve dictionary
                PDFDictionary labeldic = pDoc.GetPDFObject(value) as PDFDictionary;
                if (labeldic != null)
                {
                    inc_diff = labeldic.Contains("P") && !labeldic.Contains("S") && pIndices.IndexOf((int)(object)key) > -1;
                }
               
                while (inc < pIndices.Count && pIndices[inc] < (int)(object)key)
                {
                    ++inc;
                }

                if (!added)
                {
                    if ((pIndex < pIndices[0] && pIndex <= (int)(object)key)
                            || pIndex >= pIndices[0] && pIndex < (int)(object)key)
                    {
                        diff = pIndices.Count;
                        added = true;
                    }
                }

                if(!inc_diff)
                {
                    firstDict[(int)(object)key - inc + diff] = dict[key];
                }
                else
                {
                    secondDict[pIndex + inc] = dict[key];
                }
                m_root.RemoveContinuation(key, pForceUnicode);
            }

            {
                List<int> sortedKeys = new List<int>(firstDict.Keys);
                sortedKeys.Sort();

                foreach (int key in sortedKeys)
                {
                    m_root.AddContinuation((TKey)(object)key, firstDict[key], pForceUnicode);
                }

                {
                    int index_start = 1;
                    foreach (int i in pIndices)
                    {
                        if (i < pIndex)
                        {
                            index_start = 0;
                        }
                    }

                    sortedKeys = new List<int>(secondDict.Keys);
                    sortedKeys.Sort();

                    foreach (int key in sortedKeys)
                    {
                        TKey keyTmp;
                        PDFDictionary labeldic = pDoc.GetPDFObject(this.GetFloor((TKey)(object)key, out keyTmp)) as PDFDictionary;
                        if (labeldic != null && labeldic.Contains("S"))
                        {
                            int start = labeldic.Contains("St") ? (pDoc.GetPDFObject(labeldic["St"]) as PDFNumber).ValueInt : 0;
                            int newStartNum = (start + key - (int)(object)keyTmp) + index_start;

                            PDFDictionary copy_labeldic = labeldic.Clone() as PDFDictionary;
                            if (newStartNum > 1)
                            {
                                copy_labeldic["St"] = new PDFNumber(newStartNum);
                            }
                            m_root.AddContinuation((TKey)(object)(key + 1), pDoc.AddObject((PDFObject)copy_labeldic).GetXRefPtr(), pForceUnicode);
                        }
                        m_root.AddContinuation((TKey)(object)key, secondDict[key], pForceUnicode);
                    }
                }
            }
        }
        #endregion




        private partial class PDFTreeNode<TKey2> where TKey2 : IComparable<TKey2>
        {
            #region Private members

            /// <summary>
            /// The maximum number of elements allowed in the dictionary before a rebalance operation occurs
            /// </summary>
            public const int MAX_SIZE = 100;

            /// <summary>
            /// The document this tree is mapped to
            /// </summary>
            private DradeZa.PDFTypes.Document m_pDoc;

            /// <summary>
            /// The current dictionary this tree node is mapped to
            /// </summary>
            private PDFDictionary m_pDictRepresentation;

            /// <summary>
            /// The parent of this current node
            /// </summary>
            private PDFTreeNode<TKey2> m_pParent;

            /// <summary>
            /// May be null. List of child nodes.
            /// </summary>
            private List<PDFTreeNode<TKey2>> m_pChildren;

            /// <summary>
            /// May be null. Key-value pairs.
            /// </summary>
            private Dictionary<TKey2, PDFObject> m_pKeys;

            /// <summary>
            /// The key representing the leftmost element of this node
            /// </summary>
            private TKey2 m_pMinKeyValue;

            /// <summary>
            /// The key representing the rightmost element of this node
            /// </summary>
            private TKey2 m_pMaxKeyValue;

            #endregion

            #region Constructor

            /// <summary>
            /// PDFTreeNode constructor
            /// </summary>
            /// <param name="pDoc">The document the true is mapped to</param>
            /// <param name="pParent">The parent node of this new node</param>
            /// <param name="pDict">The dictionary representation to parse from</param>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            public PDFTreeNode(DradeZa.PDFTypes.Document pDoc, PDFTreeNode<TKey2> pParent, PDFDictionary pDict)
            {
                m_pDoc = pDoc;
                m_pParent = pParent;
                m_pDictRepresentation = pDict;
                m_pChildren = null;
                m_pKeys = null;
                this.Parse();
            }

            /// <summary>
            /// PDFTreeNode constructor. Forces creation of a dictionary representation of
            /// a node.
            /// </summary>
            /// <param name="pDoc">The document the tree is mapped to</param>
            /// <param name="pParent">The parent node of this new node</param>
            public PDFTreeNode(DradeZa.PDFTypes.Document pDoc, PDFTreeNode<TKey2> pParent)
            {
                m_pDoc = pDoc;
                m_pParent = pParent;
                m_pDictRepresentation = new PDFDictionary();

                m_pDoc.AddObject(m_pDictRepresentation);

                if (typeof(TKey2) == typeof(string))
                {
                    m_pDictRepresentation["Names"] = new PDFArray();
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    m_pDictRepresentation["Nums"] = new PDFArray();
                }

                m_pChildren = null;
                m_pKeys = new Dictionary<TKey2, PDFObject>();
            }

            #endregion

            #region Helper functions

            /// <summary>
            /// Returns the ptr to the node 
            /// </summary>
            internal PDFXRefPtr PDFXRefPtrRoot
            {
                get { return m_pDictRepresentation.PDFXRefPtrRoot; }
            }

            /// <summary>
            /// Accessor for the minimum key value
            /// </summary>
            internal TKey2 Min
            {
                get { return m_pMinKeyValue; }
            }

            /// <summary>
            /// Accessor for the maximum key value
            /// </summary>
            internal TKey2 Max
            {
                get { return m_pMaxKeyValue; }
            }

            /// <summary>
            /// If true, the node contains elements. If false, the node contains other nodes.
            /// </summary>
            internal bool IsLeaf
            {
                get { return m_pKeys != null; }
            }

            /// <summary>
            /// Get the size of the tree - specifically the number of elements contained at the level
            /// directly below this node
            /// </summary>
            internal int Count
            {
                get
                {
                    if (m_pChildren != null)
                    {
                        return m_pChildren.Count;
                    }
                    else
                    {
                        return m_pKeys.Count;
                    }
                }
            }

            /// <summary>
            /// Decodes a PDF string object into text
            /// </summary>
            /// <param name="pObj">The PDF string object</param>
            /// <returns>The decoded text, or null if the object is not a string</returns>
            private string GetTextString(PDFObject pObj)
            {
                PDFString str = pObj as PDFString;
                if (str == null)
                {
                    return null;
                }

                return new PDFTextString(str).Value;
            }

            /// <summary>
            /// Encodes text into a new PDF string object
            /// </summary>
            /// <param name="pText">The text to encode</param>
            /// <param name="pForceUnicode">True - force the text to be encoded as Unicode</param>
            private PDFString MakeNewTextString(string pText, bool pForceUnicode)
            {
                if (pForceUnicode)
                {
                    return new PDFTextString(pText, true).Encode(PDFStringEncodeEnum.Unicode);
                }

                return new PDFTextString(pText).Encode();
            }

            /// <summary>
            /// Reads the limits, children and key-value pairs from the dictionary representation
            /// </summary>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            protected virtual void Parse()
            {
                PDFObject val = m_pDictRepresentation["Limits"];

                if (val != null)
                {
                    PDFArray limits = m_pDoc.GetPDFObject(val) as PDFArray;
                    object minKey;
                    object maxKey;

                    if (typeof(TKey2) == typeof(string))
                    {
                        minKey = GetTextString(limits[0]);
                        maxKey = GetTextString(limits[1]);
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        minKey = (limits[0] as PDFNumber).ValueInt;
                        maxKey = (limits[1] as PDFNumber).ValueInt;
                    }
                    else
                    {
                        throw new InvalidCastException();
                    }

                    m_pMinKeyValue = (TKey2)minKey;
                    m_pMaxKeyValue = (TKey2)maxKey;
                }

                val = m_pDictRepresentation["Kids"];

                if (val != null)
                {
                    PDFArray kids = m_pDoc.GetPDFObject(val) as PDFArray;
                    m_pChildren = new List<PDFTreeNode<TKey2>>(kids.Length);

                    foreach (PDFObject kid in kids)
                    {
                        PDFDictionary kidDict = m_pDoc.GetPDFObject(kid) as PDFDictionary;

                        // A kid that refers back to this node or one of its ancestors would loop forever
                        if (IsOnAncestorPath(kidDict))
                        {
                            continue;
                        }

                        PDFTreeNode<TKey2> child = new PDFTreeNode<TKey2>(m_pDoc, this, kidDict);
                        m_pChildren.Add(child);
                    }
                }
                else
                {
                    if (typeof(TKey2) == typeof(string))
                    {
                        val = m_pDictRepresentation["Names"];

                        if (val != null)
                        {
                            PDFArray names = m_pDoc.GetPDFObject(val) as PDFArray;
                            m_pKeys = new Dictionary<TKey2, PDFObject>(names.Length / 2);

                            for (int i = 0; i < names.Length; i += 2)
                            {
                                try
                                {
                                    TKey2 key = (TKey2)(object)GetTextString(m_pDoc.GetPDFObject(names[i]));
                                    m_pKeys[key] = names[i + 1];
                                }
                                catch
                                {
                                    // Skip malformed entries
                                }
                            }
                        }
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        val = m_pDictRepresentation["Nums"];

                        if (val != null)
                        {
                            PDFArray nums = m_pDoc.GetPDFObject(val) as PDFArray;

                            if (nums != null)
                            {
                                m_pKeys = new Dictionary<TKey2, PDFObject>(nums.Length / 2);
                                int minNum = int.MaxValue;
                                int maxNum = int.MinValue;

                                for (int i = 0; i < nums.Length; i += 2)
                                {
                                    PDFNumber num = m_pDoc.GetPDFObject(nums[i]) as PDFNumber;

                                    if (num != null)
                                    {
                                        TKey2 key = (TKey2)(object)num.ValueInt;
                                        m_pKeys[key] = nums[i + 1];

                                        if (minNum > num.ValueInt)
                                        {
                                            minNum = num.ValueInt;
                                        }

                                        if (maxNum < num.ValueInt)
                                        {
                                            maxNum = num.ValueInt;
                                        }
                                    }
                                }

                                // Correct limits that do not match the actual keys
                                if (m_pDictRepresentation.Contains("Limits")
                                    && ((minNum != int.MaxValue && minNum != (int)(object)m_pMinKeyValue)
                                        || (maxNum != int.MinValue && maxNum != (int)(object)m_pMaxKeyValue)))
                                {
                                    PDFArray limits = new PDFArray();
                                    limits.Add(minNum);
                                    limits.Add(maxNum);
                                    m_pDictRepresentation["Limits"] = limits;
                                    m_pMinKeyValue = (TKey2)(object)minNum;
                                    m_pMaxKeyValue = (TKey2)(object)maxNum;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new InvalidCastException();
                    }

                    if (m_pKeys == null)
                    {
                        m_pKeys = new Dictionary<TKey2, PDFObject>();
                    }
                }
            }

            /// <summary>
            /// Checks whether a dictionary already represents this node or one of its ancestors
            /// </summary>
            /// <param name="pDict">The dictionary to look for</param>
            /// <returns>True if the dictionary is on the path from the root to this node</returns>
            private bool IsOnAncestorPath(PDFDictionary pDict)
            {
                for (PDFTreeNode<TKey2> node = this; node != null; node = node.m_pParent)
                {
                    if (ReferenceEquals(node.m_pDictRepresentation, pDict))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Internal convenience function to get a PDF object dictionary by
            /// key name. ** ONLY WORKS WITH KEYS OF TYPE ARRAY **
            /// </summary>
            /// <param name="pKey">String - the array key</param>
            /// <returns>The requested value if it exists, null otherwise</returns>
            private PDFObject FindPDFArrayName(string pKey)
            {
                PDFObject val = m_pDictRepresentation[pKey];

                if (val != null)
                {
                    m_pDoc.MakeUniqueObject(val.PDFXRefPtrRoot);
                }

                return m_pDoc.GetPDFObject(val);
            }

            /// <summary>
            /// Internal convenience function to get a PDF object dictionary by
            /// key name. ** ONLY WORKS WITH KEYS OF TYPE ARRAY.
            /// This function is written with the expectation to modify, and thus
            /// will break copy-on-write principles. Ex: Adding a new key-value pair
            /// into a struct element, where the parent tree doesn't already exist
            /// in the file.
            /// </summary>
            /// <param name="pKey">String - the array key</param>
            /// <param name="bCreateIfNotFound"> If true, a PDFArray is created and associated
            /// with the specified key if no value is found.</param>
            /// <returns>The requested value if it exists, null otherwise</returns>
            private PDFObject FindPDFArrayNameForWrite(string pKey, bool bCreateIfNotFound)
            {
                PDFObject val = m_pDictRepresentation[pKey];

                if (val == null)
                {
                    if (bCreateIfNotFound)
                    {
                        m_pDoc.MakeUniqueObject(m_pDictRepresentation.PDFXRefPtrRoot);
                        val = new PDFArray();
                        m_pDictRepresentation[pKey] = val;
                        return val;
                    }
                }

                if (bCreateIfNotFound && val != null)
                {
                    m_pDoc.MakeUniqueObject(val.PDFXRefPtrRoot);
                }

                return m_pDoc.GetPDFObject(val);
            }

            #endregion

            #region Public helper functions
            /// <summary>
            /// Do an in order search of this node, and all children nodes.
            /// Return all of the keys and values.
            /// </summary>
            /// <param name="pAllKeysDict">OUT parameter - all key-value pairs</param>
            public void GetAll(Dictionary<TKey2, PDFObject> pAllKeysDict)
            {
                if (m_pChildren != null)
                {
                    foreach (PDFTreeNode<TKey2> child in m_pChildren)
                    {
                        child.GetAll(pAllKeysDict);
                    }
                }
                else
                {
                    foreach (TKey2 key in m_pKeys.Keys)
                    {
                        if (!pAllKeysDict.ContainsKey(key))
                        {
                            pAllKeysDict.Add(key, m_pKeys[key]);
                        }
                    }
                }
            }
            #endregion

            #region Search/Edit helper functions
            /// <summary>
            /// Do a comparison between PDF Name keys and number keys
            /// </summary>
            /// <param name="pB1">Param 1 to be cast to T</param>
            /// <param name="pB2">Param 2 to be cast to T</param>
            internal int Compare(TKey2 pB1, TKey2 pB2)
            {
                if (pB1 is string)
                {
                    return string.Compare((pB1 as string), (pB2 as string), StringComparison.Ordinal);
                }
                else if (pB1 == null)
                {
                    return 1;
                }
                else
                {
                    return pB1.CompareTo(pB2);
                }
            }

            /// <summary>
            /// Compare a PDFObject key to a generic key.
            /// </summary>
            /// <param name="pOb1">Param 1 to be cast to a PDFObject</param>
            /// <param name="pB1">Param 2 to be cast to T</param>
            /// <returns></returns>
            private int Compare(PDFObject pOb1, TKey2 pB1)
            {
                if (pOb1 is PDFXRefPtr)
                {
                    pOb1 = m_pDoc.GetPDFObject(pOb1);
                }

                if (pOb1 == null)
                {
                    return -1;
                }

                if (pB1 is string)
                {
                    PDFTextString txt = new PDFTextString(pOb1 as PDFString);
                    return string.Compare(txt.Value, (pB1 as string), StringComparison.Ordinal);
                }
                else if (pB1 == null)
                {
                    return 1;
                }
                else
                {
                    return (pOb1 as PDFNumber).ValueInt.CompareTo((int)(object)pB1);
                }
            }

            /// <summary>
            /// Do an in order search of the tree - returning PDFObject
            /// </summary>
            /// <param name="pKey">T - the key to search for.</param>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            /// <returns>PDFObject matching the key, null otherwise</returns>
            internal PDFObject Search(TKey2 pKey)
            {
                PDFObject val;

                if (m_pChildren != null)
                {
                    foreach (PDFTreeNode<TKey2> child in m_pChildren)
                    {
                        if (Compare(child.Min, pKey) <= 0 && Compare(child.Max, pKey) >= 0)
                        {
                            val = child.Search(pKey);
                            return val;
                        }
                    }
                }
                else
                {
                    PDFObject temp = null;
                    m_pKeys.TryGetValue(pKey, out temp);
                    return m_pDoc.GetPDFObject(temp);
                }

                return null;
            }

            /// <summary>
            /// Convenience function - adds another, sibling child to the end of the current level
            /// </summary>
            private PDFTreeNode<TKey2> MakeNewChild()
            {
                PDFTreeNode<TKey2> newNode = new PDFTreeNode<TKey2>(m_pDoc, this);
                m_pChildren.Add(newNode);

                PDFObject val = FindPDFArrayName("Kids");
                if ((val as PDFArray) != null)
                {
                    (val as PDFArray).Add(newNode.PDFXRefPtrRoot);
                }

                return newNode;
            }

            /// <summary>
            /// Convenience function - adds an existing node to the current level
            /// </summary>
            private bool AddExistingChild(PDFTreeNode<TKey2> node)
            {
                PDFObject val = FindPDFArrayName("Kids");

                if ((val as PDFArray) != null)
                {
                    m_pChildren.Add(node);
                    (val as PDFArray).Add(node.PDFXRefPtrRoot);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Convenience function - removes a node at the current level
            /// </summary>
            private void RemoveExistingChild(PDFTreeNode<TKey2> node)
            {
                if (m_pChildren.Contains(node))
                {
                    m_pChildren.Remove(node);

                    PDFObject val = FindPDFArrayName("Kids");

                    if ((val as PDFArray) != null)
                    {
                        (val as PDFArray).Remove(node.PDFXRefPtrRoot);
                    }
                }
            }

            /// <summary>
            /// Convenience function - adds a key-value pair element at the current level
            /// </summary>
            private bool AddKeyValuePair(TKey2 pKey, PDFObject pValue, bool bCreate, bool pForceUnicode)
            {
                if (m_pKeys.ContainsKey(pKey))
                {
                    return false;
                }

                PDFObject val = null;

                if (typeof(TKey2) == typeof(string))
                {
                    val = FindPDFArrayNameForWrite("Names", bCreate);
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    val = FindPDFArrayNameForWrite("Nums", bCreate);
                }

                PDFArray arr = val as PDFArray;

                if (arr != null)
                {
                    int insertIndex = arr.Length;

                    for (int i = 0; i < arr.Length; i += 2)
                    {
                        if (Compare(arr[i], pKey) > 0)
                        {
                            insertIndex = i;
                            break;
                        }
                    }

                    m_pKeys.Add(pKey, pValue);
                    arr.Insert(insertIndex, pValue);

                    if (typeof(TKey2) == typeof(string))
                    {
                        arr.Insert(insertIndex, MakeNewTextString(pKey as string, pForceUnicode));
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        arr.Insert(insertIndex, new PDFNumber((int)(object)pKey));
                    }
                    else
                    {
                        // Unsupported types caught elsewhere, here just to be safe
                        throw new InvalidCastException();
                    }

                    if (insertIndex == 0)
                    {
                        m_pMinKeyValue = pKey;
                    }

                    if (insertIndex == arr.Length - 2)
                    {
                        m_pMaxKeyValue = pKey;
                    }

                    UpdateAncestors(pForceUnicode);

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Convenience function - remove a key-value pair element at the current level
            /// </summary>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            private bool RemoveKeyValuePair(TKey2 pKey, bool pForceUnicode)
            {
                if (!m_pKeys.ContainsKey(pKey))
                {
                    return false;
                }

                PDFObject val = null;

                if (typeof(TKey2) == typeof(string))
                {
                    val = FindPDFArrayNameForWrite("Names", true);
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    val = FindPDFArrayNameForWrite("Nums", true);
                }

                PDFArray arr = val as PDFArray;

                if (arr != null)
                {
                    int removeIndex = -1;

                    for (int i = 0; i < arr.Length; i += 2)
                    {
                        if (Compare(arr[i], pKey) == 0)
                        {
                            removeIndex = i;
                            break;
                        }
                    }

                    if (removeIndex > -1)
                    {
                        m_pKeys.Remove(pKey);
                        arr.RemoveAt(removeIndex);
                        arr.RemoveAt(removeIndex);
                    }

                    if (arr.Length > 0)
                    {
                        if (removeIndex == 0)
                        {
                            if (pKey is string)
                            {
                                m_pMinKeyValue = (TKey2)(object)GetTextString(arr[removeIndex]);
                            }
                            else
                            {
                                m_pMinKeyValue = (TKey2)(object)((arr[removeIndex] as PDFNumber).ValueInt);
                            }
                        }
                        else if (removeIndex == arr.Length)
                        {
                            if (pKey is string)
                            {
                                m_pMaxKeyValue = (TKey2)(object)GetTextString(arr[removeIndex - 2]);
                            }
                            else
                            {
                                m_pMaxKeyValue = (TKey2)(object)(arr[removeIndex - 2] as PDFNumber).ValueInt;
                            }
                        }

                        UpdateAncestors(pForceUnicode);
                    }

                    return true;
                }

                return false;
            }
            #endregion

            #region Tree management functions
            /// <summary>
            /// Generic rebalancing function. Once the structure gets too big, split it into more manageable sizes.
            /// </summary>
            /// <param name="nodeMaxSize">Maximum number of elements allowed in a node</param>
            /// <param name="pForceUnicode">True - force the key to be stored as a text string</param>
            private void SplitNode(int nodeMaxSize, bool pForceUnicode)
            {
                m_pDoc.MakeUniqueObject(m_pDictRepresentation.PDFXRefPtrRoot);
                m_pChildren = new List<PDFTreeNode<TKey2>>();
                PDFArray val = new PDFArray();
                m_pDictRepresentation["Kids"] = val;
                if (typeof(TKey2) == typeof(string))
                {
                    m_pDictRepresentation.Remove("Names");
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    m_pDictRepresentation.Remove("Nums");
                }

                List<TKey2> tmp = new List<TKey2>(m_pKeys.Keys);
                tmp.Sort(Compare);

                int size = tmp.Count;
                int maxNodeSize = size / nodeMaxSize;
                int extra = size % nodeMaxSize;
                if (extra > 0)
                {
                    size++;
                }

                int i = 0;

                while (i < size)
                {
                    PDFTreeNode<TKey2> node = new PDFTreeNode<TKey2>(m_pDoc, this);

                    for (int j = maxNodeSize - 1; j >= 0; j--)
                    {
                        if (i + j < tmp.Count)
                        {
                            TKey2 key = tmp[i + j];
                            PDFObject value = m_pKeys[key];
                            node.AddKeyValuePair(key, value, false, pForceUnicode);
                        }
                    }

                    i += maxNodeSize;
                    this.AddExistingChild(node);
                }

                UpdateAncestors(pForceUnicode);

                m_pKeys = null;
            }

            /// <summary>
            /// Do an in order search of the tree - inserting a PDFObject in the process
            /// </summary>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            internal bool AddContinuation(TKey2 pKey, PDFObject pValue, bool pForceUnicode)
            {
                if (m_pChildren != null)
                {
                    // Have to do this strange dance because most efficient list-insertion
                    // position isn't always the last child.
                    PDFTreeNode<TKey2> comparison = null;

                    foreach (PDFTreeNode<TKey2> child in m_pChildren)
                    {
                        if (Compare(child.Max, pKey) >= 0)
                        {
                            comparison = child;
                            break;
                        }
                    }

                    if (comparison == null)
                    {
                        if (m_pChildren.Count > 0)
                        {
                            comparison = m_pChildren[m_pChildren.Count - 1];
                        }
                        else
                        {
                            comparison = MakeNewChild();
                        }
                    }

                    if (comparison != null)
                    {
                        bool retVal = comparison.AddContinuation(pKey, pValue, pForceUnicode);

                        UpdateAncestors(pForceUnicode);

                        return retVal;
                    }
                }
                else
                {
                    if (m_pKeys.Count < MAX_SIZE)
                    {
                        return AddKeyValuePair(pKey, pValue, true, pForceUnicode);
                    }

                    this.SplitNode(10, pForceUnicode);

                    return this.AddContinuation(pKey, pValue, pForceUnicode);
                }

                return false;
            }

            /// <summary>
            /// Remove an element stored at key
            /// </summary>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            internal bool RemoveContinuation(TKey2 pKey, bool pForceUnicode)
            {
                if (m_pChildren != null)
                {
                    PDFTreeNode<TKey2> comparison = null;

                    foreach (PDFTreeNode<TKey2> child in m_pChildren)
                    {
                        if (Compare(child.Max, pKey) >= 0)
                        {
                            comparison = child;
                            break;
                        }
                    }

                    if (comparison != null)
                    {
                        bool retVal = comparison.RemoveContinuation(pKey, pForceUnicode);

                        if (comparison.Count == 0)
                        {
                            this.RemoveExistingChild(comparison);
                        }
                        else
                        {
                            UpdateAncestors(pForceUnicode);
                        }

                        return retVal;
                    }
                }
                else
                {
                    return this.RemoveKeyValuePair(pKey, pForceUnicode);
                }

                return false;
            }

            /// <summary>
            /// Do an in order search of the tree - returning PDFObject (or nearest leftmost), plus
            /// the location the of the item
            /// </summary>
            /// <exception cref="System.NullReferenceException"/>
            /// <exception cref="System.InvalidCastException"/>
            internal PDFObject Search(TKey2 pKey, out TKey2 pFloorKey)
            {
                pFloorKey = default(TKey2);

                if (m_pChildren != null)
                {
                    PDFTreeNode<TKey2> floorChild = null;
                    foreach (PDFTreeNode<TKey2> child in m_pChildren)
                    {
                        if (Compare(child.Min, pKey) <= 0)
                        {
                            floorChild = child;
                        }
                    }

                    if (floorChild != null)
                    {
                        PDFObject val = floorChild.Search(pKey, out pFloorKey);
                        return val;
                    }
                }
                else
                {
                    // Sanity check, sort all keys - this doesn't really cost much because a
                    // leaf node holds only a small number of keys
                    List<TKey2> tmp = new List<TKey2>(m_pKeys.Keys);
                    tmp.Sort(Compare);

                    TKey2 currentBestMatch = default(TKey2);
                    foreach (TKey2 testKey in tmp)
                    {
                        if (Compare(testKey, pKey) > 0)
                        {
                            break;
                        }

                        currentBestMatch = testKey;
                    }

                    pFloorKey = currentBestMatch;

                    PDFObject retVal;

                    if (m_pKeys.TryGetValue(currentBestMatch, out retVal))
                    {
                        return m_pDoc.GetPDFObject(retVal);
                    }
                }

                return null;
            }

            /// <summary>
            /// Gets the next unique key
            /// </summary>
            internal TKey2 ComputeUniqueKey(TKey2 key)
            {
                // Find the maximum overall key - just in order traversal can't be used because of
                // nodes imbalancement 

                TKey2 biggestKey = default(TKey2);

                if (m_pChildren != null)
                {
                    biggestKey = m_pChildren[m_pChildren.Count - 1].m_pMaxKeyValue;
                }
                else
                {
                    foreach (TKey2 currKey in m_pKeys.Keys)
                    {
                        if (Compare(currKey, biggestKey) > 0)
                        {
                            biggestKey = currKey;
                        }
                    }
                }


                if (key is int)
                {
                    if (Compare(biggestKey, key) >= 0)
                    {
                        key = (TKey2)((object)((int)(object)biggestKey + 1));
                    }
                }
                else if (key is string)
                {
                    string keyStr = (string)(object)key;

                    if (biggestKey == null || Compare(biggestKey, default(TKey2)) == 0)
                    {
                        return (TKey2)(object)keyStr;
                    }

                    string biggestKeyStr = (string)(object)(biggestKey);
                    int suffix_count = 0;

                    if (biggestKeyStr.StartsWith(keyStr))
                    {
                        // already has a suffix
                        string num_suffix = biggestKeyStr.Substring(keyStr.Length).Trim();

                        if (int.TryParse(num_suffix, out suffix_count))
                        {
                            suffix_count++;
                        }

                        key = (TKey2)(object)(keyStr + " " + suffix_count.ToString());
                    }
                    else
                    {
                        // no existing suffix
                        key = (TKey2)(object)(keyStr);
                    }

                    while (Search(key) != null)
                    {
                        key = (TKey2)(object)(keyStr + " " + suffix_count.ToString());
                        suffix_count++;
                    }
                }

                return key;
            }
            #endregion
        }
    }
}
