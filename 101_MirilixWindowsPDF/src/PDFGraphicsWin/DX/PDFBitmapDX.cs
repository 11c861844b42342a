using System;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Utilities.Cryptography;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	public class PDFBitmapDX : APDFBitmap
	{
		private SharpDX.Direct2D1.Bitmap _pBitmap;

		public PDFBitmapDX(SharpDX.Direct2D1.Bitmap pBmp, float pRenderScale = 1.0f)
			: base((int)pBmp.Size.Width, (int)pBmp.Size.Height, GetPDFPixelFormat(pBmp.PixelFormat), pRenderScale)
		{
			_pBitmap = pBmp;
		}

		public override IPDFBitmap Clone()
		{
			return new PDFBitmapDX(new SharpDX.Direct2D1.Bitmap(null, _pBitmap), m_fRenderScale);
		}

		public override IPDFBitmap Clone(bool pFullClone)
		{
			if (pFullClone)
				return new PDFBitmapDX(new SharpDX.Direct2D1.Bitmap(null, _pBitmap), m_fRenderScale);

			// A shallow clone wraps the same Direct2D bitmap, so both objects refer to one GPU
			// resource.
			return new PDFBitmapDX(_pBitmap, m_fRenderScale);
		}

		/// <summary>
		/// Does not release the wrapped bitmap, since shallow clones share it.
		/// </summary>
		public override void Dispose()
		{
		}

		public override IPDFBitmap GetPDFBitmap()
		{
			return Clone();
		}

		/// <summary>
		/// Every format maps to Indexed_RGB.
		/// </summary>
		private static PDFPixelFormat GetPDFPixelFormat(SharpDX.Direct2D1.PixelFormat vR)
		{
			switch (vR.Format)
			{
				case SharpDX.DXGI.Format.B8G8R8A8_UNorm:
				case SharpDX.DXGI.Format.R8G8B8A8_UNorm:
					return PDFPixelFormat.Indexed_RGB;
			}
			return PDFPixelFormat.Indexed_RGB;
		}

		public SharpDX.Direct2D1.Bitmap Bitmap
		{
			get
			{
				return _pBitmap;
			}
		}

		public override void SetResolution(float pHorizonalDPI, float pVerticalDPI)
		{
		}

		public override float HorizontalResolution
		{
			get { return _pBitmap.DotsPerInch.Width; }
		}

		public override float VerticalResolution
		{
			get { return _pBitmap.DotsPerInch.Height; }
		}

		/// <summary>
		/// The hash is taken over the locked pixel bytes. Unlock runs in finally, so it is called
		/// even when the lock or the hash throws.
		/// </summary>
		public override string ComputeChecksum()
		{
			try
			{
				byte[] pByteArr = LockBitsByteArr();
				byte[] pHash = BBMD5.ComputeHash(pByteArr);
				return Convert.ToBase64String(pHash);
			}
			finally
			{
				UnlockBitsByteArr();
			}
		}
	}
}
