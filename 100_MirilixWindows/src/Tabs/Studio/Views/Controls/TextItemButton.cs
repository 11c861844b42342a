using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Views.Controls
{
    /// <summary>
    /// An item button that shows a caption beside its image, as the tabs of the session panels
    /// (Joined / Not joined, Record / Notifications / Pending) and the send-reminder button. Its
    /// size is the cell it was last drawn in, so the mouse methods hit-test the whole caption.
    /// </summary>
    public class TextItemButton : ItemButton
    {
        private int _width;
        private int _height;

        public TextItemButton(string pImageName, string pText, MouseEventScorllHandler pClick, string pToolTip)
            : base(pImageName, pToolTip, pClick)
        {
            Text = pText;
        }

        public TextItemButton(Image pImage, string pText, MouseEventScorllHandler pClick, string pToolTip)
            : base(pImage, pToolTip, pClick)
        {
            Text = pText;
        }

        public string Text { get; private set; }

        /// <summary>
        /// Draws the caption in the given color even while the button is not checked.
        /// </summary>
        public bool UseFgColor { get; set; }

        /// <summary>
        /// Marks a tab whose content changed while another tab was shown; the caller clears it when
        /// the tab is chosen.
        /// </summary>
        public bool Highlight { get; set; }

        /// <summary>
        /// Fills the button with BackgroundBrush before the caption is drawn.
        /// </summary>
        public bool BackgroundFillEnabled { get; set; }

        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Outlines the button with BorderBrush.
        /// </summary>
        public bool BorderEnabled { get; set; }

        public Brush BorderBrush { get; set; }

        public override int Width => _width > 0 ? _width : base.Width;

        public override int Height => _height > 0 ? _height : base.Height;

        public void SetText(string pText)
        {
            Text = pText;
        }

        /// <summary>
        /// Draws the button in the cell of pWidth x pHeight whose top left corner is pLocation:
        /// the image (if any) at the left, the caption after it, a bar under a checked button.
        /// Returns the width used, 0 for a hidden button.
        /// </summary>
        /// <summary>
        /// Draws the button as wide as its image and caption need; returns that width.
        /// </summary>
        public int Draw(Graphics pGraphics, Point pLocation, Font pFont, Color pColor, int pHeight)
        {
            // Half the height is left free on each side of the caption.
            int width = TextRenderer.MeasureText(pGraphics, Text ?? string.Empty, pFont).Width + pHeight;
            Image image = Image;
            if (image != null)
                width += System.Math.Min(image.Height, pHeight) + 2;
            return Draw(pGraphics, pLocation, pFont, pColor, width, pHeight);
        }

        public int Draw(Graphics pGraphics, Point pLocation, Font pFont, Color pColor, int pWidth, int pHeight)
        {
            _width = pWidth;
            _height = pHeight;
            if (!Visible)
            {
                ClearBounds();
                return 0;
            }
            SetBounds(pLocation);
            Rectangle bounds = Bounds;

            if (BackgroundFillEnabled && BackgroundBrush != null)
                pGraphics.FillRectangle(BackgroundBrush, bounds);
            if (BorderEnabled && BorderBrush != null)
            {
                using (Pen pen = new Pen(BorderBrush))
                    pGraphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }

            if (Enabled && MouseOver && !Checked)
            {
                using (Brush brush = new SolidBrush(Color.FromArgb(96, BBTheme.Theme.UIBackgroundColor)))
                    pGraphics.FillRectangle(brush, bounds);
            }

            int textLeft = bounds.X;
            Image image = Image;
            if (image != null)
            {
                int size = System.Math.Min(image.Height, bounds.Height);
                pGraphics.DrawImage(image, new Rectangle(bounds.X, bounds.Y + (bounds.Height - size) / 2, size, size));
                textLeft += size + 2;
            }

            Color textColor;
            if (!Enabled)
                textColor = SystemColors.GrayText;
            else if (Highlight)
                textColor = BBTheme.Theme.OrangeColor;
            else if (Checked || UseFgColor)
                textColor = pColor;
            else
                textColor = Color.FromArgb(160, pColor);
            Rectangle textRect = new Rectangle(textLeft, bounds.Y, bounds.Right - textLeft, bounds.Height);
            TextRenderer.DrawText(pGraphics, Text ?? string.Empty, pFont, textRect, textColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);

            if (Checked)
            {
                using (Brush brush = new SolidBrush(BBTheme.Theme.OrangeColor))
                    pGraphics.FillRectangle(brush, bounds.X, bounds.Bottom - 2, bounds.Width, 2);
            }
            return pWidth;
        }
    }
}
