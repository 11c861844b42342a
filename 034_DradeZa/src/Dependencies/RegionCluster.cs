/*
 * Represents an area as a list of GDI+ regions instead of a single one, so that no single Region
 * collects enough paths to make GDI+ fail. Rectangle and path unions go into the first region
 * still under its path count, and a fresh empty region is appended once all are full. Whole
 * regions and intersections mark their regions full, so later unions land elsewhere. Queries treat
 * the cluster as the union of its regions: a point or rectangle is visible if any region holds it,
 * and scans are gathered from every region in list order. Clear, Union(Region) and
 * CreateNewEmptyRegion run inside already held locks, relying on Monitor locks being re-entrant.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Mirilix.Core.Graphics;

namespace DradeZa.Dependencies
{
    public class RegionCluster : IDisposable
    {
        /// <summary>
        /// Wraps one Region with a count of the rectangles and paths unioned or excluded into it.
        /// The count only decides whether the cluster keeps adding to this region: MakeEmpty and
        /// MakeInfinite reset it to zero, and Intersect sets it straight to the limit.
        /// </summary>
        private class CountedRegion : IDisposable
        {
            private readonly Region _region;
            // Cache the number of paths added manually since
            // this is the most accurate way to determine when
            // the number of scans get too high that GDI+ throws
            // an error
            private int _pathCount = 0; // Track the number of individual paths added

            // Based on testing, 20K paths will not error out no matter how many scans it contains
            // Above 20K, it will error out somewhere. For safety, set it to 10K which should be more
            // consistent and avoid errors like IR #71870
            public bool HasReachedPathLimit
            {
                get { return _pathCount >= PATH_LIMIT; }
            }

            /// <summary>
            /// The count defaults to the limit, so a region wrapped without an explicit count is
            /// treated as full and never picked for further unions; CreateNewEmptyRegion passes 0
            /// to get a usable one.
            /// </summary>
            public CountedRegion(Region region, int pathCount = PATH_LIMIT)
            {
                _region = region;
                _pathCount = pathCount;
            }

            /// <summary>
            /// Lets a CountedRegion be passed where a Region is expected, as Xor does with Exclude;
            /// it hands back the wrapped instance, so changes made through it leave the count
            /// untouched.
            /// </summary>
            public static implicit operator Region(CountedRegion region)
            {
                return region._region;
            }

            public void Dispose()
            {
                _region.Dispose();
            }

            public CountedRegion Clone()
            {
                // The copy carries the same count, so a full source gives a full clone.
                return new CountedRegion(_region.Clone(), _pathCount);
            }

            public bool IsVisible(float x, float y)
            {
                return _region.IsVisible(x, y);
            }

            internal bool IsVisible(RectangleF rectangleF)
            {
                return _region.IsVisible(rectangleF);
            }

            public void Union(RectangleF rectangleF)
            {
                _region.Union(rectangleF);
                // Each union adds one, however complex the shape. With PATH_LIMIT at 10000, the
                // 10000th union makes HasReachedPathLimit true, and the next Union on the cluster
                // starts a new region.
                _pathCount++;
            }

            internal void Union(GraphicsPath path)
            {
                _region.Union(path);
                _pathCount++;
            }

            public void Intersect(Region region)
            {
                _region.Intersect(region);

                // As soon as an intersect occurs, the number of scans
                // explode so even if we intersect with a region that
                // contains no scans, the result of the operation will
                // contain up to 2500 scans
                _pathCount = PATH_LIMIT;
            }

            public void Exclude(RectangleF rectangleF)
            {
                _region.Exclude(rectangleF);
                _pathCount++;
            }

            internal void Exclude(GraphicsPath gp)
            {
                _region.Exclude(gp);
                _pathCount++;
            }

            public void Transform(Matrix matrix)
            {
                // Transforming leaves the count unchanged.
                _region.Transform(matrix);
            }

            public void MakeEmpty()
            {
                _region.MakeEmpty();
                _pathCount = 0;
            }

            public void MakeInfinite()
            {
                _region.MakeInfinite();
                _pathCount = 0;
            }

            public IEnumerable<RectangleF> GetRegionScans(Matrix matrix)
            {
                return _region.GetRegionScans(matrix);
            }
        }

        /// <summary>
        /// Shared by CountedRegion and the cluster: the count at which a region stops receiving
        /// unions, and the value used to mark a region full.
        /// </summary>
        const int PATH_LIMIT = 10000;

        /// <summary>
        /// Empty until the first union, MakeEmpty or MakeInfinite; on an empty list, IsVisible
        /// returns false and GetRegionScans returns no rectangles.
        /// </summary>
        List<CountedRegion> _countedRegions;
        /// <summary>
        /// Guards _countedRegions; callers of GetNextAvailableRegion and CreateNewEmptyRegion must
        /// already hold it, since neither locks.
        /// </summary>
        object _syncRoot;

        /// <returns><c>true</c> if cluster is disposed. <c>false</c> otherwise.</returns>
        public bool IsDisposed
        {
            get;
            private set;
        }

        public RegionCluster()
        {
            _countedRegions = new List<CountedRegion>();
            _syncRoot = new Object();
            IsDisposed = false;
        }

        public RegionCluster(RectangleF rectangleF) : this()
        {
            this.Union(rectangleF);
        }

        public RegionCluster(Region region) : this()
        {
            this.Union(region);
        }

        public RegionCluster(GraphicsPath gp) : this()
        {
            this.Union(gp);
        }

        private void Clear()
        {
            // Disposes every region and empties the list. It takes the lock again when called from
            // Dispose or MakeEmpty, which works because the lock is re-entrant.
            lock (_syncRoot)
            {
                foreach (var countedRegion in _countedRegions)
                    countedRegion.Dispose();
                (_countedRegions as List<CountedRegion>).Clear();
            }
        }

        public void Dispose()
        {
            lock (_syncRoot)
            {
                this.Clear();
                IsDisposed = true;
            }
        }

        /// <summary>
        /// This function will make a deep copy of this RegionCluster with the underlying
        /// Regions duplicated.
        /// </summary>
        public RegionCluster Clone()
        {
            // The copy is filled without its own lock, since no other thread can reach it yet;
            // IsDisposed is not carried over.
            RegionCluster ret = new RegionCluster();
            lock (_syncRoot)
            {
                foreach (var countedRegion in _countedRegions)
                {
                    var regionClone = countedRegion.Clone();
                    ret._countedRegions.Add(regionClone);
                }
            }

            return ret;
        }

        private CountedRegion GetNextAvailableRegion()
        {
            // A linear scan for the first region below the limit, so earlier regions fill up
            // before later ones are used.
            var ret = _countedRegions.FirstOrDefault(r => !r.HasReachedPathLimit);
            if (ret != null)
                return ret;

            // If we didn't find one, start a new one
            return CreateNewEmptyRegion();
        }

        private CountedRegion CreateNewEmptyRegion()
        {
            Region region = new Region();
            region.MakeEmpty();
            // Starts at count 0 and is appended before being returned, so it receives later unions
            // until it is full.
            CountedRegion cr = new CountedRegion(region, 0);
            _countedRegions.Add(cr);

            return cr;
        }

        public bool IsVisible(float x, float y)
        {
            lock (_syncRoot)
            {
                // An empty cluster reports false.
                return _countedRegions.Any(region => region.IsVisible(x,y));
            }
        }

        internal bool IsVisible(RectangleF rectangleF)
        {
            lock (_syncRoot)
            {
                return _countedRegions.Any(region => region.IsVisible(rectangleF));
            }
        }

        public bool IsVisible(PointF pointF)
        {
            lock (_syncRoot)
            {
                return _countedRegions.Any(region => region.IsVisible(pointF.X, pointF.Y));
            }
        }

        /// <summary>
        /// Clones are stored, so other keeps ownership of its regions and each clone keeps its
        /// source's count. The clones are taken under other's lock and added under this one, so
        /// the two locks are never held together.
        /// </summary>
        public void Union(RegionCluster other)
        {
            var clones = new List<CountedRegion>();
            lock (other._syncRoot)
            {
                foreach (var reg in other._countedRegions)
                {
                    clones.Add(reg.Clone());
                }
            }
            lock (_syncRoot)
            {
                _countedRegions.AddRange(clones);
            }
        }

        internal void Union(RectangleF rectangleF)
        {
            lock (_syncRoot)
            {
                var region = GetNextAvailableRegion();
                region.Union(rectangleF);
            }
        }

        internal void Union(GraphicsPath path)
        {
            lock (_syncRoot)
            {
                var region = GetNextAvailableRegion();
                region.Union(path);
            }
        }

        internal void Union(Region region)
        {
            lock (_syncRoot)
            {
                // Only a clone is stored, so the caller keeps ownership of the passed region. The
                // clone is marked full, so later rectangle or path unions never go into it.
                _countedRegions.Add(new CountedRegion(region.Clone(), PATH_LIMIT));
            }
        }

        public void Intersect(Region region)
        {
            lock (_syncRoot)
            {
                foreach (var reg in _countedRegions)
                {
                    // Each region is marked full afterwards, so a later Union starts a new region
                    // that this intersection does not clip.
                    reg.Intersect(region);
                }
            }
        }

        public void Xor(RectangleF rectangleF)
        {
            // The symmetric difference is built in two parts: xorRegion keeps the rectangle minus
            // all existing coverage, and each region loses the rectangle. xorRegion must exclude
            // reg before reg loses the rectangle, or the overlap would stay in xorRegion. For
            // example, coverage [0,10] xor [5,15] leaves reg as [0,5] and xorRegion as [10,15].
            Region xorRegion = new Region(rectangleF);
            lock (_syncRoot)
            {
                foreach (var reg in _countedRegions)
                {
                    xorRegion.Exclude(reg);
                    reg.Exclude(rectangleF);

                }
                // Union(Region) stores a clone as a new full region, so xorRegion can be disposed
                // right after; the nested lock is re-entrant.
                Union(xorRegion);
                xorRegion.Dispose();
            }
        }

        internal void Xor(GraphicsPath gp)
        {
            // Same two-step order as the rectangle Xor, with a path in place of the rectangle.
            Region xorRegion = new Region(gp);
            lock (_syncRoot)
            {
                foreach (var reg in _countedRegions)
                {
                    xorRegion.Exclude(reg);
                    reg.Exclude(gp);
                }
                Union(xorRegion);
                xorRegion.Dispose();
            }
        }

        public void Transform(Matrix matrix)
        {
            lock (_syncRoot)
            {
                foreach (var r in _countedRegions)
                {
                    r.Transform(matrix);
                }
            }
        }

        public void MakeEmpty()
        {
            lock (_syncRoot)
            {
                this.Clear();
                // Leaves one empty region with count 0 rather than an empty list, so the next
                // union reuses it.
                this.CreateNewEmptyRegion();
            }
        }

        public void MakeInfinite()
        {
            lock (_syncRoot)
            {
                this.Clear();
                // The single region becomes infinite with its count at 0, so later unions keep
                // going into it.
                var region = CreateNewEmptyRegion();
                region.MakeInfinite();
            }
        }

        public RectangleF[] GetRegionScans(Matrix matrix)
        {
            var ret = new List<RectangleF>();

            lock (_syncRoot)
            {
                foreach (var reg in _countedRegions)
                {
                    // Scans from separate regions are concatenated without merging, so rectangles
                    // from different regions may overlap.
                    ret.AddRange(reg.GetRegionScans(matrix));
                }
            }

            return ret.ToArray();
        }
    }
}
