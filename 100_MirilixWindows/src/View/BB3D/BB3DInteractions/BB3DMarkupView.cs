/*
 * Adds a clickable exit button to a 3D scene's view. Paint draws one of three bitmaps near the
 * top-right of the scene's on-screen bounds and records where it drew it. The mouse handlers
 * hit-test against that recorded rectangle to choose the normal, hover or pressed image. Releasing
 * the mouse over the button switches the scene to perspective state and returns the input manager
 * to its default interaction. Each mouse handler calls the base handler first and returns true
 * only when the pointer is over the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.MarkupButtons;
using Mirilix.Windows.Properties;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.View.BB3D.BB3DInteractions
{
    public class BB3DMarkupView : ABB3DInteraction
    {
        ButtonStateEnu _showMarkupsButtonActionState = ButtonStateEnu.Normal;      
        /// <summary>
        /// Set only by Paint, so hit tests use the position from the last paint. While it is empty,
        /// as before the first paint or when the button is hidden, Contains is false for every
        /// point and the handlers return false.
        /// </summary>
        Rectangle _closeButtonRectangle = Rectangle.Empty;

        static Bitmap EXIT_2D_MODE;
        static Bitmap EXIT_2D_MODE_OVER;
        static Bitmap EXIT_2D_MODE_DOWN;
        static BB3DMarkupView()
        {
            EXIT_2D_MODE = Resources.exit_3d_mode;
            EXIT_2D_MODE_OVER = Resources.exit_3d_mode_hover;
            EXIT_2D_MODE_DOWN = Resources.exit_3d_mode_down;
        }

        public BB3DMarkupView(VisibleSceneContext displayContext, InputManager inputManager)
            : base(displayContext, inputManager)
        {

        }

        public override bool MouseMove(Control pSender, MouseEventArgs e)
        {
            base.MouseMove(pSender, e);
            if (_closeButtonRectangle.Contains(e.Location))
            {
                // Moving with the left button held over the button shows the pressed image;
                // otherwise the hover image is shown.
                if (e.Button.HasFlag(MouseButtons.Left))
                {
                    _showMarkupsButtonActionState = ButtonStateEnu.MouseDown;
                }
                else
                {
                    _showMarkupsButtonActionState = ButtonStateEnu.MouseOver;
                }
                _inputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                return true;
            }
            else
            {
                _showMarkupsButtonActionState = ButtonStateEnu.Normal;
                return false;
            }
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            base.MouseDown(sender, e);
            if (_closeButtonRectangle.Contains(e.Location))
            {
                _showMarkupsButtonActionState = ButtonStateEnu.MouseDown;
                _inputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                return true;
            }
            else
            {
                _showMarkupsButtonActionState = ButtonStateEnu.Normal;
                return false;
            }
        }
        public override bool MouseUp(object sender, MouseEventArgs e)
        {
            base.MouseUp(sender, e);
            if (_closeButtonRectangle.Contains(e.Location))
            {
                _showMarkupsButtonActionState = ButtonStateEnu.MouseOver;
                // Hover rather than Normal is set because the pointer is still over the button
                // after release.
                _displayContext.Transition3DState(BB3DState.PERSPECTIVE);
                _inputManager.SetDocumentViewCursor(CursorManager.MovePointAll);
                _inputManager.SetDefaultInteraction();
                return true;
            }
            else
            {
                _showMarkupsButtonActionState = ButtonStateEnu.Normal;
                return false;
            }
        }
        public override void Paint(DocumentCanvas canvas, APDFGraphics graphics)
        {
           base.Paint(canvas, graphics); 
            // When the flag is off, the hit rectangle is emptied as well, so a button that is not
            // drawn cannot be clicked.
            if (Annotation3D.SHOW_CLOSE_BUTTON)
            {
                // The scene bounds are mapped through the current transform into device space and
                // clipped to the background rectangle, so the button is placed inside the visible
                // part of the scene.
                BBRectangleF drawBounds = PDFRectangle.TransformRectangle(graphics.TransformElements, _displayContext.Bounds);
                drawBounds.Intersect(graphics.BackgroundRectangle);
                Size imageScalingSize = FormsUtil.ImageScalingSize;
                int padding = FormsUtil.ScaleUIHiRes(10);

                Point point = new Point((int)((drawBounds.X + drawBounds.Width) - imageScalingSize.Width - padding), (int)(drawBounds.Y + padding));
                // For scenes under 100 units in either dimension, the padding is scaled by 1 /
                // (101 - smaller side), which pulls the button almost into the corner. For bounds
                // of 60 by 300 with padding 10, the factor is 1/41 and the offset shrinks to about
                // 0.24.
                if (drawBounds.Width < 100 || drawBounds.Height < 100)
                {
                    float smallestDim = 1 / (101 - Math.Min(drawBounds.Width, drawBounds.Height));
                    point = new Point((int)(drawBounds.X + drawBounds.Width - imageScalingSize.Width - (padding * smallestDim)), (int)(drawBounds.Y + (padding * smallestDim)));
                }

                // The point is already in device coordinates, so the transform is reset before the
                // bitmap is drawn.
                graphics.ResetTransform();
                switch (_showMarkupsButtonActionState)
                {
                    case ButtonStateEnu.Normal:
                        graphics.DrawBitmap(EXIT_2D_MODE, new BBRectangle(point.X, point.Y, imageScalingSize.Width, imageScalingSize.Height));
                        break;
                    case ButtonStateEnu.MouseDown:
                        graphics.DrawBitmap(EXIT_2D_MODE_DOWN, new BBRectangle(point.X, point.Y, imageScalingSize.Width, imageScalingSize.Height));
                        break;
                    case ButtonStateEnu.MouseOver:
                        graphics.DrawBitmap(EXIT_2D_MODE_OVER, new BBRectangle(point.X, point.Y, imageScalingSize.Width, imageScalingSize.Height));
                        break;
                }
                _closeButtonRectangle = new Rectangle(point, imageScalingSize);
            }
            else
            {
                _closeButtonRectangle = Rectangle.Empty;
            }
        }
    }
}
