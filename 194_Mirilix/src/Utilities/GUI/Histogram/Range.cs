/*
 * Draws the two dashed vertical markers at the selection bounds, each labelled with its index in
 * small black Arial text. BBHistogram copies the knob x positions and indices into it before each
 * Draw. The pens, brush and font are created and disposed within each call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Utilities.GUI.Histogram
{
  public class Range
  {
    private Point origin;
    public Point Origin
    {
      get { return origin; }
      set { origin = value; }
    }

    private Color color;
    public Color Color
    {
      get { return color; }
      set { color = value; }
    }

    /// <summary>
    /// This is an absolute y coordinate, not a length: the markers run from Origin.Y to it and the
    /// labels are drawn there. Unless it is set, it stays 0, the top edge.
    /// </summary>
    private int height;
    public int Height
    {
      get { return height; }
      set { height = value; }
    }

    private int fontSize;
    public int FontSize
    {
      get { return fontSize; }
      set { fontSize = value; }
    }

    private int xLeft;
    public int XLeft
    {
      get { return xLeft; }
      set { xLeft = value; }
    }

    private int xRight;
    public int XRight
    {
      get { return xRight; }
      set { xRight = value; }
    }


    private int indexLeft;
    public int IndexLeft
    {
      get { return indexLeft; }
      set { indexLeft = value; }
    }

    private int indexRight;
    public int IndexRight
    {
      get { return indexRight; }
      set { indexRight = value; }
    }

    public Range(Point origin)
    {
      // The Font constructor used in Draw reads this as a size in points.
      FontSize = 6;
      Origin = origin;
      IndexLeft = 0;
      IndexRight = 0;
    }

    public void Draw(Graphics g)
    {
      Pen pen = new Pen(Color);
      pen.DashStyle = DashStyle.Dash;
      Point p1 = new Point(XLeft, Origin.Y);
      Point p2 = new Point(XRight, Origin.Y);
      g.DrawLine(pen, p1, new Point(p1.X, Height));
      g.DrawLine(pen, p2, new Point(p2.X, Height));
      Font font = new Font("Arial", FontSize);
      SolidBrush brush = new SolidBrush(Color.Black);
      // Each label starts 2 px right of its marker so the text does not overlap the dashed line.
      Point pLeft = new Point(p1.X + 2, Height);
      g.DrawString(IndexLeft.ToString(), font, brush, pLeft);
      Point pRight = new Point(p2.X + 2, Height);
      g.DrawString(IndexRight.ToString(), font, brush, pRight);
      brush.Dispose();
      font.Dispose();
      pen.Dispose();
    }
  }
}
