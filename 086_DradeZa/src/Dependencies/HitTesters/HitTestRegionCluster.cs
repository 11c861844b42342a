using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// A hit test structure which utilizes a list of Regions to perform its hit testing.
    /// </summary>
    public class HitTestRegionCluster : IHitTestCluster, IDisposable
    {
        /// <summary>
        /// The most operations one Region takes before the next union goes to a fresh Region. This
        /// keeps single regions from growing without bound.
        /// </summary>
        private const int PATH_LIMIT = 10000;

        /// <summary>
        /// A wrapped Region that also tracks the number of paths in itself.
        /// </summary>
        private sealed class CountedRegion : IDisposable
        {
            /// <summary>
            /// The underlying region.
            /// </summary>
            private readonly Region _region;

            /// <summary>
            /// The number of paths in <see cref="_region"/>.
            /// </summary>
            private int _pathCount;

            /// <summary>
            /// True if <see cref="_region"/> has accumulated too many paths, otherwise false.
            /// </summary>
            public bool HasReachedPathLimit => _pathCount >= PATH_LIMIT;

            /// <summary>
            /// The default marks a region as full, so a region passed in from outside is never
            /// reused for later unions.
            /// </summary>
            public CountedRegion(Region region, int pathCount = PATH_LIMIT)
            {
                _region = region;
                _pathCount = pathCount;
            }

            /// <summary>
            /// Implicit conversion operator from CountedRegion to Region.
            /// </summary>
            /// <param name="region">The CountedRegion to be converted.</param>
            /// <returns>The underlying Region of CountedRegion.</returns>
            public static implicit operator Region(CountedRegion region)
            {
                return region._region;
            }

            /// <summary>
            /// Releases the resources used by the region.
            /// </summary>
            public void Dispose()
            {
                _region.Dispose();
            }

            /// <summary>
            /// Creates and returns a copy of the region along with the path count.
            /// </summary>
            /// <returns>A copy of the region with identical path count.</returns>
            public CountedRegion Clone()
            {
                // The clone owns its own GDI+ Region, so disposing either copy leaves the other
                // usable.
                return new CountedRegion(_region.Clone(), _pathCount);
            }

            /// <summary>
            /// Determines whether any portion of the region would be drawn if filled with the system's current raster operation.
            /// </summary>
            /// <param name="x">The x-coordinate to test for visibility.</param>
            /// <param name="y">The y-coordinate to test for visibility.</param>
            /// <returns>True if the point is inside the region, otherwise false.</returns>
            public bool IsVisible(float x, float y)
            {
                return _region.IsVisible(x, y);
            }

            /// <summary>
            /// Determines whether any portion of the region would be drawn if filled with the system's current raster operation.
            /// </summary>
            /// <param name="rectangleF">The rectangle to be tested for visibility.</param>
            /// <returns>True if the rectangles intersect, otherwise false.</returns>
            internal bool IsVisible(RectangleF rectangleF)
            {
                return _region.IsVisible(rectangleF);
            }

            /// <summary>
            /// Adds the interior of a rectangle to this region.
            /// </summary>
            /// <param name="rectangleF">Rectangle in world coordinates to union with the interior of this region.</param>
            public void Union(RectangleF rectangleF)
            {
                _region.Union(rectangleF);
                _pathCount++;
            }

            /// <summary>
            /// Adds the interior of the specified path to this region.
            /// </summary>
            /// <param name="path">GraphicsPath to combine with this region.</param>
            internal void Union(GraphicsPath path)
            {
                _region.Union(path);
                _pathCount++;
            }

            /// <summary>
            /// Replaces the current region with its intersection with another region.
            /// </summary>
            /// <param name="region">The other region.</param>
            public void Intersect(Region region)
            {
                _region.Intersect(region);
                // After an intersection the region is marked full and never receives further
                // unions, since a union added later would not respect the intersection.
                _pathCount = PATH_LIMIT;
            }

            /// <summary>
            /// Updates this region to the portion of its interior that does not intersect with a rectangle.
            /// </summary>
            /// <param name="rectangleF">Rectangle in world coordinates to exclude from this region.</param>
            public void Exclude(RectangleF rectangleF)
            {
                _region.Exclude(rectangleF);
                _pathCount++;
            }

            /// <summary>
            /// Updates this region to the portion of its interior that does not intersect with the path interior.
            /// </summary>
            /// <param name="gp">GraphicsPath to exclude from this region.</param>
            internal void Exclude(GraphicsPath gp)
            {
                _region.Exclude(gp);
                _pathCount++;
            }

            /// <summary>
            /// Applies a transform to this region.
            /// </summary>
            /// <param name="matrix">Matrix that defines the transform to apply to this region.</param>
            public void Transform(Matrix matrix)
            {
                _region.Transform(matrix);
            }

            /// <summary>
            /// Initializes this Region object as being empty.
            /// </summary>
            public void MakeEmpty()
            {
                _region.MakeEmpty();
                _pathCount = 0;
            }

            /// <summary>
            /// Initializes this Region object to an infinite interior. An infinite Region is the same as a rectangle with infinite top, left, bottom, and right (x = -infinity, y = -infinity, width = infinity, height = infinity).
            /// </summary>
            public void MakeInfinite()
            {
                _region.MakeInfinite();
                // An infinite region counts as empty of paths, so later unions can still go into
                // it.
                _pathCount = 0;
            }

            /// <summary>
            /// Retrieves an array of rectangles that represent the scans that comprise this region after the specified matrix is applied.
            /// </summary>
            /// <param name="matrix">Matrix to be applied to the region.</param>
            /// <returns>List of the rectangles that forms the scans or rectangles that comprise this region.</returns>
            public IEnumerable<RectangleF> GetRegionScans(Matrix matrix)
            {
                return _region.GetRegionScans(matrix);
            }
        }

        /// <summary>
        /// A list of Regions that will be used for hit testing.
        /// </summary>
        private List<CountedRegion> _countedRegions;

        /// <summary>
        /// Object used for synchronization.
        /// </summary>
        private readonly object _syncRoot;

        /// <summary>
        /// True if <see cref="Dispose"/> has been called.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pInitialState">A descriptor for identifying the first shape added to the HitTestRegionCluster.</param>
        public HitTestRegionCluster(HitTestInitialState pInitialState)
        {
            // A Hidden or other state adds no region at all, so every test returns false until
            // something is added.
            _countedRegions = new List<CountedRegion>();
            _syncRoot = new object();
            IsDisposed = false;

            switch (pInitialState)
            {
                case HitTestInitialState.Empty:
                    CreateNewEmptyRegion();
                    break;

                case HitTestInitialState.Infinite:
                    // The infinite region is added to the list and counted at zero, so later
                    // unions may be merged into it.
                    CreateNewEmptyRegion().MakeInfinite();
                    break;
            }
        }

        /// <summary>
        /// Constructor that creates a cluster without any regions.
        /// </summary>
        private HitTestRegionCluster()
        {
            _countedRegions = new List<CountedRegion>();
            _syncRoot = new object();
            IsDisposed = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rectangleF">The rectangle to unionize with the initial state.</param>
        public HitTestRegionCluster(RectangleF rectangleF)
            : this(HitTestInitialState.Empty)
        {
            Union(rectangleF);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gp">The path to unionize with the initial state.</param>
        public HitTestRegionCluster(GraphicsPath gp)
            : this(HitTestInitialState.Empty)
        {
            Union(gp);
        }

        #region IHitTestCluster Methods

        /// <summary>
        /// Releases the resources used by the HitTestRegionCluster.
        /// </summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                foreach (CountedRegion region in _countedRegions)
                {
                    region.Dispose();
                }
                _countedRegions.Clear();
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Returns a clone of the object.
        /// </summary>
        /// <returns>A clone of this. A new HitTestRegionCluster.</returns>
        public HitTestRegionCluster Clone()
        {
            HitTestRegionCluster newCluster = new HitTestRegionCluster();
            lock (_syncRoot)
            {
                foreach (CountedRegion region in _countedRegions)
                {
                    var newRegion = region.Clone();
                    newCluster._countedRegions.Add(newRegion);
                }
            }
            return newCluster;
        }

        /// <summary>
        /// Gets the first region that has not reached the path limit, or a new empty one if there is none.
        /// </summary>
        /// <returns>A region that can be used to union.</returns>
        private CountedRegion GetNextAvailableRegion()
        {
            // The first region under the limit is used, so earlier regions fill up before new ones
            // are created.
            var suitableRegion = _countedRegions.FirstOrDefault(r => !r.HasReachedPathLimit);
            return suitableRegion ?? CreateNewEmptyRegion();
        }

        /// <summary>
        /// Creates a new empty region and adds it to the collection of counted regions.
        /// </summary>
        private CountedRegion CreateNewEmptyRegion()
        {
            var newRegion = new CountedRegion(new Region());
            newRegion.MakeEmpty();
            _countedRegions.Add(newRegion);
            return newRegion;
        }

        /// <summary>
        /// Determines if any portion of any region would be drawn if filled with the system's current raster operation.
        /// </summary>
        /// <param name="x">X-coordinate of point at which to start the visibility test.</param>
        /// <param name="y">Y-coordinate of point at which to start the visibility test.</param>
        /// <returns>True if point at (x, y) is contained visible inside the region, otherwise false.</returns>
        public bool IsVisible(float x, float y)
        {
            lock (_syncRoot)
            {
                // The cluster is the union of its regions, so a hit in any one region counts.
                return _countedRegions.Any(region => region.IsVisible(x, y));
            }
        }

        /// <summary>
        /// Determines if any portion of any region would be drawn if filled with the system's current raster operation.
        /// </summary>
        /// <param name="rectangleF">RectangleF structure that represents a rectangle in world coordinates to test for visibility.</param>
        /// <returns>True if any portion of any interior is visible inside <paramref name="rectangleF"/>, otherwise, false.</returns>
        public bool IsVisible(RectangleF rectangleF)
        {
            lock (_syncRoot)
            {
                return _countedRegions.Any(region => region.IsVisible(rectangleF));
            }
        }

        /// <summary>
        /// Determines whether pointF is contained in any of the interiors of this region.
        /// </summary>
        /// <param name="pointF">Represents a PointF structure that represents a point to check for visibility.</param>
        /// <returns>true if pointF is contained in any of the interiors of this region, otherwise, false.</returns>
        public bool IsVisible(PointF pointF)
        {
            lock (_syncRoot)
            {
                return _countedRegions.Any(region => region.IsVisible(pointF.X, pointF.Y));
            }
        }

        /// <summary>
        /// Adds each of the interiors of another HitTestRegionCluster to the end of the list.
        /// </summary>
        /// <param name="other">The HitTestRegionCluster to add to construct a HitTestRegionCluster made up of regions of hit test regions</param>
        /// <remarks>Note the two locks are taken one after the other, never held together.</remarks>
        public void Union(HitTestRegionCluster other)
        {
            // The other cluster's regions are cloned under its lock first and added under this
            // lock afterwards, so the two locks are never held at the same time.
            var otherCluster = other;
            var clones = new List<CountedRegion>();
            lock (otherCluster._syncRoot)
            {
                foreach (var region in otherCluster._countedRegions)
                {
                    // Each region is cloned so the two clusters never share a GDI+ Region that
                    // one of them could dispose.
                    clones.Add(region.Clone());
                }
            }
            lock (_syncRoot)
            {
                _countedRegions.AddRange(clones);
            }
        }

        /// <summary>
        /// Adds the interior of a rectangle to an existing region in the list.
        /// </summary>
        /// <param name="rectangleF">Rectangle in world coordinates to union with the interior of this region.</param>
        public void Union(RectangleF rectangleF)
        {
            lock (_syncRoot)
            {
                GetNextAvailableRegion().Union(rectangleF);
            }
        }

        /// <summary>
        /// Adds the interior of the specified path to an existing region in the list.
        /// </summary>
        /// <param name="path">GraphicsPath to combine with this region.</param>
        public void Union(GraphicsPath path)
        {
            lock (_syncRoot)
            {
                GetNextAvailableRegion().Union(path);
            }
        }

        /// <summary>
        /// Adds an existing <see cref="Region"/> to this cluster.
        /// </summary>
        /// <param name="region">The existing region to add.</param>
        internal void Union(Region region)
        {
            lock (_syncRoot)
            {
                // The region is cloned, so the caller keeps ownership of the one passed in. The
                // clone is marked full.
                _countedRegions.Add(new CountedRegion(region.Clone()));
            }
        }

        /// <summary>
        /// Replaces all the existing regions to its intersection with a new Region.
        /// </summary>
        /// <param name="region">The other region with which to intersects each of the regions in the list.</param>
        public void Intersect(Region region)
        {
            lock (_syncRoot)
            {
                foreach (CountedRegion countedRegion in _countedRegions)
                {
                    // Intersecting every member region gives the intersection of their union,
                    // because intersection distributes over union.
                    countedRegion.Intersect(region);
                }
            }
        }

        /// <summary>
        /// Xor a RectangleF
        /// </summary>
        /// <param name="rectangleF">rectanglef to xor</param>
        public void Xor(RectangleF rectangleF)
        {
            Region rectangleRegion = new Region(rectangleF);
            lock (_syncRoot)
            {
                //For each region in the list exclude it from the rectangle's region
                //And vice versa
                foreach (CountedRegion countedRegion in _countedRegions)
                {
                    // The new piece ends up as the part of the rectangle outside every existing
                    // region, and each existing region loses the rectangle. Together this gives
                    // the exclusive-or.
                    rectangleRegion.Exclude(countedRegion);
                    countedRegion.Exclude(rectangleF);
                }

                // The lock is re-entrant on the same thread, so this nested Union call is allowed.
                Union(rectangleRegion);
                rectangleRegion.Dispose();
            }
        }

        /// <summary>
        /// Xor a graphics path
        /// </summary>
        /// <param name="gp">Graphics path</param>
        public void Xor(GraphicsPath gp)
        {
            Region pathRegion = new Region(gp);
            lock (_syncRoot)
            {
                //For each region in the list exclude it from the path's region
                //And vice versa
                foreach (CountedRegion countedRegion in _countedRegions)
                {
                    pathRegion.Exclude(countedRegion);
                    countedRegion.Exclude(gp);
                }

                Union(pathRegion);
                pathRegion.Dispose();
            }
        }

        /// <summary>
        /// Transforms each region in the list.
        /// </summary>
        /// <param name="matrix">The matrix that defines the transformation.</param>
        public void Transform(Matrix matrix)
        {
            lock (_syncRoot)
            {
                foreach (CountedRegion region in _countedRegions)
                {
                    region.Transform(matrix);
                }
            }
        }

        /// <summary>
        /// Retrieves an array of rectangles that represent the scans that comprise this region after the specified matrix is applied.
        /// </summary>
        /// <param name="matrix">Matrix to be applied to the region.</param>
        /// <returns>List of the rectangles that forms the scans or rectangles that comprise this region.</returns>
        public RectangleF[] GetRegionScans(Matrix matrix)
        {
            // Scans are gathered per region and may overlap between regions.
            List<RectangleF> transformedScans = new List<RectangleF>();
            lock (_syncRoot)
            {
                foreach (CountedRegion r in _countedRegions)
                {
                    transformedScans.AddRange(r.GetRegionScans(matrix));
                }
            }
            return transformedScans.ToArray();
        }

        #endregion

    }
}
