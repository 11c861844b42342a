/*
 * Merges other documents' pages, or this page itself, into form XObjects drawn on the page, and
 * keeps the page's measurement viewports and spaces in step with the arrays stored under the page
 * dictionary's "VP" and "BSISpaces" keys. Viewports load lazily into ipg, which holds the
 * whole-page viewport, and ipf, which holds all the others; ipg always sits at index 0 of the "VP"
 * array. That is why a viewport's position in ipf plus one gives its array position whenever ipg
 * exists. Spaces load lazily into iph, one for each dictionary entry of "BSISpaces". Both melt
 * methods build a content stream with push, an optional graphics state, a matrix, Do and pop, and
 * then pass it to SetPageContent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Spaces;
using DradeZa.Util;

using Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;

using BlendModeEnum = Mirilix.Utilities.Redline.BlendModeEnum;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

namespace DradeZa
{
    /// <summary>
    /// This is a PDF page.
    /// </summary>
    public partial class Page : DocObject
    {
        #region enums - classes - structs
        /// <summary>
        /// Base for hyperlink items during a melt: it holds the points given at construction, and
        /// subclasses supply the action and optional content group.
        /// </summary>
        internal abstract class AHyperlinkMeltItem
        {
            #region abstracts
            public abstract DradeZa.Actions.AAction Action { get; }
            public abstract DradeZa.OptionalContent.IOCGroup IOCGroup { get; }
            #endregion abstracts

            public AHyperlinkMeltItem(PointF[] pPoints)
            {
                // The caller's array is stored as the reference it is, so later changes the caller
                // makes to it show through Points.
                _ptfaPoints = pPoints;
            }

            public PointF[] Points
            {
                get { return _ptfaPoints; }
            }
            private PointF[] _ptfaPoints;

            /// <summary>
            /// The base implementation does nothing; subclasses override it to attach their data
            /// when a melt is reversed.
            /// </summary>
            public virtual void SetHyperlinkForUnmelt(PDFStream pContentStream, AnnotationHyperlink pAnnLink)
            {
            }
        }

        private partial class PopupMeltItem : AHyperlinkMeltItem
        {
            private Actions.AAction _oAction;
            private OptionalContent.IOCGroup _oOCGroup;
        }

        #endregion
        #region constants and dynamics
        /// <summary>
        /// Static and shared by every page instance: a rectangle at the origin with the given width
        /// and height.
        /// </summary>
        private static RectangleF _rectfDefaultPageRect = new RectangleF(0, 0, 612, 792);
        #endregion constants and dynamics

        #region MeltAll

        /// <summary>
        /// Draws one page, or every listed page, of the source file onto this page as form
        /// XObjects, each placed by a mapping matrix. Except in merge-layer mode, each form is tied
        /// to a named optional content group. The new content is prepended when pToBackground is
        /// set, so it paints beneath the existing content, and appended otherwise. Exceptions are
        /// passed to PDFUtil.Report.Err and are not rethrown.
        /// </summary>
        public void AddPageLayers(out List<OCGroup> pOCGroups, InsertFileData pBaseIFD, InsertFileData pSourceIFD, int pPageIndex, bool pAddToActivePage, bool pUseFileNameAsLayerName, bool pToBackground, int pProgressID)
        {
            // Assigned before any early return, so callers always get a list; it holds only the
            // groups this call creates.
            pOCGroups = new List<OCGroup>();

            List<int> lstOfSourcePageInts = null;
            int basePageInt = 0;
            // A negative index means all source pages, with the base page being the first base
            // page, or 0 when pBaseIFD is null. An index in range picks that one source page, with
            // the base page at the same index. Any other index returns with nothing drawn.
            if (pPageIndex < 0)
            {
                basePageInt = pBaseIFD?.Pages[0] ?? 0;
                lstOfSourcePageInts = pSourceIFD.Pages;
            }
            else if (pPageIndex < pSourceIFD.Pages.Count)
            {
                basePageInt = pBaseIFD?.Pages[pPageIndex] ?? 0;
                lstOfSourcePageInts = new List<int>() { pSourceIFD.Pages[pPageIndex] };
            }
            else
                return;

            try
            {
                // do standard cleansing on the active page content, in order to make sure resources aren't overwritten
                PDFContentCleanseGS oGSCleanse = new PDFContentCleanseGS(m_oDoc, this, this.GetContentOrCreateNew(), -1);
                oGSCleanse.RunProcess(true);

                // The page is converted only when content is added to the active page; otherwise
                // its existing structure is left as it is.
                if(pAddToActivePage)
                    base.Convert();

                // Called to obtain the document's optional content properties, which the layer
                // groups below are looked up in and created on. The page dictionary is marked
                // dirty because its resources and contents change below.
                DradeZa.OptionalContent.OCProperties oOCP = m_oDoc.DocCatalog.CreateOCProperties();
                m_oDoc.SetXRefObjDirty(Dictionary.GetXRefPtr());

                PDFContentBuilder oContentBuilder = new PDFContentBuilder();
                // This outer push pairs with the pop after the loop, so the blend state set next
                // applies to every form drawn and does not leak into later page content.
                oContentBuilder.Push();

                // apply Graphics stuff
                if (pSourceIFD.HasTransparency)
                {
                    // A unique "BBGS"-prefixed name keeps the new graphics state from overwriting
                    // an existing resource entry.
                    String sECStateName = GenerateUniqueResourceName(RES_KEY_EXTGSTATE, "BBGS");
                    PDFExtendedGraphicsState csECState = GetExtendedGraphicsState(sECStateName);
                    csECState.BlendMode = pSourceIFD.BlendMode;
                    // Alpha is written only for opacity below 1; at 1 or above, only the blend
                    // mode is set.
                    if (pSourceIFD.DocumentLayerItem != null && pSourceIFD.DocumentLayerItem.Opacity < 1f)
                    {
                        csECState.AlphaFill = pSourceIFD.DocumentLayerItem.Opacity;
                        csECState.AlphaStroke = pSourceIFD.DocumentLayerItem.Opacity;
                    }
                    
                    oContentBuilder.SetGraphicsState(sECStateName);
                }

                oContentBuilder.TransformMatrix(1, 0, 0, 1, 0, 0);
                foreach (int pageInt in lstOfSourcePageInts)
                {
                    FormObject oForm = null;

                    // In merge-layer mode the form is converted with the sixth argument set to
                    // true and receives no optional content group; in the other branch the
                    // argument is false and a layer is attached.
                    if (pSourceIFD.DocumentLayerItem != null &&
                        pSourceIFD.DocumentLayerItem.LayerType == DocumentLayerItem.LayerTypeEnum.MergeDocumentLayers)
                    {
                        oForm = m_oDoc.DocCatalog.ConvertTo(pSourceIFD.Document,
                                                            pageInt,
                                                            pSourceIFD.ClipRect,
                                                            pSourceIFD.Region,
                                                            false,
                                                            true,
                                                            pSourceIFD.BackgroundColor,
                                                            pProgressID);
                                                            
                    }
                    else
                    {
                        oForm = m_oDoc.DocCatalog.ConvertTo(pSourceIFD.Document, 
                                                            pageInt, 
                                                            pSourceIFD.ClipRect, 
                                                            pSourceIFD.Region, 
                                                            false,
                                                            false,
                                                            pSourceIFD.BackgroundColor,
                                                            pProgressID);

                        // create the layer based on file name &add OCG to the form object
                        String layerName = pSourceIFD.GetLayerName(pUseFileNameAsLayerName, pageInt);

                        // Groups are reused by name, so two pages that yield the same layer name
                        // share one group, and only the first creation adds it to pOCGroups.
                        OCGroup oOCG = oOCP.GetOCGroup(layerName);
                        if (oOCG == null)
                        {
                            oOCG = oOCP.CreateOCGroup(layerName, true, true, false, false);
                            pOCGroups.Add(oOCG);
                        }
                        // Setting the form's "OC" entry to the group's reference lets the form's
                        // visibility follow that layer.
                        oForm.Ptr["OC"] = oOCG.Ptr.GetXRefPtr();
                    }

                    // Marks the form as a transparency group, so the blend mode and alpha from the
                    // outer graphics state apply to the form's composited result.
                    if (pSourceIFD.HasTransparency)
                    {
                        var oFormGroup = new PDFDictionary();
                        oFormGroup["S"] = new PDFName("Transparency");
                        oForm.Ptr["Group"] = oFormGroup;
                    }

                    // create a resource key for the form object.
                    String resLayer = GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBL");
                    // Registers the form under a unique "BBL" name in the XObject resources, which
                    // the Do operator below refers to.
                    SetResource(RES_KEY_XOBJECT, resLayer, oForm.Ptr.GetXRefPtr());
                    //add the form object to the page resources

                    // add a transform matrix that maps the form objects coordinate space to the Document space.
                    oContentBuilder.Push();
                    // Each form gets its own push and pop so the mapping matrix of one page does
                    // not compound with the next one.
                    oContentBuilder.TransformMatrix(pSourceIFD.GetMappingMatrix(pBaseIFD, basePageInt, pageInt, pAddToActivePage));

                    oContentBuilder.Do(resLayer);

                    oContentBuilder.Pop();
                }
                oContentBuilder.Pop();

                // Called before SetPageContent, which then writes the built stream with the melted
                // type marker.
                UnloadPage(true);

                SetPageContent(oContentBuilder, VALUE_BBTYPE_MELTED, false, null, null, pToBackground ? AppendType.Prepend : AppendType.Append);
            }
            catch (Exception error)
            {
                PDFUtil.Report.Err(error);
            }
        }

        /// <summary>
        /// Wraps this page's own content into a single form XObject and makes a Do of that form the
        /// page's whole content. A blend mode other than Normal or an opacity below 1 adds a
        /// graphics state and a transparency group. Errors are reported rather than thrown.
        /// </summary>
        public void PageToFormObjOnPage(BlendModeEnum pBlendMode, float pOpacity, Color pBackgroundColor, bool pRemoveBackgroundRect, int pProgressID)
        {
            try
            {
                // For example, Normal with opacity 1 gives false, so no graphics state and no
                // group are added; Multiply with opacity 1 gives true, but no alpha is written.
                bool hasTransparency = (pBlendMode != BlendModeEnum.Normal || pOpacity < 1f);

                base.Convert();
                m_oDoc.SetXRefObjDirty(Dictionary.GetXRefPtr());

                PDFContentBuilder oContentBuilder = new PDFContentBuilder();
                oContentBuilder.Push();

                if (hasTransparency)
                {
                    String sECStateName = GenerateUniqueResourceName(RES_KEY_EXTGSTATE, "BBGS");
                    PDFExtendedGraphicsState csECState = GetExtendedGraphicsState(sECStateName);
                    csECState.BlendMode = pBlendMode;
                    if (pOpacity < 1f)
                    {
                        csECState.AlphaFill = pOpacity;
                        csECState.AlphaStroke = pOpacity;
                    }
                    
                    oContentBuilder.SetGraphicsState(sECStateName);
                }

                // create the form XObject
                oContentBuilder.TransformMatrix(1, 0, 0, 1, 0, 0);
                FormObject oPageForm = null;

                // Converts the current page, found by its Index, with an empty clip rectangle and
                // a null region.
                oPageForm = m_oDoc.DocCatalog.ConvertTo(m_oDoc,
                                                        Index,
                                                        RectangleF.Empty,
                                                        (List<PointF>)null,
                                                        false,
                                                        true,
                                                        pBackgroundColor,
                                                        pProgressID);

                if (hasTransparency)
                {
                    var formGroup = new PDFDictionary();
                    formGroup["S"] = new PDFName("Transparency");
                    oPageForm.Ptr["Group"] = formGroup;
                }

                String resLayerName = GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBL");
                SetResource(RES_KEY_XOBJECT, resLayerName, oPageForm.Ptr.GetXRefPtr());

                oContentBuilder.Push();
                // An identity matrix, because the form comes from this same page and already
                // shares its coordinate space.
                oContentBuilder.TransformMatrix(new Matrix());
                oContentBuilder.Do(resLayerName);
                oContentBuilder.Pop();
                oContentBuilder.Pop();

                UnloadPage(true);

                // clear the page contents
                Dictionary["Contents"] = null;
                    
                SetPageContent(oContentBuilder, VALUE_BBTYPE_MELTED, false, null, null, AppendType.Append);
            }
            catch (Exception error)
            {
                PDFUtil.Report.Err(error);
            }
        }

        /// <summary>
        /// Loaded lazily; the list returned is the cached instance, so AddViewport and
        /// DeleteViewport change what callers already hold. It never includes the whole-page
        /// viewport.
        /// </summary>
        public List<ViewPort> ViewPorts
        {
            get
            {
                if (ipf == null)
                    InitViewports();
                
                return ipf;
            }
        }
        /// <summary>
        /// Reads ipf to decide whether to load, because InitViewports sets ipf and ipg together;
        /// ipg can still be null after loading.
        /// </summary>
        public ViewPort ViewPortWholePage
        {
            get
            {
                if (ipf == null)
                    InitViewports();
                
                return ipg;
            }
        }

        /// <summary>
        /// Checks every listed viewport and then the whole-page one, returning true at the first
        /// untitled viewport.
        /// </summary>
        public bool HasUntitledViewports
        {
            get
            {
                if (ipf == null)
                    InitViewports();

                foreach(ViewPort oVP in ipf)
                {
                    if (oVP.IsUntitled)
                        return true;
                }
                if (ipg != null && ipg.IsUntitled)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Rebuilds both caches from the "VP" array. Entries that do not resolve to a dictionary,
        /// or whose viewport has no measure, are deleted from the document and from the array
        /// inside a repair transaction.
        /// </summary>
        private void InitViewports()
        {
            ipf = new List<ViewPort>();
            ipg = null;
            
            PDFArray oViewPorts = m_oDoc.DerefToTypeOrNull(Dictionary["VP"]) as PDFArray;
            if (oViewPorts != null)
            {
                // The transaction is always ended in the finally block, even when deleting the
                // object throws; only indirect references are deleted as objects, and direct
                // entries are just removed from the array.
                Action<PDFObject> deleteObject = (pObject) =>
                {
                    // has been observed this count sometimes get out of sync, we need to delete and try again..
                    try
                    {
                        m_oDoc.TransactionStart("*RepairCorruptViewport");

                        // delete the object
                        if (pObject is PDFXRefPtr)
                        {
                            m_oDoc.DeleteObject((PDFXRefPtr)pObject);
                        }

                        // set the array dirty
                        m_oDoc.SetXRefObjDirty(oViewPorts.GetXRefPtr());
                        oViewPorts.Remove(pObject);                                          
                    }
                    finally
                    {
                        m_oDoc.TransactionEnd();
                    }
                };

                for (int i = 0; i < oViewPorts.Length; i++)
                {
                    PDFObject viewPortObject = oViewPorts[i];
                    PDFDictionary oVP = m_oDoc.DerefToTypeOrNull(viewPortObject) as PDFDictionary;

                    // note: we can't blindly cast the object to be a dictionary, if the content is corrupted
                    if (oVP == null)
                    {
                        deleteObject(viewPortObject);
                        // The removal shifts the following entries down by one, so the index is
                        // stepped back to read the entry that now sits at i. For example, deleting
                        // entry 2 of 5 makes the old entry 3 the new entry 2.
                        i--;
                        continue;
                    }

                    ViewPort viewport = new ViewPort(m_oDoc, this, oVP);

                    // Delete if the we couldn't load the measurement
                    if(viewport.Measure == null)
                    {
                        deleteObject(viewPortObject);
                        i--;
                        continue;
                    }

                    // The first viewport with a Scale measure whose corners match (0,0) and
                    // (Width, Height) becomes the whole-page viewport; any later match, and every
                    // other viewport, goes into ipf.
                    if (ipg == null 
                        && viewport.Measure != null 
                        && viewport.Measure.MeasureType == MeasureTypesEnum.Scale
                        && GraphicUtil.ComparePoints(viewport.LowerLeftCorner, PointF.Empty) 
                        && GraphicUtil.ComparePoints(viewport.UpperRightCorner, new PointF(Width, Height)))
                        ipg = viewport;
                    else
                        ipf.Add(viewport);
                }
            }
        }

        /// <summary>
        /// This method pull the given viewport using its unique ID
        /// </summary>
        /// <param name="pViewportId"></param>
        /// <returns></returns>
        private ViewPort GetViewport(string pViewportId)
        {
            // Only the ViewPorts list is searched, so the whole-page viewport is never returned
            // here; null means that no viewport has the ID.
            List<ViewPort> vpList = this.ViewPorts;

            foreach (ViewPort vp in vpList)
            {
                if (vp.GetViewportId() == pViewportId)
                {
                    return vp;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates the whole-page viewport spanning the page and throws when one already exists. It
        /// is inserted at index 0 so the offset-by-one rule used by Delete and Move holds.
        /// </summary>
        public ViewPort AddViewPortWholePage()
        {
            ViewPort currVP = this.ViewPortWholePage;

            if(currVP != null)
            {
                throw new Exception("Whole page viewport already exists");
            }

            PDFXRefPtr pXRefVP = Dictionary["VP"] as PDFXRefPtr;
            PDFArray vpArray = null;

            // An indirect "VP" is dereferenced and marked dirty; when it is missing or does not
            // resolve to an array, a direct array on the page is used, or failing that a new
            // indirect array is created.
            if (pXRefVP != null)
            {
                vpArray = m_oDoc.Deref(pXRefVP) as PDFArray;

                if (vpArray != null)
                    m_oDoc.SetXRefObjDirty(pXRefVP);
            }

            if (vpArray == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());

                vpArray = this.Dictionary["VP"] as PDFArray;
                if (vpArray == null)
                {
                    vpArray = new PDFArray();
                    Dictionary["VP"] = m_oDoc.AddObject(vpArray).GetXRefPtr();
                }
            }

            ipg = new ViewPort(m_oDoc, this);
            ipg.LowerLeftCorner = Point.Empty;
            ipg.UpperRightCorner = new PointF(this.Width, this.Height);

            vpArray.Add(0, ipg.Ptr.GetXRefPtr());

            return ipg;
        }

        /// <summary>
        /// Does nothing when a whole-page viewport already exists; otherwise it builds one from the
        /// given ID and inserts it at index 0.
        /// </summary>
        internal void CommonAddViewPortWholePage(String pWholeViewportID)
        {
            ViewPort currVP = this.ViewPortWholePage;

            if (currVP == null)
            {
                PDFXRefPtr pXRefVP = Dictionary["VP"] as PDFXRefPtr;
                PDFArray vpArray = null;

                if (pXRefVP == null)
                {
                    m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());

                    vpArray = this.Dictionary["VP"] as PDFArray;
                    if (vpArray == null)
                    {
                        vpArray = new PDFArray();
                        Dictionary["VP"] = m_oDoc.AddObject(vpArray).GetXRefPtr();
                    }
                }
                else
                {
                    m_oDoc.SetXRefObjDirty(pXRefVP);
                    // When "VP" is an indirect reference, the array comes from Deref; it is not
                    // checked for null before Add.
                    vpArray = m_oDoc.Deref(pXRefVP) as PDFArray;
                }

                ipg = new ViewPort(m_oDoc, this, pWholeViewportID);

                vpArray.Add(0, ipg.Ptr.GetXRefPtr());
            }
        }

        /// <summary>
        /// Returns false when there is no whole-page viewport, because DeleteViewport rejects null.
        /// </summary>
        public bool DeleteViewPortWholePage()
        {
            return DeleteViewport(this.ViewPortWholePage);
        }

        /// <summary>
        /// Appends a new viewport to the end of both the array and the cached list, so the array
        /// index stays the list index plus one when ipg exists.
        /// </summary>
        public ViewPort AddViewport()
        {
            // Read first so the caches are loaded before the array is changed; otherwise a later
            // load would read the new entry as well and list it twice.
            List<ViewPort> vpList = this.ViewPorts;

            PDFXRefPtr pXRefVP = Dictionary["VP"] as PDFXRefPtr;
            PDFArray vpArray = null;

            if (pXRefVP == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());

                vpArray = this.Dictionary["VP"] as PDFArray;
                if (vpArray == null)
                {
                    vpArray = new PDFArray();
                    Dictionary["VP"] = m_oDoc.AddObject(vpArray).GetXRefPtr();
                }
            }
            else
            {
                m_oDoc.SetXRefObjDirty(pXRefVP);
                vpArray = m_oDoc.Deref(pXRefVP) as PDFArray;
            }

            // create a dictionary...
            ViewPort newViewPort = new ViewPort(m_oDoc, this);
            vpArray.Add(newViewPort.Ptr.GetXRefPtr());

            vpList.Add(newViewPort);

            return newViewPort;
        }

        /// <summary>
        /// Adds a viewport with the given ID and corners unless an existing viewport is already at
        /// least 75 percent covered by the new rectangle.
        /// </summary>
        internal void ReplayAddViewport(String viewportID, float left, float bottom, float right, float top)
        {
            List<ViewPort> vpList = this.ViewPorts;

            RectangleF newViewportRect = PDFRectangle.GetRectangle(new PointF(left, bottom), new PointF(right, top));

            foreach(ViewPort vp in vpList)
            {
                RectangleF vpTestRect = PDFRectangle.GetRectangle(vp.LowerLeftCorner, vp.UpperRightCorner);
                float totalArea = vpTestRect.Width * vpTestRect.Height;

                vpTestRect.Intersect(newViewportRect);
                float newArea = vpTestRect.Width * vpTestRect.Height;

                // For example, an existing viewport from (0,0) to (100,100) has area 10000; a new
                // rectangle from (0,0) to (100,80) overlaps it by 8000, a ratio of 0.8, so nothing
                // is added.
                if ((newArea / totalArea) >= .75f)
                    return;
            }
            
            PDFXRefPtr pXRefVP = Dictionary["VP"] as PDFXRefPtr;
            PDFArray vpArray = null;

            if (pXRefVP == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());

                vpArray = this.Dictionary["VP"] as PDFArray;
                if (vpArray == null)
                {
                    vpArray = new PDFArray();
                    Dictionary["VP"] = m_oDoc.AddObject(vpArray).GetXRefPtr();
                }
            }
            else
            {
                m_oDoc.SetXRefObjDirty(pXRefVP);
                vpArray = m_oDoc.Deref(pXRefVP) as PDFArray;
            }

            // create a dictionary...
            ViewPort newViewPort = new ViewPort(m_oDoc, this, viewportID);
            vpArray.Add(newViewPort.Ptr.GetXRefPtr());

            vpList.Add(newViewPort);
        }

        /// <summary>
        /// Removes a viewport from the array and the cache, then refreshes the markup annotations
        /// whose measure points to the removed viewport's measure. Returns false for null or for a
        /// viewport not found in ipf.
        /// </summary>
        public bool DeleteViewport(ViewPort pViewport)
        {
            if (pViewport == null)
                return false;

            int vpIndex = 0;

            ViewPort oVPWP = this.ViewPortWholePage;
            List<ViewPort> vpList = null;

            if (pViewport != oVPWP)
            {
                vpList = this.ViewPorts;
                vpIndex = vpList.IndexOf(pViewport);
                if (vpIndex < 0)
                    return false;
            }

            PDFXRefPtr pXRefVP = Dictionary["VP"] as PDFXRefPtr;
            PDFArray vpArray = null;

            if (pXRefVP == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());
                vpArray = this.Dictionary["VP"] as PDFArray;
            }
            else
            {
                m_oDoc.SetXRefObjDirty(pXRefVP);

                vpArray = m_oDoc.Deref(pXRefVP) as PDFArray;
            }

            if (pViewport == oVPWP)
            {
                vpArray.Remove(0);
                ipg = null;
            }
            else
            {
                // The list index is shifted by one when a whole-page viewport sits at array index
                // 0; for example, list index 2 becomes array index 3.
                vpArray.Remove(vpIndex + (ipg == null ? 0 : 1));

                vpList.Remove(pViewport);
            }

            // Markup annotations tied to the deleted measure are put into edit mode and then
            // rebuilt: measuring ones get a measure from Measure.GetMeasure and are reformatted,
            // and the rest have old called on them.
            foreach (var annot in ipc)
            {
                if (annot is AnnotationMarkup)
                {
                    var annmarkup = annot as AnnotationMarkup;
                    if (annmarkup.Measure != null)
                    {
                        if (annmarkup.Measure.ComparePointer(pViewport.Measure))
                        {
                            annmarkup.Edit();
                            if (annmarkup.IsMeasure)
                            {
                                var msr = Measure.GetMeasure(annmarkup);
                                annmarkup.Measure = msr;
                                annmarkup.ReformatMeasure();
                            }
                            else
                                annmarkup.old();

                            annmarkup.Rebuild();
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Swaps a viewport with its neighbour above or below it in both the cache and the array.
        /// Returns false when it is not in ipf or is already at the end it is moving toward.
        /// </summary>
        public bool MoveViewport(ViewPort pViewport, bool pUp)
        {
            List<ViewPort> vpList = this.ViewPorts;

            int vpIndex = vpList.IndexOf(pViewport);
            if (vpIndex < 0)
                return false;

            if (pUp && vpIndex == 0)
                return false;
            if (!pUp && vpIndex == vpList.Count - 1)
                return false;

            PDFXRefPtr pXRefVP = Dictionary["VP"] as PDFXRefPtr;
            PDFArray vpArray = null;

            if (pXRefVP == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());
                vpArray = this.Dictionary["VP"] as PDFArray;
            }
            else
            {
                m_oDoc.SetXRefObjDirty(pXRefVP);

                vpArray = m_oDoc.Deref(pXRefVP) as PDFArray;
            }

            // The same offset as in DeleteViewport; for example, with ipg present, moving list
            // index 2 up removes array entry 3 and inserts the entry at array index 2.
            int newIndex = vpIndex + (ipg == null ? 0 : 1);
            PDFObject vpToMove;

            // The same kind of object is reinserted as was stored: the indirect reference when the
            // viewport has one, and the dictionary itself otherwise.
            if(pViewport.Ptr.GetXRefPtr() == null)
                vpToMove = pViewport.Ptr;
            else
                vpToMove = pViewport.Ptr.GetXRefPtr();

            vpList.RemoveAt(vpIndex);
            vpArray.Remove(newIndex);

            if (pUp)
            {
                vpList.Insert(vpIndex - 1, pViewport);
                vpArray.Add(newIndex - 1, vpToMove);
            }
            else
            {
                vpList.Insert(vpIndex + 1, pViewport);
                vpArray.Add(newIndex + 1, vpToMove);
            }

            return true;
        }

        /// <summary>
        /// Returns the measure of the last viewport, in list order, whose rectangle contains the
        /// point and whose measure is null or a Scale measure. When that measure is null or nothing
        /// contains the point, it falls back to the whole-page viewport's measure. Returns null
        /// when Measure.USE_EMBEDDED_SCALE is false.
        /// </summary>
        public Measure FindEmbeddedMeasure(PointF pPoint)
        {
            Measure msr = null;

            if (Measure.USE_EMBEDDED_SCALE)
            {
                List<ViewPort> lstViewports = this.ViewPorts;
                // The list is walked backwards, so later viewports take priority when rectangles
                // overlap.
                for (int i = lstViewports.Count - 1; i >= 0; i--)
                {
                    var vp = lstViewports[i];

                    if (vp.Measure == null ||
                        vp.Measure.MeasureType == MeasureTypesEnum.Scale)
                    {
                        // Min and Abs make the rectangle independent of corner order; for example,
                        // corners (100,50) and (20,10) give X 20, Y 10, width 80 and height 40.
                        var rect = new RectangleF(
                            Math.Min(vp.LowerLeftCorner.X, vp.UpperRightCorner.X),
                            Math.Min(vp.LowerLeftCorner.Y, vp.UpperRightCorner.Y),
                            Math.Abs(vp.LowerLeftCorner.X - vp.UpperRightCorner.X),
                            Math.Abs(vp.LowerLeftCorner.Y - vp.UpperRightCorner.Y));

                        if (rect.Contains(pPoint))
                        {
                            msr = vp.Measure;
                            break;
                        }
                    }
                }

                if (msr == null)
                {
                    var vpwp = ViewPortWholePage;
                    if (vpwp != null)
                        msr = vpwp.Measure;
                }
            }

            return msr;
        }

        #endregion Viewport

        #region Spaces

        /// <summary>
        /// Start a group of space operations so the UI is updated only after all spaces have been added/deleted
        /// </summary>
        /// <param name="pTransactionText"></param>
        public void StartBatchSpaceTransaction(string pTransactionText)
        {
            // Each start opens a document transaction, and only the first start of a nested batch
            // registers the page for change, so every start needs a matching
            // EndBatchSpaceTransaction.
            m_oDoc.TransactionStart(pTransactionText, DocTransRebuildEnum.space);
            if (ipi == 0)
            {
                m_oDoc.Documents.AddPageToChange(this);
            }
            ipi++;
        }

        public bool InBatchSpaceTransaction { get { return ipi > 0; } }

        public void EndBatchSpaceTransaction()
        {
            m_oDoc.TransactionEnd();
            ipi--;
            // The page is unregistered when the count reaches zero or falls below it.
            if (ipi <= 0)
            {
                m_oDoc.Documents.RemovePageToChange(this);
            }
        }

        /// <summary>
        /// Loaded lazily from "BSISpaces"; the returned list is the cached instance that AddSpace
        /// and RemoveSpaceFromPageList change.
        /// </summary>
        public List<Space> Spaces
        {
            get
            {
                if (iph == null)
                    InitSpaces();

                return iph;
            }
        }

        internal void PostPageDelete()
        {
            // method called when page is deleted

            Dictionary = m_oDoc.Deref(Ptr) as PDFDictionary;
            // The dictionary is re-read from Ptr and its "Parent" entry is reset to the parent
            // Pages object; clearing iph makes the next Spaces access reload from the new
            // dictionary.
            Dictionary["Parent"] = (m_oParent as Pages).Ptr;

            iph = null;
        }

        /// <summary>
        /// Entries that do not resolve to a dictionary are skipped and left in the array.
        /// </summary>
        private void InitSpaces()
        {
            iph = new List<Space>();

            PDFArray spaceArray = m_oDoc.DerefToTypeOrNull(Dictionary["BSISpaces"]) as PDFArray;
            if (spaceArray != null)
            {
                foreach (PDFObject pSpaceObject in spaceArray)
                {
                    PDFDictionary spaceDictionary = m_oDoc.DerefToTypeOrNull(pSpaceObject) as PDFDictionary;
                    if (spaceDictionary != null)
                    {
                        iph.Add(new Space(m_oDoc, this, spaceDictionary));
                    }
                }
            }
        }

        /// <summary>
        /// Reading Spaces first loads the cache, so the new space is not read in a second time
        /// later.
        /// </summary>
        public Space AddSpace()
        {
            List<Space> spaceList = this.Spaces;

            PDFXRefPtr pXRefSpaces = Dictionary["BSISpaces"] as PDFXRefPtr;
            PDFArray spaceArray = null;
            if (pXRefSpaces == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());

                spaceArray = Dictionary["BSISpaces"] as PDFArray;
                if (spaceArray == null)
                {
                    spaceArray = new PDFArray();
                    Dictionary["BSISpaces"] = m_oDoc.AddObject(spaceArray).GetXRefPtr();
                }
            }
            else
            {
                m_oDoc.SetXRefObjDirty(pXRefSpaces);
                spaceArray = m_oDoc.Deref(pXRefSpaces) as PDFArray;
            }

            // create a dictionary...
            Space newSpace = new Space(m_oDoc, this);
            // The space's Ptr is added to the array; RemoveSpaceFromPageList matches entries both
            // by reference and by equality with that Ptr.
            spaceArray.Add(newSpace.Ptr);

            spaceList.Add(newSpace);

            return newSpace;
        }

        /// <summary>
        /// Each space removes itself through Detach(true).
        /// </summary>
        public void DeleteSpaces(List<Space> pSpaces)
        {
            foreach (Space oSpace in pSpaces)
            {
                oSpace.Detach(true);
            }
        }

        public void DeleteSpace(Space pSpace)
        {
            pSpace.Detach(true);
        }

        /// <summary>
        /// Removes the space from the cache and then its first matching array entry. It returns
        /// after the cache removal when the page has no spaces array at all.
        /// </summary>
        internal void RemoveSpaceFromPageList(Space pSpace)
        {
            List<Space> spaceList = this.Spaces;

            spaceList.Remove(pSpace);

            PDFXRefPtr pXRefSpaces = Dictionary["BSISpaces"] as PDFXRefPtr;
            PDFArray spaceArray = null;
            if (pXRefSpaces == null)
            {
                m_oDoc.SetXRefObjDirty(this.Dictionary.GetXRefPtr());
                spaceArray = Dictionary["BSISpaces"] as PDFArray;
                if (spaceArray == null)
                    return;
            }
            else
            {
                m_oDoc.SetXRefObjDirty(pXRefSpaces);
                spaceArray = m_oDoc.Deref(pXRefSpaces) as PDFArray;
            }

            for (int i = 0; i < spaceArray.Length; i++)
            {
                PDFXRefPtr pXRefSpace = spaceArray[i] as PDFXRefPtr;
                if (object.ReferenceEquals(spaceArray[i], pSpace.Ptr) || (pXRefSpace != null && pXRefSpace.Equals(pSpace.Ptr)))
                {
                    spaceArray.Remove(i);
                    break;
                }
            }
        }

        /// <summary>
        /// For each child, in order: detach without the flag set, add it to the new parent without
        /// an update, set Parent, rebuild, and then register it with the documents' spaces.
        /// </summary>
        public void ReparentSpaces(List<Space> pNewChildren, Space pNewParent)
        {
            foreach (Space oNewChild in pNewChildren)
            {
                oNewChild.Detach(false);
                pNewParent.AddChildNoUpdate(oNewChild);
                oNewChild.Parent = pNewParent;
                oNewChild.Rebuild();
                m_oDoc.Documents.AddSpace(oNewChild);
            }
        }

        /// <summary>
        /// Returns false when either dictionary is null; otherwise true only when the dictionary
        /// returned by Clone with page 2 is empty once "Annots" is removed, so annotation entries
        /// never count.
        /// </summary>
        internal static bool PagesHaveSameAppearances(PDFDictionary pPage1, PDFDictionary pPage2)
        {
            // make sure both pages are valid
            if (pPage1 == null || pPage2 == null)
            {
                return false;
            }

            // create a copy of page 1 so we dont modify the pages dictionary
            PDFDictionary pDictCopyA = pPage1.Clone(pPage2);

            // remove annotations from the copy of page 1
            pDictCopyA.Remove("Annots");

            // compare the pages
            return (pDictCopyA.Count == 0);
        }

        #endregion PageSpaces

        #region generic selection cache
        /// <summary>
        /// A page counts as generically selected while at least one rectangle is in ipn.
        /// </summary>
        public bool IsGenericSelected { get { return ipn.Count > 0; } }
        public void AddGenericSelection(RectangleF pRect) { ipn.Add(pRect); }
        public void ClearGenericSelections() { ipn.Clear(); }
        #endregion generic selection cache

        #region Threading Stuff

        /// <summary>
        /// This function loads and cache the page with the appropriate level of detail.
        /// </summary>
        internal void PageLoad()
        {
            try
            {
                lock (m_oDoc.PageContentExecutingPageLocks)
                {
                    lock (iqm)
                    {
                        Load(-1);

                        // the page is already initialized
                        if (ips == true)
                            return;

                        if (ipj != null)
                        {
                            // The result of ipj.Run is stored in ips, so a false result makes the
                            // next call run it again.
                            ips = ipj.Run(-1);
                        }
                    }
                }
            }
            catch (Exception oEx)
            {
                PDFUtil.Report.Err(oEx);
            }
        }
        #endregion Threading stuff

        #region other handling


        /// <summary>
        /// Null annotations sort before non-null ones; two non-null ones are compared by the
        /// overload that takes their rectangles.
        /// </summary>
        private int RowSort(Annotation pObjectA, Annotation pObjectB)
        {
            if (pObjectA == null)
                return -1;

            if (pObjectB == null)
                return 1;

            return RowSort(pObjectA.Rect, pObjectB.Rect);
        }

        /// <summary>
        /// The same null ordering as RowSort, with non-null annotations compared by ColumnSort on
        /// their rectangles.
        /// </summary>
        private int ColumnSort(Annotation pObjectA, Annotation pObjectB)
        {
            if (pObjectA == null)
                return -1;

            if (pObjectB == null)
                return 1;

            return ColumnSort(pObjectA.Rect, pObjectB.Rect);
        }

        #endregion other handling


    }
}
