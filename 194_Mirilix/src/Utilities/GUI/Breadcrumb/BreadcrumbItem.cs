using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.Breadcrumb {
    /// <summary>
    /// One segment of the breadcrumb bar. Owner must be set before Paint, which reads Owner.Font.
    /// </summary>
    internal class BreadcrumbItem {
        private string label;
        private Size itemSize;
        private bool isHighlighted;
        private Rectangle textBounds; // location and size we are to draw ourselves in
        private SizeF textSize;
        private Rectangle arrowBounds;

        private ArrowState arrow;
        private BreadcrumbControl owner;

        private bool isActive;
        private string tooltip;

        private int level;
        private bool isExpanded;

        public string Label { get { return label; } set { label = value; } }
        public Size ItemSize { get { return itemSize; } set { itemSize = value; } }
        public bool IsHighlighted { get { return isHighlighted; } set { isHighlighted = value; } }
        public Rectangle TextBounds { get { return textBounds; } set { textBounds = value; } }
        public SizeF TextSize { get { return textSize; } set { textSize = value; } }
        public Rectangle ArrowBounds { get { return arrowBounds; } set { arrowBounds = value; } }
        public ArrowState Arrow { get { return arrow; } set { arrow = value; } }
        public BreadcrumbControl Owner { get { return owner; } set { owner = value; } }
        public bool IsActive { get { return isActive; } set { isActive = value; } }
        public string Tooltip { get { return tooltip; } set { tooltip = value; } }
        public int Level { get { return level; } set { level = value; } }
        public bool IsExpanded { get { return isExpanded; } set { isExpanded = value; } }

        public BreadcrumbItem() {
            Arrow = ArrowState.Right;
        }

        public Color TextColor {
            get { // returns the skin's text color while active, black otherwise
                if (this.IsActive)
                    return ColorUtil.BB_COLOR_TABLE.ForeColor;
                else
                    return Color.Black;
            }            
        }

        /// <summary>
        /// This method draws the BreadcrumbNode in the given clip area
        /// </summary>
        /// <param name="g"></param>
        public virtual void Paint(Graphics g) {
            if (this.IsActive) {
                // The header band starts at y = 0 rather than TextBounds.Y and is 20 px taller
                // than the item, so it fills the full strip from the top; it starts at the text's
                // left edge and takes the item's width.
                DrawingUtil.DrawHeader(g, new Rectangle(new Point(this.TextBounds.Location.X, 0), new Size(ItemSize.Width, ItemSize.Height + 20)));
            }
            DrawingUtil.DrawText(g, Owner.Font, Label, TextBounds.Location, TextColor);
            // An empty ArrowBounds means this item has no arrow, and nothing is drawn for it.
            if (this.Arrow == ArrowState.Right && this.ArrowBounds != Rectangle.Empty) {
                // Centred on the arrow area's height measured from y = 0, not from ArrowBounds.Y.
                // The right arrow is 10 px tall, hence -5; for a height of 30 it spans y 10 to 20.
                DrawRightArrow(g, new Point(this.ArrowBounds.X + 10, this.ArrowBounds.Height / 2 - 5)).Dispose();
                return;
            }
            else if (this.Arrow == ArrowState.Down && this.ArrowBounds != Rectangle.Empty) {
                // The down arrow is only 5 px tall, so -2 roughly centres it; for a height of 30
                // it spans y 13 to 18.
                DrawDownArrow(g, new Point(this.ArrowBounds.X + 10, this.ArrowBounds.Height / 2 - 2)).Dispose();
            }
        }

        /// <summary>
        /// This method draws a pointer arrow, pointed towards the node
        /// </summary>
        /// <param name="g"></param>
        /// <param name="location"></param>
        private GraphicsPath DrawRightArrow(Graphics g, Point location) {
            // The triangle is 5 px wide and 10 px tall, with its tip at (X+5, Y+5).
            GraphicsPath path = new GraphicsPath();
            path.AddLine(new Point(location.X, location.Y), new Point(location.X, location.Y + 10));
            path.AddLine(new Point(location.X, location.Y), new Point(location.X + 5, location.Y + 5));
            path.AddLine(new Point(location.X + 5, location.Y + 5), new Point(location.X, location.Y + 10));
            g.FillPath(Brushes.Black, path);
            return path;
        }

        /// <summary>
        /// This method draws a directory arrow, pointed down towards the name
        /// </summary>
        /// <param name="g"></param>
        /// <param name="location"></param>
        private GraphicsPath DrawDownArrow(Graphics g, Point location) {
            // The triangle is 10 px wide and 5 px tall, with its tip at (X+5, Y+5).
            GraphicsPath path = new GraphicsPath();
            path.AddLine(new Point(location.X, location.Y), new Point(location.X + 10, location.Y));
            path.AddLine(new Point(location.X + 10, location.Y), new Point(location.X + 5, location.Y + 5));
            path.AddLine(new Point(location.X + 5, location.Y + 5), new Point(location.X, location.Y));
            g.FillPath(Brushes.Black, path);
            return path;
        }

        /// <summary>
        /// Processes a mouse click against the text and arrow areas of this node
        /// </summary>
        /// <param name="e">The MouseEventArgs</param>
        /// <returns>Directory if on the text, Arrow if on the arrow, None otherwise</returns>
        public virtual MouseClickState ProcessOnMouseClick(MouseEventArgs e) {
            Rectangle textClip = this.TextBounds;
            Rectangle directoryClip = this.ArrowBounds;
            // The text is tested first, so a point inside both areas counts as a Directory click.
            if (textClip.Contains(e.Location)) {
                return MouseClickState.Directory;
            }
            else if (directoryClip.Contains(e.Location)) {
                return MouseClickState.Arrow;                
            }
            return MouseClickState.None;
        }

        /// <summary>
        /// Processes a mouse hover and returns whether a repaint is needed
        /// </summary>
        /// <param name="e">The MouseEventArgs</param>
        /// <returns>True if a repaint is needed, false if not</returns>
        public virtual bool ProcessOnMouseMove(MouseEventArgs e) {
            Rectangle textClip = this.TextBounds;
            // Returns true on every move over the text, not only on entering it, and sets
            // IsActive, which drives the header and TextColor in Paint.
            if (textClip.Contains(e.Location)) {
                this.IsActive = true;
                return true;
            }
            else {
                this.IsActive = false;
                return false;
            }
        }
    }
}
