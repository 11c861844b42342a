namespace DradeZa.Util
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.Core.Graphics;
    using DradeZa.Annotations;
    using DradeZa.PageObjects;

    /// <summary>The copy item.</summary>
    public class CopyItem : ICopyItem
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="CopyItem"/> class.</summary>
        /// <param name="tempPage">The temp page.</param>
        public CopyItem(Page tempPage)
        {
            // The document and the documents collection are taken from the page here.
            // Reassigning TempPage later updates them.
            _tempPage = tempPage;
            _tempDocument = _tempPage.Document;
            _documents = _tempDocument.Documents;
            _CIIList = new List<CopyItemItem>();
            _globalResourceData = new Dictionary<string, string>();
        }

        /// <summary>Initializes a new instance of the <see cref="CopyItem"/> class from a passed in copy item.</summary>
        /// <param name="pItem">The page item.</param>
        protected CopyItem(CopyItem pItem)
        {
            _tempPage = pItem._tempPage;
            _tempDocument = _tempPage.Document;
            _documents = _tempDocument.Documents;
            _CIIList = new List<CopyItemItem>();
            foreach (CopyItemItem ciiItem in pItem._CIIList)
            {
                // Each item is cloned with this new instance as its owner, so the clone never
                // shares CopyItemItem objects with the source.
                _CIIList.Add(ciiItem.Clone(this));
            }
            // The resource dictionary is copied, not shared, so later StoreGlobalResources calls
            // on either instance do not affect the other.
            if (pItem._globalResourceData == null)
                _globalResourceData = new Dictionary<string, string>();
            else
                _globalResourceData = new Dictionary<string, string>(pItem._globalResourceData);
        }
        #endregion

        #region Members

        /// <summary>Gets the KEY_NAME.</summary>
        internal const string KEY_NAME = "Name";

        /// <summary>Gets the KEY_TYPE.</summary>
        internal const string KEY_TYPE = "Type";

        /// <summary>Gets the KEY_RAW.</summary>
        internal const string KEY_RAW = "Raw";

        /// <summary>Gets the KEY_CHILD.</summary>
        internal const string KEY_CHILD = "Child";

        /// <summary>Gets the KEY_RESOURCES.</summary>
        internal const string KEY_RESOURCES = "Resources";

        /// <summary>Gets the KEY_ID.</summary>
        internal const string KEY_ID = "ID";

        /// <summary>Gets the KEY_DATA.</summary>
        internal const string KEY_DATA = "Data";

        /// <summary>Gets the KEY_INDEX.</summary>
        internal const string KEY_INDEX = "Index";

        /// <summary>Gets the KEY_SOURCE_X.</summary>
        internal const string KEY_SOURCE_X = "SourceX";

        /// <summary>Gets the KEY_SOURCE_Y.</summary>
        internal const string KEY_SOURCE_Y = "SourceY";

        /// <summary>The list of copy item items.</summary>
        private List<CopyItemItem> _CIIList;

        /// <summary>The global resource data dictionary <name, data>.</summary>
        private Dictionary<string, string> _globalResourceData;

        /// <summary>The temp page.</summary>
        private Page _tempPage;

        /// <summary>The temp document.</summary>
        private Document _tempDocument;

        /// <summary>The documents.</summary>
        private Documents _documents;

        #endregion

        #region Members

        /// <summary>Gets or sets the temporary page.</summary>
        /// <value>The temporary page.</value>
        public Page TempPage
        {
            get
            {
                return _tempPage;
            }
            set
            {
                // The cached document and documents follow the new page.
                _tempPage = value;
                _tempDocument = value?.Document;
                _documents = _tempDocument?.Documents;
            }
        }

        /// <summary>Gets the global pdf resource.</summary>
        /// <value>The global pdf resource.</value>
        public GlobalPDFRes GlobalPDFRes
        {
            get
            {
                // With no documents collection there is no global resource store, and null is
                // returned.
                if (_documents != null)
                    return _documents.GlobalPDFRes;

                return null;
            }
        }

        /// <summary>Clones this instance.</summary>
        /// <returns></returns>
        public CopyItem Clone()
        {
            return new CopyItem(this);
        }

        /// <summary>Stores the global resources from us to the item.</summary>
        public void StoreGlobalResources()
        {
            foreach (string globalName in this.GlobalResList)
            {
                // make sure we have the latest data
                string data = null;

                // When Get fails, any data already stored under that name is kept. Calling this
                // again refreshes every name that is still in use.
                if (this.GlobalPDFRes.Get(globalName, out data))
                    _globalResourceData[globalName] = data;
            }
        }

        /// <summary>Gets the primary annotation.</summary>
        /// <value>The primary annotation.</value>
        public Annotation PrimaryAnnotation
        {
            get
            {
                // find the one that has parents, that's the primary annotation
                foreach (CopyItemItem ciiItem in _CIIList)
                {
                    // The first grouped parent wins. Without one, the first item in list order is
                    // used, so the result depends on whether SortAnnotations has run.
                    if (ciiItem.Annotation != null && ciiItem.Annotation.IsGroupedParent)
                        return ciiItem.Annotation;
                }

                // default to the first one
                if (_CIIList.Count > 0)
                    return _CIIList[0].Annotation;

                return null;
            }
        }

        /// <summary>Gets the Annotations.</summary>
        /// <value>The annotations.</value>
        public List<Annotation> Annotations
        {
            get
            {
                List<Annotation> pItemAnnots = new List<Annotation>();

                foreach (CopyItemItem ciiItem in _CIIList)
                {
                    // Only markup annotations can be moved to the front. If several markups are
                    // grouped parents, the last one found ends up at index 0.
                    AnnotationMarkup am = ciiItem.Annotation as AnnotationMarkup;

                    // Make sure parent always comes first
                    if (am != null && am.IsGroupedParent)
                        pItemAnnots.Insert(0, am);
                    else
                        pItemAnnots.Add(ciiItem.Annotation);
                }

                return pItemAnnots;
            }
        }

        /// <summary>Deletes all the annotation in the copy item.</summary>
        public void Delete()
        {
            foreach (CopyItemItem ciiItem in _CIIList)
            {
                // Each item deletes its own annotation. The list itself is left as it was.
                ciiItem.Delete();
            }
        }

        /// <summary>Gets the list of globals in use. Each CopyItemItem could have direct lists and actual list. All globals all direct any way and we need not to keep track off all the actual locals, so simply go through all the direct locals</summary>
        /// <value>The global resource list.</value>
        public List<string> GlobalResList
        {
            get
            {
                List<string> globalResList = new List<string>();
                foreach (CopyItemItem ciiItem in _CIIList)
                {
                    // Names are not deduplicated. A global shared by two items is listed twice,
                    // and StoreGlobalResources just overwrites the same key.
                    globalResList.AddRange(ciiItem.GlobalResList);
                }
                return globalResList;
            }
        }

        /// <summary>Gets the box.</summary>
        /// <value>The box.</value>
        public BBRectangleF BBox
        {
            get
            {
                if (_CIIList.Count == 0)
                    return BBRectangleF.Empty;

                // The union is seeded with the first box so BBRectangleF.Empty never enters it.
                // The loop unions the first box with itself again, which leaves the result
                // unchanged.
                BBRectangleF bounds = _CIIList[0].BBox;

                foreach (CopyItemItem ciiItem in _CIIList)
                {
                    bounds = BBRectangleF.Union(bounds, ciiItem.BBox);
                }

                return bounds;
            }
        }

        /// <summary>Adds the item.</summary>
        /// <param name="pAnnotation">The annotation.</param>
        /// <param name="pBoundingBox">The bounding box.</param>
        public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            if (pAnnotation != null)
            {
                // Null annotations are ignored, so every stored item has a non-null annotation at
                // the time it is added.
                _CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        /// <summary>Adds the item.</summary>
        /// <param name="pAnnotation">The annotation.</param>
        /// <param name="pBoundingBox">The bounding box.</param>
        public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
        {
            if (pAnnotation != null)
            {
                _CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
            }
        }

        /// <summary>Adds the item.</summary>
        /// <param name="pAnnotation">The annotation.</param>
        /// <param name="pBoundingBox">The bounding box.</param>
        public void AddItem(AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
        {
            if (pAnnotation != null)
            {
                _CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        /// <summary>Sorts the annotations by index, mainly used for groups.</summary>
        public void SortAnnotations()
        {
            if (_CIIList.Count > 1)
            {
                // With zero or one item there is nothing to reorder, so the comparison is never
                // called.
                _CIIList.Sort(CIIListComparison);
            }
        }

        /// <summary>The CIIListComparison.</summary>
        /// <param name="p1">The first param.</param>
        /// <param name="p2">The second param.</param>
        /// <returns>The comparison.</returns>
        protected int CIIListComparison(CopyItemItem p1, CopyItemItem p2)
        {
            if (p1 != null && p2 != null)
            {
                // The order is ascending Index. List.Sort is not stable, so items with the same
                // Index may come out in any order.
                return p1.Index.CompareTo(p2.Index);
            }

            return -1;
        }

        /// <summary>Gets the list of copy item items.</summary>
        /// <returns>The list of copy item items.</returns>
        public List<CopyItemItem> CopyItemItems
        {
            get
            {
                return _CIIList;
            }
        }

        /// <summary>Pastes the item.</summary>
        /// <param name="pPage">The page.</param>
        /// <param name="pPoint">The offset.</param>
        /// <param name="pNewAnnots">List of new annotations.</param>
        public bool PasteItem(Page pPage, BBPointF pPoint, out List<Annotation> pNewAnnots)
        {
            // pNewAnnots is always assigned, even on the false return, so callers get an empty
            // list rather than null.
            pNewAnnots = new List<Annotation>();

            // Pasting to a null page or pasting an empty set reports failure and places nothing.
            if (pPage == null || _CIIList.Count == 0)
                return false;

            // Restore global resources
            if (_CIIList[0].Annotation == null)
            {
                // Stored globals are pushed back only when the first item has no live annotation.
                // Keys are copied into a list first, so the loop never enumerates the dictionary
                // it reads from. When a name already exists, Set decides how the conflict is
                // handled.
                var globalNames = new List<string>(_globalResourceData.Keys);
                foreach (string globalType in globalNames)
                {
                    // placing the global, if it has conflicts, it's going to resolved accordingly
                    this.GlobalPDFRes.Set(globalType, _globalResourceData[globalType]);
                }
            }

            foreach (CopyItemItem ciiItem in _CIIList)
            {
                Annotation pastedAnnotation = ciiItem.Paste(pPage, pPoint);

                // PDFTRN-7566: remove 3d light markups if they overlap existing 3d markups
                bool removedOverlappingAnnotation3D = false;

                // This check runs only for remote documents whose 3D markup views are disabled.
                // Paste has already put the annotation on the page, so an overlap has to be undone
                // by deleting it rather than by skipping it.
                if (pastedAnnotation != null && pPage.Document.RemoteDocument != null && !pPage.Document.RemoteDocument.Enable3DMarkupViews)
                {
                    // The page's annotations are snapshotted with ToList because the body deletes
                    // from that same collection.
                    foreach (Annotation page3DAnnotation in pPage.Annotations.AnnotationsWithRemote.ToList())
                    {
                        if (page3DAnnotation is Annotation3D)
                        {
                            // No need to check for annotation type, if a copied annotationwidget intersects rect, that means it can not be a Light markup since Light markup is NOT a widget annotation
                            if (page3DAnnotation.Rect.IntersectsWith(pastedAnnotation.Rect))
                            {
                                removedOverlappingAnnotation3D = true;
                                // The pasted annotation is deleted without being returned to the
                                // caller. The break stops the scan at the first overlapping 3D
                                // annotation.
                                pPage.Annotations.Delete(pastedAnnotation, false);
                                break;
                            }
                        }
                    }
                }

                // A null paste result and a removed overlap both leave the annotation out of
                // pNewAnnots.
                if (!removedOverlappingAnnotation3D && pastedAnnotation != null)
                    pNewAnnots.Add(pastedAnnotation);
            }

            // Group and reply links are resolved only after every item has been pasted. At that
            // point a parent and its children are all present in pNewAnnots, whatever their order.
            AnnotationMarkup.ResolveTempGroupAndReplyStructure(pNewAnnots);

            return true;
        }

        /// <summary>Compares the data in this copy item to the data in the given copy item.</summary>
        /// <param name="bBCopyItem">The other copy item.</param>
        /// <returns>True if the string representations are the same.</returns>
        public bool CompareData(CopyItem bBCopyItem)
        {
            if (_CIIList.Count != bBCopyItem._CIIList.Count)
                return false;

            bool[] used = new bool[bBCopyItem._CIIList.Count];
            for (int i = 0; i < _CIIList.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < bBCopyItem._CIIList.Count; j++)
                {
                    // Every item here must match its own item there; the matching is
                    // one-to-one, so an item on the other side is matched at most once.
                    if (!used[j] && _CIIList[i].CompareData(bBCopyItem._CIIList[j]))
                    {
                        used[j] = true;
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return false;
            }

            return true;
        }

        /// <summary>Compares the Data Property in this copy item to the data in the given copy item.</summary>
        /// <param name="bBCopyItem">The other copy item.</param>
        /// <returns>True if the string representations for data properties are the same.</returns>
        public bool CompareDataProperties(CopyItem bBCopyItem)
        {
            if (_CIIList.Count != bBCopyItem._CIIList.Count)
                return false;

            for (int i = 0; i < _CIIList.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < bBCopyItem._CIIList.Count; j++)
                {
                    // This uses the same count check as CompareData with an any-match rule,
                    // applied to the data properties instead.
                    if (_CIIList[i].CompareDataProperties(bBCopyItem._CIIList[j]))
                    {
                        found = true;
                    }
                }
                if (!found)
                    return false;
            }

            return true;
        }

        /// <summary>Finds the annotation.</summary>
        /// <param name="pName">Name of the annotation.</param>
        /// <returns>The annotation.</returns>
        internal Annotation FindAnnotation(String pName)
        {
            foreach (CopyItemItem ciiItem in _CIIList)
            {
                // The first item whose annotation has the given NameID is returned. Later
                // duplicates are never reached.
                if (ciiItem.Annotation.NameID == pName)
                    return ciiItem.Annotation;
            }

            return null;
        }
        #endregion
    }
}
