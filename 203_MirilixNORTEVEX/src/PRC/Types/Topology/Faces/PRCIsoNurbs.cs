/*
 * Reads a compressed iso NURBS face with type code 7 and rebuilds its four trim curves.
 * Orientation flags and three sense bits come first, then the compressed NURBS surface. Next, each
 * side holds either a reference to a stored curve or a new line, circle or B-spline Hermite curve.
 * Corner points are then shared between neighbouring sides, and each new curve is stored reversed
 * in the body data. GetEdgeId relies on SenseArray, which only ReadFile fills.
 */
using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCIsoNurbs : APRCCompressedFace
	{
		public static int isoNurbsCount = 0;

		public bool OrientationSurfaceWithShell { get; private set; }

		public bool OrientationLoopWithSurface { get; private set; }

		public bool[] SenseArray { get; private set; }

		public PRCCompressedNurbs CompressedNurbs { get; private set; }

		public bool[] IsReferenced { get; private set; }

		public uint[] ReferenceIndex { get; private set; }

		public PRCCompressedCircle CompressedCircle { get; private set; }

		public APRCCompressedCurve[] TrimCurves { get; private set; }

		public PRCIsoNurbs(PRCCompressedShell pShell) : base(7, pShell)
		{
		}

		internal static PRCIsoNurbs ReadFile(PRCReader pContent, PRCCompressedShell pShell, bool pReadType = true)
		{
			if (pReadType && pContent.ReadCompressedEntityType() != 7)
			{
				return null;
			}
			PRCIsoNurbs nurbs = new PRCIsoNurbs(pShell);
			nurbs.m_iCount = isoNurbsCount++;

			pContent.Indent("IsoNurbs " + nurbs.m_iCount);
			nurbs.OrientationSurfaceWithShell = pContent.ReadBoolean("OrientationSurfaceWithShell");
			nurbs.OrientationLoopWithSurface = pContent.ReadBoolean("OrientationLoopWithSurface");
			nurbs.SenseArray = new bool[3];
			nurbs.SenseArray[0] = pContent.ReadBoolean("Sense[0]");
			nurbs.SenseArray[1] = pContent.ReadBoolean("Sense[1]");
			nurbs.SenseArray[2] = pContent.ReadBoolean("Sense[2]");

			nurbs.CompressedNurbs = PRCCompressedNurbs.ReadFile(pContent, pShell.CyrariaData, true);
			nurbs.IsReferenced = new bool[4];
			nurbs.ReferenceIndex = new uint[4];
			// All three arrays are indexed by side 0 to 3, and IsReferenced decides which later
			// steps apply to each side.
			nurbs.TrimCurves = new APRCCompressedCurve[4];

			try
			{
				for (int i = 0; i < 4; i++)
				{
					pContent.WriteString("___isotrimcurve " + i);
					nurbs.IsReferenced[i] = pContent.ReadBoolean("IsReferenced");
					if (nurbs.IsReferenced[i])
					{
						// The index is read with ReferenceBitCount bits and resolved against
						// curves already held by the body data.
						nurbs.ReferenceIndex[i] = pContent.ReadUnsignedIntegerWithVariableBitNumber(pShell.CyrariaData.ReferenceBitCount, "ReferenceIndex[" + i + "]");
						nurbs.TrimCurves[i] = pShell.CyrariaData.BodyData.GetCurve(nurbs.ReferenceIndex[i]);
						pContent.WriteString("Curve[" + nurbs.ReferenceIndex[i] + "]: " + nurbs.TrimCurves[i].ToString());
					}
					else
					{
						bool isoBoundary = pContent.ReadBoolean("isoBoundary");
						if (!isoBoundary)
						{
							bool isCircle = pContent.ReadBoolean("isCircle");
							if (isCircle)
							{
								// A temporary line for this side supplies the start and end points
								// handed to the circle reader.
								PRCCompressedLine tLine = new PRCCompressedLine(nurbs, i);
								nurbs.TrimCurves[i] = PRCCompressedCircle.ReadFile(pContent, pShell.CyrariaData.BodyData, true, true, true, nurbs.OrientationSurfaceWithShell, false, new PRCStartEndData(tLine.Start, tLine.End));
							}
							else
							{
								nurbs.TrimCurves[i] = new PRCCompressedLine(nurbs, i);
							}
						}
						else
						{
							nurbs.TrimCurves[i] = new PRCCompressedBSplineHermite(nurbs, i);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// The message is logged and the exception rethrown, so the whole face read fails.
				pContent.WriteString(ex.Message);
				throw;
			}

			// create points where there wasn't one specified
			// iso vertices must follow iso curves
			// start with trim-hi which specifies index 1 by orientation
			for (int i = 3; i < 7; i++)
			{
				// i runs from 3 to 6, giving the side pairs (3,0), (0,1), (1,2) and (2,3); each
				// corner joins the start of one side to the end of the next.
				int iStart = i % 4;
				int iEnd = (i + 1) % 4;
				// A vertex is read from the stream only when both sides are new, so the number of
				// vertices read depends on the reference pattern. With one side referenced, its
				// endpoint is copied across; with both referenced, nothing changes.
				if (!nurbs.IsReferenced[iStart] && !nurbs.IsReferenced[iEnd])
				{
					// point not specified, read it and assign
					PRCCompressedVertex pv = PRCCompressedVertex.ReadFile(pContent, pShell.CyrariaData.BodyData);
					nurbs.TrimCurves[iStart].Start = pv.Position;
					pContent.WriteString("set trimcurves[" + iStart + "].Start to new vertex");
					nurbs.TrimCurves[iEnd].End = pv.Position;
					pContent.WriteString("set trimcurves[" + iEnd + "].End to new vertex");
				}
				else if (!nurbs.IsReferenced[iStart] && nurbs.IsReferenced[iEnd])
				{
					nurbs.TrimCurves[iStart].Start = nurbs.TrimCurves[iEnd].End;
					pContent.WriteString("set trimcurves[" + iStart + "].Start to trimcurves[" +iEnd + "].End");
				}
				else if (nurbs.IsReferenced[iStart] && !nurbs.IsReferenced[iEnd])
				{
					nurbs.TrimCurves[iEnd].End = nurbs.TrimCurves[iStart].Start;
					pContent.WriteString("set trimcurves[" + iEnd + "].End to trimcurves[" + iStart + "].Start");
				}
			}

			for (int i = 0; i < 4; i++)
			{
				if (nurbs.TrimCurves[i] != null)
				{
					if (!nurbs.IsReferenced[i])
					{
						// Only new sides are added, as reversed clones, because referenced sides
						// already live in the body data.
						int iID = pShell.CyrariaData.BodyData.AddIsoCurve(nurbs.TrimCurves[i].GetReversedClone());
						pContent.WriteString("New Curve[" + iID + "]: " + nurbs.TrimCurves[i]);
					}
				}
			}
			pContent.Dedent("IsoNurbs " + nurbs.m_iCount);
			return nurbs;
		}

		/// <summary>
		/// Example: pIndex 1 with Sense[2] false gives 3. Sense[1] true then gives (3+2)%4 = 1, and
		/// Sense[0] true then gives 2. Values outside 0 to 3 pass the switch unchanged before the
		/// shifts.
		/// </summary>
		public int GetEdgeId(int pIndex)
		{
			int iTempIndex = pIndex;

			int iIndex = pIndex;

			switch (iIndex)
			{
				case 0:
					iTempIndex = 0;
					break;
				case 1:
					iTempIndex = SenseArray[2] ? 1 : 3;
					break;
				case 2:
					iTempIndex = 2;
					break;
				case 3:
					iTempIndex = SenseArray[2] ? 3 : 1;
					break;
			}
			if (SenseArray[1])
			{
				iTempIndex = (iTempIndex + 2) % 4;
			}

			if (SenseArray[0])
			{
				iTempIndex = (iTempIndex + 1) % 4;
			}
			return iTempIndex;
		}
	}
}
