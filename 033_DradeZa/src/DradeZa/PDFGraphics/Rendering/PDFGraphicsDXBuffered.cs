using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DX = SharpDX;
using Direct2D = SharpDX.Direct2D1;
using Direct3D11 = SharpDX.Direct3D11;
using DirectWrite = SharpDX.DirectWrite;
using DXGI = SharpDX.DXGI;

namespace DradeZa.PDFGraphics.Rendering
{
	/// <summary>
	/// This derived from PDFGraphicsDX draws to a texture then uses a call to CopyResource()
	/// to move the texture into a staging bitmap that can be read from the user's system memory.
	/// </summary>
	public class PDFGraphicsDXBuffered : PDFGraphicsDX
	{
		#region Private
		/// <summary>
		/// Owns the Direct2D/Direct3D device pair that this renderer's device context and the copy
		/// calls in GetImage and CreateCopyBitmap run on.
		/// </summary>
		private DeviceContextFactoryDX m_oDeviceContextFactory = null;
		private Direct2D.Bitmap1 m_oTargetBitmap = null;
		private Direct2D.Bitmap1 m_oStagingBitmap = null;
		/// <summary>
		/// Guards replacing the target and staging bitmaps, so a copy never reads one that Resize
		/// is disposing.
		/// </summary>
		private object m_oLock = new object();
		#endregion

		public override DirectWrite.Factory FactoryDWrite => m_oDeviceContextFactory.FactoryDWrite;
		#region Contructor

		/// <summary>
		/// Returns null when no device factory or device context can be made, so callers must check
		/// before drawing.
		/// </summary>
		public static PDFGraphicsDXBuffered Create(APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, float pBaseScale)
		{
			Direct2D.DeviceContext lDeviceContext2D = null;

			// Setting 1 selects the mode passed to the factory; any other value passes false.
			var lDeviceContextFactoryDX = DeviceContextFactoryDX.Create(PreferenceKeg.RenderEngine == 1);

			if (lDeviceContextFactoryDX != null)
			{
				lDeviceContext2D = lDeviceContextFactoryDX.CreateDeviceContext();

				if (lDeviceContext2D != null)
					return new PDFGraphicsDXBuffered(lDeviceContextFactoryDX, lDeviceContext2D, pPDFGraphicsType, pWidth, pHeight, pBaseScale);
			}
			return null;
		}

		private PDFGraphicsDXBuffered(DeviceContextFactoryDX pDCFactoryDX, Direct2D.DeviceContext pDeviceContext2D, APDFGraphicsType pPDFGraphicsType, int pWidth, int pHeight, float pBaseScale)
			: base(pDeviceContext2D, pPDFGraphicsType, pWidth, pHeight, pBaseScale)
		{
			m_oDeviceContextFactory = pDCFactoryDX;
			Initialize();
		}
		#endregion

		public override void Dispose(bool pDisposeBackgroundImage)
		{
			// Drops this class's bitmaps before the base disposes the device context they were
			// created on.
			Dispose();
			base.Dispose(pDisposeBackgroundImage);
			m_oDeviceContextFactory = null;
		}

		private void Dispose()
		{
			lock (m_oLock)
			{
				if (m_oTargetBitmap != null)
					m_oTargetBitmap.Dispose();
				m_oTargetBitmap = null;
				if (m_oStagingBitmap != null)
					m_oStagingBitmap.Dispose();
				m_oStagingBitmap = null;
			}
		}

		private void Initialize()
		{
			lock (m_oLock)
			{
				// Initialize also runs on resize, so the old bitmaps are freed here before new
				// ones are made.
				Dispose();

				var lBitmapProperties = new Direct2D.BitmapProperties1
				{
					// specifies the following:
					// This bitmap can be used as a Target
					// This bitmap is GDI compatible
					BitmapOptions = Direct2D.BitmapOptions.Target | Direct2D.BitmapOptions.GdiCompatible,
					PixelFormat = new Direct2D.PixelFormat(DXGI.Format.B8G8R8A8_UNorm, Direct2D.AlphaMode.Premultiplied),
					DpiX = 96,
					DpiY = 96
				};
				// Sized from the background rectangle, so base.Resize must update it before
				// Initialize runs.
				m_oTargetBitmap = new Direct2D.Bitmap1(DeviceContext2D, new DX.Size2(m_oBackgroundRect.Width, m_oBackgroundRect.Height), lBitmapProperties);

				// Set our draw target - this causes our draws to go to the bitmap
				DeviceContext2D.Target = m_oTargetBitmap;

				// Create a staging bitmap for us to copy into and then pull our results out of
				var lBitmapPropertiesStage = new Direct2D.BitmapProperties1
				{
					//	We're going to create a new bitmap and then copy data into it and finally
					//	map it into memory so that we can get our results.
					BitmapOptions = Direct2D.BitmapOptions.CannotDraw | Direct2D.BitmapOptions.CpuRead,
					PixelFormat = new Direct2D.PixelFormat(DXGI.Format.B8G8R8A8_UNorm, Direct2D.AlphaMode.Premultiplied),
					DpiX = 96,
					DpiY = 96
				};
				// Must match the target's size and pixel format, as CopyResource needs identical
				// resources.
				m_oStagingBitmap = new Direct2D.Bitmap1(DeviceContext2D, new DX.Size2(m_oBackgroundRect.Width, m_oBackgroundRect.Height), lBitmapPropertiesStage);
			}
		}

		public override void Resize(int pWidth, int pHeight)
		{
			// Same-size calls skip the work, which avoids rebuilding both bitmaps for nothing.
			if (m_oBackgroundRect.Width != pWidth || m_oBackgroundRect.Height != pHeight)
			{
				lock (m_oLock)
				{
					base.Resize(pWidth, pHeight);
					Initialize();
				}
			}
		}

		/// <summary>
		/// Gets the image of the current page.
		/// </summary>
		/// <returns></returns>
		public Bitmap GetImage()
		{
			PDFUtil.Report.TimerStart("CopyImage.Total");
			Bitmap bitmap = null ;

			lock (m_oLock)
			{
				// Null only after disposal; the staging bitmap is made and freed together with the
				// target.
				if (m_oTargetBitmap == null)
					return null;

				// Get resource views onto the bitmaps so that we can use the copy command
				using (var pLhs = this.m_oTargetBitmap.Surface.QueryInterface<Direct3D11.Resource>())
				using (var pRhs = this.m_oStagingBitmap.Surface.QueryInterface<Direct3D11.Resource>())
				{
					m_oDeviceContextFactory.Device3D.ImmediateContext.CopyResource(pLhs, pRhs);
				}
				PDFUtil.Report.TimerStart("CopyImage.Map");

				// Use unmanaged memory instead of creating bitmap from byte array.  Avoids copying the bitmap potentially twice
				var datastream = this.m_oStagingBitmap.Map(Direct2D.MapOptions.Read);
				PDFUtil.Report.TimerEnd("CopyImage.Map");
				// Premultiplied BGRA maps directly onto Format32bppPArgb. The mapped rows are copied
				// into a Bitmap that owns its pixels before Unmap.
				int lWidth = m_oBackgroundRect.Width;
				int lHeight = m_oBackgroundRect.Height;
				bitmap = new Bitmap(lWidth, lHeight, PixelFormat.Format32bppPArgb);
				var lBitmapData = bitmap.LockBits(new Rectangle(0, 0, lWidth, lHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
				for (int y = 0; y < lHeight; y++)
					DX.Utilities.CopyMemory(IntPtr.Add(lBitmapData.Scan0, y * lBitmapData.Stride), IntPtr.Add(datastream.DataPointer, y * datastream.Pitch), lWidth * 4);
				bitmap.UnlockBits(lBitmapData);
				m_oStagingBitmap.Unmap();
			}

			PDFUtil.Report.TimerEnd("CopyImage.Total");
			return bitmap;
		}


		/// <summary>
		/// returns an Hdc for directly drawing to the device context
		/// </summary>
		/// <returns></returns>
		public override IntPtr GetHdc()
		{
			// This renderer draws only into its off-screen bitmap and offers no HDC.
			return IntPtr.Zero;
		}

		/// <summary>
		/// Copies the current page into a new bitmap owned by the given renderer's device context;
		/// both must share the Direct3D device for CopyResource to work.
		/// </summary>
		internal IPDFBitmap CreateCopyBitmap(PDFGraphicsDX pPDFGraphics)
		{
			var bitmapProperties = new Direct2D.BitmapProperties1
			{
				PixelFormat = new Direct2D.PixelFormat(DXGI.Format.B8G8R8A8_UNorm, Direct2D.AlphaMode.Premultiplied),
				DpiX = 96,
				DpiY = 96
			};
			Direct2D.Bitmap1 backupBitmap;

			lock (m_oLock)
			{
				// Allocated inside the lock so the size read here matches the target when the
				// copy runs.
				backupBitmap = new Direct2D.Bitmap1(pPDFGraphics.DeviceContext2D, new DX.Size2(m_oBackgroundRect.Width, m_oBackgroundRect.Height), bitmapProperties);

				// Get resource views onto the bitmaps so that we can use the copy command
				using (var pLhs = this.m_oTargetBitmap.Surface.QueryInterface<Direct3D11.Resource>())
				using (var pRhs = backupBitmap.Surface.QueryInterface<Direct3D11.Resource>())
				{
					m_oDeviceContextFactory.Device3D.ImmediateContext.CopyResource(pLhs, pRhs);
				}
			}

			// The returned wrapper owns the new bitmap at a scale of 1.
			return new PDFBitmapDX(backupBitmap, 1.0f);
		}
	}
}
