/*
 * Draws an array of values as vertical lines rising from a baseline, scaled so the largest value
 * reaches Height. It also converts a pixel offset back into a value index. BBHistogram sets
 * Origin, Width, Height and Color before each Draw.
 */
using System.Drawing;

namespace Mirilix.Utilities.GUI.Histogram
{
  public class HistogramGraph
  {
    private Color color;
    public Color Color
    {
      get { return color; }
      set { color = value; }
    }

    private Point origin;
    public Point Origin
    {
      get { return origin; }
      set { origin = value; }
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

    private int[] values;
    public int[] Values
    {
      get { return values; }
      set { values = value; }
    }

    public HistogramGraph(Point origin, int[] values, int width, int height)
    {
      Origin = origin;
      Width = width;
      Height = height;
      Values = values;
      Color = Color.Yellow;
    }

    /// <summary>
    /// Maps a pixel offset from the graph's left edge to an index by truncating division, Length ×
    /// position / Width. For example, 256 × 130 / 261 gives 127. The result is not clamped, so
    /// position == Width yields Length; with no values it returns 0.
    /// </summary>
    public int GetValueIndex(int position)
    {
      if (Values == null) { return 0; }
      int valuesLength = Values.Length;
      int index = valuesLength * position / Width;
      return index;
    }

    public void Draw(Graphics g)
    {
      if (Values == null) { return; }
      int max = Max();
      // When every value is zero nothing is drawn, which avoids dividing by zero when scaling.
      if (max == 0) { return; }
      int valuesLength = Values.Length;
      // One pixel is left free at each side. The step is accumulated as a float so rounding does
      // not build up, and when the step is below 1, several values share an x column.
      float widthStep = (float)(Width - 2) / (float)valuesLength;
      float widthStepAccumulate = 0;
      Pen pen = new Pen(Color);
      for (int i = 0; i < valuesLength; ++i)
      {
        int x = Origin.X + 1 + (int)widthStepAccumulate;
        Point p1 = new Point(x, Origin.Y - 1);
        // The long cast keeps Values[i] × Height from overflowing int before the division; for
        // example, 10 at max 20 with Height 100 gives 50 px.
        int currentHeight = (int)((long)Values[i] * Height / max);
        Point p2 = new Point(x, Origin.Y - 1 - currentHeight);
        g.DrawLine(pen, p1, p2);
        widthStepAccumulate += widthStep;
      }
      pen.Dispose();
    }

    /// <summary>
    /// A linear scan for the largest value, starting from the first element.
    /// </summary>
    protected int Max()
    {
      if (Values == null) { return 0; }
      int valuesLength = Values.Length;
      int max = Values[0];
      for (int i = 1; i < valuesLength; ++i)
      {
        if (max < Values[i])
        {
          max = Values[i];
        }
      }
      return max;
    }
  }
}
