using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Util.Clipping;
using System.Linq;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// A hit test structure which utilizes a list of hit test shapes to perform its hit testing.
    /// </summary>
    internal class HitTestShapeCluster : IHitTestCluster, IDisposable
    {
        /// <summary>
        /// A list of AHitTestShapes that will be used for hit testing.
        /// </summary>
        private readonly List<AHitTestShape> _hitTestShapes;

        /// <summary>
        /// Descriptor for identifying the first shape added to the HitTestShapeCluster.
        /// </summary>
        private readonly HitTestInitialState _initialState;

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
        /// <param name="pInitialState">A descriptor for identifying the first shape added to the HitTestShapeCluster.</param>
        public HitTestShapeCluster(HitTestInitialState pInitialState)
        {
            _hitTestShapes = new List<AHitTestShape>();
            _initialState = pInitialState;
            _syncRoot = new object();
            IsDisposed = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// Unionizes the RectangleF with the default equal to HitTestInitialState.Empty
        /// <param name="rectangleF"></param>
        public HitTestShapeCluster(RectangleF rectangleF)
            : this(HitTestInitialState.Empty)
        {
            Union(rectangleF);
        }

        #region IHitTestCluster Methods

        /// <summary>
        /// Releases the resources used by the HitTestShapeCluster.
        /// </summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                _hitTestShapes.Clear();
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Determines if any rectangle would be drawn if filled with the system's current raster operation.
        /// </summary>
        /// <param name="pointF">A PointF structure that represents a point to check for visibility.</param>
        /// <returns>true if pointF is contained in the visible clip region of this HitTestShapeCluster.</returns>
        public bool IsVisible(PointF pointF)
        {
            return IsVisible(pointF.X, pointF.Y);
        }

        /// <summary>
        /// Determines if any rectangle would be drawn if filled with the system's current raster operation.
        /// </summary>
        /// <param name="x">X-coordinate of point at which to start the visibility test.</param>
        /// <param name="y">Y-coordinate of point at which to start the visibility test.</param>
        /// <returns>True if the point is inside this structure, otherwise, false.</returns>
        public bool IsVisible(float x, float y)
        {
            lock (_syncRoot)
            {
                // Starting from Infinite means everything is visible until the shapes say
                // otherwise.
                bool visibleState = (_initialState == HitTestInitialState.Infinite);
                foreach (AHitTestShape s in _hitTestShapes)
                {
                    visibleState = s.IsVisible(x, y, visibleState);
                }

                return visibleState;
            }
        }

        /// <summary>
        /// Determines if any rectangle would be drawn if filled with the system's current raster operation.
        /// </summary>
        /// <param name="rectangleF">Rectangle to be tested for visibility.</param>
        /// <returns>True if any portion of this structure is visible inside the specified rectangle, otherwise, false.</returns>
        public bool IsVisible(RectangleF rectangleF)
        {
            lock (_syncRoot)
            {
                bool visibleState = (_initialState == HitTestInitialState.Infinite);
                return IsVisible(rectangleF, 0, visibleState);
            }
        }

        private bool IsVisible(RectangleF rectangleF, int pStartIndex, bool pVisibleState)
        {
            lock (_syncRoot)
            {
                for (int i = pStartIndex; i < _hitTestShapes.Count; i++)
                {
                    // The last-item flag tells the shape not to split, because no later shape
                    // remains to resolve the parts.
                    HitTestResult result = _hitTestShapes[i]
                        .IsVisible(rectangleF, pVisibleState, i == _hitTestShapes.Count - 1);
                    if (result.Split)
                    {
                        if (result.InShape == null)
                        {
                            // The area is visible if either part survives the remaining shapes.
                            // Each recursion starts after the shape that split it.
                            return (IsVisible(result.InRect, i + 1, result.InState) ||
                                    IsVisible(result.OutShape, i + 1, result.OutState));
                        }
                        return (IsVisible(result.InShape, i + 1, result.InState) ||
                                IsVisible(result.OutShape, i + 1, result.OutState));
                    }
                    pVisibleState = result.VisibleState;
                }
                return pVisibleState;
            }
        }

        private bool IsVisible(Polygon polygon, int pStartIndex, bool pVisibleState)
        {
            lock (_syncRoot)
            {
                for (int i = pStartIndex; i < _hitTestShapes.Count; i++)
                {
                    HitTestResult result =
                        _hitTestShapes[i].IsVisible(polygon, pVisibleState, i == _hitTestShapes.Count - 1);
                    if (result.Split)
                    {
                        if (result.InShape == null)
                        {
                            return (IsVisible(result.InRect, i + 1, result.InState) ||
                                    IsVisible(result.OutShape, i + 1, result.OutState));
                        }
                        return (IsVisible(result.InShape, i + 1, result.InState) ||
                                IsVisible(result.OutShape, i + 1, result.OutState));
                    }
                    pVisibleState = result.VisibleState;
                }
                return pVisibleState;
            }
        }

        /// <summary>
        /// Adds the specified rectangle to the HitTestShapeCluster.
        /// </summary>
        /// <param name="rectangleF">Rectangle to unionize with the existing shapes.</param>
        public void Union(RectangleF rectangleF)
        {
            // With a non-empty initial state, unions are dropped until another shape exists,
            // because uniting anything with an infinite start changes nothing.
            if (_initialState == HitTestInitialState.Empty || _hitTestShapes.Count > 0)
            {
                lock (_syncRoot)
                {
                    _hitTestShapes.Add(new HitTestRectangle(rectangleF, ShapeActionType.Union));
                }
            }
        }

        /// <summary>
        /// Adds the specified path to the HitTestShapeCluster.
        /// </summary>
        /// <param name="path">Path to unionize with the existing shapes.</param>
        public void Union(GraphicsPath path)
        {
            if (_initialState == HitTestInitialState.Empty || _hitTestShapes.Count > 0)
            {
                lock (_syncRoot)
                {
                    _hitTestShapes.Add(new HitTestPolygon(path, ShapeActionType.Union));
                }
            }
        }

        /// <summary>
        /// Adds the specified rectangle to the HitTestShapeCluster.
        /// </summary>
        /// <param name="rectangleF">Rectangle to xor with the existing shapes.</param>
        public void Xor(RectangleF rectangleF)
        {
            lock (_syncRoot)
            {
                _hitTestShapes.Add(new HitTestRectangle(rectangleF, ShapeActionType.XOR));
            }
        }

        /// <summary>
        /// Adds the specified path to the HitTestShapeCluster.
        /// </summary>
        /// <param name="path">Path to xor with the existing shapes.</param>
        public void Xor(GraphicsPath path)
        {
            lock (_syncRoot)
            {
                _hitTestShapes.Add(new HitTestPolygon(path, ShapeActionType.XOR));
            }
        }

        /// <summary>
        /// Applies a transform to the HitTestShapeCluster.
        /// </summary>
        /// <param name="matrix">Matrix that defines the transform to apply to the shapes.</param>
        public void Transform(Matrix matrix)
        {
            lock (_syncRoot)
            {
                // Shapes are rebuilt rather than changed in place, because a rectangle can turn
                // into a polygon.
                List<AHitTestShape> newShapes = new List<AHitTestShape>();
                foreach (AHitTestShape s in _hitTestShapes)
                {
                    AHitTestShape hts = s.Transform(matrix);
                    newShapes.Add(hts);
                }
                _hitTestShapes.Clear();
                _hitTestShapes.AddRange(newShapes);
            }
        }

        #endregion
    }
}
