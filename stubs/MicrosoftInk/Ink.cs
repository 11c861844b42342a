// Stand-in for Microsoft.Ink (the Tablet PC ink API of Windows), which no package serves. Only the
// members that the PDF engine calls. The engine creates Ink only when TabletUtil.SupportsTabletSDK
// finds the Tablet PC runtime in the Windows registry, which is never the case off Windows.
// This stand-in reports a machine with no tablets and no handwriting recognizers, and a stroke's
// Bezier points describe the stroke's own polyline (no smoothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Microsoft.Ink
{
    public partial class Ink : IDisposable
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

        /// <summary>
        /// Adds a stroke from packet data: per point one value for each property of the description, in its order
        /// (X and Y first; without a description the packets are X, Y pairs).
        /// </summary>
        public Stroke CreateStroke(int[] packetData, TabletPropertyDescriptionCollection tabletPropertyDescriptionCollection)
        {
            if (packetData == null) throw new ArgumentNullException(nameof(packetData));
            var description = tabletPropertyDescriptionCollection;
            int count = description != null && description.Count > 0 ? description.Count : 2;
            var points = new Point[packetData.Length / count];
            var values = new int[points.Length][];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new Point(packetData[i * count], packetData[i * count + 1]);
                values[i] = new int[count];
                Array.Copy(packetData, i * count, values[i], 0, count);
            }
            var stroke = new Stroke(points, description, values, this);
            m_strokes.Add(stroke);
            return stroke;
        }

        /// <summary>The strokes that pass within radius of the point (HIMETRIC units).</summary>
        public Strokes HitTest(Point point, float radius)
        {
            var hits = new Strokes();
            foreach (Stroke stroke in m_strokes)
            {
                float distance;
                stroke.NearestPoint(point, out distance);
                if (distance <= radius)
                    hits.Add(stroke);
            }
            return hits;
        }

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
        private Point[] m_points;
        private readonly TabletPropertyDescriptionCollection m_description;
        private int[][] m_packetValues;
        private readonly Ink m_ink;

        internal Stroke(Point[] points) { m_points = points; }

        internal Stroke(Point[] points, TabletPropertyDescriptionCollection description, int[][] packetValues, Ink ink)
        {
            m_points = points;
            m_description = description;
            m_packetValues = packetValues;
            m_ink = ink;
        }

        /// <summary>The packet properties each point carries, in packet order.</summary>
        public Guid[] PacketDescription
        {
            get
            {
                if (m_description == null || m_description.Count == 0) return new[] { PacketProperty.X, PacketProperty.Y };
                var guids = new Guid[m_description.Count];
                for (int i = 0; i < guids.Length; i++) guids[i] = m_description[i].PacketPropertyGuid;
                return guids;
            }
        }

        private int PacketIndex(Guid id)
        {
            int index = Array.IndexOf(PacketDescription, id);
            if (index < 0) throw new ArgumentException("The stroke's packets do not hold this property.", nameof(id));
            return index;
        }

        /// <summary>The value of one packet property at each point of the stroke.</summary>
        public int[] GetPacketValuesByProperty(Guid id)
        {
            int index = PacketIndex(id);
            var values = new int[m_points.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (index == 0) values[i] = m_points[i].X;
                else if (index == 1) values[i] = m_points[i].Y;
                else values[i] = m_packetValues != null && m_packetValues[i] != null ? m_packetValues[i][index] : 0;
            }
            return values;
        }

        public TabletPropertyMetrics GetPacketDescriptionPropertyMetrics(Guid id)
        {
            int index = PacketIndex(id);
            return m_description != null && m_description.Count > 0 ? m_description[index].TabletPropertyMetrics : new TabletPropertyMetrics();
        }

        /// <summary>
        /// The index along the stroke (point index plus the fraction of the next segment) of the stroke's point nearest
        /// to the given point, and its distance.
        /// </summary>
        public float NearestPoint(Point point, out float distance)
        {
            distance = float.MaxValue;
            if (m_points.Length == 0) return -1;
            float nearest = 0;
            if (m_points.Length == 1)
            {
                distance = Distance(m_points[0], point);
                return 0;
            }
            for (int i = 0; i < m_points.Length - 1; i++)
            {
                float t = SegmentParameter(m_points[i], m_points[i + 1], point);
                float d = Distance(Lerp(m_points[i], m_points[i + 1], t), point);
                if (d < distance)
                {
                    distance = d;
                    nearest = i + t;
                }
            }
            return nearest;
        }

        public float NearestPoint(Point point)
        {
            float distance;
            return NearestPoint(point, out distance);
        }

        /// <summary>
        /// The parts of the stroke inside the rectangle, as index ranges along the stroke; BeginIndex is -1 where the
        /// stroke starts inside, EndIndex -1 where it ends inside.
        /// </summary>
        public StrokeIntersection[] GetRectangleIntersections(Rectangle intersectRectangle)
        {
            var result = new List<StrokeIntersection>();
            if (m_points.Length == 0) return result.ToArray();
            RectangleF r = intersectRectangle;
            bool inside = r.Contains(m_points[0]);
            float begin = -1;
            for (int i = 0; i < m_points.Length - 1; i++)
            {
                var crossings = SegmentRectangleCrossings(m_points[i], m_points[i + 1], r);
                foreach (float t in crossings)
                {
                    if (!inside) begin = i + t;
                    else result.Add(new StrokeIntersection(begin, i + t));
                    inside = !inside;
                }
            }
            if (inside) result.Add(new StrokeIntersection(begin, -1));
            return result.ToArray();
        }

        /// <summary>
        /// The indices of the polyline's cusps: its two ends and every point where the writing turns back by more
        /// than a right angle.
        /// </summary>
        public int[] PolylineCusps
        {
            get
            {
                var cusps = new List<int>();
                if (m_points.Length == 0) return cusps.ToArray();
                cusps.Add(0);
                for (int i = 1; i < m_points.Length - 1; i++)
                {
                    int ax = m_points[i].X - m_points[i - 1].X, ay = m_points[i].Y - m_points[i - 1].Y;
                    int bx = m_points[i + 1].X - m_points[i].X, by = m_points[i + 1].Y - m_points[i].Y;
                    if ((long)ax * bx + (long)ay * by < 0) cusps.Add(i);
                }
                if (m_points.Length > 1) cusps.Add(m_points.Length - 1);
                return cusps.ToArray();
            }
        }

        /// <summary>
        /// Cuts the stroke at an index along it: this stroke keeps the part before the index, the returned new stroke
        /// (added to the same ink) holds the rest; the cut point belongs to both.
        /// </summary>
        public Stroke Split(float findex)
        {
            if (m_points.Length < 2 || findex <= 0 || findex >= m_points.Length - 1)
                throw new ArgumentOutOfRangeException(nameof(findex));
            int i = (int)findex;
            float t = findex - i;
            Point cut = Lerp(m_points[i], m_points[i + 1], t);
            int tailStart = t > 0 ? i + 1 : i;

            var head = new List<Point>();
            var headValues = new List<int[]>();
            for (int k = 0; k <= i; k++) { head.Add(m_points[k]); headValues.Add(ValuesAt(k)); }
            if (t > 0) { head.Add(cut); headValues.Add(LerpValues(i, t, cut)); }

            var tail = new List<Point> { cut };
            var tailValues = new List<int[]> { t > 0 ? LerpValues(i, t, cut) : ValuesAt(i) };
            for (int k = tailStart; k < m_points.Length; k++)
            {
                if (k == i && t == 0) continue;
                tail.Add(m_points[k]);
                tailValues.Add(ValuesAt(k));
            }

            var newStroke = new Stroke(tail.ToArray(), m_description, m_packetValues != null ? tailValues.ToArray() : null, m_ink);
            newStroke.DrawingAttributes = DrawingAttributes;
            m_points = head.ToArray();
            if (m_packetValues != null) m_packetValues = headValues.ToArray();
            m_ink?.Strokes.Add(newStroke);
            return newStroke;
        }

        internal void Transform(Matrix transform)
        {
            if (m_points.Length == 0) return;
            transform.TransformPoints(m_points);
            if (m_packetValues == null) return;
            for (int k = 0; k < m_points.Length; k++)
            {
                if (m_packetValues[k] == null) continue;
                m_packetValues[k][0] = m_points[k].X;
                m_packetValues[k][1] = m_points[k].Y;
            }
        }

        private int[] ValuesAt(int k)
        {
            return m_packetValues != null && m_packetValues[k] != null ? (int[])m_packetValues[k].Clone() : null;
        }

        private int[] LerpValues(int i, float t, Point cut)
        {
            if (m_packetValues == null || m_packetValues[i] == null || m_packetValues[i + 1] == null) return null;
            var values = new int[m_packetValues[i].Length];
            for (int v = 0; v < values.Length; v++)
                values[v] = (int)Math.Round(m_packetValues[i][v] + (m_packetValues[i + 1][v] - m_packetValues[i][v]) * t);
            values[0] = cut.X;
            values[1] = cut.Y;
            return values;
        }

        private static float Distance(Point a, Point b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private static Point Lerp(Point a, Point b, float t)
        {
            return new Point((int)Math.Round(a.X + (b.X - a.X) * t), (int)Math.Round(a.Y + (b.Y - a.Y) * t));
        }

        /// <summary>The parameter (0 to 1) of the segment's point nearest to p.</summary>
        private static float SegmentParameter(Point a, Point b, Point p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double length2 = dx * dx + dy * dy;
            if (length2 == 0) return 0;
            double t = ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length2;
            return (float)Math.Max(0, Math.Min(1, t));
        }

        /// <summary>The parameters (0 to 1, ascending) where the segment enters or leaves the rectangle.</summary>
        private static List<float> SegmentRectangleCrossings(Point a, Point b, RectangleF r)
        {
            var result = new List<float>();
            bool wasInside = r.Contains(a);
            var ts = new List<float>();
            double dx = b.X - a.X, dy = b.Y - a.Y;
            if (dx != 0)
            {
                ts.Add((float)((r.Left - a.X) / dx));
                ts.Add((float)((r.Right - a.X) / dx));
            }
            if (dy != 0)
            {
                ts.Add((float)((r.Top - a.Y) / dy));
                ts.Add((float)((r.Bottom - a.Y) / dy));
            }
            ts.Sort();
            foreach (float t in ts)
            {
                if (t <= 0 || t > 1) continue;
                float tn = Math.Min(1f, t + 1e-4f);
                bool isInside = r.Contains((float)(a.X + dx * tn), (float)(a.Y + dy * tn));
                if (isInside != wasInside)
                {
                    result.Add(t);
                    wasInside = isInside;
                }
            }
            return result;
        }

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
