/*
 * Holds a clipping region for the Direct2D PDF renderer in one of two forms: an axis-aligned
 * rectangle kept only as bounds, or a Direct2D geometry with its bounds cached. Every clip records
 * the graphics object's transform at the time its coordinates were defined. Before a combine,
 * Preprocess re-expresses the stored shape in the current user space, so both operands share one
 * coordinate system. Intersect and Xor then merge the clip with a graphics path, a rectangle or
 * another clip by streaming a Direct2D Combine into a fresh PathGeometry and disposing the
 * geometry it replaces. A static counter numbers each instance as it is built.
 */
using SharpDX.DXGI;
using System;
using System.Linq;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DX
{
    /// <summary>
    /// The region and its bounds always live in the user space of myMatrix3x2, not in device space;
    /// any code that reads or combines them must first bring that matrix in line with the graphics
    /// object's current transform.
    /// </summary>
    public class PDFClipPathDX : IPDFClipPathWinows
    {
        /// <summary>
        /// Shared counter advanced by every constructor, including the copy constructor; each
        /// instance keeps the value it produced in myNumber, so the first clip built gets 1.
        /// </summary>
        public static int ID = 0;

        private PDFGraphicsDX myPDFGraphics = null;
        /// <summary>
        /// Transform of the graphics object at the moment this clip's coordinates were set.
        /// Preprocess compares it with the current transform to decide whether the stored shape
        /// must be converted first.
        /// </summary>
        private SharpDX.Matrix3x2 myMatrix3x2;

        /// <summary>
        /// Bounds in the recorded user space. For a rectangular clip this is the whole region;
        /// otherwise it is recomputed from the geometry after every change.
        /// </summary>
        private SharpDX.RectangleF myBounds;
        /// <summary>
        /// Geometry of a non-rectangular clip; left null by the constructors and operations that
        /// produce a rectangle, and disposed when a combine, Preprocess, MakeInfinite or Dispose
        /// replaces it.
        /// </summary>
        private SharpDX.Direct2D1.Geometry myPath;

        private int myNumber;

        private bool myDisposed;
        /// <summary>
        /// True while the region is exactly myBounds and no geometry is used; cleared as soon as an
        /// operation produces a geometry, and becomes true again only through the
        /// rectangle-to-rectangle intersection or MakeInfinite.
        /// </summary>
        private bool myIsRectangle;

        #region Constructor

        /// <summary>
        /// Creates a clip with empty bounds in rectangle form, tied to the graphics object's
        /// current transform.
        /// </summary>
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics)
        {
            myPDFGraphics = pPDFGraphics;
            myMatrix3x2 = myPDFGraphics.Transform3x2;

            myBounds = SharpDX.RectangleF.Empty;
            myPath = null;
            myNumber = ID = ID + 1;  
            myDisposed = false;
            myIsRectangle = true;
        }

        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics, Core.Graphics.BBRectangleF pRect)
        {
            myPDFGraphics = pPDFGraphics;
            myMatrix3x2 = myPDFGraphics.Transform3x2;

            // Under a rotating or skewing transform an axis-aligned rectangle would not stay
            // axis-aligned on the device, so it is built as a closed, filled four-corner geometry;
            // otherwise only its bounds are kept.
            if (UseRectUtil())
            {
                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                var sink = ((SharpDX.Direct2D1.PathGeometry)myPath).Open();
                sink.BeginFigure(new SharpDX.Vector2(pRect.Left, pRect.Top), SharpDX.Direct2D1.FigureBegin.Filled);
                sink.AddLine(new SharpDX.Vector2(pRect.Right, pRect.Top));
                sink.AddLine(new SharpDX.Vector2(pRect.Right, pRect.Bottom));
                sink.AddLine(new SharpDX.Vector2(pRect.Left, pRect.Bottom));
                sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
                sink.Close();

                myIsRectangle = false;
                myBounds = myPath.GetBounds().ToRectangleF();
            }
            else
            {
                myBounds = new SharpDX.RectangleF( pRect.X, pRect.Y, pRect.Width, pRect.Height);
                myPath = null;

                myIsRectangle = true;
            }
            
            myNumber = ID = ID + 1;  
            myDisposed = false;
        }

        /// <summary>
        /// Builds the clip from a renderer path by asking the graphics object for its Direct2D
        /// form; the result is non-rectangular even when the path itself is a rectangle.
        /// </summary>
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath pPath)
        {
            myPDFGraphics = pPDFGraphics;
            myMatrix3x2 = myPDFGraphics.Transform3x2;

            myPath = myPDFGraphics.GetGraphicPath(pPath).GetPathGeometry();
            myBounds = myPath.GetBounds().ToRectangleF();

            myNumber = ID = ID + 1; 
            myDisposed = false;
            myIsRectangle = false;
        }

        /// <summary>
        /// Takes the given geometry as it is, without copying it, so the caller's object is the one
        /// this clip later disposes in Dispose or after a combine replaces it.
        /// </summary>
        public PDFClipPathDX(PDFGraphicsDX pPDFGraphics, SharpDX.Direct2D1.PathGeometry pPath)
        {
            myPDFGraphics = pPDFGraphics;
            myMatrix3x2 = myPDFGraphics.Transform3x2;

            myPath = pPath;
            myBounds = myPath.GetBounds().ToRectangleF();

            myNumber = ID = ID + 1; 
            myDisposed = false;
            myIsRectangle = false;
        }

        /// <summary>
        /// Copy used by Clone: it shares the graphics object, copies the transform and bounds, and
        /// takes a new instance number.
        /// </summary>
        private PDFClipPathDX(PDFClipPathDX pSource)
        {
            myPDFGraphics = pSource.myPDFGraphics;
            myMatrix3x2 = new SharpDX.Matrix3x2(pSource.myMatrix3x2.ToArray());

            myPath = pSource.myPath;
            myBounds = pSource.myBounds;

            // A PathGeometry is streamed into a fresh geometry, so disposing the copy never
            // releases the source's path. Any other geometry type is simplified into a fresh
            // geometry in the same way.
            if (myPath != null)
            {
                SharpDX.Direct2D1.PathGeometry aPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = aPath.Open();
                if (myPath is SharpDX.Direct2D1.PathGeometry)
                {
                    (myPath as SharpDX.Direct2D1.PathGeometry).Stream(sink);
                }
                else
                {
                    myPath.Simplify(SharpDX.Direct2D1.GeometrySimplificationOption.CubicsAndLines, sink);
                }
                sink.Close();
                myPath = aPath;
            }

            myNumber = ID = ID + 1;
            // The disposed flag and the shape form are carried over, so a clone of a disposed clip
            // is also marked disposed.
            myDisposed = pSource.myDisposed;
            myIsRectangle = pSource.myIsRectangle;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Drops the graphics reference and the geometry; IsRectangle then reads false, so a
        /// disposed clip reports neither form.
        /// </summary>
        public void Dispose()
        {
            myPDFGraphics = null;

            if (myPath != null)
                myPath.Dispose();
            myPath = null;

            myDisposed = true;
            myIsRectangle = false;
        }

        public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath Clone()
        {
            return new PDFClipPathDX(this);
        }
     
        /// <summary>
        /// When true, the region is read from GetBounds and Path is not consulted.
        /// </summary>
        public bool IsRectangle
        {
            get { return myIsRectangle; }
        }

        private bool UseRectUtil()
        {
            return UseRectUtil(myMatrix3x2);
        }

        /// <summary>
        /// True when the matrix mixes axes: M11 and M12 both above the 0.00001 tolerance, or M21
        /// and M22 both above it. Identity (1,0,0,1) and a 90-degree turn (0,1,-1,0) give false,
        /// since rectangles stay axis-aligned; a 45-degree turn with all four near 0.707 gives
        /// true.
        /// </summary>
        private static bool UseRectUtil(SharpDX.Matrix3x2 pMatrix)
        {
            return (Math.Abs(pMatrix.M11) > 0.00001f && Math.Abs(pMatrix.M12) > 0.00001f)
                || (Math.Abs(pMatrix.M21) > 0.00001f && Math.Abs(pMatrix.M22) > 0.00001f);
        }

        /// <summary>
        /// Direct2D geometry of the clip, or null for a rectangular clip.
        /// </summary>
        public SharpDX.Direct2D1.Geometry Path
        {
            get { return myPath; }
        }

        public bool Equals(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath pClipPath)
        {
            Undone();
            return false;
        }

        /// <summary>
        /// Bounds in the user space of the recorded transform, which may differ from the current
        /// one until Preprocess runs.
        /// </summary>
        public Core.Graphics.BBRectangleF GetBounds()
        {
            return new Core.Graphics.BBRectangleF(myBounds.X, myBounds.Y, myBounds.Width, myBounds.Height);
        }

        public SharpDX.RectangleF GetBoundsDX()
        {
            return myBounds;
        }

        /// <summary>
        /// Returns the bounds as they would read in the graphics object's current user space,
        /// computing the same conversion as Preprocess but on temporaries, so this clip is left
        /// unchanged. If the recorded transform equals the current one, the stored bounds are
        /// returned directly.
        /// </summary>
        internal Core.Graphics.BBRectangleF GetUntransformedBounds()
        {
            if (myMatrix3x2 != myPDFGraphics.Transform3x2)
            {
                // Inverting the recorded matrix, multiplying the current transform by it and
                // inverting again gives recorded times inverse-current, which in SharpDX's
                // row-vector order maps a point from the recorded user space through the device
                // into the current user space.
                SharpDX.Matrix3x2 aMatrix3x2 = myMatrix3x2;
                aMatrix3x2.Invert();

                aMatrix3x2 = myPDFGraphics.Transform3x2 * aMatrix3x2;
                aMatrix3x2.Invert();

                if (!myIsRectangle)
                {
                    // The transformed geometry exists only to measure bounds and is disposed at
                    // once.
                    SharpDX.Direct2D1.Geometry aDrawPath = new SharpDX.Direct2D1.TransformedGeometry(myPDFGraphics.Factory2D, myPath, aMatrix3x2);
                    SharpDX.RectangleF aBounds = aDrawPath.GetBounds().ToRectangleF();
                    aDrawPath.Dispose();
                    return new Core.Graphics.BBRectangleF(aBounds.X, aBounds.Y, aBounds.Width, aBounds.Height);
                }
                else
                {
                    // The test uses the relative matrix, so a rectangle that the change of
                    // transform would turn is measured as a geometry.
                    if (UseRectUtil(aMatrix3x2))
                    {
                        PDFGraphicsPathDX aPath = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                        SharpDX.Direct2D1.Geometry aDrawPath = new SharpDX.Direct2D1.TransformedGeometry(myPDFGraphics.Factory2D, aPath.GetPathGeometry(), aMatrix3x2);
                        SharpDX.RectangleF aBounds = aDrawPath.GetBounds().ToRectangleF();
                        aDrawPath.Dispose();
                        aPath.Dispose();
                        return new Core.Graphics.BBRectangleF(aBounds.X, aBounds.Y, aBounds.Width, aBounds.Height);
                    }
                    else
                    {
                        // With no axis mixing, two opposite corners still map to opposite corners,
                        // so the minimum and the absolute difference give the box. Example: bounds
                        // (0,0,10,20) under a scale of (2,-1) map to (0,0) and (20,-20), giving x
                        // 0, y -20, width 20, height 20.
                        SharpDX.Vector2 pt100 = SharpDX.Matrix3x2.TransformPoint(aMatrix3x2, new SharpDX.Vector2(myBounds.Left, myBounds.Top));
                        SharpDX.Vector2 pt200 = SharpDX.Matrix3x2.TransformPoint(aMatrix3x2, new SharpDX.Vector2(myBounds.Right, myBounds.Bottom));
                        SharpDX.RectangleF aBounds = new SharpDX.RectangleF(Math.Min(pt100.X, pt200.X), Math.Min(pt100.Y, pt200.Y), Math.Abs(pt100.X - pt200.X), Math.Abs(pt100.Y - pt200.Y));
                        return new Core.Graphics.BBRectangleF(aBounds.X, aBounds.Y, aBounds.Width, aBounds.Height);
                    }
                }
            }
            return GetBounds();
        }

        public Core.Graphics.BBRectangleF[] GetRegionScans(Core.Graphics.BBMatrix matrix)
        {
            Undone();
            return null;
        }

        public void Complement(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path)
        {
            Undone();
        }

        public void Complement(Core.Graphics.BBRectangleF rect)
        {
            Undone();
        }

        public void Complement(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath pPath)
        {
            Undone();
        }

        public void Exclude(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path)
        {
            Undone();
        }

        public void Exclude(Core.Graphics.BBRectangleF rect)
        {
            Undone();
        }

        public void Exclude(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath pPath)
        {
            Undone();
        }

        internal void Preprocess()
        {
            // Runs before every combine so that this clip and the operand share the current user
            // space; afterwards myMatrix3x2 equals the current transform, so a second call does
            // nothing.
            if (myMatrix3x2 != myPDFGraphics.Transform3x2)
            {
                // In-place version of the relative matrix built in GetUntransformedBounds;
                // myMatrix3x2 holds that mapping during the conversion and is reset to the current
                // transform at the end.
                myMatrix3x2.Invert();

                myMatrix3x2 = myPDFGraphics.Transform3x2 * myMatrix3x2;
                myMatrix3x2.Invert();

                if (!myIsRectangle)
                {
                    // The transformed geometry keeps its own reference to the source, so this
                    // clip's reference to the source is released.
                    SharpDX.Direct2D1.Geometry aSourcePath = myPath;
                    myPath = new SharpDX.Direct2D1.TransformedGeometry(myPDFGraphics.Factory2D, aSourcePath, myMatrix3x2);
                    aSourcePath.Dispose();
                    myBounds = myPath.GetBounds().ToRectangleF();
                }
                else
                {
                    // UseRectUtil reads myMatrix3x2, which at this point is the relative matrix,
                    // so the test concerns the change of space rather than the current transform
                    // alone.
                    if (UseRectUtil())
                    {
                        PDFGraphicsPathDX aPath = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                        myPath = new SharpDX.Direct2D1.TransformedGeometry(myPDFGraphics.Factory2D, aPath.GetPathGeometry(), myMatrix3x2);
                        myIsRectangle = false;
                        myBounds = myPath.GetBounds().ToRectangleF();
                    }
                    else
                    {
                        // Axis-preserving change: the rectangle form is kept and only its two
                        // opposite corners are remapped.
                        SharpDX.Vector2 pt100 = SharpDX.Matrix3x2.TransformPoint(myMatrix3x2, new SharpDX.Vector2(myBounds.Left, myBounds.Top));
                        SharpDX.Vector2 pt200 = SharpDX.Matrix3x2.TransformPoint(myMatrix3x2, new SharpDX.Vector2(myBounds.Right, myBounds.Bottom));
                        myBounds = new SharpDX.RectangleF(Math.Min(pt100.X, pt200.X), Math.Min(pt100.Y, pt200.Y), Math.Abs(pt100.X - pt200.X), Math.Abs(pt100.Y - pt200.Y));
                    }
                }
                myMatrix3x2 = myPDFGraphics.Transform3x2;
            }
        }

        /// <summary>
        /// Expects a PDFGraphicsPathDX. Its geometry is only read and is left for its owner to
        /// dispose; the old clip geometry is disposed once the combined one has been written.
        /// </summary>
        public void Intersect(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path)
        {
            Preprocess();

            // A rectangular path goes through the rectangle overload, whose own Preprocess call
            // then finds the matrices equal and does nothing.
            if ((path as PDFGraphicsPathDX).IsRectangle)
            {
                Intersect(path.GetBounds());
                return;
            }

            if (!myIsRectangle)
            {
                SharpDX.Direct2D1.Geometry path1 = myPath;
                SharpDX.Direct2D1.Geometry path2 = (path as PDFGraphicsPathDX).GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Intersect, sink);
                sink.Close();

                path1.Dispose();
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
                
            }
            else
            {
                // A rectangular clip has no geometry, so a temporary one is built from the bounds
                // and disposed after the combine; the result is a geometry.
                PDFGraphicsPathDX path0 = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                SharpDX.Direct2D1.Geometry path1 = path0.GetPathGeometry();
                SharpDX.Direct2D1.Geometry path2 = (path as PDFGraphicsPathDX).GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Intersect, sink);
                sink.Close();

                path1.Dispose();
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;

            }
        }

        /// <summary>
        /// The rectangle is turned into a graphics path by the graphics object; that temporary and
        /// the old geometry are both disposed after the combine.
        /// </summary>
        public void Intersect(Core.Graphics.BBRectangleF pClipRect)
        {
            Preprocess();

            if (!myIsRectangle)
            {
                SharpDX.Direct2D1.Geometry path1 = myPath;
                PDFGraphicsPathDX aPath0 = myPDFGraphics.CreateGraphicsPath(pClipRect) as PDFGraphicsPathDX;
                SharpDX.Direct2D1.Geometry path2 = aPath0.GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Intersect, sink);
                sink.Close();

                path1.Dispose();
                path2.Dispose();
                myMatrix3x2 = myPDFGraphics.Transform3x2;
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
                
            }
            else
            {
                // UseRectUtil here reads the current transform, because Preprocess has just reset
                // myMatrix3x2.
                if (UseRectUtil())
                {
                    PDFGraphicsPathDX aPath0 = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                    SharpDX.Direct2D1.Geometry path1 = aPath0.GetPathGeometry();
                    PDFGraphicsPathDX aPath2 = myPDFGraphics.CreateGraphicsPath(pClipRect) as PDFGraphicsPathDX;
                    SharpDX.Direct2D1.Geometry path2 = aPath2.GetPathGeometry();

                    myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                    SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                    path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Intersect, sink);
                    sink.Close();

                    path1.Dispose();
                    path2.Dispose();
                    myMatrix3x2 = myPDFGraphics.Transform3x2;
                    myBounds = myPath.GetBounds().ToRectangleF();
                    myIsRectangle = false;
                }
                else
                {
                    SharpDX.RectangleF aBounds = new SharpDX.RectangleF( pClipRect.X, pClipRect.Y, pClipRect.Width, pClipRect.Height);

                    // The axis-aligned case stays a rectangle with no geometry: for example
                    // (0,0,10,10) intersected with (5,5,10,10) gives (5,5,5,5).
                    myBounds = SharpDX.RectangleF.Intersect(aBounds, myBounds);
                    myMatrix3x2 = myPDFGraphics.Transform3x2;

                    myPath = null;
                    myIsRectangle = true;
                }
            }
        }

        public void Intersect(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath pPath)
        {
            // A clip of another type leaves this one unchanged. The operand's Preprocess changes
            // the operand itself, moving it into the current space.
            PDFClipPathDX aClipPath = pPath as PDFClipPathDX;
            if (aClipPath == null)
                return;

            // The other clip is first carried into the current user space.
            aClipPath.Preprocess();

            // A rectangular clip has no Path, so only its bounds can be used. It is delegated
            // before this clip's Preprocess because the rectangle overload preprocesses itself.
            if (aClipPath.IsRectangle)
            {
                Intersect(aClipPath.GetBounds());
                return;
            }

            Preprocess();

            if (!myIsRectangle)
            {
                SharpDX.Direct2D1.Geometry path1 = myPath;
                // The operand's geometry is only read, not disposed, because the operand still
                // holds it.
                SharpDX.Direct2D1.Geometry path2 = aClipPath.Path;

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Intersect, sink);
                sink.Close();

                path1.Dispose();
                myMatrix3x2 = myPDFGraphics.Transform3x2;
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
                
            }
            else
            {
                // This clip is a rectangle, so its bounds become a temporary geometry that is
                // disposed after being combined with the operand's geometry.
                PDFGraphicsPathDX path0 = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                SharpDX.Direct2D1.Geometry path1 = path0.GetPathGeometry();
                SharpDX.Direct2D1.Geometry path2 = aClipPath.Path;

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Intersect, sink);
                sink.Close();

                path1.Dispose();
                myMatrix3x2 = myPDFGraphics.Transform3x2;
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;

            }
        }

        public bool IsEmpty()
        {
            Undone();
            return false;
        }

        public bool IsInfinite()
        {
            Undone();
            return false;
        }

        public bool IsVisible(Core.Graphics.BBPoint point)
        {
            Undone();
            return false;
        }

        public bool IsVisible(Core.Graphics.BBPointF point)
        {
            Undone();
            return false;
        }

        public bool IsVisible(Core.Graphics.BBRectangleF rect)
        {
            Undone();
            return false;
        }

        public bool IsVisible(float x, float y)
        {
            Undone();
            return false;
        }

        public void MakeEmpty()
        {
            Undone();
        }

        public void MakeInfinite()
        {
            // The clip covers -100000 to 100000 on both axes, stored as a rectangle in current
            // user space. Any geometry held before is disposed.
            myMatrix3x2 = myPDFGraphics.Transform3x2;
            myIsRectangle = true;
            myBounds = new SharpDX.RectangleF(-100000.0f, -100000.0f, 200000.0f, 200000.0f);
            if (myPath != null)
                myPath.Dispose();
            myPath = null;
        }

        /// <summary>
        /// Applies a matrix built from matrix.Elements to the clip's coordinates and composes it
        /// ahead of the recorded transform, so later Preprocess calls measure the moved shape
        /// against that combined space.
        /// </summary>
        public void Transform(Core.Graphics.BBMatrix matrix)
        {
            SharpDX.Matrix3x2 aMatrix3x2 = new SharpDX.Matrix3x2(matrix.Elements);
            myMatrix3x2 = aMatrix3x2 * myMatrix3x2;

            if (!myIsRectangle)
            {
                myPath = new SharpDX.Direct2D1.TransformedGeometry(myPDFGraphics.Factory2D, myPath, aMatrix3x2);
                myBounds = myPath.GetBounds().ToRectangleF();
            }
            else
            {
                // The test reads the already-combined recorded matrix, not the applied matrix
                // alone.
                if (UseRectUtil())
                {
                    PDFGraphicsPathDX aPath = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                    myPath = new SharpDX.Direct2D1.TransformedGeometry(myPDFGraphics.Factory2D, aPath.GetPathGeometry(), aMatrix3x2);
                    myIsRectangle = false;
                    myBounds = myPath.GetBounds().ToRectangleF();
                }
                else
                {
                    // Corner remapping uses only the applied matrix; for example bounds
                    // (0,0,10,20) translated by (5,5) become (5,5,10,20).
                    SharpDX.Vector2 pt100 = SharpDX.Matrix3x2.TransformPoint(aMatrix3x2, new SharpDX.Vector2(myBounds.Left, myBounds.Top));
                    SharpDX.Vector2 pt200 = SharpDX.Matrix3x2.TransformPoint(aMatrix3x2, new SharpDX.Vector2(myBounds.Right, myBounds.Bottom));
                    myBounds = new SharpDX.RectangleF(Math.Min(pt100.X, pt200.X), Math.Min(pt100.Y, pt200.Y), Math.Abs(pt100.X - pt200.X), Math.Abs(pt100.Y - pt200.Y));
                }
            }
        }

        public void Translate(float dx, float dy)
        {
            Undone();
        }

        public void Translate(int dx, int dy)
        {
            Undone();
        }

        public void Union(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path)
        {
            Undone();
        }

        public void Union(Core.Graphics.BBRectangleF rect)
        {
            Undone();
        }

        public void Union(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath pPath)
        {
            Undone();
        }

        /// <summary>
        /// Same flow as the Intersect overload for paths but with Xor: a rectangular path goes
        /// through the rectangle overload, and otherwise the result is a geometry.
        /// </summary>
        public void Xor(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path)
        {
            Preprocess();

            if ((path as PDFGraphicsPathDX).IsRectangle)
            {
                Xor(path.GetBounds());
                return;
            }

            if (!myIsRectangle)
            {
                SharpDX.Direct2D1.Geometry path1 = myPath;
                SharpDX.Direct2D1.Geometry path2 = (path as PDFGraphicsPathDX).GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Xor, sink);
                sink.Close();

                path1.Dispose();
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
            }
            else
            {
                PDFGraphicsPathDX path0 = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                SharpDX.Direct2D1.Geometry path1 = path0.GetPathGeometry();
                SharpDX.Direct2D1.Geometry path2 = (path as PDFGraphicsPathDX).GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Xor, sink);
                sink.Close();

                path1.Dispose();
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
            }
        }

        /// <summary>
        /// Xor of two rectangles is in general not a rectangle, so both branches build geometry: a
        /// rectangular clip gets a temporary geometry from its bounds, and the temporary geometries
        /// are disposed after the combine.
        /// </summary>
        public void Xor(Core.Graphics.BBRectangleF rect)
        {
            Preprocess();

            if (!myIsRectangle)
            {
                SharpDX.Direct2D1.Geometry path1 = myPath;
                PDFGraphicsPathDX aPath0 = myPDFGraphics.CreateGraphicsPath(rect) as PDFGraphicsPathDX;
                SharpDX.Direct2D1.Geometry path2 = aPath0.GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Xor, sink);
                sink.Close();

                path1.Dispose();
                path2.Dispose();
                myMatrix3x2 = myPDFGraphics.Transform3x2;
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
            }
            else
            {
                PDFGraphicsPathDX path0 = new PDFGraphicsPathDX(myPDFGraphics.Factory2D, myBounds);
                SharpDX.Direct2D1.Geometry path1 = path0.GetPathGeometry();
                PDFGraphicsPathDX aPath2 = myPDFGraphics.CreateGraphicsPath(rect) as PDFGraphicsPathDX;
                SharpDX.Direct2D1.Geometry path2 = aPath2.GetPathGeometry();

                myPath = new SharpDX.Direct2D1.PathGeometry(myPDFGraphics.Factory2D);
                SharpDX.Direct2D1.GeometrySink sink = (myPath as SharpDX.Direct2D1.PathGeometry).Open();
                path1.Combine(path2, SharpDX.Direct2D1.CombineMode.Xor, sink);
                sink.Close();

                path1.Dispose();
                path2.Dispose();
                myMatrix3x2 = myPDFGraphics.Transform3x2;
                myBounds = myPath.GetBounds().ToRectangleF();
                myIsRectangle = false;
            }
        }

        public void Xor(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFClipPath pPath)
        {
            Undone();
        }

        private void Undone()
        {
            DradeZa.Util.PDFUtil.Report.MsgSilent("PDFClipPathDX", "Not Implemented");
        }

        #endregion


    }
}
