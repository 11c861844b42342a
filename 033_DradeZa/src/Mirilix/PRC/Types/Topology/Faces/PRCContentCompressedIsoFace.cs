/*
 * Decodes a compressed four-sided face on an iso surface (plane, cylinder, cone, torus or another
 * type) from a PRC bit stream, and rebuilds the trim curves that the stream leaves out. Read takes
 * the first two trim curves from the stream. It flips them until they chain head to tail and agree
 * with the loop orientation bit, using getNormal for the surface normal at their shared corner.
 * The third and fourth curves are either fetched by index from the shared TopoBodyData or derived
 * by parseCurve and parseCurve2 from the first two curves and a common corner vertex, and each
 * derived curve is added back to that body data. GetPoints walks the four curves in a loop order
 * chosen by reversedFirst, while ConvertToPart draws them in stored order.
 */
namespace Mirilix.PRC.Types.Topology.Faces
{
	using DradeZa.Annotations;
	using DradeZa.PDFGraphics3D;
	using Mirilix.PRC.IO;
	using Mirilix.Util;
	using Mirilix.Util._3D;
	using SlimDX;
	using SlimDX.Direct3D9;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// This is an Iso Face, whose trim curves are all Compressed Curves
	/// </summary>
	public class PRCContentCompressedIsoFace : APRCContentCompressedFace
	{
		/// <summary>
		/// Copied from the body data's tolerance at the start of Read. Every TorusBuilder and every
		/// circle built by parseCurve and parseCurve2 receives it, so it must be set before
		/// getNormal or either parse method runs.
		/// </summary>
		private double m_dTolerance;

		public bool OrientationLoopWithSurface
		{
			get { return orientation_loop_with_surface; }
			private set { orientation_loop_with_surface = value; }
		}

		/// <summary>
		/// True when the first curve's start meets the second curve's end after the orientation
		/// fixes in Read, so the loop runs first, fourth, third, second; false means first, second,
		/// third, fourth. It decides which endpoints the parse methods join and whether derived
		/// curves are added to the body data reversed.
		/// </summary>
		private bool reversedFirst;

		/// <summary>
		/// Shared by all instances and incremented once per Read call; it only labels the reader's
		/// indented log block and is never reset here.
		/// </summary>
		public static int m_iReadCount = 0;

		private bool orientation_loop_with_surface;

		private APRCCompressedCurve first_trim_curve;

		public APRCCompressedCurve FirstTrimCurve
		{
			get { return first_trim_curve; }
			private set { first_trim_curve = value; }
		}

		private APRCCompressedCurve second_trim_curve;

		public APRCCompressedCurve SecondTrimCurve
		{
			get { return second_trim_curve; }
			private set { second_trim_curve = value; }
		}

		private APRCCompressedCurve third_trim_curve;

		public APRCCompressedCurve ThirdTrimCurve
		{
			get { return third_trim_curve; }
			private set { third_trim_curve = value; }
		}

		private APRCCompressedCurve fourth_trim_curve;

		public APRCCompressedCurve FourthTrimCurve
		{
			get { return fourth_trim_curve; }
			private set { fourth_trim_curve = value; }
		}

		/// <summary>
		/// Holds either the index read from the stream or the index AddIsoCurve returned for a
		/// derived third curve; it stays null until Read assigns one.
		/// </summary>
		private uint? third_trim_curve_index;

		public uint? ThirdTrimCurveIndex
		{
			get { return third_trim_curve_index; }
			private set { third_trim_curve_index = value; }
		}

		private uint? fourth_trim_curve_index;

		public uint? FourthTrimCurveIndex
		{
			get { return fourth_trim_curve_index; }
			private set { fourth_trim_curve_index = value; }
		}

		/// <summary>
		/// The corner where the third and fourth trim curves meet. Read either takes it from the
		/// stream or from an endpoint of a fetched curve, and the parse methods use it as one
		/// endpoint of each curve they build.
		/// </summary>
		private PRCVector3d? common_third_fourth_vertex;

		public PRCVector3d? CommonThirdFourthVertex
		{
			get { return common_third_fourth_vertex; }
			private set { common_third_fourth_vertex = value; }
		}

		/// <summary>
		/// The third and fourth curves and reversedFirst keep their default values here; the face
		/// only has a complete loop after Read has run.
		/// </summary>
		public PRCContentCompressedIsoFace()
		{
			this.OrientationLoopWithSurface = false;	// probably extraneous
			this.FirstTrimCurve = null;					// will be initialized in Read(...)
			this.SecondTrimCurve = null;				// will be initialized in Read(...)
			this.ThirdTrimCurveIndex = null;			// will be initialized in Read(...)
			this.FourthTrimCurveIndex = null;			// will be initialized in Read(...)
			this.CommonThirdFourthVertex = null;		// will be initialized in Read(...)
		}

		/// <summary>
		/// Reads the face in strict stream order: two orientation bits, the first two trim curves,
		/// then two flags that pick, for the third and fourth curves, either a stored index or a
		/// derived curve. Reads must match the writer bit for bit, so no reader call can be moved.
		/// The face argument supplies the surface type for normals and derivation, and
		/// firstIsMajorRadius tells the torus code whether the first curve is the major circle.
		/// </summary>
		internal static PRCContentCompressedIsoFace Read(PRCReader reader, TopoBodyData bodyData, APRCCompressedFace face,
			bool firstIsMajorRadius = true)
		{
			// Pre-increments the shared counter so the first call logs 1; the Dedent before the
			// return closes this block.
			reader.Indent("ContentCompressedIsoFace " + (m_iReadCount += 1));

			PRCContentCompressedIsoFace tempIsoFace = new PRCContentCompressedIsoFace();

			tempIsoFace.m_dTolerance = bodyData.Tolerance;
			tempIsoFace.OrientationSurfaceWithShell = reader.ReadBoolean("OrientationSurfaceWithShell");		// bit7
			tempIsoFace.OrientationLoopWithSurface = reader.ReadBoolean("OrientationLoopWithSurface");		// bit8
			Vector3PRCComparer v3Comparer = new Vector3PRCComparer(bodyData.Tolerance);
			bool b_loop_orientation = tempIsoFace.OrientationLoopWithSurface;
			b_loop_orientation = false;  // the orientation of the loop with the surface isn't needed because the curves are compressed
			// Both curves are read with the loop orientation forced to false, so any reversal
			// needed to chain them is done by the checks below instead of by the curve reader.
			tempIsoFace.FirstTrimCurve = PRCRefOrCompressedCurve.Read(reader, bodyData, b_loop_orientation, true).Curve;	// bit9-11
			tempIsoFace.SecondTrimCurve = PRCRefOrCompressedCurve.Read(reader, bodyData, b_loop_orientation, true).Curve;	// bit12-14
			// Chains the two curves head to tail. If their ends coincide within tolerance, the
			// second curve is flipped. Otherwise, if their starts coincide, the first curve is
			// flipped. Either way the first curve's end then meets the second curve's start. If
			// neither pair matches, both curves stay as read.
			if (v3Comparer.Equals(tempIsoFace.FirstTrimCurve.End, tempIsoFace.SecondTrimCurve.End))
			{
				reader.WriteString("reversed second");
				tempIsoFace.SecondTrimCurve = tempIsoFace.SecondTrimCurve.GetReversedClone();
			}
			else if (v3Comparer.Equals(tempIsoFace.FirstTrimCurve.Start, tempIsoFace.SecondTrimCurve.Start))
			{
				reader.WriteString((tempIsoFace.FirstTrimCurve.Start - tempIsoFace.SecondTrimCurve.Start).LengthSquared()
					+ " < " + bodyData.Tolerance);
				reader.WriteString("reversed first");
				tempIsoFace.FirstTrimCurve = tempIsoFace.FirstTrimCurve.GetReversedClone();
			}

			// The normal is taken at the first curve's end, which after the chaining above is the
			// corner shared with the second curve.
			PRCVector3d normal = (PRCVector3d)tempIsoFace.getNormal(face, (SlimDX.Vector3)tempIsoFace.FirstTrimCurve.End);
			reader.WriteString("normal: " + normal);

			PRCVector3d tangentFirstCurve2ndEnd = tempIsoFace.FirstTrimCurve.GetEndTangent();
			reader.WriteString("firsttangent: " + tangentFirstCurve2ndEnd);

			PRCVector3d tangentSecondCurve2ndStart = tempIsoFace.SecondTrimCurve.GetStartTangent();
			reader.WriteString("secondtangent: " + tangentSecondCurve2ndStart);

			// Crossing the first curve's end tangent with the surface normal gives an in-surface
			// direction perpendicular to that tangent. Its dot product with the second curve's
			// start tangent tells which way the loop turns at the corner.
			PRCVector3d someVector = PRCVector3d.Cross(tangentFirstCurve2ndEnd, normal);

			double dot = PRCVector3d.Dot(someVector, tangentSecondCurve2ndStart);
			reader.WriteString("dot: " + dot);
			// The comparison binds tighter than the XOR. Both curves are flipped when the turn
			// sign disagrees with the loop bit: with the bit false and dot 0.5, false XOR true is
			// true and both curves are reversed; with the bit true and dot 0.5 they stay. A dot of
			// zero or anything up to 1e-07 counts as not positive.
			if (tempIsoFace.OrientationLoopWithSurface ^ dot > 1e-07)					// XOR
			{
				reader.WriteString("reversed first two");
				tempIsoFace.FirstTrimCurve = tempIsoFace.FirstTrimCurve.GetReversedClone();
				tempIsoFace.SecondTrimCurve = tempIsoFace.SecondTrimCurve.GetReversedClone();
			}

			// A double reversal moves the shared corner to the first curve's start and the second
			// curve's end, and this test detects that case. From here on, reversedFirst selects
			// the first, fourth, third, second loop order.
			tempIsoFace.reversedFirst = false;
			if (v3Comparer.Equals(tempIsoFace.FirstTrimCurve.Start, tempIsoFace.SecondTrimCurve.End))
			{
				tempIsoFace.reversedFirst = true;
			}

			// A false flag means the third curve is already in the body data and its index follows
			// in the stream; a true flag, kept in b_isCurveIndexStored, means the third curve is
			// derived later.
			bool b_isCurveIndexStored = reader.ReadBoolean("ThirdTrimCurveNotYetSaved");

			if (!b_isCurveIndexStored)
			{
				uint referenceBits = bodyData.ReferenceBitCount;
				// The index width is the body's ReferenceBitCount, so it must equal the width used
				// when the body's curves were written.
				tempIsoFace.ThirdTrimCurveIndex = reader.ReadUnsignedIntegerWithVariableBitNumber(referenceBits, "ThirdTrimCurveIndex");
				tempIsoFace.ThirdTrimCurve = bodyData.GetCurve((uint)tempIsoFace.ThirdTrimCurveIndex);
				// A curve fetched by index may run either way. If it touches the second curve end
				// to end or start to start, a reversed clone replaces it so the loop continues
				// through it.
				if (v3Comparer.Equals(tempIsoFace.ThirdTrimCurve.End, tempIsoFace.SecondTrimCurve.End) ||
					v3Comparer.Equals(tempIsoFace.ThirdTrimCurve.Start, tempIsoFace.SecondTrimCurve.Start))
				{
					reader.WriteString("reversed third curve");
					tempIsoFace.ThirdTrimCurve = tempIsoFace.ThirdTrimCurve.GetReversedClone();
				}

				reader.WriteString("3 Curve[" + tempIsoFace.ThirdTrimCurveIndex.Value + "]: " + tempIsoFace.ThirdTrimCurve.ToString());
			}

			// The same convention holds for the fourth curve: true means derive it and false means
			// an index follows, but which data is actually read depends on both flags together
			// below.
			bool ShouldComputeCurve = reader.ReadBoolean("FourthTrimCurveNotYetSaved");

			// When both curves must be derived, the stream carries the corner vertex itself. It
			// must be set before parseCurve and parseCurve2 run, because both use it as an
			// endpoint.
			if (b_isCurveIndexStored && ShouldComputeCurve != false)
			{
				tempIsoFace.CommonThirdFourthVertex =
					PRCCompressedVertex.Read(reader, bodyData, true).Position as PRCVector3d?;

				if (tempIsoFace.FirstTrimCurve != null && tempIsoFace.SecondTrimCurve != null)
				{
					tempIsoFace.ThirdTrimCurve = tempIsoFace.parseCurve(face.Type, firstIsMajorRadius);

					tempIsoFace.ThirdTrimCurve.OrientationWithSurface = true;

					// In reversed loop order the body data receives a reversed clone while the
					// face keeps the unreversed curve; the position AddIsoCurve returns becomes
					// this face's index for the curve.
					int b_index_of_new_curve = bodyData.AddIsoCurve(tempIsoFace.reversedFirst ?
								tempIsoFace.ThirdTrimCurve.GetReversedClone() : tempIsoFace.ThirdTrimCurve);
					tempIsoFace.ThirdTrimCurveIndex = (uint)b_index_of_new_curve;

					reader.WriteString("3 New Curve[" + b_index_of_new_curve + "]: " + tempIsoFace.ThirdTrimCurve.ToString());

					tempIsoFace.FourthTrimCurve = tempIsoFace.parseCurve2(face.Type, firstIsMajorRadius);

					tempIsoFace.FourthTrimCurve.OrientationWithSurface = true;

					b_index_of_new_curve = bodyData.AddIsoCurve(tempIsoFace.reversedFirst ?
							tempIsoFace.FourthTrimCurve.GetReversedClone() : tempIsoFace.FourthTrimCurve);
					tempIsoFace.FourthTrimCurveIndex = (uint)b_index_of_new_curve;

					reader.WriteString("4 New Curve[" + b_index_of_new_curve + "]: " + tempIsoFace.FourthTrimCurve.ToString());
				}
			}
			else if (b_isCurveIndexStored)
			{
				// Third curve derived, fourth curve stored: the fourth is fetched and flipped if
				// needed so that it joins the first curve, and its other end becomes the corner
				// shared with the third.
				uint referenceBits = bodyData.ReferenceBitCount;
				tempIsoFace.FourthTrimCurveIndex =
					reader.ReadUnsignedIntegerWithVariableBitNumber(referenceBits, "FourthTrimCurveIndex");
				tempIsoFace.FourthTrimCurve = bodyData.GetCurve((uint)tempIsoFace.FourthTrimCurveIndex);
				if (v3Comparer.Equals(tempIsoFace.FourthTrimCurve.End, tempIsoFace.FirstTrimCurve.End) ||
					v3Comparer.Equals(tempIsoFace.FourthTrimCurve.Start, tempIsoFace.FirstTrimCurve.Start))
				{
					reader.WriteString("reversed fourth curve");
					tempIsoFace.FourthTrimCurve = tempIsoFace.FourthTrimCurve.GetReversedClone();
				}

				reader.WriteString("4 Curve[" + tempIsoFace.FourthTrimCurveIndex + "]: " + tempIsoFace.FourthTrimCurve.ToString());

				// In reversed order the fourth curve starts at the first curve's end, so the
				// corner is its end; in normal order it ends at the first curve's start, so the
				// corner is its start.
				if (tempIsoFace.reversedFirst)
				{
					tempIsoFace.CommonThirdFourthVertex = tempIsoFace.FourthTrimCurve.End;
				}
				else
				{
					tempIsoFace.CommonThirdFourthVertex = tempIsoFace.FourthTrimCurve.Start;
				}

				tempIsoFace.ThirdTrimCurve = tempIsoFace.parseCurve(face.Type, firstIsMajorRadius);

				tempIsoFace.ThirdTrimCurve.OrientationWithSurface = true;

				int b_index_of_new_curve = bodyData.AddIsoCurve(tempIsoFace.reversedFirst ?
							tempIsoFace.ThirdTrimCurve.GetReversedClone() : tempIsoFace.ThirdTrimCurve);
				tempIsoFace.ThirdTrimCurveIndex = (uint)b_index_of_new_curve;

				reader.WriteString("3 New Curve[" + b_index_of_new_curve + "]: " + tempIsoFace.ThirdTrimCurve.ToString());
			}
			else if (ShouldComputeCurve)
			{
				// Third curve stored, fourth derived: in normal order the third curve ends at the
				// corner it shares with the fourth; in reversed order the third follows the
				// fourth, so its start is that corner.
				if (tempIsoFace.reversedFirst)
				{
					tempIsoFace.CommonThirdFourthVertex = tempIsoFace.ThirdTrimCurve.Start;
				}
				else
				{
					tempIsoFace.CommonThirdFourthVertex = tempIsoFace.ThirdTrimCurve.End;
				}

				tempIsoFace.FourthTrimCurve = tempIsoFace.parseCurve2(face.Type, firstIsMajorRadius);

				tempIsoFace.FourthTrimCurve.OrientationWithSurface = true;

				int b_index_of_new_curve = bodyData.AddIsoCurve(tempIsoFace.reversedFirst ?
					tempIsoFace.FourthTrimCurve.GetReversedClone() : tempIsoFace.FourthTrimCurve);
				tempIsoFace.FourthTrimCurveIndex = (uint)b_index_of_new_curve;

				reader.WriteString("4 New Curve[" + b_index_of_new_curve + "]: " + tempIsoFace.FourthTrimCurve.ToString());
			}
			else
			{
				// Both curves stored: the third was fetched above, so only the fourth index
				// remains. No corner vertex is set and nothing is added to the body data.
				uint referenceBits = bodyData.ReferenceBitCount;
				tempIsoFace.FourthTrimCurveIndex =
					reader.ReadUnsignedIntegerWithVariableBitNumber(referenceBits, "FourthTrimCurveIndex");
				tempIsoFace.FourthTrimCurve = bodyData.GetCurve((uint)tempIsoFace.FourthTrimCurveIndex);
				if (v3Comparer.Equals(tempIsoFace.FourthTrimCurve.End, tempIsoFace.FirstTrimCurve.End) ||
					v3Comparer.Equals(tempIsoFace.FourthTrimCurve.Start, tempIsoFace.FirstTrimCurve.Start))
				{
					reader.WriteString("reversed fourth curve");
					tempIsoFace.FourthTrimCurve = tempIsoFace.FourthTrimCurve.GetReversedClone();
				}

				reader.WriteString("4 Curve[" + tempIsoFace.FourthTrimCurveIndex + "]: " + tempIsoFace.FourthTrimCurve.ToString());
			}

			reader.Dedent("ContentCompressedIsoFace");

			return tempIsoFace;
		}

		/// <summary>
		/// Returns the surface normal at point, chosen by the face's surface type. Planes return
		/// their stored normal; cylinders, cones and tori rebuild a surface from the trim curves
		/// and ask it for the normal. It relies on the trim curves already being read and chained,
		/// and casts them to the circle or line types each surface expects.
		/// </summary>
		private SlimDX.Vector3 getNormal(APRCCompressedFace surface, SlimDX.Vector3 point)
		{
			switch (surface.Type)
			{
				case SurfaceTypesID.PRCSurfaceTypeIso_Plane:
					{
						PRCIsoPlane tempSurface = (PRCIsoPlane)surface;
						return (SlimDX.Vector3)tempSurface.Normal;
					}
				case SurfaceTypesID.PRCSurfaceTypeIso_Cylinder:
					{
						PRCIsoCylinder tempSurface = (PRCIsoCylinder)surface;
						PRCCompressedCircle tempCircle;
						PRCCompressedLine tempLine;
						// On a cylinder, the circle supplies a point on the axis and the line
						// supplies the axis direction, so the two are told apart by type.
						if (this.FirstTrimCurve is PRCCompressedCircle)
						{
							tempCircle = (PRCCompressedCircle)this.FirstTrimCurve;
							tempLine = (PRCCompressedLine)this.SecondTrimCurve;
						}
						else if (this.SecondTrimCurve is PRCCompressedCircle)
						{
							tempCircle = (PRCCompressedCircle)this.SecondTrimCurve;
							tempLine = (PRCCompressedLine)this.FirstTrimCurve;
						}
						else
						{
							// With no circle among the first two curves, the normal is the
							// normalized cross product of the first curve run backwards and the
							// second curve run forwards. For two lines meeting at a corner, this
							// is perpendicular to both lines.
							PRCVector3d v9 = PRCVector3d.Cross(this.FirstTrimCurve.Start - this.FirstTrimCurve.End, this.SecondTrimCurve.End - this.SecondTrimCurve.Start);
							v9.Normalize();
							return (SlimDX.Vector3)v9;
						}

						PRCVector3d vLineDirection = tempLine.End - tempLine.Start;
						PRCVector3d vCircleCenter = tempCircle.Center;
						vLineDirection.Normalize();
						CylinderBuilder cylinderBuilder = new CylinderBuilder((SlimDX.Vector3)vLineDirection, (SlimDX.Vector3)vCircleCenter, 0.0001f, true, false);
						return (SlimDX.Vector3)cylinderBuilder.GetNormal((PRCVector3d)point);
					}
				case SurfaceTypesID.PRCSurfaceTypeIso_Cone:
					{
						PRCCompressedCircle tempCircle;
						PRCCompressedLine tempLine;
						// assuming the order of the 3 curves is circle, line, line
						if (this.FirstTrimCurve is PRCCompressedCircle)
						{
							tempCircle = (PRCCompressedCircle)this.FirstTrimCurve;
							tempLine = (PRCCompressedLine)this.SecondTrimCurve;
						}
						else
						{
							tempCircle = (PRCCompressedCircle)this.SecondTrimCurve;
							tempLine = (PRCCompressedLine)this.ThirdTrimCurve;
						}

						// The cone axis comes from the circle's normal and center, and the query
						// point is passed as the builder's only point list.
						PRCVector3d circleNormal = tempCircle.Normal;
						PRCVector3d circleCenter = tempCircle.Center;
						List<List<PRCVector3d>> listListPoints = new List<List<PRCVector3d>>(1);
						List<PRCVector3d> listPoints = new List<PRCVector3d>(1);
						listPoints.Add((PRCVector3d)point);
						listListPoints.Add(listPoints);
						ConeBuilder coneBuilder = new ConeBuilder(circleNormal, circleCenter, listListPoints, 0.01f, true, false);
						return (SlimDX.Vector3)coneBuilder.GetNormal((PRCVector3d)point);
					}
				case SurfaceTypesID.PRCSurfaceTypeIso_Torus:
					{
						// A torus face is bounded by two circles: the major circle runs around the
						// torus axis and the minor circle cuts the tube. Both casts throw
						// InvalidCastException if either curve is not a circle.
						PRCIsoTorus tempSurface = (PRCIsoTorus)surface;
						PRCCompressedCircle tempCircle1 = (PRCCompressedCircle)this.FirstTrimCurve;
						PRCCompressedCircle tempCircle2 = (PRCCompressedCircle)this.SecondTrimCurve;

						PRCCompressedCircle circleMajor;
						PRCCompressedCircle circleMinor;
						// The surface's own FirstIsMajorRadius property picks the major circle
						// here, whereas parseCurve and parseCurve2 use the flag passed to Read.
						if (tempSurface.FirstIsMajorRadius == true)
						{
							circleMajor = tempCircle1;
							circleMinor = tempCircle2;
						}
						else
						{
							circleMinor = tempCircle1;
							circleMajor = tempCircle2;
						}

						// work out (or look up) the center of the torus
						Vector3 torusCenter = (Vector3)(circleMajor.Center +
							circleMajor.Normal * (double)SlimDX.Vector3.Dot((Vector3)circleMajor.Normal, (Vector3)(circleMinor.Center - circleMajor.Center)));

						// then find the torus' major and minor radii
						double majorRadius =
							(circleMinor.Center - torusCenter).Length();
						// The torus center is the major circle's center moved along its normal to
						// the minor circle's height. For a major center (0,0,0), normal (0,0,1)
						// and minor center (3,0,2), the dot is 2, the center is (0,0,2) and the
						// major radius is 3. The minor radius is the length of the minor circle's
						// radius vector.
						double minorRadius = circleMinor.Radius.Length();

						TorusBuilder torusBuilder = new TorusBuilder((PRCVector3d)torusCenter, circleMajor.Normal, majorRadius, minorRadius,
							this.m_dTolerance, true, false);
						return (SlimDX.Vector3)torusBuilder.GetNormal((PRCVector3d)point);
					}
				// Any other surface type yields a fixed X-axis vector after a console message.
				default:
					Console.WriteLine("..uh");
					return new SlimDX.Vector3(1, 0, 0);
			}
		}

		/// <summary>
		/// Flattens the four trim curves into one closed polygon. Points are taken curve by curve
		/// in loop order, and the last point of each curve is dropped because it repeats the next
		/// curve's first point. For curves of 3, 2, 3 and 2 points the result holds 2+1+2+1 = 6
		/// points. Each curve must yield at least one point, because RemoveAt and GetRange with a
		/// count of -1 throw ArgumentOutOfRangeException.
		/// </summary>
		public List<PRCVector3d> GetPoints()
		{
			List<PRCVector3d> retval = new List<PRCVector3d>();

			// The reversed loop runs first, fourth, third, second, which matches the corners Read
			// chained when reversedFirst was set.
			if (this.reversedFirst)
			{
				// list containing all 4 curves of this face
				List<PRCVector3d> points1 = this.FirstTrimCurve.GetPoints(false);
				points1.RemoveAt(points1.Count - 1);						// remove the last so that the 0-th elt of points4 doesn't equal it
				retval.AddRange(points1);

				List<PRCVector3d> points4 = this.FourthTrimCurve.GetPoints(false);
				retval.AddRange(points4.GetRange(0, points4.Count - 1));

				List<PRCVector3d> points3 = this.ThirdTrimCurve.GetPoints(false);
				retval.AddRange(points3.GetRange(0, points3.Count - 1));

				List<PRCVector3d> points2 = this.SecondTrimCurve.GetPoints(false);
				retval.AddRange(points2.GetRange(0, points2.Count - 1));	// get rid of last so last elt doesn't equal the first elt
			}
			else
			{
				// list containing all 4 curves of this face
				List<PRCVector3d> points1 = this.FirstTrimCurve.GetPoints(false);
				points1.RemoveAt(points1.Count - 1);						// remove the last so that the 0-th elt of points2 doesn't equal it
				retval.AddRange(points1);

				List<PRCVector3d> points2 = this.SecondTrimCurve.GetPoints(false);
				retval.AddRange(points2.GetRange(0, points2.Count - 1));

				List<PRCVector3d> points3 = this.ThirdTrimCurve.GetPoints(false);
				retval.AddRange(points3.GetRange(0, points3.Count - 1));

				List<PRCVector3d> points4 = this.FourthTrimCurve.GetPoints(false);
				retval.AddRange(points4.GetRange(0, points4.Count - 1));	// get rid of last so last elt doesn't equal the first elt
			}

			return retval;
		}

		// another version for the MeshInformation class
		public List<int> GetPoints(MeshInformation pMeshInfo)
		{
			// Uses the same traversal as the point version, but each curve returns indices into
			// the mesh information, so each corner shared between two curves appears once in the
			// index loop.
			List<int> retval = new List<int>();

			if (this.reversedFirst)
			{
				// list containing all 4 curves of this face
				List<int> points1 = this.FirstTrimCurve.GetPoints(pMeshInfo, false);
				points1.RemoveAt(points1.Count - 1);						// remove the last so that the 0-th elt of points4 doesn't equal it
				retval.AddRange(points1);

				List<int> points4 = this.FourthTrimCurve.GetPoints(pMeshInfo, false);
				retval.AddRange(points4.GetRange(0, points4.Count - 1));

				List<int> points3 = this.ThirdTrimCurve.GetPoints(pMeshInfo, false);
				retval.AddRange(points3.GetRange(0, points3.Count - 1));

				List<int> points2 = this.SecondTrimCurve.GetPoints(pMeshInfo, false);
				retval.AddRange(points2.GetRange(0, points2.Count - 1));	// get rid of last so last elt doesn't equal the first elt
			}
			else
			{
				// list containing all 4 curves of this face
				List<int> points1 = this.FirstTrimCurve.GetPoints(pMeshInfo, false);
				points1.RemoveAt(points1.Count - 1);						// remove the last so that the 0-th elt of points2 doesn't equal it
				retval.AddRange(points1);

				List<int> points2 = this.SecondTrimCurve.GetPoints(pMeshInfo, false);
				retval.AddRange(points2.GetRange(0, points2.Count - 1));

				List<int> points3 = this.ThirdTrimCurve.GetPoints(pMeshInfo, false);
				retval.AddRange(points3.GetRange(0, points3.Count - 1));

				List<int> points4 = this.FourthTrimCurve.GetPoints(pMeshInfo, false);
				retval.AddRange(points4.GetRange(0, points4.Count - 1));	// get rid of last so last elt doesn't equal the first elt
			}

			return retval;
		}

		/// <summary>
		/// Builds the third trim curve, the side opposite the first curve, joining the second
		/// curve's unshared end to CommonThirdFourthVertex. Tori and cones get a new circle or line
		/// built from the first two curves; every other surface type reuses an inverted clone of
		/// the first curve. It needs reversedFirst set, and outside the torus case a value in
		/// CommonThirdFourthVertex, or the nullable conversion throws.
		/// </summary>
		private APRCCompressedCurve parseCurve(uint surfaceType, bool firstIsMajorRadius = false)
		{
			switch (surfaceType)
			{
				case SurfaceTypesID.PRCSurfaceTypeIso_Torus:
					{
						// Both given curves must be circles here, or the casts throw
						// InvalidCastException.
						PRCCompressedCircle c1 = (PRCCompressedCircle)this.FirstTrimCurve;
						PRCCompressedCircle c2 = (PRCCompressedCircle)this.SecondTrimCurve;

						PRCCompressedCircle circleMajor, circleMinor;
						if (firstIsMajorRadius)
						{
							circleMajor = c1;
							circleMinor = c2;
						}
						else
						{
							circleMinor = c1;
							circleMajor = c2;
						}

						// work out (or look up) the center of the torus
						PRCVector3d torusCenter = circleMajor.Center +
							circleMajor.Normal * PRCVector3d.Dot(circleMajor.Normal, circleMinor.Center - circleMajor.Center);

						// then find the torus' major and minor radii
						double majorRadius =
							(circleMinor.Center - torusCenter).Length();
						double minorRadius = circleMinor.Radius.Length();
						PRCVector3d normal = circleMajor.Normal;

						// The torus is rebuilt as in getNormal. The endpoints of both circles are
						// then mapped to surface UV, so that the second circle's parameter span
						// can be reused to place the third curve.
						TorusBuilder torusBuilderMajor =
							new TorusBuilder(torusCenter, normal, majorRadius, minorRadius, this.m_dTolerance, true, false);
						PositionNormalUV puv1 = torusBuilderMajor.ConvertToUV(c1.Start);
						PositionNormalUV puv2 = torusBuilderMajor.ConvertToUV(c1.End);

						PositionNormalUV puv3 = torusBuilderMajor.ConvertToUV(c2.Start);
						PositionNormalUV puv4 = torusBuilderMajor.ConvertToUV(c2.End);
						UVPair curveDifferenceUV;
						PRCVector3d firstPositionOfCompressedCurve;
						PRCVector3d secondPositionOfCompressedCurve;
						// In normal order the third curve starts at the second circle's end, and
						// the UV step is the second circle's span measured from start to end.
						// Without a stored corner, the third curve's end is the first circle's
						// start shifted by that step.
						if (!this.reversedFirst)
						{
							curveDifferenceUV = puv4.UV - puv3.UV;
							firstPositionOfCompressedCurve = puv4.Position;
							if (this.CommonThirdFourthVertex.HasValue)
							{
								secondPositionOfCompressedCurve = this.CommonThirdFourthVertex.Value;
							}
							else
							{
								// using puv1.Position directly causes duplicated points, which causes mesh holes
								secondPositionOfCompressedCurve = torusBuilderMajor.ConvertFromUV(puv1.UV + curveDifferenceUV);
							}
						}
						else
						{
							// In reversed order the span is measured from end to start, the third
							// curve ends at the second circle's start, and a missing corner is
							// found by shifting the first circle's end.
							curveDifferenceUV = puv3.UV - puv4.UV;
							if (this.CommonThirdFourthVertex.HasValue)
							{
								firstPositionOfCompressedCurve = this.CommonThirdFourthVertex.Value;
							}
							else
							{
								// using puv2.Position directly causes duplicated points, which causes mesh holes
								firstPositionOfCompressedCurve = torusBuilderMajor.ConvertFromUV(puv2.UV + curveDifferenceUV);
							}
							secondPositionOfCompressedCurve = puv3.Position;
						}

						// The large-angle flag and, below, the middle point come from the first
						// circle, because the third curve is its counterpart across the face.
						bool largeAngle = c1.LargeAngle;
						PRCVector3d finalNormal = normal;
						PRCVector3d? middlePoint = null;
						PRCVector3d center;
						// When the first circle is the major one, the third curve is that circle
						// moved along the axis by the second circle's axial extent. With axis
						// (0,0,1) and second-circle endpoints at heights 0 and 0.5, the center
						// rises by 0.5 in normal order. The normal is negated in normal order
						// only.
						if (firstIsMajorRadius)
						{
							if (!this.reversedFirst)
							{
								finalNormal = -normal;
							}
							if (this.reversedFirst)
							{
								center = c1.Center + normal * (PRCVector3d.Dot(normal, puv3.Position - puv4.Position));
							}
							else
							{
								center = c1.Center + normal * (PRCVector3d.Dot(normal, puv4.Position - puv3.Position));
							}

							// A partial particular circle keeps its bulge side: the first circle's
							// middle-point direction is reused at the new center, scaled to the
							// distance from that center to the curve's start point.
							if (c1.IsParticularCircle && !c1.IsFullCircle)
							{
								PRCVector3d finalMiddleVector = ((PRCVector3d)c1.MiddlePoint) - c1.Center;
								finalMiddleVector.Normalize();
								middlePoint = (center + finalMiddleVector * (firstPositionOfCompressedCurve - center).Length());
							}
						}
						else
						{
							// When the first circle is the minor one, the third curve is that
							// circle swung around the torus axis by the U span of the second
							// circle. Its center and normal turn by the same angle, and the normal
							// is negated in reversed order.
							center = torusCenter +
								PRCVector3d.RotateAxisAngle(c1.Center - torusCenter, normal, curveDifferenceUV.U);

							finalNormal = PRCVector3d.RotateAxisAngle(c1.Normal, normal, curveDifferenceUV.U);
							if (this.reversedFirst)
							{
								finalNormal = -finalNormal;
							}
							if (c1.IsParticularCircle && !c1.IsFullCircle)
							{
								middlePoint = c1.Center + PRCVector3d.RotateAxisAngle((PRCVector3d)c1.MiddlePoint - c1.Center,
																					normal, curveDifferenceUV.U);
							}
						}

						// A circle with a middle point goes through CreateHalfCircle with the
						// computed normal; any other circle is built from center, endpoints and
						// the first circle's large-angle flag.
						if (middlePoint.HasValue)
						{
							return PRCCompressedCircle.CreateHalfCircle(center,
								firstPositionOfCompressedCurve, secondPositionOfCompressedCurve,
								finalNormal, middlePoint.Value, this.m_dTolerance);
						}
						else
						{
							return new PRCCompressedCircle(center,
								firstPositionOfCompressedCurve, secondPositionOfCompressedCurve,
								largeAngle, this.m_dTolerance);
						}
					}
				case SurfaceTypesID.PRCSurfaceTypeIso_Cone:
					{
						// When the first curve is a circle, the second is a side line, and the
						// third is the circle at that line's far end. Its normal is the negated
						// circle normal, and it runs from the corner to the second curve's start
						// in reversed order, or from the second curve's end to the corner in
						// normal order.
						if (this.FirstTrimCurve is PRCCompressedCircle)
						{
							PRCCompressedCircle tempCircle = this.FirstTrimCurve as PRCCompressedCircle;
							PRCCompressedLine tempLine = this.SecondTrimCurve as PRCCompressedLine;

							PRCVector3d firstPositionOfCurve, secondPositionOfCurve;
							PRCVector3d centerPosition;
							if (this.reversedFirst)
							{
								firstPositionOfCurve = (PRCVector3d)CommonThirdFourthVertex;
								secondPositionOfCurve = this.SecondTrimCurve.Start;

								// In reversed order the side line runs toward the first circle, so
								// its axial extent is measured from its end back to its start.
								double dIncrementAngle = PRCVector3d.Dot(tempCircle.Normal, tempLine.Start - tempLine.End);
								centerPosition = tempCircle.Center + tempCircle.Normal * dIncrementAngle;
							}
							else
							{
								firstPositionOfCurve = this.SecondTrimCurve.End;
								secondPositionOfCurve = (PRCVector3d)CommonThirdFourthVertex;

								// For a circle normal (0,0,1) and a line from (1,0,0) to (2,0,3),
								// the axial extent is 3, so the new center sits 3 units along the
								// normal from the first circle's center.
								double dIncrementAngle = PRCVector3d.Dot(tempCircle.Normal, tempLine.End - tempLine.Start);
								centerPosition = tempCircle.Center + tempCircle.Normal * dIncrementAngle;
							}
							if (tempCircle.IsParticularCircle && !tempCircle.IsFullCircle)
							{
								return PRCCompressedCircle.CreateHalfCircle(centerPosition,
									firstPositionOfCurve, secondPositionOfCurve,
									-tempCircle.Normal, (PRCVector3d)tempCircle.MiddlePoint, this.m_dTolerance);
							}
							else
							{
								return new PRCCompressedCircle(centerPosition,
									-tempCircle.Normal, firstPositionOfCurve, secondPositionOfCurve,
									tempCircle.LargeAngle, this.m_dTolerance);
							}
						}
						else if (this.SecondTrimCurve is PRCCompressedCircle)
						{
							// When the second curve is the circle, the first is a side line, and
							// the third is the other side line: a straight segment between the
							// corner and the second curve's unshared end.
							if (this.reversedFirst)
							{
								return new PRCCompressedLine((SlimDX.Vector3)CommonThirdFourthVertex.Value, (SlimDX.Vector3)SecondTrimCurve.Start);
							}
							else
							{
								return new PRCCompressedLine((SlimDX.Vector3)SecondTrimCurve.End, (SlimDX.Vector3)CommonThirdFourthVertex.Value);
							}
						}
						else
						{
							// A cone face with no circle among its first two curves is rejected
							// with an exception.
							throw (new Exception("no circle in first 2 curves in isocone"));
						}
					}
				default:
					{
						// For all other surfaces the third curve takes the first curve's form: the
						// first curve's inverted clone is started at the second curve's end and
						// its end is set to the corner, or the reverse in reversed order.
						if (!this.reversedFirst)
						{
							APRCCompressedCurve ret = this.FirstTrimCurve.GetInvertedCloneWithNewStartPosition(this.SecondTrimCurve.End);
							ret.End = this.CommonThirdFourthVertex.Value;
							return ret;
						}
						else
						{
							APRCCompressedCurve ret = this.FirstTrimCurve.GetInvertedCloneWithNewStartPosition(this.CommonThirdFourthVertex.Value);
							ret.End = this.SecondTrimCurve.Start;
							return ret;
						}
					}
			}
		}

		/// <summary>
		/// Builds the fourth trim curve, the side opposite the second curve, joining
		/// CommonThirdFourthVertex to the first curve's unshared end. It mirrors parseCurve with
		/// the roles of the first and second curves swapped. Every branch needs
		/// CommonThirdFourthVertex set; in Read it runs only after parseCurve or after the corner
		/// was taken from a fetched third curve.
		/// </summary>
		private APRCCompressedCurve parseCurve2(uint surfaceType, bool firstIsMajorRadius = false)
		{
			switch (surfaceType)
			{
				case SurfaceTypesID.PRCSurfaceTypeIso_Torus:
					{
						PRCCompressedCircle c1 = (PRCCompressedCircle)this.FirstTrimCurve;
						PRCCompressedCircle c2 = (PRCCompressedCircle)this.SecondTrimCurve;

						PRCCompressedCircle circleMajor, circleMinor;
						if (firstIsMajorRadius)
						{
							circleMajor = c1;
							circleMinor = c2;
						}
						else
						{
							circleMinor = c1;
							circleMajor = c2;
						}

						// work out (or look up) the center of the torus
						PRCVector3d torusCenter = circleMajor.Center +
							circleMajor.Normal * PRCVector3d.Dot(circleMajor.Normal, circleMinor.Center - circleMajor.Center);

						// then find the torus' major and minor radii
						double majorRadius =
							(circleMinor.Center - torusCenter).Length();
						double minorRadius = circleMinor.Radius.Length();
						PRCVector3d normal = circleMajor.Normal;

						TorusBuilder torusBuilderMajor =
							new TorusBuilder(torusCenter, normal, majorRadius, minorRadius, this.m_dTolerance, true, false);
						PositionNormalUV puv1 = torusBuilderMajor.ConvertToUV(c1.Start);
						PositionNormalUV puv2 = torusBuilderMajor.ConvertToUV(c1.End);

						UVPair curveDifferenceUV;
						PRCVector3d firstPositionOfCompressedCurve;
						PRCVector3d secondPositionOfCompressedCurve;
						// Only the first circle's endpoints are mapped, because its U span is how
						// far the second circle must be rotated or shifted to become the fourth
						// curve.
						if (this.reversedFirst)
						{
							curveDifferenceUV = puv1.UV - puv2.UV;
							firstPositionOfCompressedCurve = this.FirstTrimCurve.End;
							secondPositionOfCompressedCurve = (PRCVector3d)this.CommonThirdFourthVertex;
						}
						else
						{
							curveDifferenceUV = puv2.UV - puv1.UV;
							firstPositionOfCompressedCurve = (PRCVector3d)this.CommonThirdFourthVertex;
							secondPositionOfCompressedCurve = this.FirstTrimCurve.Start;
						}

						bool largeAngle = c2.LargeAngle;
						PRCVector3d finalNormal = normal;
						PRCVector3d? middlePoint = null;
						// When the first circle is major, the second is the minor circle, and the
						// fourth curve is that circle rotated around the torus axis by minus the
						// first circle's U span. For a span of 0.5 radians, center, normal and
						// middle point all turn by -0.5, and the normal is negated in reversed
						// order.
						if (firstIsMajorRadius)
						{
							PRCVector3d center = torusCenter +
								PRCVector3d.RotateAxisAngle(circleMinor.Center - torusCenter, normal, -curveDifferenceUV.U);
							finalNormal = PRCVector3d.RotateAxisAngle(circleMinor.Normal, normal, -curveDifferenceUV.U);
							if (this.reversedFirst)
							{
								finalNormal = -finalNormal;
							}
							if (circleMinor.IsParticularCircle && !circleMinor.IsFullCircle)
							{
								middlePoint = circleMinor.Center +
									PRCVector3d.RotateAxisAngle((PRCVector3d)circleMinor.MiddlePoint - circleMinor.Center,
																					normal, -curveDifferenceUV.U);
							}

							if (middlePoint.HasValue)
							{
								return PRCCompressedCircle.CreateHalfCircle(center,
									firstPositionOfCompressedCurve, secondPositionOfCompressedCurve,
									finalNormal, middlePoint.Value, this.m_dTolerance);
							}
							else
							{
								return new PRCCompressedCircle(center,
									firstPositionOfCompressedCurve, secondPositionOfCompressedCurve,
									largeAngle, this.m_dTolerance);
							}
						}
						else
						{
							// When the first circle is minor, the second is the major circle, and
							// the fourth curve is that circle shifted along the axis by the first
							// circle's axial extent. The extent is measured start to end in
							// reversed order and end to start otherwise, and the normal is negated
							// in normal order only.
							PRCVector3d center;
							if (this.reversedFirst)
							{
								center = c2.Center + normal * PRCVector3d.Dot(normal, puv2.Position - puv1.Position);
							}
							else
							{
								finalNormal = -finalNormal;
								center = c2.Center + normal * PRCVector3d.Dot(normal, puv1.Position - puv2.Position);
							}
							if (c2.IsParticularCircle && !c2.IsFullCircle)
							{
								PRCVector3d finalMiddleVector = ((PRCVector3d)c2.MiddlePoint) - c2.Center;
								finalMiddleVector.Normalize();
								middlePoint = (center + finalMiddleVector * (firstPositionOfCompressedCurve - center).Length());

								return PRCCompressedCircle.CreateHalfCircle(center,
									firstPositionOfCompressedCurve, secondPositionOfCompressedCurve,
									finalNormal, middlePoint.Value, this.m_dTolerance);
							}
							else
							{
								return new PRCCompressedCircle(center,
									firstPositionOfCompressedCurve, secondPositionOfCompressedCurve,
									largeAngle, this.m_dTolerance);
							}
						}
					}
				case SurfaceTypesID.PRCSurfaceTypeIso_Cone:
					{
						// When the first curve is the circle, the second is a side line, so the
						// fourth curve is the opposite side line: a segment between the corner and
						// the first circle's unshared endpoint.
						if (this.FirstTrimCurve is PRCCompressedCircle)
						{
							if (this.reversedFirst)
							{
								return new PRCCompressedLine((SlimDX.Vector3)FirstTrimCurve.End, (SlimDX.Vector3)CommonThirdFourthVertex.Value);
							}
							else
							{
								return new PRCCompressedLine((SlimDX.Vector3)CommonThirdFourthVertex.Value, (SlimDX.Vector3)FirstTrimCurve.Start);
							}
						}
						else if (this.SecondTrimCurve is PRCCompressedCircle)
						{
							// When the second curve is the circle, the first curve is a side line,
							// and the fourth curve is the circle at its far end. Its center is
							// shifted along the circle normal by that line's axial extent, and its
							// normal is negated.
							PRCCompressedCircle tempCircle = this.SecondTrimCurve as PRCCompressedCircle;
							PRCCompressedLine tempLine = this.FirstTrimCurve as PRCCompressedLine;

							PRCVector3d firstPositionOfCurve, secondPositionOfCurve;
							PRCVector3d centerPosition;
							if (this.reversedFirst)
							{
								firstPositionOfCurve = this.FirstTrimCurve.End;
								secondPositionOfCurve = (PRCVector3d)CommonThirdFourthVertex;

								double dIncrementAngle = PRCVector3d.Dot(tempCircle.Normal, tempLine.End - tempLine.Start);
								centerPosition = tempCircle.Center + tempCircle.Normal * dIncrementAngle;
							}
							else
							{
								firstPositionOfCurve = (PRCVector3d)CommonThirdFourthVertex;
								secondPositionOfCurve = this.FirstTrimCurve.Start;

								double dIncrementAngle = PRCVector3d.Dot(tempCircle.Normal, tempLine.Start - tempLine.End);
								centerPosition = tempCircle.Center + tempCircle.Normal * dIncrementAngle;
							}
							if (tempCircle.IsParticularCircle && !tempCircle.IsFullCircle)
							{
								return PRCCompressedCircle.CreateHalfCircle(centerPosition,
									firstPositionOfCurve, secondPositionOfCurve,
									-tempCircle.Normal, (PRCVector3d)tempCircle.MiddlePoint, this.m_dTolerance);
							}
							else
							{
								return new PRCCompressedCircle(centerPosition,
									-tempCircle.Normal, firstPositionOfCurve, secondPositionOfCurve,
									tempCircle.LargeAngle, this.m_dTolerance);
							}
						}
						else
						{
							throw (new Exception("no circle in first 2 curves in isocone"));
						}
					}
				default:
					{
						// For other surfaces the fourth curve is the second curve's inverted
						// clone. In reversed order it is placed from the first curve's end to the
						// corner; in normal order, from the corner to the first curve's start.
						if (this.reversedFirst)
						{
							APRCCompressedCurve ret = this.SecondTrimCurve.GetInvertedCloneWithNewStartPosition(this.FirstTrimCurve.End);
							ret.End = this.CommonThirdFourthVertex.Value;
							return ret;
						}
						else
						{
							APRCCompressedCurve ret = this.SecondTrimCurve.GetInvertedCloneWithNewStartPosition(this.CommonThirdFourthVertex.Value);
							ret.End = this.FirstTrimCurve.Start;
							return ret;
						}
					}
			}
		}

		/// <summary>
		/// Builds a group of line parts showing the four trim curves of this face
		/// </summary>
		internal APart3D ConvertToPart(SlimDX.Direct3D9.Device device, Annotation3D annotation, SlimDX.Matrix transform, string name)
		{
			// Curves are drawn in stored order, not in loop order. A curve with no points is
			// skipped, so the group can hold fewer than four line parts.
			List<APart3D> parts = new List<APart3D>();

			APRCCompressedCurve tempCurve = this.FirstTrimCurve;
			for (int i = 0; i < 4; i++)
			{
				List<PRCVector3d> points = tempCurve.GetPoints(false);
				if (points.Count > 0)
				{
					PositionColored[] positions = new PositionColored[points.Count];
					for (int j = 0; j < points.Count; j++)
					{
						// The vertex shade ramps from black toward white along each curve to show
						// its direction. With 4 points the gray levels are 0, 0.25, 0.5 and 0.75,
						// so the last point never reaches full white.
						float f = (float)j / points.Count;
						positions[j] = new PositionColored((SlimDX.Vector3)points[j],
							new Color4(
							f, f, f));
					}

					Part3DLines tempPart = new Part3DLines(device, annotation, name + "errorlines", positions, transform, ModelVisible.Front, true);
					if (tempPart != null)
					{
						parts.Add(tempPart);
					}
				}

				// Advances to the next curve after each pass. The last pass reassigns the fourth
				// curve, which the loop then never uses.
				if (i == 0)
				{
					tempCurve = this.SecondTrimCurve;
				}
				else if (i == 1)
				{
					tempCurve = this.ThirdTrimCurve;
				}
				else
				{
					tempCurve = this.FourthTrimCurve;
				}
			}
			return new Part3DGroup(device, annotation, name + "loopLines", parts, transform);
		}
	}
}
