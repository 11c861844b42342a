/*
 * A draggable knob drawn as a filled rectangle centred on Position, with a gray border and two
 * black grip lines. The same BoundingBox serves for drawing and for hit testing. MoveTo and
 * MoveToY regenerate it whenever the position changes.
 */
using System;
using System.Drawing;

namespace Mirilix.Utilities.GUI.Histogram
{
  public class SliderKnob
  {
    private Point position;
    public Point Position
    {
      get { return position; }
      set { position = value; }
    }

    private bool selected;
    public bool Selected
    {
      get { return selected; }
      set { selected = value; }
    }

    private int width;
    public int Width
    {
      get { return width; }
      set { width = value; }
    }

    private int height;
    public int Height
    {
      get { return height; }
      set { height = value; }
    }

    /// <summary>
    /// Assigning Position or BoundingBox directly does not regenerate the box; only the
    /// constructor, MoveTo and MoveToY do.
    /// </summary>
    private Rectangle boundingBox;
    public Rectangle BoundingBox
    {
      get { return boundingBox; }
      set { boundingBox = value; }
    }

    private Color color;
    public Color Color
    {
      get { return color; }
      set { color = value; }
    }

    public SliderKnob(Point position)
    {
      Selected = false;
      Width = 10;
      Height = 12;
      Position = new Point(position.X, position.Y);
      Color = Color.White;
      GenerateBoundingBox();
    }

    public void Draw(Graphics g)
    {
      SolidBrush brush = new SolidBrush(Color);
      Pen pen = new Pen(Color.DarkGray, 1.0F);
      g.FillRectangle(brush, BoundingBox);
      g.DrawRectangle(pen, BoundingBox);

      Pen p2 = new Pen(Color.Black, 1.0F);
      // The grip lines sit 1 px either side of the box centre, inset 2 px at top and bottom. With
      // a box starting at Position.X − 5 and 10 wide, they fall at Position.X − 1 and Position.X +
      // 1.
      g.DrawLine(p2, new Point(BoundingBox.X + BoundingBox.Width / 2 - 1, BoundingBox.Y + 2),
        new Point(BoundingBox.X + BoundingBox.Width / 2 - 1, BoundingBox.Y + BoundingBox.Height - 2));
      g.DrawLine(p2, new Point(BoundingBox.X + BoundingBox.Width / 2 + 1, BoundingBox.Y + 2),
        new Point(BoundingBox.X + BoundingBox.Width / 2 + 1, BoundingBox.Y + BoundingBox.Height - 2));
      p2.Dispose();
      pen.Dispose();
      brush.Dispose();
    }

    public bool ContainsPoint(Point point)
    {
      // Rectangle.Contains counts the left and top edges but not the right and bottom ones.
      return BoundingBox.Contains(point);
    }

    public void MoveTo(int positionX)
    {
      Position = new Point(positionX, Position.Y);
      GenerateBoundingBox();
    }

    public void MoveToY(int positionY)
    {
      Position = new Point(Position.X, positionY);
      GenerateBoundingBox();
    }

    protected void GenerateBoundingBox()
    {
      // With the default 10 × 12 size, the box spans x − 5 to x + 5 and y − 6 to y + 6; at
      // BBHistogram's row, Height − 15, that is Height − 21 to Height − 9.
      BoundingBox = new Rectangle(Position.X - Width / 2, Position.Y - Height / 2, Width, Height);
    }
  }
}
