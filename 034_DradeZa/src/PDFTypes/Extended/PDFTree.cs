/*
 * Wraps a PDF number tree or name tree (a dictionary holding Kids, Limits and Nums or Names
 * arrays) as an in-memory search tree whose keys must be int or string. Building a PDFTree parses
 * the root dictionary, and each node's constructor recursively builds child nodes for Kids or a
 * key-to-value map for a leaf. Lookups, adds and deletes on PDFTree pass to the root node, which
 * descends by each kid's cached Limits. Leaves keep their map and their PDF array in step, and a
 * full leaf splits into kids. The int-only methods renumber page-indexed entries after pages are
 * deleted, inserted or moved. They do this by collecting every entry, deleting it, and re-adding
 * it under a shifted key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.Util;
using Mirilix.Types.Core;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// Encapsulates PDF tree object
    /// </summary>
    /// <typeparam name="TKey">Type of tree key value (integer or string)</typeparam>
    internal class PDFTree<TKey> where TKey : IComparable<TKey>
    {
        #region Data Members

        /// <summary>
        /// The tree's only state. Every public operation passes to this node, and its parent is
        /// null, so its own Limits are never written.
        /// </summary>
        protected PDFTreeNode<TKey> m_oRoot;
        #endregion

        #region Constructor
        /// <summary>
        /// Parses the given dictionary into the full node hierarchy, then repairs stale Limits
        /// arrays across it.
        /// </summary>
        public PDFTree(Document pDoc, PDFObject pDictObj, bool pForceUnicode = false)
        {
            // pDictObj may be an indirect reference, so it is resolved first; a non-dictionary
            // object becomes null here.
            PDFDictionary oDict = pDoc.GetXRefItem(pDictObj) as PDFDictionary;
            this.m_oRoot = new PDFTreeNode<TKey>(pDoc, null, oDict);

            // Must run after the constructor has parsed the whole subtree, because ValidateLimits
            // walks every child that parsing created.
            CheckLimits(pDoc, pForceUnicode);
        }

        /// <summary>
        /// Builds an empty leaf whose new dictionary is registered with the document and holds an
        /// empty Nums or Names array chosen by TKey. There is nothing parsed to validate, so no
        /// limit check runs.
        /// </summary>
        public PDFTree(Document pDoc)
        {
            m_oRoot = new PDFTreeNode<TKey>(pDoc, null);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the pointer of the root node's dictionary, which is either the parsed one or the
        /// one the empty constructor registered.
        /// </summary>
        internal PDFXRefPtr PDFXRefPtr
        {
            get
            {
                return m_oRoot.PDFXRefPtr;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Flattens every leaf into a fresh dictionary. If the same key appears in more than one
        /// leaf, the first one reached in kid order is kept.
        /// </summary>
        public Dictionary<TKey, PDFObject> GetAll()
        {
            Dictionary<TKey, PDFObject> oAllKeysDict = new Dictionary<TKey, PDFObject>();
            m_oRoot.GetAll(oAllKeysDict);
            return oAllKeysDict;
        }

        /// <summary>
        /// Runs the limit repair inside a repair transaction and commits it only if ValidateLimits
        /// completes. Any exception cancels the transaction and is swallowed, so construction of a
        /// malformed tree still succeeds, with its limits left as parsed.
        /// </summary>
        private void CheckLimits(Document pDocument, bool pForceUnicode)
        {
            try
            {
                pDocument.TransactionStartRepair();
                this.m_oRoot.ValidateLimits(pForceUnicode);
                pDocument.TransactionEnd();
            }
            catch
            {
                // Passing true here and swallowing the exception keeps the constructor from
                // failing because a Limits entry is broken.
                pDocument.TransactionCancel(true);
            }
        }

        /// <summary>
        /// Returns value associated with a given key.
        /// </summary>
        /// <param name="pKey">Tree key</param>
        /// <returns>PDFObject if specified key exists, null otherwise</returns>
        public PDFObject Get(TKey pKey)
        {
            // The root picks the first kid whose cached Limits range contains the key, and repeats
            // this down to a leaf. A key that falls between two kids' ranges is not found.
            return m_oRoot.Get(pKey);
        }

        /// <summary>
        /// Get value associated with maximum key that is less than or equal to specified key.
        /// </summary>
        public PDFObject GetFloor(TKey pKey, out TKey pFloorKey)
        {
            // pFloorKey is set to default when nothing in the tree is at or below pKey.
            return m_oRoot.GetFloor(pKey, out pFloorKey);
        }

        /// <summary>
        ///     Adds items to tree by ingesting one growth by index across in a round circle
        /// </summary>
        public void AddRange(Dictionary<TKey, PDFObject> pKeys, bool pForceUnicode)
        {
            // Adds keys in interleaved order rather than sequence order. With 250 keys and
            // MAX_SIZE 100, iterationsPerMaxItemStorage is 250/100+1 = 3, and idx runs
            // 0,100,200,1,101,201,...,49,149,249,50,150,250 (skipped). Each index below 250 is
            // visited exactly once, because i below 100 and j below 3 map one-to-one onto 0..299.
            // The order comes from the dictionary's key enumeration, not from sorting. Zero keys
            // gives one iteration in which every index is skipped.
            int requestedTotalAdds = pKeys.Count;
            // The +1 covers a partial last block. For an exact multiple such as 200, the extra j=2
            // pass only produces indexes 200..299, and all of them are skipped.
            int iterationsPerMaxItemStorage = (requestedTotalAdds / PDFTreeNode<TKey>.MAX_SIZE) + 1;

            var keyList = new List<TKey>(pKeys.Keys);
            for (int i = 0; i < PDFTreeNode<TKey>.MAX_SIZE; ++i)
            {
                for (int j = 0; j < iterationsPerMaxItemStorage; ++j)
                {
                    // Adjacent positions in keyList are MAX_SIZE apart in add order.
                    int idx = j * PDFTreeNode<TKey>.MAX_SIZE + i;
                    if (idx < requestedTotalAdds)
                    {
                        var key = keyList[idx];
                        m_oRoot.Add(key, pKeys[key], pForceUnicode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds key and value to tree
        /// </summary>
        /// <param name="pKey">Tree key</param>
        /// <param name="pValue">Value to add</param>
        /// <param name="pForceUnicode">Whether string key should be in Unicode format or not</param>
        /// <returns>True if new key/value pair is added, false otherwise</returns>
        public bool Add(TKey pKey, PDFObject pValue, bool pForceUnicode)
        {
            // Returns false when the key is already present in the leaf it routes to. The existing
            // value is left unchanged.
            return m_oRoot.Add(pKey, pValue, pForceUnicode);
        }

        /// <summary>
        /// Deletes key from tree
        /// </summary>
        /// <param name="pKey">Tree key</param>
        /// <returns>True if delete operation is successful, false otherwise</returns>
        internal bool Delete(TKey pKey, bool pForceUnicode)
        {
            // Routes by the first kid whose high limit is at or above the key, and removes any kid
            // that becomes empty.
            return m_oRoot.Delete(pKey, pForceUnicode);
        }

        /// <summary>
        /// Gets unique key for the tree
        /// </summary>
        /// <param name="pSeed">Seed key value</param>
        /// <returns>Unique key</returns>
        internal TKey GetUniqueKey(TKey pSeed)
        {
            // For int keys the result is the seed, or one past the largest key if the seed is not
            // above it. For string keys a numeric suffix is added until no entry uses the name.
            return m_oRoot.GetUniqueKey(pSeed);
        }

        /// <summary>
        /// Total key/value pairs in this tree
        /// </summary>
        internal int Count
        {
            get
            {
                // The root's Count is the number of its kids when it has any, and the number of
                // entries only when the root is a leaf.
                if (m_oRoot != null)
                {
                    return m_oRoot.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Sets page label items for pages for this tree.
        /// This method will only handle int keys
        /// </summary>
        /// <param name="pDoc">PDF document</param>
        /// <param name="pPages">Selected pages to set</param>
        /// <param name="pPageLabelStyle">Sequence style</param>
        /// <param name="pPrefix">Label prefix</param>
        /// <param name="pStart">Start of the sequence</param>
        /// <param name="pNoStopper">Do not insert stopper to rest of the page labels (only works if document doesn't have sequence encapsulated within a single page sequence)</param>
        internal void SetPageLabelItems(Document pDoc, List<int> pPages, SequenceStyle pPageLabelStyle, string pPrefix, int pStart, bool pNoStopper)
        {
            //if no pages or empty list, return
            if (typeof(TKey) == typeof(int) && pPages != null && pPages.Count > 0)
            {
                // sortedPages is the caller's list itself, so Sort reorders pPages in place.
                var sortedPages = pPages;
                sortedPages.Sort();
                bool fFromZero = true;
                int iMin = sortedPages[0];
                int iMax = sortedPages[sortedPages.Count - 1];

                //for delete request
                List<int> pagesToClear = new List<int>();
                // Every index in the span iMin..iMax is cleared, including pages between the
                // selected ones that were not themselves selected.
                for (int i = iMin; i <= iMax; i++)
                    pagesToClear.Add(i);

                bool fInsertRestMaxPage = false;

                //if maximum page is not the end of document, restore rest
                int maxDocPageIdx = pDoc.DocCatalog.Pages.Count - 1;
                // Pages exist after the range, so the label in effect for page iMax+1 must be
                // carried past the range by a stopper entry.
                if (iMax < maxDocPageIdx)
                {
                    TKey key;
                    //get rest floor value and create new builder
                    PDFDictionary restDict = GetFloor((TKey)(object)(iMax + 1), out key) as PDFDictionary;
                    SequenceBuilder seqBuilder;
                    // GetFloor returns the label at or below iMax+1, and key receives the page
                    // index where that label starts.
                    if (restDict != null)
                        seqBuilder = new SequenceBuilder(pDoc, restDict, (int)(object)key);
                    else
                    {
                        // With no earlier label, the continuation is treated as plain numbering
                        // starting at key 1, and fFromZero drops the key out of the start
                        // calculation.
                        fFromZero = false;
                        key = (TKey)(object)1;
                        seqBuilder = new SequenceBuilder(pDoc, SequenceStyle.Number, string.Empty, (int)(object)key);
                    }

                    // Clearing happens after GetFloor, so the floor lookup still sees the labels
                    // inside the range.
                    ClearItems(pagesToClear, false);

                    //insert stopper at max item unless NoStopper is requested
                    if (((int)(object)key != iMax + 1 || pPageLabelStyle == SequenceStyle.None) && !pNoStopper)
                    {
                        // A label that already starts exactly at iMax+1 lies outside the cleared
                        // span and survives, so no stopper is needed unless the new style is None.
                        // pNoStopper suppresses the stopper in every case.
                        PDFDictionary dictMaxPage = seqBuilder.Dict.Clone() as PDFDictionary;
                        // Example: the floor label starts at key 0 with Start 1 and the range is
                        // pages 3..5. Then maxSeqStart = 1 + (6 - 0) = 7, so page 6 keeps the
                        // number it had before.
                        int maxSeqStart = (int)(object)seqBuilder.Start + (iMax + 1 - (fFromZero ? (int)(object)key : 0));
                        // St is written only above 1, since a page label's St defaults to 1.
                        if (maxSeqStart > 1)
                            dictMaxPage["St"] = new PDFNumberInt(maxSeqStart);

                        // Added directly to the root as an inline clone of the builder's
                        // dictionary.
                        m_oRoot.Add((TKey)(object)(iMax + 1), dictMaxPage, false);
                    }
                }
                else
                {
                    // The range reaches the document's last page, so nothing after it needs a
                    // stopper.
                    ClearItems(pagesToClear, false);

                    //if tree is non-leaf then add last item
                    if (!this.m_oRoot.IsLeaf)
                        fInsertRestMaxPage = true;
                }

                // The new label is keyed at the first selected page and covers the span up to the
                // stopper or to the document's end.
                SequenceBuilder seqBuilderNew = new SequenceBuilder(pDoc, pPageLabelStyle, pPrefix, pStart);
                m_oRoot.Add((TKey)(object)iMin, seqBuilderNew.Dict, false);

                //if needed to insert max doc item
                if (fInsertRestMaxPage)
                    m_oRoot.Add((TKey)(object)maxDocPageIdx, seqBuilderNew.Dict, false);
            }


        }

        /// <summary>
        /// Clears items from tree (only for int keys)
        /// </summary>
        /// <param name="pIndexes">List of key indices</param>
        /// <param name="pForceUnicode">Whether string key should be in Unicode format or not</param>
        internal void ClearItems(List<int> pIndexes, bool pForceUnicode)
        {
            // if we are working with name trees, we should not try clearing.
            if (typeof(TKey) == typeof(int))
            {
                // Sorts the caller's list in place. The sort has no effect on the lookup below,
                // because IndexOf searches the whole list.
                pIndexes.Sort();
                Dictionary<TKey, PDFObject> dicAll = new Dictionary<TKey, PDFObject>();
                m_oRoot.GetAll(dicAll);
                List<TKey> keyList = new List<TKey>(dicAll.Keys);
                keyList.Sort();

                foreach (TKey key in keyList)
                {
                    // An empty index list ends the loop at once.
                    if (pIndexes.Count == 0) break;

                    // Deletes a key only when it equals one of the given indexes. The keys come
                    // from a snapshot list, so deleting during the loop is safe for the iteration.
                    if (pIndexes.IndexOf((int)(object)key) > -1)
                        m_oRoot.Delete(key, pForceUnicode);
                }
            }
        }

        /// <summary>
        /// Deleted items from tree and re-adds with new indices (only for int keys)
        /// </summary>
        /// <param name="pIndexes">List of key indices</param>
        /// <param name="pForceUnicode">Whether string key should be in Unicode format or not</param>
        internal void DeletedItems(List<int> pIndexes, bool pForceUnicode)
        {
            // if we are working with name trees, we should not try renumbering.
            if (typeof(TKey) == typeof(int))
            {
                // Sorting is required because the shift counter below advances through pIndexes
                // monotonically while the keys ascend.
                pIndexes.Sort();
                Dictionary<TKey, PDFObject> dicAll = new Dictionary<TKey, PDFObject>();
                m_oRoot.GetAll(dicAll);
                List<TKey> keyList = new List<TKey>(dicAll.Keys);
                keyList.Sort();

                // Counts how many deleted indexes lie strictly below the current key. That count
                // is the key's downward shift.
                int iKeyListIndex = 0;
                Dictionary<int, PDFObject> dicProcessed = new Dictionary<int, PDFObject>();

                foreach (TKey key in keyList)
                {
                    // Example: keys {0,3,7} with pages [2,5] deleted. Key 0 shifts by 0, key 3 by
                    // 1 to become 2, and key 7 by 2 to become 5.
                    while (iKeyListIndex < pIndexes.Count && pIndexes[iKeyListIndex] < (int)(object)key)
                        iKeyListIndex++;

                    // A key on a deleted page lands on the next surviving index. With [5] deleted
                    // and keys 5 and 6, both map to 5, and the later, larger key overwrites the
                    // earlier.
                    dicProcessed[(int)(object)key - iKeyListIndex] = dicAll[key];
                    m_oRoot.Delete(key, pForceUnicode);
                }

                // Every original entry has been deleted by now, so re-adding in ascending order
                // rebuilds the tree from empty with the shifted keys.
                List<int> keys = new List<int>(dicProcessed.Keys);
                keys.Sort();
                foreach (int key in keys)
                {
                    m_oRoot.Add((TKey)(object)key, dicProcessed[key], pForceUnicode);
                }
            }
        }

        /// <summary>
        /// Updates tree indices (inserts items). (only for int keys)
        /// </summary>
        /// <param name="pIndex">Index of first keys</param>
        /// <param name="pCount">Number of keys to add</param>
        /// <param name="pForceUnicode">Whether string key should be in Unicode format or not</param>
        internal void InsertedItems(int pIndex, int pCount, bool pForceUnicode)
        {
            // if we are working with name trees, we should not try inserting.
            if (typeof(TKey) == typeof(int))
            {
                // Example: keys {0,4,9} with 3 pages inserted at index 4. Key 0 stays, 4 becomes 7
                // and 9 becomes 12, so the inserted pages inherit the label in effect just before
                // them.
                Dictionary<TKey, PDFObject> dicAll = new Dictionary<TKey, PDFObject>();
                m_oRoot.GetAll(dicAll);
                List<TKey> keyList = new List<TKey>(dicAll.Keys);
                keyList.Sort();

                int iKeyListIndex = 0;
                Dictionary<int, PDFObject> dicProcessed = new Dictionary<int, PDFObject>();
                bool fAddedKeys = false;

                foreach (TKey key in keyList)
                {
                    // Keys are sorted, so once one key reaches pIndex, every later key gets the
                    // same pCount shift. The flag stops the shift from being added twice.
                    if (!fAddedKeys && pIndex <= (int)(object)key)
                    {
                        // increment thre new keys
                        iKeyListIndex += pCount;
                        fAddedKeys = true;
                    }

                    // Every entry is moved into dicProcessed and deleted from the tree, including
                    // entries whose key does not change.
                    dicProcessed[(int)(object)key + iKeyListIndex] = dicAll[key];
                    m_oRoot.Delete(key, pForceUnicode);
                    
                }

                List<int> keys = new List<int>(dicProcessed.Keys);
                keys.Sort();
                foreach (int key in keys)
                {
                    m_oRoot.Add((TKey)(object)key, dicProcessed[key], pForceUnicode);
                }
            }
        }

        /// <summary>
        /// Updates tree indices (moves items). (only for int keys)
        /// </summary>
        /// <param name="pDoc">PDF Document</param>
        /// <param name="pMoveTo">Single page index to move to</param>
        /// <param name="pIndexes">List of keys to move</param>
        /// <param name="pForceUnicode">Whether string key should be in Unicode format or not</param>
        internal void MovedItems(Document pDoc, int pMoveTo, List<int> pIndexes, bool pForceUnicode)
        {
            // if we are working with name trees, we should not try moving.
            if (typeof(TKey) == typeof(int))
            {
                // A target past the end is clamped to the last page. pIndexes is sorted in place
                // below, which the monotonic counter relies on.
                if (pMoveTo >= pDoc.DocCatalog.Pages.Count) pMoveTo = pDoc.DocCatalog.Pages.Count - 1;
                pIndexes.Sort();
                Dictionary<TKey, PDFObject> dicAll = new Dictionary<TKey, PDFObject>();
                m_oRoot.GetAll(dicAll);
                List<TKey> keyList = new List<TKey>(dicAll.Keys);
                keyList.Sort();

                int iKeyListIndex = 0;
                int iOffset = 0;
                bool fOffsetAdded = false;
                Dictionary<int, PDFObject> dicProcessed = new Dictionary<int, PDFObject>();
                Dictionary<int, PDFObject> dicInserted = new Dictionary<int, PDFObject>();

                foreach (TKey key in keyList)
                {
                    // In page label terms, P is the prefix and S the numbering style. An entry
                    // that is prefix-only and sits on a moved page travels with the moved pages.
                    bool moveToPageMatches = false;
                    PDFObject value = dicAll[key];
                    PDFDictionary dictToMove = pDoc.GetXRefItem(value) as PDFDictionary;
                    int currKey = (int)(object)key;
                    if (dictToMove != null)
                    {
                        moveToPageMatches =
                            dictToMove.ContainsKey("P") &&
                            !dictToMove.ContainsKey("S") &&
                            pIndexes.Contains(currKey);
                    }

                    // As in DeletedItems, this counts the moved pages below the current key.
                    // newKey is then the key's index once the moved pages are taken out.
                    while (iKeyListIndex < pIndexes.Count && pIndexes[iKeyListIndex] < currKey)
                        iKeyListIndex++;

                    int newKey = currKey - iKeyListIndex;

                    // From the first key at or past the target onward, every key is pushed up by
                    // the number of moved pages to reopen space for them.
                    if (!fOffsetAdded && pMoveTo <= newKey)
                    {
                        // increment thre new keys
                        iOffset = pIndexes.Count;
                        fOffsetAdded = true;
                    }

                    // if there is no move-to page sequence and we are not moving to current page
                    // or this is not a page label
                    if (!moveToPageMatches && pMoveTo != currKey)
                        dicProcessed[newKey + iOffset] = dicAll[key];
                    else
                        // else make new key insert into target location
                        dicInserted[pMoveTo + iKeyListIndex] = dicAll[key];

                    m_oRoot.Delete(key, pForceUnicode);
                }

                // Entries that did not move are re-added first, so the floor lookups below see the
                // rebuilt sequence.
                List<int> keys = new List<int>(dicProcessed.Keys);
                keys.Sort();
                foreach (int key in keys)
                {
                    m_oRoot.Add((TKey)(object)key, dicProcessed[key], pForceUnicode);
                }

                // see if we moved to a page sequence keys target location
                int fFromZero = 1;
                // fFromZero is 0 when any moved page came from before the target, and otherwise 1.
                // It adjusts the continuation number computed below.
                foreach (int pageIndex in pIndexes)
                {
                    if (pageIndex < pMoveTo)
                        fFromZero = 0;
                }

                // Each entry going to the target position is placed after a continuation of the
                // label that was in effect there.
                keys = new List<int>(dicInserted.Keys);
                keys.Sort();
                foreach (int oldKey in keys)
                {
                    TKey outFloorKey;
                    // The floor of the insert position gives the sequence the moved pages
                    // interrupt, and outFloorKey gives where that sequence starts.
                    PDFDictionary dicLabel = pDoc.GetXRefItem(m_oRoot.GetFloor((TKey)(object)oldKey, out outFloorKey)) as PDFDictionary;
                    if (dicLabel != null && dicLabel.ContainsKey("S"))
                    {
                        // Example: the floor label starts at key 0 with St 1, the insert position
                        // is 5, and fFromZero is 0. Then seqStart = 1 + 5 - 0 + 0 = 6 for the page
                        // after the insertion.
                        int seqStart = (dicLabel.ContainsKey("St") ? (pDoc.GetXRefItem(dicLabel["St"]) as PDFNumber).ValueInt : 0) +
                                        oldKey - (int)(object)outFloorKey + fFromZero;

                        PDFDictionary restAfter = (dicLabel.Clone() as PDFDictionary);
                        if (seqStart > 1)
                            restAfter["St"] = new PDFNumberInt(seqStart);

                        // The continuation clone is registered with the document and stored by
                        // reference. If oldKey+1 already has an entry, Add leaves that entry and
                        // drops this one.
                        m_oRoot.Add((TKey)(object)(oldKey + 1), pDoc.Add(restAfter).GetXRefPtr(), pForceUnicode);
                    }
                    // Placed after the continuation so it replaces nothing at oldKey+1.
                    m_oRoot.Add((TKey)(object)oldKey, dicInserted[oldKey], pForceUnicode);
                }
            }
        }


        #endregion
        #region Search Tree Node
        /// <summary>
        /// A node is either intermediate, with m_oChildren set, or a leaf, with m_oDataDict set.
        /// Parsing and SplitKeys keep exactly one of the two non-null. The node caches its Limits
        /// in m_Low and m_High and writes them back to its dictionary only when it has a parent.
        /// </summary>
        protected class PDFTreeNode<TKey2> where TKey2 : IComparable<TKey2>
        {
            /// <summary>
            /// Leaf capacity. Adding to a leaf that already holds this many entries splits the leaf
            /// first.
            /// </summary>
            public const int MAX_SIZE = 100;

            #region Constants

            private const string KEY_KIDS = "Kids";

            private const string KEY_LIMITS = "Limits";

            private const string KEY_NAMES = "Names";

            private const string KEY_NUMS = "Nums";

            /// <summary>
            /// Positions of the low and high key within a Limits array.
            /// </summary>
            const int KEY_LOW = 0;

            const int KEY_HIGH = 1;

            #endregion Constants

            #region Data Members

            /// <summary>
            /// Used to resolve references and to mark objects for editing before they are changed.
            /// </summary>
            private Document m_oDoc;

            /// <summary>
            /// The PDF dictionary this node reads and writes. Its Kids, Names or Nums and Limits
            /// entries mirror the fields below.
            /// </summary>
            private PDFDictionary m_oDict;

            /// <summary>
            /// Null only for the root. UpdateLimits uses this to skip the root, which carries no
            /// Limits.
            /// </summary>
            private PDFTreeNode<TKey2> m_oParent;

            /// <summary>
            /// Kept in the same order as the Kids array. Add, Delete and UpdateLimits rely on the
            /// kids ascending by key.
            /// </summary>
            private List<PDFTreeNode<TKey2>> m_oChildren;

            /// <summary>
            /// Maps keys to the raw array values, which may be references and are resolved on read.
            /// </summary>
            private Dictionary<TKey2, PDFObject> m_oDataDict;

            /// <summary>
            /// Cached low limit. It stays default until Parse reads a Limits entry or an add sets
            /// it.
            /// </summary>
            TKey2 m_Low;

            TKey2 m_High;
            #endregion
            #region Constructor

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="pDoc">PDF Document</param>
            /// <param name="pParent">Search tree parent node</param>
            /// <param name="pDict">PDF dictionary if exists</param>
            public PDFTreeNode(Document pDoc, PDFTreeNode<TKey2> pParent, PDFDictionary pDict)
            {
                // Parse runs at the end and, for an intermediate node, constructs every descendant
                // recursively.
                this.m_oDoc = pDoc;
                this.m_oParent = pParent;
                this.m_oDict = pDict;
                this.m_oChildren = null;
                this.m_oDataDict = null;

                Parse();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="pDoc">PDF Document</param>
            /// <param name="pParent">Search tree parent node</param>
            public PDFTreeNode(Document pDoc, PDFTreeNode<TKey2> pParent)
            {
                // Creates an empty leaf for a new part of the tree, used for the empty tree's root
                // and for kids made by splitting.
                this.m_oDoc = pDoc;
                this.m_oParent = pParent;

                // Registered with the document at once, so its pointer can be stored in a parent's
                // Kids array.
                this.m_oDict = new PDFDictionary();
                m_oDoc.Add(m_oDict);

                // Only int and string keys get a data array. Which key name is written depends on
                // the type parameter alone.
                if (typeof(TKey2) == typeof(string))
                {
                    //Names
                    m_oDict[KEY_NAMES] = new PDFArray();
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    //Nums
                    m_oDict[KEY_NUMS] = new PDFArray();
                }

                this.m_oChildren = null;
                this.m_oDataDict = new Dictionary<TKey2, PDFObject>();
            }
            #endregion

            #region Properties

            internal PDFXRefPtr PDFXRefPtr
            {
                get
                {
                    return this.m_oDict.PDFXRefPtr;
                }
            }

            internal TKey2 LimitLow
            {
                get
                {
                    return this.m_Low;
                }
            }

            internal TKey2 LimitHigh
            {
                get
                {
                    return this.m_High;
                }
            }

            /// <summary>
            /// Intermediate nodes have a null map. SplitKeys turns a leaf into one by nulling its
            /// map last.
            /// </summary>
            internal bool IsLeaf
            {
                get
                {
                    return this.m_oDataDict != null;
                }
            }

            /// <summary>
            /// For an intermediate node this is the number of direct kids, not the number of
            /// entries below them.
            /// </summary>
            internal int Count
            {
                get
                {
                    if (this.m_oChildren != null)
                    {
                        return this.m_oChildren.Count;
                    }
                    else
                    {
                        return this.m_oDataDict.Count;
                    }
                }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Returns null for anything that is not a PDF string, and otherwise the text value
            /// decoded by PDFTextString.
            /// </summary>
            private string DecodeString(PDFObject pObject)
            {
                PDFString pdfString = pObject as PDFString;
                if (pdfString == null) return null;
                return new PDFTextString(pdfString).Value;
            }

            /// <summary>
            /// pForceUnicode selects Unicode encoding explicitly. Otherwise PDFTextString's default
            /// Encode chooses the form.
            /// </summary>
            private PDFString EncodeString(string pValue, bool pForceUnicode)
            {
                if (pForceUnicode)
                    return new PDFTextString(pValue, pUnicode: true).Encode(PDFStringEncodeEnum.e_Unicode);
                else
                    return new PDFTextString(pValue).Encode();
            }

            protected virtual void Parse()
            {
                // Limits are read before the children or data, so a Nums leaf can compare them
                // against its actual keys below.
                PDFObject oLimits = this.m_oDict[KEY_LIMITS];
                if (oLimits != null)
                {
                    object oLow, oHigh;
                    PDFArray oArray = m_oDoc.GetXRefItem(oLimits) as PDFArray;
                    if (typeof(TKey2) == typeof(string))
                    {
                        // String limits are decoded the same way as keys, so the cached limits
                        // compare ordinally with decoded keys.
                        oLow = DecodeString(oArray[KEY_LOW]);
                        oHigh = DecodeString(oArray[KEY_HIGH]);
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        oLow = (oArray[KEY_LOW] as PDFNumber).ValueInt;
                        oHigh = (oArray[KEY_HIGH] as PDFNumber).ValueInt;
                    }
                    else
                    {
                        throw new InvalidCastException();
                    }

                    this.m_Low = (TKey2)oLow;
                    this.m_High = (TKey2)oHigh;
                }

                // A Kids entry makes this an intermediate node, and any Names or Nums entry beside
                // it is ignored.
                PDFObject oKids = this.m_oDict[KEY_KIDS];
                if (oKids != null)
                {
                    //leaves are a KID array of node dict objects
                    PDFArray oArray = m_oDoc.GetXRefItem(oKids) as PDFArray;
                    this.m_oChildren = new List<PDFTreeNode<TKey2>>(oArray.Length);

                    // Each kid resolves to a dictionary and becomes a child whose parent is this
                    // node.
                    foreach (PDFObject oKidObj in oArray)
                    {
                        PDFDictionary oKid = m_oDoc.GetXRefItem(oKidObj) as PDFDictionary;
                        // a kid that refers back to this node or one of its parents would never end
                        if (IsAncestorOrSelf(oKid)) continue;
                        // The child's constructor parses it immediately, so the whole subtree
                        // exists once the root constructor returns.
                        PDFTreeNode<TKey2> oTreeNode = new PDFTreeNode<TKey2>(this.m_oDoc, this, oKid);
                        this.m_oChildren.Add(oTreeNode);
                    }
                }
                else
                {
                    // No Kids entry makes this a leaf. The key type selects whether Names or Nums
                    // is read.
                    if (typeof(TKey2) == typeof(string))
                    {
                        //node object name string value pair array
                        oKids = this.m_oDict[KEY_NAMES];
                        if (oKids != null)
                        {
                            //object name string value pair array
                            PDFArray oArray = m_oDoc.GetXRefItem(oKids) as PDFArray;
                            this.m_oDataDict = new Dictionary<TKey2, PDFObject>(oArray.Length / 2);

                            TKey2 oKey = default(TKey2);
                            for (int iIndex = 0; iIndex < oArray.Length; iIndex += 2)
                            {
                                try
                                {
                                    // A key that is not a string decodes to null, and a null
                                    // Dictionary key throws ArgumentNullException, so the catch
                                    // drops that pair. A repeated key keeps the later value.
                                    oKey = (TKey2)(object)DecodeString(m_oDoc.GetXRefItem(oArray[iIndex]));
                                    this.m_oDataDict[oKey] = oArray[iIndex + 1];
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        //node object Nums value pair array
                        oKids = this.m_oDict[KEY_NUMS];
                        if (oKids != null)
                        {
                            PDFArray oArray = m_oDoc.GetXRefItem(oKids) as PDFArray;
                            if (oArray != null)
                            {
                                // The capacity is half the array length because the array
                                // alternates key and value.
                                this.m_oDataDict = new Dictionary<TKey2, PDFObject>(oArray.Length / 2);

                                TKey2 oKey = default(TKey2);
                                int iMin = int.MaxValue;
                                int iMax = int.MinValue;
                                for (int iIndex = 0; iIndex < oArray.Length; iIndex += 2)
                                {
                                    PDFObject obj = oArray[iIndex];
                                    PDFNumber number = m_oDoc.GetXRefItem(obj) as PDFNumber;
                                    // A pair whose key does not resolve to a number is skipped,
                                    // and its value is dropped with it.
                                    if (number != null)
                                    {
                                        oKey = (TKey2)(object)number.ValueInt;
                                        this.m_oDataDict[oKey] = oArray[iIndex + 1];

                                        if (iMin > number.ValueInt) iMin = number.ValueInt;
                                        if (iMax < number.ValueInt) iMax = number.ValueInt;
                                    }
                                }

                                // redimension our limits
                                if (this.m_oDict.ContainsKey(KEY_LIMITS) &&
                                    ((iMin != int.MaxValue && iMin != (int)(object)this.m_Low) || 
                                     (iMax != int.MinValue && iMax != (int)(object)this.m_High)))
                                {
                                    // The rewrite happens only when Limits exists and disagrees
                                    // with the actual keys. Example: Limits [0 10] over keys {0,5}
                                    // becomes [0 5]. An empty array leaves both sentinels
                                    // unchanged, so no rewrite occurs.
                                    PDFArray newLimits = new PDFArray();
                                    newLimits.Add(iMin);
                                    newLimits.Add(iMax);
                                    this.m_oDict[KEY_LIMITS] = newLimits;
                                    this.m_Low = (TKey2)(object)iMin;
                                    this.m_High = (TKey2)(object)iMax;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new InvalidCastException();
                    }

                    // A dictionary with neither Kids nor a readable data array becomes an empty
                    // leaf, not a node with no role.
                    if (this.m_oDataDict == null)
                    {
                        this.m_oDataDict = new Dictionary<TKey2, PDFObject>();
                    }
                }
            }

            /// <summary>
            /// Walks the parent chain comparing dictionaries by reference. Parse uses it to skip a
            /// kid that would cycle back into the current path.
            /// </summary>
            private bool IsAncestorOrSelf(PDFDictionary pDict)
            {
                for (PDFTreeNode<TKey2> oNode = this; oNode != null; oNode = oNode.m_oParent)
                {
                    if (ReferenceEquals(oNode.m_oDict, pDict)) return true;
                }
                return false;
            }

            /// <summary>
            /// Works post-order and returns the subtree's actual min and max keys. Each node's
            /// cached limits are corrected after its children's. An empty node or leaf returns its
            /// cached limits unchanged.
            /// </summary>
            internal Tuple<TKey2, TKey2> ValidateLimits(bool pForceUnicode)
            {
                if (this.m_oChildren != null)
                {
                    // A node with zero kids has nothing to derive from, so its cached limits are
                    // passed up unchanged.
                    if (this.m_oChildren.Count == 0) return new Tuple<TKey2, TKey2>(this.m_Low, this.m_High);
                    Tuple<TKey2, TKey2> s = this.m_oChildren[0].ValidateLimits(pForceUnicode);
                    TKey2 oMin = s.Item1;
                    TKey2 oMax = s.Item2;
                    for (int i = 0; i < this.m_oChildren.Count; i++)
                    {
                        Tuple<TKey2, TKey2> t = this.m_oChildren[i].ValidateLimits(pForceUnicode);
                        if (CompareTo(oMin, t.Item1) > 0) oMin = t.Item1;
                        if (CompareTo(oMax, t.Item2) < 0) oMax = t.Item2;
                    }
                    CheckAndUpdateLimits(oMin, oMax, pForceUnicode);
                    return new Tuple<TKey2, TKey2>(oMin, oMax);
                }
                else
                {
                    if (this.m_oDataDict.Keys.Count == 0) return new Tuple<TKey2, TKey2>(this.m_Low, this.m_High);
                    // Aggregate keeps the smaller key at each step using CompareTo, so string keys
                    // use ordinal order.
                    TKey2 oMin = this.m_oDataDict.Keys.Aggregate((a, b) => CompareTo(a, b) <= 0 ? a : b);
                    TKey2 oMax = this.m_oDataDict.Keys.Aggregate((a, b) => CompareTo(a, b) >= 0 ? a : b);
                    CheckAndUpdateLimits(oMin, oMax, pForceUnicode);
                    return new Tuple<TKey2, TKey2>(oMin, oMax);
                }
            }

            /// <summary>
            /// Does nothing when the computed range already matches the cache. Otherwise it updates
            /// the cache and writes the Limits array through UpdateLimits.
            /// </summary>
            private void CheckAndUpdateLimits(TKey2 pMin, TKey2 pMax, bool pForceUnicode)
            {
                if (pMin.CompareTo(LimitLow) != 0 || pMax.CompareTo(LimitHigh) != 0)
                {
                    this.m_Low = pMin;
                    this.m_High = pMax;
                    UpdateLimits(pForceUnicode);
                }
            }

            /// <summary>
            /// Marks the referenced object's root for editing before handing back the resolved
            /// object, so changes made through the result are part of the edit.
            /// </summary>
            private PDFObject Edit(string pKey)
            {
                PDFObject oObj = this.m_oDict[pKey];
                if (oObj != null)
                {
                    this.m_oDoc.Edit(oObj.PDFXRefPtrRoot);
                }

                return m_oDoc.GetXRefItem(oObj);
            }

            /// <summary>
            /// pApplyEdit is false only for fresh split nodes. Those were just added to the
            /// document by their constructor, so they are not marked for editing.
            /// </summary>
            private PDFObject EditArray(string pKey, bool pApplyEdit)
            {
                PDFObject oObj = this.m_oDict[pKey];
                // A missing array is created inline in the node's dictionary after that dictionary
                // is marked for editing.
                if (oObj == null && pApplyEdit)
                {
                    //if object not present and we're supposed to apply edit, then set edit on dictionary and add new array
                    this.m_oDoc.Edit(this.m_oDict.PDFXRefPtrRoot);
                    PDFArray oArray = new PDFArray();
                    this.m_oDict[pKey] = oArray;
                    return oArray;
                }
                else
                {
                    // An existing array is marked for editing only when asked. The resolved array
                    // is returned either way.
                    if (pApplyEdit && oObj != null)
                    {
                        this.m_oDoc.Edit(oObj.PDFXRefPtrRoot);
                    }

                    return m_oDoc.GetXRefItem(oObj);
                }
            }


            /// <summary>
            /// Recomputes this node's range and rewrites its Limits array when the range changed.
            /// </summary>
            private void UpdateLimits(bool pForceUnicode)
            {
                // The root is skipped because a tree's root carries no Limits entry.
                if (this.m_oParent == null) return;

                TKey2 oLow = default(TKey2), oHigh = default(TKey2);
                // An intermediate node takes its low from the first kid and its high from the
                // last, which relies on the kids being in ascending order.
                if (this.m_oChildren != null)
                {
                    oLow = this.m_oChildren[0].LimitLow;
                    oHigh = this.m_oChildren[this.m_oChildren.Count - 1].LimitHigh;
                }
                else
                {
                    // A leaf's callers have already set the cache to the target range. Clearing
                    // the cache makes the comparison below normally see a difference and rewrite
                    // the array.
                    oLow = this.m_Low;
                    oHigh = this.m_High;
                    this.m_Low = default(TKey2);
                    this.m_High = default(TKey2);
                }
                // Reached for string keys when no limit has been cached. For int keys this check
                // never holds.
                if (oLow == null || oHigh == null) return;

                // Edit marks an existing Limits array for editing. A missing or non-array entry is
                // replaced with a new inline array.
                if (CompareTo(oLow, this.m_Low) != 0 || CompareTo(oHigh, this.m_High) != 0)
                {
                    PDFObject oObj = Edit(KEY_LIMITS);
                    PDFArray oArray = null;

                    if (oObj is PDFArray)
                        oArray = oObj as PDFArray;
                    else
                    {
                        oArray = new PDFArray();
                        this.m_oDict[KEY_LIMITS] = oArray;
                    }

                    if (typeof(TKey2) == typeof(string))
                    {
                        oArray?.Clear();
                        oArray?.Add(EncodeString((string)(object)oLow, pForceUnicode));
                        oArray?.Add(EncodeString((string)(object)oHigh, pForceUnicode));
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        oArray?.Clear();
                        oArray?.Add(new PDFNumberInt((int)(object)oLow));
                        oArray?.Add(new PDFNumberInt((int)(object)oHigh));
                    }

                    this.m_Low = oLow;
                    this.m_High = oHigh;
                }
            }

            /// <summary>
            /// Recurses through the kids in order, so entries are collected in left-to-right tree
            /// order.
            /// </summary>
            public void GetAll(Dictionary<TKey2, PDFObject> pAllKeysDict)
            {
                if (this.m_oChildren != null)
                {
                    foreach (PDFTreeNode<TKey2> oChild in this.m_oChildren)
                    {
                        oChild.GetAll(pAllKeysDict);
                    }
                }
                else
                {
                    foreach (TKey2 oKey in this.m_oDataDict.Keys)
                    {
                        // The first value found for a key is kept and later duplicates are
                        // ignored.
                        if (!pAllKeysDict.ContainsKey(oKey))
                        {
                            pAllKeysDict.Add(oKey, this.m_oDataDict[oKey]);
                        }
                    }
                }
            }

            /// <summary>
            /// Strings compare ordinally by character, not by culture. For non-strings, a null
            /// first argument sorts after everything.
            /// </summary>
            internal int CompareTo(TKey2 pValA, TKey2 pValB)
            {
                if (pValA is string)
                {
                    return string.Compare(pValA as string, (pValB as string), StringComparison.Ordinal);
                }
                // Only a null string can reach this point, because a value-type key is never null.
                if (pValA == null) return 1;
                return pValA.CompareTo(pValB);
            }

            /// <summary>
            /// Compares a probable null or invalid (Ex: PDFXREfPtr) PDFObjects to TKey2 primitive C# objects.
            /// </summary>
            private int CompareTo(PDFObject pPDFVal, TKey2 pValB)
            {
                // Array entries may be indirect references, so they are resolved before comparing.
                if (pPDFVal is PDFXRefPtr)
                    pPDFVal = m_oDoc.GetXRefItem(pPDFVal);

                // A missing array entry compares as smaller than any key.
                if (pPDFVal == null) return -1;

                if (pValB is string)
                {
                    PDFTextString oPDFTextString =
                        new PDFTextString(pPDFVal as PDFString);
                    return string.Compare(oPDFTextString.Value, (pValB as string), StringComparison.Ordinal);
                }
                if (pValB == null) return 1;

                // Non-string keys are assumed to be ints stored as PDF numbers, matching the
                // int-only Nums handling.
                return (pPDFVal as PDFNumber).ValueInt.CompareTo((int)(object)pValB);
            }

            /// <summary>
            /// Searches the kids linearly and descends into the first whose inclusive range
            /// contains the key. The leaf value is resolved through the document before it is
            /// returned.
            /// </summary>
            internal PDFObject Get(TKey2 pKey)
            {
                if (this.m_oChildren != null)
                {
                    foreach (PDFTreeNode<TKey2> oChild in this.m_oChildren)
                    {
                        //try to find key in limits
                        if (CompareTo(oChild.LimitLow, pKey) <= 0 && CompareTo(oChild.LimitHigh, pKey) >= 0)
                        {
                            return oChild.Get(pKey);
                        }
                    }
                }
                else
                {
                    // A missing key leaves oObject null before the resolve call.
                    PDFObject oObject = null;
                    this.m_oDataDict.TryGetValue(pKey, out oObject);
                    return m_oDoc.GetXRefItem(oObject);
                }

                return null;
            }

            /// <summary>
            /// Used only when an intermediate node has no kids. The new empty leaf is appended both
            /// to the child list and, by pointer, to the Kids array.
            /// </summary>
            private PDFTreeNode<TKey2> AddChild()
            {
                PDFTreeNode<TKey2> oTreeNode = new PDFTreeNode<TKey2>(this.m_oDoc, this);

                this.m_oChildren.Add(oTreeNode);

                // WARNING - add the kid object to this.m_oDictObject[KEY_KIDS]
                PDFObject oObj = Edit(KEY_KIDS);
                if (oObj != null)
                {
                    (oObj as PDFArray).Add(oTreeNode.PDFXRefPtr);
                }
                return oTreeNode;
            }

            /// <summary>
            /// Adds the child only if a Kids array exists, keeping the list and the array in step.
            /// SplitKeys installs that array before calling this.
            /// </summary>
            private bool AddKid(PDFTreeNode<TKey2> pNode)
            {
                PDFArray oArray = Edit(KEY_KIDS) as PDFArray;
                if (oArray != null)
                {
                    this.m_oChildren.Add(pNode);
                    oArray.Add(pNode.PDFXRefPtr);
                    return true;
                }
                return false;
            }


            /// <summary>
            /// Removes the child from the list and its pointer from Kids. The child's own
            /// dictionary is not removed from the document here.
            /// </summary>
            private void DeleteChild(PDFTreeNode<TKey2> pChild)
            {
                if (this.m_oChildren.Contains(pChild))
                {
                    this.m_oChildren.Remove(pChild);

                    // Remove kids object reference from ParentObject.KEY_KIDS
                    PDFObject oObj = Edit(KEY_KIDS);
                    if (oObj != null)
                    {
                        (oObj as PDFArray).Remove(pChild.PDFXRefPtr);
                    }
                }
            }

            /// <summary>
            /// Inserts a pair into the leaf's array in sorted position and updates the map and
            /// limits.
            /// </summary>
            private bool AddKey(TKey2 pKey, PDFObject pValue, bool pApplyEdit, bool pForceUnicode)
            {
                // Duplicate keys are rejected before anything is edited.
                if (this.m_oDataDict.ContainsKey(pKey)) return false;

                PDFObject oNames = null;
                if (typeof(TKey2) == typeof(string))
                {
                    oNames = EditArray(KEY_NAMES, pApplyEdit);
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    oNames = EditArray(KEY_NUMS, pApplyEdit);
                }

                PDFArray oArray = oNames as PDFArray;
                if (oArray != null)
                {
                    // Scans only the even, key positions for the first key greater than pKey. A
                    // key larger than all keys is appended.
                    int iInsertIndex = oArray.Length;
                    for (int iIndex = 0; iIndex < oArray.Length; iIndex += 2)
                    {
                        if (CompareTo(oArray[iIndex], pKey) > 0)
                        {
                            iInsertIndex = iIndex;
                            break;
                        }
                    }

                    this.m_oDataDict.Add(pKey, pValue);
                    // The value is inserted first and the key at the same index, which puts the
                    // key just before its value. Example: [1 a 5 b] plus 3 inserts at index 2,
                    // giving [1 a 3 v 5 b].
                    oArray.Insert(iInsertIndex, pValue);

                    if (typeof(TKey2) == typeof(string))
                    {
                        oArray.Insert(iInsertIndex, EncodeString((string)(object)pKey, pForceUnicode));
                    }
                    else if (typeof(TKey2) == typeof(int))
                    {
                        oArray.Insert(iInsertIndex, new PDFNumberInt((int)(object)pKey));
                    }
                    else
                    {
                        throw new InvalidCastException();
                    }

                    // Index 0 means the new key is the smallest. Length-2 after the insert means
                    // the new pair is the last, so the key is the largest.
                    if (iInsertIndex == 0) this.m_Low = pKey;
                    if (iInsertIndex == oArray.Length - 2) this.m_High = pKey;

                    UpdateLimits(pForceUnicode);

                    return true;
                }

                return false;
            }


            /// <summary>
            /// Removes a pair from the leaf's array and refreshes the cached limit on the side it
            /// came from.
            /// </summary>
            private bool DeleteKey(TKey2 pKey, bool pForceUnicode)
            {
                if (!this.m_oDataDict.ContainsKey(pKey)) return false;

                PDFObject oObj = null;
                if (typeof(TKey2) == typeof(string))
                {
                    oObj = EditArray(KEY_NAMES, pApplyEdit: true);
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    oObj = EditArray(KEY_NUMS, pApplyEdit: true);
                }

                PDFArray oArray = oObj as PDFArray;
                if (oArray != null)
                {
                    int i = -1;
                    for (int iIndex = 0; iIndex < oArray.Length; iIndex += 2)
                    {
                        if (CompareTo(oArray[iIndex], pKey) == 0)
                        {
                            i = iIndex;
                            break;
                        }
                    }

                    // Both removals use the same index because the value shifts into the key's
                    // slot after the first RemoveAt.
                    if (i > -1)
                    {
                        this.m_oDataDict.Remove(pKey);
                        oArray.RemoveAt(i);
                        oArray.RemoveAt(i);
                    }

                    // When the leaf becomes empty its limits are left as they were. The parent's
                    // Delete then removes the empty child.
                    if (oArray.Length > 0)
                    {
                        // Removing the first pair makes the key now at index 0 the new low.
                        if (i == 0)
                        {
                            // update this.m_Low
                            if (pKey is string)
                            {
                                m_Low = (TKey2)(object)DecodeString(oArray[i]);
                            }
                            else
                            {
                                m_Low = (TKey2)(object)(oArray[i] as PDFNumber).ValueInt;
                            }
                        }
                        else if (i == oArray.Length)
                        {
                            // update this.m_High
                            if (pKey is string)
                            {
                                m_High = (TKey2)(object)DecodeString(oArray[i - 2]);
                            }
                            else
                            {
                                m_High = (TKey2)(object)(oArray[i - 2] as PDFNumber).ValueInt;
                            }
                        }
                        UpdateLimits(pForceUnicode);
                    }

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Turns a full leaf into an intermediate node whose kids each receive a consecutive
            /// run of the sorted keys.
            /// </summary>
            private void SplitKeys(int pSplitInto, bool pForceUnicode)
            {
                // The node's dictionary is marked for editing before its data array is replaced by
                // Kids.
                this.m_oDoc.Edit(this.m_oDict.PDFXRefPtr);

                this.m_oChildren = new List<PDFTreeNode<TKey2>>();

                PDFArray oArray = new PDFArray();
                this.m_oDict[KEY_KIDS] = oArray;

                if (typeof(TKey2) == typeof(string))
                {
                    this.m_oDict.Remove(KEY_NAMES);
                }
                else if (typeof(TKey2) == typeof(int))
                {
                    this.m_oDict.Remove(KEY_NUMS);
                }

                // Keys are copied from the map before it is nulled at the end, which is why that
                // null comes last.
                List<TKey2> oKeyList = new List<TKey2>(this.m_oDataDict.Keys);
                oKeyList.Sort(CompareTo);

                int iKeysCount = oKeyList.Count;
                // Example: 100 keys split into 10 gives 10 per kid, so i runs 0,10,...,90 and
                // makes 10 kids. With 105 parsed keys, a remainder of 5 raises iKeysCount to 106,
                // so i=100 makes an 11th kid holding keys 100..104.
                int iKeysPerKid = iKeysCount / pSplitInto;
                if ((iKeysCount % pSplitInto) > 0) iKeysCount++;

                // The bounds check inside keeps a last, shorter run from reading past the key
                // list.
                for (int i = 0; i < iKeysCount; )
                {
                    PDFTreeNode<TKey2> oTreeNode = new PDFTreeNode<TKey2>(this.m_oDoc, this);
                    for (int iKeyIndex = (iKeysPerKid - 1); iKeyIndex >= 0; iKeyIndex--)
                    {
                        if ((i + iKeyIndex) < oKeyList.Count)
                        {
                            TKey2 oNewKey = oKeyList[i + iKeyIndex];
                            PDFObject oKeyValue = this.m_oDataDict[oNewKey];

                            // Keys go in from the highest index down, and AddKey's sorted insert
                            // orders them anyway. pApplyEdit is false because the kid is fresh.
                            oTreeNode.AddKey(oNewKey, oKeyValue, false, pForceUnicode);
                        }
                    }
                    i += iKeysPerKid;
                    AddKid(oTreeNode);
                }
                // The limits are recomputed from the first and last new kids while the data map
                // still exists.
                UpdateLimits(pForceUnicode);

                // Nulling the map last makes IsLeaf false and switches Count to the kid count.
                this.m_oDataDict = null;
            }

            internal bool Add(TKey2 pKey, PDFObject pValue, bool pForceUnicode)
            {
                // An intermediate node picks the first kid whose high limit is at or above the
                // key. A key beyond every kid goes to the last kid, so that kid's range grows.
                if (this.m_oChildren != null)
                {
                    PDFTreeNode<TKey2> oFindNode = null;
                    foreach (PDFTreeNode<TKey2> oChild in this.m_oChildren)
                    {
                        if (CompareTo(oChild.LimitHigh, pKey) >= 0)
                        {
                            oFindNode = oChild;
                            break;
                        }
                    }

                    // if we haven't found a node then
                    // just add it to last available node
                    if (oFindNode == null)
                    {
                        // A node with no kids gets a new empty leaf to hold the key.
                        if (this.m_oChildren.Count > 0)
                        {
                            oFindNode = this.m_oChildren[this.m_oChildren.Count - 1];
                        }
                        else
                        {
                            oFindNode = AddChild();
                        }
                    }

                    if (oFindNode != null)
                    {
                        bool fRetVal = oFindNode.Add(pKey, pValue, pForceUnicode);
                        // Limits are refreshed on the way back up, so every ancestor covers the
                        // new key.
                        UpdateLimits(pForceUnicode);
                        return fRetVal;
                    }
                }
                else
                {
                    // A full leaf splits in place and the add is retried. The tree therefore
                    // deepens at that leaf and is never rebalanced.
                    if (this.m_oDataDict.Count < MAX_SIZE)
                    {
                        return AddKey(pKey, pValue, true, pForceUnicode);
                    }
                    else
                    {
                        // we expand keys...
                        SplitKeys(PDFTree<TKey>.PDF_SPLIT_FACTOR, pForceUnicode);

                        // we have sub-nodes so recall Add
                        return Add(pKey, pValue, pForceUnicode);
                    }
                }
                return false;
            }

            internal bool Delete(TKey2 pKey, bool pForceUnicode)
            {
                // Uses the same first-kid-with-high-at-or-above rule as Add. If no kid qualifies,
                // nothing is deleted and false is returned.
                if (this.m_oChildren != null)
                {
                    PDFTreeNode<TKey2> oFindNode = null;
                    foreach (PDFTreeNode<TKey2> oChild in this.m_oChildren)
                    {
                        if (CompareTo(oChild.LimitHigh, pKey) >= 0)
                        {
                            oFindNode = oChild;
                            break;
                        }
                    }

                    if (oFindNode != null)
                    {
                        bool fRetVal = oFindNode.Delete(pKey, pForceUnicode);
                        // A kid emptied by the delete is removed from this node. In that case this
                        // node's limits are not refreshed here.
                        if (oFindNode.Count == 0)
                        {
                            // we need to remove the array
                            DeleteChild(oFindNode);
                            return fRetVal;
                        }
                        else
                        {
                            UpdateLimits(pForceUnicode);
                        }
                        return fRetVal;
                    }
                }
                else
                {
                    return DeleteKey(pKey, pForceUnicode);
                }
                return false;
            }

            /// <summary>
            /// Returns the entry with the greatest key at or below pKey. A key between two kids'
            /// ranges is looked up in the earlier kid; a key below every kid's low limit gives null
            /// and pFloorKey default.
            /// </summary>
            internal PDFObject GetFloor(TKey2 pKey, out TKey2 pFloorKey)
            {
                // A leaf where no key is at or below pKey leaves pFloorKey at default.
                pFloorKey = default(TKey2);
                if (this.m_oChildren != null)
                {
                    // Keeps the last kid whose low limit is at or below the key, so a key in a gap
                    // between kids goes to the earlier kid.
                    PDFTreeNode<TKey2> oFloorNode = null;
                    foreach (var node in this.m_oChildren)
                    {
                        if (CompareTo(node.LimitLow, pKey) <= 0)
                        {
                            oFloorNode = node;
                        }
                    }

                    if (oFloorNode != null)
                    {
                        return oFloorNode.GetFloor(pKey, out pFloorKey);
                    }
                }
                else
                {
                    // Sorts a copy of the keys on every call, then keeps the last key not greater
                    // than pKey.
                    List<TKey2> keyList = new List<TKey2>(this.m_oDataDict.Keys);
                    keyList.Sort(CompareTo);

                    var floorKey = default(TKey2);
                    foreach (var key in keyList)
                    {
                        if (CompareTo(key, pKey) > 0) break;
                        floorKey = key;
                    }

                    pFloorKey = floorKey;

                    PDFObject value;
                    if (this.m_oDataDict.TryGetValue(floorKey, out value))
                        return m_oDoc.GetXRefItem(value);
                }

                return null;
            }

            /// <summary>
            /// Returns unique key
            /// </summary>
            /// <param name="pSeed">Seed value to start search from the greatest key</param>
            internal TKey2 GetUniqueKey(TKey2 pSeed)
            {
                // Finds the largest key, then derives an unused key from the seed.
                TKey2 oMaxKey = default(TKey2);
                if (this.m_oChildren != null)
                {
                    // For an intermediate node, the largest key is taken from the last kid's
                    // cached high limit.
                    oMaxKey = this.m_oChildren[this.m_oChildren.Count - 1].m_High;
                }
                else
                {
                    foreach (TKey2 oCheckKey in this.m_oDataDict.Keys)
                    {
                        if (CompareTo(oCheckKey, oMaxKey) > 0)
                        {
                            oMaxKey = oCheckKey;
                        }
                    }
                }


                // Example for int keys {0,3,8}: seed 5 gives 9, and seed 12 is returned as is.
                if (pSeed is int)
                {
                    if (CompareTo(oMaxKey, pSeed) >= 0)
                    {
                        pSeed = (TKey2)(object)(((int)(object)oMaxKey) + 1);
                    }

                    return pSeed;
                }
                else if (pSeed is string)
                {
                    // A null or default max means the tree has no keys, so the seed is already
                    // unused.
                    string sSeed = (string)(object)pSeed;

                    // we have no keys
                    if (oMaxKey == null || CompareTo(oMaxKey, default(TKey2)) == 0) return (TKey2)(object)sSeed;

                    string sMaxKey = (string)(object)oMaxKey;
                    int iNum = 0;

                    // if max key stats with seed then add a number to it
                    // eg. max key IS Label 2, we are going to pass Label
                    // so search for Label with incrementing value.
                    if (sMaxKey.StartsWith(sSeed))
                    {
                        // Example: max key "Label 2" with seed "Label" parses 2, so the first
                        // candidate is "Label 3". A non-numeric suffix leaves iNum at 0 and gives
                        // "Label 0".
                        if (Int32.TryParse(sMaxKey.Substring(sSeed.Length).Trim(), out iNum))
                        {
                            ++iNum;
                        }
                        pSeed = (TKey2)(object)(sSeed + " " + iNum.ToString());
                    }
                    else
                    {
                        // reusing the maxkey that is not candidate start of seed
                        pSeed = (TKey2)(object)sSeed;
                    }

                    // find unique key
                    while (Get(pSeed) != null)
                    {
                        // Keeps trying the seed with the current number until Get finds no entry.
                        // For example, a taken seed "Intro" is followed by "Intro 0" and then
                        // "Intro 1".
                        pSeed = (TKey2)(object)(sSeed + " " + iNum.ToString());
                        ++iNum;
                    }

                    // return a key not yet used
                    return (TKey2)(object)pSeed;
                }

                return pSeed;
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// The number of kids a full leaf is split into. With MAX_SIZE 100, each new kid starts
        /// with 10 keys.
        /// </summary>
        protected const int PDF_SPLIT_FACTOR = 10;
    }
}
