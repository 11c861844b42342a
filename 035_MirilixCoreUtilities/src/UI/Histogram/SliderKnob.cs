/*
 * A draggable knob. Position is its center, and each move rebuilds BoundingBox, a Width by Height
 * rectangle centered there. That box is used both for drawing and for hit testing in
 * ContainsPoint. Draw fills the box, outlines it in dark gray and adds two short black grip lines
 * near its middle.
 */
using System;
using System.Drawing;
namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class SliderKnob
    {
        #region Constructor & Destructor

        public SliderKnob(Point position)
        {
            this.Selected = false;
            this.Width = 10;
            this.Height = 12;
            this.Position = new Point(position.X, position.Y);
            this.Color = Color.White;
            // Width and Height must be set before this call, since the box is computed from them.
            this.GenerateBoundingBox();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Assigning Position, Width or Height directly leaves BoundingBox unchanged until MoveTo
        /// or MoveToY runs.
        /// </summary>
        public Point Position { get; set; }

        public Boolean Selected { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public Rectangle BoundingBox { get; set; }

        public Color Color { get; set; }
        #endregion

        #region Draw
        public void Draw(System.Drawing.Graphics g)
        {
            SolidBrush brush = new SolidBrush(this.Color);
            Pen pen = new Pen(Color.DarkGray, 1);
            g.FillRectangle(brush, this.BoundingBox);
            g.DrawRectangle(pen, this.BoundingBox);

            Pen linePen = new Pen(Color.Black, 1);

            // The grip lines sit one pixel either side of the box's middle column, inset 2 pixels
            // from its top and bottom.
            g.DrawLine(linePen, new Point(this.BoundingBox.X + this.BoundingBox.Width / 2 - 1, this.BoundingBox.Y + 2),
                     new Point(this.BoundingBox.X + this.BoundingBox.Width / 2 - 1, this.BoundingBox.Y + this.BoundingBox.Height - 2));

            g.DrawLine(linePen, new Point(this.BoundingBox.X + this.BoundingBox.Width / 2 + 1,
                    this.BoundingBox.Y + 2), new Point(this.BoundingBox.X + this.BoundingBox.Width / 2 + 1,
                                                 this.BoundingBox.Y + this.BoundingBox.Height - 2));
            linePen.Dispose();
            pen.Dispose();
            brush.Dispose();
        }

        public bool ContainsPoint(Point point)
        {
            return BoundingBox.Contains(point);
        }
        #endregion

        #region MoveTo
        public void MoveTo(int positionX)
        {
            this.Position = new Point(positionX, this.Position.Y);
            this.GenerateBoundingBox();
        }

        public void MoveToY(int positionY)
        {
            this.Position = new Point(this.Position.X, positionY);
            this.GenerateBoundingBox();
        }

        protected void GenerateBoundingBox()
        {
            // Integer halving centers the box: a knob at (100, 60) with size 10 by 12 gets the box
            // (95, 54, 10, 12).
            this.BoundingBox = new Rectangle(this.Position.X - this.Width / 2,
                this.Position.Y - this.Height / 2,
                this.Width,
                this.Height);
        }
        #endregion MoveTo
    }
}
