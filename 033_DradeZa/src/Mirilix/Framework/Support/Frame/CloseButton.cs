/*
 * Draws a single gradient-filled close button with a white X for a tool window frame, and passes a
 * completed left click to the frame's OnCloseButtonClick. Sizes are DPI-scaled once in the static
 * constructor and shared by all instances. A press records whether it hit the button, and the
 * release acts only if it hits it too. Mouse moves and leaving update a hover state through
 * Activate, which repaints on change, and OnPaint uses a different gradient while the button is
 * hovered. All mouse handlers ignore input while the frame's CustomFrame flag is false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Support.Frame
{
    public class CloseButton : System.Windows.Forms.UserControl
    {
        internal enum ButtonStateEnum
        {
            None,
            Close,
        }
        /// <summary>
        /// Pixel sizes shared by every instance. The static constructor replaces these base values
        /// before any instance is created or any static member is read.
        /// </summary>
        internal static int CLOSE_BUTTON_WIDTH = 42;
        internal static int CAPTION_BUTTON_HEIGHT = 16;
        internal static int CAPTION_ICON_HIGHT = 12;
        /// <summary>
        /// The frame's CustomFrame flag gates input, and its OnCloseButtonClick receives the
        /// completed click.
        /// </summary>
        private FormToolWindowFrame m_frame;
        private System.ComponentModel.IContainer components;
        private ButtonStateEnum m_buttonState;   //Button state of this control
        private ButtonStateEnum m_clickingButton;   //Button state that was clicked

        /// <summary>
        /// Runs once per type, so the scaling is fixed at the value read on first use. A Width of
        /// 120 gives 1.25, and the truncating casts give 52 by 20 with a 15-pixel icon height (42 *
        /// 1.25 = 52.5).
        /// </summary>
        static CloseButton()
        {
            Size toolstripIconSize = FormsUtil.ScreenDPI;
            float scale = toolstripIconSize.Width / 96.0f;
            CLOSE_BUTTON_WIDTH = (int)(42f * scale);
            CAPTION_BUTTON_HEIGHT = (int)(16f * scale);
            CAPTION_ICON_HIGHT = (int)(12f * scale);
        }

        /// <summary>
        /// Close button drawn in the caption of a tool window frame.
        /// </summary>
        public CloseButton(FormToolWindowFrame pFormToolWindowFrame)
        {
            InitializeComponent();
            m_frame = pFormToolWindowFrame;

            SetStyle(ControlStyles.Opaque, true);
            m_buttonState = ButtonStateEnum.None;
            m_clickingButton = ButtonStateEnum.None;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The size comes from the scaled statics on load. OnPaint centers the X on
            // CLOSE_BUTTON_WIDTH, not on Width, so the X stays centered only while Width keeps
            // this value.
            Width = CLOSE_BUTTON_WIDTH;
            Height = CAPTION_BUTTON_HEIGHT;
        }

        //Sees if the button state has changed and redraws the buttons if needed
        internal void Activate(ButtonStateEnum pButtonState)
        {
            // Repaints only when the hover state actually changes.
            if (pButtonState != m_buttonState)
            {
                m_buttonState = pButtonState;
                Invalidate();
            }
        }

        //Mouse event overrides
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!m_frame.CustomFrame)
                return;

            // A left press records whether it landed on the button.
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
                // Only a release on the button after a press on it calls the frame's close
                // handler. This control does not close the form itself.
                if (button == m_clickingButton)
                    switch (button)
                    {
                        case ButtonStateEnum.Close:
                            m_frame.OnCloseButtonClick(new EventArgs());
                            break;
                        default:
                            break;
                    }
            }
            // The press is cleared after each release while CustomFrame is true, so every click
            // needs a fresh press.
            m_clickingButton = ButtonStateEnum.None;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!m_frame.CustomFrame)
                return;

            // The hover state follows the pointer, which switches OnPaint between its gradients.
            Activate(Lookup(e.Location));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!m_frame.CustomFrame)
                return;

            Activate(ButtonStateEnum.None);
        }

        //Sees which button the point is on
        private ButtonStateEnum Lookup(Point pPoint)
        {
            int rectLeft = 0;
            int rectTop = 0;
            int rectRight = Width;
            int rectBottom = Height;

            // The whole client area is the close target. The half-open bounds exclude X = Width
            // and Y = Height.
            if (pPoint.X >= rectLeft && pPoint.X < rectRight && pPoint.Y >= rectTop && pPoint.Y < rectBottom)
                return ButtonStateEnum.Close;

            return ButtonStateEnum.None;
        }

        //Draws the Buttons
        protected override void OnPaint(PaintEventArgs e)
        {
            //Establish the brushes needed to draw the buttons and icons
            e.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.Control);
            // The area is cleared with the theme Control color, and anti-aliasing is on for the
            // gradient fill.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            System.Drawing.Pen borderForegroundBrush = null;
            // The border pen is a lighter grey when USE_ALTERNATE_ICONS is set and a darker one
            // otherwise. It outlines both the button and the X, and it is created on every paint
            // and disposed at the end of OnPaint.
            if (ColorUtil.USE_ALTERNATE_ICONS)
                borderForegroundBrush = new System.Drawing.Pen(Color.FromArgb(102, 102, 102));
            else
                borderForegroundBrush = new System.Drawing.Pen(Color.FromArgb(68, 68, 68));

            //Retrieve the rectangle's cordinates
            int rectLeft = 0;
            int rectTop = 0;
            // Right and bottom are one less than the size, so the one-pixel border drawn by
            // DrawPath lands inside the client area.
            int rectRight = Width - 1;
            int rectBottom = Height - 1;

            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                path.AddRectangle(System.Drawing.Rectangle.FromLTRB(rectLeft, rectTop, rectRight, rectBottom));

                //Create the gradient brushes for the icon's buttons - most of the colours are interpolated to add a 3D effect
                using (System.Drawing.Drawing2D.LinearGradientBrush normalGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(rectLeft, rectBottom), new Point(rectLeft, rectTop),
                    Color.FromArgb(68, 68, 68), Color.FromArgb(204, 204, 204)))
                {
                    System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
                    if (ColorUtil.USE_ALTERNATE_ICONS)
                        colorBlend.Colors = new Color[5] { Color.FromArgb(132, 132, 148), Color.FromArgb(181, 181, 198), Color.FromArgb(165, 165, 181), Color.FromArgb(255, 255, 255), Color.FromArgb(198, 206, 213) };
                    else
                        colorBlend.Colors = new Color[5] { Color.FromArgb(51, 51, 51), Color.FromArgb(68, 68, 68), Color.FromArgb(34, 34, 34), Color.FromArgb(119, 119, 119), Color.FromArgb(153, 153, 153) };
                    // The positions must start at 0, end at 1 and match the five colors. The jump
                    // from 0.5225 to 0.5337 makes a sharp color step just above mid-height.
                    colorBlend.Positions = new float[5] { 0, 0.1011f, 0.5225f, 0.5337f, 1.0f };
                    normalGradientBrush.InterpolationColors = colorBlend;

                    // Each gradient runs from the bottom edge up to the top edge, so position 0 in
                    // its blend is the bottom of the button.
                    using (System.Drawing.Drawing2D.LinearGradientBrush highlightGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(rectLeft, rectBottom), new Point(rectLeft, rectTop),
                        Color.FromArgb(99, 85, 34), Color.FromArgb(245, 225, 238)))
                    {
                        colorBlend = new System.Drawing.Drawing2D.ColorBlend();
                        colorBlend.Colors = new Color[5] { Color.FromArgb(91, 31, 12), Color.FromArgb(162, 61, 34), Color.FromArgb(125, 20, 22), Color.FromArgb(156, 63, 86), Color.FromArgb(245, 225, 238) };
                        colorBlend.Positions = new float[5] { 0, 0.1011f, 0.5225f, 0.5337f, 1.0f };
                        highlightGradientBrush.InterpolationColors = colorBlend;

                        using (System.Drawing.Drawing2D.LinearGradientBrush cursorGradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(rectLeft, rectBottom), new Point(rectLeft, rectTop),
                            Color.FromArgb(91, 31, 12), Color.FromArgb(238, 210, 230)))
                        {
                            colorBlend = new System.Drawing.Drawing2D.ColorBlend();
                            colorBlend.Colors = new Color[5] { Color.FromArgb(99, 85, 34), Color.FromArgb(187, 161, 48), Color.FromArgb(156, 49, 32), Color.FromArgb(171, 99, 78), Color.FromArgb(245, 225, 238) };
                            colorBlend.Positions = new float[5] { 0, 0.1011f, 0.5225f, 0.5337f, 1.0f };
                            cursorGradientBrush.InterpolationColors = colorBlend;

                            //Draw the buttons with its gradient brushes
                            Brush normalBrush = highlightGradientBrush;
                            // The button fills with cursorGradientBrush while hovered and with the
                            // highlight gradient otherwise.
                            e.Graphics.FillPath(m_buttonState == ButtonStateEnum.Close ? cursorGradientBrush : normalBrush, path);
                        }
                    }
                }
                // Anti-aliasing is turned off for the border so the one-pixel rectangle stays
                // crisp, then turned back on for the X.
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                e.Graphics.DrawPath(borderForegroundBrush, path);
            }

            //Draw an X as the icon on the button
            float btnHeight = CAPTION_BUTTON_HEIGHT / 2;
            // btnHeight is the integer half of the button height (8 for 16), and the X is seven
            // eighths of the icon height wide (10.5 for 12).
            float iconWidth = CAPTION_ICON_HIGHT * 0.875f;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The X spans centerBtnY to centerBtnY + btnHeight, which is 4 to 12 for a 16-pixel
            // button, centered on rectTop + btnHeight = 8.
            float centerBtnY = rectTop + btnHeight / 2;
            // Horizontal placement centers the X on CLOSE_BUTTON_WIDTH: (42 - 10.5) / 2 = 15.75
            // with unscaled sizes.
            float centerBtnX = rectLeft + (CLOSE_BUTTON_WIDTH - iconWidth) / 2;
            float crossWidth = iconWidth / 3;
            float crossDiagX = crossWidth / 2;
            using (System.Drawing.Drawing2D.GraphicsPath xIconGraphic = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Twelve points outline the X: two arms, each crossWidth wide, on the top and
                // bottom edges, and four notches offset by crossDiagX around the center point form
                // the crossing.
                xIconGraphic.AddLines(new System.Drawing.PointF[] { new System.Drawing.PointF(centerBtnX, centerBtnY),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth, centerBtnY),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2, rectTop + btnHeight - crossDiagX),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 2, centerBtnY),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 3, centerBtnY),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2 + crossDiagX, rectTop + btnHeight),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 3, centerBtnY + btnHeight),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth * 2, centerBtnY + btnHeight),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2, rectTop + btnHeight + crossDiagX),
                                                            new System.Drawing.PointF(centerBtnX + crossWidth, centerBtnY + btnHeight),
                                                            new System.Drawing.PointF(centerBtnX, centerBtnY + btnHeight),
                                                            new System.Drawing.PointF(centerBtnX + iconWidth / 2 - crossDiagX, rectTop + btnHeight)});
                xIconGraphic.CloseFigure();
                // The X is filled white and then outlined with the same pen as the button border.
                e.Graphics.FillPath(Brushes.White, xIconGraphic);
                e.Graphics.DrawPath(borderForegroundBrush, xIconGraphic);
            }

            //Dispose of resources being used
            borderForegroundBrush.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
