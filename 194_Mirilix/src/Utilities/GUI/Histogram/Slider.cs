/*
 * A horizontal track line from Origin spanning Width, with two knobs drawn over it. Draw paints
 * the line first and then both knobs.
 */
using System.Drawing;

namespace Mirilix.Utilities.GUI.Histogram
{
  public class Slider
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

    private SliderKnob leftKnob;
    public SliderKnob LeftKnob
    {
      get { return leftKnob; }
      set { leftKnob = value; }
    }

    private SliderKnob rightKnob;
    public SliderKnob RightKnob
    {
      get { return rightKnob; }
      set { rightKnob = value; }
    }

    public Slider(Point origin, int width)
    {
      Color = Color.Black;
      Width = width;
      Origin = origin;

      // The knobs start at the two ends of the track. Later changes to Origin or Width do not move
      // them; BBHistogram repositions them through MoveTo and MoveToY.
      LeftKnob = new SliderKnob(origin);
      RightKnob = new SliderKnob(new Point(origin.X + Width, origin.Y));
    }

    public void Draw(Graphics g)
    {
      // The pen is built from the brush so the line takes the slider's color at 1 px width.
      using (SolidBrush brush = new SolidBrush(Color))
      using (Pen pen = new Pen(brush, 1.0F))
      {
        g.DrawLine(pen, Origin, new Point(Origin.X + Width, Origin.Y));
      }
      LeftKnob.Draw(g);
      RightKnob.Draw(g);
    }
  }
}
