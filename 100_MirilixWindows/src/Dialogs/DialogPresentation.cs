using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Framework.View;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// Presentation mode: shows the pages of a document one at a time, fitted to a full screen
    /// window, with the Presentation preferences (background colour, loop after the last page,
    /// auto advance and its time, mouse cursor). The page shown last is read back through
    /// CurrentPage when the window closes.
    /// </summary>
    public class DialogPresentation : Form
    {
        /// <summary>
        /// How long the mouse must rest before a DelayHide cursor is hidden, in milliseconds.
        /// </summary>
        private const int CURSOR_HIDE_DELAY = 2000;

        private Document _document;
        private int _currentPage;
        private PDFBitmapGDI _pageImage;
        private int _pageImageIndex = -1;
        private Size _pageImageSize;
        private bool _loop;
        private APreferences.PresentationMouseEnum _mouseCursor;
        private bool _cursorHidden;
        private Point _lastMouse;
        private readonly Timer _advanceTimer = new Timer();
        private readonly Timer _cursorTimer = new Timer();

        public DialogPresentation()
        {
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            KeyPreview = true;
            DoubleBuffered = true;

            _advanceTimer.Tick += (sender, e) => ShowPage(_currentPage + 1);
            _cursorTimer.Interval = CURSOR_HIDE_DELAY;
            _cursorTimer.Tick += (sender, e) =>
            {
                _cursorTimer.Stop();
                HideCursor();
            };
        }

        /// <summary>
        /// The index of the page shown.
        /// </summary>
        public int CurrentPage => _currentPage;

        /// <summary>
        /// Starts the presentation at the active page of the document context. Returns false when
        /// there is no document or it has no pages, and the window is not to be shown.
        /// </summary>
        public bool Init(DocumentContext pDocumentContext)
        {
            _document = pDocumentContext?.Document;
            if (_document == null || _document.DocCatalog.Pages.Count == 0)
            {
                return false;
            }

            _currentPage = Math.Max(0, Math.Min(pDocumentContext.ActivePageIndex, _document.DocCatalog.Pages.Count - 1));

            APreferences preferences = APreferences.Keg;
            BackColor = Color.FromArgb(preferences.PresentationBackgroundColor);
            _loop = preferences.PresentationLoopAfterLastPage;
            _mouseCursor = preferences.PresentationMouseCursor;
            if (preferences.PresentationAutoAdvance && preferences.PresentationAutoAdvanceTime > 0)
            {
                _advanceTimer.Interval = preferences.PresentationAutoAdvanceTime * 1000;
                _advanceTimer.Start();
            }
            return true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            _lastMouse = Cursor.Position;
            if (_mouseCursor == APreferences.PresentationMouseEnum.Hide)
            {
                HideCursor();
            }
            else if (_mouseCursor == APreferences.PresentationMouseEnum.DelayHide)
            {
                _cursorTimer.Start();
            }
        }

        /// <summary>
        /// Moves to a page. Past the last page the presentation starts again at the first when
        /// the preferences ask for a loop, else it stays on the last page and auto advance stops.
        /// </summary>
        private void ShowPage(int pIndex)
        {
            int count = _document.DocCatalog.Pages.Count;
            if (pIndex >= count)
            {
                if (!_loop)
                {
                    _advanceTimer.Stop();
                    return;
                }
                pIndex = 0;
            }
            else if (pIndex < 0)
            {
                pIndex = _loop ? count - 1 : 0;
            }

            if (pIndex != _currentPage)
            {
                _currentPage = pIndex;
                Invalidate();
            }

            // A page turned by hand starts the auto advance time again.
            if (_advanceTimer.Enabled)
            {
                _advanceTimer.Stop();
                _advanceTimer.Start();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    Close();
                    break;
                case Keys.Right:
                case Keys.Down:
                case Keys.PageDown:
                case Keys.Space:
                case Keys.Enter:
                    ShowPage(_currentPage + 1);
                    break;
                case Keys.Left:
                case Keys.Up:
                case Keys.PageUp:
                case Keys.Back:
                    ShowPage(_currentPage - 1);
                    break;
                case Keys.Home:
                    ShowPage(0);
                    break;
                case Keys.End:
                    ShowPage(_document.DocCatalog.Pages.Count - 1);
                    break;
                default:
                    base.OnKeyDown(e);
                    return;
            }
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                ShowPage(_currentPage + 1);
            }
            else if (e.Button == MouseButtons.Right)
            {
                ShowPage(_currentPage - 1);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ShowPage(e.Delta < 0 ? _currentPage + 1 : _currentPage - 1);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The window also gets a move message when the cursor is shown or hidden in place, so
            // only a real change of position counts.
            if (Cursor.Position == _lastMouse || _mouseCursor != APreferences.PresentationMouseEnum.DelayHide)
            {
                return;
            }
            _lastMouse = Cursor.Position;
            if (_cursorHidden)
            {
                Cursor.Show();
                _cursorHidden = false;
            }
            _cursorTimer.Stop();
            _cursorTimer.Start();
        }

        private void HideCursor()
        {
            if (!_cursorHidden)
            {
                Cursor.Hide();
                _cursorHidden = true;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Bitmap image = GetPageImage()?.Bitmap;
            if (image != null)
            {
                e.Graphics.DrawImage(image, (ClientSize.Width - image.Width) / 2, (ClientSize.Height - image.Height) / 2, image.Width, image.Height);
            }
        }

        /// <summary>
        /// The current page with its markups, drawn to fit the window keeping its aspect ratio.
        /// It is drawn again only when the page or the window size changes.
        /// </summary>
        private PDFBitmapGDI GetPageImage()
        {
            if (_document == null)
            {
                return null;
            }
            if (_pageImage != null && _pageImageIndex == _currentPage && _pageImageSize == ClientSize)
            {
                return _pageImage;
            }

            _pageImage?.Dispose();
            _pageImage = null;

            Page page = _document.DocCatalog.Pages[_currentPage];
            if (page == null || page.Width <= 0 || page.Height <= 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0)
            {
                return null;
            }

            float scale = Math.Min(ClientSize.Width / page.Width, ClientSize.Height / page.Height);
            int width = Math.Max(1, (int)(page.Width * scale));
            int height = Math.Max(1, (int)(page.Height * scale));

            PDFBitmapGDI bitmap = new PDFBitmapGDI(width, height, PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
            using (APDFGraphics graphics = APDFGraphics.FromImage(bitmap, APDFGraphicsType.Normal))
            {
                graphics.Clear(BBColor.White);
                page.LoadPage(-1);
                page.Draw(graphics, -1, scale, 1, true, false);
            }

            _pageImage = bitmap;
            _pageImageIndex = _currentPage;
            _pageImageSize = ClientSize;
            return _pageImage;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _advanceTimer.Stop();
            _cursorTimer.Stop();
            if (_cursorHidden)
            {
                Cursor.Show();
                _cursorHidden = false;
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _advanceTimer.Dispose();
                _cursorTimer.Dispose();
                _pageImage?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
