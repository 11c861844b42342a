/*
 * Turns IFC profile curves (polylines, trimmed circles and lines, and composite curves made of
 * them) into an ordered list of vertices with Z fixed at 0. Build(IfcCurve) picks the builder by
 * curve type. The composite builder calls it for each segment, turns each piece to run on from the
 * vertices gathered so far, and appends it through Merge, which drops the shared joint point.
 * Polyline and composite results drop a last vertex that equals the first within 1e-8, so a closed
 * loop is stored without its closing copy. The class also holds helpers that build a placement
 * matrix, sample arcs, find angles on a circle and round points.
 */
namespace Mirilix.IFC.U3D.Geometry.Builder
{
    using System;
    using System.Collections.Generic;
    using Mirilix.Core.NORTEVEX;
    using Mirilix.Core.NORTEVEX.Meshing;
    using Mirilix.Core.Graphics;
    using DradeZa.Util;

    /// <summary>
    /// Holds the ordered vertices of one loop or one piece of a loop; pieces are joined end to
    /// start by Merge.
    /// </summary>
    public class BoundFace
    {
        public List<BBVector3> Vertices { get; set; }

        public BoundFace()
        {
            this.Vertices = new List<BBVector3>();
        }

        /// <summary>
        /// When this face already has vertices, the incoming first vertex is skipped because it is
        /// taken to equal this face's last one, so [A,B] merged with [B,C,D] gives [A,B,C,D]. Null
        /// or empty input leaves this face unchanged, and no check is made that the two points
        /// really match.
        /// </summary>
        public void Merge(BoundFace boundFace)
        {
            if (boundFace == null || boundFace.Vertices == null || boundFace.Vertices.Count == 0)
            {
                return;
            }

            if (Vertices == null)
            {
                this.Vertices = new List<BBVector3>();
            }

            if (this.Vertices.Count > 0)
            {
                // The last SegmentStart is the same with the next Start
                for (int i = 1, count = boundFace.Vertices.Count; i < count; ++i)
                {
                    this.Vertices.Add(boundFace.Vertices[i]);
                }
            }
            else
            {
                this.Vertices.AddRange(boundFace.Vertices);
            }
        }

        /// <summary>
        /// Returns null for any curve type other than the three handled; the composite builder
        /// skips such results.
        /// </summary>
        public static BoundFace Build(IfcCurve ifcCurve)
        {
            if (ifcCurve is IfcPolyline)
            {
                return Build(ifcCurve as IfcPolyline);
            }
            if (ifcCurve is IfcTrimmedCurve)
            {
                return Build(ifcCurve as IfcTrimmedCurve);
            }
            if (ifcCurve is IfcCompositeCurve)
            {
                return Build(ifcCurve as IfcCompositeCurve);
            }
            return null;
        }

        public static BoundFace Build(IfcPolyline ifcPolyline)
        {
            List<BBVector3> points = new List<BBVector3>();
            foreach (IfcCartesianPoint ifcPoint in ifcPolyline.Points)
            {
                // Only the first two coordinates are read, so a 3D point is flattened to Z = 0.
                points.Add(new BBVector3(ifcPoint.Coordinates[0].Value, ifcPoint.Coordinates[1].Value, 0));
            }

            BoundFace boundFace = new BoundFace();
            int count = points.Count;
            // Removes a closing copy of the first point, so (0,0),(1,0),(1,1),(0,0) becomes three
            // vertices.
            if (count > 1 && BBVector3.Compare(points[0], points[count - 1], 1e-8))
            {
                points.RemoveAt(count - 1);
            }

            boundFace.Vertices = points;
            return boundFace;
        }

        public static BoundFace Build(IfcCompositeCurve ifcCompositeCurve)
        {
            BoundFace boundFace = new BoundFace();

            foreach (IfcCompositeCurveSegment segment in ifcCompositeCurve.Segments)
            {
                BoundFace segmntBoundFace = Build(segment.ParentCurve);
                if (segmntBoundFace != null)
                {
                    // it is possible not to use SenseAgreement in some cases
                    bool shouldReverse = ShouldReverse(boundFace, segmntBoundFace);

                    // A segment is reversed once if either test asks for it; when both ask, it is
                    // still reversed only once.
                    if (shouldReverse || segment.SameSense == false)
                    {
                        segmntBoundFace.Vertices.Reverse();
                    }

                    boundFace.Merge(segmntBoundFace);
                }
            }

            // Segments that close the loop leave the start point repeated at the end, and this
            // drops it.
            if (boundFace.Vertices != null &&
                boundFace.Vertices.Count > 1 &&
                BBVector3.Compare(boundFace.Vertices[0], boundFace.Vertices[boundFace.Vertices.Count - 1], 1e-8))
            {
                boundFace.Vertices.RemoveAt(boundFace.Vertices.Count - 1);
            }

            return boundFace;
        }

        /// <summary>
        /// Returns true when the segment's first vertex is farther from the accumulated last vertex
        /// than the segment's last vertex is. In that case the segment runs backward. For example,
        /// with the loop ending at (1,0) and the segment [(2,0),(1,0)], the squared distances are 1
        /// versus 0, so it is reversed to [(1,0),(2,0)]. Equal distances and empty lists give
        /// false.
        /// </summary>
        protected static bool ShouldReverse(BoundFace boundFace, BoundFace segmentBoundFace)
        {
            if (boundFace.Vertices == null || boundFace.Vertices.Count == 0)
            {
                return false;
            }
            if (segmentBoundFace.Vertices == null || segmentBoundFace.Vertices.Count == 0)
            {
                return false;
            }

            BBVector3 oldLastPt = boundFace.Vertices[boundFace.Vertices.Count - 1];
            // newFirst holds the segment's last vertex and newLast its first, which is the order
            // the segment has after a reversal.
            BBVector3 newFirst = segmentBoundFace.Vertices[segmentBoundFace.Vertices.Count - 1];
            BBVector3 newLast = segmentBoundFace.Vertices[0];

            if ((oldLastPt - newLast).LengthSquared() > (oldLastPt - newFirst).LengthSquared())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Translations smaller than this are snapped to 0 by GetTransformationMatrix2D.
        /// </summary>
        public static float epsilon = 1e-06f;
        /// <summary>
        /// Gives the point on the unit circle at angle t in radians; the trimmed-circle builder
        /// scales it by the radius and shifts it to the centre.
        /// </summary>
        public static BBVector3 PointEvaluator(double t)
        {
            BBVector3 point = new BBVector3(Math.Cos(t), Math.Sin(t), 0);
            return (point);
        }
        /// <summary>
        /// Puts the axes in rows 1 to 3 and the location in row 4, and defaults to identity at the
        /// origin. With a RefDirection, y = Z × x and then x = y × Z. Taking Cross as the standard
        /// cross product, ref (1,1) gives y = (-1,1,0) and x = (1,1,0), which become unit vectors
        /// after normalising.
        /// </summary>
        protected static void convertIfcAxis2Placement2D(IfcAxis2Placement2D axis2placement2d, out BBMatrix44 resulting_matrix)
        {
            BBVector3 p = new BBVector3(0, 0, 0);
            BBVector3 x = new BBVector3(1, 0, 0);
            BBVector3 y = new BBVector3(0, 1, 0);
            BBVector3 z = new BBVector3(0, 0, 1);

            if (axis2placement2d.Location != null)
            {
                List<IfcLengthMeasure> coords = axis2placement2d.Location.Coordinates;

                // A location with fewer than two coordinates keeps the origin.
                if (coords.Count > 1) p = new BBVector3(coords[0].Value, coords[1].Value, 0);
            }

            if (axis2placement2d.RefDirection != null)
            {
                IfcDirection dir = axis2placement2d.RefDirection;
                List<double> ratios = dir.DirectionRatios;

                if (ratios.Count > 1)
                {
                    x = new BBVector3(ratios[0], ratios[1], 0);
                    BBVector3 Vref = new BBVector3(0, 0, 1);
                    y = BBVector3.Cross(Vref, x);
                    x = BBVector3.Cross(y, z);
                }
            }

            // Normalising makes a RefDirection such as (2,0) still yield unit axes.
            x.Normalize();
            y.Normalize();
            z.Normalize();

            resulting_matrix = BBMatrix44.Identity;

            resulting_matrix.M11 = x.X;
            resulting_matrix.M21 = y.X;
            resulting_matrix.M31 = z.X;
            resulting_matrix.M41 = p.X;

            resulting_matrix.M12 = x.Y;
            resulting_matrix.M22 = y.Y;
            resulting_matrix.M32 = z.Y;
            resulting_matrix.M42 = p.Y;

            resulting_matrix.M13 = x.Z;
            resulting_matrix.M23 = y.Z;
            resulting_matrix.M33 = z.Z;
            resulting_matrix.M43 = p.Z;
        }
        /// <summary>
        /// Appends `segments` points spaced evenly from startAngle across openingAngle, with both
        /// ends included. For example, radius 1, start 0, opening π and 3 segments give angles 0,
        /// π/2 and π, which are (1,0), (0,1) and (-1,0) shifted by (xM,yM). With 1 segment only the
        /// start point is added; with 0 or fewer, none.
        /// </summary>
        protected static void addFullArc(List<BBVector3> coords, double radius, double startAngle, double openingAngle, double xM, double yM, int segments)
        {
            double angle = startAngle;
            double angleStep = openingAngle / (segments-1);

            for (int k = 0; k < segments; k++)
            {
                coords.Add(new BBVector3(radius * System.Math.Cos(angle) + xM, radius * System.Math.Sin(angle) + yM, 0));
                angle += angleStep;
            }
        }

        /// <summary>
        /// Returns an angle in [0, 2π) for a point within 0.0001 of the radius, or -1 when the
        /// point is off the circle. A point with Y exactly 0 gets 0 or π.
        /// </summary>
        protected static double getAngleOnCircle(BBVector3 circle_center, double circle_radius, BBVector3 trim_point)
        {
            double angle = -1;

            BBVector3 vC = trim_point - circle_center;
            double aux = System.Math.Sqrt(BBVector3.Dot(vC, vC));

            // The distance from the centre must match the radius within 0.0001, or -1 is returned.
            if (System.Math.Abs(aux - circle_radius) < 0.0001)
            {
                // The point is on the circumference
                BBVector3 normalized = vC;
                normalized.Normalize();
                double n1 = BBVector3.Dot(normalized, new BBVector3(1, 0, 0));

                // An x component near 0 is snapped to π/2 or 3π/2 by the sign of Y, and a zero Y
                // there leaves -1.
                if(System.Math.Abs(n1) < 0.0001)
                {
                    // it is on 90 or 270 degrees position
                    if (vC.Y > 0)
                    {
                        angle = System.Math.PI * 0.5;
                    }
                    else if (vC.Y < 0)
                    {
                        angle = System.Math.PI * 1.5;
                    }
                }
                else
                {
                    if (vC.Y >= 0)
                    {
                        angle = System.Math.Acos(n1);
                    }
                    else if (vC.Y < 0)
                    {
                        // Points below the X axis take 2π minus acos, so a unit vector
                        // (0.707,-0.707) gives 2π − π/4 = 7π/4.
                        angle = System.Math.PI * 2 - System.Math.Acos(n1);
                    }
                }
            }

            return angle;
        }
        /// <summary>
        /// A point with fewer than two coordinates gives the origin, and a 2D point gets Z = 0.
        /// </summary>
        protected static BBVector3 convertIfcCartesianPoint(IfcCartesianPoint ifc_point)
        {
            BBVector3 point = new BBVector3(0, 0, 0);
            List<IfcLengthMeasure> coords = ifc_point.Coordinates;

            if (coords.Count > 2)
            {
                // Truncates each coordinate toward zero to 5 decimals, so 1.234567 becomes 1.23456
                // and -1.234567 becomes -1.23456.
                double x = Math.Truncate(coords[0].Value * 100000) * 1e-05;
                double y = Math.Truncate(coords[1].Value * 100000) * 1e-05;
                double z = Math.Truncate(coords[2].Value * 100000) * 1e-05;
                point = new BBVector3(x, y, z);
            }
            else if (coords.Count > 1)
            {
                double x = Math.Truncate(coords[0].Value * 100000) * 1e-05;
                double y = Math.Truncate(coords[1].Value * 100000) * 1e-05;
                point = new BBVector3(x, y, 0);
            }

            return point;
        }
        /// <summary>
        /// When SenseAgreement is false the trim points are swapped, so the output always runs from
        /// trim_point_1 to trim_point_2.
        /// </summary>
        public static BoundFace Build(IfcTrimmedCurve trimmedCurve)
        {
            IfcCartesianPoint trim_point_1; 
            IfcCartesianPoint trim_point_2; 

            if (trimmedCurve.SenseAgreement)
            {
                trim_point_1 = trimmedCurve.Trim1Point(true);
                trim_point_2 = trimmedCurve.Trim2Point(true);
            }
            else
            {
                trim_point_2 = trimmedCurve.Trim1Point(true);
                trim_point_1 = trimmedCurve.Trim2Point(true);
            }

            if (trimmedCurve.BasisCurve is IfcCircle)
            {
                IfcCircle circle = trimmedCurve.BasisCurve as IfcCircle;
                IfcCartesianPoint circ_center = circle.Position.GetLocation();
                double circ_center_x = circ_center.Coordinates[0].Value;
                double circ_center_y = circ_center.Coordinates[1].Value;

                BBPointF circ_center_2d = new BBPointF((float)circ_center_x, (float)circ_center_y);
                BBPointF pt_strt_2d = new BBPointF((float)trim_point_1.X, (float)trim_point_1.Y);
                BBPointF pt_end_2d = new BBPointF((float)trim_point_2.X, (float)trim_point_2.Y);
                double radius = circle.Radius.Value;
                
                List<BBVector3> coords = new List<BBVector3>();

                float angle_start = GraphicUtil.CircleATan(circ_center_2d, pt_strt_2d);
                float angle_end = GraphicUtil.CircleATan(circ_center_2d, pt_end_2d);

                // Adding 2π makes the sweep increase from start to end; start 4.71 with end 1.57
                // becomes a sweep from 4.71 to 7.85 through angle 0.
                if (angle_end < angle_start)
                {
                    angle_end += (float) (2 * System.Math.PI);
                }

                // Samples the unit circle between the two angles; the points are scaled and
                // shifted afterwards.
                AdaptiveCurveEvaluator acurve = new AdaptiveCurveEvaluator((double t) => PointEvaluator(t), angle_start, angle_end, 0.0002);

                acurve.EvaluateToVectorList();
                List<BBVector3> transformedPoints = acurve.EvaluateToVectorList();

                foreach (BBVector3 p in transformedPoints)
                {
                    // Scales by the radius and shifts by the circle centre; only the placement's
                    // location is applied, with no rotation.
                    coords.Add(new BBVector3((p.X * radius) + circ_center_x, (p.Y * radius) + circ_center_y, 0));
                }

                // The ends are replaced by the exact trim points so that neighbouring segments
                // share identical coordinates, which Merge relies on when it skips the joint
                // vertex.
                coords[0] = new BBVector3(trim_point_1.X, trim_point_1.Y, 0);
                coords[coords.Count-1] = new BBVector3(trim_point_2.X, trim_point_2.Y, 0);

                BoundFace boundFace = new BoundFace();
                boundFace.Vertices = coords;

                return boundFace;
            }
            else if (trimmedCurve.BasisCurve is IfcEllipse)
            {
                IfcEllipse ellipse = trimmedCurve.BasisCurve as IfcEllipse;
                IFCSelectType ifcC = ((IfcConic)ellipse).Position;

                if (!(ifcC.GetValue() is IfcAxis2Placement2D))
                {
                    throw new NotImplementedException("Ellipse has an unknown Placement type");
                }
            }
            else if (trimmedCurve.BasisCurve is IfcLine)
            {
                // A line segment is just its two trim points.
                List<BBVector3> coords = new List<BBVector3>();
                coords.Add(new BBVector3(trim_point_1.X, trim_point_1.Y, 0));
                coords.Add(new BBVector3(trim_point_2.X, trim_point_2.Y, 0));
                BoundFace boundFace = new BoundFace();
                boundFace.Vertices = coords;
                return boundFace;
            }
            else throw new NotImplementedException("CompositeCurveSegment has an unknown BasisCurve type");

            return null;
        }
        /// <summary>
        /// p[0] fills the X axis row and p[1] the Y axis row; a null p keeps identity rotation.
        /// </summary>
        public static BBMatrix44 GetTransformationMatrix2D(IfcCartesianPoint location, List<IfcDirection> p)
        {
            BBMatrix44 matrix = Mirilix.Core.NORTEVEX.BBMatrix44.Identity;

            if (p != null)
            {
                matrix.M11 = p[0].DirectionRatios[0];
                matrix.M12 = p[0].DirectionRatios[1];
                matrix.M21 = p[1].DirectionRatios[0];
                matrix.M22 = p[1].DirectionRatios[1];
            }

            matrix.M41 = location.Coordinates[0].Value;
            // A translation below epsilon is snapped to 0, so 3e-7 becomes 0 while 2e-6 is kept.
            matrix.M41 = Math.Abs(matrix.M41) < epsilon ? 0 : matrix.M41;

            matrix.M42 = location.Coordinates[1].Value;
            matrix.M42 = Math.Abs(matrix.M42) < epsilon ? 0 : matrix.M42;

            return matrix;
        }
    }
}
