/*
 * Holds a PDFBitmapSk behind a disk cache and reloads it for each draw, choosing a mip level from
 * the image's size on screen. The constructor copies size, byte size, bitmap info, mip count and
 * mask flags out of the bitmap, so these stay available while only the cache file is kept. The
 * save callback writes the base image and its mips on the first save, and afterwards only mips not
 * yet saved. After each draw, mips produced during drawing trigger a fresh save.
 */
using System;
using System.Linq;
using System.Threading;

using Mirilix.Core.Graphics;
using Mirilix.Core.PDFGraphicsSkia.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia.Types
{
	public class CachingBitmapSk : CachingBitmap<PDFBitmapSk>, IRenderableBitmapSk
	{
		private int _mipArrayLength;
		private SKImageInfo _bitmapInfo;
		/// <summary>
		/// Set by the first save callback; from then on, saves write only the mips that are still
		/// unsaved.
		/// </summary>
		private bool _baseBitmapSaved = false;
		
		private MaskType _transparencyFlag;
		public MaskType TransparencyFlags { get { return _transparencyFlag; } }

		public CachingBitmapSk(PDFBitmapSk bitmap, AFileSource cachingFileSource)
		{
			_cache = new DiskCachedRenderable<PDFBitmapSk>(bitmap, cachingFileSource, false, (bmp, source) =>
			{
				if (!_baseBitmapSaved)
				{
					bmp.SaveCache(source);
					bmp.SaveMips(source);
					_baseBitmapSaved = true;
				}
				else if (bmp.HasUnsavedMips)
					bmp.SaveMips(source);
			});
			Width = bitmap.Width;
			Height = bitmap.Height;
			_byteSize = bitmap.GetByteSize();
			Interpolate = bitmap.Interpolate;
			_bitmapInfo = bitmap.Bitmap.Info;
			// Mip level count for the full image size; it sizes the mip array on load and caps the
			// chosen level.
			_mipArrayLength = PDFBitmapSk.GetMipLevels(bitmap.Width, bitmap.Height, false).Count;
			_transparencyFlag = bitmap.TransparencyFlags;

			InitializePosition(bitmap.DrawPoints);
		}

		/// <summary>
		/// A clone gets the shared cached state through base(bitmap) and copies the three
		/// Skia-specific fields derived in the public constructor.
		/// </summary>
		private CachingBitmapSk(CachingBitmapSk bitmap) : base(bitmap)
		{
			_mipArrayLength = bitmap._mipArrayLength;
			_bitmapInfo = bitmap._bitmapInfo;
			_transparencyFlag = bitmap._transparencyFlag;
		}

		protected override PDFBitmapSk DefaultLoadFunc(AFileSource fileSource, BBPointF[] drawPoints)
		{
			var result = PDFBitmapSk.FromCacheFile(fileSource);
			// The draw points are reapplied after loading so the image is placed where this
			// instance currently is, not where it was when saved.
			result.ResetPoints(drawPoints);
			return result;
		}

		public override IPDFGraphicsFactory PDFGraphicsFactory { get { return PDFGraphicsFactorySkia.Instance; } }

		public override IRenderableBitmap Clone()
		{
			return new CachingBitmapSk(this);
		}

		private DiskCachedRenderable<PDFBitmapSk>.LoadFunc GetLoadFunc(SKCanvas pCanvas, PixelSnapMode pSnapMode)
		{
			return (source, points) =>
			{
				// Calculate size of image to be drawn on screen.  This is not the transform, as the CTM is used in the atomic unit
				BBMatrix xform = pCanvas.TotalMatrix.ToBBMatrix();
				// Only points 0, 1 and 2 are used: after the canvas matrix and pixel snapping, the
				// distance from 0 to 1 gives the on-screen width and from 0 to 2 the height.
				BBPointF[] pts = { points[0], points[1], points[2] };
				xform.TransformPoints(pts);
				pts = PDFRectangle.PixelSnap_ScreenPoints(pts, pSnapMode);

				BBPointF sizeOnScreen = new BBPointF(BBPointF.Distance(pts[0], pts[1]), BBPointF.Distance(pts[0], pts[2]));

				// Convert that size back into image-space.  Which is the dimensions we should have when interpolating 
				// along the longest edge.
				float xDims = (float)Width / sizeOnScreen.X;
				float yDims = (float)Height / sizeOnScreen.Y;
				// Example: Width 1200 drawn 200 pixels wide gives xDims 6; if yDims is not larger,
				// log2 6 ≈ 2.58 truncates to mip 2, capped at the last level. At or above native
				// size the value is at most 1, so mip 0 is used.
				float minDestDim = Math.Max(xDims, yDims);
				int mipNumber = 0;
				if (minDestDim > 1)
				{
					// Log2(minDestDim)
					mipNumber = (int)Math.Log(minDestDim, 2);
					mipNumber = Math.Min(mipNumber, _mipArrayLength - 1);
				}
				PDFBitmapSk result = null;
				AFileSource mipImageSource = PDFBitmapSk.GetMipImageSource(source, mipNumber);
				if (mipImageSource != null && mipImageSource.FileExists())
				{
					SKBitmap mipImage = PDFBitmapSk.SKBitmapFromCache(mipImageSource);
					// Only the chosen level is filled in; the other slots stay null.
					SKBitmap[] mipImages = new SKBitmap[_mipArrayLength];
					mipImages[mipNumber] = mipImage;
					result = new PDFBitmapSk(_bitmapInfo, mipImages);
				}
				else
					result = PDFBitmapSk.FromCacheFile(source);

				result.ResetPoints(points);
				return result;
			};
		}

		public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.CeilPixelBounds, SKPaint pPaint = null)
		{
			var loadFunc = GetLoadFunc(pCanvas, pSnapMode);
			using (var uncachedBitmap = _cache.UncacheBitmap(DrawPoints, loadFunc, reload:true))
			{
				uncachedBitmap.Bitmap?.Draw(pCanvas, pProgressUpdate, pCancel, pSnapMode, pPaint);
				// Drawing can create new mips. If the cache counted as saved, it is marked
				// unsaved, DoDispose is turned off on the wrapper, and Save(true) then runs.
				if (uncachedBitmap.Bitmap.HasUnsavedMips && _cache.IsSaved)
				{
					_cache.InvalidateSave();
					uncachedBitmap.DoDispose = false;
					_cache.Save(true);
				}
			}
		}

		public void DrawMask(SKCanvas skCanvas, SKPaint paint, Action pProgressUpdate = null, CancellationToken? pCancel = null)
		{
			// Mask draws always choose their mip level with CeilPixelBounds snapping.
			var loadFunc = GetLoadFunc(skCanvas, PixelSnapMode.CeilPixelBounds);
			using(var uncachedBitmap = _cache.UncacheBitmap(DrawPoints, loadFunc, reload:true))
			{
				uncachedBitmap.Bitmap?.DrawMask(skCanvas, paint, pProgressUpdate, pCancel);
				if (uncachedBitmap.Bitmap.HasUnsavedMips && _cache.IsSaved)
				{
					_cache.InvalidateSave();
					uncachedBitmap.DoDispose = false;
					_cache.Save(true);
				}
			}
		}
	}
}
