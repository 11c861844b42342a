using System.Drawing.Drawing2D;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.PDF.PDFGraphicsWin.DX;
using SharpDX.Direct2D1;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.GDI
{
	/// <summary>
	/// Path that supports GDI and DX.
	/// </summary>
	public class PDFGraphicsPathGDIDynamic : PDFGraphicsPathGDI
	{
		/// <summary>
		/// The DirectX copy is built on first request and reused afterwards. It is not rebuilt if
		/// GraphicsPath changes later.
		/// </summary>
		private PDFGraphicsPathDX mPDFGraphicsPathDX;
		
		/// <summary>
		/// Initializes a new PDFGraphicsPathGDIDynamic.
		/// </summary>
		public PDFGraphicsPathGDIDynamic()
		{
			mPDFGraphicsPathDX = null;
		}
		
		/// <summary>
		/// Initializes a new PDFGraphicsPathGDIDynamic.
		/// </summary>
		private PDFGraphicsPathGDIDynamic(GraphicsPath pGraphicsPath)
		{
			GraphicsPath = pGraphicsPath;
			mPDFGraphicsPathDX = null;
		}

        /// <summary>
        /// Returns a copy of the path.
        /// </summary>
        /// <returns>
        /// A copy of the path.
        /// </returns>
        public override IPDFGraphicsPath Clone()
		{
			// The clone starts without a DirectX copy and builds its own on first request.
			return new PDFGraphicsPathGDIDynamic(GraphicsPath.Clone() as GraphicsPath);
		}
		
		/// <summary>
		/// Dispose of the path.
		/// </summary>
		public override void Dispose()
		{
			// The base class disposes the GDI+ path first, then the cached DirectX copy is
			// released.
			base.Dispose();
			
			if (mPDFGraphicsPathDX != null)
			{
				mPDFGraphicsPathDX.Dispose();
			}
			
			mPDFGraphicsPathDX = null;
		}
		
		/// <summary>
		/// Gets the DirectX path.
		/// </summary>
		/// <param name="pFactory2D">
		/// DX' factory from where the path belongs to.
		/// </param>
		/// <returns>
		/// DirectX path.
		/// </returns>
		public PDFGraphicsPathDX GetPDFGraphicsPathDX(Factory pFactory2D)
		{
			// The copy is made with the first factory passed in. Later calls return that copy even
			// when they pass a different factory.
			if (mPDFGraphicsPathDX == null)
			{
				mPDFGraphicsPathDX = new PDFGraphicsPathDX(pFactory2D, GraphicsPath);
			}
			
			return mPDFGraphicsPathDX;
		}
	}
}
