/*
 * Reads a four-sided trim loop for a compressed face and turns it into closed, consistently
 * oriented geometry. Read takes the first two trim curves from the stream and reverses them until
 * they chain end to start. They must also wind as OrientationLoopWithSurface demands against the
 * surface normal from GetNormal. Read then either looks up the third and fourth curves by index or
 * rebuilds the ones that were not saved from the first two plus a shared corner, registering each
 * rebuilt curve with the body data. The m_bBackwards flag fixed during Read drives both Build
 * methods and the order GetPoints walks the curves, so Read must finish first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// A loop of exactly four trim curves: the first two always come from the stream, while the
    /// third and fourth are looked up by index or built, depending on two flags read after the
    /// first two curves.
    /// </summary>
    public class PRCContentCompressedIsoFace : APRCContentCompressedFace
    {
        /// <summary>
        /// Static and shared by every instance; Read pre-increments it only to label the log
        /// indent, so the first face read is numbered 1.
        /// </summary>
        public static int m_iReadCount;

        /// <summary>
        /// ThirdTrimCurve and FourthTrimCurve are not assigned here and keep their default null
        /// until Read fills them.
        /// </summary>
        public PRCContentCompressedIsoFace()
        {
            OrientationLoopWithSurface = false;
            FirstTrimCurve = null;
            SecondTrimCurve = null;
            ThirdTrimCurveIndex = null;
            FourthTrimCurveIndex = null;
            CommonThirdFourthVertex = null;
        }

        /// <summary>
        /// Read from the stream right after OrientationSurfaceWithShell; Read combines it by XOR
        /// with the sign of the corner turn to decide whether the first two curves are flipped.
        /// </summary>
        public bool OrientationLoopWithSurface { get; private set; }

        /// <summary>
        /// Read from the stream, then possibly replaced by a reversed clone up to twice, once for
        /// chaining and once for winding.
        /// </summary>
        public APRCCompressedCurve FirstTrimCurve { get; private set; }

        /// <summary>
        /// Read after FirstTrimCurve; may be reversed for chaining and again for winding.
        /// </summary>
        public APRCCompressedCurve SecondTrimCurve { get; private set; }

        /// <summary>
        /// Either fetched from the body's curve table by ThirdTrimCurveIndex and possibly reversed,
        /// or built by BuildThirdCurve.
        /// </summary>
        public APRCCompressedCurve ThirdTrimCurve { get; private set; }

        /// <summary>
        /// Either fetched by FourthTrimCurveIndex and possibly reversed, or built by
        /// BuildFourthCurve.
        /// </summary>
        public APRCCompressedCurve FourthTrimCurve { get; private set; }

        /// <summary>
        /// Null until Read assigns the index read from the stream or the id AddIsoCurve returns for
        /// a built curve.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720")]
        public UInt32? ThirdTrimCurveIndex { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1720")]
        public UInt32? FourthTrimCurveIndex { get; private set; }

        /// <summary>
        /// Corner shared by the third and fourth curves. It is read from the stream only when
        /// neither curve was saved, taken from an endpoint of the saved one when only one was
        /// saved, and left null when both were saved. BuildFourthCurve in every case and
        /// BuildThirdCurve outside type 4 dereference it with .Value, so it must be set before
        /// building.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720")]
        public BBVector3? CommonThirdFourthVertex { get; private set; }

        /// <summary>
        /// Copied from the body data's Tolerance in Read; GetNormal and both Build methods pass it
        /// to the surface builders and circle constructors.
        /// </summary>
        private double m_dTolerance;

        /// <summary>
        /// True when, after all reorientation, the first curve starts where the second ends, so the
        /// loop runs first, fourth, third, second instead of first, second, third, fourth.
        /// </summary>
        private bool m_bBackwards;

        /// <summary>
        /// Consumes, in order: two orientation booleans, the first and second curves, the
        /// third-not-saved flag, an optional third index, the fourth-not-saved flag, then either
        /// the corner vertex or a fourth index. pFirstIsMajorRadius reaches only the Build methods;
        /// GetNormal reads the torus's own FirstIsMajorRadius instead.
        /// </summary>
        internal static PRCContentCompressedIsoFace Read(PRCReader prcReader, TopoBodyData pBodyData, APRCCompressedFace pCompressedFace, bool pFirstIsMajorRadius = true)
        {
            // Paired with the Dedent before the return; an exception in between leaves the log
            // indented.
            prcReader.Indent("ContentCompressedIsoFace " + (++m_iReadCount));
            // Tolerance is set in the initializer because GetNormal, called before any curve is
            // built, already needs it.
            var contentCompressedIsoFace = new PRCContentCompressedIsoFace() { m_dTolerance = pBodyData.Tolerance };
            contentCompressedIsoFace.OrientationSurfaceWithShell = prcReader.ReadBoolean("OrientationSurfaceWithShell");
            contentCompressedIsoFace.OrientationLoopWithSurface = prcReader.ReadBoolean("OrientationLoopWithSurface");

            // All endpoint matching below uses this comparer, so points closer than the body
            // tolerance count as the same vertex.
            BBVector3.BBVector3ToleranceComparer comparer = new BBVector3.BBVector3ToleranceComparer(pBodyData.Tolerance);

            var wereCurvesSavedLikeThis = contentCompressedIsoFace.OrientationLoopWithSurface;
            wereCurvesSavedLikeThis = false;
            // The flag passed to PRCRefOrCompressedCurve.Read is false for both curves, whatever
            // OrientationLoopWithSurface was read as.
            contentCompressedIsoFace.FirstTrimCurve = PRCRefOrCompressedCurve.Read(prcReader, pBodyData, wereCurvesSavedLikeThis, true).Curve;

            // 2d curve
            contentCompressedIsoFace.SecondTrimCurve = PRCRefOrCompressedCurve.Read(prcReader, pBodyData, wereCurvesSavedLikeThis, true).Curve;

            // Chaining step: if both curves end at the same point, the second is reversed so it
            // starts where the first ends, e.g. A→B and C→B become A→B and B→C. When neither test
            // matches, the curves are kept as read.
            if (comparer.Equals(contentCompressedIsoFace.FirstTrimCurve.End, contentCompressedIsoFace.SecondTrimCurve.End))
            {
                prcReader.WriteString("reversed second");
                contentCompressedIsoFace.SecondTrimCurve = contentCompressedIsoFace.SecondTrimCurve.GetReversedClone();
            }
            else if (comparer.Equals(contentCompressedIsoFace.FirstTrimCurve.Start, contentCompressedIsoFace.SecondTrimCurve.Start))
            {
                // Both curves start at the same point, so the first is reversed to end there, e.g.
                // B→A and B→C become A→B and B→C; the logged squared distance is trace output
                // only.
                prcReader.WriteString("" + (contentCompressedIsoFace.FirstTrimCurve.Start - contentCompressedIsoFace.SecondTrimCurve.Start).LengthSquared() + " < " + pBodyData.Tolerance);
                prcReader.WriteString("reversed first");
                contentCompressedIsoFace.FirstTrimCurve = contentCompressedIsoFace.FirstTrimCurve.GetReversedClone();
            }

            // The normal is sampled at the first curve's end, which is the corner shared with the
            // second curve whenever a chaining test matched.
            var normal = contentCompressedIsoFace.GetNormal(pCompressedFace, contentCompressedIsoFace.FirstTrimCurve.End);
            prcReader.WriteString("normal: " + normal);

            var firstTangentAtStartOfSecondCurve = contentCompressedIsoFace.FirstTrimCurve.GetEndTangent();
            prcReader.WriteString("firsttangent: " + firstTangentAtStartOfSecondCurve);
            var secondTangentAtStartOfSecondCurve = contentCompressedIsoFace.SecondTrimCurve.GetStartTangent();
            prcReader.WriteString("secondtangent: " + secondTangentAtStartOfSecondCurve);
            // d is the triple product (t1 × n)·t2 at the corner. With n = (0,0,1) and t1 =
            // (1,0,0), t1 × n = (0,-1,0), so t2 = (0,-1,0) gives d = 1 and t2 = (0,1,0) gives d =
            // -1; the sign tells which way the loop turns about the normal.
            var d =  BBVector3.Dot(BBVector3.Cross(firstTangentAtStartOfSecondCurve, normal), secondTangentAtStartOfSecondCurve);
            prcReader.WriteString("dot: " + d);

            // Because > binds tighter than ^, both curves are reversed exactly when the flag and
            // (d > 1e-7) disagree. A true flag keeps curves whose turn gave d > 1e-7, and a false
            // flag keeps those with d at most 1e-7. Reversing A→B and B→C gives B→A and C→B, the
            // layout detected just below.
            if (contentCompressedIsoFace.OrientationLoopWithSurface ^ d > 1e-7)
            {
                prcReader.WriteString("reversed first two");
                contentCompressedIsoFace.FirstTrimCurve = contentCompressedIsoFace.FirstTrimCurve.GetReversedClone();
                contentCompressedIsoFace.SecondTrimCurve = contentCompressedIsoFace.SecondTrimCurve.GetReversedClone();
            }

            contentCompressedIsoFace.m_bBackwards = false;
            // After a double reversal the first starts at the shared corner and the second ends
            // there, e.g. B→A and C→B, so the loop is marked backwards; curves read in that layout
            // are marked the same way.
            if (comparer.Equals(contentCompressedIsoFace.FirstTrimCurve.Start, contentCompressedIsoFace.SecondTrimCurve.End))
            {
                contentCompressedIsoFace.m_bBackwards = true;
            }

            // When this flag is false, the third curve is already in the body's curve table and
            // only its index is stored.
            var thirdTrimNotYetSaved = prcReader.ReadBoolean("ThirdTrimCurveNotYetSaved");

            if (!thirdTrimNotYetSaved)
            {
                var thirdKnowBitCount = pBodyData.ReferenceBitCount;
                // The index width comes from the body's ReferenceBitCount, so reader and table
                // must agree on it.
                contentCompressedIsoFace.ThirdTrimCurveIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(thirdKnowBitCount, "ThirdTrimCurveIndex"); // 2d curve index
                contentCompressedIsoFace.ThirdTrimCurve = pBodyData.GetCurve(contentCompressedIsoFace.ThirdTrimCurveIndex.Value);
                // The third must continue from the second: if it ends at the second's end or
                // starts at the second's start, it is reversed so the two meet end to start.
                if (comparer.Equals(contentCompressedIsoFace.ThirdTrimCurve.End, contentCompressedIsoFace.SecondTrimCurve.End) ||
                    comparer.Equals(contentCompressedIsoFace.ThirdTrimCurve.Start, contentCompressedIsoFace.SecondTrimCurve.Start))
                {
                    prcReader.WriteString("reversed third curve");
                    contentCompressedIsoFace.ThirdTrimCurve = contentCompressedIsoFace.ThirdTrimCurve.GetReversedClone();
                }

                prcReader.WriteString("3 Curve[" + contentCompressedIsoFace.ThirdTrimCurveIndex.Value + "]: " + contentCompressedIsoFace.ThirdTrimCurve);
            }

            var fourthTrimNotYetSaved = prcReader.ReadBoolean("FourthTrimCurveNotYetSaved");
            // Neither saved: the corner is read from the stream and both curves are built from the
            // first two curves and that corner, third before fourth.
            if (thirdTrimNotYetSaved && fourthTrimNotYetSaved)
            {
                contentCompressedIsoFace.CommonThirdFourthVertex = PRCCompressedVertex.Read(prcReader, pBodyData, true).Position;
                // Building is skipped when either of the first two curves is null; the corner is
                // still stored and both indices stay null.
                if (contentCompressedIsoFace.FirstTrimCurve != null && contentCompressedIsoFace.SecondTrimCurve != null)
                {
                    // OrientationWithSurface is set on the built curve before any reversed clone
                    // is taken for registration.
                    contentCompressedIsoFace.ThirdTrimCurve = contentCompressedIsoFace.BuildThirdCurve(pCompressedFace.Type, pFirstIsMajorRadius);
                    contentCompressedIsoFace.ThirdTrimCurve.OrientationWithSurface = true;
                    // When backwards, a reversed clone is registered while ThirdTrimCurve keeps
                    // the built orientation; the id returned by AddIsoCurve becomes the stored
                    // index.
                    var curveid = pBodyData.AddIsoCurve(contentCompressedIsoFace.m_bBackwards ? contentCompressedIsoFace.ThirdTrimCurve.GetReversedClone() : contentCompressedIsoFace.ThirdTrimCurve);
                    contentCompressedIsoFace.ThirdTrimCurveIndex = (UInt32)curveid;
                    prcReader.WriteString("3 New Curve[" + curveid + "]: " + contentCompressedIsoFace.ThirdTrimCurve);

                    contentCompressedIsoFace.FourthTrimCurve = contentCompressedIsoFace.BuildFourthCurve(pCompressedFace.Type, pFirstIsMajorRadius);
                    contentCompressedIsoFace.FourthTrimCurve.OrientationWithSurface = true;
                    curveid = pBodyData.AddIsoCurve(contentCompressedIsoFace.m_bBackwards ? contentCompressedIsoFace.FourthTrimCurve.GetReversedClone() : contentCompressedIsoFace.FourthTrimCurve);
                    contentCompressedIsoFace.FourthTrimCurveIndex = (UInt32)curveid;
                    prcReader.WriteString("4 New Curve[" + curveid + "]: " + contentCompressedIsoFace.FourthTrimCurve);
                }
            }
            else if (thirdTrimNotYetSaved)
            {
                // Only the third is not saved: the fourth is read by index and reoriented against
                // the first curve, then supplies the corner from which the third is built.
                var knowBitCount = pBodyData.ReferenceBitCount;
                var index = contentCompressedIsoFace.FourthTrimCurveIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(knowBitCount, "FourthTrimCurveIndex"); // 2d curve index
                contentCompressedIsoFace.FourthTrimCurve = pBodyData.GetCurve(index.Value);
                // The fourth must meet the first at opposite ends: if it ends at the first's end
                // or starts at the first's start, it is reversed.
                if (comparer.Equals(contentCompressedIsoFace.FourthTrimCurve.End, contentCompressedIsoFace.FirstTrimCurve.End) ||
                    comparer.Equals(contentCompressedIsoFace.FourthTrimCurve.Start, contentCompressedIsoFace.FirstTrimCurve.Start))
                {
                    prcReader.WriteString("reversed fourth curve");
                    contentCompressedIsoFace.FourthTrimCurve = contentCompressedIsoFace.FourthTrimCurve.GetReversedClone();
                }

                prcReader.WriteString("4 Curve[" + contentCompressedIsoFace.FourthTrimCurveIndex + "]: " + contentCompressedIsoFace.FourthTrimCurve);

                // Forward loops run first, second, third, fourth, so the fourth starts at the
                // corner; backwards loops run first, fourth, third, second, so the corner is the
                // fourth's end.
                if (contentCompressedIsoFace.m_bBackwards)
                {
                    contentCompressedIsoFace.CommonThirdFourthVertex = contentCompressedIsoFace.FourthTrimCurve.End;
                }
                else
                {
                    contentCompressedIsoFace.CommonThirdFourthVertex = contentCompressedIsoFace.FourthTrimCurve.Start;
                }

                contentCompressedIsoFace.ThirdTrimCurve = contentCompressedIsoFace.BuildThirdCurve(pCompressedFace.Type, pFirstIsMajorRadius);
                contentCompressedIsoFace.ThirdTrimCurve.OrientationWithSurface = true;
                // Registered as in the branch where neither was saved: a reversed clone when
                // backwards, with the returned id kept as the index.
                var curveid = pBodyData.AddIsoCurve(contentCompressedIsoFace.m_bBackwards ? contentCompressedIsoFace.ThirdTrimCurve.GetReversedClone() : contentCompressedIsoFace.ThirdTrimCurve);
                contentCompressedIsoFace.ThirdTrimCurveIndex = (UInt32)curveid;
                prcReader.WriteString("3 New Curve[" + curveid + "]: " + contentCompressedIsoFace.ThirdTrimCurve);
            }
            else if (fourthTrimNotYetSaved)
            {
                // Only the fourth is not saved: the third was read above, and the corner is its
                // end in a forward loop or its start in a backwards one.
                if (contentCompressedIsoFace.m_bBackwards)
                {
                    contentCompressedIsoFace.CommonThirdFourthVertex = contentCompressedIsoFace.ThirdTrimCurve.Start;
                }
                else
                {
                    contentCompressedIsoFace.CommonThirdFourthVertex = contentCompressedIsoFace.ThirdTrimCurve.End;
                }

                contentCompressedIsoFace.FourthTrimCurve = contentCompressedIsoFace.BuildFourthCurve(pCompressedFace.Type, pFirstIsMajorRadius);
                contentCompressedIsoFace.FourthTrimCurve.OrientationWithSurface = true;
                var curveid = pBodyData.AddIsoCurve(contentCompressedIsoFace.m_bBackwards ? contentCompressedIsoFace.FourthTrimCurve.GetReversedClone() : contentCompressedIsoFace.FourthTrimCurve);
                contentCompressedIsoFace.FourthTrimCurveIndex = (UInt32)curveid;
                prcReader.WriteString("4 New Curve[" + curveid + "]: " + contentCompressedIsoFace.FourthTrimCurve);
            }
            else
            {
                // Both saved: the fourth is read and reoriented as in the third-not-saved branch,
                // nothing is built, and CommonThirdFourthVertex stays null.
                var knowBitCount = pBodyData.ReferenceBitCount;
                var index = contentCompressedIsoFace.FourthTrimCurveIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(knowBitCount, "FourthTrimCurveIndex"); // 2d curve index
                contentCompressedIsoFace.FourthTrimCurve = pBodyData.GetCurve(index.Value);
                if (comparer.Equals(contentCompressedIsoFace.FourthTrimCurve.End, contentCompressedIsoFace.FirstTrimCurve.End) ||
                    comparer.Equals(contentCompressedIsoFace.FourthTrimCurve.Start, contentCompressedIsoFace.FirstTrimCurve.Start))
                {
                    prcReader.WriteString("reversed fourth curve");
                    contentCompressedIsoFace.FourthTrimCurve = contentCompressedIsoFace.FourthTrimCurve.GetReversedClone();
                }

               prcReader.WriteString("4 Curve[" + contentCompressedIsoFace.FourthTrimCurveIndex + "]: " + contentCompressedIsoFace.FourthTrimCurve);
            }

            prcReader.Dedent("ContentCompressedIsoFace");
            return contentCompressedIsoFace;
        }

        /// <summary>
        /// Dispatches on the face's type code and evaluates the surface normal at pPoint from the
        /// first two trim curves; type 7 and any unlisted code fall through to the constant
        /// (1,0,0).
        /// </summary>
        private BBVector3 GetNormal(APRCCompressedFace pCompressedFace, BBVector3 pPoint)
        {
            switch (pCompressedFace.Type)
            {
                case 2u:
                    // Type 2 is cast to PRCIsoPlane, whose stored normal is returned regardless of
                    // pPoint.
                    return ((PRCIsoPlane)pCompressedFace).Normal;
                case 3u:
                {
                    // For type 3, the axis position comes from whichever of the first two curves
                    // is a circle (its center), and the axis direction from the other, cast to a
                    // line.
                    var isoCylinder = (PRCIsoCylinder)pCompressedFace;
                    PRCCompressedCircle circle;
                    PRCCompressedLine line;
                    if (this.FirstTrimCurve is PRCCompressedCircle)
                    {
                        circle = (PRCCompressedCircle)this.FirstTrimCurve;
                        line = (PRCCompressedLine)this.SecondTrimCurve;
                    }
                    else if (this.SecondTrimCurve is PRCCompressedCircle)
                    {
                        circle = (PRCCompressedCircle)this.SecondTrimCurve;
                        line = (PRCCompressedLine)this.FirstTrimCurve;
                    }
                    else
                    {
                        // No circle among the first two curves: the normal is the cross product of
                        // the first curve reversed and the second, e.g. first along (1,0,0) and
                        // second along (0,1,0) gives (-1,0,0) × (0,1,0) = (0,0,-1).
                        var normalr = BBVector3.Cross(this.FirstTrimCurve.Start - this.FirstTrimCurve.End, this.SecondTrimCurve.End - this.SecondTrimCurve.Start);
                        normalr.Normalize();
                        return normalr;
                    }
                    var dir = line.End - line.Start;
                    var pos = circle.Center;
                    dir.Normalize();
                    // CylinderBuilder takes the tolerance as float, so it is narrowed here.
                    return new CylinderBuilder(dir, pos, (float)this.m_dTolerance).GetNormal(pPoint);
                }
                // Type 6: the circle's normal and center define the cone axis. When the first
                // curve is not a circle, the second is taken as the circle and the third as the
                // line. The line is not used for the normal.
                case 6u:
                {
                    PRCCompressedCircle circle;
                    PRCCompressedLine line;
                    if (this.FirstTrimCurve is PRCCompressedCircle)
                    {
                        circle = (PRCCompressedCircle)this.FirstTrimCurve;
                        line = (PRCCompressedLine)this.SecondTrimCurve;
                    }
                    else
                    {
                        circle = (PRCCompressedCircle)this.SecondTrimCurve;
                        line = (PRCCompressedLine)this.ThirdTrimCurve;
                    }

                    var normal = circle.Normal;
                    var axisposition = circle.Center;
                    // ConeBuilder is given a boundary of one loop holding only the query point.
                    var loop = new List<List<BBVector3>> { new List<BBVector3> { pPoint } };
                    return new ConeBuilder(normal, axisposition, loop).GetNormal(pPoint);
                }
                // Type 4 is cast to PRCIsoTorus, whose FirstIsMajorRadius picks which of the first
                // two curves is the major circle; both must be circles or the casts throw.
                case 4u:
                {
                    var isoTorus = (PRCIsoTorus)pCompressedFace;

                    // craft domain curves
                    var firstCircle = (PRCCompressedCircle)this.FirstTrimCurve;
                    var secondCircle = (PRCCompressedCircle)this.SecondTrimCurve;

                    PRCCompressedCircle majorRadiusCircle;
                    PRCCompressedCircle minorRadiusCircle;
                    if (isoTorus.FirstIsMajorRadius)
                    {
                        majorRadiusCircle = firstCircle;
                        minorRadiusCircle = secondCircle;
                    }
                    else
                    {
                        minorRadiusCircle = firstCircle;
                        majorRadiusCircle = secondCircle;
                    }

                    // The torus center is the minor circle's center projected onto the major
                    // circle's axis: with major center (0,0,0), normal (0,0,1) and minor center
                    // (5,0,2), center is (0,0,2) and radius is 5. The minor radius is the length
                    // of the minor circle's Radius vector.
                    var center = majorRadiusCircle.Center + majorRadiusCircle.Normal * BBVector3.Dot(majorRadiusCircle.Normal, minorRadiusCircle.Center - majorRadiusCircle.Center);
                    var radius = (minorRadiusCircle.Center - center).Length();

                    return new TorusBuilder(center, majorRadiusCircle.Normal, radius, minorRadiusCircle.Radius.Length(), this.m_dTolerance).GetNormal(pPoint);
                }
                case 7u:
                    break;
                default:
                    break;
            }

            // Fallback for type 7 and unknown codes.
            return new BBVector3(1.0,0,0);
        }

        /// <summary>
        /// Concatenates the sampled points of the four curves in loop order. Each curve's last
        /// point is dropped because it repeats the next curve's first, so the start is not repeated
        /// at the end. Four curves of three points each yield eight points. Each curve must return
        /// at least one point, since RemoveAt and GetRange throw on a negative index or count.
        /// </summary>
        public List<BBVector3> GetPoints()
        {
            var list = new List<BBVector3>();

            // Backwards order is first, fourth, third, second, the order in which the endpoints
            // chain when m_bBackwards is true.
            if (this.m_bBackwards)
            {
                // The first curve's list is trimmed in place with RemoveAt, while the others are
                // copied with GetRange.
                var second = this.FirstTrimCurve.GetPoints();
                second.RemoveAt(second.Count - 1);
                list.AddRange(second);
                var fourth = this.FourthTrimCurve.GetPoints();
                list.AddRange(fourth.GetRange(0, fourth.Count - 1));
                var first = this.ThirdTrimCurve.GetPoints();
                list.AddRange(first.GetRange(0, first.Count - 1));
                var third = this.SecondTrimCurve.GetPoints();
                list.AddRange(third.GetRange(0, third.Count - 1));
            }
            else
            {
                var first = this.FirstTrimCurve.GetPoints();
                first.RemoveAt(first.Count - 1);
                list.AddRange(first);
                var second = this.SecondTrimCurve.GetPoints();
                list.AddRange(second.GetRange(0, second.Count - 1));
                var third = this.ThirdTrimCurve.GetPoints();
                list.AddRange(third.GetRange(0, third.Count - 1));
                var fourth = this.FourthTrimCurve.GetPoints();
                list.AddRange(fourth.GetRange(0, fourth.Count - 1));
            }

            return list;
        }

        /// <summary>
        /// Same traversal and last-entry dropping as the point overload, but returns the mesh
        /// vertex indices each curve reports through pMeshInfo. The loop closes without duplicates
        /// only if neighbouring curves report the same index for their shared endpoint.
        /// </summary>
        public List<int> GetPoints(MeshInformation pMeshInfo)
        {
            var list = new List<int>();
            if (this.m_bBackwards)
            {
                var second = this.FirstTrimCurve.GetPoints(pMeshInfo);
                second.RemoveAt(second.Count - 1);
                list.AddRange(second);
                var fourth = this.FourthTrimCurve.GetPoints(pMeshInfo);
                list.AddRange(fourth.GetRange(0, fourth.Count - 1));
                var first = this.ThirdTrimCurve.GetPoints(pMeshInfo);
                list.AddRange(first.GetRange(0, first.Count - 1));
                var third = this.SecondTrimCurve.GetPoints(pMeshInfo);
                list.AddRange(third.GetRange(0, third.Count - 1));
            }
            else
            {
                var first = this.FirstTrimCurve.GetPoints(pMeshInfo);
                first.RemoveAt(first.Count - 1);
                list.AddRange(first);
                var second = this.SecondTrimCurve.GetPoints(pMeshInfo);
                list.AddRange(second.GetRange(0, second.Count - 1));
                var third = this.ThirdTrimCurve.GetPoints(pMeshInfo);
                list.AddRange(third.GetRange(0, third.Count - 1));
                var fourth = this.FourthTrimCurve.GetPoints(pMeshInfo);
                list.AddRange(fourth.GetRange(0, fourth.Count - 1));
            }

            return list;
        }

        /// <summary>
        /// Builds the side that continues from the second curve: forward, from the second's end to
        /// the corner; backwards, from the corner to the second's start. Type 4 gives a circle,
        /// type 6 a circle or a line, and any other code a modified clone of the first curve.
        /// </summary>
        private APRCCompressedCurve BuildThirdCurve(UInt32 pCompressedEntityType, bool pFirstIsMajorRadius = false)
        {
            switch (pCompressedEntityType)
            {
                case 4u:
                {
                    var firstCircle = (PRCCompressedCircle)this.FirstTrimCurve;
                    var secondCircle = (PRCCompressedCircle)this.SecondTrimCurve;
                    
                    PRCCompressedCircle majorRadiusCircle;
                    PRCCompressedCircle minorRadiusCircle;
                    if (pFirstIsMajorRadius)
                    {
                        majorRadiusCircle = firstCircle;
                        minorRadiusCircle = secondCircle;
                    }
                    else
                    {
                        minorRadiusCircle = firstCircle;
                        majorRadiusCircle = secondCircle;
                    }

                    // Same torus center and major-radius derivation as in GetNormal, but the major
                    // circle is chosen by pFirstIsMajorRadius.
                    var center = majorRadiusCircle.Center + majorRadiusCircle.Normal * BBVector3.Dot(majorRadiusCircle.Normal, minorRadiusCircle.Center - majorRadiusCircle.Center);
                    var radius = (minorRadiusCircle.Center - center).Length();
                    var torusBuilder = new TorusBuilder(center, majorRadiusCircle.Normal, radius, minorRadiusCircle.Radius.Length(), m_dTolerance, true, false);

                    // craft lifting curve using surface's torus space
                    var startv = torusBuilder.ConvertToUV(firstCircle.Start);
                    var endv = torusBuilder.ConvertToUV(firstCircle.End);
                    var startu = torusBuilder.ConvertToUV(secondCircle.Start);
                    var endu = torusBuilder.ConvertToUV(secondCircle.End);
                    BBVector2 vv;
                    BBVector3 p0;
                    BBVector3 p1;
                    if (!this.m_bBackwards)
                    {
                        vv = endu.UV - startu.UV;
                        p0 = endu.Position;
                        // Forward: p0 is the second's end and p1 is the corner, or, with no
                        // corner, the first circle's start shifted by vv in parameter space.
                        p1 = this.CommonThirdFourthVertex.HasValue ? this.CommonThirdFourthVertex.Value : torusBuilder.ConvertFromUV(startv.UV + vv);
                    }
                    else
                    {
                        vv = startu.UV - endu.UV;
                        // Backwards: p0 is the corner, or the first's end shifted by vv, and p1 is
                        // the second's start.
                        p0 = this.CommonThirdFourthVertex.HasValue ? this.CommonThirdFourthVertex.Value : torusBuilder.ConvertFromUV(endv.UV + vv);
                        p1 = startu.Position;
                    }

                    // need different start, end, center
                    // create circle
                    var largeAngle = firstCircle.LargeAngle;
                    var planeNormal = majorRadiusCircle.Normal;
                    BBVector3? mid = null;
                    // First circle on the major direction: the third is that circle translated
                    // along the axis by the second circle's axial height change; a second circle
                    // climbing 2 along the normal moves the center up by 2.
                    if (pFirstIsMajorRadius)
                    {
                        if (!this.m_bBackwards)
                        {
                            // Forward loops flip the plane normal so the third runs opposite to
                            // the first.
                            planeNormal = -majorRadiusCircle.Normal;
                        }
                            
                        var shiftByThisMuch = BBVector3.Dot(majorRadiusCircle.Normal,
                            this.m_bBackwards
                                ? startu.Position - endu.Position
                                : endu.Position - startu.Position);
                        var circleCenter = firstCircle.Center + majorRadiusCircle.Normal * shiftByThisMuch;

                        // A partial particular circle keeps its bulge side: the first's
                        // middle-point direction, scaled to the new radius |p0 − center|, becomes
                        // the middle point for CreateHalfCircle. Other circles use the center,
                        // endpoints and LargeAngle flag.
                        if (firstCircle.IsParticularCircle && !firstCircle.IsFullCircle)
                        {
                            var dir = firstCircle.MiddlePoint.Value - firstCircle.Center;
                            dir.Normalize();
                            mid = circleCenter + dir * (p0 - circleCenter).Length();
                        }

                        if (mid.HasValue)
                        {
                            return PRCCompressedCircle.CreateHalfCircle(circleCenter, p0, p1, planeNormal, mid.Value, this.m_dTolerance);
                        }

                        return new PRCCompressedCircle(circleCenter, p0, p1, largeAngle, this.m_dTolerance);
                    }
                    else
                    {
                        // First circle on the minor direction: the third is the first circle
                        // rotated about the major axis through the torus center by vv.X. Center
                        // and plane normal are rotated alike, and the normal is flipped for
                        // backwards loops.
                        var rotationMatrix = majorRadiusCircle.Normal;
                        var rotatebydthis = vv.X;
                        var circleCenterr = center + BBVector3.RotateAxisAngle(firstCircle.Center - center, rotationMatrix, rotatebydthis);
                        planeNormal = BBVector3.RotateAxisAngle(firstCircle.Normal, rotationMatrix, rotatebydthis);
                        if (this.m_bBackwards)
                        {
                            planeNormal = -planeNormal;
                        }
                            
                        if (firstCircle.IsParticularCircle && !firstCircle.IsFullCircle)
                        {
                            // The middle point's offset from the first circle's center is rotated
                            // by the same angle.
                            mid = firstCircle.Center + BBVector3.RotateAxisAngle(firstCircle.MiddlePoint.Value - firstCircle.Center, majorRadiusCircle.Normal, vv.X);
                        }
                            
                        // if the third and forth trim curves are not present, we will generate our own 
                        if (mid.HasValue)
                        {
                            return PRCCompressedCircle.CreateHalfCircle(circleCenterr, p0, p1, planeNormal, mid.Value, this.m_dTolerance);
                        }
                        
                        return new PRCCompressedCircle(circleCenterr, p0, p1, largeAngle, this.m_dTolerance);
                    }
                    
                }
                case 6u:
                    // Type 6 with a circle first: the third is a circle parallel to the first, its
                    // center moved along the circle's normal by the second line's extent along
                    // that normal, with the normal negated. With normal (0,0,1) and a line rising
                    // 3 along it, the center moves by (0,0,3).
                    if (this.FirstTrimCurve is PRCCompressedCircle) // AS SPEC SAYS                    
                    {
                        var firstCircle = this.FirstTrimCurve as PRCCompressedCircle;
                        var s = this.SecondTrimCurve as PRCCompressedLine;
                        BBVector3 start, end, pos;
                        if (this.m_bBackwards)
                        {
                            start = this.CommonThirdFourthVertex.Value;
                            end = this.SecondTrimCurve.Start;
                            // Backwards loops measure the line from its start to its end as
                            // stored, which is the reverse of the forward case because the second
                            // curve was reversed.
                            var u = BBVector3.Dot(firstCircle.Normal, s.Start - s.End);
                            pos = firstCircle.Center + firstCircle.Normal * u;
                        }
                        else
                        {
                            start = this.SecondTrimCurve.End;
                            end = this.CommonThirdFourthVertex.Value;
                            var d = BBVector3.Dot(firstCircle.Normal, s.End - s.Start);
                            pos = firstCircle.Center + firstCircle.Normal * d;
                        }

                        if (firstCircle.IsParticularCircle && !firstCircle.IsFullCircle)
                        {
                            return PRCCompressedCircle.CreateHalfCircle(pos, start, end, -firstCircle.Normal, firstCircle.MiddlePoint.Value, this.m_dTolerance); 
                        }
                        else
                        {
                            return new PRCCompressedCircle(pos, -firstCircle.Normal, start, end, firstCircle.LargeAngle, this.m_dTolerance);
                        }
                    }
                    else if (this.SecondTrimCurve is PRCCompressedCircle)
                    {
                        // Type 6 with the circle second: the third is a straight segment from the
                        // second's end to the corner, or from the corner to the second's start
                        // when backwards.
                        if (m_bBackwards)
                        {
                            return new PRCCompressedLine(this.CommonThirdFourthVertex.Value, this.SecondTrimCurve.Start);
                        }
                        else
                        {
                            return new PRCCompressedLine(this.SecondTrimCurve.End, this.CommonThirdFourthVertex.Value);
                        }
                    }

                    // Reached when neither of the first two curves is a circle.
                    throw new System.Exception("no circle in first 2 curves in isocone");
                // Every other type code: the third comes from the first curve via
                // GetInvertedCloneWithNewStartPosition and has its End overwritten. It spans
                // second's end to corner forward, or corner to second's start backwards.
                default: // PRCCompressedEntityTypes.PRC_TYPE_SURF_CompressedIsocylinder
                {
                    if (!m_bBackwards)
                    {
                        var ret = this.FirstTrimCurve.GetInvertedCloneWithNewStartPosition(this.SecondTrimCurve.End); // new curve position
                        ret.End = this.CommonThirdFourthVertex.Value;
                        return ret;
                    }
                    
                    // new curve position
                    var ret1 = this.FirstTrimCurve.GetInvertedCloneWithNewStartPosition(this.CommonThirdFourthVertex.Value); // new curve position
                    ret1.End = this.SecondTrimCurve.Start;
                    return ret1;
                }
            }
        }

        /// <summary>
        /// Builds the side that closes back onto the first curve: forward from the corner to the
        /// first's start, backwards from the first's end to the corner. It mirrors BuildThirdCurve
        /// with the roles of the two curves swapped.
        /// </summary>
        private APRCCompressedCurve BuildFourthCurve(UInt32 pCompressedEntityType, bool pFirstIsMajorRadius = false)
        {
            switch (pCompressedEntityType)
            {
                case 4u:
                {
                    var firstCircle = (PRCCompressedCircle)this.FirstTrimCurve;
                    var secondCircle = (PRCCompressedCircle)this.SecondTrimCurve;
                    
                    
                    PRCCompressedCircle majorRadiusCircle;
                    PRCCompressedCircle minorRadiusCircle;
                    if (pFirstIsMajorRadius)
                    {
                        majorRadiusCircle = firstCircle;
                        minorRadiusCircle = secondCircle;
                    }
                    else
                    {
                        minorRadiusCircle = firstCircle;
                        majorRadiusCircle = secondCircle;
                    }

                    var center = majorRadiusCircle.Center + majorRadiusCircle.Normal * BBVector3.Dot(majorRadiusCircle.Normal, minorRadiusCircle.Center - majorRadiusCircle.Center);
                    var radius = (minorRadiusCircle.Center - center).Length();
                    // Unlike in BuildThirdCurve, the torus builder here is created without the two
                    // extra option flags.
                    var torusBuilder = new TorusBuilder(center, majorRadiusCircle.Normal, radius, minorRadiusCircle.Radius.Length(), m_dTolerance);

                    // craft lifting curve using surface's torus space
                    var startu = torusBuilder.ConvertToUV(firstCircle.Start);
                    var endu = torusBuilder.ConvertToUV(firstCircle.End);

                    BBVector2 uv;
                    BBVector3 p0, p1;
                    // Backwards: p0 is the first's end and p1 the corner; forward: p0 is the
                    // corner and p1 the first's start.
                    if (this.m_bBackwards)
                    {
                        uv = startu.UV - endu.UV;
                        p0 = firstCircle.End;
                        p1 = this.CommonThirdFourthVertex.Value;
                    }
                    else
                    {
                        uv = endu.UV - startu.UV;
                        p0 = this.CommonThirdFourthVertex.Value;
                        p1 = firstCircle.Start;
                    }

                    // need different start, end, center
                    
                    // create circle
                    var largeAngle = secondCircle.LargeAngle;
                    var planeNormal = majorRadiusCircle.Normal;
                    BBVector3? mid = null;
                    // First circle is major, so the second is the minor one. The fourth is the
                    // second circle rotated about the major axis through the torus center by
                    // -uv.X, normal included, and flipped when backwards.
                    if (pFirstIsMajorRadius)
                    {
                        var rotationMatrix = majorRadiusCircle.Normal;
                        var rotatebydthis = -uv.X;
                        var circleCenter = center + BBVector3.RotateAxisAngle(secondCircle.Center - center, rotationMatrix, rotatebydthis);
                        planeNormal = BBVector3.RotateAxisAngle(secondCircle.Normal, rotationMatrix, rotatebydthis);
                        if (this.m_bBackwards)
                        {
                            planeNormal = -planeNormal;
                        }

                        if (secondCircle.IsParticularCircle && !secondCircle.IsFullCircle)
                        {
                            mid = secondCircle.Center + BBVector3.RotateAxisAngle(secondCircle.MiddlePoint.Value - secondCircle.Center, majorRadiusCircle.Normal, rotatebydthis);
                        }
                            
                        // if the third and forth trim curves are not present, we will generate our own 
                        if (mid.HasValue)
                        {
                            return PRCCompressedCircle.CreateHalfCircle(circleCenter, p0, p1, planeNormal, mid.Value, this.m_dTolerance);    
                        }
                        
                        return new PRCCompressedCircle(circleCenter, p0, p1, largeAngle, this.m_dTolerance);
                    }
                    else
                    {
                        // Second circle is major: the fourth is it translated along the axis by
                        // the first circle's axial height change, end minus start when backwards
                        // and start minus end otherwise. The middle point is rescaled as in
                        // BuildThirdCurve.
                        if (this.m_bBackwards)
                        {
                            var shiftByThisMuch = BBVector3.Dot(majorRadiusCircle.Normal,
                                endu.Position - startu.Position);
                            var circleCenter = secondCircle.Center + majorRadiusCircle.Normal * shiftByThisMuch;
                            if (secondCircle.IsParticularCircle && !secondCircle.IsFullCircle)
                            {
                                var normalr = secondCircle.MiddlePoint.Value - secondCircle.Center;
                                normalr.Normalize();
                                mid = circleCenter + normalr * (p0 - circleCenter).Length();
                            }

                            if (mid.HasValue)
                            {
                                return PRCCompressedCircle.CreateHalfCircle(circleCenter, p0, p1, planeNormal, mid.Value, m_dTolerance);
                            }
                            
                            return new PRCCompressedCircle(circleCenter, p0, p1, largeAngle, m_dTolerance);
                        }
                        else
                        {
                            // Forward loops flip the plane normal.
                            planeNormal = -planeNormal;
                            var shiftByThisMuch = BBVector3.Dot(majorRadiusCircle.Normal,
                                startu.Position - endu.Position);
                            var circleCenter = secondCircle.Center + majorRadiusCircle.Normal * shiftByThisMuch;
                            if (secondCircle.IsParticularCircle && !secondCircle.IsFullCircle)
                            {
                                var normalr = secondCircle.MiddlePoint.Value - secondCircle.Center;
                                normalr.Normalize();
                                mid = circleCenter + normalr * (p0 - circleCenter).Length();
                            }

                            if (mid.HasValue)
                            {
                                return PRCCompressedCircle.CreateHalfCircle(circleCenter, p0, p1, planeNormal, mid.Value, this.m_dTolerance);
                            }
                            
                            return new PRCCompressedCircle(circleCenter, p0, p1, largeAngle, this.m_dTolerance);
                        }
                    }
                }
                    
                case 6u:
                    // Type 6 with a circle first: the fourth is a segment from the first's end to
                    // the corner when backwards, or from the corner to the first's start
                    // otherwise.
                    if (this.FirstTrimCurve is PRCCompressedCircle) // AS SPEC SAYS
                    {
                        if (m_bBackwards)
                        {
                            return new PRCCompressedLine(this.FirstTrimCurve.End, this.CommonThirdFourthVertex.Value);
                        }
                        else
                        {
                            return new PRCCompressedLine(this.CommonThirdFourthVertex.Value,
                                this.FirstTrimCurve.Start);
                        }
                    }
                    else if (this.SecondTrimCurve is PRCCompressedCircle)
                    {
                        // Circle second: the fourth is a circle parallel to the second, moved
                        // along its normal by the first line's extent, with the normal negated.
                        var firstCircle = this.SecondTrimCurve as PRCCompressedCircle;
                        var s = this.FirstTrimCurve as PRCCompressedLine;
                        BBVector3 start, end, pos;
                        if (this.m_bBackwards)
                        {
                            start = this.FirstTrimCurve.End;
                            end = this.CommonThirdFourthVertex.Value;
                            var u = BBVector3.Dot(firstCircle.Normal, s.End - s.Start);
                            pos = firstCircle.Center + firstCircle.Normal * u;
                        }
                        else
                        {
                            start = this.CommonThirdFourthVertex.Value;
                            end = this.FirstTrimCurve.Start;
                            var d = BBVector3.Dot(firstCircle.Normal, s.Start - s.End);
                            pos = firstCircle.Center + firstCircle.Normal * d;
                        }

                        if (firstCircle.IsParticularCircle && !firstCircle.IsFullCircle)
                        {
                            return PRCCompressedCircle.CreateHalfCircle(pos, start, end, -firstCircle.Normal,
                                firstCircle.MiddlePoint.Value, this.m_dTolerance);
                        }
                        else
                        {
                            return new PRCCompressedCircle(pos, -firstCircle.Normal, start, end, firstCircle.LargeAngle
                                , this.m_dTolerance);
                        }
                    }

                    throw new System.Exception("no circle in first 2 curves in isocone");
                // Other type codes: the fourth comes from the second curve via
                // GetInvertedCloneWithNewStartPosition with its End overwritten. It spans first's
                // end to corner backwards, or corner to first's start forward.
                default: //PRCCompressedEntityTypes.PRC_TYPE_SURF_CompressedIsocylinder:
                {
                    if (m_bBackwards)
                    {
                        // new curve position  
                        var ret = this.SecondTrimCurve.GetInvertedCloneWithNewStartPosition(this.FirstTrimCurve.End);
                        ret.End = this.CommonThirdFourthVertex.Value;
                        return ret;
                    }
                    
                    // new curve position
                    var ret1 = this.SecondTrimCurve.GetInvertedCloneWithNewStartPosition(this.CommonThirdFourthVertex.Value);
                    ret1.End = this.FirstTrimCurve.Start;
                    return ret1;
                }
            }
        }
    }
}
