using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts;
using DradeZa.HeaderFooter;
using DradeZa.Measurement;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.OptionalContent;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;
using DradeZa.Annotations;

namespace DradeZa
{
    public partial class Page : DocObject
    {
        internal void AddHeaderFooters(PageHeaderFooter[] pPageHeaders, PageHeaderFooter[] pPageFooter, HeaderFooterDefaults pHeaderFooterDefaults, PageRangeData pPageRange, Margins pMargins, AFontItem pFontItem, List<AFontItem> fonts, List<HashSet<char>> sets, float pFontSize, BBColor pFontColor, bool pFontUnderline, bool pFitContentInMargins, int pPageNumber, int pPageTotal, List<int> pPages, int pTotalPagesInDoc, int pProcessCount)
        {
            LoadResources();

            m_oDoc.Edit(m_oDict.PDFXRefPtr);

            PDFContentBuilder lCreateRibbon = new PDFContentBuilder();
            List<PageHeaderFooter> lHeaderFooterList = new List<PageHeaderFooter>();
            lHeaderFooterList.AddRange(pPageHeaders);
            lHeaderFooterList.AddRange(pPageFooter);

            lCreateRibbon.Push();

            BBMatrix lFlattenMatrix = BBMatrix.Identity;
            BBMatrix lRibbonMatrix = BBMatrix.Identity;
            lRibbonMatrix.Scale(1f / (this.UserUnit), 1f / (this.UserUnit));
            lRibbonMatrix.Translate(m_rCropBox.X, m_rCropBox.Y);
            // The ribbon matrix is built in user space: divide out UserUnit, move to the crop box
            // centre, undo the page rotation, then shift back by half the displayed Width and
            // Height so header and footer offsets are measured from the visible lower-left corner.
            lRibbonMatrix.Translate(m_rCropBox.Width / 2, m_rCropBox.Height / 2);
            lRibbonMatrix.Rotate(m_iRotation % 360);
            lRibbonMatrix.Translate(-Width / 2, -Height / 2);

            if (pFitContentInMargins && !pMargins.EqualToZero())
            {
                PDFContentBuilder lFittingBuilder = new PDFContentBuilder();
                float lWidthDivide = (Width - pMargins.Left - pMargins.Right) / Width;
                float lHeightDivide = (Height - pMargins.Top - pMargins.Bottom) / Height;
                // The smaller of the two ratios is used so the content keeps its aspect ratio and
                // fits both margin pairs. For example, a 600 by 800 page with 50 left and right
                // margins and 40 top and bottom margins gives 500/600 ≈ 0.833 and 720/800 = 0.9,
                // so 0.833 is used.
                float lFinalScale = lWidthDivide > lHeightDivide ? lHeightDivide : lWidthDivide;

                // UserUnit is divided out before the translate and multiplied back after the
                // scale, so the margin offsets are applied in default user space units.
                lFlattenMatrix.Scale(1f / (this.UserUnit), 1f / (this.UserUnit));

                // The translation depends on how the page is rotated, because margins are given in
                // displayed orientation while the matrix acts on unrotated content. Rotations
                // other than 0, 90, 180 and 270 get no translation, only the scale.
                switch (m_iRotation % 360)
                {
                    case 0:
                        {
                            // Content is pinned to the top-left margin. The vertical slack that
                            // the scale frees up, Height minus the scaled Height, is added here so
                            // the shrunk content stays at the top instead of dropping to the
                            // bottom.
                            lFlattenMatrix.Translate(pMargins.Left, Height - (Height * lFinalScale) - pMargins.Top);
                            break;
                        }
                    case 90:
                        {
                            lFlattenMatrix.Translate(pMargins.Top, pMargins.Left);
                            break;
                        }
                    case 180:
                        {
                            lFlattenMatrix.Translate(Width - (Width * lFinalScale) - pMargins.Left, pMargins.Top);
                            break;
                        }
                    case 270:
                        {
                            lFlattenMatrix.Translate(Height - (Height * lFinalScale) - pMargins.Top, Width - (Width * lFinalScale) - pMargins.Left);
                            break;
                        }
                }
                lFlattenMatrix.Scale(lFinalScale, lFinalScale);
                lFlattenMatrix.Scale(this.UserUnit, this.UserUnit);
                lFittingBuilder.TransformMatrix(lFlattenMatrix);
                // The fitting transform is prepended so it wraps the existing content. It must run
                // before the ribbon is appended, or the headers and footers would be shrunk too.
                FinishFlattening(lFittingBuilder, null, false, null, null, null, AppendType.Prepend);
            }

            lCreateRibbon.TransformMatrix(lRibbonMatrix);

            // A null entry in either array is skipped. Each item is pushed and popped on its own
            // so its offset does not carry over to the next item.
            foreach (PageHeaderFooter lItem in lHeaderFooterList)
            {
                if (lItem != null)
                {
                    lCreateRibbon.Push();
                    // The content string must be loaded before GetOffset and RebuildInternal,
                    // because both use the item's text for this page number.
                    lItem.LoadContentString(m_oDoc, this, pPageNumber, pPageTotal, pProcessCount);
                    BBPointF lOffset = lItem.GetOffset(this, pMargins, false, pFontItem, pFontSize);
                    lCreateRibbon.TransformMatrix(1, 0, 0, 1, lOffset.X, lOffset.Y);

                    lItem.RebuildInternal(this, pFontItem, fonts, sets, pFontSize, pFontColor, pFontUnderline, pPageNumber, pPageTotal, pPages, pTotalPagesInDoc, pProcessCount, pMargins, pPageRange, lHeaderFooterList, pHeaderFooterDefaults);

                    // A fresh XObject key is generated for each item, so an existing resource of
                    // the same kind is never overwritten.
                    String lKey = GenerateUniqueResourceName(RES_KEY_XOBJECT, "Fm");
                    SetResourcePtr(RES_KEY_XOBJECT, lKey, lItem.PDFXRefPtr);

                    lCreateRibbon.Do(lKey);
                    lCreateRibbon.Pop();
                }
            }

            lCreateRibbon.Pop();

            // The graphics-state cleanse and unload run before the ribbon is appended, so the
            // ribbon is added to the cleaned content stream list.
            new PDFContentCleanseGS(this, ContentStreamList, -1).RunProcess();
            UnloadPage();
                        
            FinishFlattening(lCreateRibbon);
            UpdateHasHeaderFooter();
            OnReloadRequired();
        }

        public void AppendPCB(PDFContentBuilder pPDFContentBuilder)
        {
            LoadResources();

            m_oDoc.Edit(m_oDict.PDFXRefPtr);
            // The cleanse and unload here use the true variant, unlike the header and footer path.
            new PDFContentCleanseGS(this, ContentStreamList, -1).RunProcess(true);
            UnloadPage(true);
            
            FinishFlattening(pPDFContentBuilder, null, false, null, null, null);
            OnReloadRequired();
        }

        /// <summary>
        /// Deletes all headers and footers from this Page
        /// </summary>
        public void DeleteAllHeaderFooters()
        {
            LoadResources();
            if (new PDFContentCleanseDeleteHeaders(this, ContentStreamList, -1).RunProcess())
            {
                DeleteThumbnail();
            }

            UnloadPage();
            
            HasHeaderFooter = false;
        }

        /// <summary>
        /// Sets the page box setup of this page.
        /// </summary>
        /// <param name="pMediaBox">The new MediaBox</param>
        /// <param name="pCropBox">The new CropBox</param>
        /// <param name="pTrimBox">The new TrimBox</param>
        /// <param name="pBleedBox">The new BleedBox</param>
        /// <param name="pArtBox">The new ArtBox</param>
        /// <param name="pPageContentScale">The new page content scaling factor</param>
        /// <param name="pPageContentRotation">The new page content rotation in denomination of degrees</param>
        /// <param name="pPageContentsOffset">The new page content offset</param>
        /// <param name="pRemoveHiddenContent">Not used</param>
        public void UpdatePageSetup(BBRectangleF pMediaBox, BBRectangleF pCropBox, BBRectangleF pTrimBox, BBRectangleF pBleedBox, BBRectangleF pArtBox, Single pPageContentScale, Single pPageContentRotation, BBPointF pPageContentsOffset, bool pRemoveHiddenContent)
        {
            bool lChangeMade = false;
            // Every box except the MediaBox is clipped to the new MediaBox before any comparison,
            // so a box reaching past the media is stored clipped.
            pCropBox.Intersect(pMediaBox);
            pBleedBox.Intersect(pMediaBox);
            pTrimBox.Intersect(pMediaBox);
            pArtBox.Intersect(pMediaBox);
            // This compares against the current MediaBox, so it has to be computed before
            // m_rMediaBox is overwritten further down.
            bool lMediaBoxChange = !PDFRectangle.Compare(m_rMediaBox, pMediaBox);


            //adjust contentsoffset to compensate for scale
            if (BBMath.Compare(pPageContentScale, 1f) != 0 ||
                lMediaBoxChange)
            {
                // This switch uses m_iRotation without taking it modulo 360, unlike the later
                // switches.
                switch (m_iRotation)
                {
                    case 0:
                        pPageContentsOffset.Y -= (pMediaBox.Height + pMediaBox.Top) - ((m_rMediaBox.Height + m_rMediaBox.Top) * pPageContentScale);
                        break;
                    case 90:
                        // At 90 degrees, the correction is applied only when the new MediaBox has
                        // a negative Y origin.
                        if (pMediaBox.Y < 0)
                        {
                            pPageContentsOffset.X += (pMediaBox.Height + pMediaBox.Top) - ((m_rMediaBox.Height + m_rMediaBox.Top) * pPageContentScale);
                        }
                        break;
                    case 180:
                        pPageContentsOffset.X -= (pMediaBox.Width + pMediaBox.Left) - ((m_rMediaBox.Width + m_rMediaBox.Left) * pPageContentScale);
                        break;
                    case 270:
                        pPageContentsOffset.X -= (pMediaBox.Height + pMediaBox.Top) - ((m_rMediaBox.Height + m_rMediaBox.Top) * pPageContentScale);
                        pPageContentsOffset.Y -= (pMediaBox.Width + pMediaBox.Left) - ((m_rMediaBox.Width + m_rMediaBox.Left) * pPageContentScale);
                        break;
                }
            }

            LoadResources();
            m_oDoc.Edit(m_oDict.PDFXRefPtr);

            // The old MediaBox is kept so the rotation pivot below uses the centre of the content
            // as it was before the resize.
            BBRectangleF lOldMediaBox = m_rMediaBox;

            bool lCropBoxChange = !PDFRectangle.Compare(m_rCropBox, pCropBox);
            bool lTrimBoxChange = !PDFRectangle.Compare(m_rTrimBox, pTrimBox);
            bool lBleedBoxChange = !PDFRectangle.Compare(m_rBleedBox, pBleedBox);
            bool lArtBoxChange = !PDFRectangle.Compare(m_rArtBox, pArtBox);
            if (lMediaBoxChange || lCropBoxChange ||
                lTrimBoxChange || lBleedBoxChange ||
                lArtBoxChange)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtr);

                //if value are changed, set in dict
                if (lMediaBoxChange)
                {
                    m_oDict[KEY_MEDIABOX] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(pMediaBox, 1 / m_fUserUnit));
                }
                if (lCropBoxChange)
                {
                    // If the CropBox equals the MediaBox, the key is removed rather than written,
                    // unless it is inherited, because removing an inherited key would pick up the
                    // parent's value instead.
                    if (PDFRectangle.Compare(pMediaBox, pCropBox) && !KeyInheritance(KEY_CROPBOX))
                    {
                        m_oDict.Remove(KEY_CROPBOX);
                    }
                    else
                    {
                        // Boxes are stored divided by UserUnit, while the m_r fields hold values
                        // multiplied by UserUnit.
                        m_oDict[KEY_CROPBOX] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(pCropBox, 1 / m_fUserUnit));
                    }
                }
                if (lTrimBoxChange)
                {
                    // The TrimBox, BleedBox and ArtBox are compared with the CropBox, not the
                    // MediaBox, before their key is dropped.
                    if (PDFRectangle.Compare(pCropBox, pTrimBox) && !KeyInheritance(KEY_TRIMBOX))
                    {
                        m_oDict.Remove(KEY_TRIMBOX);
                    }
                    else
                    {
                        m_oDict[KEY_TRIMBOX] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(pTrimBox, 1 / m_fUserUnit));
                    }
                }
                if (lBleedBoxChange)
                {
                    if (PDFRectangle.Compare(pCropBox, pBleedBox) && !KeyInheritance(KEY_BLEEDBOX))
                    {
                        m_oDict.Remove(KEY_BLEEDBOX);
                    }
                    else
                    {
                        m_oDict[KEY_BLEEDBOX] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(pBleedBox, 1 / m_fUserUnit));
                    }
                }
                if (lArtBoxChange)
                {
                    if (PDFRectangle.Compare(pCropBox, pArtBox) && !KeyInheritance(KEY_ARTBOX))
                    {
                        m_oDict.Remove(KEY_ARTBOX);
                    }
                    else
                    {
                        m_oDict[KEY_ARTBOX] = PDFRectangle.RectangleFToArray(PDFRectangle.ScaleRectangle(pArtBox, 1 / m_fUserUnit));
                    }
                }
                lChangeMade = true;

                //reload the new values
                m_rMediaBox = pMediaBox;
                m_rCropBox = pCropBox;
                m_rTrimBox = pTrimBox;
                m_rBleedBox = pBleedBox;
                m_rArtBox = pArtBox;
                if (m_oViewPortWholePage != null)
                {
                    // The whole-page viewport is resized to the new Width and Height, which come
                    // from the boxes just assigned.
                    m_oViewPortWholePage.UpperRightCorner = new BBPointF(Width, Height);
                    m_oViewPortWholePage.Rebuild();
                }
            }

            //flattens the changes to content stream
            if (BBMath.Compare(pPageContentScale, 1.0F) != 0 ||
                !BBMath.IsZero(pPageContentRotation) ||
                !BBMath.IsZero(pPageContentsOffset.X) ||
                !BBMath.IsZero(pPageContentsOffset.Y))
            {
                // The offset is converted into default user space units before it goes into the
                // matrix.
                pPageContentsOffset = new BBPointF(pPageContentsOffset.X / UserUnit, pPageContentsOffset.Y / UserUnit);
                PDFContentBuilder lTransformContentBuilder = new PDFContentBuilder();
                BBMatrix lMatrix = BBMatrix.Identity;
                // The offset is mapped onto the unrotated content axes. For example, at 90 degrees
                // the displayed X becomes the content Y, and the Y sign flips at 0 degrees because
                // displayed Y grows downward.
                switch (m_iRotation % 360)
                {
                    case 0:
                        lMatrix.Translate(pPageContentsOffset.X, -pPageContentsOffset.Y);
                        break;
                    case 90:
                        lMatrix.Translate(pPageContentsOffset.Y, pPageContentsOffset.X);
                        break;
                    case 180:
                        lMatrix.Translate(-pPageContentsOffset.X, pPageContentsOffset.Y);
                        break;
                    case 270:
                        lMatrix.Translate(-pPageContentsOffset.Y, -pPageContentsOffset.X);
                        break;
                }

                lMatrix.Scale(pPageContentScale, pPageContentScale);
                if (!BBMath.IsZero(pPageContentRotation))
                {
                    // The rotation pivot is the centre of the old MediaBox, in default user space
                    // units.
                    lMatrix.RotateAt(pPageContentRotation, new BBPointF((((lOldMediaBox.Width / 2) + lOldMediaBox.X) / UserUnit), ((lOldMediaBox.Height / 2) + (lOldMediaBox.Y)) / UserUnit));
                }

                lTransformContentBuilder.TransformMatrix(lMatrix);
                lChangeMade = true;

                // The transform is prepended so it applies to all of the existing content.
                FinishFlattening(lTransformContentBuilder, null, false, null, null, null, AppendType.Prepend);
            }

            if (lChangeMade)
            {
                UnloadPage();
                OnReloadRequired();
            }

            // This reset runs even when nothing changed.
            this.m_oDoc.Pages.ResetCachedSummedHeight();
        }

        /// <summary>
        /// Makes the page the given area, in the space its annotations are placed in (PDF user
        /// space at real size); the area may reach past the page on any side. The media and crop
        /// boxes become the area and the other boxes follow the crop box; the content and the
        /// annotations keep their places, so the page grows or shrinks around them.
        /// </summary>
        /// <param name="pArea">The new page area</param>
        public void Resize(BBRectangleF pArea)
        {
            SetBox(KEY_MEDIABOX, pArea);
            SetBox(KEY_CROPBOX, pArea);
            // An empty box removes its key, so the trim, bleed and art boxes read the crop box.
            SetBox(KEY_TRIMBOX, BBRectangleF.Empty);
            SetBox(KEY_BLEEDBOX, BBRectangleF.Empty);
            SetBox(KEY_ARTBOX, BBRectangleF.Empty);
            this.m_oDoc.Pages.ResetCachedSummedHeight();
        }

        internal void TotalImageSizeAdd(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawRect)
        {
            if (pPDFBitmap != null)
            {
                // The sum counts only non-null bitmaps. pDrawRect is not used here.
                m_iSumImageByteSize += pPDFBitmap.GetByteSize();
                m_iSumImageCount++;
            }
        }

        public long TotalImageSize => m_iSumImageByteSize;

        public int TotalImageCount => m_iSumImageCount;

        /// <summary>
        /// Gets a listing of all <see cref="OCGroup.ID"/>'s directly assoicated with the page
        /// This list does not contain any optional content group ids are nested within form xobjects.
        /// This variant of the method will use state of the <see cref="Page"/> to return the most current list of 
        /// <see cref="OCGroup.ID"/>  values.  It is guranteed that all 
        /// <see cref="Annotations.Annotation"/>'s have no been created or accessed and that the
        /// layer list will be most accurate. This method offers no gaurantess about  form xobjects and when
        /// the page is in unloaded state the method <see cref="BuildOCGroupPtrsFromDict(PDFDictionary, bool, HashSet{int?}, HashSet{int?})"/>
        ///  will just return direct assocaiations of the page. This is still a best effort list.  There is
        /// no gaurantee that no other optional content exists w/ in the page. It is provided
        /// for the intent of providing a list of likely candidates.
        /// 
        /// This method will return a new list on each call.  This list does not update
        /// with changes to the page.  If it is required to re-run this method to catch any
        /// recent changes.
        /// </summary>
        /// <returns>Returns a list of all optional content referenced by directly from this page</returns>
        public HashSet<int?> GetOCGroupIDs()
        {
            HashSet<int?> lSet = new HashSet<int?>();

            // A loaded page reports the groups it has tracked plus the groups of its annotations.
            // An unloaded page falls back to walking the dictionary.
            if (m_bLoaded)
            {
                //add a member of the list from any content that is able to be read
                if (m_oOptionalContentGroups != null)
                {
                    foreach (var lGroup in m_oOptionalContentGroups)
                    {
                        lSet.Add(lGroup.ID);
                    }
                }

                //All semantic content en-tries need to be loaded to assemble the final view ... added for completeness
                foreach (var lAnnot in m_oAnnotations.AnnotationsWithRemote)
                {
                    var lPDFOCGroup = (lAnnot.GetOptionalContentGroup() as OCGroup);
                    if (lPDFOCGroup != null)
                    {
                        if (!lSet.Contains(lPDFOCGroup.ID))
                        {
                            lSet.Add(lPDFOCGroup.ID);
                        }
                    }
                }
            }
            else
            {
                //page is not loaded ...  have to forsee and use just the dictionary information
                if (m_oDoc.DocCatalog != null &&
                    m_oDoc.DocCatalog.OCProperties != null)
                {
                    HashSet<int?> lPtrSet = new HashSet<int?>();
                    // lPtrSet starts empty for each call. It guards the XObject recursion against
                    // cycles.
                    BuildOCGroupPtrsFromDict(m_oDict, true, lSet, lPtrSet);
                }
            }

            return lSet;
        }

        /// <summary>
        /// Populates <paramref name="pOCGroupPtrs"/> recusively to add all the related optional content group ptrs that
        /// are indirectly related by recusing the dictionary tree.
        /// </summary>
        /// <param name="pDict">The dictionary tree to operate on to assemble the information.  If null method will do nothing.</param>
        /// <param name="pTopLevel">If true the annotations of the page are checked as well.</param>
        /// <param name="pOCGroupPtrs">The collection that will be added to that is populated.</param>
        /// <param name="pRecusivePtrCheck">Used to ensure this method works recusively and does no take too long</param>
        private void BuildOCGroupPtrsFromDict(PDFDictionary pDict, bool pTopLevel, HashSet<int?> pOCGroupPtrs, HashSet<int?> pRecusivePtrCheck)
        {
            // The whole walk runs under the document write lock, and finally always releases it,
            // including on recursive calls.
            m_oDoc.EnterWriteLock();
            try
            {

                PDFObject lOC;
                PDFArray lArray;
                IOCGroup lOCTemp;
                OCGroup lOCGroup;
                PDFDictionary lResources;
                PDFDictionary lOCGroups;
                PDFDictionary lXOBjects;
                PDFDictionary lSubDict;

                if (m_oDoc.DocCatalog != null &&
                    m_oDoc.DocCatalog.OCProperties != null &&
                    pDict != null)
                {
                    if (pTopLevel)
                    {
                        //operate on annots
                        lArray = m_oDoc.GetXRefItem(m_oDict[Page.KEY_ANNOTS]) as PDFArray;
                        if (lArray != null)
                        {
                            foreach (PDFObject lDictItem in lArray)
                            {
                                PDFDictionary lAnnotDict = m_oDoc.GetXRefItem(lDictItem) as PDFDictionary;
                                if (lAnnotDict != null &&
                                    lAnnotDict.ContainsKey("OC"))
                                {
                                    // Only an indirect OC reference is looked up. A direct OC
                                    // dictionary is ignored.
                                    lOC = lAnnotDict["OC"] as PDFXRefPtr;
                                    if (lOC != null)
                                    {
                                        lOCTemp = m_oDoc.DocCatalog.OCProperties.LookupOCGroup(lOC as PDFXRefPtr);
                                        if (lOCTemp != null)
                                        {
                                            lOCGroup = lOCTemp as OCGroup;
                                            if (lOCGroup != null)
                                            {
                                                if (!pOCGroupPtrs.Contains(lOCGroup.ID))
                                                {
                                                    pOCGroupPtrs.Add(lOCGroup.ID);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    if (pDict.ContainsKey("OC"))
                    {
                        lOC = pDict["OC"] as PDFXRefPtr;
                        if (lOC != null)
                        {
                            lOCTemp = m_oDoc.DocCatalog.OCProperties.LookupOCGroup(lOC as PDFXRefPtr);
                            if (lOCTemp != null)
                            {
                                lOCGroup = lOCTemp as OCGroup;
                                if (lOCGroup != null)
                                {
                                    if (!pOCGroupPtrs.Contains(lOCGroup.ID))
                                    {
                                        pOCGroupPtrs.Add(lOCGroup.ID);
                                    }
                                }
                            }
                        }
                    }

                    //operate on Resources/Properties
                    lResources = m_oDoc.GetXRefItem(pDict[KEY_RESOURCES]) as PDFDictionary;
                    if (lResources != null)
                    {
                        lOCGroups = m_oDoc.GetXRefItem(lResources[RES_KEY_PROPERTIES]) as PDFDictionary;
                        if (lOCGroups != null)
                        {
                            foreach (var lDictKey in lOCGroups.GetKeys())
                            {
                                lOC = lOCGroups[lDictKey] as PDFXRefPtr;
                                if (lOC != null)
                                {
                                    lOCTemp = m_oDoc.DocCatalog.OCProperties.LookupOCGroup(lOC as PDFXRefPtr);
                                    if (lOCTemp != null)
                                    {
                                        lOCGroup = lOCTemp as OCGroup;
                                        if (lOCGroup != null)
                                        {
                                            if (!pOCGroupPtrs.Contains(lOCGroup.ID))
                                            {
                                                pOCGroupPtrs.Add(lOCGroup.ID);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //recurse on xobjects
                        lXOBjects = m_oDoc.GetXRefItem(lResources[RES_KEY_XOBJECT]) as PDFDictionary;
                        if (lXOBjects != null)
                        {
                            // The keys are copied first, because resolving XRef items during the
                            // loop may change the dictionary.
                            List<string> lKeys = new List<string>(lXOBjects.GetKeys());

                            foreach (var lKey in lKeys)
                            {
                                PDFObject lItem = lXOBjects[lKey];
                                if (lItem is PDFXRefPtr)
                                {
                                    //recursing through appearance streams leads to some problems.  using this list to mitigate those
                                    if (pRecusivePtrCheck.Contains((lItem as PDFXRefPtr).Index))
                                    {
                                        continue;
                                    }
                                    pRecusivePtrCheck.Add((lItem as PDFXRefPtr).Index);
                                }
                                lSubDict = m_oDoc.GetXRefItem(lItem) as PDFDictionary;
                                if (lSubDict != null)
                                {
                                    BuildOCGroupPtrsFromDict(lSubDict, false, pOCGroupPtrs, pRecusivePtrCheck);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                m_oDoc.ExitWriteLock();
            }
        }

        /// <summary>
        /// Remaps the OCGroups that are referenced by page level PDFDictionarys and Xobjects so that the refenece them using the new <paramref name="pOCGroupMap"/> 
        /// </summary>
        /// <param name="pDict">The page level dictionary</param>
        /// <param name="pTopLevel">if true the dictionary is the page level dictionary</param>
        /// <param name="pOCGroupMap">The old page to new page referecences that repsresent the remapping</param>
        internal void RemapOCGroupPtrs(PDFDictionary pDict, bool pTopLevel, Dictionary<PDFXRefPtr, OCGroup> pOCGroupMap, HashSet<PDFXRefPtr> pProcessedPtrs = null)
        {
            // The top-level call gets a new visited set, which is then shared down the recursion.
            if (pProcessedPtrs == null)
            {
                pProcessedPtrs = new HashSet<PDFXRefPtr>();
            }

            try
            {

                PDFObject lOC;
                PDFArray lArray;
                OCGroup lOCGroup;
                PDFDictionary lResources;
                PDFDictionary lOCGroups;
                PDFDictionary lXOBjects;
                PDFDictionary lSubDict;

                // DocCatalog is used here without a null check, unlike in
                // BuildOCGroupPtrsFromDict.
                if (m_oDoc.DocCatalog.OCProperties != null &&
                    pDict != null)
                {
                    if (pTopLevel)
                    {
                        //operate on annots
                        lArray = m_oDoc.GetXRefItem(pDict[Page.KEY_ANNOTS]) as PDFArray;
                        if (lArray != null)
                        {
                            foreach (PDFObject lDictItem in lArray)
                            {
                                PDFDictionary lAnnotDict = m_oDoc.GetXRefItem(lDictItem) as PDFDictionary;
                                if (lAnnotDict != null &&
                                    lAnnotDict.ContainsKey("OC"))
                                {
                                    lOC = lAnnotDict["OC"] as PDFXRefPtr;
                                    if (lOC != null)
                                    {
                                        // Only references found as keys in the map are replaced.
                                        // Any others are left as they are.
                                        if (pOCGroupMap.TryGetValue(lOC as PDFXRefPtr, out lOCGroup))
                                        {
                                            lAnnotDict["OC"] = lOCGroup.Dict.PDFXRefPtr;
                                        }
                                    }
                                }
                            }
                        }

                        //operate on Xobject dict only look for "Xobjects" for fixing any appearance streams 
                        lArray = m_oDoc.GetXRefItem(pDict[Page.KEY_CONTENTS]) as PDFArray;
                        if (lArray != null)
                        {
                            foreach (PDFObject lDictItem in lArray)
                            {
                                PDFDictionary lAnnotDict = m_oDoc.GetXRefItem(lDictItem) as PDFDictionary;
                                if (lAnnotDict != null)
                                {
                                    lArray = m_oDoc.GetXRefItem(lAnnotDict[Page.KEY_ANNOTS]) as PDFArray;
                                    if (lArray != null)
                                    {
                                        foreach (PDFObject lArrayItem in lArray)
                                        {
                                            PDFDictionary lInnerDict = m_oDoc.GetXRefItem(lArrayItem) as PDFDictionary;
                                            if (lInnerDict.ContainsKey("OC"))
                                            {
                                                lOC = lInnerDict["OC"] as PDFXRefPtr;
                                                if (lOC != null)
                                                {
                                                    if (pOCGroupMap.TryGetValue(lOC as PDFXRefPtr, out lOCGroup))
                                                    {
                                                        lInnerDict["OC"] = lOCGroup.Dict.PDFXRefPtr;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (pDict.ContainsKey("OC"))
                    {
                        lOC = pDict["OC"] as PDFXRefPtr;
                        if (lOC != null)
                        {
                            if (pOCGroupMap.TryGetValue(lOC as PDFXRefPtr, out lOCGroup))
                            {
                                pDict["OC"] = lOCGroup.Dict.PDFXRefPtr;
                            }
                        }
                    }

                    //operate on Resources/Properties
                    lResources = m_oDoc.GetXRefItem(pDict[KEY_RESOURCES]) as PDFDictionary;
                    if (lResources != null)
                    {
                        lOCGroups = m_oDoc.GetXRefItem(lResources[RES_KEY_PROPERTIES]) as PDFDictionary;
                        if (lOCGroups != null)
                        {
                            // The keys are copied because entries are reassigned inside the loop.
                            List<string> lKeys = new List<String>(lOCGroups.GetKeys());

                            foreach (var lDictKey in lKeys)
                            {
                                lOC = lOCGroups[lDictKey] as PDFXRefPtr;
                                if (lOC != null)
                                {
                                    if (pOCGroupMap.TryGetValue(lOC as PDFXRefPtr, out lOCGroup))
                                    {
                                        lOCGroups[lDictKey] = lOCGroup.Dict.PDFXRefPtr;
                                    }
                                }
                            }
                        }

                        //recurse on xobjects
                        lXOBjects = m_oDoc.GetXRefItem(lResources[RES_KEY_XOBJECT]) as PDFDictionary;
                        if (lXOBjects != null)
                        {
                            foreach (var lKey in lXOBjects.GetKeys())
                            {
                                lSubDict = m_oDoc.GetXRefItem(lXOBjects[lKey]) as PDFDictionary;

                                // Each sub-dictionary is marked as processed before the recursive
                                // call, so cyclic references end.
                                if (lSubDict != null &&
                                    lSubDict != pDict &&  //extra caution not to recurse into a level we already processed
                                    !pProcessedPtrs.Contains(lSubDict.PDFXRefPtr))
                                {
                                    //just to make sure we don't just recurse infinitely 
                                    pProcessedPtrs.Add(lSubDict.PDFXRefPtr);

                                    RemapOCGroupPtrs(lSubDict, false, pOCGroupMap, pProcessedPtrs);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception lProblem)
            {
                PDFUtil.Report.Err(lProblem);
            }

        }
        /// <summary>
        /// Gets a listing of all the optional content groups associated with the page content in its current state.
        /// This method will return a list. This list does not update with changes to the page.
        /// You will need to call this method again to catch any changes.  Changes only include changes to optional content.
        /// This includes changes to visiblity, association w/ purpose ...  This method will not return an up to date list
        /// if an optional content group is newly associated with page.
        /// </summary>
        /// <returns>Returns a list of all optional content mapped to this page</returns>
        public HashSet<OCGroup> GetOCGroups()
        {
            HashSet<OCGroup> lSet = new HashSet<OCGroup>();
            // An unloaded page returns an empty set, because there is no dictionary fallback here.
            if (m_bLoaded)
            {


                //add a member of the list from any content that is able to be read
                if (m_oOptionalContentGroups != null)
                {
                    foreach (var lGroup in m_oOptionalContentGroups)
                    {
                        lSet.Add(lGroup);
                    }
                }

                //All semantic content en-tries need to be loaded to assemble the final view ... added for completeness
                foreach (var lAnnot in m_oAnnotations.AnnotationsWithRemote)
                {
                    var lPDFOCGroup = (lAnnot.GetOptionalContentGroup() as OCGroup);
                    if (lPDFOCGroup != null)
                    {
                        if (!lSet.Contains(lPDFOCGroup))
                        {
                            lSet.Add(lPDFOCGroup);
                        }
                    }
                }
            }

            return lSet;
        }

        /// <summary>
        /// Internal helper method to assist in tracking changes to <see cref="OCGroup"/> as they are used on the contents
        /// of this page.
        /// </summary>
        /// <param name="pIOCGroup">The group that has been used</param>
        internal void OptionalContentGroupAdd(IOCGroup pIOCGroup)
        {
            // Any other IOCGroup type is ignored.
            if (pIOCGroup is OCGroup)
            {
                OptionalContentGroupAdd(pIOCGroup as OCGroup);
            }
            else if (pIOCGroup is OCMembership)
            {
                OptionalContentGroupAdd(pIOCGroup as OCMembership);
            }
        }

        private void OptionalContentGroupAdd(OCGroup pOCGroup)
        {
            if (m_oOptionalContentGroups == null)
            {
                m_oOptionalContentGroups = new HashSet<OCGroup>();
            }

            if (!m_oOptionalContentGroups.Contains(pOCGroup))
            {
                m_oOptionalContentGroups.Add(pOCGroup);
            }
        }

        /// <summary>
        /// A membership adds each of its groups on its own. The set removes duplicates.
        /// </summary>
        private void OptionalContentGroupAdd(OCMembership pOCMembership)
        {
            foreach (OCGroup lMembershipOCGroup in pOCMembership.OCGroups)
            {
                OptionalContentGroupAdd(lMembershipOCGroup);
            }
        }
    }
}
