/*
 * Wraps a SkiaSharp bitmap for PDF rendering. It converts PDF pixel formats into Skia pixels,
 * composites masks into the image, and draws it on a canvas placed by three draw points. A
 * reference-counted holder lets clones share the level-0 pixels and any built mip levels. Mip
 * levels are built from level 0 by unstarted tasks, started by StartMips or on demand while
 * drawing. Builders take a read lock on the level-0 pixels; mask application, raw pixel writes and
 * Dispose take the write lock. Built levels are recorded as unsaved, so SaveMips can write them to
 * cache files next to the level-0 file written by SaveCache. SKBitmapFromCache reads that same raw
 * format back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
	public class PDFBitmapSk : IRenderableBitmapSk, IRenderableBitmap, IDisposable, ISkBitmapWriter
	{
		/// <summary>
		/// Null once Dispose has released the holder, or when the internal constructor got no mips.
		/// </summary>
		public SKBitmap Bitmap => _refCountedSKBitmap?.Bitmap;

		/// <summary>
		/// Level-0 holder. Clones may share it, and whenever mips exist _mips[0] is this same
		/// instance.
		/// </summary>
		private RefCountedSKBitmap _refCountedSKBitmap;

		/// <summary>
		/// Canceled first in Dispose, so queued and running mip builds stop early and return null.
		/// </summary>
		private readonly CancellationTokenSource _cts = new CancellationTokenSource();
		/// <summary>
		/// Guards the level-0 pixels. Writers (mask application, stripe writes, LockBitsByteArr,
		/// Dispose) are exclusive; readers (Save, BuildMip) may run together.
		/// </summary>
		private readonly ReaderWriterLockSlim _skbitmapSync = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		private readonly BitmapPosition _position;

		/// <summary>
		/// Index 0 is the level-0 holder and index k holds level k once built. Null when the image
		/// has only one level.
		/// </summary>
		private RefCountedSKBitmap[] _mips;
		/// <summary>
		/// Entry i produces level i + 1, so the array has one fewer entry than _mipLevels.
		/// </summary>
		private Task<SKBitmap>[] _mipTasks;
		private readonly object _mipTaskSyncRoot = new object();
		/// <summary>
		/// Size of each level, as computed by GetMipLevels. Index 0 is the full size.
		/// </summary>
		private List<BBSize> _mipLevels;
		/// <summary>
		/// Levels built since the last SaveMips call. Only BuildMip adds to it, and always with an
		/// index of 1 or more.
		/// </summary>
		private List<int> _unsavedMips = new List<int>();
		private object _unsavedMipsSyncRoot = new object();

		public const PixelSnapMode MASK_PIXEL_SNAP_MODE = PixelSnapMode.NoSnap;

		/// <summary>
		/// Set only by CreateImageMask. When true, Draw and DrawMask paint with _imageMaskColor.
		/// </summary>
		private bool _isDrawableImageMask;
		private SKColor _imageMaskColor;

		public int Width { get; private set; }
		public int Height { get; private set; }

		public int Stride { get; private set; }

		public BBSize Size => new BBSize(Width, Height);

		public int GetByteSize()
		{
			// Stride is the Skia row-byte count, so any row padding is included. For example, a
			// 100x50 32-bit bitmap with 400 row bytes gives 20000.
			return Stride * Height;
		}

		public bool Interpolate { get; set; }
		public bool IsDisposable { get; set; }

		public IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactorySkia.Instance;

		public BBPointF[] DrawPoints
		{
			get { return _position.DrawPoints; }
			set { _position.ResetPoints(value); }
		}

		/// <summary>
		/// Reads the count without taking _unsavedMipsSyncRoot.
		/// </summary>
		public bool HasUnsavedMips => _unsavedMips.Count > 0;

		private MaskType _transparencyFlags;
		public MaskType TransparencyFlags => _transparencyFlags;

		#region construction

		/// <summary>
		/// Takes over the caller's reference on pBmp. Mip tasks are created only when GetMipLevels
		/// yields more than one level.
		/// </summary>
		private PDFBitmapSk(RefCountedSKBitmap pBmp)
		{
			_refCountedSKBitmap = pBmp;
			var info = Bitmap.Info;

			Width = info.Width;
			Height = info.Height;
			Stride = info.RowBytes;

			_position = new BitmapPosition();
			_mipLevels = GetMipLevels(Width, Height);
			if (_mipLevels.Count > 1)
			{
				_mips = new RefCountedSKBitmap[_mipLevels.Count];
				_mips[0] = _refCountedSKBitmap;
				// The tasks are created unstarted. Each lambda captures its own index from Range,
				// so task i - 1 builds level i.
				_mipTasks = Enumerable.Range(1, _mipLevels.Count - 1)
					.Select(index => new Task<SKBitmap>(() => BuildMip(index, _cts.Token))).ToArray();
			}
		}

		/// <summary>
		/// Used by Clone. pMips holds references the clone already owns, so each task returns an
		/// already built shared level and only builds the level when the slot is still empty.
		/// </summary>
		private PDFBitmapSk(RefCountedSKBitmap pBmp, RefCountedSKBitmap[] pMips)
		{
			_refCountedSKBitmap = pBmp;
			var info = Bitmap.Info;

			Width = info.Width;
			Height = info.Height;
			Stride = info.RowBytes;

			_position = new BitmapPosition();
			_mipLevels = GetMipLevels(Width, Height);
			if (_mipLevels.Count > 1 && pMips != null)
			{
				_mips = pMips;
				_mipTasks = Enumerable.Range(1, _mipLevels.Count - 1)
					.Select(index => new Task<SKBitmap>(() => (_mips[index]?.Bitmap) ?? BuildMip(index, _cts.Token))).ToArray();
			}

		}

		/// <summary>
		/// Expects pMips to hold every level, with the first entry as level 0. The tasks only hand
		/// back those bitmaps and never build anything. With pMips null there is no bitmap, and
		/// Bitmap stays null.
		/// </summary>
		internal PDFBitmapSk(SKImageInfo info, SKBitmap[] pMips)
		{
			Width = info.Width;
			Height = info.Height;
			Stride = info.RowBytes;

			_position = new BitmapPosition();
			_mipLevels = GetMipLevels(Width, Height);
			if (pMips != null)
			{
				_mips = pMips.Select(mip => new RefCountedSKBitmap(mip)).ToArray();
				_mipTasks = Enumerable.Range(1, _mipLevels.Count - 1).Select(index => new Task<SKBitmap>(() => _mips[index].Bitmap)).ToArray();
				_refCountedSKBitmap = _mips[0];
			}
		}

		/// <summary>
		/// Starts every task still in the Created state. Starting a task a second time would throw,
		/// hence the state filter.
		/// </summary>
		public void StartMips()
		{
			lock (_mipTaskSyncRoot)
			{
				if (_mipTasks != null)
				{
					// ApplyImageMask changes Width and Height without touching the mip setup, so
					// the level count is recomputed here. When it differs, the mips are rebuilt
					// for the new size.
					var newLevels = GetMipLevels(Width, Height);
					if (newLevels.Count != _mipLevels.Count)//might be asynchronization here because TaskStatus is not updated automatically
					{
						ResetMips(newLevels);
					}
					foreach (var task in _mipTasks.Where(task => task.Status == TaskStatus.Created))
						task.Start();
				}
			}
		}

		/// <summary>
		/// Disposes the built mips above level 0 and sets up unbuilt mips for pMipLevels over the
		/// current bitmap. The caller holds _mipTaskSyncRoot.
		/// </summary>
		private void ResetMips(List<BBSize> pMipLevels)
		{
			// Level 0 is skipped because it is the current holder, which the caller keeps.
			for (var i = 1; i < _mips.Length; i++)
				_mips[i]?.Dispose();
			_mipLevels = pMipLevels;
			_mips = new RefCountedSKBitmap[_mipLevels.Count];
			_mips[0] = _refCountedSKBitmap;
			_mipTasks = Enumerable.Range(1, _mipLevels.Count - 1)
				.Select(index => new Task<SKBitmap>(() => BuildMip(index, _cts.Token))).ToArray();
		}

		/// <summary>
		/// Blocks until every mip task finishes. Tasks that were never started are waited on too,
		/// so StartMips normally comes first.
		/// </summary>
		public void WaitForMips()
		{
			Task[] taskToWait;
			lock (_mipTaskSyncRoot)
			{
				if (_mipTasks == null)
					return;

				// The array is copied under the lock and waited on outside it, so GetBitmapToDraw
				// and StartMips can still take the lock meanwhile.
				taskToWait = _mipTasks.ToArray();
			}
			Task.WaitAll(taskToWait);
		}


		/// <summary>
		/// Creates an Alpha8 bitmap marked as a drawable image mask. It still gets normal mip
		/// levels, because the isMask flag of GetMipLevels is not passed here.
		/// </summary>
		public static PDFBitmapSk CreateImageMask(int width, int height, bool pInterpolate)
		{
			var refCounted = new RefCountedSKBitmap(new SKBitmap(new SKImageInfo(width, height, SKColorType.Alpha8)));
			return new PDFBitmapSk(refCounted) { Interpolate = pInterpolate, _isDrawableImageMask = true };
		}

		/// <summary>
		/// pIsMask restricts GetMipLevels to one level, which leaves _mips and _mipTasks null.
		/// </summary>
		public PDFBitmapSk(int pWidth, int pHeight, SkiaPixelFormat pPixelFormat, Boolean pInterpolate, bool pIsMask = false)
		{
			switch (pPixelFormat)
			{
				case SkiaPixelFormat.RGBA:
					// PlatformColorType is the platform's 32-bit layout, either RGBA or BGRA byte
					// order.
					_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
					break;
				case SkiaPixelFormat.RGB:
					_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pWidth, pHeight, SKImageInfo.PlatformColorType, SKAlphaType.Opaque));
					break;
				case SkiaPixelFormat.AlphaMask:
					var alphaInfo = new SKImageInfo(pWidth, pHeight, SKColorType.Alpha8, SKAlphaType.Opaque);
					_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(alphaInfo));
					break;
				case SkiaPixelFormat.Grayscale:
					var grayscaleInfo = new SKImageInfo(pWidth, pHeight, SKColorType.Gray8, SKAlphaType.Opaque);
					_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(grayscaleInfo));
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(pPixelFormat), pPixelFormat, null);
			}
			Width = pWidth;
			Height = pHeight;
			Stride = Bitmap.RowBytes;

			_position = new BitmapPosition();
			Interpolate = pInterpolate;

			_mipLevels = GetMipLevels(Width, Height, pIsMask);
			if (_mipLevels.Count > 1)
			{
				_mips = new RefCountedSKBitmap[_mipLevels.Count];
				_mips[0] = _refCountedSKBitmap;
				_mipTasks = Enumerable.Range(1, _mipLevels.Count - 1)
					.Select(index => new Task<SKBitmap>(() => BuildMip(index, _cts.Token))).ToArray();
			}
		}

		/// <summary>
		/// Copies a PDFBitmap into a new Skia bitmap. Rows are addressed separately by the source
		/// Stride and the target RowBytes, since either may carry padding.
		/// </summary>
		public unsafe PDFBitmapSk(PDFBitmap pdfBitmap)
		{
			var pixelFormat = pdfBitmap.PDFPixelFormat;
			switch (pixelFormat)
			{
				// Premultiplies each color channel by alpha. For example, R = 200 with A = 128
				// becomes 200 * 0.502 = 100 after truncation. Bytes are copied in the input's
				// channel order.
				case PDFPixelFormat.PdfRgba:
					_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul));
					var platformPixelAddress = Bitmap.GetPixels();
					var inputRGBA = pdfBitmap.GetBytes();
					var info = Bitmap.Info;
					var pixelsRGBA = (byte*)platformPixelAddress;
					for (var y = 0; y < info.Height; y++)
					{
						pixelsRGBA = (byte*)platformPixelAddress + y * info.RowBytes;
						var inputOffset = y * pdfBitmap.Stride;
						for (var x = 0; x < pdfBitmap.Width; x++)
						{
							var alphaCoeff = (inputRGBA[inputOffset + 3] / 255f);
							pixelsRGBA[0] = (byte)(inputRGBA[inputOffset + 0] * alphaCoeff);
							pixelsRGBA[1] = (byte)(inputRGBA[inputOffset + 1] * alphaCoeff);
							pixelsRGBA[2] = (byte)(inputRGBA[inputOffset + 2] * alphaCoeff);
							pixelsRGBA[3] = inputRGBA[inputOffset + 3];

							pixelsRGBA += 4;
							inputOffset += 4;
						}
					}
					break;
				// Expands 3 input bytes per pixel to 4 and sets the fourth byte to 255, matching
				// the opaque alpha type.
				case PDFPixelFormat.PdfRgb:
					{
						_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Opaque));
						var platformPixelAddress2 = Bitmap.GetPixels();
						var inputRGB = pdfBitmap.GetBytes();
						var info2 = Bitmap.Info;
						var pixelsRGB = (byte*)platformPixelAddress2;
						for (var y = 0; y < info2.Height; y++)
						{
							pixelsRGB = (byte*)platformPixelAddress2 + y * info2.RowBytes;
							var inputOffset = y * pdfBitmap.Stride;
							for (var x = 0; x < pdfBitmap.Width; x++)
							{
								*pixelsRGB++ = inputRGB[inputOffset++];
								*pixelsRGB++ = inputRGB[inputOffset++];
								*pixelsRGB++ = inputRGB[inputOffset++];
								*pixelsRGB++ = 255;
							}
						}
						break;
					}

				// Reads one byte per pixel as an index into PaletteEntries, which are ARGB ints.
				// The premultiplied alpha type is chosen only if some palette entry has alpha
				// below 255.
				case PDFPixelFormat.PdfIndexed:
					{
						var hasAlpha = pdfBitmap.PaletteEntries.Any(c => BBColor.FromArgb(c).A < 255);
						var bitmapInfo = new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, hasAlpha ? SKAlphaType.Premul : SKAlphaType.Opaque);
						_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(bitmapInfo));
						var platformPixelAddress3 = Bitmap.GetPixels();
						var input = pdfBitmap.GetBytes();
						var pixels = (byte*)platformPixelAddress3;
						var outRowBytes = Bitmap.RowBytes;

						for (var y = 0; y < pdfBitmap.Height; y++)
						{
							for (var x = 0; x < pdfBitmap.Width; x++)
							{
								var inputPos = y * pdfBitmap.Stride + x;
								var outputPos = y * outRowBytes + x * 4;
								var index = input[inputPos];
								var color = BBColor.FromArgb(pdfBitmap.PaletteEntries[index]);
								var alphaCoeff = color.A / 255f;
								// Writes channels in the byte order of the platform color type,
								// premultiplied like the RGBA case.
								switch (SKImageInfo.PlatformColorType)
								{
									case SKColorType.Rgba8888:
										pixels[outputPos + 0] = (byte)(color.R * alphaCoeff); // Red
										pixels[outputPos + 1] = (byte)(color.G * alphaCoeff); // Green
										pixels[outputPos + 2] = (byte)(color.B * alphaCoeff); // Blue
										pixels[outputPos + 3] = color.A;
										break;
									case SKColorType.Bgra8888:
										pixels[outputPos + 0] = (byte)(color.B * alphaCoeff); // Blue
										pixels[outputPos + 1] = (byte)(color.G * alphaCoeff); // Green
										pixels[outputPos + 2] = (byte)(color.R * alphaCoeff); // Red
										pixels[outputPos + 3] = color.A;
										break;
								}
							}
						}
					}
					break;
				// Reads 1 bit per pixel, most significant bit first, and each row starts on a byte
				// boundary at Stride * y. A pure black-and-white palette becomes Gray8 holding 0
				// or 255. Any other palette is expanded to 32-bit entries with alpha copied as is.
				case PDFPixelFormat.PdfBlackAndWhite:
					{
						var blackWhite = pdfBitmap.IsBlackAndWhite();
						if (blackWhite)
							_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height, SKColorType.Gray8, SKAlphaType.Opaque)));
						else
							_refCountedSKBitmap = new RefCountedSKBitmap(new SKBitmap(new SKImageInfo(pdfBitmap.Width, pdfBitmap.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul)));
						var platformPixelAddress4 = Bitmap.GetPixels();
						var input = pdfBitmap.GetBytes();
						for (var y = 0; y < pdfBitmap.Height; y++)
						{
							var pixels = (byte*)platformPixelAddress4 + y * Bitmap.RowBytes;
							var rowOffset = pdfBitmap.Stride * y;
							// The mask walks 128, 64, ..., 1. After the eighth pixel it reaches 0,
							// resets to 128, and the next input byte is read.
							var bitmask = 128;
							for (var x = 0; x < pdfBitmap.Width; x++)
							{
								// A set bit gives index 1, which becomes 255 in the Gray8 path or
								// the second palette entry otherwise.
								var index = ((input[rowOffset] & bitmask) > 0 ? (byte)1 : (byte)0);
								if (blackWhite)
									*pixels++ = (byte)(index * 0xFF);
								else if (SKImageInfo.PlatformColorType == SKColorType.Bgra8888)
								{
									var rgb = BBColor.FromArgb(pdfBitmap.PaletteEntries[index]);
									*pixels++ = rgb.B; // Blue
									*pixels++ = rgb.G; // Green
									*pixels++ = rgb.R; // Red
									*pixels++ = rgb.A;
								}
								else
								{
									var rgb = BBColor.FromArgb(pdfBitmap.PaletteEntries[index]);
									*pixels++ = rgb.R; // Red
									*pixels++ = rgb.G; // Green
									*pixels++ = rgb.B; // Blue
									*pixels++ = rgb.A;
								}

								bitmask >>= 1; // next bit
								if (bitmask == 0)
								{
									bitmask = 128;
									rowOffset++; // next byte
								}
							}
						}
					}
					break;

				default:
					throw new ArgumentOutOfRangeException(nameof(pixelFormat), pixelFormat, null);
			}

			Width = pdfBitmap.Width;
			Height = pdfBitmap.Height;
			Stride = Bitmap.RowBytes;
			_position = new BitmapPosition();
			_mipLevels = GetMipLevels(Width, Height);
			if (_mipLevels.Count > 1)
			{
				_mips = new RefCountedSKBitmap[_mipLevels.Count];
				_mips[0] = _refCountedSKBitmap;
				_mipTasks = Enumerable.Range(1, _mipLevels.Count - 1).Select(index => new Task<SKBitmap>(() => BuildMip(index, _cts.Token))).ToArray();
			}
		}

		#endregion

		#region PDFGraphics

		public virtual Boolean IsImageMaskColor => _isDrawableImageMask;

		public void ApplyImageMask(PDFBitmapSk sMaskPDFBitmap)
		{
			// The result takes the larger size on each axis. For example, a 100x100 image with a
			// 200x50 mask gives 200x100, and the mask shader is scaled by 1 and 2.
			var targetWidth = Math.Max(Width, sMaskPDFBitmap.Width);
			var targetHeight = Math.Max(Height, sMaskPDFBitmap.Height);

			_skbitmapSync.EnterWriteLock();
			try
			{
				// This SKBitmap constructor uses the platform 32-bit type with premultiplied
				// alpha, so the result is 32-bit even when the source was Alpha8 or Gray8.
				var newColBitmap = new SKBitmap(targetWidth, targetHeight);
				using (var canvas = new SKCanvas(newColBitmap))
				{
					canvas.DrawBitmap(Bitmap, SKRect.Create(0, 0, targetWidth, targetHeight));

					// DstIn keeps the stretched image only where the mask shader has alpha, scaled
					// by that alpha.
					using (var maskPaint = new SKPaint { IsAntialias = true, BlendMode = SKBlendMode.DstIn })
					{
						maskPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp,
							SKMatrix.MakeScale((float)targetWidth / sMaskPDFBitmap.Width, (float)targetHeight / sMaskPDFBitmap.Height));
						canvas.DrawPaint(maskPaint);
					}
				}
				// Releases only this instance's reference, so clones keep the old pixels alive.
				_refCountedSKBitmap.Dispose();
				_refCountedSKBitmap = new RefCountedSKBitmap(newColBitmap);
				// Only slot 0 is swapped; the other levels and _mipLevels stay unchanged until
				// StartMips sees a different level count.
				if (_mips != null)
					_mips[0] = _refCountedSKBitmap;
				Width = targetWidth;
				Height = targetHeight;
				Stride = newColBitmap.RowBytes;
				_transparencyFlags = MaskType.SMask;
			}
			finally
			{
				_skbitmapSync.ExitWriteLock();
			}
		}

		/// <summary>
		/// Both edges are inclusive, so a coordinate equal to Right or Bottom still counts as
		/// inside.
		/// </summary>
		private bool IsInBitmapBounds(int pX, int pY, SKRect pBitmapBounds)
		{
			if (pX < pBitmapBounds.Left || pX > pBitmapBounds.Right)
				return false;

			if (pY < pBitmapBounds.Top || pY > pBitmapBounds.Bottom)
				return false;

			return true;
		}

		/// <summary>
		/// Composites the mask the same way as ApplyImageMask. It then rebuilds the mip setup for
		/// the new size, disposing levels already built.
		/// </summary>
		public void ApplySMask(PDFBitmapSk sMaskPDFBitmap)
		{
			var targetWidth = Math.Max(Width, sMaskPDFBitmap.Width);
			var targetHeight = Math.Max(Height, sMaskPDFBitmap.Height);

			_skbitmapSync.EnterWriteLock();
			try
			{
				var newColBitmap = new SKBitmap(targetWidth, targetHeight);
				using (var canvas = new SKCanvas(newColBitmap))
				{
					canvas.DrawBitmap(Bitmap, SKRect.Create(0, 0, targetWidth, targetHeight));

					using (var maskPaint = new SKPaint { IsAntialias = true, BlendMode = SKBlendMode.DstIn })
					{
						maskPaint.Shader = SKShader.CreateBitmap(sMaskPDFBitmap.Bitmap, SKShaderTileMode.Clamp, SKShaderTileMode.Clamp,
							SKMatrix.MakeScale((float)targetWidth / sMaskPDFBitmap.Width, (float)targetHeight / sMaskPDFBitmap.Height));
						canvas.DrawPaint(maskPaint);
					}
				}

				_refCountedSKBitmap.Dispose();
				_refCountedSKBitmap = new RefCountedSKBitmap(newColBitmap);
				if (_mips != null)
				{
					// The write lock is already held here, so the lock order is the write lock
					// first, then _mipTaskSyncRoot.
					lock (_mipTaskSyncRoot)
					{
						ResetMips(GetMipLevels(targetWidth, targetHeight));
					}
				}
				Width = newColBitmap.Width;
				Height = newColBitmap.Height;
				Stride = newColBitmap.RowBytes;
				_transparencyFlags = MaskType.SMask;
			}
			finally
			{
				_skbitmapSync.ExitWriteLock();
			}
		}

		public void BuildNextStripeLockBits(StripeBitsHandler pHandler)
		{
			_skbitmapSync.EnterWriteLock();
			try
			{
				// The handler gets the raw level-0 pixel pointer, row bytes and height, and should
				// use the pointer only during the call.
				pHandler.Invoke(Bitmap.GetPixels(), Stride, Height);
			}
			finally
			{
				_skbitmapSync.ExitWriteLock();
			}
		}

		/// <summary>
		/// Sets up the transformation so that anything drawn in 
		/// a 1x1 box is transformed so it will be drawn in 
		/// this bitmap's drawing area (DrawPoints).
		/// </summary>
		/// <param name="pMatrixElements">The transformation to be applied to this bitmap.</param>
		public void TransformPoints(float[] pMatrixElements)
		{
			_position.TransformPoints(pMatrixElements);
		}

		public void ResetPoints(BBPointF[] drawPoints)
		{
			_position.ResetPoints(drawPoints);
		}

		public void ResetPoints()
		{
			_position.ResetPoints();
		}

		public void InitalizeImageMask(bool pFirstObjDrawn)
		{ }

		public Boolean CheckImageMaskForTransparency()
		{
			return false;
		}

		public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
		{
			return _position.GetPath(pPDFGraphics);
		}

		public Boolean IsSolidColor(out BBColor pColor)
		{
			pColor = BBColor.Black;
			return false;
		}

		/// <summary>
		/// Returns with the write lock still held. The same thread must then call
		/// UnlockBitsByteArr, because ReaderWriterLockSlim ties the lock to the thread that entered
		/// it.
		/// </summary>
		public Byte[] LockBitsByteArr()
		{
			_skbitmapSync.EnterWriteLock();
			return Bitmap.Bytes;
		}

		public void UnlockBitsByteArr()
		{
			_skbitmapSync.ExitWriteLock();
		}

		/// <summary>
		/// Encodes at quality 100 in the requested format into a file created through the file
		/// source factory.
		/// </summary>
		private static void Save(SKBitmap pBitmap, string pStream, PDFImageFormat pImageFormat)
		{
			using (var stream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pStream, false).CreateFile())
			{
				using (var image = SKImage.FromBitmap(pBitmap))
				{
					using (var data = image.Encode(PDFGraphicsSkUtil.ToSkImageEncodeFormat(pImageFormat), 100))
					{
						data.SaveTo(stream);
					}
				}
			}
		}

		public void Save(string pStream, PDFImageFormat pImageFormat)
		{
			_skbitmapSync.EnterReadLock();
			try
			{
				Save(Bitmap, pStream, pImageFormat);
			}
			finally
			{
				_skbitmapSync.ExitReadLock();
			}
		}

		public void Save(Stream pStream, PDFImageFormat pImageFormat)
		{
			_skbitmapSync.EnterReadLock();
			try
			{
				using (var image = SKImage.FromBitmap(Bitmap))
				{
					using (var data = image.Encode(PDFGraphicsSkUtil.ToSkImageEncodeFormat(pImageFormat), 100))
					{
						data.SaveTo(pStream);
					}
				}
			}
			finally
			{
				_skbitmapSync.ExitReadLock();
			}
		}

		public void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
		{
			_imageMaskColor = PDFGraphicsSkUtil.ToSKColor(pFillColor);
		}

		public void SetLayerMaskColor()
		{
			_imageMaskColor = new SKColor(255, 255, 255);
		}

		private BBPointF ApplyDrawPointsTransform(SKCanvas pCanvas, PixelSnapMode pSnapMode)
		{
			// Maps the three draw points through the canvas's current total matrix into device
			// space, so snapping happens on device pixels.
			var currentCanvasMatrix = PDFGraphicsSkUtil.ToBBMatrix(pCanvas.TotalMatrix);

			var vertices = new[]
			{
				DrawPoints[0],
				DrawPoints[1],
				DrawPoints[2]
			};

			// Use the assigned transform to place the bitmap 
			// so we can precisely pixel snap this image
			currentCanvasMatrix.TransformPoints(vertices);

			// Pixel snap this image
			vertices = PDFRectangle.PixelSnap_ScreenPoints(vertices, pSnapMode);

			// Replaces the canvas matrix with one mapping a unit rectangle onto the snapped
			// points. Drawing into 0..1 therefore lands on the draw points.
			var unitToVertices = new BBMatrix(new BBRectangle(0, 1, 1, -1), vertices);
			var finalizedMatrix = PDFGraphicsSkUtil.ToSkMatrix(unitToVertices);
			pCanvas.SetMatrix(finalizedMatrix);

			// X is the device length of the edge from point 0 to point 1, and Y of the edge from
			// point 0 to point 2. Callers use it as the on-screen size in pixels.
			return new BBPointF(BBPointF.Distance(vertices[0], vertices[1]), BBPointF.Distance(vertices[0], vertices[2]));
		}


		/// <summary>
		/// Draws the current level or a smaller mip level into the unit square set up by
		/// ApplyDrawPointsTransform. The restore object puts the canvas matrix back on exit.
		/// </summary>
		public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.NoSnap, SKPaint pPaint = null)
		{
			//Save the canvas transform to restore after drawing this image
			using (var restoreContext = new SKAutoCanvasRestore(pCanvas, true))
			{
				var imagePaint = pPaint;

				// When given, the caller's own paint gets its Color set here. A paint created in
				// this method is disposed here, never the caller's.
				if (IsImageMaskColor)
				{
					imagePaint = imagePaint ?? new SKPaint();
					imagePaint.Color = _imageMaskColor;
				}

				//Transform the current canvas so that a 1x1 box will be transformed to draw points
				var scaleVector = ApplyDrawPointsTransform(pCanvas, pSnapMode);
				// A zero-length edge means nothing is visible, so nothing is drawn.
				if (scaleVector.X == 0 || scaleVector.Y == 0)
				{
					if (imagePaint != pPaint)
						imagePaint.Dispose();
					return;
				}
				//Base on the scale factor select the appropriate mip level.
				var rectForScaling = new SKRect(0.0f, 0.0f, 1.0f, 1.0f);

				// Passed by ref because GetBitmapToDraw may create a paint when none exists. The
				// identity checks around it decide which paint to dispose.
				var bitmapToDraw = GetBitmapToDraw(scaleVector, pCancel, ref imagePaint);
				if (bitmapToDraw != null)
					pCanvas.DrawBitmap(bitmapToDraw, rectForScaling, imagePaint);
				if (imagePaint != pPaint)
					imagePaint.Dispose();
			}
		}

		/// <summary>
		/// scaleFactor is source pixels per device pixel on the tighter axis. At exactly 1, or 0.5
		/// and below (enlarged 2x or more), filtering is off. Between 0.5 and 1 it is Low, and
		/// above 1 it is High. When mips exist and the image is shrunk, the filter drops to Low and
		/// the level is floor(log2(scaleFactor)), clamped to the last level.
		/// </summary>
		private SKBitmap GetBitmapToDraw(BBPointF scaleVector, CancellationToken? pCancel, ref SKPaint paint)
		{
			var scaleFactorX = Width / scaleVector.X;
			var scaleFactorY = Height / scaleVector.Y;
			var scaleFactor = Math.Max(scaleFactorX, scaleFactorY);//use larger one

			paint = paint ?? new SKPaint();
			if (scaleFactor == 1.0f || scaleFactor <= .5)
			{
				paint.FilterQuality = SKFilterQuality.None;
			}
			else if (scaleFactor < 1.0)
			{
				paint.FilterQuality = SKFilterQuality.Low;
			}
			else
			{
				paint.FilterQuality = SKFilterQuality.High;
			}

			if (_mips != null && scaleFactor > 1.0f)
			{
				paint = paint ?? new SKPaint();
				paint.FilterQuality = SKFilterQuality.Low;
				// Example: 2000x1000 drawn at 240x120 gives 8.33, and log2 of that is 3.06, so
				// level 3 is used. That level is 250x125.
				var mipLevel = (int)Math.Log(scaleFactor, 2);
				mipLevel = Math.Min(mipLevel, _mips.Length - 1); // clamp
				if (mipLevel == 0)
				{
					// Use the original image
					return Bitmap;
				}
				var builtMip = _mipTasks[mipLevel - 1];
				lock (_mipTaskSyncRoot)
				{
					if (builtMip.Status == TaskStatus.Created)
						builtMip.Start();
				}

				// Blocks the drawing thread until the level is built. The result is null if
				// Dispose canceled the build, and then Draw skips drawing.
				return builtMip.Result;
			}
			return Bitmap;
		}

		/// <summary>
		/// Fills the unit square with the chosen bitmap as a clamped shader. The caller's paint
		/// therefore keeps its own blend and color settings, and no pixel snapping is applied.
		/// </summary>
		public void DrawMask(SKCanvas pCanvas, SKPaint paint, Action pProgressUpdate = null, CancellationToken? pCancel = null)
		{
			// note: paint is set by imagemask, not by transform

			//Save the canvas transform to restore after drawing this image
			using (var restoreContext = new SKAutoCanvasRestore(pCanvas, true))
			{
				var callerPaint = paint;
				if (IsImageMaskColor)
				{
					paint = paint ?? new SKPaint();
					paint.Color = _imageMaskColor;
				}

				//Transform the current canvas so that a 1x1 box will be transformed to draw points
				var scaleVector = ApplyDrawPointsTransform(pCanvas, PixelSnapMode.NoSnap);
				if (scaleVector.X == 0 || scaleVector.Y == 0)
				{
					if (paint != callerPaint)
						paint.Dispose();
					return;
				}
				//Base on the scale factor select the appropriate mip level.

				var bitmapToDraw = GetBitmapToDraw(scaleVector, pCancel, ref paint);
				if (bitmapToDraw != null)
				{
					using (var image = SKImage.FromBitmap(bitmapToDraw))
					using (var shader = image.ToShader(SKShaderTileMode.Clamp, SKShaderTileMode.Clamp))
					{
						paint.Shader = shader;
						pCanvas.DrawRect(SKRect.Create(1, 1), paint);
					}
				}
				if (paint != callerPaint)
					paint.Dispose();
			}
		}

		/// <summary>
		/// Cancels first so mip builders stop early. The write lock then waits for builders that
		/// still hold the read lock. This releases only this instance's references, and clones keep
		/// theirs.
		/// </summary>
		public void Dispose()
		{
			_cts.Cancel();
			_skbitmapSync.EnterWriteLock();
			try
			{
				_refCountedSKBitmap?.Dispose();
				_refCountedSKBitmap = null;
				Width = 0;
				Height = 0;
				Stride = 0;

				// Returning here still runs the finally block, so the write lock is released.
				if (_mips == null)
					return;

				lock (_unsavedMipsSyncRoot)
				{
					// Starts at 1 because slot 0 is the holder already released above; releasing
					// it again would drop a reference twice.
					for (var i = 1; i < _mips.Length; i++)
					{
						if (_mips[i] != null)
						{
							_mips[i].Dispose();
							_mips[i] = null;
						}
					}
				}
			}
			finally
			{
				_skbitmapSync.ExitWriteLock();
			}
		}

		public PDFBitmap GetPDFBitmap()
		{
			// Copying to Rgba8888 gives a fixed RGBA byte order whatever the platform color type
			// is.
			using (var rgba = Bitmap.Copy(SKColorType.Rgba8888))
				return new PDFBitmap(Width, Height, PDFPixelFormat.PdfRgba, null, rgba.Bytes);
		}

		/// <summary>
		/// A 1-bit pure black-and-white palette maps to Grayscale. An 8-bit index maps to AlphaMask
		/// when flagged as an alpha mask, to Grayscale for a gray palette, and otherwise to RGBA.
		/// </summary>
		internal static SkiaPixelFormat ConvertPixelFormatToSkia(PDFPixelFormat pPixelFormat, int[] paletteEntries, bool pIsAlphaMask)
		{
			switch (pPixelFormat)
			{
				case PDFPixelFormat.PdfRgb:
					return SkiaPixelFormat.RGB;

				case PDFPixelFormat.PdfRgba:
					return SkiaPixelFormat.RGBA;

				case PDFPixelFormat.PdfBlackAndWhite:
					if (PDFBitmap.IsBlackAndWhite(PDFPixelFormat.PdfBlackAndWhite, paletteEntries))
						return SkiaPixelFormat.Grayscale;//1 bit color
					return SkiaPixelFormat.RGBA;

				case PDFPixelFormat.PdfIndexed:
					if (pIsAlphaMask) return SkiaPixelFormat.AlphaMask;
					if (PDFBitmap.IsGrayScale(PDFPixelFormat.PdfIndexed, paletteEntries)) return SkiaPixelFormat.Grayscale;
					return SkiaPixelFormat.RGBA;

				default:
					throw new ArgumentOutOfRangeException(nameof(pPixelFormat), pPixelFormat, null);
			}
		}

		IRenderableBitmap IRenderableBitmap.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Shares pixels instead of copying them. Level 0 is incremented once, and slot 0 of the
		/// copied array is skipped because it is that same holder. Levels the source builds after
		/// this call are not shared. The clone starts with fresh draw points and default
		/// Interpolate and mask settings.
		/// </summary>
		public virtual PDFBitmapSk Clone()
		{
			_refCountedSKBitmap.Increment();
			RefCountedSKBitmap[] mips = null;
			if (_mips != null)
			{
				mips = (RefCountedSKBitmap[])_mips.Clone();
				for (var i = 1; i < mips.Length; i++)
				{
					mips[i]?.Increment();
				}
			}
			return new PDFBitmapSk(_refCountedSKBitmap, mips);
		}

		public string ComputeChecksum()
		{
			// MD5 of the level-0 pixel bytes, row padding included, encoded as Base64.
			return Convert.ToBase64String(BBMD5.ComputeHash(Bitmap.Bytes));
		}

		public static int[] BuildPaletteArray(PDFPixelFormat pFormat)
		{
			switch (pFormat)
			{
				case PDFPixelFormat.PdfBlackAndWhite:
					// Two entries for 1-bit images and 256 for 8-bit indices.
					return new int[2];
				case PDFPixelFormat.PdfIndexed:
					return new int[256];
				default:
					return null;
			}
		}

		/// <summary>
		/// Halves both sides, never below 1, until neither exceeds 128. For example, 1000x300 gives
		/// 1000x300, 500x150, 250x75 and 125x37, which is four levels. For a mask only the full
		/// size is returned.
		/// </summary>
		internal static List<BBSize> GetMipLevels(int width, int height, bool isMask = false)
		{
			var mipLevels = new List<BBSize> { new BBSize(width, height) };
			if (isMask) return mipLevels;
			while (width > 128 || height > 128)
			{
				width = Math.Max(width / 2, 1);
				height = Math.Max(height / 2, 1);
				mipLevels.Add(new BBSize(width, height));
			}
			return mipLevels;
		}

		/// <summary>
		/// Cancellation is checked before and after taking the read lock, because Dispose cancels
		/// before it waits for the write lock. A color type with no builder yields null, and a
		/// holder with no bitmap is stored.
		/// </summary>
		private SKBitmap BuildMip(int mipLevel, CancellationToken? ct = null)
		{
			var lct = ct ?? _cts.Token;
			if (lct.IsCancellationRequested)
				return null;

			try
			{
				_skbitmapSync.EnterReadLock();
				if (lct.IsCancellationRequested)
					return null;
				var mipsize = _mipLevels[mipLevel];
				SKBitmap bitmap = null;
				if (Bitmap.ColorType == SKImageInfo.PlatformColorType)
					bitmap = BuildMip32bit(mipsize, lct);
				else if (Bitmap.ColorType == SKColorType.Alpha8)
					bitmap = BuildMipAlpha8(mipsize, lct);
				else if (Bitmap.ColorType == SKColorType.Gray8)
					bitmap = BuildMipGrayscale(mipsize, lct);
				if (lct.IsCancellationRequested)
				{
					bitmap?.Dispose();
					return null;
				}
				// Publishing the level and marking it unsaved happen together, so SaveMips never
				// sees one without the other.
				lock (_unsavedMipsSyncRoot)
				{
					_mips[mipLevel] = new RefCountedSKBitmap(bitmap);
					_unsavedMips.Add(mipLevel);
				}
				return bitmap;
			}
			finally
			{
				_skbitmapSync.ExitReadLock();
			}
		}

		/// <summary>
		/// Box-filters the Alpha8 level 0 down to size. Each output pixel averages a source span of
		/// fa by fb pixels. Interior source pixels get weight 1 and the first and last get the
		/// covered fraction. For example, width 5 to 2 gives fa = 2.5: pixel 0 takes columns 0, 1
		/// and half of 2, and pixel 1 takes half of 2, then 3 and 4. Multiplying by ffscale turns
		/// the sum into an average.
		/// </summary>
		private unsafe SKBitmap BuildMipAlpha8(BBSize size, CancellationToken ct)
		{
			var platformPixelAddress = (byte*)Bitmap.GetPixels();
			var width = size.Width;
			var height = size.Height;

			var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Alpha8));

			// Calculate all of the weights for the resize
			var fa = (float)Width / (float)size.Width;
			var fb = (float)Height / (float)size.Height;

			var ffscale = 1f / (fa * fb);
			var startxs = new int[width];
			var endxs = new int[width];
			var wtxstart = new float[width];
			var wtxend = new float[width];

			var xtally = 0.0f;
			for (var i = 0; i < size.Width; i++)
			{
				var newxtally = xtally + fa;
				var startx = (int)xtally;
				var endx = (int)newxtally;

				wtxstart[i] = 1.0f - (xtally - startx);
				// Last pixel kills any floating point error
				if (endx >= Width)
				{
					wtxend[i] = 1;
					endx = Width - 1;
				}
				else
					wtxend[i] = newxtally - endx;

				startxs[i] = startx;
				endxs[i] = endx;

				xtally = newxtally;
			}

			// Sized Height + 2 because wtys[endy] is written before endy is clamped. When a span
			// ends exactly at Height, index Height is written.
			var wtys = new float[Height + 2];
			var wtxs = new float[Width + 2];
			for (var j = Height; j >= 0; j--)
				wtys[j] = 1f;
			for (var i = Width; i >= 0; i--)
				wtxs[i] = 1f;

			var ytally = 0.0f;

			var newSKBitmapPixelDataPtr = bitmap.GetPixels();
			var newRowBytes = bitmap.RowBytes;

			for (var j = 0; j < height; j++)
			{
				if (ct.IsCancellationRequested)
					break;

				var newPixelRow2c = (byte*)newSKBitmapPixelDataPtr + j * newRowBytes;

				var newytally = ytally + fb;
				var starty = (int)ytally;
				var endy = (int)newytally;
				wtys[starty] = 1f - (ytally - starty);
				wtys[endy] = newytally - endy;

				if (endy >= Height) endy = Height - 1;

				ytally = newytally;

				var sourceRowOffset = starty * Stride;

				for (var i = 0; i < size.Width; i++)
				{
					var startx = startxs[i];
					var endx = endxs[i];

					// Both end weights are set before summing, because several output pixels share
					// the same array.
					wtxs[startx] = wtxstart[i];
					wtxs[endx] = wtxend[i];

					var pixelOffset = sourceRowOffset;

					var alpha = 0f;

					for (var tempY = starty; tempY <= endy; tempY++)
					{
						for (var tempX = startx; tempX <= endx; tempX++)
						{
							var weight = wtxs[tempX] * wtys[tempY];
							var pixelPosition = pixelOffset + tempX;
							alpha += platformPixelAddress[pixelPosition] * weight;
						}
						pixelOffset += Stride;
					}

					// The byte cast truncates the average.
					newPixelRow2c[i] = (byte)(alpha * ffscale);
				}
			}
			if (ct.IsCancellationRequested)
			{
				bitmap.Dispose();
				return null;
			}
			return bitmap;
		}

		/// <summary>
		/// Same weighted box filter as BuildMipAlpha8, applied to one Gray8 channel with an opaque
		/// result.
		/// </summary>
		private unsafe SKBitmap BuildMipGrayscale(BBSize size, CancellationToken ct)
		{
			var platformPixelAddress = (byte*)Bitmap.GetPixels();
			var width = size.Width;
			var height = size.Height;

			var bitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Gray8, SKAlphaType.Opaque));

			// Calculate all of the weights for the resize
			var fa = (float)Width / (float)size.Width;
			var fb = (float)Height / (float)size.Height;

			var ffscale = 1f / (fa * fb);
			var startxs = new int[width];
			var endxs = new int[width];
			var wtxstart = new float[width];
			var wtxend = new float[width];

			var xtally = 0.0f;
			for (var i = 0; i < size.Width; i++)
			{
				var newxtally = xtally + fa;
				var startx = (int)xtally;
				var endx = (int)newxtally;

				wtxstart[i] = 1.0f - (xtally - startx);
				// Last pixel kills any floating point error
				if (endx >= Width)
				{
					wtxend[i] = 1;
					endx = Width - 1;
				}
				else
					wtxend[i] = newxtally - endx;

				startxs[i] = startx;
				endxs[i] = endx;

				xtally = newxtally;
			}

			var wtys = new float[Height + 2];
			var wtxs = new float[Width + 2];
			for (var j = Height; j >= 0; j--)
				wtys[j] = 1f;
			for (var i = Width; i >= 0; i--)
				wtxs[i] = 1f;

			var ytally = 0.0f;

			var newSKBitmapPixelDataPtr = bitmap.GetPixels();
			var newRowBytes = bitmap.RowBytes;

			for (var j = 0; j < height; j++)
			{
				if (ct.IsCancellationRequested)
					break;

				var newPixelRow2c = (byte*)newSKBitmapPixelDataPtr + j * newRowBytes;

				var newytally = ytally + fb;
				var starty = (int)ytally;
				var endy = (int)newytally;
				wtys[starty] = 1f - (ytally - starty);
				wtys[endy] = newytally - endy;

				if (endy >= Height) endy = Height - 1;

				ytally = newytally;

				var sourceRowOffset = starty * Stride;

				for (var i = 0; i < size.Width; i++)
				{
					var startx = startxs[i];
					var endx = endxs[i];

					wtxs[startx] = wtxstart[i];
					wtxs[endx] = wtxend[i];

					var pixelOffset = sourceRowOffset;

					var gray = 0f;

					for (var tempY = starty; tempY <= endy; tempY++)
					{
						for (var tempX = startx; tempX <= endx; tempX++)
						{
							var weight = wtxs[tempX] * wtys[tempY];
							var pixelPosition = pixelOffset + tempX;
							gray += platformPixelAddress[pixelPosition] * weight;
						}
						pixelOffset += Stride;
					}

					newPixelRow2c[i] = (byte)(gray * ffscale);
				}
			}
			if (ct.IsCancellationRequested)
			{
				bitmap.Dispose();
				return null;
			}
			return bitmap;
		}

		/// <summary>
		/// Same weighted box filter as BuildMipAlpha8, summed separately over the four bytes of
		/// each 32-bit pixel. The result keeps the source color type and alpha type.
		/// </summary>
		private unsafe SKBitmap BuildMip32bit(BBSize size, CancellationToken ct)
		{
			var platformPixelAddress = (byte*)Bitmap.GetPixels();
			var width = size.Width;
			var height = size.Height;

			var bitmap = new SKBitmap(new SKImageInfo(width, height, Bitmap.ColorType, Bitmap.AlphaType));

			// Calculate all of the weights for the resize
			var fa = (float)Width / (float)size.Width;
			var fb = (float)Height / (float)size.Height;

			var ffscale = 1f / (fa * fb);
			var startxs = new int[width];
			var endxs = new int[width];
			var wtxstart = new float[width];
			var wtxend = new float[width];

			var wtys = new float[Height + 2];
			var wtxs = new float[Width + 2];
			for (var j = Height; j >= 0; j--)
				wtys[j] = 1f;
			for (var i = Width; i >= 0; i--)
				wtxs[i] = 1f;

			var xtally = 0.0f;
			for (var i = 0; i < size.Width; i++)
			{
				var newxtally = xtally + fa;
				var startx = (int)xtally;
				var endx = (int)newxtally;

				wtxstart[i] = 1.0f - (xtally - startx);
				// Last pixel kills any floating point error
				if (endx >= Width)
				{
					wtxend[i] = 1;
					endx = Width - 1;
				}
				else
					wtxend[i] = newxtally - endx;

				startxs[i] = startx;
				endxs[i] = endx;

				xtally = newxtally;
			}

			var ytally = 0.0f;

			var newSKBitmapPixelDataPtr = bitmap.GetPixels();
			var newRowBytes = bitmap.RowBytes;

			for (var j = 0; j < height; j++)
			{
				if (ct.IsCancellationRequested)
					break;
				var newPixelRow2c = (int*)((byte*)newSKBitmapPixelDataPtr + j * newRowBytes);

				var newytally = ytally + fb;
				var starty = (int)ytally;
				var endy = (int)newytally;
				wtys[starty] = 1f - (ytally - starty);
				wtys[endy] = newytally - endy;

				// Last pixel kills any floating point error
				if (endy >= Height)
					endy = Height - 1;

				ytally = newytally;

				var sourceRowOffset = starty * Stride;

				for (var i = 0; i < size.Width; i++)
				{
					var startx = startxs[i];
					var endx = endxs[i];

					wtxs[startx] = wtxstart[i];
					wtxs[endx] = wtxend[i];

					var pixelOffset = sourceRowOffset;

					var r = 0f;
					var g = 0f;
					var b = 0f;
					var a = 0f;
					for (var tempY = starty; tempY <= endy; tempY++)
					{
						for (var tempX = startx; tempX <= endx; tempX++)
						{
							var weight = wtxs[tempX] * wtys[tempY];
							var pixelPosition = pixelOffset + tempX * 4;
							r += platformPixelAddress[pixelPosition + 0] * weight;
							g += platformPixelAddress[pixelPosition + 1] * weight;
							b += platformPixelAddress[pixelPosition + 2] * weight;
							a += platformPixelAddress[pixelPosition + 3] * weight;
						}
						pixelOffset += Stride;
					}

					// Alpha must be pre-multiplied due to gdi alpha weirdness
					var ai = ((byte)((a * ffscale) + .5f)) << 8;

					// Packs alpha << 24 | b << 16 | g << 8 | r. On a little-endian machine this
					// writes the bytes back in their source positions 0 to 3. Alpha is rounded
					// while the other channels truncate.
					newPixelRow2c[i] =
						((((ai | ((int)(b * ffscale))) << 8) | ((int)(g * ffscale))) << 8) | ((int)(r * ffscale));
				}
			}
			if (ct.IsCancellationRequested)
			{
				bitmap.Dispose();
				return null;
			}
			return bitmap;
		}
		#endregion

		#region Cache
		/// <summary>
		/// Loads a raw level-0 cache file. The new instance builds its mip levels lazily from the
		/// loaded pixels.
		/// </summary>
		public static PDFBitmapSk FromCacheFile(AFileSource cachedFileSource)
		{
			UtilitiesFactory.Worker.CreateFileSourceFactory();
			return new PDFBitmapSk(new RefCountedSKBitmap(SKBitmapFromCache(cachedFileSource)));
		}

		public void SaveCache(AFileSource cachedFileSource)
		{
			SaveToCache(Bitmap, cachedFileSource);
		}

		public void SaveMips(AFileSource cachedFileSource)
		{
			int[] mipLevelsToSave;
			// The list is taken and cleared under the lock, so a level finished during saving is
			// written by the next call.
			lock (_unsavedMipsSyncRoot)
			{
				mipLevelsToSave = _unsavedMips.ToArray();
				_unsavedMips.Clear();
			}

			if (_mips != null)
			{
				var fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
				foreach (var i in mipLevelsToSave)
				{
					var mip = _mips[i];
					if (mip != null)
						SaveToCache(mip.Bitmap, fileSourceFactory.Create(cachedFileSource.FilePath + i, false));
				}
			}
		}

		internal static AFileSource GetMipImageSource(AFileSource cacheFileSource, int index)
		{
			// Level 0 has no suffixed file, so index 0 gives null.
			if (index > 0)
				return UtilitiesFactory.Worker.CreateFileSourceFactory().Create(cacheFileSource.FilePath + index, false);
			return null;
		}

		/// <summary>
		/// File layout: width and height as little-endian Int32, one byte each for color type and
		/// alpha type, then Height rows of RowBytes bytes each, padding included.
		/// </summary>
		private unsafe void SaveToCache(SKBitmap bitmap, AFileSource source)
		{
			using (var stream = source.CreateFile())
			{
				using (var bw = new BinaryWriter(stream))
				{
					bw.Write(bitmap.Width);
					bw.Write(bitmap.Height);
					bw.Write((byte)bitmap.ColorType);
					bw.Write((byte)bitmap.AlphaType);

					var ptr = (byte*)bitmap.GetPixels();
					var buffer = new byte[bitmap.RowBytes];
					var height = bitmap.Height;
					var rowBytes = bitmap.RowBytes;

					for (var i = 0; i < height; i++)
					{
						System.Runtime.InteropServices.Marshal.Copy(new IntPtr(ptr), buffer, 0, rowBytes);
						bw.Write(buffer);
						ptr += rowBytes;
					}
				}
			}
		}

		/// <summary>
		/// Reads info.RowBytes bytes per row, which matches the file only when the saved bitmap had
		/// minimal row bytes for its width and type.
		/// </summary>
		internal static unsafe SKBitmap SKBitmapFromCache(AFileSource source)
		{
			using (var stream = source.OpenFile(BBFileMode.Open))
			{
				using (var br = new BinaryReader(stream))
				{
					var width = br.ReadInt32();
					var height = br.ReadInt32();
					var colorType = (SKColorType)br.ReadByte();
					var alphaType = (SKAlphaType)br.ReadByte();
					var info = new SKImageInfo(width, height, colorType, alphaType);
					var bitmap = new SKBitmap(info);
					var ptr = (byte*)bitmap.GetPixels();
					for (var i = 0; i < height; i++)
					{
						System.Runtime.InteropServices.Marshal.Copy(br.ReadBytes(info.RowBytes), 0, new IntPtr(ptr), info.RowBytes);
						ptr += info.RowBytes;
					}
					return bitmap;
				}
			}
		}

		#endregion

		/// <summary>
		/// The creator holds the first reference, and each Increment adds an owner. The Dispose
		/// that brings the count to zero disposes the SKBitmap. Extra Dispose calls push the count
		/// below zero and do nothing more.
		/// </summary>
		private class RefCountedSKBitmap : IDisposable
		{
			public SKBitmap Bitmap { get; }
			private int _count;

			public RefCountedSKBitmap(SKBitmap pBitmap)
			{
				Bitmap = pBitmap;
				_count = 1;
			}

			public void Increment()
			{
				Interlocked.Increment(ref _count);
			}

			public void Dispose()
			{
				if (Interlocked.Decrement(ref _count) == 0)
				{
					Bitmap?.Dispose();
				}
			}
		}
	}
}
