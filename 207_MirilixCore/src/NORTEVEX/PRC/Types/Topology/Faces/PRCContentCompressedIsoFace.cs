/*
 * Decodes a compressed iso face's boundary from a PRC stream as a closed loop of four trim curves,
 * then turns it into point or mesh-index lists. Read takes the first two curves from the stream
 * and reverses them where their endpoints match. It then applies a turn-direction test against the
 * surface normal; when the first curve's start ends up meeting the second's end, m_bBackwards is
 * set. Each of the third and fourth curves is either fetched by index from the body data or, when
 * flagged as not yet saved, built by BuildThirdCurve or BuildFourthCurve from the first two curves
 * and the shared third/fourth corner, then registered with the body data. GetNormal and the
 * builders dispatch on the face's surface type code, and m_bBackwards fixes both the builders'
 * endpoints and the loop order in GetPoints.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
   public class PRCContentCompressedIsoFace : APRCContentCompressedFace
   {
      /// <summary>
      /// Surface type codes compared with APRCCompressedFace.Type in GetNormal and both builders;
      /// PRCIsoCylinder and PRCIsoCone pass 3 and 6 as their own type. Any other code falls to the
      /// default branches.
      /// </summary>
      private const uint SurfacePlane = 2;
      private const uint SurfaceCylinder = 3;
      private const uint SurfaceTorus = 4;
      private const uint SurfaceCone = 6;

      /* Constructor properties */
      #region accessors
      public bool OrientationLoopWithSurface { get; private set; }
      /// <summary>
      /// The four sides of the loop. Read reverses curves whose endpoints match so that consecutive
      /// sides join, in the order first, second, third, fourth, or first, fourth, third, second
      /// when m_bBackwards is set.
      /// </summary>
      public APRCCompressedCurve FirstTrimCurve { get; private set; }
      public APRCCompressedCurve SecondTrimCurve { get; private set; }
      public APRCCompressedCurve ThirdTrimCurve { get; private set; }
      public APRCCompressedCurve FourthTrimCurve { get; private set; }
      /// <summary>
      /// Indices into the body data's curves: read from the stream for saved curves, or the value
      /// returned by AddIsoCurve for built ones; null until set.
      /// </summary>
      public uint? ThirdTrimCurveIndex { get; private set; }
      public uint? FourthTrimCurveIndex { get; private set; }
      /// <summary>
      /// The corner shared by the third and fourth curves. It is read from the stream or taken from
      /// whichever of those two curves was saved, and every builder branch reads it except
      /// BuildThirdCurve's torus branch, which can compute it from UV instead.
      /// </summary>
      public BBVector3? CommonThirdFourthVertex { get; private set; }
      #endregion
      /* Constructor properties */

      private double m_dTolerance = 0;
      /// <summary>
      /// True when the first curve's start coincides with the second's end, so the loop runs first,
      /// fourth, third, second; it selects the builders' endpoints and the order in GetPoints.
      /// </summary>
      private Boolean m_bBackwards = false;

      /// <summary>
      /// Leaves every curve, index and the shared corner unset; Read fills them in.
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
      /// Counts Read calls across all instances; used only in the log label.
      /// </summary>
      public static int m_iReadCount = 0;
      /// <summary>
      /// Reads one boundary in stream order: two orientation flags, the first and second curves,
      /// the third-curve flag with an optional index, the fourth-curve flag, then the shared
      /// corner, a fourth index or nothing. pCompressedFace supplies the surface type and geometry
      /// for the normal and builders; pFirstIsMajorRadius matters only for torus curve building.
      /// </summary>
      internal static PRCContentCompressedIsoFace Read(PRCReader prcReader, TopoBodyData pBodyData, APRCCompressedFace pCompressedFace, Boolean pFirstIsMajorRadius = true)
      {
         // This Indent and the Dedent before the return bracket one face in the reader's log.
         prcReader.Indent("ContentCompressedIsoFace " + (++m_iReadCount).ToString());
         PRCContentCompressedIsoFace contentFace = new PRCContentCompressedIsoFace();

         // Stored so the builders can pass it to circle and torus construction later in this call.
         contentFace.m_dTolerance = pBodyData.Tolerance;

         // OrientationSurfaceWithShell is only stored here; OrientationLoopWithSurface drives the
         // reversal test below.
         contentFace.OrientationSurfaceWithShell = prcReader.ReadBoolean("OrientationSurfaceWithShell");
         contentFace.OrientationLoopWithSurface = prcReader.ReadBoolean("OrientationLoopWithSurface");

         // Every endpoint match in Read goes through this comparer, so points within the body
         // tolerance count as equal.
         BBVector3.BBVector3ToleranceComparer comparer = new BBVector3.BBVector3ToleranceComparer(pBodyData.Tolerance);

         Boolean uNeedsInversion = contentFace.OrientationLoopWithSurface;
         uNeedsInversion = false;

         // Both curves are read with the inversion flag false; their orientation is settled by the
         // endpoint and turn checks that follow.
         contentFace.FirstTrimCurve = PRCRefOrCompressedCurve.Read(prcReader, pBodyData, uNeedsInversion).Curve;
         contentFace.SecondTrimCurve = PRCRefOrCompressedCurve.Read(prcReader, pBodyData, uNeedsInversion).Curve;
         // Makes the pair chain. Example: first A→B and second C→B share ends, so second becomes
         // B→C; first B→A and second B→C share starts, so first becomes A→B. If neither case
         // matches, both curves stay as read.
         if (comparer.Equals(contentFace.FirstTrimCurve.End, contentFace.SecondTrimCurve.End))
         {
            prcReader.WriteString("reversed second");
            contentFace.SecondTrimCurve = contentFace.SecondTrimCurve.GetReversedClone();
         }
         else if (comparer.Equals(contentFace.FirstTrimCurve.Start, contentFace.SecondTrimCurve.Start))
         {
            prcReader.WriteString((contentFace.FirstTrimCurve.Start - contentFace.SecondTrimCurve.Start).LengthSquared() + " < " + pBodyData.Tolerance);

            prcReader.WriteString("reversed first");
            contentFace.FirstTrimCurve = contentFace.FirstTrimCurve.GetReversedClone();
         }

         {
            // The turn test treats first's end as the junction, so the normal is sampled there,
            // after the reversals above.
            BBVector3 normal = contentFace.GetNormal(pCompressedFace, contentFace.FirstTrimCurve.End);
            prcReader.WriteString("normal: " + normal);
            BBVector3 firstTangent = contentFace.FirstTrimCurve.GetEndTangent();
            prcReader.WriteString("firsttangent: " + firstTangent);
            BBVector3 secondTangent = contentFace.SecondTrimCurve.GetStartTangent();
            prcReader.WriteString("secondtangent: " + secondTangent);
            // The sign of (t1 × n) · t2 tells which way the loop turns at the junction about the
            // normal. With t1 = x and n = z, t1 × n = -y, so a second tangent with a -y component
            // gives a positive value.
            double dot = BBVector3.Dot(BBVector3.Cross(firstTangent, normal), secondTangent);

            prcReader.WriteString("dot: " + dot);
            // Both curves are reversed when the flag and the test disagree: with
            // OrientationLoopWithSurface false, a value above 1e-7 reverses them; with it true, a
            // value at or below 1e-7 does. Reversing A→B, B→C gives B→A, C→B.
            if (contentFace.OrientationLoopWithSurface ^ dot > 0.0000001)
            {
               prcReader.WriteString("reversed first two");
               contentFace.FirstTrimCurve = contentFace.FirstTrimCurve.GetReversedClone();
               contentFace.SecondTrimCurve = contentFace.SecondTrimCurve.GetReversedClone();
            }
         }

         contentFace.m_bBackwards = false;
         // After such a reversal, first's start meets second's end; in the example above B =
         // first.Start = second.End, which sets m_bBackwards.
         if (comparer.Equals(contentFace.FirstTrimCurve.Start, contentFace.SecondTrimCurve.End))
         {
            contentFace.m_bBackwards = true;
         }

         // A false flag means the third curve is already in the body data and its index follows,
         // written with ReferenceBitCount bits.
         Boolean uThirdTrimCurveNotYetSaved = prcReader.ReadBoolean("ThirdTrimCurveNotYetSaved");
         if (!uThirdTrimCurveNotYetSaved)
         {
            uint uReferenceSize = pBodyData.ReferenceBitCount;
            contentFace.ThirdTrimCurveIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(uReferenceSize, "ThirdTrimCurveIndex");
            contentFace.ThirdTrimCurve = pBodyData.GetCurve(contentFace.ThirdTrimCurveIndex.Value);

            // Orients the saved third curve to continue from second's free end. Example: second
            // B→C and stored third D→C end together, so third becomes C→D.
            if (comparer.Equals(contentFace.ThirdTrimCurve.End, contentFace.SecondTrimCurve.End) ||
               comparer.Equals(contentFace.ThirdTrimCurve.Start, contentFace.SecondTrimCurve.Start))
            {
               prcReader.WriteString("reversed third curve");
               contentFace.ThirdTrimCurve = contentFace.ThirdTrimCurve.GetReversedClone();
            }
            prcReader.WriteString("3 Curve[" + contentFace.ThirdTrimCurveIndex.Value + "]: " + contentFace.ThirdTrimCurve);
         }

         // This flag follows the optional third index in the stream, so the four branches below
         // depend on that read order.
         Boolean uFourthTrimCurveNotYetSaved = prcReader.ReadBoolean("FourthTrimCurveNotYetSaved");
         // Neither curve is saved: the corner is read from the stream, and both curves are built
         // unless first or second is null, in which case third and fourth stay unset.
         if (uThirdTrimCurveNotYetSaved && uFourthTrimCurveNotYetSaved)
         {
            contentFace.CommonThirdFourthVertex = PRCCompressedVertex.Read(prcReader, pBodyData).Position;
            if (contentFace.FirstTrimCurve != null && contentFace.SecondTrimCurve != null)
            {
               contentFace.ThirdTrimCurve = contentFace.BuildThirdCurve(pCompressedFace.Type, pFirstIsMajorRadius);
               contentFace.ThirdTrimCurve.OrientationWithSurface = true;
               // When m_bBackwards is set, the reversed clone is registered, so the body data gets
               // the curve running from the second curve's free end toward the corner, as in an
               // unreversed loop. The face keeps its own direction.
               int iIndex = pBodyData.AddIsoCurve((!contentFace.m_bBackwards) ? contentFace.ThirdTrimCurve : contentFace.ThirdTrimCurve.GetReversedClone());
               contentFace.ThirdTrimCurveIndex = (uint)iIndex;
               prcReader.WriteString("3 New Curve[" + iIndex + "]: " + contentFace.ThirdTrimCurve);

               // Same for the fourth curve: the body data receives it running from the corner
               // toward the first curve's free end.
               contentFace.FourthTrimCurve = contentFace.BuildFourthCurve(pCompressedFace.Type, pFirstIsMajorRadius);
               contentFace.FourthTrimCurve.OrientationWithSurface = true;
               iIndex = pBodyData.AddIsoCurve((!contentFace.m_bBackwards) ? contentFace.FourthTrimCurve : contentFace.FourthTrimCurve.GetReversedClone());
               contentFace.FourthTrimCurveIndex = (uint)iIndex;
               prcReader.WriteString("4 New Curve[" + iIndex + "]: " + contentFace.FourthTrimCurve);
            }
         }
         else if (uThirdTrimCurveNotYetSaved)
         {
            // Only the fourth curve is saved: its index is read, the curve is oriented against
            // first, and the corner is taken from it before the third curve is built.
            uint uReferenceSize = pBodyData.ReferenceBitCount;
            contentFace.FourthTrimCurveIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(uReferenceSize, "FourthTrimCurveIndex");
            contentFace.FourthTrimCurve = pBodyData.GetCurve(contentFace.FourthTrimCurveIndex.Value);

            // Reverses the saved fourth curve when it ends at first's end or starts at first's
            // start. Example: with first A→B, a stored A→D starts at A, so it becomes D→A.
            if (comparer.Equals(contentFace.FourthTrimCurve.End, contentFace.FirstTrimCurve.End) ||
               comparer.Equals(contentFace.FourthTrimCurve.Start, contentFace.FirstTrimCurve.Start))
            {
               prcReader.WriteString("reversed fourth curve");
               contentFace.FourthTrimCurve = contentFace.FourthTrimCurve.GetReversedClone();
            }

            prcReader.WriteString("4 Curve[" + contentFace.FourthTrimCurveIndex + "]: " + contentFace.FourthTrimCurve);

            // A forward loop runs the fourth curve corner→first.Start, so the corner is its start;
            // a backwards loop runs it first.End→corner, so the corner is its end.
            if (contentFace.m_bBackwards)
            {
               contentFace.CommonThirdFourthVertex = contentFace.FourthTrimCurve.End;
            }
            else
            {
               contentFace.CommonThirdFourthVertex = contentFace.FourthTrimCurve.Start;
            }

            // Built only after the corner is known, because BuildThirdCurve reads
            // CommonThirdFourthVertex.
            contentFace.ThirdTrimCurve = contentFace.BuildThirdCurve(pCompressedFace.Type, pFirstIsMajorRadius);
            contentFace.ThirdTrimCurve.OrientationWithSurface = true;
            int iIndex = pBodyData.AddIsoCurve((!contentFace.m_bBackwards) ? contentFace.ThirdTrimCurve : contentFace.ThirdTrimCurve.GetReversedClone());
            contentFace.ThirdTrimCurveIndex = (uint)iIndex;
            prcReader.WriteString("3 New Curve[" + iIndex + "]: " + contentFace.ThirdTrimCurve);
         }
         else if (uFourthTrimCurveNotYetSaved)
         {
            // Only the third curve is saved. Forward it runs second.End→corner, so the corner is
            // its end; backwards it runs corner→second.Start, so the corner is its start.
            if (contentFace.m_bBackwards)
            {
               contentFace.CommonThirdFourthVertex = contentFace.ThirdTrimCurve.Start;
            }
            else
            {
               contentFace.CommonThirdFourthVertex = contentFace.ThirdTrimCurve.End;
            }

            // Built after the corner is set; every BuildFourthCurve branch reads
            // CommonThirdFourthVertex.Value.
            contentFace.FourthTrimCurve = contentFace.BuildFourthCurve(pCompressedFace.Type, pFirstIsMajorRadius);
            contentFace.FourthTrimCurve.OrientationWithSurface = true;
            int iIndex = pBodyData.AddIsoCurve((!contentFace.m_bBackwards) ? contentFace.FourthTrimCurve : contentFace.FourthTrimCurve.GetReversedClone());
            contentFace.FourthTrimCurveIndex = (uint)iIndex;
            prcReader.WriteString("4 New Curve[" + iIndex + "]: " + contentFace.FourthTrimCurve);
         }
         else
         {
            // Both curves are saved: only the fourth is read and oriented, and
            // CommonThirdFourthVertex keeps the null set by the constructor.
            uint uReferenceSize = pBodyData.ReferenceBitCount;
            contentFace.FourthTrimCurveIndex = prcReader.ReadUnsignedIntegerWithVariableBitNumber(uReferenceSize, "FourthTrimCurveIndex");
            contentFace.FourthTrimCurve = pBodyData.GetCurve(contentFace.FourthTrimCurveIndex.Value);

            if (comparer.Equals(contentFace.FourthTrimCurve.End, contentFace.FirstTrimCurve.End) ||
               comparer.Equals(contentFace.FourthTrimCurve.Start, contentFace.FirstTrimCurve.Start))
            {
               prcReader.WriteString("reversed fourth curve");
               contentFace.FourthTrimCurve = contentFace.FourthTrimCurve.GetReversedClone();
            }
            prcReader.WriteString("4 Curve[" + contentFace.FourthTrimCurveIndex + "]: " + contentFace.FourthTrimCurve);
         }

         prcReader.Dedent("ContentCompressedIsoFace");

         return contentFace;
      }

      /// <summary>
      /// Returns the surface normal at pPoint. A plane uses its stored normal; the other surface
      /// types rebuild the surface from the trim curves. The cylinder and cone branches cast the
      /// non-circle curve to PRCCompressedLine, so any other curve type there throws
      /// InvalidCastException.
      /// </summary>
      private BBVector3 GetNormal(APRCCompressedFace pCompressedFace, BBVector3 pPoint)
      {
         switch (pCompressedFace.Type)
         {
            case SurfacePlane:
               return ((PRCIsoPlane)pCompressedFace).Normal;
            case SurfaceCylinder:
               {
                  PRCIsoCylinder isoCylinder = (PRCIsoCylinder)pCompressedFace;
                  // The line's normalized direction serves as the cylinder axis, and the circle's
                  // center as a point on it.
                  if (FirstTrimCurve is PRCCompressedCircle)
                  {
                     PRCCompressedCircle compressedCircle = (PRCCompressedCircle)FirstTrimCurve;
                     PRCCompressedLine compressedLine = (PRCCompressedLine)SecondTrimCurve;

                     BBVector3 lineDirection = compressedLine.End - compressedLine.Start;
                     BBVector3 circlePosition = compressedCircle.Center;

                     lineDirection.Normalize();
                     CylinderBuilder cylinderBuilder = new CylinderBuilder(lineDirection, circlePosition);
                     return cylinderBuilder.GetNormal(pPoint);
                  }
                  else if (SecondTrimCurve is PRCCompressedCircle)
                  {
                     PRCCompressedCircle compressedCircle = (PRCCompressedCircle)SecondTrimCurve;
                     PRCCompressedLine compressedLine = (PRCCompressedLine)FirstTrimCurve;

                     BBVector3 lineDirection = compressedLine.End - compressedLine.Start;
                     BBVector3 circlePosition = compressedCircle.Center;

                     lineDirection.Normalize();

                     CylinderBuilder cylinderBuilder = new CylinderBuilder(lineDirection, circlePosition);
                     return cylinderBuilder.GetNormal(pPoint);
                  }
                  else
                  {
                     // Neither curve is a circle: the normal is the normalized cross product of
                     // first's reversed direction and second's direction. Example: first along +x
                     // and second along +y give (-x) × y = -z.
                     BBVector3 start = FirstTrimCurve.Start - FirstTrimCurve.End;
                     BBVector3 end = SecondTrimCurve.End - SecondTrimCurve.Start;
                     BBVector3 lineDirection = BBVector3.Cross(start, end);
                     lineDirection.Normalize();

                     return lineDirection;
                  }
               }
            case SurfaceCone:
               {
                  PRCCompressedCircle compressedCircle;
                  if (FirstTrimCurve is PRCCompressedCircle)
                  {
                     compressedCircle = (PRCCompressedCircle)FirstTrimCurve;
                     PRCCompressedLine compressedLine = (PRCCompressedLine)SecondTrimCurve;
                  }
                  else
                  {
                     compressedCircle = (PRCCompressedCircle)SecondTrimCurve;
                     PRCCompressedLine compressedLine = (PRCCompressedLine)ThirdTrimCurve;
                  }

                  BBVector3 coneNormal = compressedCircle.Normal;
                  BBVector3 point = compressedCircle.Center;

                  // ConeBuilder is given a list of one list that holds only pPoint.
                  List<List<BBVector3>> pointListContainer = new List<List<BBVector3>>(1);
                  List<BBVector3> pointList = new List<BBVector3>(1)
                  {
                     pPoint
                  };
                  pointListContainer.Add(pointList);

                  ConeBuilder cone = new ConeBuilder(coneNormal, point, pointListContainer, 0.01f);
                  return cone.GetNormal(pPoint);
               }
            case SurfaceTorus:
               {
                  PRCIsoTorus isoTorus = (PRCIsoTorus)pCompressedFace;
                  PRCCompressedCircle firstCompressedCircle = (PRCCompressedCircle)FirstTrimCurve;
                  PRCCompressedCircle secondCompressedCircle = (PRCCompressedCircle)SecondTrimCurve;

                  PRCCompressedCircle majorCompressedCircle;
                  PRCCompressedCircle minorCompressedCircle;

                  // Unlike the two builders, which take pFirstIsMajorRadius, this branch reads the
                  // major/minor choice from the torus face.
                  if (isoTorus.FirstIsMajorRadius)
                  {
                     majorCompressedCircle = firstCompressedCircle;
                     minorCompressedCircle = secondCompressedCircle;
                  }
                  else
                  {
                     minorCompressedCircle = firstCompressedCircle;
                     majorCompressedCircle = secondCompressedCircle;
                  }

                  BBVector3 normal = majorCompressedCircle.Normal;
                  BBVector3 offset = minorCompressedCircle.Center - majorCompressedCircle.Center;

                  // Projects the minor circle's center onto the major circle's axis to get the
                  // torus center at tube height; the major radius is then the minor center's
                  // distance to it. Example: major center at origin, normal z, minor center
                  // (5,0,2) give projection (0,0,2) and major radius 5.
                  BBVector3 projection = majorCompressedCircle.Center + (normal * BBVector3.Dot(normal, offset));

                  double majorRadius = (minorCompressedCircle.Center - projection).Length();
                  // Radius is a vector here; its length is used as the tube radius.
                  double minorRadius = minorCompressedCircle.Radius.Length();
                  TorusBuilder torusBuilder = new TorusBuilder(projection, normal, majorRadius, minorRadius, m_dTolerance);
                  return torusBuilder.GetNormal(pPoint);
               }
            default:
               // Surface types without a branch get a fixed +x normal.
               return new BBVector3(1, 0, 0);
         }
      }

      /// <summary>
      /// Concatenates each curve's points in loop order and drops each curve's last point, which
      /// repeats the next curve's first, so the loop's start is not repeated at the end. Example:
      /// four curves of 3 points give 8 points. All four curves must be set, and a curve with no
      /// points makes RemoveAt or GetRange throw ArgumentOutOfRangeException.
      /// </summary>
      public List<BBVector3> GetPoints()
      {
         List<BBVector3> pointCollection = new List<BBVector3>();
         // Backwards, the sides chain as first B→A, fourth A→D, third D→C, second C→B, hence this
         // order.
         if (m_bBackwards)
         {
            List<BBVector3> points = FirstTrimCurve.GetPoints();
            points.RemoveAt(points.Count - 1);
            pointCollection.AddRange(points);
            List<BBVector3> fourthCurvePoints = FourthTrimCurve.GetPoints();
            pointCollection.AddRange(fourthCurvePoints.GetRange(0, fourthCurvePoints.Count - 1));
            List<BBVector3> thirdCurvePoints = ThirdTrimCurve.GetPoints();
            pointCollection.AddRange(thirdCurvePoints.GetRange(0, thirdCurvePoints.Count - 1));

            List<BBVector3> secondCurvePoints = SecondTrimCurve.GetPoints();
            pointCollection.AddRange(secondCurvePoints.GetRange(0, secondCurvePoints.Count - 1));
         }
         else
         {
            List<BBVector3> points = FirstTrimCurve.GetPoints();
            points.RemoveAt(points.Count - 1);
            pointCollection.AddRange(points);


            List<BBVector3> secondCurvePoints = SecondTrimCurve.GetPoints();
            pointCollection.AddRange(secondCurvePoints.GetRange(0, secondCurvePoints.Count - 1));

            List<BBVector3> thirdCurvePoints = ThirdTrimCurve.GetPoints();
            pointCollection.AddRange(thirdCurvePoints.GetRange(0, thirdCurvePoints.Count - 1));
            List<BBVector3> fourthCurvePoints = FourthTrimCurve.GetPoints();
            pointCollection.AddRange(fourthCurvePoints.GetRange(0, fourthCurvePoints.Count - 1));
         }

         return pointCollection;
      }

      /// <summary>
      /// Same order and trimming as GetPoints, but with point indices taken from pMeshInfo, so each
      /// shared corner index is listed once.
      /// </summary>
      public List<int> GetPoints(MeshInformation pMeshInfo)
      {
         List<int> pointCollection = new List<int>();
         if (m_bBackwards)
         {
            List<int> points = FirstTrimCurve.GetPoints(pMeshInfo);
            points.RemoveAt(points.Count - 1);
            pointCollection.AddRange(points);
            List<int> fourthCurvePoints = FourthTrimCurve.GetPoints(pMeshInfo);
            pointCollection.AddRange(fourthCurvePoints.GetRange(0, fourthCurvePoints.Count - 1));
            List<int> thirdCurvePoints = ThirdTrimCurve.GetPoints(pMeshInfo);
            pointCollection.AddRange(thirdCurvePoints.GetRange(0, thirdCurvePoints.Count - 1));

            List<int> secondCurvePoints = SecondTrimCurve.GetPoints(pMeshInfo);
            pointCollection.AddRange(secondCurvePoints.GetRange(0, secondCurvePoints.Count - 1));
         }
         else
         {
            List<int> points = FirstTrimCurve.GetPoints(pMeshInfo);
            points.RemoveAt(points.Count - 1);
            pointCollection.AddRange(points);


            List<int> secondCurvePoints = SecondTrimCurve.GetPoints(pMeshInfo);
            pointCollection.AddRange(secondCurvePoints.GetRange(0, secondCurvePoints.Count - 1));

            List<int> thirdCurvePoints = ThirdTrimCurve.GetPoints(pMeshInfo);
            pointCollection.AddRange(thirdCurvePoints.GetRange(0, thirdCurvePoints.Count - 1));
            List<int> fourthCurvePoints = FourthTrimCurve.GetPoints(pMeshInfo);
            pointCollection.AddRange(fourthCurvePoints.GetRange(0, fourthCurvePoints.Count - 1));
         }

         return pointCollection;
      }

      #region Curve Building

      
      /// <summary>
      /// Builds the side opposite the first curve, joining the second curve's free end to
      /// CommonThirdFourthVertex. A torus gets a circle moved by the second curve's sweep, a cone a
      /// circle or line, and other types a reshaped clone of the first curve. Forward the result
      /// runs second.End→corner; backwards it runs corner→second.Start.
      /// </summary>
      private APRCCompressedCurve BuildThirdCurve(uint pCompressedEntityType, Boolean pFirstIsMajorRadius = false)
      {
         switch (pCompressedEntityType)
         {
            case SurfaceTorus:
               {
                  PRCCompressedCircle firstCompressedCircle = (PRCCompressedCircle)FirstTrimCurve;
                  PRCCompressedCircle secondCompressedCircle = (PRCCompressedCircle)SecondTrimCurve;

                  PRCCompressedCircle majorCompressedCircle;
                  PRCCompressedCircle minorCompressedCircle;

                  if (pFirstIsMajorRadius)
                  {
                     majorCompressedCircle = firstCompressedCircle;
                     minorCompressedCircle = secondCompressedCircle;
                  }
                  else
                  {
                     minorCompressedCircle = firstCompressedCircle;
                     majorCompressedCircle = secondCompressedCircle;
                  }

                  BBVector3 normal = majorCompressedCircle.Normal;
                  BBVector3 offset = minorCompressedCircle.Center - majorCompressedCircle.Center;

                  // Same torus center and radii as in GetNormal, with the major circle chosen by
                  // pFirstIsMajorRadius.
                  BBVector3 projection = majorCompressedCircle.Center + (normal * BBVector3.Dot(normal, offset));

                  double majorRadius = (minorCompressedCircle.Center - projection).Length();
                  double minorRadius = minorCompressedCircle.Radius.Length();
                  TorusBuilder torusBuilder = new TorusBuilder(projection, normal, majorRadius, minorRadius, m_dTolerance);

                  // Both circles' endpoints are mapped to UV; the second circle's UV span is how
                  // far the first circle is moved to reach the opposite side.
                  PositionNormalUV firstPositionNormalUV = torusBuilder.ConvertToUV(firstCompressedCircle.Start);
                  PositionNormalUV firstPositionNormalUVEnd = torusBuilder.ConvertToUV(firstCompressedCircle.End);
                  PositionNormalUV secondPositionNormalUV = torusBuilder.ConvertToUV(secondCompressedCircle.Start);
                  PositionNormalUV secondPositionNormalUVEnd = torusBuilder.ConvertToUV(secondCompressedCircle.End);

                  BBVector2 vTorusTrimOffset;
                  BBVector3 vNewThirdCurvePosition;

                  BBVector3 vNewThirdCurveFPosition;
                  if (!m_bBackwards)
                  {
                     // Forward, the span runs from second's start to its end, and the third curve
                     // starts at second's end. It finishes at the corner, or at first's start
                     // moved by the span when no corner is set.
                     vTorusTrimOffset = (secondPositionNormalUVEnd.UV - secondPositionNormalUV.UV);
                     vNewThirdCurvePosition = secondPositionNormalUVEnd.Position;
                     if (CommonThirdFourthVertex.HasValue)
                     {
                        vNewThirdCurveFPosition = CommonThirdFourthVertex.Value;
                     }
                     else
                     {
                        vNewThirdCurveFPosition = torusBuilder.ConvertFromUV(firstPositionNormalUV.UV + vTorusTrimOffset);
                     }
                  }
                  else
                  {
                     // Backwards, the span is negated and the roles swap: the curve starts at the
                     // corner, or at first's end plus the span, and finishes at second's start.
                     vTorusTrimOffset = (secondPositionNormalUV.UV - secondPositionNormalUVEnd.UV);
                     if (CommonThirdFourthVertex.HasValue)
                     {
                        vNewThirdCurvePosition = CommonThirdFourthVertex.Value;
                     }
                     else
                     {
                        vNewThirdCurvePosition = torusBuilder.ConvertFromUV(firstPositionNormalUVEnd.UV + vTorusTrimOffset);
                     }
                     vNewThirdCurveFPosition = secondPositionNormalUV.Position;
                  }

                  // The new circle keeps the large-angle flag of the first circle, the one it
                  // copies.
                  Boolean bLargeAngle = firstCompressedCircle.LargeAngle;
                  BBVector3 vNewThirdCurveCenter;
                  BBVector3 vNewThirdCurveFNormal = majorCompressedCircle.Normal;
                  BBVector3? middlePoint = null;

                  // The first circle is the major one, so the third curve is parallel to it. Its
                  // center slides along the major normal by the axial part of the second circle's
                  // chord, and the normal is flipped in a forward loop.
                  if (pFirstIsMajorRadius)
                  {
                     if (!m_bBackwards)
                     {
                        vNewThirdCurveFNormal = -majorCompressedCircle.Normal;
                     }

                     if (m_bBackwards)
                     {
                        vNewThirdCurveCenter = firstCompressedCircle.Center + (majorCompressedCircle.Normal * BBVector3.Dot(majorCompressedCircle.Normal, secondPositionNormalUV.Position - secondPositionNormalUVEnd.Position));
                     }
                     else
                     {
                        vNewThirdCurveCenter = firstCompressedCircle.Center + (majorCompressedCircle.Normal * BBVector3.Dot(majorCompressedCircle.Normal, secondPositionNormalUVEnd.Position - secondPositionNormalUV.Position));
                     }

                     //if we have a special weird particular circle then we cannot angle calculate to new mp accurately, so we
                     //find where the new endpoint is perpendicular on the major circle and the new mp is half on the nurbs spline
                     //so we can be confident that this splits things appropriately
                     if (firstCompressedCircle.IsParticularCircle &&
                         !firstCompressedCircle.IsFullCircle)
                     {
                        BBVector3 firstToMP = (firstCompressedCircle.MiddlePoint.Value - firstCompressedCircle.Center);
                        firstToMP.Normalize();
                        // The middle point keeps the first circle's middle direction, scaled to
                        // the new circle's radius measured to its start.
                        middlePoint = vNewThirdCurveCenter + firstToMP * (vNewThirdCurvePosition - vNewThirdCurveCenter).Length();
                     }
                  }
                  else
                  {
                     // The first circle is the minor one: its center and normal are rotated about
                     // the major axis through the torus center by the span's X component. The
                     // normal is negated when backwards, and any middle point is rotated the same
                     // way.
                     vNewThirdCurveCenter = projection + BBVector3.RotateAxisAngle(firstCompressedCircle.Center - projection, majorCompressedCircle.Normal, vTorusTrimOffset.X);

                     vNewThirdCurveFNormal = BBVector3.RotateAxisAngle(firstCompressedCircle.Normal, majorCompressedCircle.Normal, vTorusTrimOffset.X);

                     if (m_bBackwards)
                     {
                        vNewThirdCurveFNormal = -vNewThirdCurveFNormal;
                     }


                     if (firstCompressedCircle.IsParticularCircle && !firstCompressedCircle.IsFullCircle)
                     {
                        middlePoint = firstCompressedCircle.Center + BBVector3.RotateAxisAngle(firstCompressedCircle.MiddlePoint.Value - firstCompressedCircle.Center, majorCompressedCircle.Normal, vTorusTrimOffset.X);
                     }
                  }

                  // A middle point is set only for partial particular circles and selects
                  // CreateHalfCircle; otherwise the circle passes through the start and finish
                  // with the first circle's LargeAngle.
                  if (middlePoint.HasValue)
                  {
                     return PRCCompressedCircle.CreateHalfCircle(vNewThirdCurveCenter, vNewThirdCurvePosition, vNewThirdCurveFPosition, vNewThirdCurveFNormal, middlePoint.Value, m_dTolerance);
                  }
                  else
                  {
                     return new PRCCompressedCircle(vNewThirdCurveCenter, vNewThirdCurvePosition, vNewThirdCurveFPosition, bLargeAngle, m_dTolerance);
                  }
               }
            case SurfaceCone:
               {
                  // Cone whose first curve is a circle: the third curve is a parallel circle with
                  // reversed normal, whose center is the first circle's center moved along its
                  // normal by the line's axial length.
                  if (FirstTrimCurve is PRCCompressedCircle)
                  {
                     PRCCompressedCircle compressedCircle = FirstTrimCurve as PRCCompressedCircle;
                     PRCCompressedLine compressedLine = SecondTrimCurve as PRCCompressedLine;

                     BBVector3 vNewThirdCurveSPosition;
                     BBVector3 vNewThirdCurveFPosition;
                     BBVector3 vNewThirdCurveFPosition1;
                     if (m_bBackwards)
                     {
                        vNewThirdCurveSPosition = CommonThirdFourthVertex.Value;
                        vNewThirdCurveFPosition = SecondTrimCurve.Start;
                        // Both branches measure the line from the end touching the first circle to
                        // its far end, so the offset always points away from the first circle.
                        double lengthFirst = BBVector3.Dot(compressedCircle.Normal, compressedLine.Start - compressedLine.End);
                        vNewThirdCurveFPosition1 = compressedCircle.Center + (compressedCircle.Normal * lengthFirst);
                     }
                     else
                     {
                        vNewThirdCurveSPosition = SecondTrimCurve.End;
                        vNewThirdCurveFPosition = CommonThirdFourthVertex.Value;
                        double lengthLast = BBVector3.Dot(compressedCircle.Normal, compressedLine.End - compressedLine.Start);
                        vNewThirdCurveFPosition1 = compressedCircle.Center + (compressedCircle.Normal * lengthLast);
                     }

                     if (compressedCircle.IsParticularCircle && !compressedCircle.IsFullCircle)
                     {
                        return PRCCompressedCircle.CreateHalfCircle(vNewThirdCurveFPosition1, vNewThirdCurveSPosition, vNewThirdCurveFPosition, -(compressedCircle.Normal), compressedCircle.MiddlePoint.Value, m_dTolerance);
                     }
                     else
                     {
                        return new PRCCompressedCircle(vNewThirdCurveFPosition1, -compressedCircle.Normal, vNewThirdCurveSPosition, vNewThirdCurveFPosition, compressedCircle.LargeAngle, m_dTolerance);
                     }
                  }
                  else if (SecondTrimCurve is PRCCompressedCircle)
                  {
                     // The second curve is the circle: the third curve is a straight line between
                     // the second curve's free end and the corner.
                     if (m_bBackwards)
                     {
                        return new PRCCompressedLine(CommonThirdFourthVertex.Value, SecondTrimCurve.Start);
                     }
                     else
                     {
                        return new PRCCompressedLine(SecondTrimCurve.End, CommonThirdFourthVertex.Value);
                     }
                  }
                  else
                  {
                     // A cone whose first two curves contain no circle ends the read with this
                     // exception.
                     throw new Exception("no circle in first 2 curves in isocone");
                  }

               }
            default:
               {
                  // Plane, cylinder and other types: the first curve is cloned through
                  // GetInvertedCloneWithNewStartPosition at the second curve's free end, and End
                  // is set to the corner. Example: forward first A→B, second B→C and corner D give
                  // third C→D.
                  if (!m_bBackwards)
                  {
                     APRCCompressedCurve newCurve = FirstTrimCurve.GetInvertedCloneWithNewStartPosition(SecondTrimCurve.End);
                     newCurve.End = CommonThirdFourthVertex.Value;
                     return newCurve;
                  }
                  else
                  {
                     APRCCompressedCurve newCurve = FirstTrimCurve.GetInvertedCloneWithNewStartPosition(CommonThirdFourthVertex.Value);
                     newCurve.End = SecondTrimCurve.Start;
                     return newCurve;
                  }
               }
         }
      }
      

      /// <summary>
      /// Mirror of BuildThirdCurve for the side opposite the second curve, joining
      /// CommonThirdFourthVertex to the first curve's free end: forward corner→first.Start,
      /// backwards first.End→corner. Every branch reads CommonThirdFourthVertex.Value, so the
      /// corner must be set first, as Read does.
      /// </summary>
      private APRCCompressedCurve BuildFourthCurve(uint pCompressedEntityType, Boolean pFirstIsMajorRadius = false)
      {
         switch (pCompressedEntityType)
         {
            case SurfaceTorus:
               {
                  PRCCompressedCircle firstCompressedCircle = (PRCCompressedCircle)FirstTrimCurve;
                  PRCCompressedCircle secondCompressedCircle = (PRCCompressedCircle)SecondTrimCurve;

                  PRCCompressedCircle majorCompressedCircle;
                  PRCCompressedCircle minorCompressedCircle;

                  if (pFirstIsMajorRadius)
                  {
                     majorCompressedCircle = firstCompressedCircle;
                     minorCompressedCircle = secondCompressedCircle;
                  }
                  else
                  {
                     minorCompressedCircle = firstCompressedCircle;
                     majorCompressedCircle = secondCompressedCircle;
                  }

                  BBVector3 normal = majorCompressedCircle.Normal;
                  BBVector3 offset = minorCompressedCircle.Center - majorCompressedCircle.Center;

                  BBVector3 projection = majorCompressedCircle.Center + (normal * BBVector3.Dot(normal, offset));

                  double majorRadius = (minorCompressedCircle.Center - projection).Length();
                  double minorRadius = minorCompressedCircle.Radius.Length();
                  TorusBuilder torusBuilder = new TorusBuilder(projection, normal, majorRadius, minorRadius, m_dTolerance);

                  // Only the first circle's UV span is needed here; it is how far the second
                  // circle is moved.
                  PositionNormalUV firstPositionNormalUV = torusBuilder.ConvertToUV(firstCompressedCircle.Start);
                  PositionNormalUV firstPositionNormalUVEnd = torusBuilder.ConvertToUV(firstCompressedCircle.End);

                  BBVector2 vTorusTrimOffset;
                  BBVector3 vNewFourthCurveS;
                  BBVector3 vNewFourthCurveF;

                  if (m_bBackwards)
                  {
                     // Backwards, the span runs from first's end to its start, and the curve runs
                     // first.End→corner.
                     vTorusTrimOffset = (firstPositionNormalUV.UV - firstPositionNormalUVEnd.UV);
                     vNewFourthCurveS = firstCompressedCircle.End;
                     vNewFourthCurveF = CommonThirdFourthVertex.Value;
                  }
                  else
                  {
                     vTorusTrimOffset = (firstPositionNormalUVEnd.UV - firstPositionNormalUV.UV);
                     vNewFourthCurveS = CommonThirdFourthVertex.Value;
                     vNewFourthCurveF = firstCompressedCircle.Start;
                  }


                  // The large-angle flag comes from the second circle, the one being copied.
                  Boolean bLargeAngle = secondCompressedCircle.LargeAngle;
                  BBVector3 vNewCenter;
                  BBVector3 vNewFourthCurveFNormal = majorCompressedCircle.Normal;
                  BBVector3? middlePoint = null;

                  // The first circle is major, so the second (minor) circle is rotated about the
                  // major axis by minus the span's X component. Its normal is negated when
                  // backwards, and any middle point is rotated likewise.
                  if (pFirstIsMajorRadius)
                  {
                     vNewCenter = projection + BBVector3.RotateAxisAngle(secondCompressedCircle.Center - projection, majorCompressedCircle.Normal, -vTorusTrimOffset.X);

                     vNewFourthCurveFNormal = BBVector3.RotateAxisAngle(secondCompressedCircle.Normal, majorCompressedCircle.Normal, -vTorusTrimOffset.X);

                     if (m_bBackwards)
                     {
                        vNewFourthCurveFNormal = -vNewFourthCurveFNormal;
                     }

                     if (secondCompressedCircle.IsParticularCircle && !secondCompressedCircle.IsFullCircle)
                     {
                        middlePoint = secondCompressedCircle.Center + BBVector3.RotateAxisAngle(secondCompressedCircle.MiddlePoint.Value - secondCompressedCircle.Center, majorCompressedCircle.Normal, -vTorusTrimOffset.X);
                     }
                  }
                  else
                  {
                     // The second circle is major: the fourth curve is parallel to it, slid along
                     // the major normal by the axial part of the first circle's chord, and the
                     // normal is flipped in a forward loop.
                     if (m_bBackwards)
                     {
                        vNewCenter = secondCompressedCircle.Center + (majorCompressedCircle.Normal * BBVector3.Dot(majorCompressedCircle.Normal, firstPositionNormalUVEnd.Position - firstPositionNormalUV.Position));
                     }
                     else
                     {
                        vNewFourthCurveFNormal = -vNewFourthCurveFNormal;
                        vNewCenter = secondCompressedCircle.Center + (majorCompressedCircle.Normal * BBVector3.Dot(majorCompressedCircle.Normal, firstPositionNormalUV.Position - firstPositionNormalUVEnd.Position));
                     }

                     //if we have a special weird particular circle then we cannot angle calculate to new mp accurately, so we
                     //find where the new endpoint is perpendicular on the major circle and the new mp is half on the nurbs spline
                     //so we can be confident that this splits things appropriately
                     if (secondCompressedCircle.IsParticularCircle &&
                         !secondCompressedCircle.IsFullCircle)
                     {
                        BBVector3 firstToMP = (secondCompressedCircle.MiddlePoint.Value - secondCompressedCircle.Center);
                        firstToMP.Normalize();
                        // The middle point keeps the second circle's middle direction, scaled to
                        // the new radius measured to the curve's start.
                        middlePoint = vNewCenter + firstToMP * (vNewFourthCurveS - vNewCenter).Length();
                     }
                  }

                  if (middlePoint.HasValue)
                  {
                     return PRCCompressedCircle.CreateHalfCircle(vNewCenter, vNewFourthCurveS, vNewFourthCurveF, vNewFourthCurveFNormal, middlePoint.Value, m_dTolerance);
                  }
                  else
                  {
                     return new PRCCompressedCircle(vNewCenter, vNewFourthCurveS, vNewFourthCurveF, bLargeAngle, m_dTolerance);
                  }
               }
            case SurfaceCone:
               {
                  // Cone whose first curve is a circle: the fourth curve is a straight line
                  // between the corner and the first curve's free end.
                  if (FirstTrimCurve is PRCCompressedCircle)
                  {
                     if (m_bBackwards)
                     {
                        return new PRCCompressedLine(FirstTrimCurve.End, CommonThirdFourthVertex.Value);
                     }
                     else
                     {
                        return new PRCCompressedLine(CommonThirdFourthVertex.Value, FirstTrimCurve.Start);
                     }
                  }
                  else if (SecondTrimCurve is PRCCompressedCircle)
                  {
                     // The second curve is the circle: the fourth curve is a parallel circle with
                     // reversed normal, moved along its normal by the first line's axial length,
                     // measured from the end touching the second circle.
                     PRCCompressedCircle compressedCircle = SecondTrimCurve as PRCCompressedCircle;
                     PRCCompressedLine compressedLine = FirstTrimCurve as PRCCompressedLine;
                     BBVector3 vNewFourthCurveS;
                     BBVector3 vNewFourthCurveF;
                     BBVector3 vNewFourthCurveF1;
                     if (m_bBackwards)
                     {
                        vNewFourthCurveS = FirstTrimCurve.End;
                        vNewFourthCurveF = CommonThirdFourthVertex.Value;
                        double lengthFirst = BBVector3.Dot(compressedCircle.Normal, compressedLine.End - compressedLine.Start);
                        vNewFourthCurveF1 = compressedCircle.Center + (compressedCircle.Normal * lengthFirst);
                     }
                     else
                     {
                        vNewFourthCurveS = CommonThirdFourthVertex.Value;
                        vNewFourthCurveF = FirstTrimCurve.Start;
                        double lengthLast = BBVector3.Dot(compressedCircle.Normal, compressedLine.Start - compressedLine.End);
                        vNewFourthCurveF1 = compressedCircle.Center + (compressedCircle.Normal * lengthLast);
                     }

                     if (compressedCircle.IsParticularCircle && !compressedCircle.IsFullCircle)
                     {
                        return PRCCompressedCircle.CreateHalfCircle(vNewFourthCurveF1, vNewFourthCurveS, vNewFourthCurveF, -(compressedCircle.Normal), compressedCircle.MiddlePoint.Value, m_dTolerance);
                     }
                     else
                     {
                        return new PRCCompressedCircle(vNewFourthCurveF1, -compressedCircle.Normal, vNewFourthCurveS, vNewFourthCurveF, compressedCircle.LargeAngle, m_dTolerance);
                     }
                  }
                  else
                  {
                     throw new Exception("no circle in first 2 curves in isocone");
                  }

               }
            default:
               {
                  // Default types: the second curve is cloned through
                  // GetInvertedCloneWithNewStartPosition, and End is set to close the loop.
                  // Example: forward corner D and first A→B give fourth D→A.
                  if (m_bBackwards)
                  {
                     APRCCompressedCurve newCurve = SecondTrimCurve.GetInvertedCloneWithNewStartPosition(FirstTrimCurve.End);
                     newCurve.End = CommonThirdFourthVertex.Value;
                     return newCurve;
                  }
                  else
                  {
                     APRCCompressedCurve newCurve = SecondTrimCurve.GetInvertedCloneWithNewStartPosition(CommonThirdFourthVertex.Value);
                     newCurve.End = FirstTrimCurve.Start;
                     return newCurve;
                  }
               }

         }
      }
      #endregion
   }
}
