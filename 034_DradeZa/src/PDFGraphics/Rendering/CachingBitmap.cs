/*
 * Wraps a bitmap whose pixels live in a DiskCachedRenderable, which holds them either in memory or
 * in a cached file. This object keeps its own placement points, size and flags. Clones share the
 * same cache and raise its reference count, but each gets a fresh BitmapPosition built from a copy
 * of the base points. Work that needs pixels opens an UncachedBitmap scope through
 * GetUncachedBitmap. That scope reloads the bitmap with the subclass's DefaultLoadFunc and lets
 * the cache release it again when the scope is disposed.
 */
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Resources;
using DradeZa.PDFTypes.Extended;
using System.Threading.Tasks;
using Mirilix.Core.SharedUtilities.IO;
using System.Runtime.CompilerServices;

namespace DradeZa.PDFGraphics.Rendering
{
    public abstract class CachingBitmap<TRenderable> : IRenderableBitmap
        where TRenderable : class, IRenderableBitmap
    {
        public const int CACHING_THRESHOLD = 4000000;

        protected DiskCachedRenderable<TRenderable> _cache;

        protected bool _isFirstObjDrawn;
        protected BitmapPosition _position;
        /// <summary>
        /// Placement given to InitializePosition; clones start from these points rather than from
        /// the source's transformed points.
        /// </summary>
        protected BBPointF[] _basePoints;
        protected long _byteSize;
        

        protected abstract TRenderable DefaultLoadFunc(IFileSource fileSource, BBPointF[] drawPoints);

        protected CachingBitmap()
        { }

        /// <summary>
        /// Shares the cache instead of copying pixels; the added reference keeps the cached file
        /// alive until every sharing instance is disposed.
        /// </summary>
        protected CachingBitmap(CachingBitmap<TRenderable> clone)
        {
            _cache = clone._cache;
            _cache.IncrementReferenceCount();

            Width = clone.Width;
            Height = clone.Height;
            _byteSize = clone._byteSize;
            Interpolate = clone.Interpolate;
            _basePoints = clone._basePoints;

            _position = new BitmapPosition();
            // A copy is handed over because BitmapPosition keeps the array it is given and
            // transforms it in place, which would otherwise alter the _basePoints shared with the
            // source.
            _position.ResetPoints((BBPointF[])_basePoints.Clone());
        }

        public abstract IRenderableBitmap Clone();

        public TRenderable LoadedBitmap
        {
            get { return _cache.LoadedBitmap; }
        }

        public bool IsSaved
        {
            get { return _cache.IsSaved; }
        }

        public Task SaveTask
        {
            get { return _cache.SaveTask; }
        }

        /// <summary>
        /// The result must be disposed, on the same thread, to end the load scope; until then the
        /// cache's mutex stays held.
        /// </summary>
        public DiskCachedRenderable<TRenderable>.UncachedBitmap GetUncachedBitmap()
        {
            return _cache.UncacheBitmap(DrawPoints, DefaultLoadFunc);
        }

        protected void InitializePosition(BBPointF[] basePoints)
        {
            _basePoints = (BBPointF[])basePoints.Clone();
            _position = new BitmapPosition();
            _position.ResetPoints((BBPointF[])_basePoints.Clone());
        }
        
        /// <summary>
        /// Drops this instance's reference; the cache frees the bitmap and its file only when the
        /// count reaches zero.
        /// </summary>
        public void Dispose()
        {
            _cache.Dispose();
        }

        /// <summary>
        /// Starts a background save. IsSaved only turns true when that task finishes, so a second
        /// call before then queues another save, which finds nothing left to write.
        /// </summary>
        public void SaveIfUnsaved()
        {
            if (!IsSaved)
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

        public BBPointF[] DrawPoints
        {
            get { return _position.DrawPoints; }
            // The value array is kept as is and also forwarded to an in-memory bitmap; an unloaded
            // bitmap receives the current DrawPoints at its next load through GetUncachedBitmap.
            set
            {
                _position.ResetPoints(value);

                var loadedBitmap = _cache.LoadedBitmap;
                if (loadedBitmap != null)
                {
                    loadedBitmap.DrawPoints = value;
                }
            }
        }

        /// <summary>
        /// Applies the matrix to both the position and any loaded bitmap so the two stay in step.
        /// </summary>
        public void TransformPoints(float[] pMatrixElements)
        {
            _position.TransformPoints(pMatrixElements);

            var loadedBitmap = _cache.LoadedBitmap;
            loadedBitmap?.TransformPoints(pMatrixElements);
        }

        public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
        {
            return _position.GetPath(pPDFGraphics);
        }

        public bool CheckImageMaskForTransparency()
        {
            return (true);
        }

        public bool IsSolidColor(out BBColor pColor)
        {
            bool isSolidColor = false;

            using (var uncachedBitmap = this.GetUncachedBitmap())
            {
                isSolidColor = uncachedBitmap.Bitmap.IsSolidColor(out pColor);
            }

            return isSolidColor;
        }

        public bool IsImageMaskColor { get; private set; }

        /// <summary>
        /// Only records the flag. SetImageMaskColor and SetLayerMaskColor pass it to the loaded
        /// bitmap on every call, since that bitmap may have been reloaded in the meantime.
        /// </summary>
        public void InitalizeImageMask(bool pFirstObjDrawn)
        {
            IsImageMaskColor = true;
            _isFirstObjDrawn = pFirstObjDrawn;
        }

        public virtual void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
        {
            using (var uncachedBitmap = this.GetUncachedBitmap())
            {
                uncachedBitmap.Bitmap.InitalizeImageMask(_isFirstObjDrawn);
                uncachedBitmap.Bitmap.SetImageMaskColor(pFillColor, pPrinting);
            }
        }

        public void SetLayerMaskColor()
        {
            using (var uncachedBitmap = this.GetUncachedBitmap())
            {
                uncachedBitmap.Bitmap.InitalizeImageMask(_isFirstObjDrawn);
                uncachedBitmap.Bitmap.SetLayerMaskColor();                
            }
        }
        
        public abstract IPDFGraphicsFactory PDFGraphicsFactory { get; }
    }
}
