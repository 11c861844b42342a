/*
 * Lets the user swap one color for another across a set of annotations, with a before and after
 * preview. The constructor tallies the colors used by the markups and starts both color buttons on
 * the most common one. It draws a fixed "before" bitmap from a copy item built from the
 * annotations. Each color change rebuilds a target copy item, runs SwapColorOnAnnot over its
 * annotations with the two buttons' colors, and redraws the "after" bitmap. OK runs the same swap
 * on the passed annotations inside a batch that is begun and then ended in a finally block. The
 * dialog owns both preview bitmaps and frees them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Redline.Dialogs;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Framework.View.Input;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.DockTabs.PropertyPanels.Hatch;
using Mirilix.Redline.Properties;
using Mirilix.Windows;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Multi
{
    using Redline = Mirilix.Framework.Redline;
    using DocumentContext = Mirilix.Framework.View.DocumentContext;

    public class DialogMultiAnnotationColorChanger : Mirilix.Framework.Dialogs.Dialog
    {

        #region Constants

        /// <summary>
        /// Pixels taken off the panel's width and height before the drawing is fitted, so a
        /// 200-pixel-wide panel leaves 192 pixels for it.
        /// </summary>
        private float c_fPreviewMarginSize = 8.0f;

        #endregion

        #region Controls

        private System.Windows.Forms.GroupBox groupBoxColors;
        private System.Windows.Forms.Button buttonDestination;
        private System.Windows.Forms.Button buttonSource;
        private System.Windows.Forms.Label labelDestinationColor;
        private System.Windows.Forms.Label labelSourceColor;
        private System.Windows.Forms.Panel panelPreviewBefore;
        private System.Windows.Forms.Panel panelPreviewAfter;
        private System.Windows.Forms.Label labelAfter;
        private System.Windows.Forms.Label labelBefore;

        #endregion

        #region Data members

        /// <summary>
        /// Built once, in the constructor, for the fixed "before" preview; m_oCopyItemTarget is
        /// replaced on every UpdatePreview call.
        /// </summary>
        private BBCopyItem m_oCopyItemSource;
        private BBCopyItem m_oCopyItemTarget;
        private List<Annotation> m_vAnnots;
        /// <summary>
        /// The before bitmap is drawn once; the after bitmap is replaced on each preview update,
        /// and the old one is disposed first.
        /// </summary>
        private Bitmap m_pPreviewBeforeBitmap;
        private Bitmap m_pPreviewAfterBitmap;
        /// <summary>
        /// Set to true when any inspected color slot is exactly Color.Transparent; it is passed to
        /// the source button's drop-down.
        /// </summary>
        private bool m_bShouldAddDestColor;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The distinct non-transparent colors found in the markups, offered by the source
        /// drop-down.
        /// </summary>
        private Color[] m_aColors = null;

        #endregion

        #region Construction/Destruction

        /// <summary>
        /// pMessageManager is not used here. Passing a null copy item makes the other constructor
        /// build the source copy item from pAnnots.
        /// </summary>
        public DialogMultiAnnotationColorChanger(List<Annotation> pAnnots, IShowMessage pMessageManager)
            : this(pAnnots, (BBCopyItem)null)
        {
        }

        public DialogMultiAnnotationColorChanger(List<Annotation> pAnnots, BBCopyItem pCopyItem)
        {
            // Must run first, because the buttons and preview panels used below are created here.
            InitializeComponent();

            this.m_vAnnots = pAnnots;

            // One bounding box over every annotation's control points is shared by each AddItem
            // call, so all items are placed against the same frame.
            BBRectangleF oBBox = Annotation.FindBoundingBoxControlPoints(pAnnots);

            this.m_oCopyItemSource = pCopyItem;
            if (this.m_oCopyItemSource == null)
            {
                this.m_oCopyItemSource = new BBCopyItem();

                foreach (Annotation oAnnot in pAnnots)
                {
                    this.m_oCopyItemSource.AddItem(oAnnot, oBBox);
                }

                this.m_oCopyItemSource.SortAnnotations();
            }

            this.m_pPreviewBeforeBitmap = null;
            this.m_pPreviewAfterBitmap = null;

            {
                // Both buttons start on the most frequent color, so the after preview matches the
                // before preview until the user picks a different color.
                Color colorSource = SnapColorInAnnot(out this.m_aColors, out m_bShouldAddDestColor);

                this.buttonSource.BackColor = colorSource;
                this.buttonDestination.BackColor = colorSource;

                // Setup the source drop down button
                ColorDropDown.AttachButton(this.buttonSource, this.m_bShouldAddDestColor, false, false, m_aColors, SourceButtonColorChanged);

                // Set the destination drop down button
                ColorDropDown.AttachButton(this.buttonDestination, true, true, false, ButtonColorChanged);

                // Update our preview bitmap with our original settings
                this.m_pPreviewBeforeBitmap = DrawPreviewBitmap(this.m_oCopyItemSource, this.panelPreviewBefore);
                // Must follow the BackColor assignments above, because UpdatePreview reads the
                // swap colors from the buttons.
                UpdatePreview();
            }
        }
        /// <summary>
        /// Rebuilds the target copy item from m_vAnnots on each call and applies the current
        /// source-to-destination swap to its annotations. It then replaces the after bitmap;
        /// callers must invalidate the panel for the new bitmap to be shown.
        /// </summary>
        private void UpdatePreview()
        {
            BBRectangleF oBBox = Annotation.FindBoundingBoxControlPoints(this.m_vAnnots);
            this.m_oCopyItemTarget = new BBCopyItem();

            foreach (Annotation oAnnot in m_vAnnots)
            {
                this.m_oCopyItemTarget.AddItem(oAnnot, oBBox);
            }
            this.m_oCopyItemTarget.SortAnnotations();

            foreach (BBCopyItemItem oItem in this.m_oCopyItemTarget.CopyItemItems)
            {
                SwapColorOnAnnot(oItem.Annotation, this.buttonSource.BackColor, this.buttonDestination.BackColor);
            }

            // Null on the first call. Later calls dispose the previous bitmap so that one is not
            // left behind on every color change.
            if (this.m_pPreviewAfterBitmap != null)
            {
                this.m_pPreviewAfterBitmap.Dispose();
            }
            this.m_pPreviewAfterBitmap = DrawPreviewBitmap(this.m_oCopyItemTarget, this.panelPreviewAfter);
        }
        /// <summary>
        /// Counts every non-transparent color used by stroke, fill, rich text, free-text line and
        /// hatch slots, and returns the most used one. For example, three markups with a red stroke
        /// and two with a blue fill return red, and an array of red and blue. If any slot is
        /// transparent, the flag is also set. Annotations that are not markups are ignored.
        /// </summary>
        private Color SnapColorInAnnot(out Color[] oColors, out bool bShouldAddDestColor)
        {
            bShouldAddDestColor = false;

            Dictionary<int, int> oUniqueCountMap = new Dictionary<int, int>();

            foreach (Annotation oAnnot in m_vAnnots)
            {
                AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
                if (oMarkup != null)
                {
                    bool bShouldSkip = false;
                    Increment(oUniqueCountMap, oMarkup.Color.ToGDIColor(), out bShouldSkip);
                    if (bShouldSkip)
                    {
                        bShouldAddDestColor = true;
                    }

                    // Interior color counts only for markups that report ColorFill support, which
                    // matches the check in SwapColorOnAnnot.
                    if ((oMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
                    {
                        Increment(oUniqueCountMap, oMarkup.InteriorColor.ToGDIColor(), out bShouldSkip);
                        if (bShouldSkip)
                        {
                            bShouldAddDestColor = true;
                        }
                    }

                    // The default text color counts only when the rich text has content.
                    if (oMarkup.RichText.Count > 0)
                    {
                        Increment(oUniqueCountMap, oMarkup.RichText.DefaultColor.ToGDIColor(), out bShouldSkip);
                        if (bShouldSkip)
                        {
                            bShouldAddDestColor = true;
                        }
                    }

                    if (oMarkup is AnnotationFreeText)
                    {
                        AnnotationFreeText oFreeText = oMarkup as AnnotationFreeText;
                        Increment(oUniqueCountMap, oFreeText.LineColor.ToGDIColor(), out bShouldSkip);
                        if (bShouldSkip)
                        {
                            bShouldAddDestColor = true;
                        }
                    }

                    if (oMarkup is AnnotationShapeBase)
                    {
                        AnnotationShapeBase oShapeMarkup = (oMarkup as AnnotationShapeBase);

                        // A hatch color counts only if some hatch set holds a pattern with the
                        // markup's hatch name. This is the same lookup SwapColorOnAnnot needs
                        // before it can recolor a hatch. Sets are loaded on demand while
                        // searching.
                        if (oShapeMarkup.HasHatchPattern)
                        {
                            bool bFound = false;
                            foreach (HatchSet oSet in Mirilix.Windows.Revu.Application.HatchSetManager)
                            {
                                if (!oSet.Loaded) oSet.Load();

                                // if the current set of patterns does not contain it, continue to the next one
                                foreach (HatchPattern oPattern in oSet)
                                {
                                    if (oPattern.Name == oShapeMarkup.HatchName)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (bFound) break;
                            }

                            if (bFound)
                            {
                                Increment(oUniqueCountMap, oShapeMarkup.HatchColor.ToGDIColor(), out bShouldSkip);
                                if (bShouldSkip)
                                {
                                    bShouldAddDestColor = true;
                                }
                            }
                        }
                    }

                }
            }

            var vColorKeys = new List<int>(oUniqueCountMap.Keys);
            // Red is returned when nothing was counted, for example when no markup is present or
            // every color is transparent; oColors is then empty.
            int nsnapColor = Color.Red.ToArgb();
            int nUse = 0;


            List<Color> oColorList = new List<Color>();
            foreach (int oKey in vColorKeys)
            {
                int nCount = oUniqueCountMap[oKey];
                // The strict comparison keeps the first key reached on a tie.
                if (nCount > nUse)
                {
                    nsnapColor = oKey;
                    nUse = nCount;
                }

                oColorList.Add(Color.FromArgb(oKey));
            }
            oColors = oColorList.ToArray();

            return Color.FromArgb(nsnapColor);
        }
        /// <summary>
        /// Adds one to the count for the color's ARGB value. Only a value equal to
        /// Color.Transparent's ARGB is left uncounted, and bSkip tells the caller it was seen.
        /// </summary>
        private void Increment(Dictionary<int, int> oUniqueCountMap, Color oColor, out bool bSkip)
        {
            int colorInt = oColor.ToArgb();

            bSkip = false;
            if (colorInt == Color.Transparent.ToArgb())
            {
                bSkip = true;
                return;
            };

            int count = 0;
            if (oUniqueCountMap.TryGetValue(colorInt, out count))
            {
                oUniqueCountMap[colorInt] = count + 1;
            }
            else
            {
                oUniqueCountMap[colorInt] = 1;
            }
        }
        /// <summary>
        /// Compares each color slot of a markup by ARGB with the source color and replaces matching
        /// slots with the destination color. For example, with source red and destination blue, a
        /// red stroke and green fill become a blue stroke and green fill. Annotations that are not
        /// markups are left alone.
        /// </summary>
        private void SwapColorOnAnnot(Annotation oAnnot, Color oSourceBackColor, Color oDestinationBackColor)
        {
            AnnotationMarkup oMarkup = oAnnot as AnnotationMarkup;
            if (oMarkup != null)
            {
                int nSourceEnum = oSourceBackColor.ToArgb();
                int nDsetinationEnum = oDestinationBackColor.ToArgb();

                // The changes are made between Edit and the Rebuild call at the end.
                oMarkup.Edit();
                {
                    Color color = oMarkup.Color.ToGDIColor();
                    if (color.ToArgb() == nSourceEnum)
                    {
                        oMarkup.Color = oDestinationBackColor.ToBBColor();
                    }

                    if ((oMarkup.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
                    {
                        Color interiorColor = oMarkup.InteriorColor.ToGDIColor();
                        if (interiorColor.ToArgb() == nSourceEnum)
                        {
                            oMarkup.InteriorColor = oDestinationBackColor.ToBBColor();
                        }
                    }

                    if (oMarkup.RichText.Count > 0)
                    {
                        Color textColor = oMarkup.RichText.DefaultColor.ToGDIColor();
                        if (textColor.ToArgb() == nSourceEnum)
                        {
                            // Rich text color is changed through SetStyle with the TextColor style
                            // rather than by assigning DefaultColor.
                            oMarkup.RichText.SetStyle(DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu.TextColor, oDestinationBackColor.ToBBColor());
                        }

                    }

                    if (oMarkup is AnnotationFreeText)
                    {
                        AnnotationFreeText oFreeText = oMarkup as AnnotationFreeText;
                        Color lineColor = oFreeText.LineColor.ToGDIColor();
                        if (lineColor.ToArgb() == nSourceEnum)
                        {
                            oFreeText.LineColor = oDestinationBackColor.ToBBColor();
                        }
                    }

                    if (oMarkup is AnnotationShapeBase)
                    {
                        AnnotationShapeBase oShapeMarkup = (oMarkup as AnnotationShapeBase);
                        if (oShapeMarkup.HasHatchPattern)
                        {
                            Color hatchColor = oShapeMarkup.HatchColor.ToGDIColor();
                            if (hatchColor.ToArgb() == nSourceEnum)
                            {
                                HatchPattern pHatch = null;
                                foreach (HatchSet oSet in Mirilix.Windows.Revu.Application.HatchSetManager)
                                {
                                    if (!oSet.Loaded) oSet.Load();

                                    // if the current set of patterns does not contain it, continue to the next one
                                    foreach (HatchPattern oPattern in oSet)
                                    {
                                        if (oPattern.Name == oShapeMarkup.HatchName)
                                        {
                                            pHatch = oPattern;
                                            break;
                                        }
                                    }
                                    if (pHatch != null) break;
                                }

                                // Without a matching named pattern, the hatch color is left
                                // unchanged. The pattern is set again after the new color is
                                // assigned.
                                if (pHatch != null)
                                {
                                    oShapeMarkup.HatchColor = oDestinationBackColor.ToBBColor();
                                    oShapeMarkup.SetHatchPattern(pHatch);
                                }
                            }
                        }
                    }

                }
                oMarkup.Rebuild();
            }
        }
        /// <summary>
        /// Renders a copy item into a bitmap scaled to fit the before panel's size less the margin.
        /// It uses the smaller of the two ratios, so the aspect ratio is kept. For example, a
        /// 100x50 box and a 208x58 panel give ratios of 2 and 1, so the zoom is 1 and the bitmap is
        /// 100x50. Returns null for a null item.
        /// </summary>
        private Bitmap DrawPreviewBitmap(BBCopyItem pItem, System.Windows.Forms.Panel control)
        {
            if (pItem != null)
            {
                BBRectangleF controlBBox = pItem.BBox;

                float fPreviewWidth = controlBBox.Width;
                float fPreviewHeight = controlBBox.Height;

                // A zero width or height becomes 1, so a flat or single-point selection does not
                // divide by zero.
                if (fPreviewWidth == 0.0f) fPreviewWidth = 1.0f;
                if (fPreviewHeight == 0.0f) fPreviewHeight = 1.0f;

                float fMaxWidthRatio = (this.panelPreviewBefore.Width - c_fPreviewMarginSize) / fPreviewWidth;
                float fMaxHeightRatio = (this.panelPreviewBefore.Height - c_fPreviewMarginSize) / fPreviewHeight;
                float fZoomRatio = fMaxWidthRatio > fMaxHeightRatio ? fMaxHeightRatio : fMaxWidthRatio;

                float fZoomPreviewWidth = fPreviewWidth * fZoomRatio;
                float fZoomPreviewHeight = fPreviewHeight * fZoomRatio;

                Bitmap bitmap = new Bitmap((int)Math.Ceiling(fZoomPreviewWidth), (int)Math.Ceiling(fZoomPreviewHeight));
                APDFGraphics oPDFGraphics = APDFGraphics.FromImage(new DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI(bitmap), APDFGraphicsType.Normal);

                oPDFGraphics.Clear(Color.White.ToBBColor());

                oPDFGraphics.ResetClip();
                // The negative Y scale flips PDF y-up coordinates to bitmap y-down. After the
                // translate, the box top (Y + height) maps to row 0 and the box bottom (Y) maps to
                // row zoom × height.
                oPDFGraphics.ScaleTransform(fZoomRatio, -fZoomRatio);
                oPDFGraphics.TranslateTransform(-controlBBox.X, -fPreviewHeight - controlBBox.Y);

                pItem.Draw(oPDFGraphics, fZoomRatio, Redline.BaseScaleX);

                oPDFGraphics.Dispose();

                return bitmap;
            }
            return null;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Clears to white and centers the bitmap. For example, a 200-pixel panel and a 192-pixel
        /// bitmap put it at x = 4. A larger bitmap gets a negative offset and is clipped.
        /// </summary>
        private void drawBoxBefore(object oSender, PaintEventArgs p)
        {
            p.Graphics.Clear(Color.White);

            if (this.m_pPreviewBeforeBitmap != null)
            {
                int nDestinationX = (int)((panelPreviewBefore.Width - this.m_pPreviewBeforeBitmap.Width) / 2.0f);
                int nDestinationY = (int)((panelPreviewBefore.Height - this.m_pPreviewBeforeBitmap.Height) / 2.0f);

                p.Graphics.DrawImageUnscaled(this.m_pPreviewBeforeBitmap, new Point(nDestinationX, nDestinationY));
            }
        }

        private void drawBoxAfter(object oSender, PaintEventArgs p)
        {
            p.Graphics.Clear(Color.White);

            if (this.m_pPreviewAfterBitmap != null)
            {
                int nDestinationX = (int)((panelPreviewAfter.Width - this.m_pPreviewAfterBitmap.Width) / 2.0f);
                int nDestinationY = (int)((panelPreviewAfter.Height - this.m_pPreviewAfterBitmap.Height) / 2.0f);

                p.Graphics.DrawImageUnscaled(this.m_pPreviewAfterBitmap, new Point(nDestinationX, nDestinationY));
            }
        }

        /// <summary>
        /// Ignores the argument and reads both colors from the buttons' BackColor. Only the after
        /// panel is invalidated, because the before bitmap never changes.
        /// </summary>
        private void ButtonColorChanged(Color oColor)
        {
            UpdatePreview();
            this.panelPreviewAfter.Invalidate();
        }

        /// <summary>
        /// Same as ButtonColorChanged; a change to the source color also needs the after preview
        /// rebuilt.
        /// </summary>
        private void SourceButtonColorChanged(Color oColor)
        {
            UpdatePreview();
            this.panelPreviewAfter.Invalidate();
        }

        /// <summary>
        /// With an empty list, nothing is done. The batch is tied to the first annotation's
        /// document and to the active page position, which is null when there is no active document
        /// context. End runs even if a swap throws.
        /// </summary>
        private void buttonOK_Click(Object sender, EventArgs e)
        {
            if (m_vAnnots.Count > 0)
            {
                Document pDoc = m_vAnnots[0].Document;

                try
                {
                    DocumentContext oDockDocumentArea = Redline.Core.ActiveDocumentContext;
                    DocumentContext.PagePosition oPagePosition = oDockDocumentArea != null ? oDockDocumentArea.GetPagePosition() : null;
                    Redline.Core.BatchAnnotationManager.Begin(pDoc, Resources.BBUndoItemChangeAnnotColor, oPagePosition);
                    foreach (Annotation oAnnot in this.m_vAnnots)
                    {
                        SwapColorOnAnnot(oAnnot, this.buttonSource.BackColor, this.buttonDestination.BackColor);
                    }
                }
                finally
                {
                    Redline.Core.BatchAnnotationManager.End(pDoc);
                }
            }
        }


        #endregion

        #region Component Designer

        /// <summary>
        /// Besides the designer components, it frees both preview bitmaps and sets their fields to
        /// null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }

            if (disposing)
            {
                if (this.m_pPreviewBeforeBitmap != null)
                {
                    this.m_pPreviewBeforeBitmap.Dispose();
                    this.m_pPreviewBeforeBitmap = null;
                }
                if (this.m_pPreviewAfterBitmap != null)
                {
                    this.m_pPreviewAfterBitmap.Dispose();
                    this.m_pPreviewAfterBitmap = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// buttonOK and buttonCancel come from the base dialog; here they only get their resources,
        /// and OK is wired to buttonOK_Click. Each preview panel's Paint event is wired to its own
        /// draw handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogMultiAnnotationColorChanger));
            this.groupBoxColors = new System.Windows.Forms.GroupBox();
            this.labelAfter = new System.Windows.Forms.Label();
            this.labelBefore = new System.Windows.Forms.Label();
            this.panelPreviewAfter = new System.Windows.Forms.Panel();
            this.panelPreviewBefore = new System.Windows.Forms.Panel();
            this.labelDestinationColor = new System.Windows.Forms.Label();
            this.labelSourceColor = new System.Windows.Forms.Label();
            this.buttonDestination = new System.Windows.Forms.Button();
            this.buttonSource = new System.Windows.Forms.Button();
            this.groupBoxColors.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxColors
            // 
            this.groupBoxColors.Controls.Add(this.labelAfter);
            this.groupBoxColors.Controls.Add(this.labelBefore);
            this.groupBoxColors.Controls.Add(this.panelPreviewAfter);
            this.groupBoxColors.Controls.Add(this.panelPreviewBefore);
            this.groupBoxColors.Controls.Add(this.labelDestinationColor);
            this.groupBoxColors.Controls.Add(this.labelSourceColor);
            this.groupBoxColors.Controls.Add(this.buttonDestination);
            this.groupBoxColors.Controls.Add(this.buttonSource);
            resources.ApplyResources(this.groupBoxColors, "groupBoxColors");
            this.groupBoxColors.Name = "groupBoxColors";
            this.groupBoxColors.TabStop = false;
            // 
            // labelAfter
            // 
            resources.ApplyResources(this.labelAfter, "labelAfter");
            this.labelAfter.Name = "labelAfter";
            // 
            // labelBefore
            // 
            resources.ApplyResources(this.labelBefore, "labelBefore");
            this.labelBefore.Name = "labelBefore";
            // 
            // panelPreviewAfter
            // 
            this.panelPreviewAfter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelPreviewAfter, "panelPreviewAfter");
            this.panelPreviewAfter.Name = "panelPreviewAfter";
            this.panelPreviewAfter.Paint += new System.Windows.Forms.PaintEventHandler(this.drawBoxAfter);
            // 
            // panelPreviewBefore
            // 
            this.panelPreviewBefore.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panelPreviewBefore, "panelPreviewBefore");
            this.panelPreviewBefore.Name = "panelPreviewBefore";
            this.panelPreviewBefore.Paint += new System.Windows.Forms.PaintEventHandler(this.drawBoxBefore);
            // 
            // labelDestinationColor
            // 
            resources.ApplyResources(this.labelDestinationColor, "labelDestinationColor");
            this.labelDestinationColor.Name = "labelDestinationColor";
            // 
            // labelSourceColor
            // 
            resources.ApplyResources(this.labelSourceColor, "labelSourceColor");
            this.labelSourceColor.Name = "labelSourceColor";
            // 
            // buttonDestination
            // 
            resources.ApplyResources(this.buttonDestination, "buttonDestination");
            this.buttonDestination.Name = "buttonDestination";
            this.buttonDestination.UseVisualStyleBackColor = true;
            // 
            // buttonSource
            // 
            resources.ApplyResources(this.buttonSource, "buttonSource");
            this.buttonSource.Name = "buttonSource";
            this.buttonSource.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxColors);
            this.Name = "DialogMultiAnnotationColorChanger";
            this.Controls.SetChildIndex(this.groupBoxColors, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxColors.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
