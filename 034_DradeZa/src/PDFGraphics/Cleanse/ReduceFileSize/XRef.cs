/*
 * Builds an in-memory reference graph over a document's indirect objects and uses it to delete
 * objects and rewrite pointers. Each node counts, per referencing xref, how many pointers lead to
 * it, and notes whether the trailer reaches it; the tree maps each pointer to its node. BuildTree
 * must run first, because every other operation reads that map. When a node loses its last
 * reference it asks the tree to delete it, and deleting an object releases the pointers that
 * object held, so removals cascade through the graph. Pointer rewrites edit the containing object,
 * adjust counts and flag the owning xref as modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    internal class XRefNode
    {
        private PDFXRef m_oXRef;
        /// <summary>
        /// Maps each referencing xref to how many pointers inside it target this node. A key is
        /// removed once its count reaches zero, so the key count is the number of distinct
        /// referencers.
        /// </summary>
        private Dictionary<PDFXRef, int> m_oReferencerCounts;
        private XRefTree m_oTree;
        
        internal PDFXRef XRef
        {
            get { return m_oXRef; }
        }

        internal IEnumerable<PDFXRef> Referencers
        {
            get { return m_oReferencerCounts.Keys; }
        }

        internal bool ReferencedByTrailer { get; set; }

        /// <summary>
        /// Referencers whose entries are free are ignored, so an object held only by freed objects
        /// counts as unreferenced unless the trailer reaches it.
        /// </summary>
        internal bool HasReferences
        {
            get
            {
                return m_oReferencerCounts.Keys.Count(x => !x.ItemFree) > 0 || ReferencedByTrailer;
            }
        }

        internal XRefNode(XRefTree pTree, PDFXRef pXRef)
        {
            m_oTree = pTree;
            m_oXRef = pXRef;
            m_oReferencerCounts = new Dictionary<PDFXRef, int>();
            ReferencedByTrailer = false;
        }

        /// <summary>
        /// Counts duplicates: a dictionary pointing at this object under two keys gives its owner a
        /// count of 2, which must be removed twice. A null referencer is ignored.
        /// </summary>
        internal void AddReference(PDFXRef pReferencer)
        {
            if (pReferencer != null)
            {
                if (!m_oReferencerCounts.ContainsKey(pReferencer))
                {
                    m_oReferencerCounts.Add(pReferencer, 0);
                }
                m_oReferencerCounts[pReferencer]++;
            }
        }

        /// <summary>
        /// Drops one count. When the node ends with no live referencer and no trailer link, the
        /// tree deletes it at once, which can cascade to the objects it points to. Unknown or null
        /// referencers change nothing.
        /// </summary>
        internal void RemoveReference(PDFXRef pReferencer)
        {
            if (pReferencer != null && m_oReferencerCounts.ContainsKey(pReferencer))
            {
                m_oReferencerCounts[pReferencer]--;

                if (m_oReferencerCounts[pReferencer] == 0)
                {
                    m_oReferencerCounts.Remove(pReferencer);
                }

                if (!HasReferences)
                {
                    m_oTree.RemoveXRef(this);
                }
            }
        }

        /// <summary>
        /// Shows the xref, the number of distinct referencers, and a "!" when the trailer reaches
        /// it.
        /// </summary>
        public override string ToString()
        {
            return m_oXRef.ToString() + " - " + m_oReferencerCounts.Count.ToString() + (ReferencedByTrailer ? " !" : "");
        }
    }

    internal class XRefTree
    {
        private Document m_oDocument;
        private Dictionary<PDFXRefPtr, XRefNode> m_oXRefDict;

        internal XRefTree(Document pDoc)
        {
            m_oDocument = pDoc;
            m_oXRefDict = new Dictionary<PDFXRefPtr, XRefNode>();
        }

        /// <summary>
        /// Starts from an empty map each time. Trailer links are marked first. Then every non-null
        /// xref gets a node even if nothing points to it, so unreferenced objects can be found, and
        /// the pointers inside its dictionary or array are recorded against it.
        /// </summary>
        internal void BuildTree()
        {
            m_oXRefDict = new Dictionary<PDFXRefPtr, XRefNode>();

            if (m_oDocument == null)
            {
                return;
            }

            // Go through all the items in the trailer
            CheckTrailerReferences();

            // Go through all xrefs in the document and build the in-memory XRef tree
            foreach (PDFXRef x in m_oDocument.XRefData)
            {
                if (x != null)
                {
                    AddXReference(x.GetXRefPtr(), null);

                    PDFObject oItem = m_oDocument.GetXRefItem(x);
                    if (oItem is PDFDictionary)
                    {
                        PDFDictionary oDict = oItem as PDFDictionary;
                        FindAndAddXRefs(oDict);
                    }
                    else if (oItem is PDFArray)
                    {
                        FindAndAddXRefs(oItem);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the trailer's values with an explicit stack, descending into dictionaries and
        /// arrays but not through pointers. Each pointer's target is only marked as
        /// trailer-referenced, with its node created if needed. Pointers with no matching xref are
        /// skipped.
        /// </summary>
        private void CheckTrailerReferences()
        {
            Stack<PDFObject> oStack = new Stack<PDFObject>();
            foreach (string key in m_oDocument.Trailer.GetKeys())
            {
                PDFObject oObj = m_oDocument.Trailer[key];
                oStack.Push(oObj);
            }

            while (oStack.Count > 0)
            {
                PDFObject oObj = oStack.Pop();
                if (oObj is PDFXRefPtr)
                {
                    // Find the xref node for the ptr
                    XRefNode oNode = null;
                    if (!m_oXRefDict.TryGetValue(oObj as PDFXRefPtr, out oNode))
                    {
                        PDFXRef xRef = m_oDocument.GetXRef(oObj as PDFXRefPtr);
                        if (xRef == null) continue;
                        
                        oNode = new XRefNode(this, xRef);
                        m_oXRefDict.Add(oObj as PDFXRefPtr, oNode);
                    }

                    // Record that it is referenced by the trailer
                    oNode.ReferencedByTrailer = true;
                }
                else if (oObj is PDFDictionary)
                {
                    foreach (string dictKey in (oObj as PDFDictionary).GetKeys())
                    {
                        oStack.Push((oObj as PDFDictionary)[dictKey]);
                    }
                }
                else if (oObj is PDFArray)
                {
                    foreach (PDFObject arrayVal in (oObj as PDFArray))
                    {
                        oStack.Push(arrayVal);
                    }
                }
            }
        }

        internal XRefNode GetXRefNode(PDFXRefPtr pXRefPtr)
        {
            XRefNode oNode = null;
            m_oXRefDict.TryGetValue(pXRefPtr, out oNode);
            return oNode;
        }

        /// <summary>
        /// Creates the node lazily; if the document has no xref for the pointer, nothing is
        /// recorded. The count goes to the xref that owns the referencer's root object, so a
        /// pointer nested deep inside a dictionary is credited to the top-level object. If that
        /// root has no xref, AddReference ignores the null.
        /// </summary>
        internal void AddXReference(PDFXRefPtr pXRefPtr, PDFObject pReferencer)
        {
            XRefNode oNode = null;
            if (!m_oXRefDict.TryGetValue(pXRefPtr, out oNode))
            {
                PDFXRef xRef = m_oDocument.GetXRef(pXRefPtr);
                if (xRef == null) return;
                oNode = new XRefNode(this, xRef);
                m_oXRefDict.Add(pXRefPtr, oNode);
            }

            if (pReferencer != null)
            {
                PDFXRef owner = m_oDocument.GetXRef(pReferencer.PDFXRefPtrRoot);
                oNode.AddReference(owner);
            }
        }

        /// <summary>
        /// Does nothing for pointers that have no node. Otherwise it drops one count from the
        /// owning xref, which may delete the target.
        /// </summary>
        internal void RemoveXReference(PDFXRefPtr pXRefPtr, PDFObject pReferencer)
        {
            XRefNode oNode = null;
            if (!m_oXRefDict.TryGetValue(pXRefPtr, out oNode))
            {
                return;
            }

            if (pReferencer != null)
            {
                var owner = m_oDocument.GetXRef(pReferencer.PDFXRefPtrRoot);
                oNode.RemoveReference(owner);
            }
        }

        /// <summary>
        /// Recurses through nested dictionaries and arrays. Pointers are recorded but not followed,
        /// so reference cycles between objects cannot loop here.
        /// </summary>
        internal void FindAndAddXRefs(PDFObject pdfObj)
        {
            if (pdfObj is PDFDictionary)
            {
                PDFDictionary oDict = pdfObj as PDFDictionary;
                foreach (string key in oDict.GetKeys())
                {
                    PDFObject oDictItem = oDict[key];
                    if (oDictItem is PDFXRefPtr)
                    {
                        // This is an xref pointer, add it to the dict
                        AddXReference(oDictItem as PDFXRefPtr, oDict);
                    }
                    else
                    {
                        FindAndAddXRefs(oDictItem);
                    }
                }
            }
            else if (pdfObj is PDFArray)
            {
                PDFArray oArr = pdfObj as PDFArray;
                foreach (PDFObject oArrItem in oArr)
                {
                    if (oArrItem is PDFXRefPtr)
                    {
                        // This is an xref pointer, add it to the dict
                        AddXReference(oArrItem as PDFXRefPtr, oArr);
                    }
                    else
                    {
                        FindAndAddXRefs(oArrItem);
                    }
                }
            }
        }

        /// <summary>
        /// Releases every pointer the object holds before deleting it, so targets left with no
        /// references are deleted in turn. The map entry is removed last.
        /// </summary>
        internal void RemoveXRef(XRefNode pXRefNode)
        {
            PDFObject oObj = pXRefNode.XRef.GetObject();
            foreach (PDFXRefPtr pXrefPtr in PDFObject.GetReferences(oObj))
            {
                RemoveXReference(pXrefPtr, oObj);
            }

            PDFXRefPtr oXrefPtr = pXRefNode.XRef.GetXRefPtr();
            
            m_oDocument.Edit(oXrefPtr);
            m_oDocument.Delete(pXRefNode.XRef);

            m_oXRefDict.Remove(oXrefPtr);
        }

        internal void ReplaceXRefPtr(PDFXRef pdfObj, PDFXRefPtr xRefPtr, int pNewIndex)
        {
            ReplaceXRefPtr(pdfObj.GetObject(m_oDocument), xRefPtr, pNewIndex);
        }

        /// <summary>
        /// Replaces every pointer equal to xRefPtr anywhere in the object with a new pointer of
        /// index pNewIndex and generation 0, so 12 0 R becomes 7 0 R for index 7. The new reference
        /// is added before the old one is dropped, and the root's xref is marked modified.
        /// </summary>
        internal void ReplaceXRefPtr(PDFObject pdfObj, PDFXRefPtr xRefPtr, int pNewIndex)
        {
            if (pdfObj is PDFDictionary)
            {
                PDFDictionary oDict = pdfObj as PDFDictionary;
                // Keys are copied to a list first so entries can be reassigned while looping.
                foreach (string key in oDict.GetKeys().ToList())
                {
                    PDFObject oDictItem = oDict[key];
                    if (oDictItem is PDFXRefPtr && xRefPtr.Equals(oDictItem))
                    {
                        m_oDocument.Edit(oDict.PDFXRefPtrRoot);
                        PDFXRefPtr oNewPtr = new PDFXRefPtr(pNewIndex, 0);
                        oDict[key] = oNewPtr;
                        AddXReference(oNewPtr, oDict);
                        RemoveXReference(oDictItem as PDFXRefPtr, oDict);

                        PDFXRef rootRef = m_oDocument.GetXRef(oDict.PDFXRefPtrRoot);
                        if (rootRef != null)
                        {
                            rootRef.DataModified = true;
                        }
                    }
                    else
                    {
                        ReplaceXRefPtr(oDictItem, xRefPtr, pNewIndex);
                    }
                }
            }
            else if (pdfObj is PDFArray)
            {
                PDFArray oArr = pdfObj as PDFArray;
                for (int i = 0; i < oArr.Length; i++)
                {
                    PDFObject oArrItem = oArr[i];
                    if (oArrItem is PDFXRefPtr && xRefPtr.Equals(oArrItem))
                    {
                        m_oDocument.Edit(oArr.PDFXRefPtrRoot);
                        PDFXRefPtr oNewPtr = new PDFXRefPtr(pNewIndex, 0);
                        oArr[i] = oNewPtr;
                        AddXReference(oNewPtr, oArr);
                        RemoveXReference(oArrItem as PDFXRefPtr, oArr);

                        PDFXRef rootRef = m_oDocument.GetXRef(oArr.PDFXRefPtrRoot);
                        if (rootRef != null)
                        {
                            rootRef.DataModified = true;
                        }
                    }
                    else
                    {
                        ReplaceXRefPtr(oArrItem, xRefPtr, pNewIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each pointer to its xref and compares it with pDestination, searching nested
        /// dictionaries and arrays and stopping at the first match.
        /// </summary>
        internal bool ObjHasReference(PDFObject pdfObj, PDFXRef pDestination)
        {
            if (pdfObj is PDFDictionary)
            {
                PDFDictionary oDict = pdfObj as PDFDictionary;
                foreach (string key in oDict.GetKeys().ToList())
                {
                    PDFObject oDictItem = oDict[key];
                    if (oDictItem is PDFXRefPtr && object.Equals(m_oDocument.GetXRef(oDictItem as PDFXRefPtr), pDestination))
                    {
                        return true;
                    }
                    else if (ObjHasReference(oDictItem, pDestination))
                    {
                        return true;
                    }
                }
            }
            else if (pdfObj is PDFArray)
            {
                PDFArray oArr = pdfObj as PDFArray;
                for (int i = 0; i < oArr.Length; i++)
                {
                    PDFObject oArrItem = oArr[i];
                    if (oArrItem is PDFXRefPtr && object.Equals(m_oDocument.GetXRef(oArrItem as PDFXRefPtr), pDestination))
                    {
                        return true;
                    }
                    else if (ObjHasReference(oArrItem, pDestination))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void ReplaceXRefPtr(PDFXRef pdfObj, PDFXRefPtr xRefPtr, PDFNumber pValue)
        {
            ReplaceXRefPtr(pdfObj.GetObject(m_oDocument), xRefPtr, pValue);
        }

        /// <summary>
        /// Replaces the pointer with an inline integer or float holding pValue and drops one count
        /// for the container's owner, which can delete the target if that was its last reference.
        /// xRefPtr must have a node, and the container must have an owning xref.
        /// </summary>
        private void ReplaceXRefPtr(PDFObject pdfObj, PDFXRefPtr xRefPtr, PDFNumber pValue)
        {
            if (pdfObj is PDFDictionary)
            {
                PDFDictionary oDict = pdfObj as PDFDictionary;
                foreach (string key in oDict.GetKeys().ToList())
                {
                    PDFObject oDictItem = oDict[key];
                    if (oDictItem is PDFXRefPtr && xRefPtr.Equals(oDictItem))
                    {
                        m_oDocument.Edit(oDict.PDFXRefPtrRoot);
                        oDict[key] = pValue.IsInteger ? (PDFObject)new PDFNumberInt(pValue.ValueInt) : (PDFObject)new PDFNumberFloat(pValue.ValueFloat);
                        PDFXRef rootRef = m_oDocument.GetXRef(oDict.PDFXRefPtrRoot);
                        m_oXRefDict[xRefPtr].RemoveReference(rootRef);
                        rootRef.DataModified = true;
                    }
                    else
                    {
                        ReplaceXRefPtr(oDictItem, xRefPtr, pValue);
                    }
                }
            }
            else if (pdfObj is PDFArray)
            {
                PDFArray oArr = pdfObj as PDFArray;
                for (int i = 0; i < oArr.Length; i++)
                {
                    PDFObject oArrItem = oArr[i];
                    if (oArrItem is PDFXRefPtr && xRefPtr.Equals(oArrItem))
                    {
                        m_oDocument.Edit(oArr.PDFXRefPtrRoot);
                        oArr[i] = pValue.IsInteger ? (PDFObject)new PDFNumberInt(pValue.ValueInt) : (PDFObject)new PDFNumberFloat(pValue.ValueFloat);
                        PDFXRef rootRef = m_oDocument.GetXRef(oArr.PDFXRefPtrRoot);
                        m_oXRefDict[xRefPtr].RemoveReference(rootRef);
                        rootRef.DataModified = true;
                    }
                    else
                    {
                        ReplaceXRefPtr(oArrItem, xRefPtr, pValue);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes object streams and cross-reference streams, found by a /Type of ObjStm or XRef.
        /// The node list is copied first because deletions, including cascades, change the map.
        /// </summary>
        internal void RemoveCompressionObjects()
        {
            foreach (XRefNode ptrNode in m_oXRefDict.Values.ToList())
            {
                PDFObject oItem = ptrNode.XRef.GetObject(m_oDocument);
                if (oItem is PDFDictionary)
                {
                    PDFDictionary oDict = oItem as PDFDictionary;
                    if (oDict.ContainsKey("Type"))
                    {
                        string sType = (oDict["Type"] as PDFName).Value;
                        if (sType == "ObjStm" || sType == "XRef")
                        {
                            RemoveXRef(ptrNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Free entries are skipped; each deletion may cascade and remove further objects.
        /// </summary>
        internal void RemoveUnreferencedXRefs()
        {
            foreach (XRefNode ptrNode in m_oXRefDict.Values.ToList())
            {
                if (!ptrNode.HasReferences && !ptrNode.XRef.ItemFree)
                {
                    RemoveXRef(ptrNode);
                }
            }
        }

        /// <summary>
        /// Corrects counts that name an xref whose object no longer contains a pointer to this
        /// node. Bogus referencers are collected first so the Referencers keys are not changed
        /// during enumeration.
        /// </summary>
        internal void VerifyReferences()
        {
            foreach (XRefNode ptrNode in m_oXRefDict.Values.ToList())
            {
                List<PDFXRef> bogusReferencers = new List<PDFXRef>();

                foreach (PDFXRef referencer in ptrNode.Referencers)
                {
                    PDFObject oReferencer = referencer.GetObject(m_oDocument);
                    if (!ObjHasReference(oReferencer, ptrNode.XRef))
                    {
                        bogusReferencers.Add(referencer);
                    }
                }

                foreach (PDFXRef bogus in bogusReferencers)
                {
                    // Removes counts one at a time until the referencer is gone, and stops early
                    // if the node itself was deleted along the way.
                    while (ptrNode.Referencers.Contains(bogus) && m_oXRefDict.ContainsValue(ptrNode))
                    {
                        ptrNode.RemoveReference(bogus);
                    }
                }
            }
        }

        /// <summary>
        /// Sums GetSize over objects with no live reference, accumulating in a long and casting
        /// back to int. Objects that would only become unreferenced after a cascade are not
        /// counted.
        /// </summary>
        internal int GetSizeOfUnusedXRefs()
        {
            if (m_oDocument == null)
            {
                return 0;
            }

            long savings = 0;
            foreach (XRefNode oNode in m_oXRefDict.Values)
            {
                if (!oNode.HasReferences)
                {
                    PDFObject oItem = m_oDocument.GetXRefItem(oNode.XRef);
                    if (oItem != null)
                    {
                        savings += oItem.GetSize();
                    }
                }
            }
            return (int)savings;
        }
    }
}
