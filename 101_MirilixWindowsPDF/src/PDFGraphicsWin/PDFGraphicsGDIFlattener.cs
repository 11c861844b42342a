/*
 * Records a page's drawing as items sorted into a grid of square cells, and paints solid strokes
 * and fills straight onto a background Graphics as well. The constructor divides the page (device
 * size over resolution, in inches) into cells laid out in a space scaled by SCALE_FACTOR. Most
 * drawing overrides turn their input into a path or image item in that space. Each item takes the
 * running action ID and goes into every cell its bounds touch. Clip and blend changes go into a
 * shared FlatGraphicStateList tagged from the same counter. Nested layers share the grid layout
 * and background: FlattenLayer rasterizes each cell of a layer back into the matching cell here,
 * and PostProcessPage then processes every cell while reporting progress.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;

using Mirilix;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using DradeZa.PDFGraphics;
using DradeZa.Dependencies;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphicsWin.DrawImage;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphicsWin.GDI.Flattening;
using DradeZa.PDFGraphicsWin.GDI.Flattening.FlatItems;
using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;

namespace DradeZa.PDFGraphicsWin
{
	public class PDFGraphicsGDIFlattener : PDFGraphicsGDI
	{
		/// <summary>
		/// Multiplies transformed page coordinates into the grid's space; a cell spans m_iGridSize
		/// * SCALE_FACTOR units there, e.g. 50 * 5 = 250.
		/// </summary>
		public const float SCALE_FACTOR = 5f;
		
		/// <summary>
		/// Shared record of clip and blend changes, each tagged with m_iActionID; it is passed to
		/// the cells when they are post-processed or rasterized.
		/// </summary>
		private FlatGraphicStateList m_oFlatGraphicStateList;
		
		/// <summary>
		/// Page size in device units; dividing by the matching resolution gives inches.
		/// </summary>
		private float m_fPageWidth;
		private float m_fPageHeight;
		private float m_fHorizontalResolution;
		private float m_fVerticalResolution;
		/// <summary>
		/// Running sequence number shared by items and recorded state changes. An item takes the
		/// current value and AddFlatItem then increments it, so a clip recorded next carries the ID
		/// the following item will get, e.g. item 0, then clip 1, then item 1.
		/// </summary>
		private uint m_iActionID;
		/// <summary>
		/// Number of cell columns and rows; m_aoGrid is indexed [column, row].
		/// </summary>
		private int m_iGridCountWidth;
		private int m_iGridCountHeight;
		private GridRegion[,] m_aoGrid;
		/// <summary>
		/// Cell size in hundredths of an inch, truncated from the requested size in inches, e.g.
		/// 0.5 gives 50.
		/// </summary>
		private int m_iGridSize;
		
		public static APDFGraphics FromGraphicsFlattened(Graphics g, APDFGraphicsType pPDFGraphicType, float pGridSizeInches, float pWidth, float pHeight, float pHorizontalRes, float pVerticalRes)
		{
			// Top-level flattener, passing layer 0 to every cell.
			return new PDFGraphicsGDIFlattener(g, pPDFGraphicType, pGridSizeInches, pWidth, pHeight, pHorizontalRes, pVerticalRes, 0);
		}
		
		public static PDFGraphicsGDIFlattener FromGraphicsFlattened(PDFGraphicsGDIFlattener pPDFGraphics, int pLayer)
		{
			// Reuses the parent's background Graphics, graphics type, page size and resolution,
			// and turns the stored hundredths back into inches so the layer gets the same cells;
			// FlattenLayer depends on this when it walks both grids with the same indexes.
			return new PDFGraphicsGDIFlattener(pPDFGraphics.m_oBackgroundGraphics, pPDFGraphics.m_ePDFGraphicsType, 
				pPDFGraphics.m_iGridSize / 100f, pPDFGraphics.m_fPageWidth, pPDFGraphics.m_fPageHeight, 
				pPDFGraphics.m_fHorizontalResolution, pPDFGraphics.m_fVerticalResolution, pLayer);
		}
		
		private PDFGraphicsGDIFlattener(Graphics g, APDFGraphicsType pPDFGraphicType, float pGridSizeInches, float pWidth, float pHeight, float pHorizontalRes, float pVerticalRes, int pLayer) 
			: base(g, pPDFGraphicType)
		{
			m_iGridSize = (int)(pGridSizeInches * 100);
			m_iActionID = 0;
			
			m_fPageWidth = pWidth;
			m_fPageHeight = pHeight;
			m_fHorizontalResolution = pHorizontalRes;
			m_fVerticalResolution = pVerticalRes;

			// Background bounds are the page size rounded up to whole units.
			m_oBackgroundRect = new BBRectangle(0, 0, (int)Math.Ceiling(pWidth), (int)Math.Ceiling(pHeight));
			
			// Page size in inches, e.g. 860 units at 100 per inch gives 8.6.
			float width = m_fPageWidth / m_fHorizontalResolution;
			float height = m_fPageHeight / m_fVerticalResolution;

			// Rounds up so a partial cell covers the remainder, e.g. 8.6 / 0.5 gives 18 columns.
			m_iGridCountWidth = (int)Math.Ceiling(width / pGridSizeInches);
			m_iGridCountHeight = (int)Math.Ceiling(height / pGridSizeInches);
			
			// The last column's width is what remains of the page after the other cells, e.g.
			// 8.6 inches with a size of 50 gives 860 - 17 * 50 = 10; an exact fit gives a full cell,
			// and 0 falls back to a full cell.
			int gridWidth = (int)Math.Round(width * 100 - (m_iGridCountWidth - 1) * m_iGridSize);
			if (gridWidth == 0) { gridWidth = m_iGridSize; }
			
			int gridHeight = (int)Math.Round(height * 100 - (m_iGridCountHeight - 1) * m_iGridSize);
			if (gridHeight == 0) { gridHeight = m_iGridSize; }
			
			m_oFlatGraphicStateList = new FlatGraphicStateList(this);
			m_aoGrid = new GridRegion[m_iGridCountWidth, m_iGridCountHeight];
			
			int overlappingSize = 0; 
			
			
			// Column i starts at i * m_iGridSize * SCALE_FACTOR, and only the last column and row
			// use the remainder size, e.g. with size 50 column 17 starts at 4250 and is 10 * 5 =
			// 50 wide.
			for (int i = 0; i < m_iGridCountWidth; i++)
			{
				for (int j = 0; j < m_iGridCountHeight; j++)
				{
					var rect = new BBRectangleF(i * m_iGridSize * SCALE_FACTOR - overlappingSize, j * m_iGridSize * SCALE_FACTOR - overlappingSize, 
					                            (i == m_iGridCountWidth - 1 ? gridWidth : m_iGridSize) * SCALE_FACTOR + overlappingSize, 
					                            (j == m_iGridCountHeight - 1 ? gridHeight : m_iGridSize) * SCALE_FACTOR + overlappingSize);
					m_aoGrid[i, j] = new GridRegion(rect, m_fHorizontalResolution, m_fVerticalResolution, pLayer);
				}
			}
		}
		
		/// <summary>
		/// Does nothing in this class; blend state is recorded through DoTransparencyChange
		/// instead.
		/// </summary>
		public override void EnableBlendMode() { }
		
		public override Region Clip {
			get {
				return base.Clip;
			}
			set {
				// Each clip assignment is recorded after the base applies it, so the recorded
				// region matches what the base now holds.
				base.Clip = value;
				RecordClip();
			}
		}
		
		/// <summary>
		/// Records the current clip: the raw region as the base keeps it, and a clone moved into
		/// the grid's scaled space (the current transform, then SCALE_FACTOR).
		/// </summary>
		private void RecordClip()
		{
			var rawClip = base.Clip.Clone();
			var clipRegion = rawClip.Clone();
			var scale = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
			// Combining with the current transform puts the region in the same space as the bounds
			// of the recorded path items.
			scale.MultiplyPrepend(this.Transform);
			using (var gdiScale = scale.ToGDI())
				clipRegion.Transform(gdiScale);

			// Tagged with the current m_iActionID, which is the ID the next recorded item will
			// take.
			this.m_oFlatGraphicStateList.AddClipRegion(rawClip, clipRegion, m_iActionID, this.Transform);
		}
		
		public override void IntersectClip(IPDFGraphicsPath pPDFGraphicsPath)
		{
			base.IntersectClip(pPDFGraphicsPath);
			
			RecordClip();
		}
		
		public override void IntersectClip(BBRectangleF pRect)
		{
			base.IntersectClip(pRect);
			
			RecordClip();
		}
		
		public override void ResetClip()
		{
			base.ResetClip();
			// This one is stored without scaling.
			m_oFlatGraphicStateList.AddClipRegion(base.Clip, base.Clip, m_iActionID, this.Transform);
		}
		
		public override void DoTransparencyChange()
		{
			base.DoTransparencyChange();

			// Blend state is recorded only while m_iLayerCount is zero; FlattenLayer decrements
			// that count when a layer is merged back.
			if (m_iLayerCount == 0)
			{
				m_oFlatGraphicStateList.AddBlendMode(m_oCurrentGraphicsState, m_iActionID);
			}
		}
		
		private void AddFlatItem(AFlatItem flatItem)
		{
			// The counter advances even when the bounds touch no cell.
			m_iActionID++;
			
			var rect = flatItem.Bounds;
			var width = m_iGridSize * SCALE_FACTOR;
			
			// Bounds map to an inclusive cell range by dividing by the scaled cell size and
			// clamping to the grid, e.g. with cells of 250 a span from 600 to 900 covers columns 2
			// and 3. A span wholly right of or below the grid gives a start above the end and
			// lands in no cell. One size serves both axes because cells are square; the clamp
			// catches the narrower last row and column.
			int startX = (int)Math.Max(rect.Left / width, 0);
			int startY = (int)Math.Max(rect.Top / width, 0);
			int endX = (int)Math.Min(rect.Right / width, m_iGridCountWidth - 1);
			int endY = (int)Math.Min(rect.Bottom / width, m_iGridCountHeight - 1);
		
			for (int i = startX; i <= endX; i++)
			{
				for (int j = startY; j <= endY; j++)
				{
					m_aoGrid[i, j].Add(flatItem);
				}
			}
		}

		private void AddPathFlatItem(IPDFGraphicsPath gp, IPDFPen pen)
		{
			// Keeps the pen's RGB and takes the alpha byte from the current stroke alpha in the
			// state list.
			int alpha = (pen.Color.ToArgb() & 0x00FFFFFF) | m_oFlatGraphicStateList.AlphaStroke;

			var gdiPen = (pen as PDFPenGDI).Pen;
			
			// Opaque strokes are drawn to the background as they are. Partly transparent ones are
			// drawn with the color from ProcessColor, and the pen's color is restored afterwards.
			// Fully transparent strokes are neither drawn nor recorded.
			if ((alpha & 0xFF000000) == 0xFF000000)
			{
				m_oBackgroundGraphics.DrawPath(gdiPen, (gp as PDFGraphicsPathGDI).GraphicsPath);
			}
			else if ((alpha & 0xFF000000) != 0)
			{
				var previous = pen.Color;
				pen.Color = BBColor.FromArgb(ProcessColor(-1, alpha, BlendModeEnum.Normal));
				m_oBackgroundGraphics.DrawPath(gdiPen, (gp as PDFGraphicsPathGDI).GraphicsPath);
				pen.Color = previous;
			}
			else
			{
				return;
			}
			
			var scale = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
			scale.MultiplyPrepend(this.Transform);
			
			// Widen replaces the path with the outline of the stroke, transformed into grid space,
			// so the recorded item is a filled shape; gp changes in place, which is why callers
			// pass a new or copied path.
			using (var gdiScale = scale.ToGDI())
				(gp as PDFGraphicsPathGDI).GraphicsPath.Widen(gdiPen, gdiScale);

			var flatItem = new GPFlatItem(gp, alpha, m_iActionID);
			
			AddFlatItem(flatItem);
		}
		
		/// <summary>
		/// Solid brushes go to the background and are recorded as scaled paths; other brushes
		/// (texture, gradient, hatch) are only recorded, together with the scaling matrix.
		/// </summary>
		private void AddPathFlatItem(IPDFGraphicsPath gp, IPDFBrush brush)
		{
			AFlatItem flatItem = null;
			
			var gdiBrush = (brush as PDFBrushGDI).Brush;
			
			if (gdiBrush is SolidBrush)
			{
				var solidBrush = gdiBrush as SolidBrush;
				
				// Only the global fill alpha decides the case; the brush's own alpha byte is
				// replaced in argb, e.g. opaque red with a global alpha of 0x80000000 gives
				// 0x80FF0000.
				int alpha = m_oFlatGraphicStateList.AlphaFill;
				int argb = (solidBrush.Color.ToArgb() & 0x00FFFFFF) | alpha;
				
				// The opaque case fills with the brush unchanged; the partial case swaps in the
				// processed color and restores the brush color after the fill.
				if (alpha == unchecked((int)0xFF000000))
				{
					m_oBackgroundGraphics.FillPath(gdiBrush, (gp as PDFGraphicsPathGDI).GraphicsPath);
				}
				else if (alpha == 0)
				{
					return;
				}
				else
				{
					var previous = solidBrush.Color;
					solidBrush.Color = Color.FromArgb(ProcessColor(-1, argb, BlendModeEnum.Normal));
					m_oBackgroundGraphics.FillPath(solidBrush, (gp as PDFGraphicsPathGDI).GraphicsPath);
					solidBrush.Color = previous;
				}
				
				var scale = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
				scale.MultiplyPrepend(this.Transform);
				
				// Moves the path itself into grid space, so its bounds can be matched against the
				// cells.
				gp.Transform(scale);
				
				flatItem = new GPFlatItem(gp, argb, m_iActionID);
			}
			else
			{
				var scale = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
				scale.MultiplyPrepend(this.Transform);
				
				flatItem = new TextureFlatItem(gp, gdiBrush, scale, m_iActionID);
			}
			
			AddFlatItem(flatItem);
		}

		private void AddImageFlatItem(Bitmap bitmap, BBRectangleF rect)
		{
			Color color;
			
			// A one-color bitmap becomes a filled rectangle, so it gets the solid-brush alpha
			// handling and background fill. Other bitmaps are only recorded, with the scaled
			// transform, and are not painted to the background here.
			if (ImageUtil.IsSolidColor(bitmap, out color))
			{
				var path = CreateGraphicsPath();
				path.AddRectangle(rect);
				
				var brush = CreateBrush(color.ToBBColor());
				
				AddPathFlatItem(path, brush);
			}
			else
			{
				var matrix = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
				matrix.MultiplyPrepend(this.Transform);
				var flatItem = new ImageFlatItem(bitmap, rect, matrix, m_iActionID);
				AddFlatItem(flatItem);
			}
		}
		
		private void AddImageFlatItem(Bitmap bitmap, BBPointF[] destPoints)
		{
			Color color;
			
			if (ImageUtil.IsSolidColor(bitmap, out color))
			{
				// The parallelogram is designated by 3 points, so create a 4th for the solid color fill
				var points = destPoints;
				// E.g. corners (0,0), (10,0) and (0,5) give (10,5), and the order 0, 1, fourth, 2
				// walks around the edge.
				var p4 = new BBPointF(points[2].X + (points[1].X - points[0].X), points[2].Y + (points[1].Y - points[0].Y));
				var path = new BBPointF[] { points[0], points[1], p4, points[2] };
				
				var gp = CreateGraphicsPath();
				gp.AddLines(path);
				gp.CloseFigure();
				var brush = CreateBrush(color.ToBBColor());

				AddPathFlatItem(gp, brush);
			}
			else
			{
				var matrix = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
				matrix.MultiplyPrepend(this.Transform);
				var flatItem = new ImageFlatItem(bitmap, destPoints, matrix, m_iActionID);
				AddFlatItem(flatItem);
			}
		}
		
		private void AddDrawImageFlatItem(DrawImageTiny image)
		{
			// Callers pass the result of an as cast, so anything other than a DrawImageTiny
			// arrives as null and is ignored.
			if (image == null)
				return;
			
			BBColor color;
			
			if (image.IsSolidColor(out color))
			{
				// The parallelogram is designated by 3 points, so create a 4th for the solid color fill
				var points = image.DrawPoints;
				var p4 = new BBPointF(points[2].X + (points[1].X - points[0].X), points[2].Y + (points[1].Y - points[0].Y));
				var path = new BBPointF[] { points[0], points[1], p4, points[2] };
				
				var gp = CreateGraphicsPath();
				gp.AddLines(path);
				gp.CloseFigure();
				var brush = CreateBrush(color);

				AddPathFlatItem(gp, brush);
			}
			else
			{
				var matrix = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
				matrix.MultiplyPrepend(this.Transform);
				var flatItem = new DrawImageFlatItem(image, matrix, m_iActionID);
				AddFlatItem(flatItem);
			}
		}
		
		private void AddDrawImageFlatItem(DrawImageTiny image, BBRectangleF rect)
		{
			if (image == null)
				return;
			
			BBColor color;
			
			if (image.IsSolidColor(out color))
			{
				var path = CreateGraphicsPath();
				path.AddRectangle(rect);
				
				var brush = CreateBrush(color);
				
				AddPathFlatItem(path, brush);
			}
			else
			{
				var matrix = new BBMatrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
				matrix.MultiplyPrepend(this.Transform);
				// Repositions the image itself onto rect before recording, which changes the
				// caller's image.
				image.Position.ResetPoints(rect);
				var flatItem = new DrawImageFlatItem(image, matrix, m_iActionID);
				AddFlatItem(flatItem);
			}
		}
		
		/// <summary>
		/// Draws an item onto the background with its processed color, then stores it in the given
		/// cell under a new ID with the unprocessed color kept on it.
		/// </summary>
		internal void AddAFlatItemToFlattener(AFlatItem flatItem, GridRegion grid)
		{
			var currentStrokeArgb = flatItem.ColorVal;
			var currentFillArgb = flatItem.ColorVal;
			
			// A color that isn't fully opaque is run through ProcessColor first.
			if ((currentFillArgb & 0xFF000000) != 0xFF000000)
			{
				currentFillArgb = ProcessColor(-1, currentFillArgb, BlendModeEnum.Normal);
			}
			
			var graphicState = m_oFlatGraphicStateList;
			var globalAlpha = graphicState.AlphaFill;
			
			// A non-opaque global fill alpha replaces the color's alpha, and that color becomes
			// the stored one before it is processed again.
			if (globalAlpha != unchecked((int)0xFF000000))
			{
				currentFillArgb = (currentFillArgb & 0x00FFFFFF) | globalAlpha;
				
				currentStrokeArgb = currentFillArgb;
				
				currentFillArgb = ProcessColor(-1, currentFillArgb, BlendModeEnum.Normal);
			}
			
			// E.g. with an opaque global alpha and an item of 0x80FF0000, the background gets the
			// processed color while the cell keeps 0x80FF0000.
			flatItem.ColorVal = currentFillArgb;
			
			using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
			{
				flatItem.Draw(m_oBackgroundGraphics, brush);
			}
			
			// Takes the current ID, then advances the counter.
			flatItem.Index = m_iActionID++;

			flatItem.ColorVal = currentStrokeArgb;
			grid.Add(flatItem);
		}
		
		#region APDFGraphics Members
		
		public override void DrawLine(float x1, float y1, float x2, float y2)
		{
			// Every drawing override does nothing when m_bOCFlag is false. Overloads without a pen
			// or brush use m_oStrokePen or m_oFillBrush.
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddLine(x1, y1, x2, y2);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddLine(x1, y1, x2, y2);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawLine(BBPoint p1, BBPoint p2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddLine(p1.X, p1.Y, p2.X, p2.Y);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddLine(p1.X, p1.Y, p2.X, p2.Y);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddLine(p1.X, p1.Y, p2.X, p2.Y);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawLine(BBPointF p1, BBPointF p2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddLine(p1.X, p1.Y, p2.X, p2.Y);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		
		public override void DrawRectangle(float x, float y, float width, float height)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(new BBRectangleF(x, y, width, height));
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(new BBRectangleF(x, y, width, height));
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawRectangle(BBRectangle pRect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(pRect);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawRectangle(IPDFPen pen, BBRectangle pRect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(pRect);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawRectangle(BBRectangleF pRect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(pRect);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawRectangle(IPDFPen pen, BBRectangleF pRect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(pRect);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
		{
			if (m_bOCFlag)
			{
				// Text is turned into glyph outlines at the font's size and style and recorded as
				// a filled path with the given brush.
				var gdiFont = (font as BBFontGDI).Font;
				
				var gp = this.CreateGraphicsPath() as PDFGraphicsPathGDI;
				gp.AddString(text, gdiFont.FontFamily, (int)gdiFont.Style, gdiFont.Size, new BBPointF(x, y), StringFormat.GenericDefault);
				
				AddPathFlatItem(gp, brush);
			}
		}

		public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
		{
			if (m_bOCFlag)
			{
				// A copy of the typographic format with the requested alignments, disposed once
				// the outlines are in the path.
				var sf = new StringFormat(StringFormat.GenericTypographic);
				sf.Alignment = pTextAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
				sf.LineAlignment = pLineAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
				
				var gp = this.CreateGraphicsPath() as PDFGraphicsPathGDI;
				var gdiFont = (font as BBFontGDI).Font;
				
				gp.AddString(text, gdiFont.FontFamily, (int)gdiFont.Style, gdiFont.Size, rect, sf);
				sf.Dispose();

				AddPathFlatItem(gp, brush);
			}
		}

		public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
		{
			if (m_bOCFlag)
			{
				// Passed to the base implementation instead of being recorded as a path here.
				base.DrawString(text, font, brush, rect, pTextFormatFlags);
			}
		}

		public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawEllipse(BBRectangle rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}

		public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, pen);
			}
		}
		
		public override void DrawEllipse(BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, m_oStrokePen);
			}
		}
		
		public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, pen);
			}
		}

		public override void DrawPath(IPDFGraphicsPath gp)
		{
			// Paths with fewer than two points are skipped. The copy keeps the caller's path
			// unchanged when AddPathFlatItem widens it in place.
			if (m_bOCFlag && gp != null && gp.PointCount > 1)
			{
				var newPath = this.CreateGraphicsPath();
				newPath.AddPath(gp, false);
				AddPathFlatItem(newPath, m_oStrokePen);
			}
		}

		public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
		{
			if (m_bOCFlag && gp != null && gp.PointCount > 1)
			{
				var newPath = this.CreateGraphicsPath();
				newPath.AddPath(gp, false);
				AddPathFlatItem(newPath, pen);
			}
		}
		
		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, float x, float y, float width, float height)
		{
			var bitmap = pPDFBitmap as PDFBitmapGDI;
			
			// Only PDFBitmapGDI surfaces are recorded; others are ignored.
			if (m_bOCFlag && bitmap != null)
			{
				var rect = new BBRectangleF(x, y, width, height);
				AddImageFlatItem(bitmap.Bitmap, rect);
			}
		}
		
		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBPointF[] destPoints)
		{
			var bitmap = pPDFBitmap as PDFBitmapGDI;
			
			if (bitmap != null && m_bOCFlag)
			{
				AddImageFlatItem(bitmap.Bitmap, destPoints);
			}
		}

		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
		{
			var bitmap = pPDFBitmap as PDFBitmapGDI;
			
			if (bitmap != null && m_bOCFlag)
			{
				AddImageFlatItem(bitmap.Bitmap, (BBRectangleF)pDestRect);
			}
		}

		public override void DrawImage(IRenderableBitmap pPDFBitmap, DimParams pDimParams, Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?))
		{
			if (!m_bOCFlag)
				return;
			
			// Only DrawImageTiny bitmaps are recorded.
			if (pPDFBitmap is DrawImageTiny)
				AddDrawImageFlatItem(pPDFBitmap as DrawImageTiny);
		}

		public override void DrawImage(IRenderableBitmap pPDFBitmap, Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?))
		{
			if (!m_bOCFlag)
				return;
			
			AddDrawImageFlatItem(pPDFBitmap as DrawImageTiny);
		}
		
		public override void DrawImage(IRenderableBitmap pPDFBitmap, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = default(CancellationToken?), PixelSnapMode pSnapMode = PixelSnapMode.Grow)
		{
			if (!m_bOCFlag)
				return;
			AddDrawImageFlatItem(pPDFBitmap as DrawImageTiny, pDrawToRect);
		}

		public override void DrawRenderSurface(IRenderSurface pPDFBitmap, BBRectangleF pDrawToRect, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
		{
			if (!m_bOCFlag)
				return;
			if (pPDFBitmap is PDFBitmapGDI)
			{
				AddImageFlatItem((pPDFBitmap as PDFBitmapGDI).Bitmap, pDrawToRect);
			}
		}

		public override void FillPath(IPDFGraphicsPath p)
		{
			// Needs more than two points to enclose an area; the clone keeps the caller's path
			// safe from the in-place transform in AddPathFlatItem.
			if (m_bOCFlag && p.PointCount > 2)
			{
				AddPathFlatItem(p.Clone(), m_oFillBrush);
			}
		}
		
		public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
		{
			if (m_bOCFlag && p.PointCount > 2)
			{
				AddPathFlatItem(p.Clone(), b);
			}
		}
		
		public override void FillRectangle(float x, float y, float width, float height)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(new BBRectangleF(x, y, width, height));
				
				AddPathFlatItem(gp, m_oFillBrush);
			}
		}
		
		public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(new BBRectangleF(x, y, width, height));
				
				AddPathFlatItem(gp, b);
			}
		}
		
		public override void FillRectangle(BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(rect);
				
				AddPathFlatItem(gp, m_oFillBrush);
			}
		}
		
		public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddRectangle(rect);
				
				AddPathFlatItem(gp, brush);
			}
		}
		
		public override void FillEllipse(BBRectangle rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, m_oFillBrush);
			}
		}

		public override void FillEllipse(IPDFBrush brush, BBRectangle rect)
		{
			if (m_bOCFlag)
			{
				var gp = this.CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, brush);
			}
		}

		public override void FillEllipse(BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				var gp = CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, m_oFillBrush);
			}
		}
		
		public override void FillEllipse(IPDFBrush brush, BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				var gp = CreateGraphicsPath();
				gp.AddEllipse(rect);
				
				AddPathFlatItem(gp, brush);
			}
		}
		
		public int GridRegionCount
		{
			// Total number of cells, columns times rows.
			get { return m_iGridCountHeight * m_iGridCountWidth; }
		}
		
		public override void FlattenLayer(APDFGraphics topLayer, BBRectangleF pClipRect, IRenderableBitmap pSMask = null)
		{
			// A soft-masked group gets a bitmap-backed layer (see PDFGraphicsGDI.NewGraphicsLayer); the base
			// composites its bitmap through DrawRenderSurface, which records it here as an image item.
			if (!(topLayer is PDFGraphicsGDIFlattener))
			{
				base.FlattenLayer(topLayer, pClipRect, pSMask);
				return;
			}
			// The clip is restored and the layer count lowered before the check below, so merging
			// a layer into itself still does both.
			this.ReClip(pClipRect);
			this.m_iLayerCount--;
			
			if (topLayer == this)
			{
				return;
			}

			var layer = topLayer as PDFGraphicsGDIFlattener;
			
			// This grid's dimensions index both grids, which relies on the layer having the same
			// cell layout.
			int width = m_aoGrid.GetLength(0);
			int height = m_aoGrid.GetLength(1);
			
			var matrix = BBMatrix.Identity;
			
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					var topGrid = layer.m_aoGrid[i, j];
					var thisGrid = m_aoGrid[i, j];
					
					// Each top-layer cell is rasterized against this flattener and the layer's own
					// state list; a null result adds nothing.
					var image = topGrid.FlattenLayerRaster(this, layer.m_oFlatGraphicStateList);
					
					if (image != null)
					{
						// The cell's bounds are already in grid space, so the image is recorded
						// with the identity matrix. It goes into the matching cell only, not
						// through AddFlatItem.
						image.Position.ResetPoints(topGrid.Bounds);
						thisGrid.Add(new DrawImageFlatItem(image, matrix, m_iActionID++));
					}
				}
			}
		}
		
		internal void PostProcessPage(ICancelable printJob, Page page, int pRasterLevel)
		{
			int count = 0;
			// A float count keeps the progress division fractional, e.g. 1 / 396 rather than 0.
			float iterations = m_aoGrid.Length;

			// Cells are processed in array order. After each one, both progress events are raised,
			// and a cancelled job stops the loop, leaving later cells unprocessed.
			foreach (var g in m_aoGrid)
			{
				g.PostProcess(this, m_oFlatGraphicStateList, pRasterLevel);
				
				page.Document.Documents.DoProgressDraw(page, ++count / iterations, printJob.ID);
				page.Document.Documents.DoProgressFlatten(page, count / iterations, printJob.ID);

				if (printJob.IsCancelled)
				{
					return;
				}
			}
		}
		#endregion
	}
}
