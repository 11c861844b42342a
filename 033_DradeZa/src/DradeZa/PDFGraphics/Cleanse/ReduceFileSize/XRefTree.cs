using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// Maps each cross-reference pointer to a node recording which other xref entries refer to it,
    /// so unreferenced or redundant objects can be pruned and references renumbered.
    /// </summary>
    internal class XRefTree
    {
        private Document mDoc;
        private Dictionary<PDFXRefPtr, XRefNode> mDictionary;

        internal XRefTree(Document pDoc)
        {
            mDoc = pDoc;
            mDictionary = new Dictionary<PDFXRefPtr, XRefNode>();
        }

        /// <summary>
        /// Rebuilds the map from scratch, so nodes from an earlier pass never survive into a new
        /// one.
        /// </summary>
        internal void Reset()
        {
            mDictionary = new Dictionary<PDFXRefPtr, XRefNode>();

            // If the document is null, return (e.g., If it is encrypted and we don't have the password, there
            // will be no Document object).
            if (mDoc == null)
                return;

            // Prime it with the Trailer values
            PrimeWithTrailerValues();

            // Iterate through all the XRef's
            foreach (PDFXRef pdfXRef in mDoc.GetAllPDFXRef())
            {
                // This is a null 'reserved' entry
                if (pdfXRef == null)
                    continue;

                // Add this node
                AddNode(pdfXRef.GetXRefPtr(), null);

                // Get it's object
                PDFObject obj = mDoc.GetCryptoObject(pdfXRef);
                // Only dictionaries and arrays can hold pointers, so other object kinds add a node
                // with no children.
                if (obj is PDFDictionary)
                {
                    // If it's a Dictionary, iterate through the keys
                    PDFDictionary dict = obj as PDFDictionary;
                    AddPDFObjectChildreToTree(dict);
                }
                else if (obj is PDFArray)
                    // If it's an array, recurse through the array
                    AddPDFObjectChildreToTree(obj);
            }
        }

        /// <summary>
        /// Walks the trailer with an explicit stack rather than recursion, so deep nesting costs
        /// heap space instead of call depth.
        /// </summary>
        private void PrimeWithTrailerValues()
        {
            Stack<PDFObject> stack = new Stack<PDFObject>();

            // Add the Trailer values to the stack
            foreach (string key in mDoc.GetTrailer().GetKeys())
            {
                // The trailer is looked up again for each key, so its keys must not change while
                // this loop runs.
                PDFObject val = mDoc.GetTrailer()[key];
                stack.Push(val);
            }

            // Process the stack
            while (stack.Count > 0)
            {
                // Pop one off
                PDFObject obj = stack.Pop();

                if (obj is PDFXRefPtr)
                {
                    // This is a pointer to an XRef...add an entry for it
                    PDFXRefPtr xp = obj as PDFXRefPtr;
                    XRefNode node = null;
                    // A pointer reached more than once shares one node and is only marked used
                    // again.
                    if (!mDictionary.TryGetValue(xp, out node))
                    {
                        node = new XRefNode(this, mDoc.GetContained(xp));
                        mDictionary.Add(xp, node);
                    }
                    node.IsUsed = true;
                }
                else if (obj is PDFDictionary) // we want to sweep through stream objects too
                {
                    // For a Dictionary, push all it's values onto the stack
                    foreach (string key in (obj as PDFDictionary).GetKeys())
                        stack.Push((obj as PDFDictionary)[key]);
                }
                else if (obj is PDFArray)
                {
                    // For an Array, push all it's values onto the stack
                    foreach (PDFObject item in (obj as PDFArray))
                        stack.Push(item);
                }
            }
        }

        /// <summary>
        /// Returns null for a pointer that has no node, not an exception.
        /// </summary>
        internal XRefNode this[PDFXRefPtr pPtr]
        {
            get
            {
                // Look the node up
                XRefNode node;
                mDictionary.TryGetValue(pPtr, out node);

                return node;
            }
        }

        /// <summary>
        /// Adding the same pointer twice is harmless: the node is reused and only the parent link
        /// is added.
        /// </summary>
        internal void AddNode(PDFXRefPtr pPtr, PDFObject pParent)
        {
            // Look the node up
            XRefNode node = null;            
            if (!mDictionary.TryGetValue(pPtr, out node))
            {
                // Add the node if it doesn't exist
                PDFXRef contained = mDoc.GetContained(pPtr);
                if (contained == null)
                    return;
                node = new XRefNode(this, contained);
                mDictionary.Add(pPtr, node);                
            }

            // If it has a parent, add an analogous relationship in the node
            if (pParent != null)
            {
                // parent could be PDFDictionary or PDFArray
                PDFXRef parentXRef = mDoc.GetContained(pParent.PDFXRefPtrRoot);
                node.AddParentKids(parentXRef);
            }
        }

        /// <summary>
        /// A pointer with no node is ignored, which lets callers remove links without checking
        /// first.
        /// </summary>
        internal void RemoveParentConnection(PDFXRefPtr pPtr, PDFObject pParent)
        {
            // Look the node up
            XRefNode node = null;
            if (!mDictionary.TryGetValue(pPtr, out node))
                return;
            if (pParent != null)
            {
                PDFXRef parentXRef = mDoc.GetContained(pParent.PDFXRefPtrRoot);
                node.RemoveParentKids(parentXRef);
            }
        }

        /// <summary>
        /// Only direct children are linked. A pointer is recorded but not followed, because its
        /// target gets its own pass in Reset.
        /// </summary>
        internal void AddPDFObjectChildreToTree(PDFObject pObj)
        {
            // Iterate through the object
            if (pObj is PDFDictionary)
            {
                PDFDictionary dict = pObj as PDFDictionary;
                foreach (string key in dict.GetKeys())
                {
                    PDFObject val = dict[key];
                    if (val is PDFXRefPtr)
                        AddNode((val as PDFXRefPtr), dict);
                    else
                        // If inner object, recurse build the tree
                        AddPDFObjectChildreToTree(val);
                }
            }
            else if (pObj is PDFArray)
            {
                PDFArray arr = pObj as PDFArray;
                foreach (PDFObject val in arr)
                {
                    if (val is PDFXRefPtr)
                        AddNode((val as PDFXRefPtr), arr);
                    else
                        // If inner object, recurse build the tree
                        AddPDFObjectChildreToTree(val);
                }
            }
        }

        /// <summary>
        /// Outgoing links are removed before the entry is deleted, so no target keeps a parent that
        /// no longer exists.
        /// </summary>
        internal void RemoveNode(XRefNode pNode)
        {
            PDFObject objNode = pNode.Contained.GetObject();  // object containing node: Dictionary, array, etc.

            // Remove the connections from this node to the nodes it references
            foreach (PDFXRefPtr ptr in PDFObject.GetReferences(objNode))
                RemoveParentConnection(ptr, objNode);

            // Remove the xref entry
            PDFXRefPtr xp = pNode.Contained.GetXRefPtr();
            // The xref entry, the xref object and the node are all removed, so the document and
            // the map stay in step.
            mDoc.RemovePDFXRefEntry(xp);
            mDoc.RemovePDFXRef(pNode.Contained);

            mDictionary.Remove(xp);
        }

        internal void ReplaceReferencesFrom(PDFXRef pXRef, PDFXRefPtr pPtr, int pNewValue)
        {
            ReplaceReferencesFrom(pXRef.GetObject(mDoc), pPtr, pNewValue);
        }

        /// <summary>
        /// Every matching pointer, at any depth, is rewritten to object number pNewValue with
        /// generation 0. The parent links move from the old node to the new one.
        /// </summary>
        internal void ReplaceReferencesFrom(PDFObject pObject, PDFXRefPtr pPtr, int pNewValue)
        {
            // If it's a reference to the item we're looking for, replace the reference with one
            // of the new index
            if (pObject is PDFDictionary)
            {
                PDFDictionary curDict = pObject as PDFDictionary;
                // Keys are copied to a list because assigning curDict[key] during the loop would
                // change the collection being enumerated.
                foreach (string key in curDict.GetKeys().ToList())
                {
                    PDFObject val = curDict[key];
                    if ((val is PDFXRefPtr) && pPtr.Equals(val as PDFXRefPtr))
                    {
                        // Create a new entry for this item
                        mDoc.MakeObjectDirty(curDict.PDFXRefPtrRoot);

                        // Create and assign a reference to the new PDFXRefPtr
                        PDFXRefPtr newRef = new PDFXRefPtr(pNewValue, 0);
                        curDict[key] = newRef;

                        // Add the new reference
                        AddNode(newRef, curDict);

                        // Remove the reference to the pointer from the current object (it may be the
                        // only reference to th item we're filtering outside of the node itself
                        RemoveParentConnection((val as PDFXRefPtr), curDict);

                        var inStream = mDoc.GetContained(curDict.PDFXRefPtrRoot);
                        if (inStream != null)
                        {
                            inStream.DataModified = true;
                        }
                    }
                    else
                        // Recurse the reference updates through the sub object
                        ReplaceReferencesFrom(val, pPtr, pNewValue);
                }
            }
            else if (pObject is PDFArray)
            {
                PDFArray curArr = pObject as PDFArray;
                for (int i = 0; i < curArr.Length; i++)
                {
                    PDFObject val = curArr[i];
                    if ((val is PDFXRefPtr) && pPtr.Equals(val as PDFXRefPtr))
                    {
                        // Create a new entry for this item
                        mDoc.MakeObjectDirty(curArr.PDFXRefPtrRoot);

                        // Create and assign a reference to the new PDFXRefPtr
                        PDFXRefPtr newRef = new PDFXRefPtr(pNewValue, 0);
                        curArr[i] = newRef;

                        // Add the new reference
                        AddNode(newRef, curArr);

                        // Remove the reference to the pointer from the current object (it may be the
                        // only reference to th item we're filtering outside of the node itself
                        RemoveParentConnection((val as PDFXRefPtr), curArr);

                        var inStream = mDoc.GetContained(curArr.PDFXRefPtrRoot);
                        if (inStream != null)
                        {
                            inStream.DataModified = true;
                        }
                    }
                    else
                        // Recurse the reference updates through the sub object
                        ReplaceReferencesFrom(val, pPtr, pNewValue);
                }
            }
        }

        /// <summary>
        /// Matches by resolving each pointer to its xref entry, so two different pointer instances
        /// to the same entry still count as the same.
        /// </summary>
        internal bool ContainsReference(PDFObject pObject, PDFXRef pPtr)
        {
            // Check whether the object (or any sub object) references the item we're looking for
            if (pObject is PDFDictionary)
            {
                PDFDictionary curDict = pObject as PDFDictionary;
                foreach (string key in curDict.GetKeys().ToList())
                {
                    PDFObject val = curDict[key];
                    if ((val is PDFXRefPtr) && object.Equals(mDoc.GetContained(val as PDFXRefPtr), pPtr))
                        return true;
                    else
                        // Recurse the search through the sub object
                        if (ContainsReference(val, pPtr))
                            return true;
                }
            }
            else if (pObject is PDFArray)
            {
                PDFArray curArr = pObject as PDFArray;
                for (int i = 0; i < curArr.Length; i++)
                {
                    PDFObject val = curArr[i];
                    if ((val is PDFXRefPtr) && object.Equals(mDoc.GetContained(val as PDFXRefPtr), pPtr))
                        return true;
                    else
                        // Recurse the search through the sub object
                        if (ContainsReference(val, pPtr))
                            return true;
                }
            }

            // No reference found
            return false;
        }

        /// <summary>
        /// Replaces each pointer equal to pPtr with a copy of pNum and drops the matching parent
        /// link. This turns a reference into a direct value.
        /// </summary>
        internal void ShiftReferencesFrom(PDFXRef pXRef, PDFXRefPtr pPtr, PDFNumber pNum)
        {
            ShiftReferencesFrom(pXRef.GetObject(mDoc), pPtr, pNum);
        }

        private void ShiftReferencesFrom(PDFObject pObject, PDFXRefPtr pPtr, PDFNumber pNum)
        {
            if (pObject is PDFDictionary)
            {
                PDFDictionary curDict = pObject as PDFDictionary;
                foreach (string key in curDict.GetKeys().ToList())
                {
                    PDFObject val = curDict[key];
                    if ((val is PDFXRefPtr) && pPtr.Equals(val as PDFXRefPtr))
                    {
                        mDoc.MakeObjectDirty(curDict.PDFXRefPtrRoot);
                        // A new number is built from the integer or float value, so the
                        // replacement keeps its integer or float kind.
                        curDict[key] = new PDFNumber(pNum.IsInteger ? pNum.ValueInt : pNum.ValueFloat);
                        var inStream = mDoc.GetContained(curDict.PDFXRefPtrRoot);
                        // Needs a node for pPtr; if there is none, the indexer throws
                        // KeyNotFoundException.
                        mDictionary[pPtr].RemoveParentKids(inStream);
                        inStream.DataModified = true;
                    }
                    else
                        // Recurse the reference updates through the sub object
                        ShiftReferencesFrom(val, pPtr, pNum);
                }
            }
            else if (pObject is PDFArray)
            {
                PDFArray curArr = pObject as PDFArray;
                for (int i = 0; i < curArr.Length; i++)
                {
                    PDFObject val = curArr[i];
                    if ((val is PDFXRefPtr) && pPtr.Equals(val as PDFXRefPtr))
                    {
                        mDoc.MakeObjectDirty(curArr.PDFXRefPtrRoot);
                        curArr[i] = new PDFNumber(pNum.IsInteger ? pNum.ValueInt : pNum.ValueFloat);
                        var inStream = mDoc.GetContained(curArr.PDFXRefPtrRoot);
                        mDictionary[pPtr].RemoveParentKids(inStream);
                        inStream.DataModified = true;
                    }
                    else
                        // Recurse the reference updates through the sub object
                        ShiftReferencesFrom(val, pPtr, pNum);
                }
            }
        }

        /// <summary>
        /// Removes entries whose /Type is ObjStm or XRef, since the file's cross-reference layout
        /// is rebuilt when it is written.
        /// </summary>
        internal void RemoveADSAndSigs()
        {
            // make an intermediate array since we'll be modifying the tree
            foreach (var node in mDictionary.Values.ToList())
            {
                var xref = node.Contained;
                var obj = xref.GetObject(mDoc);
                if (obj is PDFDictionary) 
                {
                    var dict = obj as PDFDictionary;
                    if (dict.ContainsValueName("Type"))
                    {
                        // The Type entry is assumed to be a name; any other kind of value makes
                        // this line throw a NullReferenceException.
                        string t = (dict["Type"] as PDFName).Value;
                        if (t == "ObjStm" || t == "XRef")
                        {
                            RemoveNode(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The node list is copied first, because RemoveNode changes the dictionary during the
        /// loop.
        /// </summary>
        internal void RemoveUnreachable()
        {
            // make an intermediate array since we'll be modifying the tree
            foreach (XRefNode node in mDictionary.Values.ToList())
            {
                if (node.NoParents && !node.Contained.ItemFree)
                    RemoveNode(node);
            }
        }

        /// <summary>
        /// Drops parent links whose parent object no longer refers to the node. Earlier rewrites
        /// can leave such links behind.
        /// </summary>
        internal void RemoveDocRefsFromNodes()
        {
            // make an intermediate array since we'll be modifying the tree
            foreach (XRefNode node in mDictionary.Values.ToList())
            {
                List<PDFXRef> badXRefs = new List<PDFXRef>();
                // Collected first and removed afterwards, so the successor set is not changed
                // while it is being enumerated.
                foreach (PDFXRef parentXRef in node.Successors())
                {
                    var pObj = parentXRef.GetObject(mDoc);
                    if (!ContainsReference(pObj, node.Contained))
                        badXRefs.Add(parentXRef);
                }

                // remove bad successors froem node
                foreach (PDFXRef parentXRef in badXRefs)
                    node.RemoveParentKids(parentXRef);
            }
        }
        
        /// <summary>
        /// Nodes for which NoParents is true are left out of the total.
        /// </summary>
        internal int GetTreeSize()
        {
            if (mDoc == null)
                return 0;

            // The sum is kept as a long and cast to int at the end, so values above int.MaxValue
            // wrap around.
            long size = 0;
            foreach (XRefNode node in mDictionary.Values)
            {
                if (node.NoParents)
                    continue;
                var obj = mDoc.GetCryptoObject(node.Contained);
                if (obj != null)
                    size += obj.GetSize(); 
            }
            return (int)size;
        }
    }
}
