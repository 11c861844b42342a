/*
 * Abstract bitmap that keeps its pixels in a shared disk-backed cache and its placement in a
 * separate BitmapPosition. Copies made with the clone constructor share the cache and raise its
 * reference count, but each copy gets its own position built from a copy of the base points. Any
 * operation that needs pixels wraps the work in GetUncachedBitmap inside a using block. That loads
 * the bitmap through DefaultLoadFunc with the current draw points and releases it on dispose.
 * Point changes go to the position, and also to the bitmap when it is currently loaded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Threading;

using DradeZa.Dependencies;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.DrawImage;

namespace DradeZa.PDFGraphics.Rendering
{
	public abstract class CachingBitmap<TRenderable> : IRenderableBitmap, IDisposable where TRenderable : class, IRenderableBitmap
	{
		public const int CACHING_THRESHOLD = 4000000;

		protected DiskCachedRenderable<TRenderable> _cache;

		protected bool _isFirstObjDrawn;
		protected BitmapPosition _position;

		protected BBPointF[] _basePoints;

		protected long _byteSize;

		protected CachingBitmap() { }

		/// <summary>
		/// Each clone must be disposed, since the count raised here is only lowered by Dispose or
		/// the finalizer.
		/// </summary>
		protected CachingBitmap( CachingBitmap<TRenderable> clone )
		{
			_cache = clone._cache;
			_cache.IncrementReferenceCount();
			Width = clone.Width;
			Height = clone.Height;
			_byteSize = clone._byteSize;
			Interpolate = clone.Interpolate;

			_basePoints = clone._basePoints;
			_position = new BitmapPosition();
			_position.ResetPoints( (BBPointF[])_basePoints.Clone() );
		}

		/// <summary>
		/// Lowers the shared cache's reference count when an instance is collected without Dispose.
		/// </summary>
		~CachingBitmap()
		{
			_cache?.Dispose();
		}

		/// <summary>
		/// Only use this inside a using block or you run the risk of the resource
		/// disappearing out from under you.
		/// </summary>
		public TRenderable LoadedBitmap { get { return _cache.LoadedBitmap; } }

		public bool IsSaved { get { return _cache.IsSaved; } }

		public Task SaveTask { get { return _cache.SaveTask; } }

		public DiskCachedRenderable<TRenderable>.UncachedBitmap GetUncachedBitmap()
		{
			return _cache.UncacheBitmap( DrawPoints, DefaultLoadFunc );
		}

		/// <summary>
		/// Clones twice so the stored base points and the live draw points never share an array.
		/// </summary>
		protected void InitializePosition( BBPointF[] basePoints )
		{
			_basePoints = (BBPointF[])basePoints.Clone();
			_position = new BitmapPosition();
			_position.ResetPoints( (BBPointF[])_basePoints.Clone() );
		}

		#region IRenderableBitmap Implementation

		public void Dispose()
		{
			_cache.Dispose();
			// Stops the finalizer from lowering the shared count a second time for the same
			// instance.
			GC.SuppressFinalize( this );
		}

		public void SaveIfUnsaved()
		{
			if ( !IsSaved )
			{
				_cache.Save();
			}
		}

		public int Width { get; protected set; }

		public int Height { get; protected set; }

		public long GetByteSize()
		{
			return _byteSize;
		}

		public bool Interpolate { get; protected set; }

		public bool ShouldInvert { get { return true; } }

		public BBPointF[] DrawPoints
		{
			get
			{
				return _position.DrawPoints;
			}
			// When the bitmap is not loaded, the new points still reach it later, because
			// GetUncachedBitmap passes DrawPoints to the load function.
			set
			{
				_position.ResetPoints( value );
				if ( _cache.LoadedBitmap != null )
				{
					_cache.LoadedBitmap.DrawPoints = value;
				}
			}
		}

		public void TransformPoints( float[] pMatrixElements )
		{
			_position.TransformPoints( pMatrixElements );
			_cache.LoadedBitmap?.TransformPoints( pMatrixElements );
		}

		public IPDFGraphicsPath GetPath( APDFGraphics pPDFGraphics )
		{
			return _position.GetPath( pPDFGraphics );
		}

		public bool CheckImageMaskForTransparency()
		{
			return true;
		}

		public bool IsSolidColor( out BBColor pColor )
		{
			bool result = false;
			using ( var bitmap = GetUncachedBitmap() )
			{
				result = bitmap.Bitmap.IsSolidColor( out pColor );
			}
			return result;
		}

		#endregion

		#region IImageMask Implementation

		public bool IsImageMaskColor { get; private set; }

		/// <summary>
		/// Returns white when the bitmap is not flagged as an image mask, or when the loaded bitmap
		/// is neither of the two handled types; DrawImageTiny reports its first palette entry.
		/// </summary>
		public int GetMaskFillColor()
		{
			if ( IsImageMaskColor )
			{
				using ( var bitmap = GetUncachedBitmap() )
				{
					if ( bitmap.Bitmap is DrawImageTiny drawImageTiny )
					{
						return drawImageTiny.PaletteEntries[0];
					}

					if ( bitmap.Bitmap is StripedBitmapGDI striped )
					{
						return striped.GetMaskFillColor();
					}
				}
			}

			return BBColor.White.ColorInt;
		}

		/// <summary>
		/// Only records flags; the loaded bitmap receives the first-drawn flag when
		/// SetImageMaskColor or SetLayerMaskColor runs.
		/// </summary>
		public void InitalizeImageMask( bool pFirstObjDrawn )
		{
			IsImageMaskColor = true;
			_isFirstObjDrawn = pFirstObjDrawn;
		}

		public virtual void SetImageMaskColor( BBColor pFillColor, bool pPrinting )
		{
			using ( var uncached = GetUncachedBitmap() )
			{
				var bitmap = uncached.Bitmap;
				bitmap.InitalizeImageMask( _isFirstObjDrawn );
				bitmap.SetImageMaskColor( pFillColor, pPrinting );
			}
		}

		#endregion IImageMask Implementation

		public void SetLayerMaskColor()
		{
			using ( var uncached = GetUncachedBitmap() )
			{
				var bitmap = uncached.Bitmap;
				bitmap.InitalizeImageMask( _isFirstObjDrawn );
				bitmap.SetLayerMaskColor();
			}
		}

		protected abstract TRenderable DefaultLoadFunc( IFileSource fileSource, BBPointF[] drawPoints );

		public abstract IRenderableBitmap Clone();

		#region Abstract Inherited Dependencies
		public abstract IPDFGraphicsFactory PDFGraphicsFactory { get; }
		#endregion
	}
}
