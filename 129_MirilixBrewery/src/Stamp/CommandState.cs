/*
 * Holds the drawing state carried between stamp commands: size, image file details, a transparent
 * color, current positions, font, pen, brush, alpha values, the pending image matrix and two
 * paths. Reset restores only the drawing attributes and leaves size, file names, transparency and
 * both paths as they are.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Mirilix.Brewery.Stamp
{
	public class CommandState
	{
		public CommandState()
		{
			FileName = "";
			PathName = "";
			TransparentColorSet = false;
			// The default color is only a preset, because TransparentColorSet stays false until a
			// caller sets it.
			TransparentColorR = 255;
			TransparentColorG = 0;
			TransparentColorB = 255;
			HighLighted = false;
		}

		public void Reset()
		{
			MoveTo = new PointF(0,0);
			MoveToText = new PointF(0,0);
			// Disposing the old GDI objects before replacing them releases their handles rather
			// than waiting for finalization.
			if (TextFont != null) TextFont.Dispose();
			if (StrokePen != null) StrokePen.Dispose();
			if (FillBrush != null) FillBrush.Dispose();
			TextFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSerif.Name, 12);
			StrokePen = new Pen(Color.Black);
			FillBrush = new SolidBrush(Color.Black);
			StrokeAlpha = 255;
			FillAlpha = 255;
			HighLighted = false;
			ImageMatrix = new Matrix();
		}

		public float Height;
		public float Width;
		public string FileName;
		public string PathName;
		public bool TransparentColorSet;
		public int TransparentColorR;
		public int TransparentColorG;
		public int TransparentColorB;
		public bool HighLighted;

		public PointF MoveTo = new PointF(0,0);
		public PointF MoveToText = new PointF(0,0);
		public Font TextFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSerif.Name, 12);
		public Pen StrokePen = new Pen(Color.Black);
		public Brush FillBrush = new SolidBrush(Color.Black);
		public int StrokeAlpha = 255;
		public int FillAlpha = 255;

		/// <summary>
		/// Where the next image goes: the "cm" matrices given since the last image, in stamp
		/// coordinates, applied to the image's unit square.
		/// </summary>
		public Matrix ImageMatrix = new Matrix();

		public GraphicsPath GraphicsGraphicsPath = new GraphicsPath();
		public GraphicsPath TextGraphicsPath = new GraphicsPath();

		/// <summary>
		/// Mirrors a Y value against Height, for example Height 100 and pY 30 give 70.
		/// </summary>
		public float TranslateY(float pY)
		{
			return (Height - pY);
		}
	}

}
