/*
 * Splits a large bitmap into horizontal stripes so that each part stays under a byte threshold. It
 * also provides two diagnostic drawers that render meshing and triangulation states to PNG files.
 * GetBitmapStripes makes the stripes, each with three draw points in a unit square. StripedBitmap
 * holds the stripes and forwards image-mask operations and disposal to every stripe's bitmap.
 * Copies of a StripedBitmap share the same Stripe objects, and each Stripe's reference count
 * decides when its bitmap is actually disposed. Both drawers fit their data bounds into a
 * 3000-pixel-wide image and number each saved file with a running counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Dependencies;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// One horizontal part of a striped image, holding its pixel size, its placement points and the
    /// renderable that holds its pixels.
    /// </summary>
    public class Stripe<TRenderable> where TRenderable : class, IRenderableBitmap
    {
        #region Fields
        bool _isDisposed;
        /// <summary>
        /// Counts holders beyond the first. It starts at 0, so a stripe that is never shared is
        /// disposed on its first Dispose call.
        /// </summary>
        int _refCount;
        BBPointF[] _drawPoints;
        #endregion Fields

        #region Properties
        public int Width {get;}
        public int Height{get;}

        public BBPointF[] DrawPoints
        {
            get
            {
                // Returns a copy so callers cannot alter the stored points.
                return (BBPointF[])_drawPoints.Clone();
            }
        }
        #endregion Properties
        public Stripe(int width, int height, BBPointF[] drawPoints)
        {
            Width = width;
            Height = height;
            _drawPoints = drawPoints;
        }

        public TRenderable Bitmap { get; set; }

        /// <summary>
        /// Each call made while the count is above zero only decrements it. The call that finds it
        /// at zero disposes the bitmap. For example, a stripe shared by two copies has count 1, so
        /// the first Dispose drops it to 0 and the second frees it. Exceptions from the bitmap's
        /// Dispose are swallowed, and _isDisposed is set first, so later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                if (_refCount <= 0)
                {
                    try
                    {
                        _isDisposed = true;
                        Bitmap?.Dispose();
                        Bitmap = null;
                    }
                    catch { /* Nothing to do here */ }
                }
                else
                {
                    --_refCount;
                }
            }
        }

        public void IncRefCount()
        {
            ++_refCount;
        }
    }

    /// <summary>
    /// Presents a set of stripes as one renderable bitmap. Per-pixel operations are forwarded to
    /// each stripe's bitmap.
    /// </summary>
    public abstract class StripedBitmap<TRenderable> : IRenderableBitmap, IDisposable where TRenderable : class, IRenderableBitmap
    {
        #region Constants
        //preferred maximum size of a striped image in bytes.
        //if the size is greater then this,  you'll get striping.
        public const int STRIPING_THRESHOLD = 12500000;
        #endregion Constants
        #region Fields
        protected List<Stripe<TRenderable>> _stripes;

        protected BitmapPosition _position;
        protected BBMatrix _transform;
        #endregion Fields
        #region Properties
        public IEnumerable<Stripe<TRenderable>> Stripes {  get { return _stripes; } }
        #endregion Properties
        #region POA

        public abstract IRenderableBitmap Clone();
        #endregion POA
        /// <summary>
        /// Keeps the given list itself rather than a copy, so the caller must not reuse it.
        /// </summary>
        protected StripedBitmap(IPDFGraphicsFactory graphicsFactory, List<Stripe<TRenderable>> stripes, int width, int height) : base()
        {
            _stripes = stripes;
            _position = new BitmapPosition();
            _transform = BBMatrix.Identity;
            PDFGraphicsFactory = graphicsFactory;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The new list holds the same Stripe objects. Each one's count is raised so disposing
        /// either copy leaves the other's bitmaps alive. Draw points are cloned, and the transform
        /// starts again from identity.
        /// </summary>
        protected StripedBitmap(StripedBitmap<TRenderable> pCopy)
        {
            _stripes = new List<Stripe<TRenderable>>(pCopy._stripes);
            foreach(var s in _stripes)
            {
                s.IncRefCount();
            }
            _position = new BitmapPosition();
            _position.ResetPoints(pCopy.DrawPoints.Clone() as BBPointF[]);
            _transform = BBMatrix.Identity;
            PDFGraphicsFactory = pCopy.PDFGraphicsFactory;
            Width = pCopy.Width;
            Height = pCopy.Height;
        }

        #region Properties
        public IPDFGraphicsFactory PDFGraphicsFactory { get;  }
        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Sums every stripe's bitmap size, so every stripe needs a Bitmap by then.
        /// </summary>
        public long GetByteSize() { return _stripes.Sum((s) => 
        {
            return s.Bitmap.GetByteSize();
        });}
        public bool Interpolate { get {return false;} }
        public bool ShouldInvert { get { return true; } }

        public BBPointF[] DrawPoints
        {
            get
            {
                return _position.DrawPoints;

            }
            set
            {
                _position.ResetPoints(value);
            }
        }
        #endregion Properties

        /// <summary>
        /// Part count is byteSize divided by the threshold, rounded up. The first stripe absorbs
        /// the rows left over from an even split. For example, 30,000,000 bytes and height 1000
        /// give 3 parts of 333 rows, with the first stripe taking 334. Their yStart values are
        /// 0.666, 0.333 and 0.0, so the first stripe sits at the top of a y-up unit square.
        /// </summary>
        public static List<Stripe<TRenderable>> GetBitmapStripes(int width, int height, int byteSize)
        {
            List<Stripe<TRenderable>> oReturn = new List<Stripe<TRenderable>>();
            int iParts = 1;
            if (byteSize > STRIPING_THRESHOLD)
            {
                // When height is smaller than the part count, rows is 0. The first stripe then
                // takes all the rows and the rest have height 0.
                iParts = byteSize / STRIPING_THRESHOLD + (byteSize % STRIPING_THRESHOLD != 0 ? 1 : 0);
            }
            var rows = height / iParts;
            var runningHeight = 0;
            for (var i = 0; i < iParts; i++)
            {
                int h = rows;
                if (i == 0)
                    h += height % iParts;
                var yStart = 1.0f - runningHeight / (float)height - h / (float)height;

                // The three points are the stripe's lower-left, lower-right and upper-left corners
                // in unit coordinates. Every stripe spans the full width.
                var points = new BBPointF[] { new BBPointF(0, yStart), new BBPointF(1, yStart), new BBPointF(0, yStart + (h / (float)height)) };

                runningHeight += h;
                oReturn.Add(new Stripe<TRenderable>(width, h, points));
            }
            return oReturn;
        }

        public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
        {
            return _position.GetPath(pPDFGraphics);
        }



        /// <summary>
        /// Releases this holder's share of each stripe, then clears the list so a second Dispose
        /// touches nothing.
        /// </summary>
        public void Dispose()
        {
            foreach (var s in _stripes)
            {
                s.Dispose();
            }
            _stripes.Clear();
        }

        public bool IsImageMaskColor
        {
            get;
            private set;
        }

        /// <summary>
        /// Records that this bitmap is used as an image mask before passing the call to each
        /// stripe.
        /// </summary>
        public void InitalizeImageMask(bool pFirstObjDrawn)
        {
            IsImageMaskColor = true;
            foreach (var s in _stripes)
            {
                s.Bitmap.InitalizeImageMask(pFirstObjDrawn);
            }
        }

        /// <summary>
        /// Stops at the first stripe that reports transparency.
        /// </summary>
        public bool CheckImageMaskForTransparency()
        {
            foreach(var s in _stripes)
            {
                if(s.Bitmap.CheckImageMaskForTransparency())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A striped image is never reported as a single solid color. The out value is just set to
        /// white.
        /// </summary>
        public bool IsSolidColor(out BBColor pColor)
        {
            pColor = Mirilix.Core.Graphics.BBColor.White;
            return false;
        }

        public void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
        {
            foreach (var s in _stripes)
            {
                s.Bitmap.SetImageMaskColor(pFillColor, pPrinting);
            }
        }

        public void SetLayerMaskColor()
        {
            foreach (var s in _stripes)
            {
                s.Bitmap.SetLayerMaskColor();
            }
        }

        /// <summary>
        /// Moves the draw points and also accumulates the same matrix into _transform by prepending
        /// it.
        /// </summary>
        public void TransformPoints(float[] pMatrixElements)
        {
            _position.TransformPoints(pMatrixElements);
            BBMatrix m = new BBMatrix(pMatrixElements);
            _transform.MultiplyPrepend(m);
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Converts the vector to a BBPointF by casting each component to float.
        /// </summary>
        public static BBPointF ToBB(this BBVector2 me)
        {
            return new Mirilix.Core.Graphics.BBPointF((float)me.X, (float)me.Y);
        }
    }

    public class LoopSetDebugDrawer : ILoopSetDebugDrawer
    {
        /// <summary>
        /// Numbers the output files, increasing by one on each render.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Draws the loop set's UV points and segments and saves them as a PNG. The UV domain, and
        /// the extra period on each periodic axis, is scaled into the image.
        /// </summary>
        public void RenderCurrentState(ParameterizedLoopSet loopSet, ParameterizedLoop currentLoop)
        {
            var positions = loopSet.Points.Select((v) => v.UV).ToList();
            var maxPos = BBVector2.MaxValue;
            var minPos = BBVector2.MinValue;

            // Despite the names, maxPos ends up holding the smallest X and Y and minPos the
            // largest.
            foreach (var p in positions)
            {
                maxPos = new BBVector2(Math.Min(maxPos.X, p.X), Math.Min(maxPos.Y, p.Y));
                minPos = new BBVector2(Math.Max(minPos.X, p.X), Math.Max(minPos.Y, p.Y));
            }

            var mesher = loopSet.Mesher;
            // Widens the bounds to cover the mesher's unperiodic range, and one period below it
            // when that axis is periodic.
            maxPos.X = Math.Min(maxPos.X, mesher.UnperiodicMinU);
            minPos.X = Math.Max(minPos.X, mesher.UnperiodicMinU + mesher.LengthU);
            if (mesher.UIsPeriodic)
            {
                maxPos.X = Math.Min(maxPos.X, mesher.UnperiodicMinU - mesher.LengthU);
            }

            maxPos.Y = Math.Min(maxPos.Y, mesher.UnperiodicMinV);
            minPos.Y = Math.Max(minPos.Y, mesher.UnperiodicMinV + mesher.LengthV);
            if (mesher.VIsPeriodic)
            {
                maxPos.Y = Math.Min(maxPos.Y, mesher.UnperiodicMinV - mesher.LengthV);
            }

            var diameter = minPos - maxPos;
            // Image height follows the data's aspect ratio. For example, bounds 2 wide and 1 high
            // give ratio 2 and a 1500-pixel height.
            var ratio = diameter.X / diameter.Y;
            var width = 3000;
            var height = (int)(width / ratio);
            var surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(width, height);
            var graphics = APDFGraphics.FromImage(surface, APDFGraphicsType.Normal, 1f);
            graphics.Clear(Mirilix.Core.Graphics.BBColor.White);

            // Data fills 90% of each side. Dividing by 0.9 and taking 5% recovers a margin of 5%
            // of the full size, for example 150 pixels of the 3000.
            width = (int)(width * .9);
            height = (int)(height * .9);
            float xAdjust = width / (float)diameter.X;
            float yAdjust = height / (float)diameter.Y;
            // Flipping Y makes V grow upward. Translating by the largest Y then brings the top of
            // the data to the top of the image.
            graphics.ScaleTransform(1f, -1f);
            graphics.TranslateTransform(width / .9f * .05f, -height / .9f * .05f);
            graphics.TranslateTransform((float)-maxPos.X * xAdjust, (float)-minPos.Y * yAdjust);

            var adjustedPositions = positions.Select((v) => new BBVector2(v.X * xAdjust, v.Y * yAdjust)).ToList();

            var pen = graphics.CreatePen(Mirilix.Core.Graphics.BBColor.Black, 1f);
            var brush = graphics.CreateBrush(Mirilix.Core.Graphics.BBColor.Green);

            // Draws seam lines at 0, LengthU and -LengthU on U, and the same for V, so the
            // periodic copies are visible.
            if (mesher.UIsPeriodic)
            {
                graphics.DrawLine(0, (float)(minPos.Y * yAdjust), 0, (float)(maxPos.Y * yAdjust));
                graphics.DrawLine((float)(mesher.LengthU * xAdjust), (float)(minPos.Y * yAdjust), (float)(mesher.LengthU * xAdjust), (float)(maxPos.Y * yAdjust));
                graphics.DrawLine((float)(-mesher.LengthU * xAdjust), (float)(minPos.Y * yAdjust), (float)(-mesher.LengthU * xAdjust), (float)(maxPos.Y * yAdjust));
            }
            if (mesher.VIsPeriodic)
            {
                graphics.DrawLine((float)(minPos.X * xAdjust), (float)0, (float)(maxPos.X * xAdjust), (float)0);
                graphics.DrawLine((float)(minPos.X * xAdjust), (float)(mesher.LengthV * yAdjust), (float)(maxPos.X * xAdjust), (float)(mesher.LengthV * yAdjust));
                graphics.DrawLine((float)(minPos.X * xAdjust), (float)(-mesher.LengthV * yAdjust), (float)(maxPos.X * xAdjust), (float)(-mesher.LengthV * yAdjust));
            }

            IEnumerable<ParameterizedLoop> segments = loopSet.Loops;
            if (currentLoop != null)
            {
                // Union drops duplicates, so a current loop already in the set is drawn only once.
                segments = segments.Union(new List<ParameterizedLoop> { currentLoop });
            }
            foreach (var loop in segments)
            {
                foreach (var segment in loop.Segments)
                {
                    // Segment types are color-coded: green for DefaultSegment, red for
                    // DegenerateSegment and blue for any other.
                    if (segment is DefaultSegment)
                    {
                        pen.Color = Mirilix.Core.Graphics.BBColor.Green;
                    }
                    else if (segment is DegenerateSegment)
                    {
                        pen.Color = Mirilix.Core.Graphics.BBColor.Red;
                    }
                    else
                    {
                        pen.Color = Mirilix.Core.Graphics.BBColor.Blue;
                    }
                    for (var node = segment.First; node != null; node = node.Next)
                    {
                        // Each node value indexes into the loop set's points, and the same order
                        // is kept in adjustedPositions.
                        var p = adjustedPositions[node.Value];
                        graphics.FillRectangle(new BBRectangleF((float)p.X - 3, (float)p.Y - 3, 6, 6));
                        if (node.Next != null)
                        {
                            var p2 = adjustedPositions[node.Next.Value];
                            graphics.DrawLine(pen, p.ToBB(), p2.ToBB());
                        }
                    }
                }
            }

            brush.Dispose();
            pen.Dispose();

            surface.Save($"{@"C:/Coyote/logs/LoopSetImages/out"}{count++}.png", PDFImageFormat.Png);
            graphics.Dispose();
            surface.Dispose();
        }
    }

    /// <summary>
    /// Renders a DelaunayTriangulator state with the same fitting, margin and Y flip as the loop
    /// drawer, saving one numbered PNG per call.
    /// </summary>
    public class TriangulatorDebugDrawer : ITriangulatorDebugDrawer
    {
        int count = 0;

        public void RenderCurrentState(DelaunayTriangulator triangulator)
        {
            // As in the loop drawer, maxPos collects the minimum coordinates and minPos the
            // maximum, here over the vertex positions only.
            var verticies = triangulator.Vertices.Select((v) => v.Position).ToList();
            var maxPos = BBVector2.MaxValue;
            var minPos = BBVector2.MinValue;

            foreach (var v in verticies)
            {
                maxPos = new BBVector2(Math.Min(maxPos.X, v.X), Math.Min(maxPos.Y, v.Y));
                minPos = new BBVector2(Math.Max(minPos.X, v.X), Math.Max(minPos.Y, v.Y));
            }

            var diameter = minPos - maxPos;
            var ratio = diameter.X / diameter.Y;
            var width = 3000;
            var height = (int)(width / ratio);
            var surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(width, height);
            var graphics = APDFGraphics.FromImage(surface, APDFGraphicsType.Normal, 1f);
            graphics.Clear(Mirilix.Core.Graphics.BBColor.White);

            width = (int)(width * .9);
            height = (int)(height * .9);
            graphics.ScaleTransform(1f, -1f);
            graphics.TranslateTransform(width / .9f * .05f, -height / .9f * .05f);
            graphics.TranslateTransform((float)-maxPos.X * width / (float)diameter.X, (float)-minPos.Y * height / (float)diameter.Y);

            var adjustedPositions = verticies.Select((v) => new BBVector2(v.X * width / diameter.X, v.Y * height / diameter.Y)).ToList();

            var pen = graphics.CreatePen(Mirilix.Core.Graphics.BBColor.Black, 1f);
            var brush = graphics.CreateBrush(Mirilix.Core.Graphics.BBColor.Green);

            // Marks only the vertices listed in Indices, each with a 6-pixel square centered on
            // the point.
            foreach (var i in triangulator.Indices)
            {
                var p = adjustedPositions[i];
                graphics.FillRectangle(new BBRectangleF((float)p.X - 3, (float)p.Y - 3, 6, 6));
            }

            // Loop edges are drawn in the pen's initial black, before triangle colors change the
            // pen.
            foreach (var e in triangulator.LoopEdges)
            {
                var e1 = adjustedPositions[e.StartIndex];
                var e2 = adjustedPositions[e.EndIndex];

                graphics.DrawLine(pen, e1.ToBB(), e2.ToBB());
            }

            foreach (var t in triangulator.Triangles)
            {
                var p1 = adjustedPositions[t.a].ToBB();
                var p2 = adjustedPositions[t.b].ToBB();
                var p3 = adjustedPositions[t.c].ToBB();

                // Ignored triangles are red and others green, each filled at alpha 125 so
                // overlapping triangles and markers stay visible under the outline.
                if (t.Ignored)
                {
                    pen.Color = Mirilix.Core.Graphics.BBColor.Red;
                    brush.Color = Mirilix.Core.Graphics.BBColor.FromArgb(125, Mirilix.Core.Graphics.BBColor.Red);
                }
                else
                {
                    pen.Color = Mirilix.Core.Graphics.BBColor.Green;
                    brush.Color = Mirilix.Core.Graphics.BBColor.FromArgb(125, Mirilix.Core.Graphics.BBColor.Green);
                }

                var shape = graphics.CreateGraphicsPath();
                shape.AddLine(p1, p2);
                shape.AddLine(p2, p3);
                shape.AddLine(p3, p1);
                graphics.FillPath(brush, shape);

                graphics.DrawLine(pen, p1, p2);
                graphics.DrawLine(pen, p2, p3);
                graphics.DrawLine(pen, p1, p3);
            }

            brush.Dispose();
            pen.Dispose();

            surface.Save($"{@"C:/Coyote/logs/images/out"}{count++}.png", PDFImageFormat.Png);
            graphics.Dispose();
            surface.Dispose();
        }
    }
}
