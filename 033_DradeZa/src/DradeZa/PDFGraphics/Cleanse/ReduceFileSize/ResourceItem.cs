using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    #region ResourceItem

    /// <summary>
    /// Base Resource class for all resource types (objects in the doc actually.
    /// The currently existing derivation of objects are images and miscellaneous
    /// (all other resources).
    /// </summary>
    internal class ResourceItem
    {
        #region Protected member variables

        /// <summary>Holds the resource type. This is used to check what type of resource
        /// it is.</summary>
        protected ResourceItemType m_eResType;

        /// <summary>The document so we don't have to pass it around in function calls.</summary>
        protected Document m_oDocument;
        
        /// <summary>The indirect resource object for making copies of just this object.</summary>
        protected PDFTypes.PDFObject m_oResObj;

        /// <summary>
        /// Reference to the ObjCountDictionary for access to it.
        /// </summary>
        protected Dictionary<string, ResourceItemCounter> m_oResCountDict;

        /// <summary>Keep a running count of how many total times this resource was found
        /// during the process of rendering.</summary>
        protected int m_iTotalCounter;

        /// <summary>The Size of the resource item.</summary>
        protected int m_iSize;

        #endregion

        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="pDocument">The Document</param>
        /// <param name="pResObj">The indirect resource object for making copies of just this object.</param>
        /// <param name="pResType">If it is a image or a misc.</param>
        internal ResourceItem(Document pDocument, PDFTypes.PDFObject pResObj,
                              ResourceItemType pResType)
        {
            m_oDocument = pDocument;
            m_oResObj = pResObj;
            m_eResType = pResType;
            m_oResCountDict = new Dictionary<string, ResourceItemCounter>();
            m_iTotalCounter = 0;
            // -1 marks the size as not yet computed; the Size getter fills it in on first use and
            // caches it.
            m_iSize = -1;
        }

        #endregion

        #region Functions
        
        /// <summary>
        /// Gets the Total Counter.
        /// </summary>
        internal int TotalCounter
        {
            get
            {
                return m_iTotalCounter;
            }
        }

        internal void _AddResourceItemCounter(DocObject pResourceCounter, string pKey)
        {
            // Usage is tracked per pair of referring object and resource name, so one resource
            // reached under two names from the same object gets two counters.
            string strKey = ResourceItemCounter.GetResourceItemCounterKey(pResourceCounter, pKey);

            // Registering the same pair twice keeps the first counter and its count.
            if (!m_oResCountDict.ContainsKey(strKey))
            {
                m_oResCountDict[strKey] = new ResourceItemCounter(pResourceCounter, m_eResType, pKey);
            }
        }

        /// <summary>
        /// Updates the Usage of the Key/ResourceCounter and the resource, if it exists.
        /// </summary>
        /// <param name="pDocObject"></param>
        /// <param name="pResName"></param>
        internal virtual void UpdateUsage(DocObject pDocObject, string pResName)
        {
            string szKey = ResourceItemCounter.GetResourceItemCounterKey(pDocObject, pResName);

            // See if the key exists. We have to do this because resources are cached out now
            // and objects such as Patterns can be used twice sometimes by different operators.
            // We were always assuming an exact match of found in the Resource dictionary even
            // though the method was never used to lookup an existing object by key.
            if (m_oResCountDict.ContainsKey(szKey))
            {
                m_oResCountDict[szKey].IncrementCounter();
            }

            // Also increment the Total resource counter.
            m_iTotalCounter++;
        }

        /// <summary>
        /// Gets the indirect resource object id.
        /// </summary>
        /// <returns>An ObjectRef pointer.</returns>
        internal PDFTypes.PDFXRefPtr GetObjectRef()
        {
            // This returns back the m_oResObj
            return m_oResObj.PDFXRefPtrRoot;
        }

        /// <summary>
        /// ToString..
        /// </summary>
        /// <returns>String representation of Object ref and usage counter.</returns>
        public override string ToString()
        {
            string szStr1;

            szStr1 = m_oResObj.PDFXRefPtrRoot.ToString() + " count: " + m_iTotalCounter.ToString();

            return szStr1;
        }

        /// <summary>
        /// Override of Equals method to compare Resource Items.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            ResourceItem oResItemToCompare = obj as ResourceItem;

            // Two items are equal when their root cross-reference pointers match. Items with no
            // resource object are never equal to anything, not even to themselves.
            return (oResItemToCompare != null && oResItemToCompare.m_oResObj != null && m_oResObj != null && oResItemToCompare.m_oResObj.PDFXRefPtrRoot.Equals(m_oResObj.PDFXRefPtrRoot));
        }

        /// <summary>
        /// Override of GetHashCode method.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Must agree with Equals: the hash comes from the same root pointer when there is one.
            if (m_oResObj != null)
            {
                return m_oResObj.PDFXRefPtrRoot.GetHashCode();
            }

            return base.GetHashCode();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the size of the Resource Item
        /// </summary>
        /// 
        internal virtual int Size
        {
            get 
            {
                if (m_iSize == -1)
                {
                    // Computed once and cached; a change to the resource after the first read is
                    // not reflected.
                    m_iSize = PDFTypes.PDFObject.GetSize(m_oDocument, m_oResObj);
                }
                return m_iSize;
            }
        }

        internal virtual int GetSizeUnused(XRefTree pXRefTree, HashSet<PDFTypes.PDFXRefPtr> pVisitedSet)
        {
            foreach (ResourceItemCounter resCounter in m_oResCountDict.Values)
            {
                // The referring objects are treated as already visited for this count, so
                // GetObjSize does not follow them and this resource's size counts as unused if it
                // is reachable only from them.
                pVisitedSet.Add(resCounter.GetResourceCounterKey().RootNum);
            }
            int size = GetObjSize(m_oResObj, pXRefTree, pVisitedSet);
            foreach (ResourceItemCounter resCounter in m_oResCountDict.Values)
            {
                // The entries added above are taken out again so the caller's visited set comes
                // back without them. A referrer that was already in the set beforehand is also
                // removed.
                pVisitedSet.Remove(resCounter.GetResourceCounterKey().RootNum);
            }
            return size;
        }

        internal virtual void RemoveICCProfile(ReduceFileSizeData pReduceFileSizeData)
        {
        }

        /// <summary>
        /// Returns how many bytes would be freed with this object, following references
        /// recursively. The visited set stops cycles, and an object still referenced from outside
        /// the visited set adds 0.
        /// </summary>
        internal int GetObjSize(PDFTypes.PDFObject pContainer, XRefTree pXRefTree, 
            HashSet<PDFTypes.PDFXRefPtr> pVisitedSet)
        {        
            if (pContainer == null)
            {
                return 0;
            }

            if (pContainer is PDFTypes.PDFDictionary || pContainer is PDFTypes.PDFArray)
            {
                // Each dictionary or array is counted at most once per visited set, which also
                // stops reference cycles.
                if (pVisitedSet.Contains(pContainer.PDFXRefPtrRoot))
                {
                    return 0;
                }
                pVisitedSet.Add(pContainer.PDFXRefPtrRoot);
            }

            XRefNode xRefNode = pXRefTree.GetXRefNode(pContainer.PDFXRefPtrRoot);
            // An object with no node in the tree, or with any referrer not yet visited, is still
            // in use elsewhere, so none of its bytes count as freed.
            if (xRefNode == null || xRefNode.XRefs.Any(x => 
                !pVisitedSet.Contains(((PDFTypes.PDFObject)x).PDFXRefPtrRoot)))
            {
                return 0;
            }

            int size = 0;

            if (pContainer is PDFTypes.PDFStream)
            {
                PDFTypes.PDFStream sContainer = pContainer as PDFTypes.PDFStream;
                foreach (PDFTypes.PDFXRefPtr refPointer in PDFTypes.PDFObject.GetReferences(pContainer))
                {
                    size += GetObjSize(m_oDocument.GetObject(refPointer), pXRefTree, pVisitedSet);
                }
                // The 18 bytes are a fixed allowance for stream framing on top of the data length
                // and dictionary text; the result is an estimate, not an exact count.
                size += (int)sContainer.StreamLength + sContainer.ToPDFStringDictOnly().Length + 18; //hacky
            }
            else if (pContainer is PDFTypes.PDFDictionary)
            {
                PDFTypes.PDFDictionary dContainer = pContainer as PDFTypes.PDFDictionary;
                foreach (PDFTypes.PDFXRefPtr refPointer in PDFTypes.PDFObject.GetReferences(pContainer))
                {
                    size += GetObjSize(m_oDocument.GetObject(refPointer), pXRefTree, pVisitedSet);
                }
                size += dContainer.ToPDFString().Length;
            }
            else if (pContainer is PDFTypes.PDFArray)
            {
                PDFTypes.PDFArray aContainer = pContainer as PDFTypes.PDFArray;
                foreach (PDFTypes.PDFXRefPtr refPointer in PDFTypes.PDFObject.GetReferences(pContainer))
                {
                    size += GetObjSize(m_oDocument.GetObject(refPointer), pXRefTree, pVisitedSet);
                }
                size += aContainer.ToPDFString().Length;
            }
            else if (pContainer != null)
            {
                size += pContainer.ToPDFString().Length;
            }
            return size;
        }
        #endregion

        #region Counter Functions

        internal int GetTotTimesUsed()
        {
            int iCount = 0;
            foreach (ResourceItemCounter resCounter in m_oResCountDict.Values)
            {
                iCount += resCounter.GetTimesUsed();
            }
            return iCount;
        }

        internal void MarkForRemoval(ReduceFileSizeData pReduceFileSizeData)
        {
            // Only counters whose CanRemove allows it are marked; each mark pairs the counter's
            // new pointer with this resource object.
            foreach (string szKey in m_oResCountDict.Keys)
            {
                ResourceItemCounter resCounter = m_oResCountDict[szKey];
                PDFTypes.PDFXRefPtr resCounterXRefPtr = resCounter.GetResourceCounterKey().GenerateNewXRefPtr(
                    resCounter.GetKeyTypeString(), resCounter.GetResourceCounterValue());
                if (resCounter.CanRemove())
                {
                    pReduceFileSizeData.MarkForDeletion(resCounterXRefPtr, m_oResObj);
                }
            }
        }
        #endregion
    }

    #endregion
}
