/*
 * Holds the mutable drawing state passed to every channel operation: page size, current points,
 * font, pen, brush, alpha values, transparent colour, file placeholders and two graphics paths.
 * Reset returns the pen, brush, font, points, alpha values and highlight to their defaults.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Stamp.V1
{
    public class CommandState
    {
        public float Height;
        public float Width;
        public PointF MoveTo = new PointF(0f, 0f);
        public PointF MoveToText = new PointF(0f, 0f);
        public Font TextFont = new Font(FontFamily.GenericSerif.Name, 12f);
        public Pen StrokePen = new Pen(Color.Black);
        public Brush FillBrush = new SolidBrush(Color.Black);
        public string FileName;
        public string PathName;
        public bool TransparentColorSet;
        public int TransparentColorR;
        public int TransparentColorG;
        public int TransparentColorB;
        public GraphicsPath GraphicsGraphicsPath = new GraphicsPath();
        public GraphicsPath TextGraphicsPath = new GraphicsPath();

        public bool HighLighted;
        /// <summary>
        /// Alpha starts at 255, fully opaque in the 0 to 255 range used by System.Drawing colours.
        /// </summary>
        public int StrokeAlpha = 255;
        public int FillAlpha = 255;

        public CommandState()
        {
            this.FileName = "{FileName}";
            this.PathName = "{PathName}";
            this.TransparentColorSet = false;
            this.TransparentColorR = 255;
            this.TransparentColorG = 0;
            this.TransparentColorB = 255;
            this.HighLighted = false;
        }

        /// <summary>
        /// Disposes the old GDI+ font, pen and brush before replacing them, so callers must not
        /// keep references to them across a reset. Height, Width, the file names, the transparent
        /// colour and both paths are left unchanged.
        /// </summary>
        public void Reset()
        {
            this.MoveTo = new PointF(0f, 0f);
            this.MoveToText = new PointF(0f, 0f);
            if (this.TextFont != null) this.TextFont.Dispose();
            if (this.StrokePen != null) this.StrokePen.Dispose();
            if (this.FillBrush != null) this.FillBrush.Dispose();
            this.TextFont = new Font(FontFamily.GenericSerif.Name, 12f);
            this.StrokePen = new Pen(Color.Black);
            this.FillBrush = new SolidBrush(Color.Black);
            this.StrokeAlpha = 255;
            this.FillAlpha = 255;
            this.HighLighted = false;
        }

        /// <summary>
        /// Flips a y coordinate against Height so that y runs the other way: with Height 100, y 30
        /// maps to 70.
        /// </summary>
        public float TranslateY(float pY)
        {
            return this.Height - pY;
        }
    }
}
