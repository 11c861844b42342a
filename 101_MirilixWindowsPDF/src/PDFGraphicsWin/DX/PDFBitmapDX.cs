using System;
using System.IO;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Utilities.Cryptography;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
	/// <summary>
	/// A Direct2D bitmap as a render surface: PDFGraphicsDX draws it directly, and GetPDFBitmap
	/// copies its pixels back from the GPU.
	/// </summary>
	public class PDFBitmapDX : IRenderSurface
	{
		private SharpDX.Direct2D1.Bitmap _pBitmap;
		private float m_fRenderScale;

		public PDFBitmapDX(SharpDX.Direct2D1.Bitmap pBmp, float pRenderScale = 1.0f)
		{
			_pBitmap = pBmp;
			m_fRenderScale = pRenderScale;
		}

		/// <summary>
		/// Pixels read back from this bitmap become GDI bitmaps, so the GDI factory serves them.
		/// </summary>
		public IPDFGraphicsFactory PDFGraphicsFactory
		{
			get { return PDFGraphicsFactoryGDI.Instance; }
		}

		public int Width
		{
			get { return (int)_pBitmap.Size.Width; }
		}

		public int Height
		{
			get { return (int)_pBitmap.Size.Height; }
		}

		public BBSize Size
		{
			get { return new BBSize(Width, Height); }
		}

		public IRenderSurface Clone()
		{
			return new PDFBitmapDX(_pBitmap, m_fRenderScale);
		}

		public IRenderSurface Clone(bool pFullClone)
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
		public void Dispose()
		{
		}

		/// <summary>
		/// Sends the commands queued on the bitmap's own device to the GPU.
		/// </summary>
		public void Flush()
		{
			using (var bitmap1 = _pBitmap.QueryInterface<SharpDX.Direct2D1.Bitmap1>())
			using (var surface = bitmap1.Surface)
			using (var texture = surface.QueryInterface<SharpDX.Direct3D11.Texture2D>())
			{
				texture.Device.ImmediateContext.Flush();
			}
		}

		/// <summary>
		/// Copies the pixels from the GPU into a staging texture on the bitmap's own device and reads
		/// them row by row (the mapped row pitch can be wider than Width * 4).
		/// </summary>
		public PDFBitmap GetPDFBitmap()
		{
			int width = Width;
			int height = Height;
			int stride = PDFBitmap.StrideSize(width, GetPDFPixelFormat(_pBitmap.PixelFormat));
			byte[] data = new byte[stride * height];
			using (var bitmap1 = _pBitmap.QueryInterface<SharpDX.Direct2D1.Bitmap1>())
			using (var surface = bitmap1.Surface)
			using (var texture = surface.QueryInterface<SharpDX.Direct3D11.Texture2D>())
			{
				var description = texture.Description;
				description.Usage = SharpDX.Direct3D11.ResourceUsage.Staging;
				description.BindFlags = SharpDX.Direct3D11.BindFlags.None;
				description.CpuAccessFlags = SharpDX.Direct3D11.CpuAccessFlags.Read;
				description.OptionFlags = SharpDX.Direct3D11.ResourceOptionFlags.None;
				using (var staging = new SharpDX.Direct3D11.Texture2D(texture.Device, description))
				{
					var context = texture.Device.ImmediateContext;
					context.CopyResource(texture, staging);
					SharpDX.DataBox box = context.MapSubresource(staging, 0, SharpDX.Direct3D11.MapMode.Read, SharpDX.Direct3D11.MapFlags.None);
					try
					{
						for (int row = 0; row < height; row++)
						{
							Marshal.Copy(box.DataPointer + row * box.RowPitch, data, row * stride, width * 4);
						}
					}
					finally
					{
						context.UnmapSubresource(staging, 0);
					}
				}
			}
			return new PDFBitmap(width, height, GetPDFPixelFormat(_pBitmap.PixelFormat), null, data);
		}

		public void Save(Stream pStream, PDFImageFormat pImageFormat)
		{
			using (var bitmap = new PDFBitmapGDI(GetPDFBitmap()))
			{
				bitmap.Save(pStream, pImageFormat);
			}
		}

		public void Save(string pFilename, PDFImageFormat pImageFormat)
		{
			using (var bitmap = new PDFBitmapGDI(GetPDFBitmap()))
			{
				bitmap.Save(pFilename, pImageFormat);
			}
		}

		/// <summary>
		/// Every format maps to 32-bit premultiplied BGRA, the layout the buffers are made in.
		/// </summary>
		private static PDFPixelFormat GetPDFPixelFormat(SharpDX.Direct2D1.PixelFormat vR)
		{
			switch (vR.Format)
			{
				case SharpDX.DXGI.Format.B8G8R8A8_UNorm:
				case SharpDX.DXGI.Format.R8G8B8A8_UNorm:
					return PDFPixelFormat.Format32bppPArgb;
			}
			return PDFPixelFormat.Format32bppPArgb;
		}

		public SharpDX.Direct2D1.Bitmap Bitmap
		{
			get
			{
				return _pBitmap;
			}
		}

		public void SetResolution(float pHorizonalDPI, float pVerticalDPI)
		{
		}

		public float HorizontalResolution
		{
			get { return _pBitmap.DotsPerInch.Width; }
		}

		public float VerticalResolution
		{
			get { return _pBitmap.DotsPerInch.Height; }
		}

		/// <summary>
		/// The hash is taken over the pixel bytes read back from the GPU.
		/// </summary>
		public string ComputeChecksum()
		{
			byte[] pByteArr = GetPDFBitmap().GetBytes();
			byte[] pHash = BBMD5.ComputeHash(pByteArr);
			return Convert.ToBase64String(pHash);
		}
	}
}
