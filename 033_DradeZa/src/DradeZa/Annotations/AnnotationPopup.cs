/*
 * Implements the pop-up note window that belongs to a markup annotation. The window's open state
 * is read from the "Open" entry in ParseData and written back in RebuildData, and GetData and
 * SetData move that field between the XData dictionary and the main dictionary. RefreshParent
 * resolves the stored "Parent" reference to a markup annotation on the same page and links the two
 * both ways. Draw needs both an open state and a resolved parent: it clamps the window inside the
 * crop box, fills a title bar in the parent's filter color with its subject, title and date, and
 * renders the parent's rich text in the body. GetRect turns the stored box into drawing
 * coordinates for the combined page and view rotation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Fonts.Cache;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Tags;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.RichText.Fragments;
using Mirilix.Fonts;
using Mirilix.Properties;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Defines objects that are a pop-up style display which are associated with a markup 
    /// annotation type, specifically comments and notes. 
    /// </summary>
    public class AnnotationPopup : Annotation
    {
        public const string NAME = "DradeZa.Annotations.AnnotationPopup";
        /// <summary>
        /// Grab margin in screen units. GetSelectableRegion divides it by the scale, so at pScale 2
        /// the region grows by 3 page units on each side. Draw uses three times this value, 18
        /// units, for the resize grip.
        /// </summary>
        public const int POPUP_RESIZE_RADIUS = 6;
        /// <summary>
        /// Gets the <c>AnnotationTypeEnu</c> type of this <c>Annotation</c>.
        /// </summary>
        /// <value>
        /// The <c>AnnotationTypeEnu</c> type of this <c>Annotation</c>.
        /// </value>
        /// <remarks>
        /// <para>
        /// This value will always be consistent among all <c>Annotation</c>
        /// derived classes and set it's initial value in the base classes
        /// constructors. Derived classes will use <c>AnnotationTypeEnu.UserDefined</c>
        /// for this value.
        /// </para>
        /// </remarks>
        public override AnnotationTypeEnu TYPE
        {
            get
            {
                return AnnotationTypeEnu.Popup;
            }
        }

        internal AnnotationPopup(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
        }

        internal AnnotationPopup(Document pDoc, Page pParent)
            : base(pDoc, pParent)
        {
        }

        public override bool ReadOnly
        {
            get
            {
                // For a remote document the popup is editable only when it has a parent whose
                // CreatorID matches the remote user's ID and the base does not already report
                // read-only. A temporary remote document is always read-only.
                if (m_oDoc.IsRemote)
                    return !(m_oParent != null && m_oParent.CreatorID == m_oDoc.RemoteDocument.UserID) || base.ReadOnly;
                else if (m_oDoc.IsTempRemote)
                    return true;
                return base.ReadOnly;
            }
        }

        /// <summary>
        /// Filled by RefreshParent or the PopupParent setter. Draw shows nothing while it is null,
        /// and RebuildData writes the "Parent" entry from it.
        /// </summary>
        private AnnotationMarkup m_oParent;
        public AnnotationMarkup PopupParent
        {
            get { return m_oParent; }
            set { m_oParent = value; }
        }

        /// <summary>
        /// Taken from the "Open" entry by ParseData, where a missing or non-boolean entry means
        /// closed. Draw renders content only when this is true.
        /// </summary>
        private bool m_bOpen;
        public bool Open
        {
            get { return m_bOpen; }
            set { m_bOpen = value; }
        }

        /// <summary>
        /// Exposes the base rectangle box unchanged, with no rotation or scale conversion applied.
        /// </summary>
        public RectangleF Rectangle
        {
            get { return m_rRectBox; }
            set { m_rRectBox = value; }
        }

        /// <summary>
        /// Returns the preferences description of this annotation.
        /// </summary>
        public override string DisplayText
        {
            get
            {
                return Resources.MsgDisplayPopup;
            }
        }

        /// <summary>
        /// Gets whether or not this anntoation is "invisible", which, for the purpose of
        /// PDF, includes the Invisible and NoView flags.
        /// </summary>
        /// <remarks>
        /// This will always return <c>false</c> because that flag handling was disabled.
        /// </remarks>
        /// <value>
        /// Whether or not this anntoation is "invisible"
        /// </value>
        protected override bool Invisible
        {
            get
            {
                // Returning false means the Invisible and NoView flags never hide a popup through
                // this property.
                return false;
            }
        }

        /// <summary>
        /// <para>
        /// This wil take the XData dictionary (if it exists) and convert it expected fields.
        /// </para>
        /// </summary>
        /// <param name="pDict"></param>
        /// <param name="pGetDataFlgs">Exclusion list of keys.</param>
        /// <returns></returns>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            // Moves "Open" out of XData before the base reads the dictionary, so ParseData finds
            // it as a normal entry.
            MoveXDataField(pDict, "Open");
            return base.GetData(pDict, pGetDataFlgs);
        }

        /// <summary>
        /// This attempts to move the fields back into the XData dictionary.
        /// </summary>
        /// <param name="pDict"></param>
        internal override void SetData(PDFDictionary pDict)
        {
            // Mirrors GetData by putting "Open" back into XData before the base stores the
            // dictionary.
            SetXDataField(pDict, "Open");
            base.SetData(pDict);
        }

        protected override void CreateDefault()
        {
            // The base defaults are created first, so the Subtype set next replaces any Subtype
            // the base wrote.
            base.CreateDefault();
            // set the subtype of this PDF Dictionary
            m_oPDFDict["Subtype"] = new PDFName("Popup", false);
        }

        /// <summary>
        /// Finds a selection region that extends beyond the rectangle region by the resize radius.
        /// </summary>
        /// <param name="pDocRotation">The amount, in degrees, that has been added to the document rotation.</param>
        /// <param name="pScale">The amount, in percentage, that has been added to the scale.</param>
        /// <param name="pBaseScale">The base scale.</param>
        /// <returns>The selectable region.</returns>
        public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
        {
            RectangleF oRect = GetRect(pDocRotation, pScale, pBaseScale);
            // Dividing by the scale keeps the margin a fixed size on screen: 6 units at scale 1
            // and 3 units at scale 2.
            float fOffset = POPUP_RESIZE_RADIUS / pScale;
            oRect.Inflate(fOffset, fOffset);
            return new Region(oRect);
        }

        protected override RectangleF GetRect(RectangleF pRect, int pDocRotation, float pScale, float pBaseScale)
        {
            RectangleF rect = pRect;
            // The ratio of view scale to base scale sets the size, because width and height are
            // divided by it. For example, a 100x50 box at ratio 2 becomes 50x25.
            float scale = pScale / pBaseScale;
            /*         0
             *      _     _
             *   90| |   | |270
             *      -     -
             *       180
             *       
             * Rotating by 90 means we go the width, because the height is negative. 
             * Zero doesn't need anything. 180 needs to add the width. 
             **/
            rect.Height = rect.Height / scale;
            rect.Width = rect.Width / scale;

            // The page's own rotation and the view rotation are summed. Any result other than 90,
            // 180 or 270 takes the default branch.
            switch ((m_oPage.Rotate + pDocRotation) % 360)
            {
                case 90:    // move up 1 height
                    // Shifts Y by the original height (scaled height times ratio), then swaps
                    // width and height for the sideways view.
                    rect.Y += rect.Height * scale;
                    rect = new RectangleF(rect.X, rect.Y, rect.Height, rect.Width);
                    break;
                case 180:   // move up 1 height, move left 1 width
                    // A half turn moves the box left by its scaled width as well as down by its
                    // original height, without swapping sides.
                    rect.X -= rect.Width;
                    rect.Y += rect.Height * scale;
                    break;
                case 270:   // uses the width as the height, swaps width and height, moves 1 height to left, and 1 width up
                    // Moves left by the scaled height and adjusts Y by the original height minus
                    // the scaled width before swapping the sides. For example, with 50x25 scaled
                    // at ratio 2, X decreases by 25 and Y grows by 50 - 50 = 0.
                    rect.X -= rect.Height;
                    rect.Y += rect.Height * scale - rect.Width;
                    rect = new RectangleF(rect.X, rect.Y, rect.Height, rect.Width);
                    break;
                default:    // zero, move up 1 height
                            // we are left as is
                    rect.Y += (rect.Height * scale) - rect.Height;
                    break;
            }

            return rect;
        }
        

        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            // set the opened field
            PDFBool oOpen = m_oPDFDict["Open"] as PDFBool;
            // A missing or non-boolean entry leaves the popup closed.
            m_bOpen = oOpen != null ? oOpen.Value : false;
        }

        /// <summary>
        /// The parent is written as its dictionary content and "Open" is stored only when true. A
        /// missing key therefore reads back as closed in ParseData, and the base rebuild runs last
        /// over the updated dictionary.
        /// </summary>
        protected override void RebuildData()
        {
            // Parent
            if (m_oParent == null)
                m_oPDFDict.Remove("Parent");
            else
                m_oPDFDict["Parent"] = m_oParent.CreateDictContent();

            // set open
            if (!m_bOpen)
                m_oPDFDict.Remove("Open");
            else
                m_oPDFDict["Open"] = new PDFBool(m_bOpen);

            base.RebuildData();
        }

        /// <summary>
        /// Refresh references to this popup.
        /// </summary>
        internal void RefreshParent()
        {
            // The parent is expected as a cross-reference pointer and is looked up among this
            // page's annotations. A pointer to something other than a markup annotation also
            // leaves the parent null, through the "as" cast.
            PDFXRefPtr oPtr = m_oPDFDict["Parent"] as PDFXRefPtr;
            if (oPtr != null)
            {
                m_oParent = m_oPage.GetAnnotation(oPtr) as AnnotationMarkup;
                // Sets the back-link so the parent's Popup points to this instance.
                if (m_oParent != null)
                    m_oParent.Popup = this;
            }
            else
            {
                m_oParent = null;
            }
        }

        public override bool Draw(APDFGraphics pPDFGraphics, RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim, bool pNoSmoothing)
        {
            // A closed popup, or one without a parent, draws nothing but still reports success.
            if (Open && m_oParent != null)
            {
                try
                {
                    // Paired with FinalizeGS in the finally block, so the graphics state is closed
                    // even if drawing throws.
                    pPDFGraphics.InitializeGS(pScale);

                    RectangleF x = GetRect(pRotation, pScale, pBaseScale);

                    RectangleF oClampRect = m_oPage.CropBox;
                    // The window is kept 36 units inside the crop box. For a crop right edge of
                    // 612 and a window right edge of 600, the overshoot is 600 - 576 = 24, so the
                    // window shifts 24 left.
                    const float fPopupBuffer = 36f;

                    float fRightBoundDiff = x.Right - (oClampRect.Right - fPopupBuffer);
                    // Right overshoot is checked first. A window wider than the crop box minus
                    // both margins ends up with its right edge on the margin.
                    if (x.Right > oClampRect.Right - fPopupBuffer)
                        x.Offset(-fRightBoundDiff, 0);
                    else if (x.Left < oClampRect.Left + fPopupBuffer)
                        x.Offset((oClampRect.Left + fPopupBuffer) - x.Left, 0);

                    float fBottomBound = x.Bottom - (oClampRect.Bottom - fPopupBuffer);
                    // The same clamp applied vertically, with the bottom edge taking priority over
                    // the top edge.
                    if (x.Bottom > oClampRect.Bottom - fPopupBuffer) // if it's too low on the page, or
                        x.Offset(0, -fBottomBound); // if it's off the bottom of the page, drop it down
                    else if (x.Top < oClampRect.Top + fPopupBuffer)
                        x.Offset(0, (oClampRect.Top + fPopupBuffer) - x.Top);

                    // Title bar height. It doubles to 31.6 when author and date get their own
                    // second line.
                    float fPopupTitleWidth = 15.8f;
                    if (PreferenceKeg.ShowAuthorAndDateInPopups)
                        fPopupTitleWidth *= 2f;

                    float y1 = x.Top + x.Height / 2;
                    // Mirrors Y about y1, the window's vertical center, mapping y to 2*y1 - y. The
                    // rectangle lands on itself while text and the grip draw in flipped
                    // coordinates.
                    Matrix tf = new Matrix(1, 0, 0, -1,
                                                0,
                                                y1 * 2);
                    PointF ptCenter = GraphicUtil.FindCenter(x);
                    // Undoes the page rotation around the window's center. For 90 or 270 degrees,
                    // the rectangle is rebuilt with its sides swapped around the same center.
                    tf.RotateAt(-m_oPage.Rotate, ptCenter);
                    if (m_oPage.Rotate % 180 == 90)
                        x = new RectangleF(ptCenter.X - x.Height / 2.0f, ptCenter.Y - x.Width / 2.0f, x.Height, x.Width);

                    pPDFGraphics.MultiplyTransform(tf);
                    // Converts the percentage preference to an alpha byte: 50 percent gives 127.5,
                    // truncated to 127. It applies only to the two fills, and full opacity is
                    // restored before the outline is drawn.
                    int fillAlpha = (int)((PreferenceKeg.PrintPopupsOpacity / 100f) * 255);
                    pPDFGraphics.FillOpacity = (byte)fillAlpha;
                    pPDFGraphics.DoTransparencyChange();
                    Color FilterColor = m_oParent.FilterColor;
                    pPDFGraphics.FillColor = FilterColor;

                    RectangleF rectTitle = new RectangleF(x.X, x.Top, x.Width, fPopupTitleWidth);
                    pPDFGraphics.FillRectangle(rectTitle);
                    pPDFGraphics.FillColor = Color.White;
                    RectangleF rectBody = new RectangleF(x.X, x.Top + fPopupTitleWidth, x.Width, x.Height - fPopupTitleWidth);
                    pPDFGraphics.FillRectangle(rectBody);
                    pPDFGraphics.FillOpacity = 0xFF;
                    pPDFGraphics.DoTransparencyChange();
                    IPDFPen oOutlinePen = pPDFGraphics.CreatePen(PDFColors.Black);
                    pPDFGraphics.DrawRectangle(oOutlinePen, x);
                    pPDFGraphics.DrawLine(oOutlinePen, x.X, x.Top + fPopupTitleWidth, x.X + x.Width, x.Top + fPopupTitleWidth);
                    oOutlinePen.Dispose();

                    // Title text is white on a dark filter color and black otherwise, so it stays
                    // readable on the parent's color.
                    bool bIsDarkTitle = ColorUtil.IsDark(FilterColor);
                    IPDFBrush oBrush = pPDFGraphics.CreateBrush(bIsDarkTitle ? Color.White : Color.Black);
                    string sTitle = m_oParent.Subject;
                    string sAuthor = m_oParent.Title;
                    // Subject and title are joined only to choose a font. Each distinct character
                    // is checked once, starting from Helvetica, and every match replaces the
                    // current font, so later characters are tested against the replacement.
                    StringBuilder tt = new StringBuilder();
                    if (!string.IsNullOrEmpty(sTitle))
                        tt.Append(sTitle);
                    if (!string.IsNullOrEmpty(sAuthor))
                        tt.Append(sAuthor);
                    FontItem.AFontItem fns = m_oDoc.Documents.FontCache.Helvetica;
                    string ttt = tt.ToString();
                    HashSet<char> vs = new HashSet<char>();
                    foreach (char ch in ttt)
                    {
                        if (!vs.Contains(ch))
                        {
                            vs.Add(ch);
                            FontItem.AFontItem fn_new;
                            if (m_oDoc.Documents.FontCache.TryFindBetterFont(fns, ch, out fn_new))
                                fns = fn_new;
                        }
                    }
                    AFont ft = fns.Font;
                    // Saved so each text draw can translate to its baseline and scale by 12 for
                    // the font size, then restore this transform.
                    Matrix tm = pPDFGraphics.Transform;
                    if (!string.IsNullOrEmpty(sTitle))
                    {
                        // Subject baseline sits 12 units below the top, 2 units in from the left.
                        pPDFGraphics.TranslateTransform(x.X + 2, x.Y + 12);
                        pPDFGraphics.ScaleTransform(12, 12);
                        FontRenderer.DrawString(pPDFGraphics, ft, oBrush, m_oParent.Subject, 12);
                        pPDFGraphics.Transform = tm;
                    }
                    if (!String.IsNullOrEmpty(sAuthor))
                    {
                        // The measured width is multiplied by 12 to match the scale transform. It
                        // right-aligns the author 2 units from the right edge when author and date
                        // are not shown on a second line.
                        float fStrlenAuthor = FontRenderer.MeasureStringWidth(ft, sAuthor, 12) * 12;
                        if (PreferenceKeg.ShowAuthorAndDateInPopups)
                        {
                            // With the preference on, the author moves to the left of the second
                            // line, half a title height lower. The parent's creation date and time
                            // are right-aligned on that same line.
                            pPDFGraphics.TranslateTransform(x.X + 2, x.Y + fPopupTitleWidth / 2f + 12);
                            pPDFGraphics.ScaleTransform(12, 12);
                            FontRenderer.DrawString(pPDFGraphics, ft, oBrush, sAuthor, 12);
                            pPDFGraphics.Transform = tm;

                            string sDate = string.Format("{0} {1}", m_oParent.CreationDate.ToShortDateString(), m_oParent.CreationDate.ToShortTimeString());
                            float fStrlenDate = FontRenderer.MeasureStringWidth(ft, sDate, 12) * 12;

                            pPDFGraphics.TranslateTransform(x.Right - fStrlenDate - 2, x.Y + fPopupTitleWidth / 2f + 12);
                            pPDFGraphics.ScaleTransform(12, 12);
                            FontRenderer.DrawString(pPDFGraphics, ft, oBrush, sDate, 12);
                        }
                        else
                        {
                            pPDFGraphics.TranslateTransform(x.Right - fStrlenAuthor - 2, x.Y + 12);
                            pPDFGraphics.ScaleTransform(12, 12);
                            FontRenderer.DrawString(pPDFGraphics, ft, oBrush, sAuthor, 12);
                        }
                        pPDFGraphics.Transform = tm;
                    }
                    oBrush.Dispose();
                    PDFRichText oRichText = m_oParent.RichText;
                    SmoothingMode oSmoothingMode = pPDFGraphics.SmoothingMode;
                    // The body shows the parent's rich text in editor display mode. Its preferred
                    // height, compared with the body height, decides whether the resize grip
                    // appears.
                    DeviceRTRenderer oRenderer = new DeviceRTRenderer(oRichText, rectBody, ARTRenderer.DisplayModeEnu.Editor, pPDFGraphics);
                    SizeF szPreferred = oRenderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);
                    bool bNeedsResizeIndicator = szPreferred.Height > rectBody.Height;
                    // Clipping to the body cuts off overflowing text and also confines the grip to
                    // the body area.
                    pPDFGraphics.ClipPath = pPDFGraphics.CreateClipPath(rectBody);
                    oRenderer.Render(ARTRenderer.RenderModeEnu.Normal);
                    if (bNeedsResizeIndicator)
                    {
                        // The grip is an 18-unit square at the window's bottom-right corner. Two
                        // light gray triangles fill its two halves, and a gray path traces two of
                        // its edges.
                        const float width = POPUP_RESIZE_RADIUS * 3f;
                        IPDFGraphicsPath oMoveIcon = pPDFGraphics.CreateGraphicsPath();
                        oMoveIcon.AddLines(new PointF[] { new PointF(x.Right - width, x.Bottom - width), new PointF(x.Right, x.Bottom - width), new PointF(x.Right - width, x.Bottom) });
                        var brush = pPDFGraphics.CreateBrush(PDFColors.LightGray);
                        try
                        {
                            pPDFGraphics.FillPath(brush, oMoveIcon);
                        }
                        finally
                        {
                            brush?.Dispose();
                        }

                        oMoveIcon.Dispose();
                        oMoveIcon = pPDFGraphics.CreateGraphicsPath();
                        oMoveIcon.AddLines(new PointF[] { new PointF(x.Right - width, x.Bottom), new PointF(x.Right, x.Bottom - width), new PointF(x.Right, x.Bottom) });
                        var iter = pPDFGraphics.CreateBrush(PDFColors.LightGray);
                        try
                        {
                            pPDFGraphics.FillPath(iter, oMoveIcon);
                        }
                        finally
                        {
                            iter?.Dispose();
                        }
                        oMoveIcon.Dispose();
                        oMoveIcon = pPDFGraphics.CreateGraphicsPath();
                        oMoveIcon.AddLines(new PointF[] { new PointF(x.Right - width, x.Bottom), new PointF(x.Right - width, x.Bottom - width), new PointF(x.Right, x.Bottom - width) });
                        IPDFPen oGripPen = pPDFGraphics.CreatePen(PDFColors.Gray);
                        pPDFGraphics.DrawPath(oGripPen, oMoveIcon);
                        oGripPen.Dispose();
                        oMoveIcon.Dispose();
                    }
                    // Removes the body clip and restores the smoothing mode saved before
                    // rendering, so later drawing on the same graphics is unaffected.
                    pPDFGraphics.ResetClip();
                    pPDFGraphics.SmoothingMode = oSmoothingMode;
                }
                finally
                {
                    pPDFGraphics.FinalizeGS();
                }
            }
            // Reports success even when the popup is closed or has no parent and nothing was
            // drawn.
            return true;
        }
    }
}
