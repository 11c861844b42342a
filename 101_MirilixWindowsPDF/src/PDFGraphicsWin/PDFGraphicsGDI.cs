/*
 * Adapts the renderer's abstract drawing surface onto a System.Drawing Graphics held in
 * m_oBackgroundGraphics. Factory methods wrap GDI+ brushes, pens, paths, clip regions and fonts in
 * the renderer's types, and the drawing calls cast those wrappers back to reach the native
 * objects. Every transform and clip setter here clears the cached clip scan m_oClipScan, which
 * ClipScan and UpdateClipScan rebuild lazily from the current clip region and transform. Most draw
 * and fill calls do nothing unless the inherited m_bOCFlag is set. NewGraphicsLayer and
 * FlatenLayer work as a pair: the first creates an offscreen surface sized to the clip in device
 * space and raises m_iLayerCount, and the second draws a buffered layer back and lowers it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Util.RenderContext;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
	public class PDFGraphicsGDI : APDFGraphics
	{
		/// <summary>
		/// The GDI+ surface that receives all drawing. It is null after the protected constructor;
		/// in that case DPI falls back to 120, but nearly every other member dereferences it
		/// directly. Dispose releases it unless this instance is a PDFGraphicsGDIFlattener.
		/// </summary>
		protected Graphics m_oBackgroundGraphics;
		/// <summary>
		/// Cached rectangle decomposition of the clip, built by ClipProcess.Rebuild from the clip
		/// region and the six transform elements. Null means the cache is stale, and the next
		/// ClipScan read rebuilds it.
		/// </summary>
		protected BBRectangle[] m_oClipScan;

		/// <summary>
		/// Leaves the surface unset and skips SetupGraphicsState. A derived type must assign
		/// m_oBackgroundGraphics before calling any member that touches it.
		/// </summary>
		protected PDFGraphicsGDI(APDFGraphicsType pPDFGraphicsType) : base(pPDFGraphicsType)
		{
			m_oBackgroundGraphics =  null;
			m_oClipScan = null;
		}

		public PDFGraphicsGDI(Graphics g, APDFGraphicsType pPDFGraphicsType) : base(pPDFGraphicsType)
		{
			m_oBackgroundGraphics =  g;
			m_oClipScan = null;
			// Runs after the field is assigned, so any use of the surface during state setup sees
			// this Graphics rather than null.
			SetupGraphicsState();
		}

		/// <summary>
		/// Lets the base class release its resources first, then disposes the Graphics.
		/// pDisposeBackgroundImage is only passed through to the base.
		/// </summary>
		public override void Dispose(bool pDisposeBackgroundImage)
		{
			base.Dispose(pDisposeBackgroundImage);

			// A flattener instance never disposes the Graphics through this override, even when
			// the field is set.
			if (m_oBackgroundGraphics != null && !(this is PDFGraphicsGDIFlattener))
			{
				m_oBackgroundGraphics.Dispose();
			}
		}

		public override IPDFBrush CreateBrush(BBColor pColor)
		{
			return new PDFBrushGDI(pColor);
		}
		public override IPDFBrush CreateBrush(PDFColors pColor)
		{
			return new PDFBrushGDI(pColor);
		}
		public override IPDFBrush CreateBrush(BBPoint pPoint1, BBPoint pPoint2, BBColor pColor1, BBColor pColor2)
		{
			return new PDFBrushLinearGradientGDI(pPoint1, pPoint2, pColor1, pColor2);
		}
		public override IPDFBrush CreateBrush(IPDFGraphicsPath pGradiantPath, BBColor pColor, BBColor[] pSuroundColors, BBPointF pFocusScales)
		{
			return new PDFBrushPathGradientGDI(pGradiantPath, pColor, pSuroundColors, pFocusScales);
		}

		/// <summary>
		/// Tiles the bitmap and scales the brush transform by 1/pScale, so one bitmap pixel covers
		/// 1/pScale user units. With pScale 2, a 100-pixel tile repeats every 50 units. pTileBMP
		/// must be a PDFBitmapGDI, or the cast throws InvalidCastException.
		/// </summary>
		public override IPDFBrush CreateBrush(IPDFBitmap pTileBMP, float pScale)
		{
			var oBrush = new TextureBrush(((PDFBitmapGDI)pTileBMP).Bitmap, WrapMode.Tile);
			oBrush.ScaleTransform(1.0f / pScale, 1.0f / pScale);
			return new PDFBrushGDI(oBrush);
		}

		/// <summary>
		/// Same as the uniform overload, but each axis is scaled separately: pXScale 2 and pYScale
		/// 4 make a 100×100-pixel tile cover 50×25 units.
		/// </summary>
		public override IPDFBrush CreateBrush(IPDFBitmap pTileBMP, float pXScale, float pYScale)
		{
			var oBrush = new TextureBrush(((PDFBitmapGDI)pTileBMP).Bitmap, WrapMode.Tile);
			oBrush.ScaleTransform(1.0f / pXScale, 1.0f / pYScale);
			return new PDFBrushGDI(oBrush);
		}

		/// <summary>
		/// Pens created without a width get a width of 1.0.
		/// </summary>
		public override IPDFPen CreatePen(BBColor pColor) { return new PDFPenGDI(pColor, 1.0f); }
		public override IPDFPen CreatePen(BBColor pColor, float pWidth) { return new PDFPenGDI(pColor, pWidth); }
		public override IPDFPen CreatePen(PDFColors pColor) { return new PDFPenGDI(pColor); }

		public override IPDFGraphicsPath CreateGraphicsPath() { return new PDFGraphicsPathGDI(); }
		public override IPDFGraphicsPath CreateGraphicsPath(BBRectangleF pRect) { return new PDFGraphicsPathGDI(pRect); }
		public override IPDFGraphicsPath CreateGraphicsPath(BBPointF[] pPoints, byte[] pTypes) { return new PDFGraphicsPathGDI(pPoints, pTypes); }

		public override IPDFGraphicsPath CreateGraphicsPathRoundedRectangle(BBRectangleF pRect, float pRadius)
		{
			return new PDFGraphicsPathGDI(pRect, pRadius);
		}

		public override IPDFGraphicsPath CreateGraphicsPathEndPoint(BBPointF pStartPoint, BBPointF pEndPoint, Annotation.LineEndEnum pLineEnd, float pScale)
		{
			return new PDFGraphicsPathGDI(pStartPoint, pEndPoint, pLineEnd, pScale);
		}

		public override IPDFClipPath CreateClipPath() { return new PDFClipPathGDI(this); }
		public override IPDFClipPath CreateClipPath(BBRectangleF pRect) { return new PDFClipPathGDI(this, pRect); }
		public override IPDFClipPath CreateClipPath(IPDFGraphicsPath pPath) { return new PDFClipPathGDI(this, pPath); }

		public override IPDFGraphicsState CreateGraphicsState()
		{
			return new PDFGraphicsStateGDI(this);
		}

		/// <summary>
		/// The FontFamily constructor throws ArgumentException when no installed family has that
		/// name, so an unknown name fails here rather than falling back to another font.
		/// </summary>
		public override IBBFont CreateFont(string pFontFamilyName, float pFontSize)
		{
			var oFontFamily = new FontFamily(pFontFamilyName);

			return new BBFontGDI(new Font(oFontFamily, pFontSize) );
		}

		/// <summary>
		/// Asks the clip path for its own bounds; neither this surface nor the graphics state is
		/// consulted.
		/// </summary>
		public override BBRectangleF GetBounds(IPDFClipPath pClipPath)
		{
			return pClipPath.GetBounds();
		}

		public override float DPI
		{
			// Reports only the horizontal resolution, or 120 when no surface is attached.
			get {return (m_oBackgroundGraphics != null) ? m_oBackgroundGraphics.DpiX : 120.0f;}
		}

		/// <summary>
		/// Exposes the native Graphics untyped. Transform or clip changes made directly through it
		/// bypass the m_oClipScan invalidation done by this class's setters.
		/// </summary>
		public override object RawGraphics { get{ return m_oBackgroundGraphics; } }

		/// <summary>
		/// Must be paired with ReleaseHdc. While the device context is out, GDI+ refuses drawing
		/// calls on this Graphics.
		/// </summary>
		public override IntPtr GetHdc()
		{
			return m_oBackgroundGraphics.GetHdc();
		}
		public override void ReleaseHdc(IntPtr pHdc)
		{
			m_oBackgroundGraphics.ReleaseHdc(pHdc);
		}

		public override DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode PixelOffsetMode
		{
			get
			{
				// Collapses GDI+ modes: HighSpeed, HighQuality and Half all read as HighQuality,
				// while None falls to the default branch and reads as Invalid. So setting Low
				// (stored as None) and reading it back yields Invalid.
				switch (m_oBackgroundGraphics.PixelOffsetMode)
				{
					case System.Drawing.Drawing2D.PixelOffsetMode.Default:
						return DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.Default;
					case System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed:
					case System.Drawing.Drawing2D.PixelOffsetMode.HighQuality:
					case System.Drawing.Drawing2D.PixelOffsetMode.Half:
						return DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.HighQuality;
					case System.Drawing.Drawing2D.PixelOffsetMode.Invalid:
					default:
						return DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.Invalid;
				}
			}
			set
			{
				// Only Default and HighQuality have their own GDI+ mode. HighQuality becomes Half,
				// and every other value, including Invalid, becomes None.
				switch (value)
				{
					case DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.Default:
						m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
						break;
					case DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.Invalid:
					case DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.Low:
					default:
						m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
						break;
					case DradeZa.PDFGraphics.Rendering.PDFPixelOffsetMode.HighQuality:
						m_oBackgroundGraphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
						break;
				}
			}
		}

		public override DradeZa.PDFGraphics.Rendering.PDFSmoothingMode SmoothingMode
		{
			get
			{
				// Default, HighQuality and AntiAlias read as HighQuality. None and HighSpeed fall
				// to the default branch and read as Invalid, so a surface set to None does not
				// report None.
				switch (m_oBackgroundGraphics.SmoothingMode)
				{
					case System.Drawing.Drawing2D.SmoothingMode.Default:
					case System.Drawing.Drawing2D.SmoothingMode.HighQuality:
					case System.Drawing.Drawing2D.SmoothingMode.AntiAlias:
						return DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.HighQuality;
					case System.Drawing.Drawing2D.SmoothingMode.Invalid:
					default:
						return DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.Invalid;
				}
			}
			set
			{
				// HighQuality becomes AntiAlias, and every other value turns smoothing off.
				switch (value)
				{
					case DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.Invalid:
					case DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.None:
					default:
						m_oBackgroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						break;
					case DradeZa.PDFGraphics.Rendering.PDFSmoothingMode.HighQuality:
						m_oBackgroundGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						break;
				}
			}
		}

		public override DradeZa.PDFGraphics.Rendering.PDFInterpolationMode InterpolationMode
		{
			get
			{
				// GDI+ modes are grouped into two reported values, Bilinear and
				// HighQualityBicubic. NearestNeighbor and Low read as Invalid, so setting
				// NearestNeighbor and reading it back gives Invalid.
				switch (m_oBackgroundGraphics.InterpolationMode)
				{
					case System.Drawing.Drawing2D.InterpolationMode.Default:
					case System.Drawing.Drawing2D.InterpolationMode.Bilinear:
					case System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear:
						return DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.Bilinear;
					case System.Drawing.Drawing2D.InterpolationMode.High:
					case System.Drawing.Drawing2D.InterpolationMode.Bicubic:
					case System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic:
						return DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.HighQualityBicubic;
					case System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor:
					case System.Drawing.Drawing2D.InterpolationMode.Low:
					case System.Drawing.Drawing2D.InterpolationMode.Invalid:
					default:
						return DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.Invalid;
				}
			}
			set
			{
				// Only Bilinear and HighQualityBicubic map to matching GDI+ modes. Bicubic,
				// NearestNeighbor, Invalid and unknown values all become NearestNeighbor.
				switch (value)
				{
					case DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.Bilinear:
						m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
						break;
					case DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.Invalid:
					case DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.NearestNeighbor:
					case DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.Bicubic:
					default:
						m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
						break;
					case DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.HighQualityBicubic:
						m_oBackgroundGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						break;
				}
			}
		}

		/// <summary>
		/// On this surface the only effect is to drop the cached clip scan, so the next ClipScan
		/// read rebuilds it.
		/// </summary>
		public override void EnableBlendMode()
		{
			m_oClipScan = null;
		}
		

		/// <summary>
		/// Records the clip transform in the state first, then the render bounds. It then builds a
		/// clip path from the rectangle, stores it in the state and pushes its region onto the
		/// Graphics, so the state and the surface agree on the clip.
		/// </summary>
		public override void InitializeClip(BBRectangleF pClipRect)
		{
			m_oCurrentGraphicsState.SetClipCM(this);

			this.m_oRenderBounds = pClipRect;
			m_oCurrentGraphicsState.ClipPath = CreateClipPath(pClipRect);
			m_oBackgroundGraphics.Clip = ( (PDFClipPathGDI)m_oCurrentGraphicsState.ClipPath ).Region;
			m_oClipScan = null;
		}
		/// <summary>
		/// Sets unlimited render bounds and records the clip transform, but leaves the Graphics
		/// clip region as it is.
		/// </summary>
		public override void InitializeClip()
		{
			this.m_oRenderBounds = BBRectangleF.Infinant;
			m_oCurrentGraphicsState.SetClipCM(this);
			m_oClipScan = null;
		}

		public override IPDFClipPath ClipPath
		{
			// Each read wraps a fresh region: Graphics.Clip returns a copy expressed in the
			// current world coordinates, so editing the result does not change the surface.
			get {return new PDFClipPathGDI(this, m_oBackgroundGraphics.Clip);}
			set 
			{
				// The value must be a PDFClipPathGDI, or the cast on the next line throws. The
				// state and the surface both take the new clip.
				m_oCurrentGraphicsState.ClipPath = value;
				m_oBackgroundGraphics.Clip = ((PDFClipPathGDI)m_oCurrentGraphicsState.ClipPath).Region;

				m_oClipScan = null;
			}
		}

		public override void ClipPathIntersect(BBRectangleF pRect)
		{
			m_oClipScan = null;
			// The state's clip path is narrowed in place, then its region is reassigned to the
			// Graphics so the surface follows the state.
			m_oCurrentGraphicsState.ClipPath.Intersect(pRect);
			m_oBackgroundGraphics.Clip = ((PDFClipPathGDI)m_oCurrentGraphicsState.ClipPath).Region;
		}
		public override void ClipPathIntersect(IPDFGraphicsPath pPDFGraphicsPath)
		{
			m_oClipScan = null;
			m_oCurrentGraphicsState.ClipPath.Intersect(pPDFGraphicsPath);
			m_oBackgroundGraphics.Clip = ( (PDFClipPathGDI)m_oCurrentGraphicsState.ClipPath ).Region;
		}

		/// <summary>
		/// Lazily rebuilt and then reused until a transform or clip member resets m_oClipScan to
		/// null. The result depends on both the clip region and the current transform elements.
		/// </summary>
		public virtual BBRectangle[] ClipScan
		{
			get
			{
				if (m_oClipScan == null)
					return m_oClipScan = ClipProcess.Rebuild( m_oBackgroundGraphics.Clip, m_oBackgroundGraphics.Transform.Elements);

				else return m_oClipScan;
			}
		}

		/// <summary>
		/// Fills the cache without returning it, for derived types that read m_oClipScan directly.
		/// </summary>
		protected virtual void UpdateClipScan()
		{
			if (m_oClipScan == null)
				m_oClipScan = ClipProcess.Rebuild( m_oBackgroundGraphics.Clip, m_oBackgroundGraphics.Transform.Elements);
		}

		public override void ResetClip()
		{
			m_oBackgroundGraphics.ResetClip();
			m_oClipScan = null;
		}

		/// <summary>
		/// Maps the rectangle's four corners through the current transform into device space and
		/// takes their axis-aligned bounding box. It then maps that box back through the inverse
		/// transform, giving a user-space rectangle that encloses the original after any rotation
		/// or skew.
		/// </summary>
		public override BBRectangleF ReClip(BBRectangleF clip)
		{
			var points = new BBPointF[]
			{
				new BBPointF(clip.X, clip.Y), 
				new BBPointF(clip.X+clip.Width, clip.Y) ,
				new BBPointF(clip.X, clip.Y+clip.Height),
				new BBPointF(clip.X+clip.Width, clip.Y+clip.Height)
			};

			// The Transform getter converts a copy of the surface matrix, so inverting m below
			// leaves the surface transform unchanged.
			var m = this.Transform;
			GraphicUtil.TransformPoints(m, points);
			var bounds = GraphicUtil.FindBoundingBoxPoints(points);

			m.Invert(); 
			return PDFRectangle.TransformRectangle(m, bounds);
		}

		public override BBMatrix Transform
		{
			// Returns a converted copy; changing the result has no effect until it is assigned
			// back through the setter.
			get { return m_oBackgroundGraphics.Transform.ToBB(); }
			set 
			{
				// The cache is dropped before the matrix changes because the clip scan is computed
				// with the transform.
				m_oClipScan = null;
				m_oBackgroundGraphics.Transform = value.ToGDI();
			}
		}
		public override float[] TransformElements
		{
			// GDI+ order: m11, m12, m21, m22, dx, dy.
			get { return m_oBackgroundGraphics.Transform.Elements; }
		}
		public override void ScaleTransform(float sx, float sy)
		{
			m_oBackgroundGraphics.ScaleTransform(sx, sy);
			m_oClipScan = null;
		}
		public override void RotateTransform(float angle)
		{
			// An angle of 0 returns without touching the cache. The three right angles use
			// explicit matrices with exact 0 and ±1 entries, because RotateTransform would compute
			// sine and cosine in floating point and leave tiny non-zero terms. Other angles,
			// including -90 or 450, go through RotateTransform. Both routes prepend the rotation.
			if (angle == 0)
				return;
			else if (angle == 90)
				m_oBackgroundGraphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(0, 1, -1, 0, 0, 0));
			else if (angle == 180)
				m_oBackgroundGraphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, 0, 0));
			else if (angle ==  270)
				m_oBackgroundGraphics.MultiplyTransform(new System.Drawing.Drawing2D.Matrix(0, -1, 1, 0, 0, 0));
			else
				m_oBackgroundGraphics.RotateTransform(angle);

			m_oClipScan = null;
		}
		public override void TranslateTransform(float dx, float dy)
		{
			m_oBackgroundGraphics.TranslateTransform(dx, dy);
			m_oClipScan = null;
		}
		public override void MultiplyTransform(BBMatrix m)
		{
			m_oBackgroundGraphics.MultiplyTransform(m.ToGDI());
			m_oClipScan = null;
		}
		public override void ResetTransform()
		{
			m_oBackgroundGraphics.ResetTransform();
			m_oClipScan = null;
		}

		public override void PDFMultiplyTransform(BBMatrix pMatrix)
		{
			// Keeps the state's CM and the surface in step. The cached clip CM is discarded, the
			// matrix is prepended to the CM and multiplied into the surface, and the clip scan is
			// dropped.
			m_oCurrentGraphicsState.DisposeClipCM();
			m_oCurrentGraphicsState.CM.MultiplyPrepend(pMatrix);
			m_oBackgroundGraphics.MultiplyTransform(pMatrix.ToGDI());
			m_oClipScan = null;
			// Must come after the surface transform changes so the copied region is expressed in
			// the new user space. Assigning the state directly, not through the ClipPath setter,
			// leaves the Graphics clip untouched.
			m_oCurrentGraphicsState.ClipPath = ClipPath; //force the clip to update it's bounds
		}

		//Drawing methods
		public override void DrawLine(BBPointF p1, BBPointF p2)
		{
			// When the OC flag is off, the call is silently skipped. Overloads without a pen
			// stroke with m_oStrokePen, which must be a PDFPenGDI.
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, p1.X, p1.Y, p2.X, p2.Y);
			}
		}
		public override void DrawLine(IPDFPen pen, BBPointF p1, BBPointF p2)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, p1.X, p1.Y, p2.X, p2.Y);
			}
		}
		public override void DrawLine(BBPoint p1, BBPoint p2)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, p1.X, p1.Y, p2.X, p2.Y);
			}
		}
		public override void DrawLine(IPDFPen pen, BBPoint p1, BBPoint p2)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, p1.X, p1.Y, p2.X, p2.Y);
			}
		}
		public override void DrawLine (float x1, float y1, float x2, float y2)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawLine(((PDFPenGDI)m_oStrokePen).Pen, x1, y1, x2, y2);
			}
		}
		public override void DrawLine (IPDFPen pen, float x1, float y1, float x2, float y2)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawLine(((PDFPenGDI)pen).Pen, x1, y1, x2, y2);
			}
		}

		public override void DrawRectangle(float x, float y, float width, float height)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, x, y, width, height);
			}
		}
		public override void DrawRectangle(IPDFPen p, float x, float y, float width, float height)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, x, y, width, height);
			}
		}
		public override void DrawRectangle(BBRectangle pRect)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.ToGDI());
			}
		}
		public override void DrawRectangle(IPDFPen p, BBRectangle pRect)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, pRect.ToGDI());
			}
		}
		
		public override void DrawRectangle(BBRectangleF pRect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)m_oStrokePen).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
			}
		}
		public override void DrawRectangle(IPDFPen p, BBRectangleF pRect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawRectangle(((PDFPenGDI)p).Pen, pRect.X, pRect.Y, pRect.Width, pRect.Height);
			}
		}

		public override void DrawString(string text, IBBFont font, IPDFBrush brush, float x, float y)
		{
			if (m_bOCFlag)
			{
				// The font must be a BBFontGDI and the brush a PDFBrushGDI, or the casts throw.
				m_oBackgroundGraphics.DrawString(text, ((BBFontGDI)font).Font, ((PDFBrushGDI)  brush ).Brush, x, y);
			}
		}

		public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, bool pTextAlignmentCenter, bool pLineAlignmentCenter)
		{
			if (m_bOCFlag)
			{
				// Copies the GenericTypographic format so the alignment changes do not alter the
				// shared instance; the copy is disposed when drawing ends.
				using (var oFormat = new StringFormat (StringFormat.GenericTypographic))
				{
					oFormat.Alignment = pTextAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;
					oFormat.LineAlignment = pLineAlignmentCenter ? StringAlignment.Center : StringAlignment.Near;

					m_oBackgroundGraphics.DrawString(text, ((BBFontGDI)font).Font, ((PDFBrushGDI)  brush ).Brush, rect.ToGDI(), oFormat);
				}
			}
		}

		public override void DrawString(string text, IBBFont font, IPDFBrush brush, BBRectangle rect, BBTextFormatFlags pTextFormatFlags)
		{
			if (m_bOCFlag)
			{
				// Draws through TextRenderer using only brush.Color, so gradient or texture
				// brushes are reduced to a single colour. The transparent back colour leaves the
				// area behind the text unpainted.
				TextRenderer.DrawText(m_oBackgroundGraphics, text
								      , ((BBFontGDI)font).Font, rect.ToGDI(), brush.Color.ToGDIColor()
								      , Color.Transparent, pTextFormatFlags);
			}


		}

		public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)m_oStrokePen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
			}
		}

		public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawBezier(((PDFPenGDI)pen).Pen, x1, y1, cx1, cy1, cx2, cy2, x2, y2);
			}
		}

		public override void DrawEllipse(BBRectangle rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)m_oStrokePen).Pen, rect.ToGDI());
			}
		}
		public override void DrawEllipse(IPDFPen pen, BBRectangle rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
			}
		}
		public override void DrawEllipse(BBRectangleF rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)m_oStrokePen).Pen, rect.ToGDI());
			}
		}
		public override void DrawEllipse(IPDFPen pen, BBRectangleF rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawEllipse(((PDFPenGDI)pen).Pen, rect.ToGDI());
			}
		}
		public override void DrawArc(BBRectangleF rect, float pStartAngle, float pSweepAngle)
		{
			// Arcs sweeping less than one degree in either direction draw nothing: a sweep of 0.5
			// is skipped, while -1 is drawn.
			if (Math.Abs(pSweepAngle) < 1)
				return;

			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawArc(((PDFPenGDI)m_oStrokePen).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
			}
		}
		public override void DrawArc (IPDFPen pen, BBRectangleF rect, float pStartAngle, float pSweepAngle)
		{
			if (Math.Abs(pSweepAngle) < 1)
				return;

			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawArc(((PDFPenGDI)pen).Pen, rect.ToGDI(), pStartAngle, pSweepAngle);
			}
		}
		public override void DrawPath(IPDFGraphicsPath pGraphicsPath)
		{
			if(m_bOCFlag)
			{
				// When printing with PCLVectorCorrection enabled, the path is stroked in pieces,
				// each ending at a point whose type byte carries 0x80 (PathPointType.CloseSubpath
				// in GDI+) or at the last point. For types [Start, Line, Line|0x80, Start, Line],
				// points 0–2 are drawn, then 3–4. A path with no flagged point before its end is
				// drawn whole. A null or empty path draws nothing in this branch.
				if (IsPrinting && WinPreferencesBase.Keg.PCLVectorCorrection)
				{
					const int BEZ_POINT = 0x80;
					var oPath = ((PDFGraphicsPathGDI)pGraphicsPath).GraphicsPath;

					if (oPath != null && oPath.PointCount > 0)
					{
						var pPathTypes  = oPath.PathTypes;
						var pPathPoints = oPath.PathPoints;
						var iLastBezCount = 0;

						for (int iIndex = 0, iMaxIndex = pPathTypes.Length - 1; iIndex <= iMaxIndex; iIndex ++)
						{
							if ((pPathTypes[iIndex] & BEZ_POINT) == BEZ_POINT || iIndex == iMaxIndex)
							{
								// This is reached only when the final point arrives with no
								// earlier piece drawn, meaning nothing split the path.
								if (iLastBezCount == 0 && iIndex == iMaxIndex)
								{
									//last section of path, this path is all one line, draw the whole path normally
									m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, oPath);
									break;
								}

								// Inclusive count: a piece from index 3 to 4 has two points.
								var iPathCount = iIndex - iLastBezCount + 1;
								var pNewPathTypes = new byte[iPathCount];
								var pNewPathPoints = new PointF[iPathCount];
								int i = iLastBezCount, j = 0;

								for (; i <= iIndex; i ++)
								{
									pNewPathTypes[j] = pPathTypes[i];
									pNewPathPoints[j++] = pPathPoints[i];
								}

								// Each piece keeps its original type bytes, so it begins with
								// whatever type its first point had.
								using (var oGDIPath = new GraphicsPath(pNewPathPoints, pNewPathTypes))
								{
									m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, oGDIPath);
								}

								iLastBezCount = iIndex + 1;
							}
						}

						// Returning here keeps the whole path from also being stroked after its
						// pieces.
						return;
					}
				}
				else
					m_oBackgroundGraphics.DrawPath(((PDFPenGDI)m_oStrokePen).Pen, ((PDFGraphicsPathGDI)pGraphicsPath).GraphicsPath);
			}
		}
		public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.DrawPath(((PDFPenGDI)pen).Pen, ((PDFGraphicsPathGDI)gp).GraphicsPath);
			}
		}
		public override void DrawImage(IPDFBitmap pPDFBitmap, int pDimValue)
		{
			if (m_bOCFlag)
			{
				// Only ADrawImage bitmaps are supported here; any other type throws
				// NotImplementedException while the OC flag is on.
				var pPDFBitmapDI = pPDFBitmap as ADrawImage;
				if (pPDFBitmapDI != null)
				{
					ImageAttributes oMatrix = null;
					if(pDimValue < 255)
					{
						// Values of 255 or more draw without attributes. Below that, the matrix
						// turns each pixel grey (weights 0.3, 0.59 and 0.11) and adds dim to every
						// channel. dim = 1 − v/255·1.33, clamped at 0: v = 0 gives 1 (white), 128
						// gives about 0.33, and anything from 192 to 254 gives 0 (plain grey).
						float dim = 1.0f - ((float)pDimValue / 255.0f * 1.33f);
						if (dim < 0.0f) dim = 0.0f;
						float[][] colorMatrixElements = new float[][]{ new float[]{0.3f, 0.3f, 0.3f, 0.0f, 0.0f},
									new float[]{0.59f, 0.59f, 0.59f, 0.0f, 0.0f},
									new float[]{0.11f, 0.11f, 0.11f, 0.0f, 0.0f},
									new float[]{0.0f, 0.0f, 0.0f, 1.0f, 0.0f},
									new float[]{dim, dim, dim, 0.0f, 1.0f}};
						
						ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
						oMatrix = new ImageAttributes();
						oMatrix.SetColorMatrix(colorMatrix);
					}

					// Draws into m_oBackgroundRect, which is inherited state rather than a
					// parameter.
					pPDFBitmapDI.Draw(m_oBackgroundGraphics, m_oBackgroundRect, oMatrix);
				}
				else throw new NotImplementedException();
			}
		}
		public override void DrawImage(IPDFBitmap pPDFBitmap)
		{
			if (m_bOCFlag)
			{
				var pPDFBitmapDI = pPDFBitmap as ADrawImage;
				if (pPDFBitmapDI != null)
				{
					pPDFBitmapDI.Draw(m_oBackgroundGraphics, m_oBackgroundRect);
				}
				else throw new NotImplementedException();
			}
		}

		public override void DrawImageIndex(IPDFBitmap pPDFBitmap, int pIndex, int pDimValue)
		{
			if (m_bOCFlag)
			{
				// DrawImageLarge2 draws the part chosen by pIndex. Other ADrawImage types accept
				// only index 0. Anything else throws while the OC flag is on.
				if (pPDFBitmap is DrawImageLarge2)
				{
					((DrawImageLarge2)pPDFBitmap).DrawToOne(this, TransformElements, pDimValue, pIndex);
				}
				else if ((pPDFBitmap is ADrawImage) && (pIndex == 0))
				{
					((ADrawImage)pPDFBitmap).DrawTo(this, TransformElements, pDimValue, true);
				}
				else throw new NotImplementedException();
			}
		}
		public override void DrawImageIndex(IPDFBitmap pPDFBitmap, int pIndex)
		{
			if (m_bOCFlag)
			{
				if (pPDFBitmap is DrawImageLarge2)
				{
					((DrawImageLarge2)pPDFBitmap).DrawToOne(this, TransformElements, -1, pIndex);
				}
				else if ((pPDFBitmap is ADrawImage) && (pIndex == 0))
				{
					((ADrawImage)pPDFBitmap).DrawTo(this, TransformElements, -1, true);
				}
				else throw new NotImplementedException();
			}
		}

		public override void DrawImage(IPDFBitmap pPDFBitmap, float x, float y, float width, float height)
		{
			// Bitmaps that are not PDFBitmapGDI are ignored without error.
			if (pPDFBitmap is PDFBitmapGDI)
			{
				if (m_bOCFlag)
				{
					// Full opacity draws directly. Otherwise the identity colour matrix has its
					// alpha scale (Matrix33) set to FillOpacity/255, so 128 draws at about 50%
					// alpha.
					if (FillOpacity == 255)
					{
						m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, x, y, width, height);
					}
					else
					{
						using (var oMatrix = new ImageAttributes())
						{
							var m = new ColorMatrix();
							m.Matrix33 = ((float)FillOpacity) / 255.0f;
							oMatrix.SetColorMatrix(m);
							// Upper-left, upper-right and lower-left corners define the
							// destination parallelogram. The point-array overload keeps float
							// coordinates while accepting ImageAttributes, whereas the rectangle
							// overload with attributes takes integer bounds.
							var pDest = new PointF[3] 
							{
								new PointF(x, y),
								new PointF(x+width, y),
								new PointF(x, y+height)
							};
							// The source is the whole bitmap, in pixels.
							var pSource = new RectangleF(0, 0, pPDFBitmap.Width,  pPDFBitmap.Height);
							m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, pDest, pSource, GraphicsUnit.Pixel, oMatrix);
						}
					}
				}
			}
		}
		public override void DrawImage(IPDFBitmap pPDFBitmap, BBRectangle pDestRect, BBRectangleF pSourceRect)
		{
			if (pPDFBitmap is PDFBitmapGDI)
			{
				if (m_bOCFlag)
				{
					if (FillOpacity == 255)
					{
						// The source rectangle is in bitmap pixels; the destination is in current
						// user units.
						m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, pDestRect.ToGDI(), pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height, GraphicsUnit.Pixel);
					}
					else
					{
						var oMatrix=new ImageAttributes();
						var m=new ColorMatrix();
						m.Matrix33 = ((float)FillOpacity) / 255.0f;
						oMatrix.SetColorMatrix(m);
						var pDest = new PointF[3] 
						{
							new PointF(pDestRect.X				  , pDestRect.Y),
							new PointF(pDestRect.X+pDestRect.Width, pDestRect.Y)	,
							new PointF(pDestRect.X				  , pDestRect.Y+pDestRect.Height)
						};
						var pSource = new RectangleF(pSourceRect.X, pSourceRect.Y, pSourceRect.Width, pSourceRect.Height);
						m_oBackgroundGraphics.DrawImage(((PDFBitmapGDI)pPDFBitmap).Bitmap, pDest, pSource, GraphicsUnit.Pixel, oMatrix);
						oMatrix.Dispose();
					}
				}
			}
		}

		public override void DrawImage(IPDFBitmap pPDFBitmap, BBPointF[] destPoints)
		{
			if (pPDFBitmap is PDFBitmapGDI)
			{
				if (m_bOCFlag)
				{
					// The destination points are mapped through the current transform into device
					// space, then drawn under the identity matrix so GDI+ does not transform them
					// twice. The finally block restores the saved copy even if drawing throws, and
					// each Transform assignment also resets the clip scan.
					var oInitialTransform = Transform;
					try
					{
						Transform = BBMatrix.Identity;
						oInitialTransform.TransformPoints(destPoints);
					
						var oBmp = ((PDFBitmapGDI)pPDFBitmap).Bitmap;
						var oSource = new RectangleF(0, 0, pPDFBitmap.Width,  pPDFBitmap.Height);
						var oDest = destPoints.ToGDI();

						if (FillOpacity == 255)
						{
							m_oBackgroundGraphics.DrawImage(oBmp, oDest, oSource, GraphicsUnit.Pixel);
						}
						else
						{
							var oImageAttributes=new ImageAttributes();
							var oColorMatrix=new ColorMatrix();
							oColorMatrix.Matrix33 = ((float)FillOpacity) / 255.0f;
							oImageAttributes.SetColorMatrix(oColorMatrix);
							m_oBackgroundGraphics.DrawImage(oBmp, oDest, oSource, GraphicsUnit.Pixel, oImageAttributes);
							oImageAttributes.Dispose();
						}
					}
					finally
					{
						Transform = oInitialTransform;
					}
				}
			}
		}

		public override void DrawImage(IPDFBitmap pPDFBitmap, BBRectangleF pDrawToRect, bool pWidenRect = true)
		{
			if (m_bOCFlag)
			{
				var pPDFBitmapDI = pPDFBitmap as ADrawImage;
				if (pPDFBitmapDI != null)
				{
					// ADrawImage bitmaps draw themselves. Other bitmaps are drawn whole into the
					// axis-aligned bounds of pDrawToRect through the integer-rectangle overload,
					// which only handles PDFBitmapGDI.
					pPDFBitmapDI.Draw(m_oBackgroundGraphics, m_oBackgroundRect, pDrawToRect);
				}
				else
				{
					DrawImage ( pPDFBitmap, PDFRectangle.GetBoundingRectOrthogonal(pDrawToRect, pWidenRect),
					             new BBRectangleF(0, 0, pPDFBitmap.Width,  pPDFBitmap.Height) );
				}
			}
		}

		public override void DrawImageUnscaled(IPDFBitmap pPDFBitmap, BBPoint point)
		{
			// This ignores the OC flag. A null bitmap, or a type that is neither ADrawImage nor
			// PDFBitmapGDI, draws nothing. A GDI bitmap is placed at its own pixel size.
			if (pPDFBitmap != null)
			{
				var pPDFBitmapDI = pPDFBitmap as ADrawImage;
				if (pPDFBitmapDI != null)
				{
					pPDFBitmapDI.DrawUnscaled(this, point);
				}
				else if (pPDFBitmap is PDFBitmapGDI)
				{
					m_oBackgroundGraphics.DrawImageUnscaled (((PDFBitmapGDI)pPDFBitmap).Bitmap, 
					                                         new Rectangle(point.ToGDI(), pPDFBitmap.Size.ToGDI()));
				}
			}
		}

		public override void DrawMask(IPDFBitmap pPDFBmp)
		{
			// Only reports silently; nothing is drawn.
			PDFUtil.Report.MsgSilent("GDIPDFGraphicsUnbuffered", "ApplyMask failed");
		}

		public override void Clear(BBColor pClearColor)
		{
			m_oBackgroundGraphics.Clear(pClearColor.ToGDIColor());
		}

		public override void ClearRectangle(BBColor pClearColor, BBRectangleF pRect)
		{
			var oColor = Color.White;

			// Alpha 0 clears to white, and alpha 255 keeps the colour. Partial alpha keeps the RGB
			// and forces the top byte, which is alpha in an ARGB int, to 0xFF: 0x80FF0000 becomes
			// 0xFFFF0000. The OC flag is not checked.
			switch(pClearColor.A)
			{
				case 0:
					oColor = System.Drawing.Color.White;
					break;
				case 255:
					oColor = pClearColor.ToGDIColor();
					break;
				default:
					oColor = Color.FromArgb(pClearColor.ToArgb()|unchecked((int)0xff000000));
					break;
			}
			using (var oBrush = new SolidBrush(oColor))
			{
				m_oBackgroundGraphics.FillRectangle(oBrush, pRect.X, pRect.Y, pRect.Width, pRect.Height);
			}
		}

		public override void RemoveTransparency()
		{
			//No point doing it for printing since it seems to have a black/white background by default
		}

		public override void FillPath(IPDFGraphicsPath p)
		{
			if(m_bOCFlag)
			{
				// Overloads without a brush fill with m_oFillBrush, which must be a PDFBrushGDI.
				m_oBackgroundGraphics.FillPath(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
			}
		}
		public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillPath(((PDFBrushGDI)b).Brush, ((PDFGraphicsPathGDI)p).GraphicsPath);
			}
		}

		public override void FillRectangle(float x, float y, float width, float height)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)m_oFillBrush).Brush, x, y, width, height);
			}
		}
		public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)b).Brush, x, y, width, height);
			}
		}
		public override void FillRectangle(BBRectangleF rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)m_oFillBrush).Brush, rect.ToGDI());
			}
		}
		public override void FillRectangle(IPDFBrush brush, BBRectangleF rect)
		{
			if (m_bOCFlag)
			{
				m_oBackgroundGraphics.FillRectangle(((PDFBrushGDI)brush).Brush, rect.ToGDI());
			}
		}

		public override void FillEllipse(BBRectangle rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)m_oFillBrush).Brush, rect.ToGDI());
			}
		}
		public override void FillEllipse(IPDFBrush b, BBRectangle rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
			}
		}
		public override void FillEllipse(BBRectangleF rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)m_oFillBrush).Brush, rect.ToGDI());
			}
		}
		public override void FillEllipse(IPDFBrush b, BBRectangleF rect)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillEllipse(((PDFBrushGDI)b).Brush, rect.ToGDI());
			}
		}

		public override void FillRegion(IPDFClipPath pPath)
		{
			if(m_bOCFlag)
			{
				// The region comes from a clip-path object, so any clip built by CreateClipPath
				// can be filled.
				m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)m_oFillBrush).Brush, ((PDFClipPathGDI)pPath).Region);
			}
		}
		public override void FillRegion(IPDFBrush b, IPDFClipPath pPath)
		{
			if(m_bOCFlag)
			{
				m_oBackgroundGraphics.FillRegion(((PDFBrushGDI)b).Brush, ((PDFClipPathGDI)pPath).Region);
			}
		}

		public override void FlatenLayer(APDFGraphics topLayer, BBRectangleF pClipRect)
		{
			// The clip is converted to user space, and the layer count is decremented, before any
			// early return. This balances the increment in NewGraphicsLayer on every path.
			var oClipRect = this.ReClip(pClipRect);
			m_iLayerCount--;
			
			// The layer drew straight onto this surface, so there is nothing to copy.
			if ((Object)topLayer == (Object)this)
			{
				//do nothing...already drawn.
				return;
			}

			if (topLayer is PDFGraphicsGDIBuffered)
			{
				//PDFGraphicsGDIBuffered is the "top level buffer class"
				var bBuffer = ((PDFGraphicsGDIBuffered)topLayer).BackgroundBitmap;
				// The buffered layer's bitmap is stretched over the user-space clip rectangle
				// through the float DrawImage overload, so this surface's FillOpacity and OC flag
				// apply.
				DrawImage (new PDFBitmapGDI(bBuffer, 1.0f), oClipRect.X, oClipRect.Y, oClipRect.Width, oClipRect.Height);
			}
			else
			{
				// Any other layer type is reported and left undrawn.
				PDFUtil.Report.MsgSilent("PDFGraphicsGDI", "Error attempting to flatten unbuffered GDI Layer!");
			}
		}

		public override APDFGraphics NewGraphicsLayer(BBRectangleF pClipRect, Page pPage, bool pBuildSmask)
		{
			var oOriginalClip = pClipRect;
			// A zero-sized clip returns null before the layer count changes.
			var oClipRect = ReClip(oOriginalClip); // first clip it by the user

			if (oClipRect.Width == 0 || oClipRect.Height == 0)
				return null;

			// now we must get the width and height the clipRect will be rendered in device space
			var clipBounds = PDFRectangle.TransformRectangle(TransformElements, oClipRect);

			// The device-space size of the clip is rounded to whole pixels: a 100×50 clip under a
			// 2× scale gives a 200×100 bitmap.
			var w = (int)Math.Round(clipBounds.Width );
			var h = (int)Math.Round(clipBounds.Height);
			
			// When GraphicUtil.MatrixRotationBy90 reports 90 modulo 180, width and height are
			// swapped so the bitmap matches the unrotated clip: a clip shown 100 wide and 200 tall
			// becomes a 200×100 bitmap.
			if (GraphicUtil.MatrixRotationBy90(TransformElements) % 180 == 90)
			{
				var i = w; w = h; h = i;
			}

			if (w == 0 || h == 0)
				return null;

			APDFGraphics oFlatLayer;
			// A flattener that is not building a soft mask gets another flattener one level
			// deeper, which copies this state; no bitmap is allocated.
			if ( (this is PDFGraphicsGDIFlattener) && !pBuildSmask)
			{
				oFlatLayer = PDFGraphicsGDIFlattener.FromGraphicsFlattened((PDFGraphicsGDIFlattener)this, m_iLayerCount + 1);
				((PDFGraphicsGDI)oFlatLayer).SetupGraphicsState(this, false);
			}
			else
			{
				//Create a bitmap buffer for the image.
				var pPDFBitmapGDI = new PDFBitmapGDI(w, h, PDFPixelFormat.Format32bppPArgb, 1.0f);

				// Otherwise the new layer draws into a premultiplied 32-bit w×h bitmap. Its clip
				// covers the whole bitmap, and its transform maps the clip rectangle's corners
				// onto the bitmap corners, so drawing in this surface's user coordinates lands in
				// bitmap pixels.
				oFlatLayer = FromImage(
					this, false, pPDFBitmapGDI, m_ePDFGraphicsType
				);
				
				//set up the clip rectangle of the new tmp surface
				oFlatLayer.ClipPath = CreateClipPath(new BBRectangleF(0, 0, w, h));
				oFlatLayer.Transform = new BBMatrix(oClipRect, new BBPointF[]  {new BBPointF(0, 0), new BBPointF(w, 0), new BBPointF(0, h)}); //create a transformation matrix that flips the "y" when applied to the rect
			}
			// Counted only once a layer exists; FlatenLayer removes the count.
			m_iLayerCount++;

			if (pPage.EnableBlending)
				oFlatLayer.EnableBlendMode();

			// The layer inherits visibility but starts with normal blending, full opacities and no
			// soft mask. FlatenLayer later draws it back using this surface's FillOpacity.
			oFlatLayer.OCFlag = this.OCFlag;
			oFlatLayer.BlendMode = Core.Utilities.Graphics.BlendModeEnum.Normal;
			oFlatLayer.FillOpacity = 255;
			oFlatLayer.StrokeOpacity = 255;
			oFlatLayer.SMaskData = null;

			return oFlatLayer;
		}

		/// <summary>
		/// No backing bitmap is exposed, so callers always receive null.
		/// </summary>
		public override IPDFBitmap GetBackgroundBuffer()
		{
			//can't put the backing store here
			return null;
		}
	}
}
