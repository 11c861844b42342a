/*
 * Collects rectangles, taken from matrices or given directly, drops small ones, and returns those
 * that contain a point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Functions;
using DradeZa.Interactivity.SignatureAppearance;
using DradeZa.Exceptions;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFTypes;
using DradeZa.PDFGraphics.Fluff;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Text;

namespace DradeZa.PDFGraphics
{
	public class PDFImageData
	{
		internal static readonly RectangleF UNIT_RECT = new RectangleF(0, 0, 1, 1);

		private List<RectangleF> rectangles;
		internal PDFImageData()
		{
			rectangles = new List<RectangleF>();
		}

		/// <summary>
		/// Maps the unit square through the matrix and grows it by 0.5 on each side (width and
		/// height +1). It is kept only if both sides then exceed 8: 8 by 8 becomes 9 by 9 and is
		/// kept, while 7 by 7 becomes 8 by 8 and is dropped.
		/// </summary>
		internal void AddRectangle(System.Drawing.Drawing2D.Matrix matrix)
		{
			RectangleF dest = PDFRectangle.TransformRectangle(matrix, UNIT_RECT);
			dest.Inflate(0.5f, 0.5f);
			if (dest.Width > 8 && dest.Height > 8)
				rectangles.Add(dest);
		}

		/// <summary>
		/// Applies the same inflation and size rule to a rectangle given directly.
		/// </summary>
		internal void AddRectangle(RectangleF rect)
		{
			rect.Inflate(0.5f, 0.5f);
			if (rect.Width > 8 && rect.Height > 8)
				rectangles.Add(rect);
		}

		/// <summary>
		/// Returns every stored rectangle containing the point, duplicates included; with no match
		/// pRectangles stays null and the result is false.
		/// </summary>
		public bool FindImageRectangles(PointF pLocation, out List<RectangleF> pRectangles)
		{
			pRectangles = null;
			foreach (RectangleF r in rectangles)
			{
				if (r.Contains(pLocation))
				{
					if (pRectangles == null)
					{
						pRectangles = new List<RectangleF>();
					}
					pRectangles.Add(r);
				}
			}
			return pRectangles != null;
		}
		internal void Reset()
		{
			rectangles.Clear();
		}
	}
}
