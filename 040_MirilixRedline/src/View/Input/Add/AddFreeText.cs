/*
 * Lets the user place free text, callout, typewriter and flag annotations on the active PDF page.
 * Box and callout modes rely on the inherited drag-a-rectangle behaviour. Typewriter and flag
 * modes take over the left mouse-down and place from a single point. Every path snaps the input to
 * PDF coordinates, creates the annotation on the active page, copies the style of the last
 * selected free text if there is one, and then passes the annotation and its rectangle to
 * OpenEditor. OpenEditor switches the editor into rich-text editing and chooses which add mode to
 * return to afterwards. BuildTempAnnotation can set a styled template annotation as the selection
 * so that later additions inherit its look, and Paint draws the drag preview from that same
 * selected annotation.
 */
namespace Mirilix.Redline.View.Input.Add
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Mirilix.Redline.Properties;
    using Mirilix.Redline.View.DocumentTab.PDFTab;
    using Mirilix.Redline.View.Input.Edit;
    using Mirilix.Redline.View.Input.Select;
    using DradeZa.Annotations;
    using DradeZa.Fonts.RichText;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using RichTextStyle = DradeZa.Fonts.RichText.PDFRichText.RichTextStyleSetEnu;
    using LineStyle = DradeZa.Annotations.Annotation.LineEndEnum;

    /// <summary>
    /// Interaction that adds a free text, callout, typewriter or flag annotation.
    /// </summary>
    public class AddFreeText : SelectRectangle, IAddAnnotation
    {
        #region Constants

        /// <summary>
        /// The width of the text box that is created by default for callouts
        /// or text boxes.
        /// </summary>
        public const float TEXT_BOX_WIDTH = 126f;

        /// <summary>
        /// The height of the text box that is created by default for callouts
        /// or text boxes.
        /// </summary>
        public const float TEXT_BOX_HEIGHT = 72f;

        /// <summary>The initial height of a flag, in pdf coordinates.</summary>
        public const float FLAG_HEIGHT = 18f;

        /// <summary>The initial width of a flag, in pdf coordinates.</summary>
        public const float FLAG_WIDTH = 144f;

        #endregion

        #region Member Variables

        /// <summary>
        /// The cursor used when adding a free text box.
        /// </summary>
        private Cursor m_FreeTextCursor;

        /// <summary>
        /// The cursor used when adding a callout text box.
        /// </summary>
        private Cursor m_CalloutCursor;

        /// <summary>The cursor used when adding a typewriter.</summary>
        private Cursor m_oTypewriterCursor;

        /// <summary>The cursor used when adding a flag.</summary>
        private Cursor m_oFlagCursor;

        /// <summary>
        /// A value indicating which style of free text box should be added to the page.
        /// </summary>
        private AnnotationFreeText.FreeTextTypeEnu m_FreeTextType;

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of an AddFreeText interaction.
        /// </summary>
        /// <param name="pRedline"></param>
        public AddFreeText(Redline pRedline, AnnotationFreeText.FreeTextTypeEnu pFreeTextType) : base(pRedline)
        {
            // Three cursors are loaded from cursor resources once per instance, while the flag
            // cursor is taken from DefaultInteraction. The Cursor property only chooses among
            // these fields, so nothing is loaded on each mouse move.
            m_FreeTextCursor = DefaultInteraction.LoadCursor("FreeText.cur");
            m_CalloutCursor = DefaultInteraction.LoadCursor("Callout.cur");
            m_oTypewriterCursor = DefaultInteraction.LoadCursor("Typewriter.cur");
            m_oFlagCursor = DefaultInteraction.FlagCursor;

            // The free text type is fixed for the life of this instance. Every later branch
            // (Message, Cursor, MouseDownLeft, InvalidRectInflationValue, OpenEditor) reads it, so
            // a different kind of annotation needs a new interaction.
            m_FreeTextType = pFreeTextType;

            // The base SelectRectangle raises OnSelectRectangle when the user finishes dragging.
            // This handler is how the box and callout modes learn the final rectangle. Typewriter
            // and flag modes never reach it, because MouseDownLeft does not call the base for
            // them.
            this.OnSelectRectangle += new SelectRectangleHandler(AddFreeText_OnSelectRect);
        }//end:AddFreeText()

        /// <summary>
        /// Called when a rectangle has been selected using the select
        /// rectangle interaction.
        /// </summary>
        /// <param name="pRectangle">The selected rectangle</param>
        private void AddFreeText_OnSelectRect(Rectangle pRectangle, bool pBool)
        {
            // Widens the integer screen rectangle to RectangleF and forwards it to the overload
            // that does the work. The boolean argument from the event is ignored.
            AddFreeText_OnSelectRect((RectangleF)pRectangle);
        }//end:AddFreeText_OnSelectRect()
        #endregion

        #region Methods
        /// <summary>
        /// If this is a typewriter/flag, override default behavior so it just goes into the select rectangles normal state
        /// </summary>
        /// <param name="e">Mouse args</param>
        public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
        {
            // Typewriter and flag annotations are placed with one click, so the base drag logic is
            // skipped entirely and the click point, still in screen pixels, goes straight to the
            // point-based placement method.
            if (m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter)
            {
                AddTypewriter_OnSelectRect(new PointF(e.X, e.Y));
            }
            else if (m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Flag)
            {
                AddFlag_OnSelectRect(new PointF(e.X, e.Y));
            }
            else
            {
                // Free text and callout modes start the normal rectangle drag. The annotation
                // under the cursor is passed through unchanged.
                base.MouseDownLeft(e, pAnnotation);
            }
        }//end:MouseDownLeft()
        #endregion

        #region Select Rectangle Overrides
        /// <summary>
        /// Message to display in the statusbar when this interaction is active.
        /// </summary>
        public override string Message
        {
            get
            {
                // There is no Flag case here, so flag mode falls through and shows the free text
                // status message.
                switch (m_FreeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                        return Resources.MessageFreeText();
                    case AnnotationFreeText.FreeTextTypeEnu.Callout:
                        return Resources.MessageCallout();
                    case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                        return Resources.MessageTypewriter();
                }
                // Fallback for Flag and for any other enum value.
                return Resources.MessageFreeText();
            }
        }//end:Message()

        /// <summary>
        /// Inidicates that the rectangle selected should be snapped to the grid.
        /// </summary>
        protected override bool SupportSnapToGrid
        {
            // Makes the inherited rectangle selection snap to the grid. The placement methods also
            // snap points and rectangles through the snap manager after converting to PDF space.
            get { return true; }
        }//end:SupportSnapToGrid

        /// <summary>
        /// Sets the cursor associated with this interaction.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                // Any enum value without a case gets the free text cursor.
                switch (m_FreeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                        return m_FreeTextCursor;
                    case AnnotationFreeText.FreeTextTypeEnu.Callout:
                        return m_CalloutCursor;
                    case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                        return m_oTypewriterCursor;
                    case AnnotationFreeText.FreeTextTypeEnu.Flag:
                        return m_oFlagCursor;
                }
                return m_FreeTextCursor;
            }//end:get
        }//end:Cursor
        #endregion

        #region Base Class Overrides
        /// <summary>
        /// Indicates if this interaction allows for an annotation to be selected
        /// on the current page.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            // Returning false keeps clicks in this mode from selecting existing annotations, so a
            // click over one still starts a new placement.
            get { return false; }
        }//end:AllowAnnotationSelection

        /// <summary>
        /// If true and an annotation is selected, the selection point will be drawn.
        /// </summary>
        public override bool DrawAnnotationSelection
        {
            get { return false; }
        }//end:DrawAnnotationSelection
        #endregion

        #region Events
        /// <summary>
        /// Called when a flag free text point has been selected using the free text interaction.
        /// </summary>
        /// <param name="pPoint">The selected point</param>
        private void AddFlag_OnSelectRect(PointF pPoint)
        {
            // The screen point is converted to PDF space first and then snapped, so the flag
            // rectangle below is computed in page units.
            DocumentView oDocView = ActiveDocumentView;
            pPoint = m_oRedline.GetSnapManager().GetSnapPointPDF(oDocView, oDocView.ScreenToPDF(pPoint));

            ViewManager oViewManager = oDocView.ViewManager;
            // If the view manager is in its quick-hidden state, packages are unhidden and shown
            // again before the flag is created.
            if (oViewManager.IsQuickHidden())
            {
                oViewManager.SetHidePackages(false);
                m_oRedline.ShowPackages(oViewManager);
            }

            AnnotationFreeText oAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.FreeTextFlag) as AnnotationFreeText;
            // The new flag takes its data from the last selected free text annotation, if there is
            // one, so FlagDirection below already reflects that style.
            if (m_oRedline.GetLastItemSelected() as AnnotationFreeText != null)
            {
                AnnotationFreeText oTemp = m_oRedline.GetLastItemSelected() as AnnotationFreeText;
                oAnnot.SetData(oTemp.GetData());
            }

            // Rotate modulo 360 maps values such as 450 to 90. A negative or non-right-angle
            // result matches no case here and falls to the default layout below.
            int iRotation = m_oRedline.ActivePage.Rotate % 360;
            // A right-pointing flag is laid out as if the page were turned a further 180 degrees.
            // Example: rotation 0 becomes 180, so the box extends to the left of the point instead
            // of the right.
            if (oAnnot.FlagDirection == AnnotationFreeText.FlagDirectionEnu.Right)
            {
                switch (iRotation)
                {
                    case 0:
                        iRotation = 180;
                        break;
                    case 180:
                        iRotation = 0;
                        break;
                    case 90:
                        iRotation = 270;
                        break;
                    case 270:
                        iRotation = 90;
                        break;
                }
            }

            // The 9f offset is half of FLAG_HEIGHT, so the flag's short side is centred on the
            // click and its long side starts at the click. Example at rotation 0 with the point at
            // (100,200): the rectangle is (109,191) with size 144 by 18.
            RectangleF oRect;
            switch (iRotation)
            {
                // At 90 and 270 degrees, width and height are swapped so the 144-unit length runs
                // along the page's Y axis.
                case 90:
                    oRect = new RectangleF(pPoint.X - 9f,
                        pPoint.Y + 9f,
                        FLAG_HEIGHT,
                        FLAG_WIDTH);
                    break;
                case 180:
                    oRect = new RectangleF(pPoint.X - FLAG_WIDTH - 9f,
                        pPoint.Y - 9f,
                        FLAG_WIDTH,
                        FLAG_HEIGHT);
                    break;
                case 270:
                    oRect = new RectangleF(pPoint.X - 9f,
                        pPoint.Y - FLAG_WIDTH - 9f,
                        FLAG_HEIGHT,
                        FLAG_WIDTH);
                    break;
                // Covers rotation 0 and any unmatched rotation value.
                default:
                    oRect = new RectangleF(pPoint.X + 9f,
                        pPoint.Y - 9f,
                        FLAG_WIDTH,
                        FLAG_HEIGHT);
                    break;
            }
            OpenEditor(oAnnot, oRect);
        }//end:AddFlag_OnSelectRect()

        /// <summary>
        /// Called when a typewriter point has been selected using the free text interaction.
        /// </summary>
        /// <param name="pPoint">The selected point</param>
        private void AddTypewriter_OnSelectRect(PointF pPoint)
        {
            DocumentView oDocView = ActiveDocumentView;
            // Same order as the flag path: convert screen to PDF, then snap, so the offsets below
            // are in page units.
            pPoint = m_oRedline.GetSnapManager().GetSnapPointPDF(oDocView, oDocView.ScreenToPDF(pPoint));

            // Starts as a zero-size rectangle at the snapped point. Each rotation case then moves
            // its corner and sets its size. A rotation that matches no case leaves it empty.
            RectangleF oRect = new RectangleF(pPoint, SizeF.Empty);
            float fBorderWidth = 0;
            // These defaults are used when no free text is selected. Otherwise the selected
            // annotation's border width and default font size drive the sizing.
            float fFontSize = 12.0f;

            AnnotationFreeText oAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.Typewriter) as AnnotationFreeText;
            if (m_oRedline.GetLastItemSelected() as AnnotationFreeText != null)
            {
                AnnotationFreeText oTemp = m_oRedline.GetLastItemSelected() as AnnotationFreeText;
                fBorderWidth = oTemp.BorderWidth;
                fFontSize = oTemp.RichText.DefaultFontSize;
                oAnnot.SetData(oTemp.GetData());
            }

            // The box leaves 5 units plus the border on each side. The vertical offset adds the 15
            // percent line spacing above the font size. Example with font 12 and border 0: offset
            // 5, offsetY 6.8, width 10, height 23.8.
            float fTypewriterOffset = 5 + fBorderWidth;
            float fTypewriterOffsetY = fTypewriterOffset + ((fFontSize * 1.15f) - fFontSize);
            float fTypewriterWidth = 2f * fTypewriterOffset;
            float fTypewriterHeight = (2f * fTypewriterOffset) + (fFontSize * 1.15f);

            int iRotation = m_oRedline.ActivePage.Rotate % 360;
            switch (iRotation)
            {
                // Unrotated: the point sits 5 units in from the left and 6.8 units up, with the
                // example numbers, inside a 10 by 23.8 box.
                case 0:
                    oRect.X -= fTypewriterOffset;
                    oRect.Y -= fTypewriterOffsetY;
                    oRect.Width = fTypewriterWidth;
                    oRect.Height = fTypewriterHeight;
                    break;
                // At 180 degrees the same margins are measured from the opposite corner, so the
                // point stays at the same place relative to the rotated text baseline.
                case 180:
                    oRect.X -= fTypewriterWidth - fTypewriterOffset;
                    oRect.Y -= fTypewriterHeight - fTypewriterOffsetY;
                    oRect.Width = fTypewriterWidth;
                    oRect.Height = fTypewriterHeight;
                    break;
                // At 90 and 270 degrees width and height swap, and the offsets move to the other
                // axis.
                case 90:
                    oRect.X -= fTypewriterHeight - fTypewriterOffsetY;
                    oRect.Y -= fTypewriterOffset;
                    oRect.Width = fTypewriterHeight;
                    oRect.Height = fTypewriterWidth;
                    break;
                case 270:
                    oRect.X -= fTypewriterOffsetY;
                    oRect.Y -= fTypewriterWidth - fTypewriterOffset;
                    oRect.Width = fTypewriterHeight;
                    oRect.Height = fTypewriterWidth;
                    break;
            }

            OpenEditor(oAnnot, oRect);
        }//end:AddTypewriter_OnSelectRect()

        /// <summary>
        /// The amount by which the invalidated rectangle is inflated; callouts need more room.
        /// </summary>
        protected override int InvalidRectInflationValue
        {
            get
            {
                // A callout's leader line and line-end symbol are drawn outside the dragged box in
                // Paint, so the invalidated area is inflated by 32 instead of the base amount to
                // avoid leaving trails.
                if (m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
                    return 32;
                else
                    return base.InvalidRectInflationValue;
            }
        }


        /// <summary>
        /// Called whe the user is setting up the callout
        /// </summary>
        /// <param name="pPoint"></param>
        private List<PointF> UpdateCalloutPoints(AnnotationFreeText pAnnotation, PointF pPoint, ref RectangleF oRect)
        {

            // Fills a list with exactly three points: index 0 is the anchor at the dragged corner
            // nearest the point, index 1 is where the leader meets the text box, and index 2 is a
            // knee midway between them. As a side effect, oRect is shrunk through ref to the text
            // box in the opposite corner.
            List<PointF> oPoints = new List<PointF>();

            //get default values
            float fDefaultHeight = pAnnotation.GetDefaultSingleLineHeight();

            float fCalloutWidth;
            float fCalloutHeight;
            // Only 90 and 270 have their own branch. 0, 180 and any other value use the default
            // branch.
            int iRotation = (m_oRedline.ActivePage.Rotate % 360);
            switch (iRotation)
            {
                default:
                    {
                        //get callout base onto default dimensions
                        fCalloutWidth = AddFreeText.TEXT_BOX_WIDTH;
                        // The text box uses the default width and a single line of height, but
                        // each is capped at half of the dragged rectangle so the leader keeps at
                        // least half the span.
                        fCalloutHeight = fDefaultHeight;

                        if (AddFreeText.TEXT_BOX_WIDTH > oRect.Width / 2.0f)
                        {
                            fCalloutWidth = oRect.Width / 2.0f;
                        }
                        if (fDefaultHeight > oRect.Height / 2.0f)
                        {
                            fCalloutHeight = oRect.Height / 2.0f;
                        }
                        // The point counts as being on the left or top edge when it lies within 1
                        // unit of the rectangle's X or Y. Otherwise it is treated as the right or
                        // bottom corner.
                        if (Math.Abs(pPoint.X - oRect.X) < 1.0f)
                        {
                            if (Math.Abs(pPoint.Y - oRect.Y) < 1.0f) //top,left
                            {
                                // Example: rectangle (100,100,300,200), point (100,100),
                                // single-line height 20. The width stays 126 because 126 is not
                                // more than 150. The points are (100,100), (274,290) and
                                // (187,290), and oRect becomes (274,280,126,20).
                                oPoints.Add(new PointF(oRect.X, oRect.Y));
                                oPoints.Add(new PointF(oRect.Right - fCalloutWidth, oRect.Y + oRect.Height - fCalloutHeight / 2.0f));
                                oPoints.Add(new PointF((oRect.Right - fCalloutWidth - oRect.Left) / 2 + oRect.Left, oRect.Y + oRect.Height - fCalloutHeight / 2.0f));
                                oRect = new RectangleF(oRect.Right - fCalloutWidth, oRect.Y + oRect.Height - fCalloutHeight, fCalloutWidth, fCalloutHeight);
                            }
                            else //bottom,left
                            {
                                oPoints.Add(new PointF(oRect.X, oRect.Y + oRect.Height));
                                oPoints.Add(new PointF(oRect.Right - fCalloutWidth, oRect.Y + fCalloutHeight / 2.0f));
                                oPoints.Add(new PointF((oRect.Right - fCalloutWidth - oRect.Left) / 2 + oRect.Left, oRect.Y + fCalloutHeight / 2.0f));
                                oRect = new RectangleF(oRect.Right - fCalloutWidth, oRect.Y, fCalloutWidth, fCalloutHeight);
                            }
                        }
                        else
                        {
                            if (Math.Abs(pPoint.Y - oRect.Y) < 1.0f) //top,right
                            {
                                // A right-side anchor places the box flush with the left edge, and
                                // the knee is halfway across the remaining width.
                                oPoints.Add(new PointF(oRect.Right, oRect.Y));
                                oPoints.Add(new PointF(oRect.X + fCalloutWidth, oRect.Y + oRect.Height - fCalloutHeight / 2.0f));
                                oPoints.Add(new PointF(oRect.Right - (oRect.Width - fCalloutWidth) / 2, oRect.Y + oRect.Height - fCalloutHeight / 2.0f));
                                oRect = new RectangleF(oRect.X, oRect.Y + oRect.Height - fCalloutHeight, fCalloutWidth, fCalloutHeight);
                            }
                            else //bottom,right
                            {
                                oPoints.Add(new PointF(oRect.Right, oRect.Y + oRect.Height));
                                oPoints.Add(new PointF(oRect.X + fCalloutWidth, oRect.Y + fCalloutHeight / 2.0f));
                                oPoints.Add(new PointF(oRect.Right - (oRect.Width - fCalloutWidth) / 2, oRect.Y + fCalloutHeight / 2.0f));
                                oRect = new RectangleF(oRect.X, oRect.Y, fCalloutWidth, fCalloutHeight);
                            }
                        }
                        break;
                    }
                case 90:
                case 270:
                    {
                        //get callout base onto default dimensions
                        fCalloutWidth = AddFreeText.TEXT_BOX_WIDTH;
                        fCalloutHeight = fDefaultHeight;

                        // In rotated pages the caps are measured against the swapped sides: the
                        // box width is limited by half the rectangle height, and the box height by
                        // half its width.
                        if (AddFreeText.TEXT_BOX_WIDTH > oRect.Height / 2.0f)
                        {
                            fCalloutWidth = oRect.Height / 2.0f;
                        }
                        if (fDefaultHeight > oRect.Width / 2.0f)
                        {
                            fCalloutHeight = oRect.Width / 2.0f;
                        }
                        if (Math.Abs(pPoint.X - oRect.X) < 1.0f)
                        {
                            if (Math.Abs(pPoint.Y - oRect.Y) < 1.0f) //top,left
                            {
                                // With the page turned, the box runs along Y against the far X
                                // edge, and the knee sits midway along the Y gap between the
                                // anchor and the box.
                                oPoints.Add(new PointF(oRect.X, oRect.Y));
                                oPoints.Add(new PointF(oRect.X + oRect.Width - fCalloutHeight / 2.0f, oRect.Y + oRect.Height - fCalloutWidth));
                                oPoints.Add(new PointF(oRect.X + oRect.Width - fCalloutHeight / 2.0f, oRect.Y + (oRect.Height - fCalloutWidth) / 2.0f));
                                oRect = new RectangleF(oRect.X + oRect.Width - fCalloutHeight, oRect.Y + oRect.Height - fCalloutWidth, fCalloutHeight, fCalloutWidth);
                            }
                            else //bottom,left
                            {
                                oPoints.Add(new PointF(oRect.X, oRect.Y + oRect.Height));
                                oPoints.Add(new PointF(oRect.X + oRect.Width - fCalloutHeight / 2.0f, oRect.Y + fCalloutWidth));
                                oPoints.Add(new PointF(oRect.X + oRect.Width - fCalloutHeight / 2.0f, oRect.Height + oRect.Y - (oRect.Height - fCalloutWidth) / 2));
                                oRect = new RectangleF(oRect.X + oRect.Width - fCalloutHeight, oRect.Y, fCalloutHeight, fCalloutWidth);
                            }
                        }
                        else
                        {
                            if (Math.Abs(pPoint.Y - oRect.Y) < 1.0f) //top,right
                            {
                                // The right-hand cases put the box against the left X edge, with
                                // the leader meeting its centre line at X plus half the box
                                // height.
                                oPoints.Add(new PointF(oRect.X + oRect.Width, oRect.Y));
                                oPoints.Add(new PointF(oRect.X + fCalloutHeight / 2.0f, oRect.Y + oRect.Height - fCalloutWidth));
                                oPoints.Add(new PointF(oRect.X + fCalloutHeight / 2.0f, oRect.Y + (oRect.Height - fCalloutWidth) / 2.0f));
                                oRect = new RectangleF(oRect.X, oRect.Y + oRect.Height - fCalloutWidth, fCalloutHeight, fCalloutWidth);
                            }
                            else //bottom,right
                            {
                                oPoints.Add(new PointF(oRect.X + oRect.Width, oRect.Y + oRect.Height));
                                oPoints.Add(new PointF(oRect.X + fCalloutHeight / 2.0f, oRect.Y + fCalloutWidth));
                                oPoints.Add(new PointF(oRect.X + fCalloutHeight / 2.0f, oRect.Height + oRect.Y - (oRect.Height - fCalloutWidth) / 2.0f));
                                oRect = new RectangleF(oRect.X, oRect.Y, fCalloutHeight, fCalloutWidth);
                            }
                        }
                    }
                    break;
            }

            return oPoints;
        }

        /// <summary>[INTERNAL]
        /// Called when a free text rectangle has been selected using the free text interaction.
        /// </summary>
        /// <param name="pRectangle">The selected rectangle</param>
        private void AddFreeText_OnSelectRect(RectangleF pRectangle)
        {
            AnnotationFreeText oAnnot = null;
            DocumentView oDocView = ActiveDocumentView;
            // The screen rectangle is converted to PDF space and then snapped. Everything after
            // this point works in page units.
            pRectangle = m_oRedline.GetSnapManager().GetSnapRectanglePDF(oDocView, oDocView.ScreenToPDF(pRectangle));

            if (m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
            {
                oAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.FreeTextCallout) as AnnotationFreeText;
                if (m_oRedline.GetLastItemSelected() as AnnotationFreeText != null)
                {
                    // The style of the last selected free text, if any, is applied to the new
                    // callout before the leader points are computed.
                    oAnnot.SetData(m_oRedline.GetLastItemSelected().GetData());
                }

                // The current mouse corner, snapped, decides which corner of the rectangle becomes
                // the callout anchor. UpdateCalloutPoints then shrinks pRectangle to the text box
                // that OpenEditor will assign.
                PointF oCalloutPoint = m_oRedline.GetSnapManager().GetSnapPointPDF(oDocView, PDFRectangleMousePosition);
                List<PointF> oPoints = UpdateCalloutPoints(oAnnot, oCalloutPoint, ref pRectangle);
                oAnnot.Callout = oPoints;
            }
            else
            {
                oAnnot = m_oRedline.ActivePage.AddAnnotation(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
                if (m_oRedline.GetLastItemSelected() as AnnotationFreeText != null)
                {
                    oAnnot.SetData(m_oRedline.GetLastItemSelected().GetData());
                }
            }

            OpenEditor(oAnnot, pRectangle);
        }//end:AddFreeText_OnSelectRect()

        private void OpenEditor(AnnotationFreeText pAnnot, RectangleF pRectangle)
        {
            // Editing needs a PDF document tab. For any other tab type the method returns before
            // the rectangle is set or the editor is opened.
            DocumentView oDocView = ActiveDocumentView;
            PDFDocumentTab oDocTab = oDocView.DocumentTab as PDFDocumentTab;
            if (oDocTab == null)
            {
                return;
            }

            // The rectangle must be set before ReanchorCallout and Rebuild so that the callout
            // points and the appearance are computed from the final bounds.
            pAnnot.RectangleF = pRectangle;
            if (m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
            {
                pAnnot.ReanchorCallout();
            }
            pAnnot.Rebuild();

            // With sticky tools on, the new annotation becomes the toolbar's default, so later
            // annotations of this kind pick up its style.
            if (m_oRedline.AreStickyToolsEnabled())
            {
                m_oRedline.GetAnnotToolbarControl().SetDefaultAnnotation(pAnnot);
            }

            // The active and input annotations are set before the mode switch, so the rich-text
            // edit interaction created by the mode change can find the annotation to edit.
            oDocTab.ViewManager.ActiveAnnotation = pAnnot;
            m_oRedline.GetInputManager().CurrentInputAnnotation = pAnnot;
            m_oRedline.BeginEditing(oDocTab.Document);
            m_oRedline.CurrentInteractionMode = InteractionModeEnu.EditFreeTextContent;
            // The current interaction is read only after the mode change, so it is the edit
            // interaction. If it is not an AEditRichText, no return mode is set.
            AEditRichText oEditControl = m_oRedline.GetInputManager().CurrentInteraction as AEditRichText;

            if (oEditControl != null)
            {
                // With quick tools on, editing returns to the add mode of the same annotation
                // type, so the user can keep placing more.
                if (m_oRedline.QuickTools())
                {
                    switch (m_FreeTextType)
                    {
                        case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                            oEditControl.SetReturnInterractionMode(InteractionModeEnu.AddFreeText);
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.Callout:
                            oEditControl.SetReturnInterractionMode(InteractionModeEnu.AddCallout);
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                            oEditControl.SetReturnInterractionMode(InteractionModeEnu.AddTypewriter);
                            break;
                        case AnnotationFreeText.FreeTextTypeEnu.Flag:
                            oEditControl.SetReturnInterractionMode(InteractionModeEnu.AddFlag);
                            break;
                    }
                }
                else
                {
                    // Without quick tools, only typewriter returns to its own add mode. The other
                    // types return to the input manager's default mode.
                    oEditControl.SetReturnInterractionMode((m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Typewriter ? InteractionModeEnu.AddTypewriter : m_oRedline.GetInputManager().DefaultInterractionMode));
                }
            }
        }

        #endregion

        #region Paint
        /// <summary>
        /// Called to allow the interaction to draw overlay info on the
        /// view.
        /// </summary>
        /// <param name="pDocumentView">The document view being drawn to</param>
        /// <param name="pGraphics">The graphics object for the document</param>
        public override void Paint(DocumentView pDocumentView, APDFGraphics pGraphics)
        {
            // The preview is drawn only while the base interaction is tracking a drag.
            if (m_bGettingRectangle)
            {
                //pen defaults
                Color oLineColor = Color.Red;

                // The pen takes the selected free text's line colour and defaults to red. The
                // callout preview needs such an annotation for its line style and colours; without
                // one a plain rectangle is drawn.
                AnnotationFreeText pAnnot = m_oRedline.GetLastItemSelected() as AnnotationFreeText;

                if (pAnnot != null) { oLineColor = pAnnot.LineColor; }

                Pen oPen = new Pen(oLineColor, 1.0f);

                if (pAnnot != null && m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
                {
                    DocumentView oDoc = ActiveDocumentView;

                    // Recomputes the same snapped box and callout points that
                    // AddFreeText_OnSelectRect will use on release, so the preview matches the
                    // final result.
                    PointF oPoint = m_oRedline.GetSnapManager().GetSnapPointPDF(oDoc, PDFRectangleMousePosition);
                    PointF oPointTemp = m_oRedline.GetSnapManager().GetSnapPointPDF(oDoc, PDFTempPoint);

                    float fWidth = 0;
                    float fHeight = 0;
                    float fBoxX = Math.Min(oPoint.X, oPointTemp.X);
                    float fBoxY = Math.Min(oPoint.Y, oPointTemp.Y);
                    fWidth = Math.Abs(oPoint.X - oPointTemp.X);
                    fHeight = Math.Abs(oPoint.Y - oPointTemp.Y);

                    RectangleF oAnnotRect = new RectangleF(fBoxX, fBoxY, fWidth, fHeight);
                    List<PointF> oPoints = UpdateCalloutPoints(pAnnot, oPoint, ref oAnnotRect);

                    // UpdateCalloutPoints returns PDF coordinates. Each point is converted to
                    // screen space in place before drawing.
                    for (int i = 0; i < oPoints.Count; i++) { oPoints[i] = oDoc.PDFToScreen(oPoints[i]); }

                    // The leader is drawn in two segments, box to knee and then knee to anchor,
                    // using the three-point order UpdateCalloutPoints produces.
                    pGraphics.DrawLine(oPen, oPoints[1], oPoints[2]);
                    pGraphics.DrawLine(oPen, oPoints[2], oPoints[0]);
                    // A borderless annotation still shows a light grey outline, so the box stays
                    // visible while dragging.
                    if (pAnnot.BorderWidth > 0) { pGraphics.DrawRectangle(oPen, oDoc.PDFToScreen(oAnnotRect)); }
                    else { pGraphics.DrawRectangle(Pens.LightGray, oDoc.PDFToScreen(oAnnotRect)); }

                    PointF oAPoint1 = oPoints[0], oAPoint2 = oPoints[2];

                    LineStyle oStyle = pAnnot.LineStyle;
                    // The line-end shape is built along the knee-to-anchor segment at size 3, so
                    // it sits at the anchor end.
                    GraphicsPath oGraphPath = GraphicUtil.BuildEndPoint(oAPoint1, oAPoint2, oStyle, 3);
                    pGraphics.DrawPath(oPen, oGraphPath);



                    // Only closed line-end shapes are filled, using the annotation's interior
                    // colour. Open shapes get just the outline drawn above.
                    switch (oStyle)
                    {
                        case LineStyle.Square:
                        case LineStyle.Circle:
                        case LineStyle.Diamond:
                        case LineStyle.ClosedArrow:
                        case LineStyle.RClosedArrow:
                            Brush oBrush = new SolidBrush(pAnnot.InteriorColor);
                            pGraphics.FillPath(oBrush, oGraphPath);
                            oBrush.Dispose();
                            break;
                    }

                    // The path, brush and pen are created on every paint and disposed before
                    // returning.
                    oGraphPath.Dispose();
                }
                else
                {
                    // The non-callout preview draws the inherited GetRectangle result directly,
                    // with no snapping or coordinate conversion here.
                    pGraphics.DrawRectangle(oPen, GetRectangle());
                }
                oPen.Dispose();
            }
        }//end:Paint()
        #endregion

        #region Methods for handling temp selection attributes.

        /// <summary>
        /// Build an annotation to be shown with the temp box.
        /// This is just so it looks special =].
        /// </summary>
        public void BuildTempAnnotation()
        {
            // A template is built only when the last selected item is not a free text annotation.
            // An existing free text selection is kept as the style source.
            if (m_oRedline.GetLastItemSelected() as AnnotationFreeText == null)
            {
                AnnotationFreeText oAnnot = null;
                switch (m_FreeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                    case AnnotationFreeText.FreeTextTypeEnu.Callout:
                        // The FreeText and Callout cases share one style block, so this inner
                        // check only picks the annotation type. Callouts also get an open-arrow
                        // line end.
                        if (m_FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Callout)
                        {
                            oAnnot = m_oRedline.GetInputPage().AddAnnotation(AnnotationTypeEnu.FreeTextCallout) as AnnotationFreeText;
                            oAnnot.LineStyle = AnnotationFreeText.LineEndEnum.OpenArrow;
                        }
                        else
                        {
                            oAnnot = m_oRedline.GetInputPage().AddAnnotation(AnnotationTypeEnu.FreeText) as AnnotationFreeText;
                        }
                        //highly visible annotation
                        oAnnot.LineColor = Color.Red;
                        oAnnot.Color = Color.Transparent;
                        oAnnot.BorderWidth = 0;
                        oAnnot.RichText.SetStyle(RichTextStyle.FontSize, 12.0f);
                        oAnnot.RichText.SetStyle(RichTextStyle.FontName, m_oRedline.GetRichTextFontCache().LookupStandard("Helvetica"));
                        oAnnot.RichText.SetStyle(RichTextStyle.TextColor, Color.Red);
                        break;
                    case AnnotationFreeText.FreeTextTypeEnu.Typewriter:
                        // The typewriter template uses black 12-point Courier with a transparent
                        // fill and no border.
                        oAnnot = m_oRedline.GetInputPage().AddAnnotation(AnnotationTypeEnu.Typewriter) as AnnotationFreeText;
                        oAnnot.Color = Color.Transparent;
                        oAnnot.BorderWidth = 0;
                        oAnnot.RichText.SetStyle(RichTextStyle.FontSize, 12.0f);
                        oAnnot.RichText.SetStyle(RichTextStyle.FontName, m_oRedline.GetRichTextFontCache().LookupStandard("Courier"));
                        oAnnot.RichText.SetStyle(RichTextStyle.TextColor, Color.Black);
                        break;
                    case AnnotationFreeText.FreeTextTypeEnu.Flag:
                        // The flag template uses white text on a red fill at 60 percent fill
                        // opacity, and does not set a font.
                        oAnnot = m_oRedline.GetInputPage().AddAnnotation(AnnotationTypeEnu.FreeTextFlag) as AnnotationFreeText;
                        oAnnot.LineColor = Color.Black;
                        oAnnot.Color = Color.Red;
                        oAnnot.BorderWidth = 0;
                        oAnnot.RichText.SetStyle(RichTextStyle.TextColor, Color.White);
                        oAnnot.Opacity = 1.0f;
                        oAnnot.OpacityFill = 0.6f;
                        break;
                }
                // The template is created on the input page and made the selection.
                // GetLastItemSelected then returns it, and the placement methods, OpenEditor and
                // Paint take their style from it.
                oAnnot.SetSubject();
                m_oRedline.SetSelectedAnnotation(oAnnot);
                m_oRedline.GetLastItemSelected().Rebuild();
            }
        }//end:BuildTempAnnotation()
        #endregion
    }//end:AddFreeText
}//end:Mirilix.Redline.View.Input.Add
