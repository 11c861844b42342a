/*
 * Wraps a System.Drawing Region as a clip path, forwarding each set operation, hit test and
 * transform to it after converting the BB geometry types with ToGDI and converting results back
 * with ToBB. Operands passed as IPDFGraphicsPath or IPDFClipPath are cast to PDFGraphicsPathGDI or
 * PDFClipPathGDI to reach their GraphicsPath or Region. Equals, GetBounds, IsEmpty and IsInfinite
 * need a device context, which they take from the stored APDFGraphics's RawGraphics as a
 * System.Drawing.Graphics. That graphics object must therefore stay usable until Dispose. Every
 * constructor increments a static counter and stores the new value on the instance.
 */
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Drawing;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	/// <summary>
	/// Windows GDI object that represents a clip path.
	/// </summary>
	public class PDFClipPathGDI : IPDFClipPathWinows
	{
		/// <summary>
		/// Number of allocated objects
		/// </summary>
		private static int sAllocatedCountGlobal = 0;

		/// <summary>
		/// Supplies, through RawGraphics, the Graphics used by the device-dependent Region queries;
		/// Dispose sets it to null.
		/// </summary>
		private DradeZa.PDFGraphics.Rendering.APDFGraphics mPDFGraphics;

		/// <summary>
		/// Number of allocated object
		/// </summary>
		private int mAllocatedCount;

		
		/// <summary>
		/// Windows GDI instance.
		/// </summary>
		public Region Region { get; private set; }
		
		/// <summary>
		/// Initializes a new instance of the class PDFClipPathGDI 
		/// </summary>
		/// <param name="pPDFGraphics">
		/// Clip path factory.
		/// </param>
		public PDFClipPathGDI(APDFGraphics pPDFGraphics)
		{
			mPDFGraphics = pPDFGraphics;
			
			// A parameterless GDI+ Region is infinite, so a clip path built this way starts out
			// clipping nothing.
			Region = new Region();
			// The counter is pre-incremented, so the first instance gets 1 and the second gets 2.
			// Nothing in this class decrements it.
			mAllocatedCount = ++sAllocatedCountGlobal;
		}
		
		/// <summary>
		/// Initializes a new instance of the class PDFClipPathGDI 
		/// </summary>
		/// <param name="pRect">
		/// Rect that countours the clip path.
		/// </param>
		public PDFClipPathGDI(APDFGraphics pPDFGraphics, BBRectangleF pRect)
		{
			mPDFGraphics = pPDFGraphics;
			
			Region = new Region(pRect.ToGDI());
			mAllocatedCount = ++sAllocatedCountGlobal;
		}
		
		/// <summary>
		/// Initializes a new instance of the class PDFClipPathGDI 
		/// </summary>
		public PDFClipPathGDI(APDFGraphics pPDFGraphics, IPDFGraphicsPath pPath)
		{
			mPDFGraphics = pPDFGraphics;
			
			Region = new Region((pPath as PDFGraphicsPathGDI).GraphicsPath);
			mAllocatedCount = ++sAllocatedCountGlobal;
		}
		
		/// <summary>
		/// Initializes a new instance of the class PDFClipPathGDI 
		/// </summary>
		/// <param name="pPDFGraphics">
		/// Clip path factory.
		/// </param>
		/// <param name="pRegion">
		/// Windows GDI region.
		/// </param>
		public PDFClipPathGDI(APDFGraphics pPDFGraphics, Region pRegion)
		{
			mPDFGraphics = pPDFGraphics;
			
			// The given Region is stored by reference and is disposed by this object's Dispose, so
			// the caller should not dispose it or keep changing it.
			Region = pRegion;
			mAllocatedCount = ++sAllocatedCountGlobal;
		}

		public IPDFClipPath Clone()
		{
			// Region.Clone makes an independent region, so the clone and the original can be
			// changed and disposed separately. Both keep the same graphics object.
			return new PDFClipPathGDI(mPDFGraphics, Region.Clone());
		}

	    /// <summary>
	    /// After this runs, Region is null, so any further call on the instance throws
	    /// NullReferenceException.
	    /// </summary>
	    public void Dispose()
	    {
	        if (Region != null)
	        {
	            Region.Dispose();
	        }

	        Region = null;
	        mPDFGraphics = null;
	    }

	    public bool Equals(IPDFClipPath pClipPath)	
		{
			// Equality is judged on the device of the current Graphics. The argument must be a
			// PDFClipPathGDI.
			return Region.Equals((pClipPath as PDFClipPathGDI).Region, mPDFGraphics.RawGraphics as System.Drawing.Graphics);
		}
		
		public BBRectangleF GetBounds()
		{
			return Region.GetBounds(mPDFGraphics.RawGraphics as System.Drawing.Graphics).ToBB();
		}
		
		public BBRectangleF[] GetRegionScans(BBMatrix matrix)
		{
			// The matrix transforms the region only for the scan; the stored Region is left as it
			// was.
			return Region.GetRegionScans(matrix.ToGDI()).ToBB();
		}
		
		public void Complement(IPDFGraphicsPath path)
		{
			// Region.Complement replaces the region with the part of the operand that lies outside
			// the current region.
			Region.Complement((path as PDFGraphicsPathGDI).GraphicsPath);
		}
		
		public void Complement(BBRectangleF rect)
		{
			Region.Complement(rect.ToGDI());
		}
		
		public void Complement(IPDFClipPath pPath)
		{
			Region.Complement((pPath as PDFClipPathGDI).Region);
		}
		
		/// <summary>
		/// Exclude keeps only the part of the current region that lies outside the operand.
		/// </summary>
		public void Exclude(IPDFGraphicsPath path)
		{
			Region.Exclude((path as PDFGraphicsPathGDI).GraphicsPath);
		}
		
		public void Exclude(BBRectangleF rect)
		{
			Region.Exclude(rect.ToGDI());
		}
		
		public void Exclude(IPDFClipPath pPath)
		{
			Region.Exclude((pPath as PDFClipPathGDI).Region);
		}
		
		/// <summary>
		/// Intersect keeps only the area common to the region and the operand; the other overloads
		/// differ only in the operand type.
		/// </summary>
		public void Intersect(IPDFGraphicsPath path)
		{
			Region.Intersect((path as PDFGraphicsPathGDI).GraphicsPath);
		}
		
		public void Intersect(BBRectangleF rect)
		{
			Region.Intersect(rect.ToGDI());
		}
		
		public void Intersect(IPDFClipPath pPath)
		{
			Region.Intersect((pPath as PDFClipPathGDI).Region);
		}
		
		public bool IsEmpty()
		{
			return Region.IsEmpty(mPDFGraphics.RawGraphics as System.Drawing.Graphics);
		}
		
		public bool IsInfinite()
		{
			return Region.IsInfinite(mPDFGraphics.RawGraphics as System.Drawing.Graphics);
		}
		
		public bool IsVisible(BBPoint point)
		{
			// Point and rectangle hit tests need no Graphics, unlike IsEmpty and IsInfinite.
			return Region.IsVisible(point.ToGDI());
		}
		
		public bool IsVisible(BBPointF point)
		{
			return Region.IsVisible(point.ToGDI());
		}
		
		public bool IsVisible(BBRectangleF rect)
		{
			return Region.IsVisible(rect.ToGDI());
		}
		
		public bool IsVisible(float x, float y)
		{
			return Region.IsVisible(x, y);
		}
		
		public void MakeEmpty()
		{
			Region.MakeEmpty();
		}
		
		/// <summary>
		/// Restores the same unbounded state that the parameterless constructor creates.
		/// </summary>
		public void MakeInfinite()
		{
			Region.MakeInfinite();
		}
		
		public void Transform(BBMatrix matrix)
		{
			Region.Transform(matrix.ToGDI());
		}
		
		public void Translate(float dx, float dy)
		{
			Region.Translate(dx, dy);
		}
		
		public void Translate(int dx, int dy)
		{
			Region.Translate(dx, dy);
		}
		
		/// <summary>
		/// Union and Xor change this region in place, as the other set operations do; the operand
		/// is not modified.
		/// </summary>
		public void Union(IPDFGraphicsPath path)
		{
			Region.Union((path as PDFGraphicsPathGDI).GraphicsPath);
		}
		
		public void Union(BBRectangleF rect)
		{
			Region.Union(rect.ToGDI());
		}
		
		public void Union(IPDFClipPath pPath)
		{
			Region.Union((pPath as PDFClipPathGDI).Region);
		}
		
		public void Xor(IPDFGraphicsPath path)
		{
			Region.Xor((path as PDFGraphicsPathGDI).GraphicsPath);
		}
		
		public void Xor(BBRectangleF rect)
		{
			Region.Xor(rect.ToGDI());
		}
		
		public void Xor(IPDFClipPath pPath)
		{
			Region.Xor((pPath as PDFClipPathGDI).Region);
		}
	}
}
