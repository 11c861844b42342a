/*
 * Provides a dockable splitter panel: one child control sits next to a draggable bar, and a
 * separate floating layered window shows a half-ellipse arrow nub on the bar that toggles
 * collapse. DockSlider works out the bar and button rectangles from its Dock side and an optional
 * center guide, converts them to screen coordinates and passes them to the button through
 * ExtenderMove. The button draws one of its cached bitmaps with UpdateLayeredWindow. Mouse input
 * on the button is translated into DockSlider coordinates and fed to the same handlers as the bar,
 * so drags and clicks behave the same on both. Sizes requested before load are held as preferred
 * sizes until OnLoadComplete sets mStartedResize; after that, resizing, collapsing and button
 * creation take effect directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;

using PDFHandler = DradeZa.Handler;
using PDFHandlerBool = DradeZa.HandlerBool;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Interop;

using Constants = Mirilix.Framework.Constants;
using SystemEvents = Microsoft.Win32.SystemEvents;

namespace Mirilix.Framework.Dock
{
    /// <summary>
    /// Provides common functionality so that classes needing both horizontal
    /// and vertical dock functionality can share one implementation.
    /// </summary>
    public class DockSlider : UserControl
    {
        #region Support Classes

        /// <summary>
        /// Borderless top-level tool window that draws a per-pixel-alpha bitmap of the nub. It
        /// never takes focus, and all of its hit testing is client-area so the owning slider
        /// receives its mouse events. It caches eight images: off and highlight, normal and
        /// full-screen size, collapsed and expanded. The fields mFullScreen and mCollapsed pick
        /// among them.
        /// </summary>
        private class ExtenderButton : Form
        {
            #region API Constants

            /// <summary>
            /// Flags passed to UpdateLayeredWindow and to its BLENDFUNCTION; UpdatePosition uses
            /// ULW_ALPHA, AC_SRC_OVER and AC_SRC_ALPHA.
            /// </summary>
            public const int ULW_COLORKEY = 0x00000001;
            public const int ULW_ALPHA = 0x00000002;
            public const int ULW_OPAQUE = 0x00000004;
            public const byte AC_SRC_OVER = 0x00;
            public const byte AC_SRC_ALPHA = 0x01;

            #endregion API Constants

            #region Members

            /// <summary>
            /// Bitmap currently pushed to the layered window. It always refers to one of the cached
            /// images, the transparent image, or null before the first SetImage, and is never owned
            /// separately.
            /// </summary>
            private Bitmap mCurrentImage;
            /// <summary>
            /// GDI HBITMAP created from mCurrentImage. Only one exists at a time; SetImage and
            /// Dispose delete it before it is replaced or abandoned.
            /// </summary>
            private IntPtr mBitmapHandle;
            private bool mFullScreen;
            private bool mCollapsed;

            // Off|Collapsed|Expanded
            private Bitmap mOffCollapsed;
            /// <summary>
            /// Each bitmap is built once in the constructor and disposed in Dispose; the getters
            /// DockImage and HiliteImage choose among them.
            /// </summary>
            private Bitmap mOffExpanded;
            private Bitmap mFullScreenOffCollapsed;
            private Bitmap mFullScreenOffExpanded;
            // Hilight|Collapsed|Expanded
            private Bitmap mHiliteCollapsed;
            /// <summary>
            /// The highlight set shown while the pointer is over the button, filled with the color
            /// table's alternate selection brush instead of the off-state blue.
            /// </summary>
            private Bitmap mHiliteExpanded;
            private Bitmap mFullScreenHiliteCollapsed;
            private Bitmap mFullScreenHiliteExpanded;
            // Transparent (no content) image and the image it replaced
            private Bitmap mTransparentImage;
            /// <summary>
            /// mTransparentImage is created lazily by SetTransparent at the size of whatever image
            /// was current then. mImageToRestore remembers the image that ClearTransparent should
            /// put back.
            /// </summary>
            private Bitmap mImageToRestore;

            // Control size for rendering of current state & position image
            private Size mCurrentSize;
            /// <summary>
            /// mSize and mFullScreenSize are the two shapes passed in by the slider. mCurrentSize
            /// mirrors whichever matches mFullScreen and is what GetBoundingRectangle reports.
            /// </summary>
            private Size mSize;
            private Size mFullScreenSize;

            // Control positioning
            private Point mWindowPosition;
            /// <summary>
            /// Screen position of the window's top-left corner, reused by every re-render so that
            /// changing image or mode does not move the button.
            /// </summary>
            private DockStyle mDock;

            #endregion Members

            #region Helper Methods

            /// <summary>
            /// Picks the off-state image from the two flags; for example, full-screen and collapsed
            /// gives mFullScreenOffCollapsed.
            /// </summary>
            private Bitmap DockImage { get { return mFullScreen ? (mCollapsed ? mFullScreenOffCollapsed : mFullScreenOffExpanded) : (mCollapsed ? mOffCollapsed : mOffExpanded); } }
            /// <summary>
            /// Same selection as DockImage but over the highlight set, used on mouse enter.
            /// </summary>
            private Bitmap HiliteImage { get { return mFullScreen ? (mCollapsed ? mFullScreenHiliteCollapsed : mFullScreenHiliteExpanded) : (mCollapsed ? mHiliteCollapsed : mHiliteExpanded); } }

            #endregion Helper Methods

            #region Public Methods

            /// <summary>
            /// pSize and pFullScreenSize are the slider's normal and full-screen extender rectangle
            /// sizes. pCollapsed seeds which arrow direction is drawn first. The full-screen flag
            /// is read from the static DockSlider.FullScreen at construction time.
            /// </summary>
            internal ExtenderButton(DockStyle pDock, Size pSize, Size pFullScreenSize, Boolean pCollapsed)
            {
                // A tool window with no taskbar entry or maximize box, so the nub never appears as
                // a separate application window.
                ShowInTaskbar = false;
                MaximizeBox = false;

                mDock = pDock;

                mCurrentImage = null;
                mBitmapHandle = IntPtr.Zero;
                mFullScreen = DockSlider.FullScreen;
                mCollapsed = pCollapsed;

                // The shared off-state brush is disposed once all four off images are drawn. The
                // highlight brush below comes from the color table and is not disposed here.
                using (Brush brush = new SolidBrush(ColorUtil.BB_BLUE10))
                {
                    mOffExpanded = CreateImage(pDock, pSize, brush);
                    mOffCollapsed = CreateImage(pDock, pSize, brush, true);
                    mFullScreenOffExpanded = CreateImage(pDock, pFullScreenSize, brush);
                    mFullScreenOffCollapsed = CreateImage(pDock, pFullScreenSize, brush, true);
                }

                // This is not the right way to get the parent window, but it will have to do since the
                // HostedWindowBase does not provide a path to its container
                var parent = Redline.Core.ParentWindow as Control;
                // The button copies the host form's icon when a host form can be found; otherwise
                // it keeps the default icon.
                Form parentWindow = null;
                if (parent != null) parentWindow = parent.FindForm();
                if (parentWindow != null) Icon = parentWindow.Icon;

                mSize = pSize;
                mFullScreenSize = pFullScreenSize;
                // Start with the size that matches the full-screen flag read above, so the first
                // SetPosition reports the right bounding rectangle.
                mCurrentSize = mFullScreen ? mFullScreenSize : mSize;

                // Highlight images are drawn with the same geometry as the off images; only the
                // fill differs.
                mHiliteExpanded = CreateImage(pDock, pSize, ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate);
                mHiliteCollapsed = CreateImage(pDock, pSize, ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate, true);
                mFullScreenHiliteExpanded = CreateImage(pDock, pFullScreenSize, ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate);
                mFullScreenHiliteCollapsed = CreateImage(pDock, pFullScreenSize, ColorUtil.BB_COLOR_TABLE.BrushSelectionAlternate, true);
            }
            /// <summary>
            /// Stores the new position and re-renders with the off image for the current mode,
            /// which also clears any highlight or transparency.
            /// </summary>
            internal void SetPosition(Point pPosition)
            {
                mWindowPosition = pPosition;
                SetImage(DockImage, mWindowPosition);
            }
            /// <summary>
            /// Bounding box in screen coordinates, built from the last known position and the size
            /// of the current mode. It does not include the 2 pixel padding CreateImage adds.
            /// </summary>
            internal Rectangle GetBoundingRectangle()
            {
                return new Rectangle(mWindowPosition, mCurrentSize);
            }
            /// <summary>
            /// Does nothing when the mode is unchanged. Otherwise it switches size and re-renders
            /// in place through SetPosition.
            /// </summary>
            internal void SetFullScreenMode(Boolean pFullScreen)
            {
                if (pFullScreen != mFullScreen)
                {
                    mFullScreen = pFullScreen;
                    
                    mCurrentSize = mFullScreen ? mFullScreenSize : mSize;
                    SetPosition(mWindowPosition);
                }
            }
            /// <summary>
            /// Only a real change re-renders, so repeated collapse notifications do not flicker the
            /// button.
            /// </summary>
            internal void SetCollapsedState(Boolean pCollapsed)
            {
                if (pCollapsed != mCollapsed)
                {
                    mCollapsed = pCollapsed;
                    SetPosition(mWindowPosition);
                }
            }

            #endregion Public Methods

            #region Private Methods

            /// <summary>
            /// Draws the nub into a bitmap 2 pixels larger than pSize in each dimension, so
            /// antialiased edges at the far border are not clipped. It first draws a filled
            /// half-ellipse facing away from the dock edge, then a white four-point arrow. pInverse
            /// flips the arrow so the collapsed image points away from the dock edge and the
            /// expanded one points toward it. Top and other dock styles add no shapes and leave the
            /// bitmap blank.
            /// </summary>
            private Bitmap CreateImage(DockStyle pDock, Size pSize, Brush pFill, Boolean pInverse = false)
            {
                // For a 16x32 request the bitmap is 18x34; the shapes stay within the first 16x32
                // pixels.
                var image = new Bitmap(pSize.Width + 2, pSize.Height + 2);

                var graphics = Graphics.FromImage(image);
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;

                var path = new System.Drawing.Drawing2D.GraphicsPath();
                switch (pDock)
                {
                    case DockStyle.Left:
                        // Left dock: a straight left edge from bottom to top, then the right half
                        // of an ellipse twice the width, centered on x = 0, which bulges to the
                        // right.
                        path.AddLine(0, pSize.Height, 0, 0);
                        path.AddArc(-pSize.Width, 0, pSize.Width * 2, pSize.Height, -90f, 180f);
                        break;
                    case DockStyle.Right:
                        // Right dock: a straight edge at x = width, then the left half of an
                        // ellipse spanning 0..2*width, swept backwards so the bulge faces left.
                        path.AddLine(pSize.Width, pSize.Height, pSize.Width, 0);
                        path.AddArc(0, 0, pSize.Width * 2, pSize.Height, -90f, -180f);
                        break;
                    case DockStyle.Bottom:
                        // Bottom dock: a straight bottom edge, then the upper half of an ellipse
                        // twice the height, giving a dome that rises upward.
                        path.AddLine(0, pSize.Height, pSize.Width, pSize.Height);
                        path.AddArc(0f, 0f, pSize.Width, pSize.Height * 2, 0f, -180f);
                        break;
                }

                // The first path is filled and disposed before a new path is started for the
                // arrow, so the fill color never bleeds into the arrow shape.
                graphics.FillPath(pFill, path);
                path.Dispose();

                path = new System.Drawing.Drawing2D.GraphicsPath();
                switch (pDock)
                {
                    case DockStyle.Left:
                        if (pInverse)
                        {
                            // Collapsed Left arrow: tip at about 62% of the width on the
                            // centerline, pointing right, away from the docked edge.
                            PointF[] arrow = new PointF[] { 
                            new PointF(pSize.Width * 0.285f, pSize.Height * 0.365f),
                            new PointF(pSize.Width * 0.358f, pSize.Height * 0.5f),
                            new PointF(pSize.Width * 0.285f, pSize.Height * 0.635f),
                            new PointF(pSize.Width * 0.618f, pSize.Height * 0.5f),
                            };
                            path.AddPolygon(arrow);
                        }
                        else
                        {
                            // Expanded Left arrow: tip at about 28% of the width, pointing left,
                            // toward the docked edge; the notch point sits at 54.5%.
                            PointF[] arrow = new PointF[] { 
                            new PointF(pSize.Width * 0.618f, pSize.Height * 0.365f),
                            new PointF(pSize.Width * 0.545f, pSize.Height * 0.5f),
                            new PointF(pSize.Width * 0.618f, pSize.Height * 0.635f),
                            new PointF(pSize.Width * 0.285f, pSize.Height * 0.5f),
                            };
                            path.AddPolygon(arrow);
                        }
                        break;
                    case DockStyle.Right:
                        if (pInverse)
                        {
                            // Collapsed Right arrow mirrors the Left case across the width, with
                            // its tip at 38% pointing left.
                            PointF[] arrow = new PointF[] { 
                            new PointF(pSize.Width * 0.715f, pSize.Height * 0.365f),
                            new PointF(pSize.Width * 0.642f, pSize.Height * 0.5f),
                            new PointF(pSize.Width * 0.715f, pSize.Height * 0.635f),
                            new PointF(pSize.Width * 0.382f, pSize.Height * 0.5f),
                            };
                            path.AddPolygon(arrow);
                        }
                        else
                        {
                            // Expanded Right arrow: tip at 71.5% of the width, pointing right,
                            // toward the docked edge.
                            PointF[] arrow = new PointF[] { 
                            new PointF(pSize.Width * 0.382f, pSize.Height * 0.365f),
                            new PointF(pSize.Width * 0.455f, pSize.Height * 0.5f),
                            new PointF(pSize.Width * 0.382f, pSize.Height * 0.635f),
                            new PointF(pSize.Width * 0.715f, pSize.Height * 0.5f),
                            };
                            path.AddPolygon(arrow);
                        }
                        break;
                    case DockStyle.Bottom:
                        if (pInverse)
                        {
                            // Collapsed Bottom arrow points up, with its tip at about 36% of the
                            // height.
                            PointF[] arrow = new PointF[] { 
                            new PointF(pSize.Width * 0.365f, pSize.Height * 0.715f),
                            new PointF(pSize.Width * 0.5f, pSize.Height * 0.358f),
                            new PointF(pSize.Width * 0.635f, pSize.Height * 0.715f),
                            new PointF(pSize.Width * 0.5f, pSize.Height * 0.618f),
                            };
                            path.AddPolygon(arrow);
                        }
                        else
                        {
                            // Expanded Bottom arrow points down toward the bottom edge, with its
                            // tip at 71.5% of the height.
                            PointF[] arrow = new PointF[] { 
                            new PointF(pSize.Width * 0.365f, pSize.Height * 0.358f),
                            new PointF(pSize.Width * 0.5f, pSize.Height * 0.431f),
                            new PointF(pSize.Width * 0.635f, pSize.Height * 0.358f),
                            new PointF(pSize.Width * 0.5f, pSize.Height * 0.715f),
                            };
                            path.AddPolygon(arrow);
                        }
                        break;
                    default:
                        break;
                }

                // The arrow is always white, whatever background fill the caller chose.
                graphics.FillPath(Brushes.White, path);
                path.Dispose();

                // The Graphics object is released before returning; ownership of the bitmap passes
                // to the caller, which stores it in a cached field.
                graphics.Dispose();

                return image;
            }

            #endregion Private Methods
            #region UpdateLayeredWindow
            /// <summary>
            /// Evaluated once per process. When the OS major version is below 6, UpdatePosition
            /// also assigns Location directly, on top of the position passed to
            /// UpdateLayeredWindow.
            /// </summary>
            private static readonly bool FixImage32Bit = Environment.OSVersion.Version.Major < 6;
            /// <summary>
            /// Compares by reference against the transparent image. Before SetTransparent has ever
            /// run, mTransparentImage is null, so this is true whenever an image has been set.
            /// </summary>
            public bool IsImageShown { get { return mCurrentImage != mTransparentImage; } }
            /// <summary>
            /// Hides the nub without closing the window by swapping in a fully transparent bitmap.
            /// The first call needs mCurrentImage to be set (any SetPosition call does this),
            /// because the blank bitmap copies its size. Later calls reuse the same blank bitmap.
            /// </summary>
            public void SetTransparent()
            {
                if (mCurrentImage == mTransparentImage) return;
                if (mTransparentImage == null)
                {
                    mTransparentImage = new Bitmap(mCurrentImage.Width, mCurrentImage.Height);
                    Graphics g = Graphics.FromImage(mTransparentImage);
                    g.Clear(Color.Transparent);
                    g.Dispose();
                }
                // Save what was showing so ClearTransparent can bring back the exact off or
                // highlight image.
                mImageToRestore = mCurrentImage;
                SetImage(mTransparentImage, mWindowPosition);
            }
            /// <summary>
            /// A no-op unless the button is currently transparent and has an image to restore.
            /// </summary>
            public void ClearTransparent()
            {
                if (mCurrentImage != mTransparentImage) return;
                if (mImageToRestore == null) return;
                SetImage(mImageToRestore, mWindowPosition);
            }
            /// <summary>
            /// Make the image visible and set its' opacity.
            /// </summary>
            /// <param name="bitmap">The transparent image with an alpha channel.</param>
            /// <param name="position">Form position</param>
            private void SetImage(Bitmap bitmap, Point position)
            {
                // The previous HBITMAP must be deleted before the field is overwritten; GetHbitmap
                // allocates a new GDI object on every call.
                if (mBitmapHandle != IntPtr.Zero)
                {
                    GDI32.DeleteObject(mBitmapHandle);
                    mBitmapHandle = IntPtr.Zero;
                }
                mCurrentImage = bitmap;
                // The background color passed here has alpha 0, which fits the per-pixel alpha
                // blend used by UpdatePosition.
                mBitmapHandle = bitmap.GetHbitmap(Color.FromArgb(0));

                UpdatePosition(position);
            }

            /// <summary>
            /// Returns the last stored screen position. ExtenderMove compares it with the freshly
            /// computed point to decide whether a move is needed.
            /// </summary>
            internal Point GetPosition()
            {
                return mWindowPosition;
            }

            /// <summary>
            /// Updates the window position and rendering layout
            /// </summary>
            internal void UpdatePosition(Point position)
            {
                // The position is recorded even when nothing can be drawn yet, so a later SetImage
                // renders at the right spot.
                mWindowPosition = position;
                if (FixImage32Bit) Location = position;

                if (mCurrentImage == null) return;
                if (mBitmapHandle == IntPtr.Zero) return;
                Int32 screenW = mCurrentImage.Width;
                Int32 screenH = mCurrentImage.Height;

                // The form is resized to the bitmap's full size, including the 2 pixel padding, so
                // the layered surface matches the image.
                Width = screenW;
                Height = screenH;
                // Standard layered-window update: get the window DC, select the HBITMAP into a
                // compatible memory DC, and call UpdateLayeredWindow with the destination point
                // and the bitmap size.
                IntPtr screenDC = User32.GetDC(Handle);
                IntPtr memDC = GDI32.CreateCompatibleDC(screenDC);
                IntPtr oldBitmap = IntPtr.Zero;

                try
                {
                    oldBitmap = GDI32.SelectObject(memDC, mBitmapHandle);
                    User32.SIZE size = new User32.SIZE(screenW, screenH);
                    User32.POINT source = new User32.POINT(0, 0);
                    User32.POINT destination = new User32.POINT(position.X, position.Y);
                    User32.BLENDFUNCTION blend = new User32.BLENDFUNCTION();
                    blend.BlendOp = AC_SRC_OVER;
                    blend.BlendFlags = 0;
                    // Constant alpha 255 with AC_SRC_ALPHA means each pixel's own alpha decides
                    // how visible it is, with no extra fading.
                    blend.SourceConstantAlpha = 255; //for 24bpp bitmap, it can not have opcaity
                    blend.AlphaFormat = AC_SRC_ALPHA;
                    User32.UpdateLayeredWindow(Handle, screenDC, ref destination, ref size,
                        memDC, ref source, 0, ref blend, ULW_ALPHA);
                }
                finally
                {
                    // The finally block always releases the window DC, puts the original bitmap
                    // back into the memory DC before deleting the DC, and leaves mBitmapHandle
                    // alive for the next redraw.
                    User32.ReleaseDC(Handle, screenDC);

                    if (oldBitmap != IntPtr.Zero)
                        GDI32.SelectObject(memDC, oldBitmap);

                    GDI32.DeleteDC(memDC);
                }
            }

            /// <summary>
            /// Process Windows messages
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                const Int32 WM_NCHITTEST = 0x0084;
                const Int32 WM_EXITSIZEMOVE = 0x0232;
                const Int32 WM_MOUSEACTIVATE = 0x0021;
                const Int32 HTCLIENT = 1;
                const Int32 MA_NOACTIVATE = 3;
                switch (m.Msg)
                {
                    // Reporting HTCLIENT everywhere stops Windows from treating any part of the
                    // borderless window as caption or border, so presses become client mouse
                    // events that the slider can handle.
                    case WM_NCHITTEST:
                        m.Result = new IntPtr(HTCLIENT);
                        break;
                    // The end of a size-move loop is answered as handled and is not passed to the
                    // base form.
                    case WM_EXITSIZEMOVE:
                        m.Result = IntPtr.Zero;
                        break;
                    // MA_NOACTIVATE lets the button be clicked without taking activation from the
                    // main window.
                    case WM_MOUSEACTIVATE: //prevent form from taking focus
                        m.Result = new IntPtr(MA_NOACTIVATE);
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
            /// <summary>
            /// Switches to the highlight image for the current mode; the reference check avoids
            /// re-creating the HBITMAP on repeated enters.
            /// </summary>
            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                if (mCurrentImage != HiliteImage) SetImage(HiliteImage, mWindowPosition);
            }
            /// <summary>
            /// Returns to the off image on leave; this also replaces the transparent image if the
            /// button was hidden while the pointer was over it.
            /// </summary>
            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                if (mCurrentImage != DockImage) SetImage(DockImage, mWindowPosition);
            }
            /// <summary>
            /// Disposes every cached image, the transparent image and the last GDI handle.
            /// </summary>
            protected override void Dispose(Boolean disposing)
            {
                // Base disposal runs first and releases the window handle; the cached bitmaps are
                // then disposed once each. mCurrentImage and mImageToRestore only point at cached
                // images, so they are set to null without being disposed.
                base.Dispose(disposing);

                if (disposing)
                {
                    mCurrentImage = null;
                    if (mOffCollapsed != null)
                    {
                        mOffCollapsed.Dispose();
                        mOffCollapsed = null;
                    }
                    if (mOffExpanded != null)
                    {
                        mOffExpanded.Dispose();
                        mOffExpanded = null;
                    }
                    if (mFullScreenOffCollapsed != null)
                    {
                        mFullScreenOffCollapsed.Dispose();
                        mFullScreenOffCollapsed = null;
                    }
                    if (mFullScreenOffExpanded != null)
                    {
                        mFullScreenOffExpanded.Dispose();
                        mFullScreenOffExpanded = null;
                    }
                    if (mHiliteCollapsed != null)
                    {
                        mHiliteCollapsed.Dispose();
                        mHiliteCollapsed = null;
                    }
                    if (mHiliteExpanded != null)
                    {
                        mHiliteExpanded.Dispose();
                        mHiliteExpanded = null;
                    }
                    if (mFullScreenHiliteCollapsed != null)
                    {
                        mFullScreenHiliteCollapsed.Dispose();
                        mFullScreenHiliteCollapsed = null;
                    }
                    if (mFullScreenHiliteExpanded != null)
                    {
                        mFullScreenHiliteExpanded.Dispose();
                        mFullScreenHiliteExpanded = null;
                    }
                    if (mTransparentImage != null)
                    {
                        mTransparentImage.Dispose();
                        mTransparentImage = null;
                    }
                    mImageToRestore = null;
                    if (mBitmapHandle != IntPtr.Zero)
                    {
                        GDI32.DeleteObject(mBitmapHandle);
                        mBitmapHandle = IntPtr.Zero;
                    }
                }
            }
            /// <summary>
            /// WS_EX_LAYERED is needed for UpdateLayeredWindow to work at all. WS_EX_TOOLWINDOW
            /// keeps the window out of the taskbar and the Alt+Tab list.
            /// </summary>
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams parms = base.CreateParams;
                    //WS_EX_LAYERED 
                    parms.ExStyle |= 0x80000;
                    //WS_EX_TOOLWINDOW 
                    parms.ExStyle |= 0x80;
                    return parms;
                }
            }

            /// <summary>
            /// Keeps mWindowPosition in step when Location changes after the handle exists, for
            /// example through the direct Location assignment in UpdatePosition.
            /// </summary>
            protected override void OnLocationChanged(EventArgs e)
            {
                base.OnLocationChanged(e);
                if (IsHandleCreated) mWindowPosition = Location;
            }
            #endregion UpdateLayeredWindow
        }

        #endregion Support Classes
        #region Enums

        /// <summary>
        /// Hover target on the bar: the nub, one of the two bottom corner buttons, or nothing.
        /// OnPaint uses it to highlight a corner arrow.
        /// </summary>
        private enum SliderActiveState
        {
            None,
            Clicker,
            BottomLeft,
            BottomRight,
        }

        /// <summary>
        /// State reported by the OnBottomButtonsQuery handler. For each side it decides whether
        /// OnPaint draws that corner's arrow pointing outward or inward.
        /// </summary>
        public enum BottomDockState
        {
            LeftFrontRightFront,
            LeftBackRightFront,
            LeftFrontRightBack,
            LeftBackRightBack,
        }

        public delegate BottomDockState HandlerRetBottomDockState();

        #endregion Enums

        #region Members

        /// <summary>
        /// Nub geometry derived from the bar thickness. Normal mode uses a shape with a long side
        /// of 4 bar widths, full-screen mode one of 6 bar widths; each shape is half as deep as it
        /// is long.
        /// </summary>
        private static int sExtenderWidth = Constants.SLIDER_WIDTH * 4;
        private static int sExtenderHeight = Constants.SLIDER_WIDTH * 6;

        private PDFHandler mCollapseEvent;
        private PDFHandler mUncollapseEvent;

        private PDFHandlerBool mBottomButtonClickEvent;
        /// <summary>
        /// Single delegate queried during painting; with several subscribers only the last one's
        /// return value is used, and with none the default state is LeftFrontRightFront.
        /// </summary>
        private HandlerRetBottomDockState mQueryBottomDockState;

        // Command Dock binding
        private Control mChild;
        /// <summary>
        /// mMouseDown is set on a left press inside the bar or nub. mDragging becomes true only
        /// once a move goes past SLIDER_MOVE_THRESHOLD; OnMouseUp uses it to tell a click from a
        /// drag.
        /// </summary>
        private Boolean mMouseDown;
        private Boolean mDragging;
        /// <summary>
        /// Client-space rectangles rebuilt by CalculateSliderRects: the bar strip, the nub in
        /// normal mode, and the nub in full-screen mode. They stay empty for unsupported dock
        /// styles.
        /// </summary>
        private Rectangle mSliderRect = Rectangle.Empty;
        private Rectangle mExtenderRect = Rectangle.Empty;
        private Rectangle mFullScreenExtenderRect = Rectangle.Empty;

        /// <summary>
        /// Size along the dock axis to return to when expanding; it is captured on mouse press and
        /// when collapsing.
        /// </summary>
        private int mStoredSize;
        private bool mCollapsed;
        /// <summary>
        /// Distance from the pointer to the moving edge at press time, kept so the edge does not
        /// jump to the cursor while dragging.
        /// </summary>
        private int mDragOffset;
        private SliderActiveState mSliderState = SliderActiveState.None;
        /// <summary>
        /// Upper bound on the expanded size. It is 0 until set, and both drag clamping and
        /// uncollapse use it through Math.Min.
        /// </summary>
        private int mSliderMax = 0;
        /// <summary>
        /// False until OnLoadComplete runs. Until then, SetWidth and SetHeight only record
        /// preferred sizes, and ExtenderMove does nothing.
        /// </summary>
        private Boolean mStartedResize;
        private int mPreferredWidth;
        private int mPreferredHeight;
        /// <summary>
        /// Tri-state: null means the nub has not been attempted, false means the first attempt
        /// found no host form (which stops further attempts), and true means the button was
        /// created.
        /// </summary>
        private Boolean? isInitialized;
        private Boolean mDisplaySettingsHooked;
        private Boolean mShowBottomButtons;
        /// <summary>
        /// When true, OnResize does not relayout the child, so the owner must call ResizeContainers
        /// itself.
        /// </summary>
        private Boolean mSkipResizeContainers;
        private ExtenderButton mExtender;
        
        /// <summary>
        /// A control which will be placed in the exact center of the slider control when expanded.
        /// </summary>
        private Control mCenterGuide;
        /// <summary>
        /// mTimer, mLastRefreshExtender, mWaitingOnMove and mExtenderTransparent form a debounce:
        /// while moves keep arriving the nub is hidden, and it is shown again once it has stayed at
        /// one position for more than 500 ms.
        /// </summary>
        private Timer mTimer;
        private DateTime mLastRefreshExtender;
        private Boolean mWaitingOnMove;
        private Boolean mExtenderTransparent;
        /// <summary>
        /// Process-wide flag shared by every slider. It selects the full-screen rectangles in
        /// GetExtender and the initial mode of each new button.
        /// </summary>
        public static Boolean FullScreen = false;

        private Boolean mNubVisible;
        /// <summary>
        /// Only a true value acts at once, showing an existing button owned by the core parent
        /// window. The flag also decides whether ExtenderMove shows a newly created button.
        /// </summary>
        public Boolean NubVisibility { get { return mNubVisible; } set { mNubVisible = value; if (mNubVisible && mExtender != null) mExtender.Show(Redline.Core.ParentWindow); } }

        private System.ComponentModel.IContainer components = null;
        #endregion Members

        #region Events

        public event PDFHandler OnCollapse
        {
            add { mCollapseEvent += value; }
            remove { mCollapseEvent -= value; }
        }
        public event PDFHandler OnUncollapse
        {
            add { mUncollapseEvent += value; }
            remove { mUncollapseEvent -= value; }
        }

        public event PDFHandlerBool OnBottomButtonsClicked
        {
            add { mBottomButtonClickEvent += value; }
            remove { mBottomButtonClickEvent -= value; }
        }
        public event HandlerRetBottomDockState OnBottomButtonsQuery
        {
            add { mQueryBottomDockState += value; }
            remove { mQueryBottomDockState -= value; }
        }

        #endregion Events

        #region Constructor

        /// <summary>
        /// The control paints its whole surface itself (Opaque) and starts expanded, with no child,
        /// no nub and no size limit. Its minimum size is one bar thickness square.
        /// </summary>
        public DockSlider() : base()
        {
            InitializeComponent();
            SetStyle(ControlStyles.Opaque, true);
            this.mChild = null;
            this.mStoredSize = 0;
            this.mCollapsed = false;
            this.mDragOffset = 0;
            this.mSliderState = SliderActiveState.None;
            this.mSliderMax = 0;
            this.mStartedResize = false;
            this.mPreferredWidth = 0;
            this.mPreferredHeight = 0;
            this.isInitialized = null;
            this.mDisplaySettingsHooked = false;
            this.mShowBottomButtons = false;
            this.mExtender = null;
            this.mCenterGuide = null;
            this.mWaitingOnMove = false;
            this.mTimer = null;
            this.mLastRefreshExtender = DateTime.MinValue;
            this.mExtenderTransparent = false;

            MinimumSize = new Size(Constants.SLIDER_WIDTH, Constants.SLIDER_WIDTH);
        }
        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// The child is added inside SuspendLayout/ResumeLayout(false), so no layout pass runs
        /// here; ResizeContainers later positions it around the bar.
        /// </summary>
        public void SetChild(Control pChild)
        {
            this.mChild = pChild;
            SuspendLayout();
            Controls.Add(mChild);
            ResumeLayout(false);
        }

        /// <summary>
        /// The guide's vertical or horizontal center becomes the nub's center. Each resize of the
        /// guide recalculates the rectangles.
        /// </summary>
        public void SetCenterControl(Control pControl)
        {
            mCenterGuide = pControl;
            mCenterGuide.Resize += OnCenterGuideResize;
        }
        private void OnCenterGuideResize(Object sender, EventArgs e)
        {
            // If we are ensuring the extender button's position for full screen mode support, we have to make sure it gets
            // recalculated any time our center guide (which mirrors our extender locaiton) moves or resizes.
            if (mExtender != null || (isInitialized.HasValue && isInitialized.Value == false))
            {
                CalculateSliderRects();
            }
        }

        /// <summary>
        /// No validation is done. A value below SLIDER_WIDTH would make drag clamping and
        /// uncollapse produce sizes no larger than that value.
        /// </summary>
        public int SliderMax
        {
            get { return mSliderMax; }
            set { mSliderMax = value; }
        }

        public Boolean SupportBottomButtons
        {
            get { return mShowBottomButtons; }
            set { mShowBottomButtons = value; }
        }

        public Boolean SkipResizeContainers
        {
            get { return mSkipResizeContainers; }
            set { mSkipResizeContainers = value; }
        }

        /// <summary>
        /// Picks the nub hit rectangle for the current global mode, so hit tests match what the
        /// button draws.
        /// </summary>
        private Rectangle GetExtender()
        {
            if (FullScreen) return mFullScreenExtenderRect;
            return mExtenderRect;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Both guards make these idempotent. ToggleCollapsed is only called when the state
        /// actually has to flip.
        /// </summary>
        public void Collapse()
        {
            if (mCollapsed) return;
            ToggleCollapsed(false);
        }
        public void UnCollapse()
        {
            if (!mCollapsed) return;
            ToggleCollapsed(false);
        }

        /// <summary>
        /// The private setter raises exactly one of the two events and only on a real change. Among
        /// other things, this is how the button learns to switch arrow direction.
        /// </summary>
        public Boolean Collapsed
        {
            get { return mCollapsed; }
            private set
            {
                if (value != mCollapsed)
                {
                    mCollapsed = value;

                    if (mCollapsed)
                    {
                        if (mCollapseEvent != null) mCollapseEvent();
                    }
                    else
                    {
                        if (mUncollapseEvent != null) mUncollapseEvent();
                    }
                }
            }
        }

        public int StoredSize { get { return mStoredSize; } set { mStoredSize = value; } }

        /// <summary>
        /// Flips the size along the dock axis, then derives Collapsed from the result. Expanding
        /// restores mStoredSize capped at mSliderMax. Collapsing saves the current size unless
        /// restoreInsteadOfMinimize is set (then the value saved at mouse press is kept) and
        /// shrinks to the bar thickness. For example, a Left slider 240 wide with a max of 300
        /// collapses to SLIDER_WIDTH and later expands to min(240, 300) = 240.
        /// </summary>
        private void ToggleCollapsed(bool restoreInsteadOfMinimize)
        {
            switch (Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    if (mCollapsed) SetWidth(Math.Min(mStoredSize, mSliderMax));
                    else
                    {
                        if (!restoreInsteadOfMinimize) mStoredSize = Width;
                        SetWidth(Constants.SLIDER_WIDTH);
                    }
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    if (mCollapsed) SetHeight(Math.Min(mStoredSize, mSliderMax));
                    else
                    {
                        if (!restoreInsteadOfMinimize) mStoredSize = Height;
                        SetHeight(Constants.SLIDER_WIDTH);
                    }
                    break;
            }

            // call size change to make sure we no longer are collapsed!
            switch (Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    // Before load, SetWidth only changed mPreferredWidth, so that value is the one
                    // tested; a size at or below the bar thickness counts as collapsed.
                    var width = mStartedResize ? Width : mPreferredWidth;
                    Collapsed = width <= Constants.SLIDER_WIDTH;
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    var height = mStartedResize ? Height : mPreferredHeight;
                    Collapsed = height <= Constants.SLIDER_WIDTH;
                    break;
            }

            // Refresh repaints at once, so the bar and nub show the new state without waiting for
            // a queued paint.
            if (mStartedResize)
            {
                // refresh image pos to notify size change
                Refresh();
            }
        }

        /// <summary>
        /// Rebuilds the bar and nub rectangles in client coordinates from Dock and the center
        /// guide, then moves the button to match. Example, with SLIDER_WIDTH taken as 8: the nub
        /// sizes are 32 and 48; a Left slider 200x400 with no guide gets posY 200, bar
        /// (192,0,8,400), nub (192,184,16,32) and full-screen nub (192,176,24,48).
        /// </summary>
        public void CalculateSliderRects()
        {
            switch (Dock)
            {
                case DockStyle.Left:
                    //Main Bar
                    int posY = Height / 2;
                    if (mCenterGuide != null)
                    {
                        // The guide's left-middle point is mapped through screen coordinates into
                        // this control, so the nub lines up with a guide in any container.
                        Point parentLocation = this.PointToClient(mCenterGuide.PointToScreen(new Point(0, mCenterGuide.Height / 2)));
                        posY = parentLocation.Y;
                    }
                    mSliderRect = new Rectangle(Width - Constants.SLIDER_WIDTH, 0, Constants.SLIDER_WIDTH, Height);
                    mExtenderRect = new Rectangle(Width - Constants.SLIDER_WIDTH, posY - (sExtenderWidth >> 1), (sExtenderWidth >> 1), sExtenderWidth);
                    mFullScreenExtenderRect = new Rectangle(Width - Constants.SLIDER_WIDTH, posY - (sExtenderHeight >> 1), (sExtenderHeight >> 1), sExtenderHeight);

                    break;
                case DockStyle.Right:
                    //Main Bar
                    posY = Height / 2;
                    if (mCenterGuide != null)
                    {
                        Point parentLocation = this.PointToClient(mCenterGuide.PointToScreen(new Point(0, mCenterGuide.Height / 2)));
                        posY = parentLocation.Y;
                    }
                    mSliderRect = new Rectangle(0, 0, Constants.SLIDER_WIDTH, Height);
                    // On the Right the bar is at x = 0 and the nub's rectangle starts half its
                    // depth left of the bar's right edge, so it reaches out of the control on the
                    // left.
                    mExtenderRect = new Rectangle(Constants.SLIDER_WIDTH - (sExtenderWidth >> 1), posY - (sExtenderWidth >> 1), (sExtenderWidth >> 1), sExtenderWidth);
                    mFullScreenExtenderRect = new Rectangle(Constants.SLIDER_WIDTH - (sExtenderHeight >> 1), posY - (sExtenderHeight >> 1), (sExtenderHeight >> 1), sExtenderHeight);
                    break;
                case DockStyle.Bottom:
                    //Main Bar
                    int posX = Width / 2;
                    if (mCenterGuide != null)
                    {
                        posX = this.PointToClient(mCenterGuide.PointToScreen(new Point(mCenterGuide.Width / 2, 0))).X;
                    }

                    mSliderRect = new Rectangle(0, 0, Width, Constants.SLIDER_WIDTH);
                    // On the Bottom the nub is wide rather than tall and centered on posX; it
                    // extends upward out of the control by its depth minus the bar thickness.
                    mExtenderRect = new Rectangle(posX - (sExtenderWidth >> 1), Constants.SLIDER_WIDTH - (sExtenderWidth >> 1), sExtenderWidth, sExtenderWidth >> 1);
                    mFullScreenExtenderRect = new Rectangle(posX - (sExtenderHeight >> 1), Constants.SLIDER_WIDTH - (sExtenderHeight >> 1), sExtenderHeight, sExtenderHeight >> 1);
                    break;
                default:
                    // Top and Fill get no bar, so OnPaint draws nothing and hit tests never match.
                    mSliderRect = Rectangle.Empty;
                    mExtenderRect = Rectangle.Empty;
                    mFullScreenExtenderRect = Rectangle.Empty;
                    break;
            }
            ExtenderMove(false);
        }

        /// <summary>
        /// Creates the nub button on the first call after load and keeps its screen position in
        /// sync on later calls. It hides the nub while its position is changing or while it lies
        /// outside the host window, and shows it again otherwise. delayed is true only for timer
        /// ticks, which are the only calls that hide for a pending move.
        /// </summary>
        private void ExtenderMove(Boolean delayed)
        {
            if (!mStartedResize) return;
            if (isInitialized.HasValue && !isInitialized.Value) return;

            // The nub's top-left corner in screen coordinates, for the current mode; every later
            // comparison and update uses this point.
            Point right = PointToScreen(GetExtender().Location);
            if (mExtender == null)
            {
                Form parentWindow = FindForm();
                // A missing host form sets isInitialized to false, so every later call returns at
                // the guard above.
                isInitialized = parentWindow != null;
                if (!isInitialized.Value)
                    return;

                // The button is always built from both rectangles' sizes, so it can switch modes
                // later without being recreated.
                mExtender = new ExtenderButton(Dock, mExtenderRect.Size, mFullScreenExtenderRect.Size, Collapsed);
                if (mNubVisible) mExtender.Show(Redline.Core.ParentWindow);

                // SetPosition draws the first image, which SetTransparent later needs, because the
                // transparent bitmap copies its size.
                mExtender.SetPosition(right);
                mExtender.MouseDown += OnExtenderMouseDown;
                mExtender.MouseUp += OnExtenderMouseUp;
                mExtender.MouseMove += OnExtenderMouseMove;

                // Subscriptions are undone in CloseExtender before the button is closed. Any new
                // subscription here needs a matching removal there.
                Redline.Core.OnFullScreenToggle += OnFullScreenToggle;
                OnCollapse += OnDockSliderCollapsed;
                OnUncollapse += OnDockSliderUncollapsed;

                if (!mDisplaySettingsHooked)
                {
                    mDisplaySettingsHooked = true;
                    SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
                }
                if (parentWindow != null)
                {
                    // Removing before adding keeps a single Move subscription even if the button
                    // is recreated for the same host form.
                    parentWindow.Move -= OnParentMove;
                    parentWindow.Move += OnParentMove;
                }
                else
                {
                    //We have something like an OleHost embedded dockable window, so we can't track its' form, have to setup
                    //a timer to handle position updates.
                    mWaitingOnMove = true;
                    mTimer = new Timer();
                    mTimer.Interval = 50;
                    mTimer.Tick += DelayExtenderMove;
                    mTimer.Start();
                }
                // The call that creates the button goes no further; the next trigger runs the move
                // and clipping logic.
                return;
            }

            Boolean currentlyShowingImage = mExtender.IsImageShown;
            if (mExtender.GetPosition().Equals(right))
            {
                // The position is stable: a nub hidden for the move is shown again only after 500
                // ms without a position change.
                if (mWaitingOnMove && !currentlyShowingImage)
                {
                    if ((DateTime.Now - mLastRefreshExtender).TotalMilliseconds > 500)
                    {
                        mExtender.ClearTransparent();
                        mExtenderTransparent = false;
                    }
                }
            }
            else
            {
                if (mWaitingOnMove && currentlyShowingImage)
                {
                    // Only timer ticks hide the nub while it moves; direct calls just reposition
                    // it.
                    if (delayed)
                    {
                        mExtenderTransparent = true;
                        mExtender.SetTransparent();
                    }
                }
                mExtender.UpdatePosition(right);
                mLastRefreshExtender = DateTime.Now;
            }

            // Unless hidden for a move, the nub is shown only when its bounds, shrunk by 3 pixels
            // on each side, fit inside the host window's client area; otherwise it is made
            // transparent.
            if (!mExtenderTransparent)
            {
                Control parentControl = Control.FromHandle(Redline.Core.ParentWindow.Handle);
                if (parentControl != null)
                {
                    Rectangle parentScreenRect = parentControl.RectangleToScreen(parentControl.ClientRectangle);
                    var rect = mExtender.GetBoundingRectangle();
                    rect.Inflate(-3, -3); //avoid overlap of drag nub
                    if (parentScreenRect.Contains(rect))
                    {
                        if (!currentlyShowingImage && Visible)
                        {
                            mExtender.ClearTransparent();
                        }
                    }
                    else if (currentlyShowingImage)
                    {
                        mExtender.SetTransparent();
                    }
                }
            }

            // Each direct call restarts the timer, so ticks keep arriving only while moves are
            // pending.
            if (mWaitingOnMove && !delayed)
            {
                mTimer.Stop();
                mTimer.Start();
            }
        }
        /// <summary>
        /// Handlers for the slider's own collapse events; they assume the button exists, which
        /// holds because they are subscribed only after it is created.
        /// </summary>
        private void OnDockSliderUncollapsed()
        {
            mExtender.SetCollapsedState(false);
        }
        private void OnDockSliderCollapsed()
        {
            mExtender.SetCollapsedState(true);
        }
        /// <summary>
        /// Reposition first with the old mode, then switch the button's size and image to the new
        /// mode.
        /// </summary>
        private void OnFullScreenToggle(Boolean on)
        {
            ExtenderMove(false);
            mExtender.SetFullScreenMode(on);
        }

        private void DelayExtenderMove(Object sender, EventArgs e)
        {
            ExtenderMove(true);
        }

        /// <summary>
        /// Hides the nub while the slider is hidden. When the slider is shown again, the nub is
        /// restored only if it is not also hidden for a pending move.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (mExtender == null) return;
            Boolean currentlyShowingImage = mExtender.IsImageShown;
            if (Visible)
            {
                if (!currentlyShowingImage && !mExtenderTransparent) mExtender.ClearTransparent();
            }
            else
            {
                if (currentlyShowingImage) mExtender.SetTransparent();
            }
        }

        /// <summary>
        /// After a display change the button is destroyed, and a 10 ms one-shot timer rebuilds it.
        /// With mExtender null, the next ExtenderMove recreates it from the recalculated
        /// rectangles.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(Object sender, EventArgs e)
        {
            CloseExtender();

            Timer delayTimer = new Timer();
            delayTimer.Interval = 10;
            delayTimer.Tick += DelayedSetupButton;
            delayTimer.Start();
        }

        /// <summary>
        /// Undoes the subscriptions made with the extender button and closes it.
        /// </summary>
        private void CloseExtender()
        {
            if (mExtender != null)
            {
                mExtender.MouseDown -= OnExtenderMouseDown;
                mExtender.MouseUp -= OnExtenderMouseUp;
                mExtender.MouseMove -= OnExtenderMouseMove;

                Redline.Core.OnFullScreenToggle -= OnFullScreenToggle;
                OnCollapse -= OnDockSliderCollapsed;
                OnUncollapse -= OnDockSliderUncollapsed;
                mExtender.Close();
                mExtender = null;
            }
        }
        /// <summary>
        /// Stops its own timer on the first tick so the rebuild runs once per display change.
        /// </summary>
        private void DelayedSetupButton(Object sender, EventArgs e)
        {
            Timer asTimer = sender as Timer;
            asTimer.Stop();
            CalculateSliderRects();
            Refresh();
        }
        /// <summary>
        /// Host form moves change the nub's screen position even when the slider's client layout
        /// stays the same.
        /// </summary>
        private void OnParentMove(Object sender, EventArgs e)
        {
            ExtenderMove(false);
        }

        /// <summary>
        /// Fills the bar with the slider brush. On a Bottom dock with corner buttons enabled, it
        /// also draws two small triangles whose directions come from the queried BottomDockState.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (mSliderRect != Rectangle.Empty)
            {
                e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, mSliderRect);
                switch (Dock)
                {
                    case DockStyle.Top:
                        break;
                    case DockStyle.Bottom:
                        break;
                    case DockStyle.Left:
                        break;
                    case DockStyle.Right:
                        break;
                }

                Boolean showBottomCornerButtons = mShowBottomButtons && Dock == DockStyle.Bottom;
                if (showBottomCornerButtons)
                {
                    // Corner triangles are centered vertically in the bar. The left one sits 6
                    // pixels from the left edge and the right one 7 pixels from the right edge,
                    // and each turns the selection color while hovered.
                    int posY = Constants.SLIDER_WIDTH / 2;
                    BottomDockState state = BottomDockState.LeftFrontRightFront;
                    if (mQueryBottomDockState != null) state = mQueryBottomDockState();

                    int leftX = 6;
                    int rightX = this.Width - leftX - 1;
                    Color leftArrowColor = mSliderState == SliderActiveState.BottomLeft ? ColorUtil.BB_COLOR_TABLE.Selection : ColorUtil.BB_COLOR_TABLE.ForeColor;
                    switch (state)
                    {
                        case BottomDockState.LeftFrontRightFront:
                        case BottomDockState.LeftFrontRightBack:
                            DrawingUtil.DrawTriangle(e.Graphics, leftArrowColor, TriangleDirectionEnu.Left, new Point(leftX, posY), 4);
                            break;
                        case BottomDockState.LeftBackRightFront:
                        case BottomDockState.LeftBackRightBack:
                            // A Back state flips the left triangle to point right and shifts its
                            // anchor 4 pixels inward, so it keeps roughly the same footprint.
                            DrawingUtil.DrawTriangle(e.Graphics, leftArrowColor, TriangleDirectionEnu.Right, new Point(leftX + 4, posY), 4);
                            break;
                    }

                    Color rightArrowColor = mSliderState == SliderActiveState.BottomRight ? ColorUtil.BB_COLOR_TABLE.Selection : ColorUtil.BB_COLOR_TABLE.ForeColor;
                    switch (state)
                    {
                        case BottomDockState.LeftFrontRightFront:
                        case BottomDockState.LeftBackRightFront:
                            DrawingUtil.DrawTriangle(e.Graphics, rightArrowColor, TriangleDirectionEnu.Right, new Point(rightX, posY), 4);
                            break;
                        case BottomDockState.LeftFrontRightBack:
                        case BottomDockState.LeftBackRightBack:
                            DrawingUtil.DrawTriangle(e.Graphics, rightArrowColor, TriangleDirectionEnu.Left, new Point(rightX - 4, posY), 4);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Leaving the slider resets the cursor on both windows and removes any hover highlight.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            SetCursor(Cursors.Default);
            if (mSliderState != SliderActiveState.None)
            {
                mSliderState = SliderActiveState.None;
                Invalidate();
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // A double click on the bar strip toggles collapse. Double clicks on the nub
                    // fall outside that test unless the nub overlaps the bar.
                    if (e.Clicks > 1)
                    {
                        if (mSliderRect.Contains(e.Location))
                        {
                            ToggleCollapsed(false);
                        }
                    }
                    else
                    {
                        DockStyle d = Dock;
                        Boolean showBottomCornerButtons = mShowBottomButtons && d == DockStyle.Bottom;
                        if (showBottomCornerButtons)
                        {
                            // The outer 21 pixels at each end of a Bottom bar act as buttons: the
                            // handler receives true for the left end and false for the right, and
                            // no drag starts.
                            if (e.X < 21)
                            {
                                if (mBottomButtonClickEvent != null) mBottomButtonClickEvent.Invoke(true);
                                return;
                            }
                            else if (e.X > (this.Width - 21))
                            {
                                if (mBottomButtonClickEvent != null) mBottomButtonClickEvent.Invoke(false);
                                return;
                            }
                        }
                        mMouseDown = mSliderRect.Contains(e.Location) || GetExtender().Contains(e.Location);
                        // Dragging is only prepared while expanded. mStoredSize takes the current
                        // size so a drag-to-collapse can restore it, and mDragOffset records how
                        // far the press is from the moving edge.
                        if (mMouseDown && !mCollapsed)
                        {
                            switch (d)
                            {
                                case DockStyle.Right:
                                    SetCursor(Cursors.VSplit);
                                    mStoredSize = Width;
                                    // For a Right dock the bar is at x = 0, so the offset is the
                                    // press position itself. For a Left dock it is the distance to
                                    // the right edge, e.g. Width 200 with a press at 195 gives 5.
                                    mDragOffset = e.X;
                                    break;
                                case DockStyle.Left:
                                    SetCursor(Cursors.VSplit);
                                    mStoredSize = Width;
                                    mDragOffset = Width - e.X;
                                    break;
                                case DockStyle.Top:
                                    SetCursor(Cursors.HSplit);
                                    mStoredSize = Height;
                                    mDragOffset = Height - e.Y;
                                    break;
                                case DockStyle.Bottom:
                                    SetCursor(Cursors.HSplit);
                                    mStoredSize = Height;
                                    mDragOffset = e.Y;
                                    break;
                            }
                        }
                    }
                    break;
                default:
                    mMouseDown = false;
                    break;
            }
            mDragging = false;
        }
        /// <summary>
        /// The cursor is mirrored on the nub window, so it does not change when the pointer crosses
        /// from the bar onto the button.
        /// </summary>
        private void SetCursor(Cursor newCursor)
        {
            Cursor = newCursor;
            if (mExtender != null) mExtender.Cursor = newCursor;
        }
        /// <summary>
        /// While pressed, this computes a new size from the pointer and mDragOffset, clamps it, and
        /// applies it only when it differs from the current size by more than
        /// SLIDER_MOVE_THRESHOLD. Example, Left dock: offset 5 and the pointer at 150 give a width
        /// of 155. When not pressed, it only updates the hover state and the cursor.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mMouseDown)
            {
                int width = Width;
                int height = Height;
                int newWidth = Int32.MaxValue;
                int newHeight = Int32.MaxValue;
                switch (Dock)
                {
                    case DockStyle.Left:
                        // The clamps test the raw pointer coordinate, not the computed size: a
                        // pointer inside the bar thickness snaps to it, and a pointer beyond
                        // mSliderMax snaps to the maximum.
                        if (e.X < Constants.SLIDER_WIDTH) newWidth = Constants.SLIDER_WIDTH;
                        else if (e.X > mSliderMax) newWidth = mSliderMax;
                        else newWidth = e.X + mDragOffset;
                        break;
                    case DockStyle.Right:
                        // Right dock: the moving edge is on the left, so the size grows as the
                        // pointer goes negative, e.g. Width 200, offset 3 and the pointer at -47
                        // give 250.
                        if (Width - e.X < Constants.SLIDER_WIDTH) newWidth = Constants.SLIDER_WIDTH;
                        else if (Width - e.X > mSliderMax) newWidth = mSliderMax;
                        else newWidth = Width - e.X + mDragOffset;
                        break;
                    case DockStyle.Bottom:
                        if (Height - e.Y < Constants.SLIDER_WIDTH) newHeight = Constants.SLIDER_WIDTH;
                        else if (Height - e.Y > mSliderMax) newHeight = mSliderMax;
                        else newHeight = Height - e.Y + mDragOffset;
                        break;
                    case DockStyle.Top:
                        if (e.Y < Constants.SLIDER_WIDTH) newHeight = Constants.SLIDER_WIDTH;
                        else if (e.Y > mSliderMax) newHeight = mSliderMax;
                        else newHeight = e.Y + mDragOffset;
                        break;
                }
                // Int32.MaxValue marks an axis this dock does not resize, so that axis is never
                // assigned.
                if (newWidth != Int32.MaxValue && Math.Abs(newWidth - width) > Constants.SLIDER_MOVE_THRESHOLD)
                {
                    mDragging = true;
                    Width = newWidth;
                }
                if (newHeight != Int32.MaxValue && Math.Abs(newHeight - height) > Constants.SLIDER_MOVE_THRESHOLD)
                {
                    mDragging = true;
                    Height = newHeight;
                }

                CalculateSliderRects();

                switch (Dock)
                {
                    case DockStyle.Left:
                    case DockStyle.Right:
                        // Any drag that leaves the control thicker than the bar clears Collapsed,
                        // which raises the uncollapse event.
                        if (Width > Constants.SLIDER_WIDTH) Collapsed = false;
                        break;
                    case DockStyle.Top:
                    case DockStyle.Bottom:
                        if (Height > Constants.SLIDER_WIDTH) Collapsed = false;
                        break;
                }
                Refresh();
            }
            else
            {
                SliderActiveState newState = SliderActiveState.None;
                if (mSliderRect.Contains(e.Location) || GetExtender().Contains(e.Location))
                {
                    // Nub hits are checked first, so a nub overlapping a corner zone is treated as
                    // the nub, not as a corner button.
                    if (GetExtender().Contains(e.Location))
                    {
                        newState = SliderActiveState.Clicker;
                        SetCursor(Cursors.Default);
                    }
                    else if (Dock == DockStyle.Bottom && e.X < 21)
                    {
                        newState = SliderActiveState.BottomLeft;
                        SetCursor(Cursors.Default);
                    }
                    else if (Dock == DockStyle.Bottom && e.X > (this.Width - 21))
                    {
                        newState = SliderActiveState.BottomRight;
                        SetCursor(Cursors.Default);
                    }
                    else
                    {
                        switch (Dock)
                        {
                            case DockStyle.Left:
                            case DockStyle.Right:
                                SetCursor(Cursors.VSplit);
                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                SetCursor(Cursors.HSplit);
                                break;
                        }
                    }
                }
                else
                {
                    SetCursor(Cursors.Default);
                }

                if (newState != mSliderState)
                {
                    mSliderState = newState;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Ends a press. A drag on an expanded slider that finishes below 48 pixels on the dock
        /// axis snaps it collapsed while keeping the size saved at press time. A click on the nub
        /// with no drag toggles collapse. Every mouse-up then resets the cursor and the press flags
        /// and moves focus to the active document canvas.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    Boolean refitChildControls = false;
                    if (mMouseDown && mDragging)
                    {
                        switch (Dock)
                        {
                            case DockStyle.Right:
                            case DockStyle.Left:
                                if (Width < 48) refitChildControls = true;
                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                if (Height < 48) refitChildControls = true;
                                break;
                        }
                    }
                    if ((GetExtender().Contains(e.Location) && !mDragging) || refitChildControls)
                    {
                        // With restoreInsteadOfMinimize true, collapsing does not overwrite
                        // mStoredSize, so a later expand returns to the size from before the drag.
                        ToggleCollapsed(refitChildControls);
                    }
                    break;
            }
            SetCursor(Cursors.Default);
            mMouseDown = false;
            mDragging = false;
            
            Redline.Core.ActiveDocumentCanvas.Focus();
        }
        /// <summary>
        /// The three handlers below convert nub-window coordinates through screen space into slider
        /// client coordinates and forward them, so the nub behaves as part of the slider's surface.
        /// </summary>
        private void OnExtenderMouseDown(Object sender, MouseEventArgs e)
        {
            Point position = PointToClient(mExtender.PointToScreen(e.Location));
            e = new MouseEventArgs(e.Button, e.Clicks, position.X, position.Y, e.Delta);
            OnMouseDown(e);
        }
        private void OnExtenderMouseUp(Object sender, MouseEventArgs e)
        {
            Point position = PointToClient(mExtender.PointToScreen(e.Location));
            e = new MouseEventArgs(e.Button, e.Clicks, position.X, position.Y, e.Delta);
            OnMouseUp(e);
        }
        private void OnExtenderMouseMove(Object sender, MouseEventArgs e)
        {
            Point position = PointToClient(mExtender.PointToScreen(e.Location));
            e = new MouseEventArgs(e.Button, e.Clicks, position.X, position.Y, e.Delta);
            OnMouseMove(e);
        }
        /// <summary>
        /// Lays out the child in the space not taken by the bar for Left, Right, Bottom and Fill
        /// docks, then lets a child that implements IDockSlidable lay out its own contents.
        /// SetChild must have been called first.
        /// </summary>
        public void ResizeContainers()
        {
            switch (Dock)
            {
                case DockStyle.Left:
                    // Example: a Left slider 200 wide gives the child width 200 - SLIDER_WIDTH at
                    // x = 0, leaving the bar on the right edge.
                    mChild.Width = Width - Constants.SLIDER_WIDTH;
                    mChild.Left = 0;
                    mChild.Top = 0;
                    mChild.Height = Height;
                    break;
                case DockStyle.Right:
                    mChild.Width = Width - Constants.SLIDER_WIDTH;
                    mChild.Left = Constants.SLIDER_WIDTH;
                    mChild.Top = 0;
                    mChild.Height = Height;
                    break;
                case DockStyle.Bottom:
                    mChild.Width = Width;
                    mChild.Left = 0;
                    mChild.Top = Constants.SLIDER_WIDTH;
                    mChild.Height = Height - Constants.SLIDER_WIDTH;
                    break;
                case DockStyle.Fill:
                    mChild.Width = Width;
                    mChild.Left = 0;
                    mChild.Top = 0;
                    mChild.Height = Height;
                    break;
            }

            if (mChild is IDockSlidable)
            {
                ((IDockSlidable)mChild).ResizeContainers();
            }
        }

        /// <summary>
        /// Shows or hides the nub through its transparent image; this has no effect before the
        /// button exists.
        /// </summary>
        public void SetExtenderVisible(Boolean pVisible)
        {
            if (mExtender != null)
            {
                if (pVisible)
                {
                    mExtender.ClearTransparent();
                }
                else
                {
                    mExtender.SetTransparent();
                }
            }
        }

        #endregion Private Methods

        #region Operation Overrides

        /// <summary>
        /// Before load, sizes are only recorded and OnLoad applies them. After load they are
        /// applied at once and, through Resize, relayout the child.
        /// </summary>
        public void SetWidth(int pWidth)
        {
            if (mStartedResize)
            {
                this.Width = pWidth;
            }
            else
            {
                mPreferredWidth = pWidth;
            }
        }

        public void SetHeight(int pHeight)
        {
            if (mStartedResize)
            {
                this.Height = pHeight;
            }
            else
            {
                mPreferredHeight = pHeight;
            }
        }

        /// <summary>
        /// Preferred sizes of 0 mean nothing was requested and the designer size stays.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (mPreferredWidth > 0)
            {
                this.Width = mPreferredWidth;
            }
            if (mPreferredHeight > 0)
            {
                this.Height = mPreferredHeight;
            }
            base.OnLoad(e);
            //resize control, but ensure this is the last event to run so child controls are initialized
            BeginInvoke(new PDFHandler(OnLoadComplete));

        }
        /// <summary>
        /// From this point on, sizes are applied directly. The child is laid out and the first
        /// rectangle calculation creates the nub button.
        /// </summary>
        private void OnLoadComplete()
        {
            mStartedResize = true;
            ResizeContainers();
            CalculateSliderRects();
        }
        /// <summary>
        /// The child is relaid out only once the core reports load complete and the owner has not
        /// opted out through SkipResizeContainers.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (Redline.Core != null && Redline.Core.IsRedlineLoadComplete && !mSkipResizeContainers)
            {
                ResizeContainers();
                Invalidate();
            }
        }

        /// <summary>
        /// The static DisplaySettingsChanged event is unhooked, and the nub window is closed along
        /// with its subscriptions, before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                if (mDisplaySettingsHooked)
                {
                    SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
                    mDisplaySettingsHooked = false;
                }
                CloseExtender();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DockSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "DockSlider";
            this.ResumeLayout(false);

        }

        #endregion Operation Overrides
    }
}
