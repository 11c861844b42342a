// Stand-in for Microsoft.Ink (the Tablet PC ink API of Windows), which no package serves. Only the
// members that the PDF engine calls. The engine creates Ink only when TabletUtil.SupportsTabletSDK
// finds the Tablet PC runtime in the Windows registry, which is never the case off Windows.
// This stand-in reports a machine with no tablets and no handwriting recognizers, and a stroke's
// Bezier points describe the stroke's own polyline (no smoothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    public class Ink : IDisposable
    {
        public Stroke CreateStroke(Point[] points)
        {
            if (points == null) throw new ArgumentNullException(nameof(points));
            return new Stroke((Point[])points.Clone());
        }

        private readonly Strokes m_strokes = new Strokes();

        /// <summary>The strokes collected into this ink.</summary>
        public Strokes Strokes { get { return m_strokes; } }

        public Ink Clone()
        {
            Ink copy = new Ink();
            copy.m_strokes.AddRange(m_strokes);
            return copy;
        }

        public void DeleteStrokes() { m_strokes.Clear(); }

        public void DeleteStroke(Stroke stroke) { m_strokes.Remove(stroke); }

        /// <summary>The smallest rectangle around all strokes (empty without strokes).</summary>
        public Rectangle GetBoundingBox(BoundingBoxMode mode)
        {
            Rectangle bounds = Rectangle.Empty;
            foreach (Stroke stroke in m_strokes)
            {
                Rectangle strokeBounds = stroke.GetBoundingBox(mode);
                bounds = bounds.IsEmpty ? strokeBounds : Rectangle.Union(bounds, strokeBounds);
            }
            return bounds;
        }

        public void Dispose() { }
    }

    public class Stroke
    {
        private readonly Point[] m_points;

        internal Stroke(Point[] points) { m_points = points; }

        public DrawingAttributes DrawingAttributes { get; set; } = new DrawingAttributes();

        /// <summary>The stroke's points, a copy.</summary>
        public Point[] GetPoints() { return (Point[])m_points.Clone(); }

        /// <summary>The smallest rectangle around the stroke's points (the Bezier points of this stroke lie on its
        /// polyline, so every mode gives the same rectangle).</summary>
        public Rectangle GetBoundingBox(BoundingBoxMode mode)
        {
            if (m_points.Length == 0) return Rectangle.Empty;
            int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
            foreach (Point p in m_points)
            {
                left = Math.Min(left, p.X);
                top = Math.Min(top, p.Y);
                right = Math.Max(right, p.X);
                bottom = Math.Max(bottom, p.Y);
            }
            return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
        }

        /// <summary>Cubic Bezier control points (3n+1) of the stroke: each polyline segment becomes one
        /// cubic whose inner control points lie at a third and two thirds of the segment.</summary>
        public Point[] BezierPoints
        {
            get
            {
                if (m_points.Length < 2) return (Point[])m_points.Clone();
                var result = new List<Point>(3 * (m_points.Length - 1) + 1) { m_points[0] };
                for (int i = 1; i < m_points.Length; i++)
                {
                    Point a = m_points[i - 1], b = m_points[i];
                    result.Add(new Point(a.X + (b.X - a.X) / 3, a.Y + (b.Y - a.Y) / 3));
                    result.Add(new Point(a.X + 2 * (b.X - a.X) / 3, a.Y + 2 * (b.Y - a.Y) / 3));
                    result.Add(b);
                }
                return result.ToArray();
            }
        }
    }

    public enum TabletHardwareCapabilities
    {
        Integrated = 1,
        StylusMustTouch = 2,
        HardProximity = 4,
        StylusHasPhysicalIds = 8
    }

    public static class PacketProperty
    {
        public static readonly Guid NormalPressure = new Guid("7307502d-f9f4-4e18-b3f2-2ce1b1a3610c");
        public static readonly Guid X = new Guid("598a6a8f-52c0-4ba0-93af-af357411a561");
        public static readonly Guid Y = new Guid("b53f9f75-04e0-4498-a7ee-c30dbb5a9011");
    }

    public class Tablet
    {
        public string PlugAndPlayId { get; } = string.Empty;
        public TabletHardwareCapabilities HardwareCapabilities { get; }
        public bool IsPacketPropertySupported(Guid g) { return false; }

        /// <summary>The range and resolution of a packet property the tablet supports; none is supported here.</summary>
        public TabletPropertyMetrics GetPropertyMetrics(Guid g)
        {
            throw new ArgumentException("The tablet does not support this packet property.", nameof(g));
        }
    }

    /// <summary>The tablets attached to the machine: none here.</summary>
    public class Tablets : IEnumerable<Tablet>
    {
        private readonly List<Tablet> m_tablets = new List<Tablet>();
        public int Count { get { return m_tablets.Count; } }
        public IEnumerator<Tablet> GetEnumerator() { return m_tablets.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Recognizer
    {
        public short[] Languages { get; } = new short[0];

        public RecognizerContext CreateRecognizerContext()
        {
            return new RecognizerContext();
        }
    }

    /// <summary>The handwriting recognizers installed: none here.</summary>
    public class Recognizers : IEnumerable<Recognizer>
    {
        private readonly List<Recognizer> m_recognizers = new List<Recognizer>();
        public int Count { get { return m_recognizers.Count; } }
        public IEnumerator<Recognizer> GetEnumerator() { return m_recognizers.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
