/*
 * Mutable state object shared across drawing calls, holding move points, font, pen, brush, two
 * graphics paths, alpha levels, page size, file placeholders, a transparent mask colour and a
 * highlight flag. Reset restores move points, font, pen, brush, alpha and highlight to their
 * defaults and leaves the paths, page size, file names and mask colour untouched.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Brewery.V1
{
    public class CommandState
    {
        public CommandState()
        {
            this.FileName = "{FileName}";
            this.PathName = "{PathName}";

            this.TransparentColorSet = false;
            // Mask colour starts as RGB 255, 0, 255 with TransparentColorSet false.
            this.TransparentColorR = 255;
            this.TransparentColorG = 0;
            this.TransparentColorB = 255;

            this.HighLighted = false;
        }

        public void Reset()
        {
            this.MoveTo = new PointF(0.0F, 0.0F);
            this.MoveToText = new PointF(0.0F, 0.0F);
            // Reset disposes the old font, pen and brush before replacing them, so any code still
            // holding those objects must not use them afterwards.
            if (this.TextFont != null) this.TextFont.Dispose();
            if (this.StrokePen != null) this.StrokePen.Dispose();
            if (this.FillBrush != null) this.FillBrush.Dispose();
            this.TextFont = new Font(FontFamily.GenericSerif.Name, 12.0F);
            this.StrokePen = new System.Drawing.Pen(Color.Black);
            this.FillBrush = new System.Drawing.SolidBrush(Color.Black);

            this.StrokeAlpha = 255;
            this.FillAlpha = 255;

            this.HighLighted = false;
        }


        /// <summary>
        /// Flips a Y value against the page height: with Height 792, 72 becomes 720. Height stays 0
        /// until assigned, so before then the result is just the negated value.
        /// </summary>
        public float TranslateY(float pY)
        {
            return (this.Height - pY);
        }

        // Saved State
        public PointF MoveTo = new PointF(0.0F, 0.0F);
        public PointF MoveToText = new PointF(0.0F, 0.0F);
        public Font TextFont = new Font(FontFamily.GenericSerif.Name, 12.0F);
        public Pen StrokePen = new Pen(Color.Black);
        public Brush FillBrush = new SolidBrush(Color.Black);
        public GraphicsPath GraphicsGraphicsPath = new GraphicsPath();
        public GraphicsPath TextGraphicsPath = new GraphicsPath();
        public int StrokeAlpha = 255;
        public int FillAlpha = 255;

        // Page Height, so we can translate the Y
        public float Height;
        public float Width;

        /// <summary>
        /// The constructor fills both names with brace-wrapped placeholder text rather than leaving
        /// them null.
        /// </summary>
        public string FileName;
        public string PathName;

        // Transparent Color Mask Options for GIF16 and GIF32
        public bool TransparentColorSet;
        public int TransparentColorR;
        public int TransparentColorG;
        public int TransparentColorB;

        // brewery converter highlight flag
        public bool HighLighted ;
    }
}
