/*
 * A horizontal track line Width pixels long, drawn from Origin in Color, with two SliderKnob
 * objects that start at its two ends and are drawn over the line.
 */
using System.Drawing;
namespace Mirilix.Core.Utilities.UI.Histogram
{
    public class Slider
    {
        public Color Color { get; set; }
        public Point Origin { get; set; }
        public int Width { get; set; }
        public SliderKnob LeftKnob { get; set; }
        public SliderKnob RightKnob { get; set; }


        public Slider(Point origin, int width)
        {
            this.Color = Color.Black;
            this.Width = width;
            this.Origin = origin;
            this.LeftKnob = new SliderKnob(origin);
            // The right knob starts at Origin.X + Width, the far end of the track; BBHistogram
            // later moves both knobs to match the selected indexes.
            this.RightKnob = new SliderKnob(new Point(origin.X + this.Width, origin.Y));
        }

        public void Draw(System.Drawing.Graphics g)
        {
            using (SolidBrush brush = new SolidBrush(this.Color))
            using (Pen pen = new Pen(brush, 1))
            {
                g.DrawLine(pen, this.Origin, new Point(this.Origin.X + this.Width, this.Origin.Y));
            }
            this.LeftKnob.Draw(g);
            this.RightKnob.Draw(g);
        }
    }
}
