/*
 * Crumb holds the layout and state of one breadcrumb segment (text box, arrow rectangle, arrow
 * direction, hover highlight) and paints them onto a Graphics supplied by the owning
 * BreadcrumbControl. Mouse moves set the highlight when the pointer is over the text, and clicks
 * are classified as hitting the text, the arrow or nothing. The rectangles start empty, so they
 * must be assigned before painting or hit testing does anything useful. CrumbDescription carries
 * measured text and arrow sizes with a crumb's text and path.
 */
namespace Mirilix.Windows.UI.WinForms.Breadcrumb
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Mirilix.Core.Logger;
    using Mirilix.Core.Utilities.UI.Support;
    using Mirilix.Windows.UI.Themes;
    using Mirilix.Windows.UI.Utilities;

    internal class Crumb
    {
        #region Public Methods

        #region Member Properties

        public String Text { get; set; }

        public Size Size { get; set; }

        public bool DrawArrow { get; set; }

        public Rectangle TextBoundingBox { get; set; }

        public SizeF TextSize { get; set; }

        public Rectangle Arrow { get; set; }

        public ArrowState ArrowState { get; set; }

        public BreadcrumbControl Parent { get; set; }

        public bool Highlight { get; set; }

        public String Path { get; set; }

        public int Index { get; set; }

        public bool IsRoot { get; set; }

        #endregion

        #endregion

        #region Public Constructor

        public Crumb()
        {
            // New crumbs start with the arrow pointing right, which is the collapsed look.
            this.ArrowState = ArrowState.Right;
        }
        #endregion

        public virtual void Paint(Graphics pGraphics)
        {
            const int HEIGHT_OFFSET = 20;

            if (this.Highlight)
            {
                // The highlight starts at the text's X but at the control's top, and is 20 pixels
                // taller than Size. For example, Size 60x22 gives a 60x42 region.
                var lRect = new Rectangle(new Point(this.TextBoundingBox.Location.X, 0), new Size(this.Size.Width, this.Size.Height + HEIGHT_OFFSET));
                pGraphics.DrawHeader(lRect);
            }

            // Parent must be set before Paint, since its Font is read here.
            DrawingUtil.DrawText(pGraphics, this.Parent.Font, this.Text, this.TextBoundingBox.Location, this.TextColor);

            // Nothing is drawn when Arrow is empty. The arrow sits 10 pixels into its rectangle,
            // and its Y comes from the rectangle's height, not Arrow.Y. For example, height 24
            // puts the 10-pixel-tall right arrow at rows 7 to 17.
            if (this.ArrowState == ArrowState.Right && this.Arrow != Rectangle.Empty)
            {
                // The returned path is only needed for filling, so it is disposed at once.
                this.DrawRightArrow(pGraphics, new Point(this.Arrow.X + 10, this.Arrow.Height / 2 - 5)).Dispose();
            }
            else if (this.ArrowState == ArrowState.Down && this.Arrow != Rectangle.Empty)
            {
                // The down arrow is 5 pixels tall, hence the smaller offset. With height 24 it
                // spans rows 10 to 15.
                this.DrawDownArrow(pGraphics, new Point(this.Arrow.X + 10, this.Arrow.Height / 2 - 2)).Dispose();
            }

        }

        /// <summary>
        /// The text box is tested first, so it wins wherever it overlaps the arrow.
        /// </summary>
        public virtual MouseClickState ProcessOnMouseClick(MouseEventArgs pException)
        {
            var lTextBoundingBox = this.TextBoundingBox;
            var lArrowBoundingBox = this.Arrow;

            if (lTextBoundingBox.Contains(pException.Location))
            {
                return MouseClickState.Directory;
            }

            return lArrowBoundingBox.Contains(pException.Location) ? MouseClickState.Arrow : MouseClickState.None;
        }

        public Color TextColor
        {
            get
            {
                return BBTheme.Theme.PrimaryTextColor;
            }
        }

        /// <summary>
        /// Only the text box counts for hover; the arrow never sets Highlight. The return value
        /// reports whether the pointer is over the text.
        /// </summary>
        public virtual bool ProcessOnMouseMove(MouseEventArgs pException)
        {
            var lTextBoundingBox = this.TextBoundingBox;
            var lArrowBoundingBox = this.Arrow;

            if (lTextBoundingBox.Contains(pException.Location))
            {
                this.Highlight = true;

                return true;
            }

            this.Highlight = false;

            return false;
        }

        /// <summary>
        /// Fills a 5-wide, 10-tall triangle with vertices (x,y), (x,y+10) and (x+5,y+5), always in
        /// black whatever the theme.
        /// </summary>
        private GraphicsPath DrawRightArrow(Graphics pGraphics, Point pLocation)
        {
            GraphicsPath lPath = new GraphicsPath();
            lPath.AddLine(new Point(pLocation.X, pLocation.Y), new Point(pLocation.X, pLocation.Y + 10));
            lPath.AddLine(new Point(pLocation.X, pLocation.Y), new Point(pLocation.X + 5, pLocation.Y + 5));
            lPath.AddLine(new Point(pLocation.X + 5, pLocation.Y + 5), new Point(pLocation.X, pLocation.Y + 10));
            pGraphics.FillPath(Brushes.Black, lPath);
            return lPath;
        }

        /// <summary>
        /// Fills a downward triangle with vertices (x,y), (x+10,y) and (x+5,y+5).
        /// </summary>
        private GraphicsPath DrawDownArrow(Graphics pGraphics, Point pLocation)
        {
            GraphicsPath lPath = new GraphicsPath();
            lPath.AddLine(new Point(pLocation.X, pLocation.Y), new Point(pLocation.X + 10, pLocation.Y));
            lPath.AddLine(new Point(pLocation.X + 10, pLocation.Y), new Point(pLocation.X + 5, pLocation.Y + 5));
            lPath.AddLine(new Point(pLocation.X + 5, pLocation.Y + 5), new Point(pLocation.X, pLocation.Y));
            pGraphics.FillPath(Brushes.Black, lPath);
            return lPath;
        }
    }

    internal class CrumbDescription
    {

        #region Public Methods

        /// <summary>
        /// Size of the crumbs text
        /// </summary>
        public Size TextSize { get; set; }

        /// <summary>
        /// Size of the crumbs arrow
        /// </summary>
        public Size ArrowSize { get; set; }

        /// <summary>
        /// Text of the crumb
        /// </summary>
        public String Text { get; set; }

        /// <summary>
        /// Path of the crumb
        /// </summary>
        public String Path { get; set; }

        #endregion
    }
}
