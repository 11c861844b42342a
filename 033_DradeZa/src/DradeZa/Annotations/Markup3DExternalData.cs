/*
 * Links a markup annotation to a 3D annotation and one of its views, and converts that link
 * between three forms: live objects, a PDF ExData dictionary, and a compact remote dictionary
 * keyed by object indices. One constructor captures the 3D annotation's current view after loading
 * its scene, while the other parses a stored dictionary through Initialize. ToDictionary and
 * RemoteToDictionary write the two dictionary forms, and the static FromRemote resolves the remote
 * form back against the 3D annotations on the markup's page. InView and both MatchView overloads
 * compare the stored view reference with a render state or a given view.
 */
using System;
using System.Linq;
using Mirilix.Framework.View.BB3D;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Remote;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Both stored annotations must be non-null for ToDictionary to produce a dictionary and for
    /// the view queries to return true.
    /// </summary>
    public class Markup3DExternalData
    {
        /// <summary>
        /// The scene is loaded before the current view is read, and the view's reference is cloned,
        /// so the stored link is a separate pointer object from the view's own.
        /// </summary>
        internal Markup3DExternalData(Annotation3D pAnnotation3D, AnnotationMarkup pAnnotationMarkup)
        {
            this.m_annotation3D = pAnnotation3D;
            this.m_annotationMarkup = pAnnotationMarkup;
            if (this.m_annotationMarkup != null && this.m_annotation3D != null)
            {
                this.m_annotation3D.LoadScene(true);
                // If the clone is not a PDFXRefPtr the field stays null, and ToDictionary will
                // read the current view again.
                this.m_xref_View3D = (this.m_annotation3D.CommandCenter.RenderState.CurrentView.getPtr().Clone() as PDFXRefPtr);
            }
        }

        /// <summary>
        /// Returns null unless both annotations are set; 3DA is written as a clone of the 3D
        /// annotation's reference.
        /// </summary>
        internal PDFDictionary ToDictionary()
        {
            if (this.m_annotation3D != null && this.m_annotationMarkup != null)
            {
                PDFDictionary pdfdictionary = new PDFDictionary();
                pdfdictionary["Subtype"] = new PDFName("Markup3D", false);
                pdfdictionary["3DA"] = this.m_annotation3D.getPtr().Clone();
                // The view is read here only when no link is stored yet, so saving keeps the view
                // captured at construction or read in by Initialize.
                if (this.m_xref_View3D == null)
                {
                    this.m_xref_View3D = (this.m_annotation3D.CommandCenter.RenderState.CurrentView.getPtr().Clone() as PDFXRefPtr);
                }
                pdfdictionary["3DV"] = this.m_xref_View3D;
                // The MD5 value is only set by Initialize from a read dictionary, so an object
                // built from live annotations writes no MD5.
                if (!string.IsNullOrEmpty(this.m_sceneMD5String))
                {
                    pdfdictionary["MD5"] = new PDFString(this.m_sceneMD5String, PDFStringEncodeEnum.ByteString);
                }
                return pdfdictionary;
            }
            return null;
        }

        /// <summary>
        /// If Initialize finds no matching 3D annotation, the object stays empty and ToDictionary
        /// returns null.
        /// </summary>
        internal Markup3DExternalData(AnnotationMarkup pAnnotationMarkup, PDFDictionary pDict)
        {
            this.Initialize(pAnnotationMarkup, pDict);
        }

        /// <summary>
        /// Writes object indices rather than references: 3DA is the index of the 3D annotation's
        /// tentative pointer, and the view is found among ViewsWithDefault by matching its
        /// reference to the stored one.
        /// </summary>
        internal PDFDictionary RemoteToDictionary()
        {
            PDFDictionary pdfdictionary = new PDFDictionary();
            pdfdictionary.Add("3DA", this.m_annotation3D.getPtr().PtrTentative.Index);
            View3D cachedViewByXRef = this.m_annotation3D.ViewsWithDefault.Find(new Predicate<View3D>(this.CompareViewXRef));
            // The remote ID is only written for Studio remote documents whose matched view holds a
            // valid remote ID.
            if (this.m_annotation3D.Document.IsRemote && this.m_annotation3D.Document.RemoteDocument is StudioRemoteDocument && cachedViewByXRef != null && cachedViewByXRef.IsValidRemoteID())
            {
                pdfdictionary.Add("3DVRID", cachedViewByXRef.GetRemoteID());
            }
            if (this.m_xref_View3D != null)
            {
                pdfdictionary.Add("3DV", this.m_xref_View3D.Index);
            }
            if (cachedViewByXRef != null && !string.IsNullOrEmpty(cachedViewByXRef.InternalName))
            {
                PDFTextString pdftextString = new PDFTextString(cachedViewByXRef.InternalName);
                // VIID carries the view's internal name encoded as a text string, which FromRemote
                // decodes to match views by name.
                pdfdictionary.Add("VIID", pdftextString.Encode());
            }
            pdfdictionary.Add("Subtype", new PDFName("Markup3D", false));
            return pdfdictionary;
        }

        /// <summary>
        /// Rebuilds an ExData dictionary from RemoteToDictionary output, returning null unless 3DA
        /// and 3DV are numbers and some 3D annotation on the page has a matching view.
        /// </summary>
        internal static PDFDictionary FromRemote(AnnotationMarkup pMarkup, PDFDictionary pDict)
        {
            if (!pDict.Contains("3DA") || !(pDict["3DA"] is PDFNumber))
            {
                return null;
            }
            int annotationIndex = (pDict["3DA"] as PDFNumber).ValueInt;
            int viewIndex;
            if (pDict.Contains("3DV") && pDict["3DV"] is PDFNumber)
            {
                viewIndex = (pDict["3DV"] as PDFNumber).ValueInt;
            }
            else
            {
                return null;
            }
            // Zero means no remote ID was sent, and in that case the remote ID search below is
            // skipped.
            int viewRID = 0;
            if (pDict.Contains("3DVRID"))
            {
                viewRID = (pDict["3DVRID"] as PDFNumber).ValueInt;
            }
            string internalName = null;
            if (pDict.Contains("VIID"))
            {
                string value = (pDict["VIID"] as PDFString).Value;
                if (value != null)
                {
                    internalName = new PDFTextString(value).Value;
                }
            }
            Page page = pMarkup.Page;
            // For a temporary remote document, annotations are searched on the page with the same
            // index in the real Studio document.
            if (pMarkup.Document.IsTempRemote)
            {
                StudioRemoteDocument studioRemoteDocument = pMarkup.Document.RealRemoteDocument as StudioRemoteDocument;
                if (studioRemoteDocument != null)
                {
                    page = studioRemoteDocument.Document.DocCatalog.Pages[page.Index];
                }
            }
            Annotation3D annotation3D = null;
            View3D view3D = null;
            // Each 3D annotation on the page is tried in order, and the first one with a matching
            // view wins. For example, if only the second annotation has a view whose reference
            // index equals viewIndex, the first fails all three searches, the second matches, and
            // annotation3D is left on the second.
            foreach (Annotation3D candidate in from a in page.Annotations.OfType<Annotation3D>()
                                               select a)
            {
                annotation3D = candidate;
                if (candidate.Document.IsRemote && candidate.Document.RemoteDocument is StudioRemoteDocument && viewRID != 0)
                {
                    // Search order is remote ID first, then internal name, then reference index.
                    // Each later search runs only while no view has been found.
                    view3D = candidate.ViewsWithDefault.Find((View3D p) => p.CheckRemoteID(viewRID));
                }
                if (view3D == null && !string.IsNullOrEmpty(internalName))
                {
                    view3D = candidate.ViewsWithDefault.Find((View3D p) => p.InternalName != null && p.InternalName == internalName);
                }
                if (view3D == null)
                {
                    view3D = candidate.ViewsWithDefault.Find((View3D p) => p.getPtr() != null && p.getPtr().Index == viewIndex);
                }
                if (view3D != null)
                {
                    break;
                }
            }
            if (view3D == null)
            {
                return null;
            }
            // The result holds cloned references to the found annotation and view, and it copies
            // Subtype unchanged from the input.
            return new PDFDictionary
            {
                { "Type", "ExData" },
                {
                    "3DA",
                    annotation3D.getPtr().Clone()
                },
                {
                    "3DV",
                    view3D.getPtr().Clone()
                },
                {
                    "Subtype",
                    pDict["Subtype"]
                }
            };
        }

        /// <summary>
        /// True only when the stored view reference is the current view of the 3D annotation's own
        /// render state.
        /// </summary>
        public bool InView()
        {
            return this.m_annotation3D != null && this.m_xref_View3D != null && this.m_annotation3D.CommandCenter.RenderState.isCurrentViewIndexOrRID(this.m_xref_View3D);
        }

        /// <summary>
        /// Same test against a caller-supplied render state, and the annotation must be the stored
        /// one by reference identity.
        /// </summary>
        internal bool MatchView(Annotation3D annotation3D, RenderState3D renderState)
        {
            return this.m_annotation3D != null && this.m_annotation3D == annotation3D && this.m_xref_View3D != null && renderState.isCurrentViewIndexOrRID(this.m_xref_View3D);
        }

        /// <summary>
        /// Here the view matches when its reference equals the stored one, not when it is current.
        /// </summary>
        internal bool MatchView(Annotation3D annotation3D, View3D pView)
        {
            return this.m_annotation3D != null && this.m_annotation3D == annotation3D && this.m_xref_View3D != null && pView != null && pView.getPtr() != null && pView.getPtr().Equals(this.m_xref_View3D);
        }

        /// <summary>
        /// Resolves the stored reference to a view object through the 3D annotation, or returns
        /// null when no annotation is linked.
        /// </summary>
        public View3D View3D
        {
            get
            {
                if (this.m_annotation3D != null)
                {
                    return this.m_annotation3D.getViewFromView3DXRef(this.m_xref_View3D);
                }
                return null;
            }
        }

        public Annotation3D Annotation3D
        {
            get
            {
                return this.m_annotation3D;
            }
        }

        /// <summary>
        /// Does nothing unless Subtype resolves to the name Markup3D. A 3DA reference is first
        /// looked up by index on the page. If that finds nothing, the reference is resolved, and
        /// when it yields a string, or 3DA was a string, the annotation is found by name.
        /// </summary>
        internal void Initialize(AnnotationMarkup pAnnotationMarkup, PDFDictionary pDict)
        {
            this.m_annotationMarkup = pAnnotationMarkup;
            if (this.m_annotationMarkup != null && pDict != null)
            {
                Document document = this.m_annotationMarkup.Document;
                PDFName pdfname = document.asResolvedPDF(pDict["Subtype"]) as PDFName;
                if (pdfname != null && pdfname.Value == "Markup3D")
                {
                    PDFObject pdfobject = pDict["3DA"];
                    if (pdfobject is PDFXRefPtr)
                    {
                        // In a temporary remote document the lookup uses the matching page of the
                        // real Studio document. If that document is not a Studio one, nothing is
                        // found here.
                        if (document.IsTempRemote)
                        {
                            StudioRemoteDocument studioRemoteDocument = document.RealRemoteDocument as StudioRemoteDocument;
                            if (studioRemoteDocument != null)
                            {
                                Page page = studioRemoteDocument.Document.DocCatalog.Pages[this.m_annotationMarkup.Page.Index];
                                this.m_annotation3D = (page.FindAnnotationByIndex(pdfobject as PDFXRefPtr) as Annotation3D);
                            }
                        }
                        else
                        {
                            this.m_annotation3D = (this.m_annotationMarkup.Page.FindAnnotationByIndex(pdfobject as PDFXRefPtr) as Annotation3D);
                        }
                        if (this.m_annotation3D == null)
                        {
                            pdfobject = document.asResolvedPDF(pdfobject);
                        }
                    }
                    if (pdfobject is PDFString)
                    {
                        if (document.IsTempRemote)
                        {
                            StudioRemoteDocument studioRemoteDocument2 = document.RealRemoteDocument as StudioRemoteDocument;
                            if (studioRemoteDocument2 != null)
                            {
                                Page page2 = studioRemoteDocument2.Document.DocCatalog.Pages[this.m_annotationMarkup.Page.Index];
                                this.m_annotation3D = (page2.FindAnnotation((pdfobject as PDFString).Value) as Annotation3D);
                            }
                        }
                        else
                        {
                            this.m_annotation3D = (this.m_annotationMarkup.Page.FindAnnotation((pdfobject as PDFString).Value) as Annotation3D);
                        }
                    }
                    if (this.m_annotation3D != null)
                    {
                        // 3DV is kept only when it is a direct reference. Otherwise it stays null,
                        // and ToDictionary will then capture the current view.
                        this.m_xref_View3D = (pDict["3DV"] as PDFXRefPtr);
                        PDFString pdfstring = document.asResolvedPDF(pDict["MD5"]) as PDFString;
                        if (pdfstring != null)
                        {
                            // The MD5 is held in its hex-encoded form.
                            this.m_sceneMD5String = pdfstring.EncodeHexValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Predicate used by RemoteToDictionary to pick the view whose reference equals the stored
        /// one, ignoring views with no reference.
        /// </summary>
        private bool CompareViewXRef(View3D search)
        {
            return search.getPtr() != null && search.getPtr().Equals(this.m_xref_View3D);
        }

        private AnnotationMarkup m_annotationMarkup;

        private Annotation3D m_annotation3D;

        /// <summary>
        /// Reference to the linked view, set by the constructor, by Initialize, or lazily by
        /// ToDictionary.
        /// </summary>
        private PDFXRefPtr m_xref_View3D;

        private string m_sceneMD5String;
    }
}
