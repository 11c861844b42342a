using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// A specialized version of PDFTree<int> is used here.
    /// It represents the PDF 'Page Labels Data Structure'
    /// </summary>
    /// <description>
    /// For more details, refer to the PDF spec, PDF32000_2008.pdf and the links below:
    /// Section 12.4.2 Page Labels
    /// http://www.pdflib.com/fileadmin/pdflib/pdf/manuals/PDFReference14.pdf#page=878&zoom=100,92,51
    /// Page 843-845
    /// http://wwwimages.adobe.com/www.adobe.com/content/dam/acom/en/devnet/acrobat/pdfs/PDF32000_2008.pdf#G11.1972629
    /// </description>
    internal class PDFLabelTree : PDFTree<int>
    {
        /// <summary>
        /// Key of a page-label dictionary that holds the numbering style; a label without it shows
        /// only its prefix.
        /// </summary>
        private const string SequenceKEY = "S";
        /// <summary>
        /// Key of a page-label dictionary that holds the first number of its range; when absent the
        /// range starts at 1.
        /// </summary>
        private const string StartKEY = "St";

        private Document m_oDoc;

        /// <summary>
        /// One page-label range while the labels are rebuilt. Key is the first page index of the
        /// range, PageCount is how many pages it covers, StartIndex is the number shown on its
        /// first page, and SortIndex is the range's original key if that page was moved, otherwise
        /// -1.
        /// </summary>
        private class LabelsItem
        {
            public int Key { get; }
            public int PageCount { get; }
            public PDFObject Dictionary { get; }
            public int StartIndex { get; }
            public int SortIndex { get; }

            public LabelsItem(int key, int pageCount, PDFObject dictionary, int startIndex, int sortIndex)
            {
                Key = key;
                PageCount = pageCount;
                Dictionary = dictionary;
                StartIndex = startIndex;
                SortIndex = sortIndex;
            }
        }

        /// <summary>
        /// Removes a label entry when it only continues the numbering of the entry before it.
        /// Example: entry 0 with St 1 and entry 3 with St 4 differ only in St and 3 - 0 == 4 - 1,
        /// so entry 3 is deleted. Only pairs that both have a style are merged.
        /// </summary>
        private void MergeSequences(bool pForceUnicode)
        {
            Dictionary<int, PDFObject> keys = new Dictionary<int, PDFObject>();
            m_oRoot.GetAll(keys);

            List<int> sortedKeys = new List<int>(keys.Keys);
            // Only neighbouring keys in ascending order are compared, so the list must be sorted.
            sortedKeys = new List<int>(keys.Keys);
            sortedKeys.Sort();
            for (int i = 0; i < sortedKeys.Count - 1; ++i)
            {
                int key = sortedKeys[i];
                int nextKey = sortedKeys[i + 1];

                PDFDictionary pageLabel = m_oDoc.GetXRefItem(keys[key]) as PDFDictionary;
                PDFDictionary nextPageLabel = m_oDoc.GetXRefItem(keys[nextKey]) as PDFDictionary;
                PDFDictionary diff = pageLabel.Diff(nextPageLabel);
                if (pageLabel.ContainsKey(SequenceKEY) && nextPageLabel.ContainsKey(SequenceKEY))
                {
                    if ((diff.Count == 1 && diff.ContainsKey(StartKEY)) || diff.Count == 0)
                    {
                        int curKey = key;
                        int curNextKey = nextKey;
                        int curValue = pageLabel.ContainsKey(StartKEY) ? (pageLabel[StartKEY] as PDFNumber).ValueInt : 1;
                        int curNextValue = nextPageLabel.ContainsKey(StartKEY) ? (nextPageLabel[StartKEY] as PDFNumber).ValueInt : 1;
                        // Only a start that continues the numbering across the gap counts as continuous.
                        if ((curNextKey - curKey) == (curNextValue - curValue))
                        {
                            // Only the tree is changed here; the sorted list still holds the
                            // deleted key, so the next pair compares the deleted entry's
                            // dictionary with its successor.
                            m_oRoot.Delete(nextKey, pForceUnicode);
                        }
                    }
                }
            }
        }

        public PDFLabelTree(Document pDoc)
            : base(pDoc)
        {
            m_oDoc = pDoc;
        }
        public PDFLabelTree(Document pDoc, PDFObject pDictObj)
            : base(pDoc, pDictObj, false)
        {
            m_oDoc = pDoc;
        }

        /// <summary>
        /// Update the index of each label to reflect the new page index. 
        /// </summary>
        /// <remarks>
        /// Some scenarios that require this, but is not limited to these...
        /// 1) page moved forward
        /// 2) page moved back
        /// 3) page removed
        /// 4) page added
        /// 5) page duplicated
        /// </remarks>
        /// <param name="pMoveAfter"> The pages are moved after this index, pMoveAfter is zero based,
        ///                             a value of -1 indicates that the pages are moved to the beginning 
        ///                             of the document.
        /// </param>
        /// <param name="pIndexes"> An array of moved page indexes (zero based) </param>
        /// <param name="pForceUnicode"> Encode title for unicode. </param>
        internal void MovedLabelItems(int pMoveAfter, List<int> pIndexes, bool pForceUnicode)
        {
            // 2828: moved position is after end of document
            // we would like to exclude the "moved page index"
            // in further calculation
            // In addition, the labels "after that page" does not need to be updated
            if (pMoveAfter < -1)
                pMoveAfter = -1;
            // The target is clamped to -1 through the last page index so the calculations below
            // never reach past the document.
            if (pMoveAfter > m_oDoc.Pages.Count - 1)
                pMoveAfter = m_oDoc.Pages.Count - 1;
            // Preserve indices.
            pIndexes.Sort();
            // Take all indices that are smaller or equal to pMoveAfter,
            // and if i-th index is pMoveAfter plus i-1, increment it.
            List<int> smallerInd = pIndexes.Where(x => x <= pMoveAfter).ToList();
            // The moved pages are handled in two groups: the pages at or before the target, then
            // the pages after it. Each group is rearranged against the current tree.
            int forceRecalculateIndex = pMoveAfter;
            // The ascending sort means smallerInd[0] <= pMoveAfter, so this test is never true for
            // this group. The same test on largerInd below can be true.
            if (smallerInd.Count > 0 && smallerInd[0] == pMoveAfter + 1)
            {
                ++forceRecalculateIndex;
                smallerInd.RemoveAt(0);
            }

            // After that, do RearrangeLabels for them.
            RearrangeLabels(forceRecalculateIndex, smallerInd, pForceUnicode);

            // Take all indices that are larger than pMoveAfter,
            // and if i-th index is pMoveAfter plus i-1, increment it.
            List<int> largerInd = pIndexes.Where(x => x > pMoveAfter).ToList();
            forceRecalculateIndex = pMoveAfter;
            // A first moved page directly after the target already sits where it will end up. Its
            // index becomes the new target and it is not moved again, e.g. target 4 with pages
            // {5,6} gives target 5 and pages {6}.
            if (largerInd.Count > 0 && largerInd[0] == pMoveAfter + 1)
            {
                ++forceRecalculateIndex;
                largerInd.RemoveAt(0);
            }

            // After that, do RearrangeLabels for them.
            RearrangeLabels(forceRecalculateIndex, largerInd, pForceUnicode);
        }

        /// <summary>
        /// The pageIndeces list should be sorted, for performance purposes.
        /// </summary>
        /// <param name="pMoveAfter"> Pages should be moved to this spot (pageIndex). </param>
        /// <param name="pIndexes"> Sorted list of the pageIndeces. </param>
        /// <param name="pForceUnicode"> Force unicode. </param>
        private void RearrangeLabels(int pMoveAfter, List<int> pIndexes, bool pForceUnicode)
        {
            // RearrangeLabels: with no pages to move the tree stays unchanged.
            if (pIndexes.Count == 0) return;

            int minAffectedKey = 0, maxAffectedKey = 0;
            int moveTo = pMoveAfter;
            // When moving backwards the pages go in after pMoveAfter, so the first new slot is one
            // higher.
            if (pMoveAfter < pIndexes.Min())
                ++moveTo;

            // Every label whose key falls in [minAffectedKey, maxAffectedKey], or whose range
            // covers minAffectedKey, is taken out and rebuilt.
            minAffectedKey = Math.Min(moveTo, pIndexes.Min());
            maxAffectedKey = Math.Max(moveTo, pIndexes.Max());

            Dictionary<int, PDFObject> dicLabels = new Dictionary<int, PDFObject>();

            m_oRoot.GetAll(dicLabels);
            List<int> sortedLabelKeys = new List<int>(dicLabels.Keys);
            sortedLabelKeys.Sort();
            List<int> deletedKeys = new List<int>();
            List<LabelsItem> affectedKeys = new List<LabelsItem>();

            for (int i = 0; i < sortedLabelKeys.Count; ++i)
            {
                int key = sortedLabelKeys[i];
                int pageCount = 0;
                if (i == sortedLabelKeys.Count - 1)
                {
                    // The last label runs to the end of the document, e.g. key 8 in a 10-page
                    // document covers 2 pages.
                    pageCount = m_oDoc.DocCatalog.Pages.Count - key;
                }
                else
                {
                    pageCount = sortedLabelKeys[i + 1] - key;
                }
                if (((minAffectedKey <= key) && (key <= maxAffectedKey))
                    || ((key <= minAffectedKey) && (minAffectedKey < key + pageCount)))
                {
                    deletedKeys.Add(sortedLabelKeys[i]);
                    PDFDictionary dic = m_oDoc.GetXRefItem(dicLabels[sortedLabelKeys[i]]) as PDFDictionary;
                    // St is only used when the label also has a style; otherwise numbering counts
                    // from 1.
                    int curStartIndex = (dic.ContainsKey(SequenceKEY) && dic.ContainsKey(StartKEY))
                        ? (m_oDoc.GetXRefItem(dic[StartKEY]) as PDFNumber).ValueInt
                        : 1;
                    int sortIndex = -1;
                    if (pIndexes.Contains(key))
                    {
                        sortIndex = key;
                    }
                    affectedKeys.Add(new LabelsItem(key, pageCount, dic, curStartIndex, sortIndex));
                }
            }

            if (affectedKeys.Count == 0)
            {
                return;
            }
            // max/min affected key is used for deletion of tree items only.
            // we use affectedKeys later for rebuilding the PDFLabelsTree.
            // If we do not update minAffectedKey now, there will be a 
            // situation when keys from a <= n <= b are removed but
            // key "a" will be placed back into a tree.
            // When we are not mistaken, it was Bug 3728: Unable to rearrange labels (15.2.1.129)
            if (affectedKeys[0].Key < minAffectedKey)
                minAffectedKey = affectedKeys[0].Key;

            bool sequenceDuplicated = false;
            int reorderedCount = pIndexes.Count;
            int pageIndex = 0;
            // This is the label range that holds the target slot. The code expects it to exist
            // among the affected labels; a null result here would throw below.
            LabelsItem labelNewPosition = affectedKeys.Find(x => x.Key <= moveTo && moveTo < x.Key + x.PageCount);
            while (reorderedCount > 0)
            {
                LabelsItem labelToMove = affectedKeys.Find(x => x.Key <= pIndexes[pageIndex] && pIndexes[pageIndex] < x.Key + x.PageCount);
                // count sequences
                int totalSeqNum = pageIndex;
                // Counts how many following moved pages sit next to each other in the same label
                // range so they move as one block.
                for (int k = pageIndex; k < pIndexes.Count - 1; ++k)
                {
                    LabelsItem labelNextPageIndex = affectedKeys.Find(x => x.Key <= pIndexes[k + 1] && pIndexes[k + 1] < x.Key + x.PageCount);
                    if (labelToMove.Key == labelNextPageIndex.Key && pIndexes[k + 1] - pIndexes[k] <= 1)
                    {
                        ++totalSeqNum;
                    }
                    else
                    {
                        break;
                    }
                }
                int seqSize = totalSeqNum - pageIndex + 1;

                // If the target range starts below the current minimum, the rebuild must begin at
                // that range's key.
                if (labelNewPosition.Key < minAffectedKey)
                {
                    minAffectedKey = labelNewPosition.Key;
                }

                int indexOfAffectedNewPos = affectedKeys.IndexOf(labelNewPosition);
                int indexOfAffectedOldPos = affectedKeys.IndexOf(labelToMove);
                if (labelNewPosition != labelToMove)
                {
                    // Counts pages already moved, e.g. after a block of 2 this is 2. It places the
                    // next block after them.
                    int totalMovedIndex = pIndexes.Count - reorderedCount; // accumulate reordered count, e.g. 0 + 2 = 2
                    int oldNum = labelNewPosition.PageCount;
                    // When moving forward the insert point is one past moveTo, because the moved
                    // pages ahead of it leave gaps.
                    int newNum = (labelNewPosition.Key < labelToMove.Key) ? moveTo + totalMovedIndex : moveTo + totalMovedIndex + 1;
                    bool sizeMatch = (labelNewPosition.Dictionary as PDFDictionary).ContainsKey(SequenceKEY) ||
                                    labelNewPosition.PageCount > 1;
                    bool firstNum = labelNewPosition.Key < labelToMove.Key
                        ? moveTo - labelNewPosition.Key > 0
                        : newNum - labelNewPosition.Key > 0;
                    // This branch splits the target range in two around the insert point, and only
                    // the first time (sequenceDuplicated). The first part keeps its start number,
                    // and the second part's number continues after the first part's pages. The
                    // moved block is placed between them.
                    if (sizeMatch && !sequenceDuplicated && firstNum)
                    {
                        int label1Key = labelNewPosition.Key;
                        int label1Size = newNum - labelNewPosition.Key;
                        affectedKeys[indexOfAffectedNewPos] = new LabelsItem(label1Key,
                                                              label1Size,
                                                              labelNewPosition.Dictionary,
                                                              labelNewPosition.StartIndex,
                                                              labelNewPosition.SortIndex);
                        int secondPageKey = label1Key + label1Size;
                        int secondPageLableSize = oldNum - label1Size;
                        PDFDictionary secondPagedic = labelNewPosition.Dictionary.CloneFull() as PDFDictionary;
                        int secondPageLableIndex = labelNewPosition.StartIndex + label1Size;
                        affectedKeys.Insert(indexOfAffectedNewPos + 1, new LabelsItem(secondPageKey,
                                                                       secondPageLableSize,
                                                                       secondPagedic,
                                                                       secondPageLableIndex,
                                                                       labelNewPosition.SortIndex));
                        sequenceDuplicated = true;
                        // Inserted at the same index as the second part, so it lands before it.
                        // The moved block's start number is its own offset inside its old range.
                        affectedKeys.Insert(indexOfAffectedNewPos + 1, new LabelsItem(affectedKeys[indexOfAffectedNewPos].Key + affectedKeys[indexOfAffectedNewPos].PageCount,
                                                                       seqSize,
                                                                       labelToMove.Dictionary,
                                                                       labelToMove.StartIndex + (pIndexes[pageIndex] - labelToMove.Key),
                                                                       affectedKeys[indexOfAffectedNewPos].SortIndex));
                        // After two inserts the second part is at +2 and the moved block at +1.
                        // The next block goes in next to one of them, depending on the direction
                        // of the move.
                        labelNewPosition = indexOfAffectedNewPos < indexOfAffectedOldPos
                            ? affectedKeys[indexOfAffectedNewPos + 2]
                            : affectedKeys[indexOfAffectedNewPos + 1];
                    }
                    else
                    {
                        int labelKey = labelNewPosition.Key;

                        if (indexOfAffectedNewPos > indexOfAffectedOldPos)
                        {
                            ++indexOfAffectedNewPos;
                            labelKey = labelToMove.Key;
                        }

                        PDFObject duplicatedValue = labelToMove.Dictionary.CloneFull();
                        LabelsItem duplicatedLabel = new LabelsItem(labelKey,
                                                  seqSize,
                                                  duplicatedValue,
                                                  labelToMove.StartIndex + (pIndexes[pageIndex] - labelToMove.Key),
                                                  labelToMove.SortIndex);
                        // Setting the starting number
                        if (indexOfAffectedNewPos > affectedKeys.Count)
                        {
                            affectedKeys.Add(duplicatedLabel);
                            // After Add, Count equals indexOfAffectedNewPos, so this index is one
                            // past the end and would throw.
                            labelNewPosition = affectedKeys[indexOfAffectedNewPos];
                        }
                        else
                        {
                            affectedKeys.Insert(indexOfAffectedNewPos, duplicatedLabel);

                            if (indexOfAffectedNewPos == 0) //new item inserted in slot 0. Move on to slot 1
                            {
                                labelNewPosition = affectedKeys[1];
                            }
                            else
                            {
                                labelNewPosition = indexOfAffectedNewPos == affectedKeys.Count
                                ? affectedKeys[affectedKeys.Count - 1]
                                : affectedKeys[indexOfAffectedNewPos];
                            }
                        }
                    }
                    // Update the index of the moved item
                    indexOfAffectedOldPos = affectedKeys.IndexOf(labelToMove);
                    // recount page count
                    if ((affectedKeys[indexOfAffectedOldPos].PageCount - seqSize) == 0)
                    {
                        affectedKeys.RemoveAt(indexOfAffectedOldPos);
                    }
                    else if (affectedKeys[indexOfAffectedOldPos].PageCount > 1)
                    {
                        PDFObject oldPageValue = labelToMove.Dictionary.CloneFull();
                        int tailCount = labelToMove.Key + labelToMove.PageCount - pIndexes[pageIndex] - seqSize;
                        // If the moved block started at the range's first page, the rest of the
                        // range starts after the block and its number is shifted by the block
                        // size. Otherwise the range keeps its key and ends before the block; pages
                        // after the block form their own range that keeps their numbers.
                        if (labelToMove.Key == pIndexes[pageIndex] && seqSize != labelToMove.PageCount)
                        {
                            affectedKeys[indexOfAffectedOldPos] = new LabelsItem(labelToMove.Key + seqSize,
                                                 labelToMove.PageCount - seqSize,
                                                 oldPageValue,
                                                 labelToMove.StartIndex + seqSize,
                                                 labelToMove.SortIndex);
                        }
                        else if (labelToMove.Key != pIndexes[pageIndex] && tailCount > 0)
                        {
                            affectedKeys[indexOfAffectedOldPos] = new LabelsItem(labelToMove.Key,
                                                 pIndexes[pageIndex] - labelToMove.Key,
                                                 oldPageValue,
                                                 labelToMove.StartIndex,
                                                 labelToMove.SortIndex);
                            affectedKeys.Insert(indexOfAffectedOldPos + 1, new LabelsItem(pIndexes[pageIndex] + seqSize,
                                                 tailCount,
                                                 labelToMove.Dictionary.CloneFull(),
                                                 labelToMove.StartIndex + (pIndexes[pageIndex] - labelToMove.Key) + seqSize,
                                                 labelToMove.SortIndex));
                        }
                        else
                        {
                            affectedKeys[indexOfAffectedOldPos] = new LabelsItem(labelToMove.Key,
                                                 labelToMove.PageCount - seqSize,
                                                 oldPageValue,
                                                 labelToMove.StartIndex,
                                                 labelToMove.SortIndex);
                        }
                    }
                    else
                    {
                        affectedKeys[indexOfAffectedOldPos] = new LabelsItem(labelToMove.Key + seqSize,
                                                 labelToMove.PageCount - seqSize,
                                                 labelToMove.Dictionary,
                                                 labelToMove.StartIndex,
                                                 labelToMove.SortIndex);
                    }
                }
                reorderedCount -= seqSize;
                pageIndex += seqSize;
            }

            // The first rebuilt range must start at the lowest key that was deleted so no gap is
            // left in the tree.
            if (affectedKeys[0].Key != minAffectedKey)
            {
                LabelsItem updatedMinKey = new LabelsItem(minAffectedKey,
                                                         affectedKeys[0].PageCount,
                                                         affectedKeys[0].Dictionary,
                                                         affectedKeys[0].StartIndex,
                                                         affectedKeys[0].SortIndex);
                affectedKeys[0] = updatedMinKey;
            }
            // 2828: if index already stored in tree is bigger or equal, update it.
            for (int i = 0; i < affectedKeys.Count - 1; ++i)
            {
                affectedKeys[i + 1] = new LabelsItem(affectedKeys[i].Key + affectedKeys[i].PageCount, affectedKeys[i + 1].PageCount, affectedKeys[i + 1].Dictionary, affectedKeys[i + 1].StartIndex, affectedKeys[i + 1].SortIndex);
            }

            // Update the sort index
            UpdateAffectedKeys(ref affectedKeys);

            // rebuild into a tree
            // Remove affected node
            foreach (int key in deletedKeys)
            {
                m_oRoot.Delete(key, pForceUnicode);
            }

            // insert into a new tree
            foreach (LabelsItem keyValue in affectedKeys)
            {
                PDFDictionary keyObj = keyValue.Dictionary as PDFDictionary;
                // St is only written when the number differs from the default of 1, or when St is
                // already present.
                if (keyObj.ContainsKey(StartKEY))
                {
                    if ((m_oDoc.GetXRefItem(keyObj[StartKEY]) as PDFNumber).ValueInt != keyValue.StartIndex)
                    {
                        keyObj.Set(StartKEY, keyValue.StartIndex);
                    }
                }
                else
                {
                    if (keyValue.StartIndex > 1)
                    {
                        keyObj.Add(StartKEY, keyValue.StartIndex);
                    }
                }

                m_oRoot.Add(keyValue.Key, keyObj, pForceUnicode);
            }

            // Splits and moves can leave ranges next to each other that continue the same
            // numbering; these are merged.
            MergeSequences(pForceUnicode);
        }

        /// <summary>
        /// If the moved ranges, ordered by their original page, no longer have rising keys, their
        /// keys are set to follow on from the first moved key, each after the previous range's
        /// pages. Moved and unmoved ranges are then
        /// joined as two blocks, ordered by whether the first range was moved. The replacement list
        /// is returned through ref.
        /// </summary>
        private void UpdateAffectedKeys(ref List<LabelsItem> pAffectedKeys)
        {
            List<LabelsItem> sortedKeys = pAffectedKeys.Where(k => k.SortIndex != -1).ToList();
            sortedKeys = sortedKeys.OrderBy(k => k.SortIndex).ToList();
            LabelsItem nextAffectedKey = null;
            bool recalculate = false;
            foreach(LabelsItem key in sortedKeys)
            {
                if (nextAffectedKey != null && key.Key < nextAffectedKey.Key)
                {
                    recalculate = true;
                    break;
                }

                nextAffectedKey = key ;
            }

            if (recalculate)
            {
                List<LabelsItem> sortedKeysTemp = pAffectedKeys.Where(k => k.SortIndex == -1).ToList();
                for (int sortIndex = 1; sortIndex < sortedKeys.Count; sortIndex++)
                {
                    sortedKeys[sortIndex] = new LabelsItem(sortedKeys[sortIndex - 1].Key + sortedKeys[sortIndex - 1].PageCount,
                                                    sortedKeys[sortIndex].PageCount,
                                                    sortedKeys[sortIndex].Dictionary,
                                                    sortedKeys[sortIndex].StartIndex,
                                                    sortedKeys[sortIndex].SortIndex);
                }
                if (pAffectedKeys[0].SortIndex == -1)
                {
                    pAffectedKeys = sortedKeysTemp.Concat(sortedKeys).ToList();
                }
                else
                {
                    pAffectedKeys = sortedKeys.Concat(sortedKeysTemp).ToList();
                }
            }
        }
    }
}
