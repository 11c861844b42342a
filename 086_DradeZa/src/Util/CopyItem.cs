/*
 * Two helpers live here. BezierCurve turns a cubic Bezier into a list of points by repeatedly
 * halving the parameter range until neighbouring points are close enough. CopyItem holds a list of
 * CopyItemItem entries, each wrapping an annotation with its bounding box and owned by this
 * CopyItem. It can snapshot the global PDF resources those entries name, and paste every entry
 * onto a page, restoring the snapshot on the way. TempPage and the constructors derive the
 * Document and Documents chain that GlobalPDFRes reads, so a page must be linked before resources
 * are stored or pasted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;

namespace DradeZa.Util
{
    /// <summary>
    /// Cubic Bezier defined by four points: P0 and P3 are the endpoints and P1 and P2 pull the
    /// curve between them.
    /// </summary>
    internal struct BezierCurve
    {
        /// <summary>
        /// A sampled curve point paired with the parameter T in [0, 1] it came from, so Flatten can
        /// split between two neighbours by parameter.
        /// </summary>
        public struct BezierPoint
        {
            public BBPointF P;

            public float T;

            public BezierPoint(BBPointF p, float t)
            {
                P = p;
                T = t;
            }

            /// <summary>
            /// True when the other point lies within pFlatLength of this one. The axis test rejects
            /// early only when a coordinate difference is positive and larger than the limit;
            /// otherwise the Euclidean distance decides. Example: P=(0,0), other=(3,4), limit 5:
            /// neither difference exceeds 5 and the distance is exactly 5, so it returns true.
            /// </summary>
            internal bool FlatDistanceIs(BezierPoint pOther, float pFlatLength)
            {
                BBPointF diff = pOther.P - P;
                if (diff.X > pFlatLength || diff.Y > pFlatLength)
                {
                    return false;
                }

                return BBPointF.Distance(P, pOther.P) <= pFlatLength;
            }
        }

        private BBPointF P0;

        private BBPointF P1;

        private BBPointF P2;

        private BBPointF P3;

        public BezierCurve(BBPointF p0, BBPointF p1, BBPointF p2, BBPointF p3)
        {
            P0 = p0;
            P1 = p1;
            P2 = p2;
            P3 = p3;
        }

        /// <summary>
        /// points must hold at least three entries, used as P1 to P3; any further entries are
        /// ignored and fewer throw IndexOutOfRangeException.
        /// </summary>
        public BezierCurve(BBPointF p0, BBPointF[] points)
        {
            P0 = p0;
            P1 = points[0];
            P2 = points[1];
            P3 = points[2];
        }

        /// <summary>
        /// points must hold at least four entries, taken in order as P0 to P3.
        /// </summary>
        public BezierCurve(BBPointF[] points)
        {
            P0 = points[0];
            P1 = points[1];
            P2 = points[2];
            P3 = points[3];
        }

        /// <summary>
        /// Starts from the two endpoints and walks neighbouring pairs, inserting midpoints until
        /// every pair passes FlatDistanceIs; the result is ordered by T from P0 to P3. Example: a
        /// line from (0,0) to (10,0) with controls at its thirds and limit 4 gets points at T 0,
        /// 0.25, 0.5, 0.75 and 1, spaced 2.5 apart.
        /// </summary>
        public List<BezierPoint> Flatten(float pFlatLength)
        {
            List<BezierPoint> l = new List<BezierPoint>();
            l.Add(new BezierPoint(P0, 0));
            l.Add(new BezierPoint(P3, 1));

            int j = 0;
            while (j < l.Count - 1)
            {
                BezierPoint p1 = l[j];
                BezierPoint p2 = l[j + 1];
                if (p1.FlatDistanceIs(p2, pFlatLength))
                {
                    j += 1;
                }
                else
                {
                    // j is not advanced, so the next pass compares p1 with the new midpoint and
                    // keeps halving until that gap is short enough.
                    l.Insert(j + 1, SubDivid(p1, p2));
                }
            }

            return l;
        }

        private BezierPoint SubDivid(BezierPoint p1, BezierPoint p2)
        {
            // Midpoint in parameter space, not along the arc: T values 0.25 and 0.5 give 0.375.
            float t = p1.T + (p2.T - p1.T) / 2f;
            return new BezierPoint(GetPoint(t), t);
        }

        /// <summary>
        /// Evaluates u³·P0 + 3tu²·P1 + 3t²u·P2 + t³·P3 per coordinate with u = 1 - t; t=0 yields
        /// P0, t=1 yields P3, and t=0.5 weights the four points 1/8, 3/8, 3/8, 1/8.
        /// </summary>
        private BBPointF GetPoint(float t)
        {
            //The Bernstein basis
            float u = 1f - t;
            float tt = t * t;
            float uu = u * u;
            float uuu = uu * u;
            float ttt = tt * t;

            float x = uuu * P0.X + 3f * t * uu * P1.X + 3f * tt * u * P2.X + ttt * P3.X;
            float y = uuu * P0.Y + 3f * t * uu * P1.Y + 3f * tt * u * P2.Y + ttt * P3.Y;
            return new BBPointF(x, y);
        }
    }


    public class CopyItem : ICopyItem
    {

        #region Member

        internal const string KEY_NAME      = "Name";
        internal const string KEY_TYPE      = "Type";
        internal const string KEY_RAW       = "Raw";
        internal const string KEY_CHILD     = "Child";
        internal const string KEY_RESOURCES = "Resources";
        internal const string KEY_ID        = "ID";
        internal const string KEY_DATA      = "Data";
        internal const string KEY_INDEX     = "Index";
        internal const string KEY_SOURCE_X  = "SourceX";
        internal const string KEY_SOURCE_Y  = "SourceY";

        /// <summary>
        /// Entries in insertion order until SortAnnotations runs; each was created with this
        /// CopyItem as its owner.
        /// </summary>
        private List<CopyItemItem>        _CIIList;
        /// <summary>
        /// Resource key to value snapshot, filled by StoreGlobalResources, copied by Clone and
        /// written back to GlobalPDFRes by PasteItem.
        /// </summary>
        private Dictionary<string, string> _globalResourceData;
        private Page                       _tempPage;
        private Document                   _tempDocument;
        private Documents                  _documents;

        #endregion Member

        #region Property

        /// <summary>
        /// Setting the page re-derives the document and Documents from it, so GlobalPDFRes follows
        /// the new page; a null page clears both through the null-conditional operators.
        /// </summary>
        public Page TempPage
        {
            get
            {
                return _tempPage;
            }
            set
            {
                _tempPage = value;
                _tempDocument = (Document)value?.Document;
                _documents = (Documents)_tempDocument?.Documents;
            }
        }

        /// <summary>
        /// Null when no Documents is linked, which callers of Get and Set here do not check.
        /// </summary>
        public DradeZa.Util.GlobalPDFRes GlobalPDFRes
        {
            get
            {
                if (_documents != null)
                {
                    return (DradeZa.Util.GlobalPDFRes)this._documents.GlobalPDFRes;
                }

                return null;
            }
        }
        #endregion Property



        #region Constructor

        /// <summary>
        /// Unlike the TempPage setter this dereferences without null checks, so the page and its
        /// Document must be set.
        /// </summary>
        public CopyItem(Page tempPage)
        {
            _tempPage = tempPage;
            _tempDocument = (Document)_tempPage.Document;
            _documents = (Documents)(_tempDocument.Documents);
            _CIIList = new List<CopyItemItem>();
            _globalResourceData = new Dictionary<string, string>();
        }

        /// <summary>
        /// Shares the page but clones each entry with the new owner and copies the resource
        /// dictionary, so changes to the clone's list or snapshot leave the source untouched.
        /// </summary>
        protected CopyItem(CopyItem pItem)
        {
            _tempPage = pItem._tempPage;
            _tempDocument = (Document)_tempPage.Document;
            _documents = (Documents)(_tempDocument.Documents);

            _CIIList = new List<CopyItemItem>();
            foreach (CopyItemItem ii in pItem._CIIList)
            {
                _CIIList.Add(ii.Clone(this));
            }

            if (pItem._globalResourceData == null)
            {
                _globalResourceData = new Dictionary<string, string>();
            }
            else
            {
                _globalResourceData = new Dictionary<string, string>(pItem._globalResourceData);
            }

        }

        #endregion Constructor

        #region Public Method

        public CopyItem Clone()
        {
            return new CopyItem(this);
        }

        /// <summary>
        /// Copies the current value of every key named by any entry into the snapshot; keys
        /// GlobalPDFRes lacks are skipped and repeated keys just overwrite the same slot.
        /// </summary>
        public void StoreGlobalResources()
        {
            foreach (string key in GlobalResList)
            {
                string val = null;
                if (this.GlobalPDFRes.Get(key, out val))
                {
                    _globalResourceData[key] = val;
                }
            }
        }
        /// <summary>
        /// Returns the first grouped parent in list order, else the first entry's annotation, which
        /// may itself be null; null when there are no entries.
        /// </summary>
        public Annotation PrimaryAnnotation
        {
            get
            {
                foreach (CopyItemItem pItem in _CIIList)
                {
                    if (pItem.Annotation != null && pItem.Annotation.IsGroupedParent)
                    {
                        return pItem.Annotation;
                    }
                }

                if (_CIIList.Count > 0)
                {
                    return _CIIList[0].Annotation;
                }

                return null;
            }
        }

        /// <summary>
        /// Grouped markup parents are inserted at the front, so later parents end up ahead of
        /// earlier ones: [A parent, B, C parent] becomes [C, A, B].
        /// </summary>
        public List<Annotation> Annotations
        {
            get
            {
                var annots = new List<Annotation>();
                foreach (CopyItemItem item in _CIIList)
                {
                    AnnotationMarkup parent = item.Annotation as AnnotationMarkup;
                    if (parent != null && parent.IsGroupedParent)
                        annots.Insert(0, parent);
                    else
                        annots.Add(item.Annotation);
                }
                return annots;
            }
        }

        public void Delete()
        {
            foreach (CopyItemItem ii in _CIIList)
            {
                ii.Delete();
            }
        }

        /// <summary>
        /// Concatenates every entry's keys in list order without removing duplicates.
        /// </summary>
        public List<string> GlobalResList
        {
            get
            {
                List<string> ResList = new List<string>();
                foreach (CopyItemItem pItem in _CIIList)
                {
                    ResList.AddRange(pItem.GlobalResList);
                }
                return ResList;
            }
        }

        /// <summary>
        /// Union of every entry's box; the first box is seeded and then united again, which leaves
        /// the result unchanged. No entries gives BBRectangleF.Empty.
        /// </summary>
        public BBRectangleF BBox
        {
            get
            {
                if (_CIIList.Count == 0)
                {
                    return BBRectangleF.Empty;
                }

                BBRectangleF bbox = _CIIList[0].BBox;
                foreach (CopyItemItem ii in _CIIList)
                {
                    bbox = BBRectangleF.Union(bbox, ii.BBox);
                }

                return bbox;
            }
        }

        /// <summary>
        /// Null annotations are ignored by every AddItem overload.
        /// </summary>
        public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            if (pAnnotation != null)
            {
                _CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        public void AddItem(Annotation pAnnotation, BBRectangleF pBoundingBox, GetDataFlgs pGetDataFlgs)
        {
            if (pAnnotation != null)
            {
                _CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
            }
        }

        public void AddItem(AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
        {
            if (pAnnotation != null)
            {
                _CIIList.Add(new CopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        /// <summary>
        /// Orders entries by ascending Index; List.Sort is unstable, so entries with equal Index
        /// may swap places.
        /// </summary>
        public void SortAnnotations()
        {
            if (_CIIList.Count > 1)
            {
                _CIIList.Sort(CIIListComparison);
            }
        }

        protected int CIIListComparison(CopyItemItem p1, CopyItemItem p2)
        {
            if (p1 != null && p2 != null)
            {
                return p1.Index.CompareTo(p2.Index);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the internal list itself, so caller changes alter this CopyItem.
        /// </summary>
        public List<CopyItemItem> CopyItemItems
        {
            get { return _CIIList; }
        }

        /// <summary>
        /// Returns false only for a null page or no entries; otherwise true even when nothing ends
        /// up in pNewAnnots. The resource snapshot is written back only when the first entry has no
        /// annotation.
        /// </summary>
        public bool PasteItem(Page pPage, BBPointF pPoint, out List<Annotation> pNewAnnots)
        {
            pNewAnnots = new List<Annotation>();

            if (pPage == null || _CIIList.Count == 0)
            {
                return false;
            }

            if (_CIIList[0].Annotation == null)
            {
                // The keys are copied to a list before the loop so the dictionary is not
                // enumerated while being read by key.
                foreach (string resKey in new List<string>(this._globalResourceData.Keys))
                {
                    this.GlobalPDFRes.Set(resKey, _globalResourceData[resKey]);
                }
            }

            foreach (CopyItemItem pItem in _CIIList)
            {
                Annotation annot = pItem.Paste(pPage, pPoint);

                bool discardAnnot = false;

                //Cannot paste an annotation on top of a 3D annotation
                if (annot != null && pPage.Document.RemoteDocument != null && !pPage.Document.RemoteDocument.Enable3DMarkupViews)
                {
                    // ToList snapshots the page's annotations, so deleting the new annotation
                    // inside the loop does not change the collection being enumerated.
                    foreach (Annotation other in pPage.Annotations.AnnotationsWithRemote.ToList())
                    {
                        if (other is Annotation3D)
                        {
                            if (other.Rect.IntersectsWith(annot.Rect))
                            {
                                discardAnnot = true;
                                pPage.Annotations.Delete(annot, false);
                                break;
                            }
                        }
                    }
                }

                if (!discardAnnot && annot != null)
                    pNewAnnots.Add(annot);
            }

            // Runs once after every entry is pasted, so group and reply links are resolved against
            // the full set of new annotations.
            AnnotationMarkup.ResolveTempGroupAndReplyStructure(pNewAnnots);

            return true;
        }

        public bool CompareData(CopyItem bBCopyItem)
        {

            // With equal counts and each other item used at most once, a true result means every
            // item on both sides was paired.
            if (_CIIList.Count != bBCopyItem._CIIList.Count)
            {
                return false;
            }

            // Order-insensitive match: each local item needs its own equal item in the other set.
            // Items are paired one to one, so [A, A] does not match [A, B].
            bool[] used = new bool[bBCopyItem._CIIList.Count];
            for (int i = 0; i < _CIIList.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < bBCopyItem._CIIList.Count; j++)
                {
                    if (!used[j] && _CIIList[i].CompareData(bBCopyItem._CIIList[j]))
                    {
                        used[j] = true;
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Like CompareData but without the used flags, so one item in the other set may satisfy
        /// several local items: [A, A] matches [A, B] when A matches A.
        /// </summary>
        public bool CompareDataProperties(CopyItem bBCopyItem)
        {

            if (_CIIList.Count != bBCopyItem._CIIList.Count)
            {
                return false;
            }

            for (int i = 0; i < _CIIList.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < bBCopyItem._CIIList.Count; j++)
                {
                    // The inner loop keeps going after a match; only whether any match occurred is
                    // kept.
                    if (_CIIList[i].CompareDataProperties(bBCopyItem._CIIList[j]))
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Public Method

        #region Private Method
        /// <summary>
        /// Returns the annotation of the first entry whose NameID equals pName by ordinal string
        /// comparison, or null when none does.
        /// </summary>
        internal Annotation FindAnnotation(string pName)
        {
            foreach (CopyItemItem item in _CIIList)
            {
                if (item.Annotation.NameID == pName)
                {
                    return item.Annotation;
                }
            }

            return null;
        }
        #endregion Private Method
    }
}
