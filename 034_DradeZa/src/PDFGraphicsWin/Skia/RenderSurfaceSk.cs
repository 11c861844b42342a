/*
 * Wraps a SkiaSharp SKSurface as a render target that can be drawn on, copied, read back as a
 * PDFBitmap, encoded to a file or stream, or composited onto another canvas. The constructors
 * allocate a new surface, wrap memory the caller supplies, or adopt an existing surface. Every
 * read or export first takes a Snapshot, so it works on a fixed image of the current pixels.
 * Dispose releases and clears Surface, so it must be the last call.
 */
using System;
using System.IO;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using SkiaSharp;
using static Mirilix.Core.Utilities.Dependencies.UtilitiesFactory;

namespace DradeZa.PDFGraphicsWin.Skia
{
	/// <summary>
	/// Provides bitmap drawing to a surface via SkiaSharp.
	/// </summary>
	public class RenderSurfaceSk : IRenderSurface, ISkBitmapWriter
	{
		/// <inheritdoc />
		public SKSurface Surface { get; private set; }

        /// <inheritdoc />
        public IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactorySkia.Instance;

        /// <inheritdoc />
        public int Width { get; }

		/// <inheritdoc />
		public int Height { get; }

        /// <summary>
        /// Size of the surface.
        /// </summary>
        public BBSize Size => new BBSize(Width, Height);

        /// <summary>
        /// Create a new RenderSurfaceSk
        /// </summary>
        public RenderSurfaceSk(int pWidth, int pHeight)
		{
			Width = pWidth;
			Height = pHeight;

			// The same platform color type with premultiplied alpha is used in each allocation
			// path, including Clone.
			var info = new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
			Surface = SKSurface.Create(info);
		}

        /// <summary>
        /// Creates a new RenderSurfaceSk
        /// </summary>
        public RenderSurfaceSk(int pWidth, int pHeight, Int32 pStride, IntPtr pBytes)
		{
			Width = pWidth;
			Height = pHeight;

			var info = new SKImageInfo(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
			// The surface renders directly into the memory at pBytes using the caller's row
			// stride, so that memory must outlive this object.
			Surface = SKSurface.Create(info, pBytes, pStride);
		}

        /// <summary>
        /// Creates a new RenderSurfaceSk
        /// </summary>
        public RenderSurfaceSk(SKSurface surface)
		{
			// Size comes from the canvas's current device clip bounds, so it matches the full
			// surface only when no narrower clip is set.
			Width = surface.Canvas.DeviceClipBounds.Width;
			Height = surface.Canvas.DeviceClipBounds.Height;

			Surface = surface;
		}

        /// <inheritdoc />
        IRenderSurface IRenderSurface.Clone()
		{
			// Copying through a snapshot gives the clone its own pixels, so drawing on either
			// surface later does not affect the other.
			var deepCopy = SKSurface.Create(new SKImageInfo(Width, Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));

			using (var snap = Surface.Snapshot())
			{
				deepCopy.Canvas.DrawImage(snap, 0f, 0f);
			}

			return new RenderSurfaceSk(deepCopy);
		}

        /// <inheritdoc />
        public void Dispose()
		{
			Surface?.Dispose();
			Surface = null;
		}

        /// <summary>
        /// Returns a PDFBitmap
        /// </summary>
        public PDFBitmap GetPDFBitmap()
		{
			using var snap = Surface.Snapshot();
			// Reading as Unpremul converts the premultiplied surface to straight alpha. With 4
			// bytes per pixel and a stride of Width*4, a 100x50 image needs 20000 bytes.
			var imageInfo = new SKImageInfo(snap.Width, snap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Unpremul);
			var buffer = new byte[snap.Width * 4 * snap.Height];

			unsafe
			{
				// Pinning the array keeps its address fixed while Skia writes pixels into it.
				fixed (byte* p = buffer)
				{
					if (!snap.ReadPixels(imageInfo, (IntPtr) p, snap.Width * 4, 0, 0))
					{
						// A failed read returns null instead of a bitmap with an unfilled buffer.
						return null;
					}
				}
			}

			return new PDFBitmap(snap.Width, snap.Height, PDFPixelFormat.Format32bppArgb, null, buffer);
		}

        /// <inheritdoc />
        public void Save(string pStream, PDFImageFormat pImageFormat)
		{
			// Quality 100 is passed to Skia's encoder for every format.
			using (var stream = Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
			using (var snap = Surface.Snapshot())
			using (var encodedData = snap.Encode(pImageFormat.ToSkImageEncodeFormat(), 100))
			{
				encodedData.SaveTo(stream);
			}
		}

        /// <inheritdoc />
        public void Save(Stream pStream, PDFImageFormat pImageFormat)
		{
			using (var snap = Surface.Snapshot())
			using (var encodedData = snap.Encode(pImageFormat.ToSkImageEncodeFormat(), 100))
			{
				encodedData.SaveTo(pStream);
			}
		}

        /// <inheritdoc />
        public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null,
			PixelSnapMode pSnapMode = PixelSnapMode.Grow, SKPaint pPaint = null)
		{
			using (var canvasReset = new SKAutoCanvasRestore(pCanvas))
			using (var snap = Surface.Snapshot())
			{
				// The image is drawn into the unit square, so the caller's canvas transform must
				// scale it to the target area. The auto-restore undoes any canvas state changes on
				// exit.
				pCanvas.DrawImage(snap, new SKRect(0f, 0f, 1f, 1f), pPaint);
			}
		}

        /// <inheritdoc />
        public void DrawMask(SKCanvas pCanvas, SKPaint pPaint, Action pProgressUpdate = null, CancellationToken? pCancel = null)
		{
			using (var canvasReset = new SKAutoCanvasRestore(pCanvas))
			using (var snap = Surface.Snapshot())
			using (var shader = snap.ToShader(SKShaderTileMode.Clamp, SKShaderTileMode.Clamp))
			{
				// This overwrites pPaint's Shader with a clamped shader of the snapshot, so the
				// rectangle is filled with image pixels through pPaint's other settings.
				pPaint.Shader = shader;
				pCanvas.DrawRect(new SKRect(0f, 0f, 1f, 1f), pPaint);
			}
		}

		/// <summary>
		/// Removes the alpha channel from a canvas by drawing all transparent pixels white.
		/// </summary>
		public void RemoveTransparency()
		{
			var surfaceCanvas = Surface.Canvas;

			// The snapshot must be taken before Clear, which would otherwise erase the content
			// being composited.
			using (var snap = Surface.Snapshot())
			{
				surfaceCanvas.Save();
				surfaceCanvas.Clear(SKColors.White);
				// With the matrix reset, the snapshot lands at the device origin. Restore then
				// brings back the caller's transform.
				surfaceCanvas.ResetMatrix();
				surfaceCanvas.DrawImage(snap, 0f, 0f);
				surfaceCanvas.Restore();
			}
		}

        /// <inheritdoc />
        public void Flush()
        {
            // Pending draw commands are submitted so that later reads see the finished pixels.
            Surface.Canvas.Flush();
        }
	}
}
