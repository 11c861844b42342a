/*
 * Draws the minimize, maximize and close buttons of a custom window frame as one control split
 * into three boxes, and turns left clicks on them into window-state changes or a close on the
 * owning form. Mouse moves go through Lookup, which maps a point to a box, and then Activate,
 * which stores that box as the hover state and repaints only when it changes. OnPaint reads the
 * hover state to highlight one box and whiten its icon. A click acts only when press and release
 * land on the same box, and every mouse handler does nothing while the frame's CustomFrame flag is
 * false. The size constants are static, so all instances share them.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Support.Frame
{
    public class CaptionButtons : UserControl
    {
        /// <summary>
        /// Pixel sizes shared by all instances. The constructor overwrites them with DPI-scaled
        /// values, so these initializers hold only until the first control is built.
        /// </summary>
        internal static int CAPTION_BUTTON_WIDTH = 72;
        internal static int CAPTION_BUTTON_HIGHT = 16;
        internal static int CAPTION_ICON_HIGHT = 12;
        internal static int CAPTION_ICON_WIDTH = 16;
        internal static int NUM_OF_BOX = 3;
        /// <summary>
        /// The owning frame must also be a Form, because the click and paint code casts it to one.
        /// </summary>
        FormCustomFrame m_frame;
        /// <summary>
        /// Holds the box under the mouse pointer, or None, and OnPaint highlights that box.
        /// </summary>
        ButtonStateEnum m_buttonState;   //button state of this control
        /// <summary>
        /// Holds the box where the left button went down. OnMouseUp compares it with the box under
        /// the release and then resets it to None.
        /// </summary>
        ButtonStateEnum m_clickingButton;   //button that was clicked
        private System.ComponentModel.IContainer components;

        //Sets the state of the buttons
        internal enum ButtonStateEnum
        {
            /// <summary>
            /// None means the point is outside the control or no box is hovered. The switch
            /// statements have no case for it, so it triggers nothing.
            /// </summary>
            None,
            Minimize,
            Maximize,
            Close
        }

        /// <summary>
        /// Minimize, maximize and close buttons drawn in the caption of the custom frame.
        /// </summary>
        /// <param name="pFrame">The frame these buttons belong to.</param>
        public CaptionButtons(FormCustomFrame pFrame)
        {
            m_frame = pFrame;
            InitializeComponent();
            // OnPaint clears and fills the whole client area itself, so the background erase is
            // skipped.
            this.SetStyle(ControlStyles.Opaque, true);

            Size toolstripIconSize = FormsUtil.ScreenDPI;
            // The scale factor is relative to 96: a Width of 144 gives 1.5, so the strip becomes
            // 108 by 24 and the icon 24 wide by 18 high. Each constructor recomputes from the
            // fixed base literals, so building several instances does not compound the scaling,
            // but each build rewrites the statics that every instance shares.
            float scale = toolstripIconSize.Width / 96.0f;
            CAPTION_BUTTON_WIDTH = (int)(72 * scale);
            CAPTION_BUTTON_HIGHT = (int)(16 * scale);
            CAPTION_ICON_HIGHT = (int)(12 * scale);
            CAPTION_ICON_WIDTH = (int)(16 * scale);

            m_buttonState = ButtonStateEnum.None;
            m_clickingButton = ButtonStateEnum.None;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The size is applied on load from the scaled statics. OnPaint derives its box widths
            // from whatever Width ends up being.
            Width = CAPTION_BUTTON_WIDTH;
            Height = CAPTION_BUTTON_HIGHT;
        }

        //Mouse event overrides
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // While CustomFrame is false the control ignores mouse input entirely, so no hover
            // highlight or click is tracked.
            if (!m_frame.CustomFrame)
                return;

            // Only the left button starts a click, and the box it was pressed on is remembered for
            // OnMouseUp.
            if (e.Button == MouseButtons.Left)
                m_clickingButton = Lookup(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!m_frame.CustomFrame)
                return;

            if (e.Button == MouseButtons.Left)
            {
                ButtonStateEnum button = Lookup(e.Location);
                // Acting only when release and press hit the same box lets the user cancel by
                // dragging off the box before releasing. A release outside the control yields
                // None, which matches no case.
                if (button == m_clickingButton)
                    switch (button)
                    {
                        case ButtonStateEnum.Minimize:
                            // The hover state is cleared without calling Invalidate, so the next
                            // paint shows no highlight even if the pointer is still over the box.
                            m_buttonState = ButtonStateEnum.None;
                            ((Form)m_frame).WindowState = FormWindowState.Minimized;
                            break;
                        case ButtonStateEnum.Maximize:
                            // Works as a toggle: a maximized form is restored to Normal, and any
                            // other state goes to Maximized.
                            m_buttonState = ButtonStateEnum.None;
                            ((Form)m_frame).WindowState = ((Form)m_frame).WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
                            break;
                        case ButtonStateEnum.Close:
                            Focus();
                            ((Form)m_frame).Close();
                            break;
                    }
            }
            // The press is reset after every release, left or not, so a later release cannot pair
            // with a stale press.
            m_clickingButton = ButtonStateEnum.None;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!m_frame.CustomFrame)
                return;

            // Activate repaints only when the box under the pointer changes, so moving within one
            // box causes no redraw.
            Activate(Lookup(e.Location));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!m_frame.CustomFrame)
                return;

            // Leaving the control clears the highlight.
            Activate(ButtonStateEnum.None);
        }

        //Sees if the button state has changed and redraws the buttons if needed
        internal void Activate(ButtonStateEnum pButtonState)
        {
            // Invalidate only queues a repaint, and OnPaint later reads m_buttonState. Because the
            // method is internal, other code in the assembly can also set or clear a highlight
            // through it.
            if (pButtonState != m_buttonState)
            {
                m_buttonState = pButtonState;
                Invalidate();
            }
        }

        //Sees which button the point is on
        private ButtonStateEnum Lookup(Point pPoint)
        {
            // Retrieve the rectangle cordinates
            int rectLeft = 0;
            int rectTop = 0;
            int rectRight = Width;
            int rectBottom = Height;

            // The bounds are half-open: X from 0 to Width - 1 and Y from 0 to Height - 1 count as
            // inside, and any other point returns None.
            if (pPoint.X >= rectLeft && pPoint.X < rectRight && pPoint.Y >= rectTop && pPoint.Y < rectBottom)
            {
                // Each box is a third of the scaled CAPTION_BUTTON_WIDTH, rounded. With 72 this is
                // round(23.99998) = 24, so X 0 to 23 is Minimize, 24 to 47 is Maximize and the
                // rest is Close.
                int boxWidth = (int)Math.Round(CAPTION_BUTTON_WIDTH * 0.333333f);
                if (pPoint.X < rectLeft + boxWidth)
                    return ButtonStateEnum.Minimize;
                else if (pPoint.X < rectLeft + boxWidth * 2)
                    return ButtonStateEnum.Maximize;
                else
                    return ButtonStateEnum.Close;
            }
            return ButtonStateEnum.None;
        }

        //Draws the Buttons
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            // The background is FrameBackground when the frame's SolidMenuColor flag is set and
            // InactiveBar otherwise. Clear covers the whole area, which the Opaque style relies
            // on.
            e.Graphics.Clear(m_frame.SolidMenuColor ? ColorUtil.BB_COLOR_TABLE.FrameBackground : ColorUtil.BB_COLOR_TABLE.InactiveBar);

            //Retrive rectangle cordinates
            int rectLeft = 0;
            int rectTop = 0;
            int rectBottom = Height;
            int rectRight = Width;

            //Calculate the pixel width of the minimize and maximize areas
            int topBoxWidth = (int)Math.Round(rectRight * 0.333333f);
            // The minimize and maximize boxes share the rounded third of Width, and the close box
            // takes the remainder, so the three always sum to Width. For a Width of 100 that gives
            // 33, 33 and 34.
            int bottomBoxWidth = topBoxWidth;

            //Calculate the pixel width of the close area
            int closeButtonWidth = rectRight - (topBoxWidth + bottomBoxWidth);

            //Create the rectangles for the 3 button areas
            using (System.Drawing.Drawing2D.GraphicsPath minButtonRect = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Each box becomes a path so that only the hovered one is filled below. The nested
                // using blocks dispose all three paths after the switch.
                minButtonRect.AddRectangle(System.Drawing.Rectangle.FromLTRB(rectLeft, rectTop, rectLeft + topBoxWidth, rectBottom));
                using (System.Drawing.Drawing2D.GraphicsPath maxButtonRect = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    maxButtonRect.AddRectangle(System.Drawing.Rectangle.FromLTRB(rectLeft + topBoxWidth, rectTop, rectLeft + topBoxWidth + bottomBoxWidth, rectBottom));
                    using (System.Drawing.Drawing2D.GraphicsPath closeButtonRect = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        closeButtonRect.AddRectangle(System.Drawing.Rectangle.FromLTRB(rectLeft + topBoxWidth + bottomBoxWidth, rectTop, rectLeft + topBoxWidth + bottomBoxWidth + closeButtonWidth, rectBottom));

                        //Establish the brushes needed to draw the buttons
                        using (SolidBrush btnClickedBrush = new SolidBrush(ColorUtil.BB_BLUE10))
                        using (SolidBrush closeBrush = new SolidBrush(Color.FromArgb(191, 30, 46)))
                        {
                            //Draw the buttons depending on their state                
                            switch (m_buttonState)
                            {
                                // The hover fill uses BB_BLUE10 for minimize and maximize and a
                                // fixed red for close. None fills nothing and leaves the cleared
                                // background.
                                case ButtonStateEnum.Minimize:
                                    e.Graphics.FillPath(btnClickedBrush, minButtonRect);
                                    break;
                                case ButtonStateEnum.Maximize:
                                    e.Graphics.FillPath(btnClickedBrush, maxButtonRect);
                                    break;
                                case ButtonStateEnum.Close:
                                    e.Graphics.FillPath(closeBrush, closeButtonRect);
                                    break;
                            }
                        }
                    }
                }
            }

            //Draws the blue strip at the top of the frame when it is not maximized
            if (((Form)m_frame).WindowState != FormWindowState.Maximized)
            {
                // When the form is not maximized, a 3-pixel strip is drawn across the top and
                // rectTop moves to 3, which shifts the whole icon layout below down under the
                // strip.
                rectTop = 3;
                using (SolidBrush blueTapeBrush = new SolidBrush(ColorUtil.BB_BLUE10))
                    e.Graphics.FillRectangle(blueTapeBrush, 0, 0, Width, 3);
            }

            //Calculate the area icons should be drawn in
            float boxTop = (this.Height - rectTop) / 2;
            // boxTop is the integer half of the height left under the strip, and boxBottom is half
            // the icon width, also by integer division. With unscaled sizes and a normal window,
            // boxTop = (16 - 3) / 2 = 6 and boxBottom = 8.
            float boxBottom = CAPTION_ICON_WIDTH / 2;
            float iconWidth = CAPTION_ICON_HIGHT;

            //Setup the brushes used to draw the icons
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // Icons use the theme foreground when the frame reports itself activated and GrayText
            // otherwise. The hovered box's icon is drawn white instead.
            System.Drawing.Brush iconBrush = m_frame.IsActivated ? ColorUtil.BB_COLOR_TABLE.BrushForeColor : SystemBrushes.GrayText;
            System.Drawing.Brush iconClickedBrush = Brushes.White;

            //Draws the minimize icon
            float centerTopBoxHeight = rectTop + boxTop - boxBottom / 2;
            // centerTopBoxHeight is the top edge of the icons: rectTop + boxTop raised by half of
            // boxBottom, which is 3 + 6 - 4 = 5 in the example. The minimize bar is iconWidth wide
            // and boxBottom / 2 tall, starting at rectTop + boxTop and centered in the first box:
            // x = (24 - 12) / 2 = 6, y = 9, size 12 by 4.
            using (System.Drawing.Drawing2D.GraphicsPath minIconGraphic = new System.Drawing.Drawing2D.GraphicsPath())
            {
                minIconGraphic.AddRectangle(new RectangleF(rectLeft + (topBoxWidth - iconWidth) / 2, rectTop + boxTop, iconWidth, boxBottom / 2));
                e.Graphics.FillPath(m_buttonState == ButtonStateEnum.Minimize ? iconClickedBrush : iconBrush, minIconGraphic);
            }

            //Draws the maximize icon
            float boxHorizontal = iconWidth * 0.5f;
            // These are half and a quarter of the icon width (6 and 3 for 12). maxIconSpaceLeft
            // centers the icon within the second box.
            float tinyBoxHorizontal = iconWidth * 0.25f;
            float maxIconSpaceLeft = (bottomBoxWidth - iconWidth) / 2;
            using (System.Drawing.Drawing2D.GraphicsPath maxIconGraphic = new System.Drawing.Drawing2D.GraphicsPath())
            {
                //Draw the back box of the restore icon
                if (((Form)m_frame).WindowState == FormWindowState.Maximized)
                {
                    // For a maximized form the restore icon is drawn. Its back box is offset
                    // upward by jiggle, an eighth of the icon width (1.5 for 12), and only its
                    // visible part is traced, as an L-shaped six-point polygon.
                    float boxBorderVertical = iconWidth * 0.75f;
                    float boxBorderHorizontal = iconWidth * 0.625f;
                    float jiggle = iconWidth * 0.125f;
                    maxIconGraphic.AddLines(new System.Drawing.PointF[] { new System.Drawing.PointF(rectLeft + topBoxWidth + maxIconSpaceLeft + tinyBoxHorizontal, centerTopBoxHeight - jiggle), new System.Drawing.PointF(rectLeft + topBoxWidth + maxIconSpaceLeft + iconWidth, centerTopBoxHeight - jiggle), new System.Drawing.PointF(rectLeft + topBoxWidth + maxIconSpaceLeft + iconWidth, centerTopBoxHeight + boxHorizontal), new System.Drawing.PointF(rectLeft + topBoxWidth + maxIconSpaceLeft + boxHorizontal, centerTopBoxHeight + boxHorizontal), new System.Drawing.PointF(rectLeft + topBoxWidth + maxIconSpaceLeft + boxHorizontal, centerTopBoxHeight + jiggle), new System.Drawing.PointF(rectLeft + topBoxWidth + maxIconSpaceLeft + tinyBoxHorizontal, centerTopBoxHeight + jiggle) });
                    maxIconGraphic.CloseFigure();
                    // The path must be filled before Reset because the same path object is reused
                    // for the front box.
                    e.Graphics.FillPath(m_buttonState == ButtonStateEnum.Maximize ? iconClickedBrush : iconBrush, maxIconGraphic);

                    //Clear the icon graphic
                    maxIconGraphic.Reset();

                    //Draw the foreground box (big box)
                    maxIconGraphic.AddRectangle(new RectangleF(rectLeft + topBoxWidth + maxIconSpaceLeft, centerTopBoxHeight + jiggle, boxBorderVertical, boxBorderHorizontal));

                    //Draw the focus box (small box)
                    maxIconGraphic.AddRectangle(new RectangleF(rectLeft + topBoxWidth + maxIconSpaceLeft + tinyBoxHorizontal, centerTopBoxHeight + jiggle + tinyBoxHorizontal, boxBorderVertical - boxHorizontal, boxBorderHorizontal - boxHorizontal));
                    // Both front-box rectangles sit in one path, and GraphicsPath's default
                    // Alternate fill mode leaves the inner one unfilled, so the front box shows as
                    // an outline (9 by 7.5 with a 3 by 1.5 hole for 12).
                    e.Graphics.FillPath(m_buttonState == ButtonStateEnum.Maximize ? iconClickedBrush : iconBrush, maxIconGraphic);
                }

                //Draw a bigger box (to let potential users know they can maximize the frame)
                else
                {
                    // For a restored form the icon is an iconWidth by boxBottom rectangle (12 by 8
                    // in the example) plus an inner one inset by a quarter of the icon width on
                    // each side. The Alternate fill turns the pair into a hollow frame with a 6 by
                    // 2 hole.
                    maxIconGraphic.AddRectangle(new RectangleF(rectLeft + topBoxWidth + maxIconSpaceLeft, centerTopBoxHeight, iconWidth, boxBottom));

                    //Draw a smaller box on top of the bigger box
                    maxIconGraphic.AddRectangle(new RectangleF(rectLeft + topBoxWidth + maxIconSpaceLeft + tinyBoxHorizontal, centerTopBoxHeight + tinyBoxHorizontal, iconWidth - (tinyBoxHorizontal * 2), boxBottom - (tinyBoxHorizontal * 2)));
                    e.Graphics.FillPath(m_buttonState == ButtonStateEnum.Maximize ? iconClickedBrush : iconBrush, maxIconGraphic);
                }
            }

            //Draw the close icon
            iconWidth *= 0.875f;
            // The cross is seven eighths of the icon width (10.5 for 12) and centered in the close
            // box: 48 + (24 - 10.5) / 2 = 54.75 in the example.
            float centerBtnX = rectLeft + topBoxWidth + bottomBoxWidth + (closeButtonWidth - iconWidth) / 2;
            float crossWidth = iconWidth / 3;
            float crossDiagX = crossWidth / 2;
            using (System.Drawing.Drawing2D.GraphicsPath closeIconGraphic = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Twelve points outline the X. The top edge has two arms, each crossWidth wide,
                // and the bottom edge mirrors them boxBottom lower. Four inner notches, offset by
                // crossDiagX around the vertical middle rectTop + boxTop, form the crossing.
                closeIconGraphic.AddLines(new System.Drawing.PointF[] { new System.Drawing.PointF(centerBtnX, centerTopBoxHeight),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth, centerTopBoxHeight),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2, rectTop + boxTop - crossDiagX),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 2, centerTopBoxHeight),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 3, centerTopBoxHeight),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2 + crossDiagX, rectTop + boxTop),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 3, centerTopBoxHeight + boxBottom),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 2, centerTopBoxHeight + boxBottom),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2, rectTop + boxTop + crossDiagX),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth, centerTopBoxHeight + boxBottom),
                                                            new System.Drawing.PointF(centerBtnX, centerTopBoxHeight + boxBottom),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2 - crossDiagX, rectTop + boxTop)});
                closeIconGraphic.CloseFigure();
                e.Graphics.FillPath(m_buttonState == ButtonStateEnum.Close ? iconClickedBrush : iconBrush, closeIconGraphic);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // CaptionButtons
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            DoubleBuffered = true;
            Name = "CaptionButtons";
            ResumeLayout(false);
        }

        #endregion
    }
}
