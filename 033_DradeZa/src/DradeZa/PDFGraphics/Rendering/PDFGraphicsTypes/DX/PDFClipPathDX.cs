/*
 * Holds a clip region for the Direct2D graphics in one of two forms, chosen by isRectangle: an
 * axis-aligned rectangle kept only as bounds, or a Direct2D geometry. Each clip records the
 * graphics transform that was current when its shape was expressed. UpdateToCurrentTransform
 * re-expresses the shape in the coordinates of the graphics' present transform, and Intersect and
 * Xor call it before they combine anything. Combined results are written through a geometry sink
 * into a new path geometry, and bounds are then refreshed from that geometry. An intersection with
 * a rectangle under an unrotated transform keeps the bounds-only form; a rotated transform or an
 * Xor turns the clip into a geometry. Several interface members only log a silent report and
 * return a default value.
 */
using System;
using System.Linq;
using DX2DFactory = SharpDX.Direct2D1.Factory;
using DX2DDeviceContext = SharpDX.Direct2D1.DeviceContext;
using DX2DGeometry = SharpDX.Direct2D1.Geometry;
using DX2DPathGeometry = SharpDX.Direct2D1.PathGeometry;
using DX2DFigureBegin = SharpDX.Direct2D1.FigureBegin;
using DX2DFigureEnd = SharpDX.Direct2D1.FigureEnd;
using DX2DTransformGeometry = SharpDX.Direct2D1.TransformedGeometry;
using DX2DGeometrySink = SharpDX.Direct2D1.GeometrySink;
using DX2DCombineMode = SharpDX.Direct2D1.CombineMode;
using DX2DRenderTarget = SharpDX.Direct2D1.RenderTarget;
using DXRectF = SharpDX.RectangleF;
using DXMatrix = SharpDX.Matrix3x2;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.DX
{
    public class PDFClipPathDX : IPDFClipPath
    {
        #region ID

        /// <summary>
        /// A counter shared by all instances. Every constructor pre-increments it, so the first
        /// clip gets id 1 and each later one gets the next number.
        /// </summary>
        public static int ID; 

        #endregion ID

        #region members

        private PDFGraphicsDX graphics;
        /// <summary>
        /// The graphics transform in force when the shape was last expressed. Both bounds and
        /// geometry are in that transform's user coordinates.
        /// </summary>
        private DXMatrix transform;
        /// <summary>
        /// For a rectangle clip this is the whole shape. Otherwise it is the bounding box of the
        /// geometry.
        /// </summary>
        private DXRectF bounds;
        /// <summary>
        /// Stays null while the clip is in rectangle form.
        /// </summary>
        private DX2DGeometry geometry;

        private int id;
        private bool disposed;
        private bool isRectangle;
        #endregion members

        #region methods        
        #region constructors

        #region PDFClipPathDX
        /// <summary>
        /// Starts as a rectangle with empty bounds.
        /// </summary>
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics)
        {
            graphics = pPDFGraphics;
            transform = graphics.Transform3x2;
            bounds = DXRectF.Empty;
            geometry = null;
            id = ++ID;
            disposed = false;
            isRectangle = true;
        }
        #endregion PDFClipPathDX

        #region PDFClipPathDX
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics, System.Drawing.RectangleF pRect) //X,Y,Width, Height
        {
            graphics = pPDFGraphics;
            transform = graphics.Transform3x2;

            // Under a rotating transform, the rectangle is stored as a filled, closed, four-corner
            // path and flagged as non-rectangular, so later operations take the geometry branches.
            // The bounds then come from that path.
            if (IsRotated())
            {
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                sink.BeginFigure(new SharpDX.Vector2(pRect.Left, pRect.Top), DX2DFigureBegin.Filled);
                sink.AddLine(new SharpDX.Vector2(pRect.Right, pRect.Top));
                sink.AddLine(new SharpDX.Vector2(pRect.Right, pRect.Bottom));
                sink.AddLine(new SharpDX.Vector2(pRect.Left, pRect.Bottom));
                sink.EndFigure(DX2DFigureEnd.Closed);
                sink.Close();
                isRectangle = false;
                bounds = geometry.GetBounds();
            }
            else
            {
                // Without rotation, the rectangle is kept as plain bounds and no geometry is
                // allocated.
                bounds = new DXRectF(pRect.X, pRect.Y, pRect.Width, pRect.Height);
                geometry = null;
                isRectangle = true;
            }
            
            id = ++ID;
            disposed = false;
        }
        #endregion PDFClipPathDX

        #region PDFClipPathDX
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics, IPDFGraphicsPath pPath)
        {
            graphics = pPDFGraphics;
            transform = graphics.Transform3x2;
            
            geometry = graphics.GetGraphicsPathDX(pPath).GetPathGeometry();
            bounds = geometry.GetBounds();
            id = ++ID;
            disposed = false;
            isRectangle = false;
        }
        #endregion PDFClipPathDX
        #region PDFClipPathDX
        /// <summary>
        /// Takes the given path geometry as it is, and Dispose will dispose it.
        /// </summary>
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics, DX2DPathGeometry pPath)
        {
            graphics = pPDFGraphics;
            transform = graphics.Transform3x2;
            
            geometry = pPath;
            bounds = geometry.GetBounds();
            id = ++ID;
            disposed = false;
            isRectangle = false;
        }

        /// <summary>
        /// The transform is copied through its six elements. Any geometry is rebuilt into a new
        /// path geometry, so the clone and the source each dispose only their own geometry.
        /// </summary>
        private PDFClipPathDX (PDFClipPathDX pSource)
        {
            graphics = pSource.graphics;            
            transform = new DXMatrix(pSource.transform.ToArray());
            geometry = pSource.geometry;
            bounds = pSource.bounds;
            if (geometry != null)
            {
                if (geometry is DX2DPathGeometry)
                {
                    // A path geometry is copied by streaming its figures through an open sink into
                    // a fresh path.
                    DX2DPathGeometry p = new DX2DPathGeometry(graphics.Factory2D);

                    DX2DGeometrySink sink = p.Open();
                    (geometry as DX2DPathGeometry).Stream(sink);
                    sink.Close();
                    geometry = p;
                }
                else
                {
                    // Other geometry kinds, such as a transformed geometry, are simplified into a
                    // new path geometry owned by the clone.
                    DX2DPathGeometry p = new DX2DPathGeometry(graphics.Factory2D);
                    DX2DGeometrySink sink = p.Open();
                    geometry.Simplify(SharpDX.Direct2D1.GeometrySimplificationOption.CubicsAndLines, sink);
                    sink.Close();
                    geometry = p;
                }

            }
            id = ++ID;
            // The clone keeps the source's disposed flag and its rectangle form, and takes a new
            // id.
            disposed = pSource.disposed;
            isRectangle = pSource.isRectangle;
        }
        #endregion PDFClipPathDX
        #endregion constructors

        #region Dispose
        /// <summary>
        /// Releases the geometry and detaches from the graphics. Afterwards the clip is marked
        /// disposed and no longer counts as a rectangle.
        /// </summary>
        public void Dispose()
        {
            graphics = null;
            if (geometry != null)
                geometry.Dispose();
            geometry = null;
            disposed = true;    
            isRectangle = false;
        }
        #endregion Dispose
        #region Clone
        public IPDFClipPath Clone()
        {
            return new PDFClipPathDX(this);
        }
        #endregion Clone
        public bool IsRectangle => isRectangle;
        #region IsRotated
        private bool IsRotated()
        {
            return IsRotated(transform);
        }

        /// <summary>
        /// Both M11 and M12 must be clearly nonzero. The identity matrix (M11 = 1, M12 = 0) gives
        /// false, and a 45° rotation (both ≈ 0.707) gives true.
        /// </summary>
        private static bool IsRotated(DXMatrix pMatrix)
        {
            return System.Math.Abs(pMatrix.M11) > 0.00001 && System.Math.Abs(pMatrix.M12) > 0.00001;
        }
        #endregion IsRotated

        #region Path
        public SharpDX.Direct2D1.Geometry Path
        {
            get
            {
                return geometry;
            }
        }
        #endregion Path
        #region Equals
        public bool Equals(IPDFClipPath pClipPath)
        {
            throwMethodException();
            return false;
        }
        #endregion Equals
        #region GetBounds
        /// <summary>
        /// The bounds are in the coordinates of the stored transform, which may differ from the
        /// graphics' present one. GetCurrentBounds maps them into the present coordinates.
        /// </summary>
        public System.Drawing.RectangleF GetBounds()
        {
            return new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        public DXRectF GetBoundsDX ()
        {
            return bounds;
        }

        #endregion GetBounds
        #region GetCurrentBounds
        internal System.Drawing.RectangleF GetCurrentBounds ()
        {
            // Computes the bounds in the present transform without changing any stored state.
            // Inverting the stored transform T, multiplying by the current G and inverting the
            // product gives T·G⁻¹. That matrix carries stored user coordinates through device
            // space into current user coordinates. If the two transforms are equal, the stored
            // bounds are returned unchanged.
            if (transform != graphics.Transform3x2)
            {
                // adjust our geometry to the current transform
                DXMatrix invTrans = transform;
                invTrans.Invert();
                invTrans = graphics.Transform3x2 * invTrans;
                invTrans.Invert();


                if (!isRectangle)
                {
                    // The temporary transformed geometry is disposed as soon as its bounds are
                    // read. The stored geometry is left as it was.
                    using (DX2DGeometry transformed = new DX2DTransformGeometry(graphics.Factory2D, geometry, invTrans))
                    {
                        DXRectF r = transformed.GetBounds();
                        return new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height);
                    }
                }
                else
                {
                    if (IsRotated(invTrans))
                    {
                        // A rectangle under a rotating mapping is turned into a path so that its
                        // rotated outline gives the bounding box.
                        PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                        using (DX2DGeometry pg = p.GetPathGeometry())
                        using (DX2DGeometry transformed = new SharpDX.Direct2D1.TransformedGeometry(graphics.Factory2D, pg, invTrans))
                        {
                            DXRectF r = transformed.GetBounds();
                            return new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height);
                        }
                    }
                    else
                    {
                        // Only two opposite corners are mapped, and min and abs keep the result
                        // positive even if an axis is mirrored. For example, bounds (10,10,20,20)
                        // under a scale of 2 give corners (20,20) and (60,60), so the result is
                        // (20,20,40,40).
                        SharpDX.Vector2 xy = DXMatrix.TransformPoint(invTrans, new SharpDX.Vector2(bounds.Left, bounds.Top));
                        SharpDX.Vector2 wh = DXMatrix.TransformPoint(invTrans, new SharpDX.Vector2(bounds.Right, bounds.Bottom));
                        DXRectF r = new DXRectF(Math.Min(xy.X, wh.X), Math.Min(xy.Y, wh.Y), Math.Abs(xy.X -wh.X), Math.Abs(xy.Y - wh.Y));
                        return new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height);

                    }
                }
            }
            return GetBounds();
        }

        #endregion GetCurrentBounds
        #region GetRegionScans
        public System.Drawing.RectangleF[] GetRegionScans(System.Drawing.Drawing2D.Matrix matrix)
        {
            throwMethodException();
            return null;
        }
        #endregion GetRegionScans
        #region Complement
        public void Complement(IPDFGraphicsPath path)
        {
            throwMethodException();
        }

        public void Complement(System.Drawing.RectangleF rect)
        {
            throwMethodException();
        }

        public void Complement(IPDFClipPath pPath)
        {
            throwMethodException();
        }
        #endregion Complement
        #region Exclude
        public void Exclude(IPDFGraphicsPath path)
        {
            throwMethodException();
        }

        public void Exclude(System.Drawing.RectangleF rect)
        {
            throwMethodException();
        }

        public void Exclude(IPDFClipPath pPath)
        {
            throwMethodException();
        }
        #endregion Exclude
        #region UpdateToCurrentTransform
        /// <summary>
        /// Unlike GetCurrentBounds, this changes the stored shape. The transform field itself is
        /// overwritten with the mapping T·G⁻¹ and used to rewrite the shape. At the end it is set
        /// to the present graphics transform. When the two transforms already compare equal,
        /// nothing happens.
        /// </summary>
        internal void UpdateToCurrentTransform()
        {
            if (transform != graphics.Transform3x2)
            {
                // adjust our geometry to the current transform
                transform.Invert();
                transform = graphics.Transform3x2 * transform;
                transform.Invert();

                if (!isRectangle)
                {
                    // The old geometry is re-expressed as a new path geometry and then disposed.
                    DX2DGeometry old = geometry;
                    // The transformed view is simplified into a new, self-contained path geometry.
                    // The wrapper and the old geometry are disposed afterwards.
                    using (DX2DGeometry t = new DX2DTransformGeometry(graphics.Factory2D, old, transform))
                    {
                        geometry = new DX2DPathGeometry(graphics.Factory2D);
                        DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                        t.Simplify(SharpDX.Direct2D1.GeometrySimplificationOption.CubicsAndLines, sink);
                        sink.Close();
                    }
                    old.Dispose();
                    bounds = geometry.GetBounds();
                }
                else if (IsRotated())
                {
                    // A rectangle under a rotating mapping becomes a transformed geometry that
                    // wraps the rectangle's path, and it leaves the rectangle form.
                    PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                    geometry = new DX2DTransformGeometry(graphics.Factory2D, p.GetPathGeometry(), transform);
                    isRectangle = false;
                    bounds = geometry.GetBounds();
                }
                else
                {
                    // As in GetCurrentBounds, two corners are mapped and normalised. For example,
                    // a mirror in x turns (10,10,20,20) into corners (-10,10) and (-30,30), giving
                    // (-30,10,20,20).
                    SharpDX.Vector2 xy = SharpDX.Matrix3x2.TransformPoint(transform, new SharpDX.Vector2(bounds.Left, bounds.Top));
                    SharpDX.Vector2 wh = SharpDX.Matrix3x2.TransformPoint(transform, new SharpDX.Vector2(bounds.Right, bounds.Bottom));
                    bounds = new DXRectF(Math.Min(xy.X, wh.X), Math.Min(xy.Y, wh.Y), Math.Abs(xy.X - wh.X), Math.Abs(xy.Y - wh.Y));
                }
                // Recording the present transform means later calls do nothing until the graphics
                // transform changes again.
                transform = graphics.Transform3x2;
            }
        }
        #endregion UpdateToCurrentTransform        
        #region Intersect        
        /// <summary>
        /// The argument is cast to PDFGraphicsPathDX with no null check, so it has to be one. Its
        /// coordinates are taken as current user coordinates, which is why this clip is updated
        /// first.
        /// </summary>
        public void Intersect(IPDFGraphicsPath path)
        {
            UpdateToCurrentTransform();
            // next simple check, if path is a rect we can easily intersect as rectangles
            if ((path as PDFGraphicsPathDX).IsRectangle)
            {
                Intersect(path.GetBounds());
                return;
            }
            if (!isRectangle)
            {
                // The old geometry is disposed once the combined result has been written. The
                // argument's geometry is not disposed.
                DX2DGeometry p = geometry;
                DX2DGeometry o = (path as PDFGraphicsPathDX).GetPathGeometry();
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                p.Combine(o, DX2DCombineMode.Intersect, sink);
                sink.Close();
                p.Dispose();
                bounds = geometry.GetBounds();
                isRectangle = false;
                return;
            }
            // complex case, no choice we have to do it
            {
                // This clip is a rectangle here, so its bounds are first turned into a path that
                // can be combined with the argument.
                PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                DX2DGeometry p1 = p.GetPathGeometry();
                DX2DGeometry o = (path as PDFGraphicsPathDX).GetPathGeometry();
                
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();

                p1.Combine(o, DX2DCombineMode.Intersect, sink);
                sink.Close();
                p1.Dispose();
                bounds = geometry.GetBounds();
                isRectangle = false;
            }
        }

        /// <summary>
        /// The rectangle is taken in current user coordinates. The clip is brought into the present
        /// transform first so that both shapes share one space.
        /// </summary>
        public void Intersect(System.Drawing.RectangleF pClipRect)
        {
            UpdateToCurrentTransform();
            if (!isRectangle)
            {
                DX2DGeometry d = geometry;
                PDFGraphicsPathDX p = graphics.CreateGraphicsPath(pClipRect) as PDFGraphicsPathDX;
                DX2DGeometry p1 = p.GetPathGeometry();
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                d.Combine(p1, DX2DCombineMode.Intersect, sink);
                sink.Close();
                d.Dispose();
                transform = graphics.Transform3x2;
                bounds = geometry.GetBounds();
                isRectangle = false;
            }
            else if (IsRotated())
            {
                // best shot try to create one shape or the other

                PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                // The result of intersecting through the path is no longer a rectangle, even if
                // the region happens to look like one.
                DX2DGeometry p1 = p.GetPathGeometry();
                PDFGraphicsPathDX r = graphics.CreateGraphicsPath(pClipRect) as PDFGraphicsPathDX;
                DX2DGeometry p2 = r.GetPathGeometry();
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                p1.Combine(p2, DX2DCombineMode.Intersect, sink);
                sink.Close();
                p1.Dispose();
                transform = graphics.Transform3x2;
                bounds = geometry.GetBounds();
                isRectangle = false;  
            }
            else
            {
                // both are axis aligned rects, intersect them as rects
                DXRectF r = new DXRectF(pClipRect.X, pClipRect.Y, pClipRect.Width, pClipRect.Height);
                // Both shapes are axis-aligned, so the clip stays in bounds-only form and any
                // geometry reference is dropped.
                bounds = DXRectF.Intersect(r, bounds);
                transform = graphics.Transform3x2;
                geometry = null;
                isRectangle = true;
            }
        }

        /// <summary>
        /// Clips of any other type are ignored. The argument is first brought to the current
        /// transform; if it is still a rectangle, it is intersected through its bounds.
        /// </summary>
        public void Intersect(IPDFClipPath pPath)
        {
            PDFClipPathDX p = pPath as PDFClipPathDX;
            if (p == null)
                return;
            // The argument clip is updated as well, so this call changes that clip's stored state
            // too.
            p.UpdateToCurrentTransform();
            // next simple check, if path is a rect we can easily intersect as rectangles
            if (p.IsRectangle)
            {
                Intersect(p.GetBounds());
                return;
            }
            UpdateToCurrentTransform();
            if (!isRectangle)
            {
                DX2DGeometry d = geometry;
                // The other clip's geometry has already been brought to the current transform.
                DX2DGeometry p1 = p.Path;
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                d.Combine(p1, DX2DCombineMode.Intersect, sink);
                sink.Close();
                d.Dispose();
                transform = graphics.Transform3x2;
                bounds = geometry.GetBounds();
                isRectangle = false;
                return;
            }
            // this is a rect, the other is not, we have to calc it
            PDFGraphicsPathDX p2 = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
            DX2DGeometry p3 = p2.GetPathGeometry();
            DX2DGeometry p4 = p.Path;
            geometry = new DX2DPathGeometry(graphics.Factory2D);
            DX2DGeometrySink sink1 = (geometry as DX2DPathGeometry).Open();
            p3.Combine(p4, DX2DCombineMode.Intersect, sink1);
            sink1.Close();
            p3.Dispose();
          
            transform = graphics.Transform3x2;
            bounds = geometry.GetBounds();
            isRectangle = false;
        }
        #endregion Intersect
        #region IsEmpty
        public bool IsEmpty()
        {
            throwMethodException();
            return false;
        }
        #endregion IsEmpty
        #region IsInfinite
        public bool IsInfinite()
        {
            throwMethodException();
            return false;
        }
        #endregion IsInfinite
        #region IsVisible
        public bool IsVisible(System.Drawing.Point point)
        {
            throwMethodException();
            return false;
        }

        public bool IsVisible(System.Drawing.PointF point)
        {
            throwMethodException();
            return false;
        }

        public bool IsVisible(System.Drawing.RectangleF rect)
        {
            throwMethodException();
            return false;
        }

        public bool IsVisible(float x, float y)
        {
            throwMethodException();
            return false;
        }
        #endregion IsVisible
        #region MakeEmpty
        public void MakeEmpty()
        {
            throwMethodException();
        }
        #endregion MakeEmpty        
        #region MakeInfinite
        /// <summary>
        /// An unbounded clip is represented as a square from -100000 to 100000 on each axis, in
        /// rectangle form.
        /// </summary>
        public void MakeInfinite()
        {
            transform = graphics.Transform3x2;
            isRectangle = true;
            bounds = new DXRectF(-100000f, -100000f, 200000, 200000);
            if (geometry != null)
                geometry.Dispose();
            geometry = null;                 
        }
        #endregion MakeInfinite                
        #region Transform
        /// <summary>
        /// The given matrix is placed before the stored transform. The geometry is wrapped in a
        /// transformed geometry rather than rebuilt, and the wrapper refers to the previous
        /// geometry instead of disposing it.
        /// </summary>
        public void Transform(System.Drawing.Drawing2D.Matrix matrix)
        {
            DXMatrix m = new DXMatrix(matrix.Elements);
            transform = m * transform;
            if (!isRectangle)
            {
                geometry = new DX2DTransformGeometry(graphics.Factory2D, geometry, m);
                bounds = geometry.GetBounds();
            }
            else if (IsRotated())
            {
                // IsRotated tests the transform that was just combined, so a rotating matrix turns
                // a rectangle clip into a wrapped path.
                PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                geometry = new DX2DTransformGeometry(graphics.Factory2D, p.GetPathGeometry(), m);
                isRectangle = false;
                bounds = geometry.GetBounds();
            }
            else
            {
                // Corners are mapped by the given matrix alone, then normalised with min and abs,
                // as in UpdateToCurrentTransform.
                SharpDX.Vector2 xy = SharpDX.Matrix3x2.TransformPoint(m, new SharpDX.Vector2(bounds.Left, bounds.Top));
                SharpDX.Vector2 wh = SharpDX.Matrix3x2.TransformPoint(m, new SharpDX.Vector2(bounds.Right, bounds.Bottom));
                bounds = new DXRectF(Math.Min(xy.X, wh.X), Math.Min(xy.Y, wh.Y), Math.Abs(xy.X - wh.X), Math.Abs(xy.Y - wh.Y));
            }
        }
        #endregion Transform
        #region Translate
        public void Translate(float dx, float dy)
        {
            throwMethodException();
        }

        public void Translate(int dx, int dy)
        {
            throwMethodException();
        }
        #endregion Translate
        #region Union
        public void Union(IPDFGraphicsPath path)
        {
            throwMethodException();
        }

        public void Union(System.Drawing.RectangleF rect)
        {
            throwMethodException();
        }

        public void Union(IPDFClipPath pPath)
        {
            throwMethodException();
        }
        #endregion Union
        #region Xor
       /// <summary>
       /// Requires a PDFGraphicsPathDX, the same as Intersect. A path that is a rectangle is passed
       /// on to the rectangle overload through its bounds.
       /// </summary>
       public void Xor(IPDFGraphicsPath path)
        {
            UpdateToCurrentTransform();
            // next simple check, if path is a rect we can easily Xor as rectangles
            if ((path as PDFGraphicsPathDX).IsRectangle)
            {
                Xor(path.GetBounds());
                return;
            }
            if (!isRectangle)
            {
                DX2DGeometry p = geometry;
                DX2DGeometry o = (path as PDFGraphicsPathDX).GetPathGeometry();
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                p.Combine(o, DX2DCombineMode.Xor, sink);
                sink.Close();
                p.Dispose();
                bounds = geometry.GetBounds();
                isRectangle = false;
                return;
            }
            // complex case, no choice we have to do it
            {
                PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                
                DX2DGeometry p1 = p.GetPathGeometry();
                DX2DGeometry o = (path as PDFGraphicsPathDX).GetPathGeometry();

                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();

                p1.Combine(o, DX2DCombineMode.Xor, sink);
                sink.Close();
                p1.Dispose();
                bounds = geometry.GetBounds();
                isRectangle = false;
            }
        }

        /// <summary>
        /// The Xor of two rectangles is in general not a rectangle, so even the rectangle form ends
        /// up as a path geometry.
        /// </summary>
        public void Xor(System.Drawing.RectangleF rect)
        {
            UpdateToCurrentTransform();
            if (!isRectangle)
            {
                DX2DGeometry d = geometry;
                PDFGraphicsPathDX p = graphics.CreateGraphicsPath(rect) as PDFGraphicsPathDX;
                DX2DGeometry p1 = p.GetPathGeometry();
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                d.Combine(p1, DX2DCombineMode.Xor, sink);
                sink.Close();
                d.Dispose();
                transform = graphics.Transform3x2;
                bounds = geometry.GetBounds();
                isRectangle = false;
            }
            else
            {
                PDFGraphicsPathDX p = new PDFGraphicsPathDX(graphics.Factory2D, bounds);
                DX2DGeometry p1 = p.GetPathGeometry();
                PDFGraphicsPathDX r = graphics.CreateGraphicsPath(rect) as PDFGraphicsPathDX;
                DX2DGeometry p2 = r.GetPathGeometry();
                geometry = new DX2DPathGeometry(graphics.Factory2D);
                DX2DGeometrySink sink = (geometry as DX2DPathGeometry).Open();
                p1.Combine(p2, DX2DCombineMode.Xor, sink);
                sink.Close();
                p1.Dispose();
                transform = graphics.Transform3x2;
                bounds = geometry.GetBounds();
                isRectangle = false;
            }       
        }

        public void Xor(IPDFClipPath pPath)
        {
            throwMethodException();
        }


        #endregion Xor

        #region throwMethodException
        /// <summary>
        /// Members that route here only post a silent report through PDFUtil.Report; nothing is
        /// thrown, and their callers return a default value.
        /// </summary>
        private void throwMethodException ()
        {
            PDFUtil.Report.MsgSilent("PDFClipPathDX", "Not Implemented");
        }
        #endregion throwMethodException
        #endregion methods
    }
}
