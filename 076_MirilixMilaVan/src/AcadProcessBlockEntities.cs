/*
 * Copies drawing metadata into a PubDoc: custom summary properties, block attribute values,
 * hyperlinks and SHX text. The public process call stores the PubDoc and first copies custom
 * properties. Then, if hyperlink, attribute or SHX transfer is enabled, it either shows the
 * progress form and returns its OK result, or does the same work silently on the calling thread.
 * The work walks a block definition and recurses into nested block references. Hyperlinks and SHX
 * text come from the plugin's Operator, or, on model space with no hyperlinks returned, from each
 * entity of the block. Coordinates go through the owning AcadNativeDoc, and page numbers come from
 * the plugin's layout mappings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Plugin;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Interop.acad;
using Mirilix.Plugin.Localization;
using SelviDex;
using Acwa = Mirilix.Interop.acad.Utilities;
using LayoutKey = Mirilix.Core.Utilities.Plugin.LayoutKey;
using HyperLinkData = Mirilix.Core.Utilities.Plugin.HyperLinkData;
using LayoutKeyComparer = Mirilix.Core.Utilities.Plugin.LayoutKeyComparer;
using TextData = Mirilix.Core.Utilities.Plugin.TextData;
using TextFragment = Mirilix.Core.Utilities.Plugin.TextFragment;

namespace Mirilix.MilaVan
{
    class AcadProcessBlockEntities : FormProgressSimple
    {
        bool m_bSilent;
        PubDoc m_oPubDoc;
        bool m_bXferHlinks;
        bool m_bXferAtributes;
        bool m_bXferCustProps;
        bool m_bXferSHXText;
        string m_sBlock;
        /// <summary>
        /// Counts entities and progress steps handled in one run; reset by process and only used in
        /// the closing debug log.
        /// </summary>
        int counter;
        /// <summary>
        /// Page of the current layout for this run; -1 means not looked up yet, so GetPageNumber
        /// runs once per run.
        /// </summary>
        int m_iSourcePage;
        bool m_bTranslateToPaperspace;
        /// <summary>
        /// Set by ProcessPaperspaceHyperlinks when model space yields no Operator hyperlinks, which
        /// triggers a second walk of the block that reads each entity's own links.
        /// </summary>
        bool m_bFallbackToOldProcessing;
        AcadNativeDoc outer;
        AcadBlocks m_oBlocks;
        /// <summary>
        /// Maps a block name to its BlockEnt, whose reference count numbers repeated insertions in
        /// attribute keys.
        /// </summary>
        Hashtable m_oHashtable;
        private AcadPlugin m_oPlugin;
        /// <summary>
        /// Counts how often each layout key was looked up during page numbering, so repeated
        /// publishing of one layout maps to successive occurrences.
        /// </summary>
        private Dictionary<LayoutKey, int> m_oOccurrenceTracker;

        /// <summary>
        /// The four transfer flags are read once here, so settings changed after construction do
        /// not affect this instance.
        /// </summary>
        internal AcadProcessBlockEntities(AcadNativeDoc pAdoc, bool pSilent)
        {
            this.outer = pAdoc;
            m_oPlugin = pAdoc.AutocadPlugin;
            m_bSilent = pSilent;
            m_bXferHlinks = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferHyperLinks");
            m_bXferAtributes = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferAttributes");
            m_bXferCustProps = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferCustProps");
            m_bXferSHXText = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferSHXFonts");
            m_oBlocks = pAdoc.AcadDoc.Blocks;
            m_oPubDoc = null;
            m_oHashtable = new Hashtable();
            m_oOccurrenceTracker = new Dictionary<LayoutKey, int>
            (
                new LayoutKeyComparer()
            );

            // True for any current layout whose name is not "MODEL" (case-insensitive), which
            // selects the paperspace code paths below.
            m_bTranslateToPaperspace = string.Compare("MODEL", outer.CurrentLayout, true) != 0;
        }

        #region BACKGROUND THREAD
        /// <summary>
        /// Returns true on success and false if an exception was caught. The finally block still
        /// logs End and collects garbage when the dialog branch returns early.
        /// </summary>
        public Boolean process(PubDoc pPubDoc, String pBlock)
        {
            System.Windows.Forms.Application.DoEvents();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            // The PubDoc must be stored before ProcessCustomProperties and all later steps, since
            // each of them writes into it.
            m_oPubDoc = pPubDoc;
            counter = 0;
            // Resetting to -1 makes CreateHyperlinks look up the source page again. That also
            // advances the occurrence counter once per run for the same layout.
            m_iSourcePage = -1;
            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.PBE.process()");
                PushbuttonPub.log.Debug(null, "Start Processing Attributes");

                // Custom properties are copied even when every other transfer flag is off.
                this.ProcessCustomProperties();
                if (m_bXferHlinks || m_bXferAtributes || m_bXferSHXText)
                {
                    this.m_bFallbackToOldProcessing = false;
                    // DoWork and the silent steps read m_sBlock, so it must be set before either
                    // starts the work.
                    m_sBlock = pBlock;
                    if (m_bSilent == false)
                    {
                        this.Text = CoreLoc.Translated.MsgProcessTransferData;
                        this.ShowDialog(new WinWrapper(outer.AutocadPlugin.Hwnd));
                        System.Threading.Thread.Sleep(100);
                        // Only an OK dialog result counts as success; Cancel or any other result
                        // returns false.
                        bool bOk = Result == (int)System.Windows.Forms.DialogResult.OK;
                        this.Dispose();
                        return bOk;
                    }

                    // Silent path: the same steps as DoWork, run directly on the calling thread.
                    this.process(pBlock, false);
                    this.ProcessHyperlinksAndSHXText();
                }
                PushbuttonPub.log.Debug(null, "End Processing Attributes : " + this.counter.ToString());
                return true;
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err(null, null, e);
            }
            finally
            {
                PushbuttonPub.log.End(null);

                System.Windows.Forms.Application.DoEvents();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }

            return false;
        }

        /// <summary>
        /// Progress range is five units per entity in the top-level block; nested blocks and
        /// hyperlinks also advance the counter through process and UpdateProgress.
        /// </summary>
        protected override void DoWork()
        {
            try
            {
                SetText(CoreLoc.Translated.MsgProcessTransferHyperlinksAndBlocks);
                AcadBlock block = m_oBlocks.Item(this.m_sBlock);
                this.Begin(0, block.Count * 5);

                if (block != null)
                {
                    this.process(this.m_sBlock, false);
                }

                this.ProcessHyperlinksAndSHXText();
                this.End();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.DoWork", null, e);
            }
        }
        #endregion BACKGROUND THREAD

        /// <summary>
        /// The hyperlink pass must finish before the fallback check, because
        /// ProcessPaperspaceHyperlinks is what sets m_bFallbackToOldProcessing.
        /// </summary>
        private void ProcessHyperlinksAndSHXText()
        {
            if (m_bXferHlinks)
            {
                this.ProcessPaperspaceHyperlinks();
                if(this.m_bFallbackToOldProcessing)
                {
                    this.process(this.m_sBlock, true);
                }
            }
            if (m_bXferSHXText)
            {
                this.processSHXText();
            }
        }

        /// <summary>
        /// Looks up the page of the current sheet of this file, updating its occurrence count.
        /// </summary>
        private int GetPageNumber()
        {
            LayoutKey key = new LayoutKey() { FileName = outer.FullName, LayoutName = outer.CurrentSheet, Occurrence = 0 };
            return GetPageNumber(key);
        }

        /// <summary>
        /// With LayoutToPageMapping present, the key's Occurrence becomes the number of lookups so
        /// far for that key when pUpdateOccurenceMap is true: 1 on the first call, 2 on the second.
        /// Without the mapping, only the layout name is used, through LayoutMap. The result is 0
        /// when no page is found.
        /// </summary>
        private int GetPageNumber(LayoutKey pKey, bool pUpdateOccurenceMap = true)
        {
            int pageNumber;

            if (m_oPlugin.LayoutToPageMapping != null)
            {
                if (pUpdateOccurenceMap)
                {
                    int currentOccurence;
                    if (!m_oOccurrenceTracker.TryGetValue(pKey, out currentOccurence))
                    {
                        currentOccurence = 1;
                        m_oOccurrenceTracker.Add(pKey, 1);
                    }
                    else
                    {
                        currentOccurence += 1;
                        m_oOccurrenceTracker[pKey] = currentOccurence;
                    }

                    pKey.Occurrence = currentOccurence;
                }

                if (m_oPlugin.LayoutToPageMapping.TryGetValue(pKey, out pageNumber))
                {
                    return pageNumber;
                }
            }
            else
            {
                if (m_oPlugin.LayoutMap.LayoutToPageNumber.TryGetValue(pKey.LayoutName, out pageNumber))
                {
                    return pageNumber;
                }
            }

            return 0;
        }

        /// <summary>
        /// Only model-space items need translation into paperspace, and only while a paper layout
        /// is current. Every other combination returns false.
        /// </summary>
        private bool NeedToTranslate(bool pIsOnModelSpace)
        {
            if (pIsOnModelSpace && m_bTranslateToPaperspace)
            {
                return true;
            }
            else if (!pIsOnModelSpace)
            {
                if (m_bTranslateToPaperspace)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// In a paper layout, only text intersecting that layout is fetched and all of it is
        /// placed. On model space, all text is fetched but only items flagged IsOnModelSpace are
        /// placed.
        /// </summary>
        private void processSHXText()
        {
            //shx data should have bounding boxes already stored in paperspace coordinates
            try
            {
                IList<TextData> textData = null;

                if(m_oPlugin.Operator != null)
                {
                    if(m_bTranslateToPaperspace)
                    {
                        textData = m_oPlugin.Operator.SHXTextIntersectWith(this.outer.CurrentLayout);
                    }
                    else
                    {
                        textData = m_oPlugin.Operator.SHXTextGetAllData();
                    }
                }

                // Converts points to screen pixels, for example 96 DPI / 72 = 1.333.
                float textDefaultRasterScale = FormsUtil.ScreenDPI.Width / 72f;

                if (textData != null)
                {
                    foreach (TextData text in textData)
                    {
                        if(m_bTranslateToPaperspace || text.IsOnModelSpace)
                        {
                            UpdateProgress();

                            // textSize, rotation and the translated upper-right X (Ex) are
                            // computed but not passed on; only Ey feeds the call below.
                            float textSize = (float)text.TextSize * (float)outer.Scale;
                            int rotation = 0;

                            double x, y;

                            outer.TranslateCoordinates(text.LowerLeft.X, text.LowerLeft.Y, out x, out y, NeedToTranslate(text.IsOnModelSpace));

                            double Ex, Ey;
                            outer.TranslateCoordinates(text.UpperRight.X, text.UpperRight.Y, out Ex, out Ey, NeedToTranslate(text.IsOnModelSpace));

                            // Fragments of the copy are rewritten in place, and it is the copy
                            // that goes to AddShxText.
                            TextData xLatedTextData = new TextData(text);

                            foreach (TextFragment frag in xLatedTextData.Fragments)
                            {
                                double fragX, fragY;
                                outer.TranslateCoordinates(frag.Location.X, frag.Location.Y, out fragX, out fragY, NeedToTranslate(text.IsOnModelSpace));
                                
                                //Calculate Fragment Bounding box in PDF coordinates
                                float fx = frag.BoundingBox.X + frag.BoundingBox.Width;
                                // The upper-right corner of the fragment box, translated
                                // separately so width and height are measured in output
                                // coordinates.
                                float fy = frag.BoundingBox.Y + frag.BoundingBox.Height;
                                double fragLLx, fragLLy;
                                outer.TranslateCoordinates(frag.BoundingBox.X, frag.BoundingBox.Y, out fragLLx, out fragLLy, NeedToTranslate(text.IsOnModelSpace));
                                double fragURx, fragURy;
                                outer.TranslateCoordinates(fx, fy, out fragURx, out fragURy, NeedToTranslate(text.IsOnModelSpace));
                                double width = fragURx - fragLLx;
                                double height = fragURy - fragLLy;
                                // Example: a box from (10,10) to (14,12) that translates to
                                // (20,30) and (28,34) becomes a rectangle at (20,30), 8 wide and 4
                                // high.
                                frag.BoundingBox = new RectangleF((float)fragLLx, (float)fragLLy, (float)width, (float)height);

                                //Set location point for pasting text
                                frag.Location = new PointF((float)fragX, (float)fragY);
                            }

                            if(!m_bTranslateToPaperspace)
                            {
                                text.IsModelSpace = true;
                            }
                            else
                            {
                                text.IsModelSpace = false;
                            }
                            //multiply by 72 to convert to points
                            float scale = (m_bTranslateToPaperspace == true ? text.ViewportScale * (float)text.TextSize : 1);
                            // The Y position is the lower-left Y minus the box height: y = 100 and
                            // Ey = 112 give 88.
                            this.m_oPubDoc.AddShxText(xLatedTextData.FileName, xLatedTextData.Text, rotation, (float)x, (float)(y - Math.Abs(Ey - y)), scale * 72 * textDefaultRasterScale, xLatedTextData);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processSHXText()", null, err);
            }
        }     

        /// <summary>
        /// Walks a block definition and, through processArrtibutes, every nested block reference.
        /// With procesHLinksOldWay true it instead only reads hyperlinks from each entity of this block.
        /// </summary>
        private void process(string pBlock, Boolean procesHLinksOldWay)
        {
            try
            {

                // Recursion happens through processArrtibutes, which calls back here for each
                // block reference's definition, so nesting depth follows the drawing.
                AcadBlock block = m_oBlocks.Item(pBlock);

                foreach (AcadEntity item in block)
                {
                    // Checking abort on each entity lets a cancelled dialog stop deep recursion;
                    // each nested level returns at its next entity.
                    if (IsAborting) return;

                    // Pumping messages keeps the progress form responsive during long walks.
                    System.Windows.Forms.Application.DoEvents();
                    counter++;
                    if (procesHLinksOldWay)
                    {
                        this.ProcessHLinks(item);
                    }
                    else
                    {
                        this.processArrtibutes(item);
                    }
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.process", null, err);
            }
        }

        private void ProcessCustomProperties()
        {
            try
            {
                // Copies each custom summary property as key and value, in index order.
                if (m_bXferCustProps)
                {
                    AcadSummaryInfo summInfo = outer.AcadDoc.SummaryInfo;

                    int count = summInfo.NumCustomInfo();

                    for (int i = 0; i < count; i++)
                    {
                        String key;
                        String val;
                        summInfo.GetCustomByIndex(i, out key, out val);
                        m_oPubDoc.AddCustomInfo(key, (String)val);
                    }
                }
            }
            catch (Exception exp)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.ProcessCustomProperties()", null, exp);
            }
        }

        private void ProcessHLinks(AcadEntity pItem)
        {
            try
            {
                // Only the first hyperlink of an entity is transferred. Its box is translated with
                // translation off, because this path runs only on model space.
                if (pItem != null)
                {
                    AcadHyperlinks links = pItem.Hyperlinks;
                    if (links != null && links.Count > 0)
                    {
                        if (m_bXferHlinks)
                        {
                            double x1, y1, x2, y2;
                            object LL;
                            object UR;

                            pItem.GetBoundingBox(out LL, out UR); 

                            // GetBoundingBox returns boxed arrays; index 0 is X and 1 is Y.
                            double[] LLcoords = (Array)LL as double[];
                            double[] URcoords = (Array)UR as double[];
                            outer.TranslateCoordinates((double)LLcoords[0], (double)LLcoords[1], out x1, out y1, false);
                            outer.TranslateCoordinates((double)URcoords[0], (double)URcoords[1], out x2, out y2, false);

                            String URL = links.Item(0).URL;

                            HyperLinkData data = HyperLinkData.CreateHyperLink(x1, y1, x2, y2, URL, outer.CurrentLayout);
                            this.CreateHyperlinks(data, x1, y1, x2, y2);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.ProcessHLinks()", null, exp);
            }
        }

        private void ProcessPaperspaceHyperlinks()
        {
            try
            {
                IList<HyperLinkData> textData = null;

                // Both HLProcessor and Operator must exist for hyperlinks to be fetched; otherwise
                // the list stays null and the fallback rule below applies.
                if (m_oPlugin.HLProcessor != null && m_oPlugin.Operator != null)
                {
                    if (m_bTranslateToPaperspace)
                    {
                        textData = m_oPlugin.Operator.HyperLinksIntersectWith(outer.CurrentLayout);
                    }
                    else
                    {
                        textData = m_oPlugin.Operator.HyperLinksGetAllData();
                    }
                }

                if (textData != null && textData.Count > 0)
                {
                    foreach (HyperLinkData hyperLinkData in textData)
                    {
                        // Same rule as for SHX text: a paper layout places every link, while model
                        // space places only model-space links.
                        if(m_bTranslateToPaperspace || hyperLinkData.IsOnModelSpace)
                        {
                            double x1, y1, x2, y2;
                            outer.TranslateCoordinates(hyperLinkData.LowerLeft.X, hyperLinkData.LowerLeft.Y, out x1, out y1, NeedToTranslate(hyperLinkData.IsOnModelSpace));
                            outer.TranslateCoordinates(hyperLinkData.UpperRight.X, hyperLinkData.UpperRight.Y, out x2, out y2, NeedToTranslate(hyperLinkData.IsOnModelSpace));

                            this.CreateHyperlinks(hyperLinkData, x1, y1, x2, y2);
                        }
                    }
                }
                else
                {
                    // Only model space falls back to reading entity hyperlinks; an empty result on
                    // a paper layout means no links are added.
                    if(m_bTranslateToPaperspace == false)
                    {
                        this.m_bFallbackToOldProcessing = true;
                    }
                }
            }
            catch (Exception exp)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.ProcessHLinks()", null, exp);
            }
        }

        /// <summary>
        /// Advances the count only when not aborting, and pumps messages so cancel clicks are seen.
        /// </summary>
        private void UpdateProgress()
        {
            if (IsAborting)
                return;

            System.Windows.Forms.Application.DoEvents();
            counter++;
        }

        /// <summary>
        /// URLs with a comma and no '#' are sheet links: the text after the first comma names the
        /// target layout, looked up as occurrence 1 without touching the occurrence counter. If
        /// that layout has no page, the whole URL is added as an external link with source page 0.
        /// Any other URL is added as an external link, cut at the first '#'.
        /// </summary>
        private void CreateHyperlinks(HyperLinkData link, double X1, double Y1, double X2, double Y2)
        {
            UpdateProgress();

            if (m_iSourcePage < 0)
            {
                m_iSourcePage = this.GetPageNumber();
            }
            int sourcePage = m_iSourcePage;
            int commaIndex = link.URL.IndexOf(",");
            int poundIndex = link.URL.IndexOf("#");

            // Example: "View1,Layout2" gives sheet "Layout2" and view "View1"; ",Layout2" has the
            // comma at index 0, so it links only to the page.
            if (commaIndex > -1 && poundIndex == -1)
            {
                string sheetName = link.URL.Substring(commaIndex + 1);
                int destinationPage = 0;

                LayoutKey key = new LayoutKey() { FileName = outer.FullName, LayoutName = sheetName, Occurrence = 1 };
                destinationPage = GetPageNumber(key, false);
                if (destinationPage > 0)
                {
                    // Text before the comma names a view, so the link is snapped to that view's
                    // area on the target page.
                    if (commaIndex > 0)
                    {
                        string[] linkParts = link.URL.Split(',');
                        if (linkParts != null && linkParts.Length > 0)
                        {
                            AddHyperlinkToView(X1, Y1, X2, Y2, sourcePage, sheetName, destinationPage, linkParts);
                        }
                    }
                    else
                    {
                        m_oPubDoc.AddHyperlink(sourcePage, X1, Y1, X2, Y2, destinationPage);
                    }
                }
                else
                {
                    m_oPubDoc.AddHyperLink(0, X1, Y1, X2, Y2, link.URL);
                }
            }
            else
            {
                string translatedLink = link.URL;

                if (poundIndex > -1)
                {
                    // Example: "A#B" becomes "A".
                    translatedLink = translatedLink.Substring(0, poundIndex);
                }

                this.m_oPubDoc.AddHyperLink(sourcePage, X1, Y1, X2, Y2, translatedLink);
            }
        }

        /// <summary>
        /// Only the first view whose name matches case-insensitively is used. If none match, no
        /// link is added.
        /// </summary>
        private void AddHyperlinkToView(double X1, double Y1, double X2, double Y2, int sourcePage, string layout, int destinationPage, string[] linkParts)
        {
            try
            {
                string viewName = linkParts[0];
                foreach (AcadView view in outer.AcadDoc.Views)
                {
                    if (string.Compare(view.Name, viewName, true) == 0)
                    {
                        // The view's corners are its center plus or minus half its size: center
                        // (10,20), width 4, height 6 give (8,17) and (12,23).
                        double[] viewLL = (double[])view.Center;
                        double halfWidth = view.Width / 2;
                        double halfHeight = view.Height / 2;

                        double[] llOffset = new double[2];
                        llOffset[0] = viewLL[0] - halfWidth;
                        llOffset[1] = viewLL[1] - halfHeight;

                        double[] urOffset = new double[2];
                        urOffset[0] = viewLL[0] + halfWidth;
                        urOffset[1] = viewLL[1] + halfHeight;

                        double xLL, xUR, yLL, yUR;

                        // The variable is false when the target layout is named "MODEL". In that
                        // case the corners go through TranslateCoordinates with translation on;
                        // any other layout uses ScaleAndShift with -1.
                        bool modelSpace = (string.Compare("MODEL", layout, true) != 0);

                        if (modelSpace == false)
                        {
                            outer.TranslateCoordinates(llOffset[0], llOffset[1], out xLL, out yLL, true);
                            outer.TranslateCoordinates(urOffset[0], urOffset[1], out xUR, out yUR, true);
                        }
                        else
                        {
                            outer.ScaleAndShift(llOffset, out xLL, out yLL, -1.0f);
                            outer.ScaleAndShift(urOffset, out xUR, out yUR, -1.0f);
                        }

                        HyperLinkData snapToView = new HyperLinkData();

                        // Absolute values keep width and height positive even when the transform
                        // flips an axis.
                        float hlinkHeight = (float)Math.Abs(yUR - yLL);
                        float hlinkWidth = (float)Math.Abs(xUR - xLL);
                        snapToView.BoundingBox = new RectangleF((float)xLL, (float)yLL, hlinkWidth, hlinkHeight);
                        snapToView.LowerLeft = new PointF((float)xLL, (float)yLL);
                        snapToView.UpperRight = new PointF((float)xUR, (float)yUR);

                        m_oPubDoc.AddHyperLink(sourcePage, destinationPage, X1, Y1, X2, Y2, snapToView);
                        break;
                    }
                }
            }
            catch (System.Exception error)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.AddHyperlinkToView()", null, error);
            }
        }

        /// <summary>
        /// Only block references are handled; other entity types are skipped. Attribute failures
        /// are caught separately, so recursion into the block definition still runs.
        /// </summary>
        private void processArrtibutes(AcadEntity pItem)
        {
            try
            {
                string lItemObjectName = pItem.ObjectName;
                if (lItemObjectName == "AcDbBlockReference")
                {
                    AcadBlockReference lBlock = pItem.As<AcadBlockReference>();
                    try
                    {
                        if (m_bXferAtributes && lBlock.HasAttributes) //check if block reference has attributes?
                        {
                            // The first reference to a block name gets count 1 and each later one
                            // adds 1, so keys stay distinct across insertions.
                            BlockEnt entt = (BlockEnt)m_oHashtable[lBlock.Name];
                            if (entt != null)
                            {
                                entt.m_RefCount++;
                            }
                            else
                            {

                                entt = new BlockEnt(lBlock.Name);
                                m_oHashtable[lBlock.Name] = entt;
                            }

                            object[] obj = ((Array)lBlock.GetAttributes() as object[]);
                            System.Text.StringBuilder strBuild = new System.Text.StringBuilder();
                            int attIndex = 0;
                            for (int i = 0; i < obj.Length; i++)
                            {
                                AcadAttributeReference attr = Acwa.As<AcadAttributeReference>(obj[i]);
                                // Empty values are skipped and do not use up an index.
                                if (attr != null && attr.TextString != "")
                                {
                                    strBuild.Length = 0;
                                    // Key format: "Att:Door/WIDTH[2,0]" for the second Door
                                    // reference and its first non-empty attribute.
                                    strBuild.Append("Att:");
                                    strBuild.Append(entt.m_sInstName);
                                    strBuild.Append('/');
                                    strBuild.Append(attr.TagString);
                                    strBuild.Append('[');
                                    strBuild.Append(entt.m_RefCount);
                                    strBuild.Append(',');
                                    strBuild.Append(attIndex++);
                                    strBuild.Append(']');
                                    m_oPubDoc.AddCustomInfo(strBuild.ToString(), (string)attr.TextString);
                                }
                            }

                            //process those const attr
                            obj = ((Array)lBlock.GetConstantAttributes() as object[]);
                            for (int i = 0; i < obj.Length; i++)
                            {
                                AcadAttributeReference attr = Acwa.As<AcadAttributeReference>(obj[i]);
                                if (attr != null && attr.TextString != "")
                                {
                                    strBuild.Length = 0;
                                    strBuild.Append("Att:");
                                    strBuild.Append(entt.m_sInstName);
                                    strBuild.Append('/');
                                    strBuild.Append(attr.TagString);
                                    strBuild.Append('[');
                                    strBuild.Append(entt.m_RefCount);
                                    strBuild.Append(',');
                                    strBuild.Append(attIndex++);
                                    strBuild.Append(']');

                                    m_oPubDoc.AddCustomInfo(strBuild.ToString(), (string)attr.TextString);
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processArrtibutes()", null, exp);
                    }
                    try
                    {
                        // Recurses into the block's definition so nested references also have
                        // their attributes read.
                        this.process(lBlock.Name, false);
                    }
                    catch (Exception exp)
                    {
                        PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processArrtibutes()", null, exp);
                    }
                }
            }
            catch (Exception exp)
            {
                PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processArrtibutes()", null, exp);
            }
        }

        #region INNER CLASSES
        /// <summary>
        /// Per-name record: m_RefCount counts references met so far across the whole run.
        /// </summary>
        public class BlockEnt
        {
            public string m_sInstName;
            public int m_RefCount;

            public BlockEnt(string pBlockName)
            {
                m_RefCount = 1;
                m_sInstName = pBlockName;
            }
        }
        #endregion INNER CLASSES
    }
}
