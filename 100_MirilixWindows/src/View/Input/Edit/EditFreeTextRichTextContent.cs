using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Framework.DocumentView;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;

using static Mirilix.Windows.UI.Themes.BBTheme;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Framework.Support.Units;
using Mirilix.Core.Utilities.UI.Support;

using System;
using System.Drawing;
using System.Windows.Forms;

#if !BRAVO
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
#endif


namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    public class EditFreeTextRichTextContent : AEditRichText
    {
        private const int FontTextSize = 12;

        private static int GADGET_MARGIN = FormsUtil.ScaleUIHiRes(6);
        private static int TEXT_MARGIN = FormsUtil.ScaleUIHiRes(2);
        private static int ACTIVE_BORDER = FormsUtil.ScaleUIHiRes(2);
        private static int BUTTON_SIZE = FormsUtil.ScaleUIHiRes(35);

        private AnnotationFreeText m_oAnnotationFreeText;
        private bool m_bTypeWriter;

        private bool m_bSupportsDynamic;
        private DynamicButtonStateEnum m_eDynamicState;
        private BBRectangle m_rDynamicButtonRect;
        private ContextMenuStrip m_oDynamicMenu;

        public EditFreeTextRichTextContent(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_oAnnotationFreeText = null;
            m_bTypeWriter = false;

            m_bSupportsDynamic = false;
            m_eDynamicState = DynamicButtonStateEnum.Normal;
            m_rDynamicButtonRect = BBRectangle.Empty;
            m_oDynamicMenu = null;
        }

        //sec'd for within the base class...but because it pops the edit rich text box...
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            return pDocSecurityFlags.CanComment;
        }

        public override Cursor OutsideAnnotationCursor
        {
            get
            {
                if (m_sReturnInterractionMode != InputManager.DefaultInterractionMode)
                {
                    switch (m_oAnnotationFreeText.FreeTextType)
                    {
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                            return CursorManager.Callout;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                            return CursorManager.CloudPlus;
                        case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                            return CursorManager.Typewriter;
                        default:
                            return CursorManager.FreeText;
                    }
                }

                return base.OutsideAnnotationCursor;
            }
        }

        public override void ShowProperties()
        {
            Redline.Core.FeatureManager["ShowPropertiesTab"].Execute();
        }

        protected override void OnTabKey(bool pShift, bool pCTRL)
        {
            if (pCTRL)
                Revu.Application.SwitchToNextLikeRichTextAnnotation(Annotation);
        }

        public override void Init()
        {
            if (ActiveDocumentCanvas.DocumentContext == null)
                return;

            m_oAnnotationFreeText = InputManager.CurrentInputAnnotation as AnnotationFreeText;
            if (m_oAnnotationFreeText == null)
            {
                InputManager.SetDefaultInteraction(false);
                return;
            }

            //get ready to edit it
            m_oAnnotationFreeText.Moving = true;
            m_oAnnotationFreeText.Editing = true;

            m_bTypeWriter = (m_oAnnotationFreeText.FreeTextType == AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter);

            m_bSupportsDynamic = m_oAnnotationFreeText.Document.IsStamp;
            m_eDynamicState = DynamicButtonStateEnum.Normal;
            m_rDynamicButtonRect = BBRectangle.Empty;

            base.Init();
        }

        public override void Reset()
        {
            bool bDelete = DeleteMarkupOnReset;
            
            base.Reset();

            if (m_oAnnotationFreeText != null)
            {
                m_oAnnotationFreeText.Moving = false;
                m_oAnnotationFreeText.Editing = false;

                if (bDelete)
                {
                    //delete
                    DocumentContext documentContext = ActiveDocumentCanvas.DocumentContext;

                    if (documentContext != null)
                    {
                        Page page = m_oAnnotationFreeText.Page;
                        Document doc = page.Document;

                        try
                        {
                            string sBatchName = CoreLoc.Translated.StrDelete + " " + m_oAnnotationFreeText.DisplayText;
                            BatchAnnotationManager.Begin(doc, sBatchName, null);
                            page.Annotations.Delete(m_oAnnotationFreeText, false);
                            documentContext.ActiveAnnotation = null;
                            InputManager.CurrentInputAnnotation = null;
                        }
                        finally
                        {
                            BatchAnnotationManager.End(doc);
                        }
                    }
                }
            }

            m_oAnnotationFreeText = null;
        }

        public bool DeleteMarkupOnReset
        {
            get 
            {
                bool bDirty = true;
                int iCount = -1;

                if (m_oRichTextEditor != null)
                {
                    bDirty = m_oRichTextEditor.Dirty;
                    iCount = (m_oRichTextEditor.RichText == null) ? -1 : m_oRichTextEditor.RichText.Count;
                }

                //if they DIDN'T type in anything into a newly added typewriter, we'll delete it.
                return (!bDirty && m_bTypeWriter && m_sReturnInterractionMode == "AddTypewriter" && iCount == 0); 
            }
        }

        public override PDFRichText RichText
        {
            get
            {
                return m_oAnnotationFreeText.RichText;
            }
        }

        public override bool CommitText()
        {
            if (m_oAnnotationFreeText != null)
            {
                string sNewText = m_oRichTextEditor.RichText.GetFlatText();

                if (!m_bTypeWriter)
                {
                    if (!m_oAnnotationFreeText.IsGrouped || !m_oAnnotationFreeText.TreatAsGroup)//can't be multi-selected
                    {
                        if (APreferences.Keg.AutoSizeFreeText)
                            m_oAnnotationFreeText.AutosizeTextBox();
                    }
                }

                m_oAnnotationFreeText.Edit();

                //tricky...if we're a double click@typewriter width of 200, put something in there, and then resize that thing
                if (m_bTypeWriter)
                {
                    BBRectangleF rNewRect = m_oAnnotationFreeText.RectangleF;
                    BBSizeF sNewTextPreferred = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly, false);
                    float fWidth = sNewTextPreferred.Width;
                    float fHeight = sNewTextPreferred.Height;

                    switch (m_oAnnotationFreeText.Page.Rotate % 360)
                    {
                        case 0:
                        default:
                            rNewRect.Y -= (fHeight - rNewRect.Height);
                            rNewRect.Width = fWidth;
                            rNewRect.Height = fHeight;
                            break;
                        case 90:
                            rNewRect.Width = fHeight;
                            rNewRect.Height = fWidth;
                            break;
                        case 180:
                            rNewRect.X -= (fWidth - rNewRect.Width);
                            rNewRect.Width = fWidth;
                            rNewRect.Height = fHeight;
                            break;
                        case 270:
                            rNewRect.X -= (fHeight - rNewRect.Width);
                            rNewRect.Y -= (fWidth - rNewRect.Height);
                            rNewRect.Width = fHeight;
                            rNewRect.Height = fWidth;
                            break;
                    }

                    m_oAnnotationFreeText.RectangleF = rNewRect;
                }

                m_oAnnotationFreeText.Contents = sNewText; // Key Site Calc, when we set the contents, we do the key sites - needs to be before rebuild
                m_oAnnotationFreeText.Rebuild();

                ((IRefreshView)Redline.Core).DoViewRefresh(m_oAnnotationFreeText.Document, GraphicsUtil.RefreshFlags.Document);

                return true;
            }

            return false;
        }

        protected override Annotation Annotation
        {
            get
            {
                return m_oAnnotationFreeText;
            }
        }

        public override BBRectangleF TextArea
        {
            get
            {
                if (m_oAnnotationFreeText == null)
                    return BBRectangleF.Empty;

                //if first and unrotated, here is where the text will go... share with slot
                BBRectangleF rRet = m_oAnnotationFreeText.RectangleF;

                //mirror
                BBPointF pCenter = GraphicUtil.FindCenter(rRet);
                BBPointF pLocal = m_oAnnotationFreeText.ThroughTheAAMatrix(pCenter);
                rRet.X += pLocal.X - pCenter.X;
                rRet.Y += pLocal.Y - pCenter.Y;

                //set scale
                float fScaleFactor = 0f;
                switch (m_oAnnotationFreeText.Page.Rotate % 360)
                {
                    case 0:
                    case 180:
                    default:
                        fScaleFactor = rRet.Height;
                        break;
                    case 90:
                    case 270:
                        fScaleFactor = rRet.Width;
                        break;
                }

                //this is to handle how the render now works in typewriter by width mode...where complex scripts don't render properly (l's need re-ordered)
                //I should have added that logic into DrawString2...which would have affected all of text markup, but also FreeText in this case.  Since I was c/o freetexts...and typewriters are
                //  usually english, I just handled it here, special-casing FreeText.
                if (m_bTypeWriter)
                {
                    BBSizeF sNewPreferred = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly, false);
                    if (!sNewPreferred.IsEmpty)
                    {
                        float fWidth = sNewPreferred.Width;
                        float fHeight = sNewPreferred.Height;

                        switch (m_oAnnotationFreeText.Page.Rotate % 360)
                        {
                            case 0:
                            default:
                                rRet.Y -= (fHeight - rRet.Height);
                                rRet.Width = fWidth;
                                rRet.Height = fHeight;
                                break;
                            case 90:
                                rRet.Width = fHeight;
                                rRet.Height = fWidth;
                                break;
                            case 180:
                                rRet.X -= (fWidth - rRet.Width);
                                rRet.Width = fWidth;
                                rRet.Height = fHeight;
                                break;
                            case 270:
                                rRet.X -= (fHeight - rRet.Width);
                                rRet.Y -= (fWidth - rRet.Height);
                                rRet.Width = fHeight;
                                rRet.Height = fWidth;
                                break;
                        }
                    }
                }
                else //typewriters cannot have autosize happen - you can no longer see what you're typing
                {
                    //using the same logic we use so the user will see what he's typing.
                    //will start stretching the textbox out as the text goes further.
                    if (!m_oAnnotationFreeText.AutosizeText)
                    {
                        // Only going to bump up height - we only grow width in single line mode
                        float fNewHeight = m_oRichTextEditor.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal).Height;
                        if (fNewHeight > fScaleFactor)
                        {
                            switch (m_oAnnotationFreeText.Page.Rotate % 360)
                            {
                                case 0:
                                default:
                                    rRet.Y -= (fNewHeight - rRet.Height);
                                    rRet.Height = fNewHeight;
                                    break;
                                case 90:
                                    rRet.Width = fNewHeight;
                                    break;
                                case 180:
                                    rRet.Height = fNewHeight;
                                    break;
                                case 270:
                                    rRet.X -= (fNewHeight - rRet.Width);
                                    rRet.Width = fNewHeight;
                                    break;
                            }
                        }
                    }
                }

                return rRet;
            }
        }

        protected override float SelectionBuffer
        {
            get 
            {
                return m_bTypeWriter ? 4.5f : base.SelectionBuffer;
            }
        }
        
        public override BBColor InteriorColor
        {
            get
            {
                if (m_bTypeWriter)
                    return BBColor.Transparent;
                else
                {
                    BBColor oColor = m_oAnnotationFreeText.Color;
                    if (oColor == BBColor.Transparent)
                        oColor = BBColor.White;

                    if (m_oAnnotationFreeText.OpacityFill < 1)
                        oColor = BBColor.FromArgb((int)(255f * m_oAnnotationFreeText.OpacityFill), oColor);
                    return oColor;
                }
            }
        }

        public override ARTRenderer.DisplayModeEnu DisplayMode
        {
            get
            {
                return ARTRenderer.DisplayModeEnu.FreeText;
            }
        }
        public override ARTRenderer.WordWrapModeEnu WordWrapMode
        {
            get
            {
                return (m_bTypeWriter) ? ARTRenderer.WordWrapModeEnu.LineReturnsOnly : ARTRenderer.WordWrapModeEnu.Normal;
            }
        }

        protected override bool DrawBorder
        {
            get
            {
                //typewriters cannot have a border
                return (!m_bTypeWriter);
            }
        }

        protected override BBColor BorderColor
        {
            get
            {
                if (m_oAnnotationFreeText != null)
                    return m_oAnnotationFreeText.LineColor;

                return BBColor.Transparent;
            }
        }

        protected override float BorderWidth
        {
            get
            {
                return m_oAnnotationFreeText.BorderWidth;
            }
        }

        #region Dynamic Goodies

        #region Invalidation and Layout
        protected override void ProcessInvalidateRichText(Region pInvalidRegion, bool pForCursor)
        {
            if (m_bSupportsDynamic == false)
                return;

            BuildDynamicButtonRectangle();
            BBRectangleF bbr = (BBRectangleF)m_rDynamicButtonRect;
            bbr.Inflate(5f, 5f);

            pInvalidRegion.Union(bbr.ToGDI());
        }

        private void BuildDynamicButtonRectangle()
        {
            BBRectangleF bbr = ScreenTextArea;

            //the button width is measured with the body font so it doesn't shift around as the text changes.
            int iNeedWidth = 0;
            using (Graphics g = ActiveDocumentCanvas.CreateGraphics())
            {
                Font f = BBTheme.Theme.FontFactory.CreateBodyFont();

                iNeedWidth = (int)Math.Ceiling(g.MeasureString(CoreLoc.Translated.StrDynamic, f).Width);

                f.Dispose();
            }

            int iWidth = GADGET_MARGIN * 2 + TEXT_MARGIN * 2 + iNeedWidth + FontTextSize;
            int iHeight = BUTTON_SIZE;

            m_rDynamicButtonRect = new BBRectangle((int)bbr.X, (int)(bbr.Y + bbr.Height + 8), iWidth, iHeight);
        }
        #endregion

        #region Paint
        public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.Paint(pDocumentCanvas, pGraphics);

            //gadget
            if (m_bSupportsDynamic)
            {
                BuildDynamicButtonRectangle();

                using (IPDFBrush b1 = pGraphics.CreateBrush(BBTheme.Theme.UIBackgroundColor.ToBBColor()))
                {
                    pGraphics.FillRectangle(b1, (BBRectangleF)m_rDynamicButtonRect);
                }

                BBRectangle bbr = m_rDynamicButtonRect;
                bbr.Inflate(-(GADGET_MARGIN - ACTIVE_BORDER), -(GADGET_MARGIN - ACTIVE_BORDER));

                switch(m_eDynamicState)
                {
                    case DynamicButtonStateEnum.Hover:
                        using (IPDFBrush bHover = pGraphics.CreateBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor,BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity).ToBBColor()))
                        {
                            pGraphics.FillRectangle(bHover, (BBRectangleF)bbr);
                        }
                        break;
                    case DynamicButtonStateEnum.Pressed:
                        using (IPDFBrush bPressed = pGraphics.CreateBrush(ExtendedGraphics.CalculateColorBlend(BBTheme.Theme.UIBackgroundColor,BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity).ToBBColor()))
                        {
                            pGraphics.FillRectangle(bPressed, (BBRectangleF)bbr);
                        }
                        break;
                }

                BBRectangle bbrText = new BBRectangle(
                    m_rDynamicButtonRect.X + GADGET_MARGIN + TEXT_MARGIN,
                    m_rDynamicButtonRect.Y + GADGET_MARGIN,
                    m_rDynamicButtonRect.Width - (GADGET_MARGIN * 2) - (TEXT_MARGIN * 2),
                    m_rDynamicButtonRect.Height - (GADGET_MARGIN * 2) - 1 //for the lineheight
                    );

                int iTextSize = FormsUtil.ScaleUIHiRes(FontTextSize);
                Font f = BBTheme.Theme.FontFactory.CreateBodyFont(iTextSize);
                using (IBBFont pFont = pGraphics.PDFGraphicsFactory.CreateFont(f.FontFamily.Name, f.Size))
                {
                    using (IPDFBrush bText = pGraphics.CreateBrush(BBTheme.Theme.PrimaryTextColor.ToBBColor()))
                    {
                        pGraphics.DrawString(CoreLoc.Translated.StrDynamic, pFont, bText, bbrText, false, true);
                    }
                }
                f.Dispose();

                PDFSmoothingMode psmOld = pGraphics.SmoothingMode;
                PDFPixelOffsetMode ppomOld = pGraphics.PixelOffsetMode;
                pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                pGraphics.PixelOffsetMode = PDFPixelOffsetMode.Half;

                int iLength = (int)(iTextSize / 2.4);
                int iHalfHeight = (int)(iTextSize / 2);
                DrawTriangle(pGraphics, BBTheme.Theme.PrimaryTextColor.ToBBColor(), TriangleDirectionEnu.Down, new BBPoint(bbrText.Right - iLength, bbrText.Y + bbrText.Height /2 + iHalfHeight), iLength);

                pGraphics.SmoothingMode = psmOld;
                pGraphics.PixelOffsetMode = ppomOld;
            }
        }

        public static void DrawTriangle(APDFGraphics pGraphics, BBColor pColor, TriangleDirectionEnu pDirection, BBPoint pTip, int pLength)
        {
            IPDFPen p = pGraphics.CreatePen(pColor);
            switch (pDirection)
            {
                case TriangleDirectionEnu.Right:
                    for (int i = 0; i < pLength; i++)
                        pGraphics.DrawLine(p, pTip.X + i, pTip.Y - i - 0.1F, pTip.X + i, pTip.Y + i);
                    break;
                case TriangleDirectionEnu.Left:
                    for (int i = 0; i < pLength; i++)
                        pGraphics.DrawLine(p, pTip.X - i, pTip.Y - i - 0.1F, pTip.X - i, pTip.Y + i);
                    break;
                case TriangleDirectionEnu.Up:
                    for (int i = 0; i < pLength; i++)
                        pGraphics.DrawLine(p, pTip.X - i - 0.1F, pTip.Y + i, pTip.X + i, pTip.Y + i);
                    break;
                case TriangleDirectionEnu.Down:
                    for (int i = 0; i < pLength; i++)
                        pGraphics.DrawLine(p, pTip.X - i - 0.1F, pTip.Y - i, pTip.X + i, pTip.Y - i);
                    break;
                case TriangleDirectionEnu.DownRight:
                    for (int i = 0; i < pLength; i++)
                        pGraphics.DrawLine(p, pTip.X - i, pTip.Y, pTip.X - i, pTip.Y - (pLength - 1) + i - 0.1F);
                    break;
            }
            p.Dispose();
        }
        #endregion

        private enum DynamicButtonStateEnum
        {
            Normal,
            Hover,
            Pressed
        }
        #region Mouse Events

        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bSupportsDynamic && m_rDynamicButtonRect.Contains(e.Location.ToBB()) && !Locked)
            {
                m_eDynamicState = DynamicButtonStateEnum.Pressed;
                ActiveDocumentCanvas.Invalidate();
            }
            else
                base.MouseDownLeft(e, pAnnotation);
        }

        public override void MouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_oRichTextEditor.Enabled == false)
                return; //their mouse is over it...but we enable/disable it on-demand

            if (m_bSupportsDynamic && m_rDynamicButtonRect.Contains(e.Location.ToBB()) && !Locked)
            {
                if (m_oDynamicMenu == null)
                {
                    m_oDynamicMenu = new BBContextMenuStrip();
                    m_oDynamicMenu.Items.AddRange(
                        new ToolStripItem[] {
                        BuildDynamicItem(CoreLoc.Translated.StrUser, "&[User]"),
                        BuildDynamicItem(CoreLoc.Translated.StrFile, "&[File]"),
                        BuildDynamicItem(CoreLoc.Translated.StrFileWithoutExtension, "&[FileNoExt]"),
                        BuildDynamicItem(CoreLoc.Translated.StrHeaderFooterFileDataPath, "&[Path]"),
                        BuildDynamicItem(CoreLoc.Translated.StrColumnDate, "&[Date]"),
                        BuildDynamicItem(CoreLoc.Translated.StrTime, "&[Time]"),
                        new ToolStripSeparator(),
                        BuildDynamicItem(CoreLoc.Translated.StrDay1, "&[dd]"),
                        BuildDynamicItem(CoreLoc.Translated.StrMonthTwoDigit, "&[mm]"),
                        BuildDynamicItem(CoreLoc.Translated.StrMonthThreeLetter, "&[mmm]"),
                        BuildDynamicItem(CoreLoc.Translated.StrMonthFullName, "&[mmmm]"),
                        BuildDynamicItem(CoreLoc.Translated.StrYearTwoDigit, "&[yy]"),
                        BuildDynamicItem(CoreLoc.Translated.StrYearFourDigit, "&[yyyy]"),
                        new ToolStripSeparator(),
                        BuildDynamicItem(CoreLoc.Translated.StrHour, "&[HH]"),
                        BuildDynamicItem(CoreLoc.Translated.StrMinutes, "&[MM]"),
                        BuildDynamicItem(CoreLoc.Translated.StrSeconds, "&[SS]")});
                }

                m_oDynamicMenu.Show(ActiveDocumentCanvas, new Point(m_rDynamicButtonRect.X, m_rDynamicButtonRect.Bottom + 4));

            }
            else
            {
                base.MouseUpLeft(e, pAnnotation);
                if (m_eDynamicState != DynamicButtonStateEnum.Normal)
                {
                    m_eDynamicState = DynamicButtonStateEnum.Normal;
                    ActiveDocumentCanvas.Invalidate();
                }
            }
        }

        private ToolStripMenuItem BuildDynamicItem(string pText, string pKey)
        {
            NorraReltripMenuItem tsmi = new NorraReltripMenuItem(pText);
            tsmi.Tag = pKey;
            tsmi.Click += new EventHandler(tsmi_Click);
            return tsmi;
        }

        void tsmi_Click(object sender, EventArgs e)
        {
            string sTag = (sender as ToolStripMenuItem).Tag as string;
            m_oRichTextEditor.InsertText(sTag);
        }

        public override void MouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
        {
            if (m_bSupportsDynamic && m_rDynamicButtonRect.Contains(e.Location.ToBB()) && !Locked)
            {
                if (m_eDynamicState != DynamicButtonStateEnum.Hover)
                {
                    m_eDynamicState = DynamicButtonStateEnum.Hover;
                    pDocumentCanvas.Invalidate();
                }

                InputManager.SetDocumentViewCursor(Cursors.Arrow);
            }
            else
            {
                base.MouseMove(pDocumentCanvas, e, pAnnotation);
                if (m_bSupportsDynamic && m_eDynamicState != DynamicButtonStateEnum.Normal)
                {
                    m_eDynamicState = DynamicButtonStateEnum.Normal;
                    pDocumentCanvas.Invalidate();
                }
            }
        }
        #endregion
        #endregion
    }
}
