/*
 * Ties a markup annotation to a 3D annotation and one of its views, and moves that link between
 * two dictionary forms. A markup gets bound either by the constructor that takes an Annotation3D,
 * which snapshots the current view, or by Parse, which resolves stored 3DA and 3DV entries. Build
 * writes the link as object pointers, while GetData writes it as bare object numbers plus an
 * optional remote id and view internal name. The static SetDataTransform turns such a number
 * dictionary back into pointers by searching the page's 3D annotations, and the InView methods
 * report whether the bound view is the one being shown.
 */
using System;
using System.Linq;

using Mirilix.Core.NORTEVEX;

using DradeZa.PDFTypes;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.PDFTypes.Extended;


namespace DradeZa.Annotations
{
    public class Markup3DExternalData
    {
        // Keys
        private const string KEY_TYPE = "Type";
        private const string KEY_SUBTYPE = "Subtype";
        private const string KEY_3DA = "3DA";
        private const string KEY_3DV = "3DV";
        private const string KEY_3DV_RID = "3DVRID";
        private const string KEY_MD5 = "MD5";
        private const string KEY_VIEW_IID = "VIID";

        // Values
        private const string VALUE_MARKUP3D = "Markup3D";

        // Memebers
        private AnnotationMarkup m_oMakrup3D;
        /// <summary>
        /// The 3D annotation the markup is attached to; while it is null, Build and View3D return
        /// null and the InView checks return false.
        /// </summary>
        private Annotation3D m_oAnnotation3D;
        /// <summary>
        /// Pointer to the view the markup belongs to, compared against the annotation's views
        /// either with Equals or by its Index.
        /// </summary>
        private PDFXRefPtr m_oView3DPtr;
        /// <summary>
        /// Hex text of an MD5 value; it is only set by Parse and only written back by Build.
        /// </summary>
        private string m_sMD5;


        // Constructor
        internal Markup3DExternalData(Annotation3D pAnnotation3D, AnnotationMarkup pAnnotationMarkup)
        {
            m_oAnnotation3D = pAnnotation3D;
            m_oMakrup3D = pAnnotationMarkup;

            // Without both objects no view is captured here; Build takes the snapshot itself if
            // the pointer is still null at that point.
            if (m_oMakrup3D != null && m_oAnnotation3D != null)
            {
                //force a current view
                m_oAnnotation3D.SnapShotOfView(true);
                // The snapshot runs before CurrentView is read, so the stored pointer is that of
                // the view current after the snapshot.
                m_oView3DPtr = m_oAnnotation3D.Scene.RenderState.CurrentView.PDFXRefPtr.Clone()
                    as PDFXRefPtr;
            }
        }

        // Build
        internal PDFDictionary Build()
        {
            // Returns null unless both the 3D annotation and the markup are known, for example
            // when Parse found no matching annotation on the page.
            if (m_oAnnotation3D != null && m_oMakrup3D != null)
            {
                PDFDictionary pdfDict = new PDFDictionary();
                pdfDict[KEY_SUBTYPE] = new PDFName(VALUE_MARKUP3D);
                pdfDict[KEY_3DA] = m_oAnnotation3D.PDFXRefPtr.Clone();

                //force a current view
                if (m_oView3DPtr == null)
                {
                    // The pointer can still be null after Parse when 3DV was not a direct pointer,
                    // so a snapshot here makes sure 3DV is always written.
                    m_oAnnotation3D.SnapShotOfView(true);
                    m_oView3DPtr = m_oAnnotation3D.Scene.RenderState.CurrentView.PDFXRefPtr.Clone()
                        as PDFXRefPtr;
                }
                pdfDict[KEY_3DV] = m_oView3DPtr;

                if (!string.IsNullOrEmpty(m_sMD5))
                    pdfDict[KEY_MD5] = new PDFString(m_sMD5, PDFStringEncodeEnum.HEX);

                return pdfDict;
            }

            return null;
        }

        //from parser
        internal Markup3DExternalData(AnnotationMarkup pAnnotationMarkup, 
            PDFDictionary pDict)
        {
            Parse(pAnnotationMarkup, pDict);
        }

        // Get Markup3D External Data for complete 3D Markup Support
        // This is a temporary measures
        internal PDFDictionary GetData()
        {
            PDFDictionary Dict = new PDFDictionary();
            // 3DA is written as the bare object number of the annotation dictionary, the numeric
            // form SetDataTransform requires when reading it back.
            Dict.Add(KEY_3DA, m_oAnnotation3D.Dict.PDFXRefPtr.Index);

            // The view is found by pointer equality among the annotation's views, default
            // included, and feeds both the remote id and the internal name below.
            View3D view = m_oAnnotation3D.ViewsWithDefault.Find(p => p.PDFXRefPtr != null && p.PDFXRefPtr.Equals(m_oView3DPtr));

            // If we are connected to a modern Studio server, write out the view's remote id
            if (m_oAnnotation3D.Document.IsRemote
                && m_oAnnotation3D.Document.RemoteDocument.SupportsStudio3DFunctionality()
                && view != null)
            {
                if (view.RemoteID.HasValue)
                    Dict.Add(KEY_3DV_RID, view.RemoteID.Value);
            }

            // Write out the view index which will be our only data if no remote id is available, but otherwise will be ignored 
            // by Studio when we can match RIDs
            if (m_oView3DPtr != null)
                Dict.Add(KEY_3DV, m_oView3DPtr.Index);

            // VIID carries the view's internal name as encoded text; SetDataTransform tries it
            // before the remote id and the index.
            if(view != null && !string.IsNullOrEmpty(view.InternalName))
            {
                PDFTextString view_iid = new PDFTextString(view.InternalName);
                Dict.Add(KEY_VIEW_IID, view_iid.Encode());
            }

            Dict.Add(KEY_SUBTYPE, new PDFName(VALUE_MARKUP3D));

            return Dict;
        }

        internal static PDFDictionary SetDataTransform(AnnotationMarkup pAnnotation, PDFDictionary pDict)
        {
            int annRID = 0;
            int viewRID = 0;
            int viewIndex = 0;
            // 3DA and 3DV must both be numbers, as GetData writes them; a pointer or a missing
            // entry makes the whole transform return null.
            if(pDict[KEY_3DA] is PDFNumber)
            {
                annRID = (pDict[KEY_3DA] as PDFNumber).ValueInt;
            }
            else
            {
                return null;
            }

            if(pDict[KEY_3DV] is PDFNumber)
            {
                viewIndex = (pDict[KEY_3DV] as PDFNumber).ValueInt;
            }
            else
            {
                return null;
            }

            if(pDict.ContainsKey(KEY_3DV_RID))
            {   // For backwards compatibility, this key wont be present on old documents
                viewRID = (pDict[KEY_3DV_RID] as PDFNumber).ValueInt;
            }

            string viewInternalName = null;
            if(pDict.ContainsKey(KEY_VIEW_IID))
            {
                string rawName = (pDict[KEY_VIEW_IID] as PDFString).Value;
                if(rawName != null)
                {
                    var pdfText = new PDFTextString(rawName);
                    viewInternalName =  pdfText.Value;
                }
            }

            Page page = pAnnotation.Page;
            if (pAnnotation.Document is PhantomDocument)
            {
                var remoteDoc = pAnnotation.Document.RemoteDocument;
                if (remoteDoc != null)
                {
                    page = remoteDoc.Document.DocCatalog.Pages[page.Index];
                }
            }

            Annotation3D ann = null;
            View3D view = null;
            // Each 3D annotation on the page is tried in turn: by internal name, then by remote id
            // when Studio is supported and the id is above zero, then by view object number. The
            // first match ends the loop, so ann is the annotation that owns the view. Example:
            // {3DA 12, 3DV 40} without VIID or 3DVRID binds to the first annotation having a view
            // whose pointer index is 40.
            foreach(var current3DAnn in page.Annotations.OfType<Annotation3D>().ToList())
            {
                ann = current3DAnn;
                if (!string.IsNullOrEmpty(viewInternalName))
                {
                    view = current3DAnn.ViewsWithDefault.Find(p => p.InternalName != null && p.InternalName == viewInternalName);
                }

                if (view == null 
                    && current3DAnn.Document.IsRemote
                    && current3DAnn.Document.RemoteDocument.SupportsStudio3DFunctionality()
                    && viewRID > 0)
                {
                    view = current3DAnn.ViewsWithDefault.Find(p => p.RemoteID == viewRID);
                }

                if (view == null)
                {
                    view = current3DAnn.ViewsWithDefault.Find(p => p.PDFXRefPtr != null && p.PDFXRefPtr.Index == viewIndex);
                }

                if (view != null)
                    break;
            }

            // No view of any 3D annotation on the page matched, so no dictionary is built.
            if (view == null)
            {
                return null;
            }

            // The result holds pointers again: Type ExData, the found annotation's and view's
            // pointers, and the incoming Subtype unchanged.
            PDFDictionary pdfDict = new PDFDictionary();
            pdfDict.Add(KEY_TYPE, "ExData");
            pdfDict.Add(KEY_3DA, ann.PDFXRefPtr.Clone());

            pdfDict.Add(KEY_3DV, view.PDFXRefPtr.Clone());
            pdfDict.Add(KEY_SUBTYPE, pDict[KEY_SUBTYPE]);
            return pdfDict;
        }

        public bool InView()
        {
            // True only when the scene shows markups and reports the stored view's object number
            // as the view in use.
            return (m_oAnnotation3D != null) && (m_oView3DPtr != null)
                && m_oAnnotation3D.Scene.ShowMarkups
                && m_oAnnotation3D.Scene.InView(m_oView3DPtr.Index);
        }

        internal bool InView(Annotation3D pAnnotation3D)
        {
            // Same as InView, but it also requires the given annotation to be the very object
            // bound here.
            return (m_oAnnotation3D != null) && (m_oAnnotation3D == pAnnotation3D)
                && (m_oView3DPtr != null)
                && pAnnotation3D.Scene.ShowMarkups
                && pAnnotation3D.Scene.InView(m_oView3DPtr.Index);
        }

        internal bool InViewByID(Annotation3D pAnnotation3D, View3D pView)
        {
            // Unlike InView, this ignores scene state and only checks that the given view's
            // pointer equals the stored one.
            return (m_oAnnotation3D != null)
                && (m_oAnnotation3D == pAnnotation3D)
                && (m_oView3DPtr != null)
                && (pView != null)
                && pView.PDFXRefPtr != null
                && pView.PDFXRefPtr.Equals(m_oView3DPtr);
        }

        // Properties
        public View3D View3D
        {
            get
            {
                if (m_oAnnotation3D != null)
                    return m_oAnnotation3D.GetView3D(m_oView3DPtr);

                return null;
            }
        }

        public Annotation3D Annotation3D
        {
            get
            {
                return m_oAnnotation3D;
            }
        }

        internal void Parse(AnnotationMarkup pAnnotationMarkup, PDFDictionary pDict)
        {
            m_oMakrup3D = pAnnotationMarkup;

            if (m_oMakrup3D != null && pDict != null)
            {
                Document doc = m_oMakrup3D.Document;
                // Subtype can be an indirect reference, so it is resolved first; anything but the
                // Markup3D name leaves the markup unbound.
                PDFName eSubtype = doc.GetXRefItem(pDict[KEY_SUBTYPE]) as PDFName;

                if (eSubtype != null && eSubtype.Value == VALUE_MARKUP3D)
                {
                    PDFObject a3DObj = pDict[KEY_3DA];

                    // A pointer is looked up on the markup's page, or for a PhantomDocument on the
                    // page with the same index in its RealDocument.
                    if (a3DObj is PDFXRefPtr)
                    {
                        if (doc is PhantomDocument) {
                            Page Current = (doc as PhantomDocument).RealDocument.DocCatalog.Pages[m_oMakrup3D.Page.Index];
                            m_oAnnotation3D = Current.Annotations.Find(a3DObj as PDFXRefPtr) as Annotation3D;
                            } else {
                            m_oAnnotation3D = m_oMakrup3D.Page.Annotations.Find(a3DObj as PDFXRefPtr) as Annotation3D;
                        }

                        if (m_oAnnotation3D == null)
                        {
                            // When no annotation carries that pointer, the referenced object is
                            // loaded so the string lookup below can try it.
                            a3DObj = doc.GetXRefItem(a3DObj);
                        }
                    }

                    // A string 3DA, whether stored directly or reached through the pointer, is
                    // matched against the page's annotations by its value.
                    if (a3DObj is PDFString)
                    {
                        if (doc is PhantomDocument) {
                            Page Current = (doc as PhantomDocument).RealDocument.DocCatalog.Pages[m_oMakrup3D.Page.Index];
                            m_oAnnotation3D = Current.Annotations.Find((a3DObj as PDFString).Value) as Annotation3D;
                        } else {
                            m_oAnnotation3D = m_oMakrup3D.Page.Annotations.Find((a3DObj as PDFString).Value) as Annotation3D;
                        }
                    }

                    if (m_oAnnotation3D != null)
                    {
                        // 3DV is taken only as a direct pointer; otherwise the view pointer is
                        // null and Build snapshots a view later.
                        m_oView3DPtr = pDict[KEY_3DV] as PDFXRefPtr;

                        PDFString sMD5 = doc.GetXRefItem(pDict[KEY_MD5]) as PDFString;
                        if (sMD5 != null)
                        {
                            m_sMD5 = sMD5.EncodeHexValue;
                        }
                    }
                }
            }
        }
    }
}
