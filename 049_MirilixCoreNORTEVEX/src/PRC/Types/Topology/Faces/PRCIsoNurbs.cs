/*
 * Reads a compressed NURBS face bounded by exactly four trim curves and wires their shared corners
 * together. Each side is either a reference into the shell's body data curve list or is built
 * locally. A locally built side is a line, a circle whose end points come from a line for the same
 * side, or a Hermite B-spline. A corner pass then reads or copies corner positions, depending on
 * which neighbouring sides were referenced. Each locally built side is then registered in the body
 * data's iso curve list as a reversed clone. GetEdgeId maps a side index through the three sense
 * bits read here.
 */
using System;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCIsoNurbs : APRCCompressedFace
	{
		/// <summary>
		/// Shared by all instances and only ever incremented, so the number in the log label counts
		/// every IsoNurbs read so far.
		/// </summary>
		public static int isoNurbsCount;

		public bool OrientationSurfaceWithShell { get; private set; }
		public bool OrientationLoopWithSurface { get; private set; }
		public bool[] SenseArray { get; private set; }
		public PRCCompressedNurbs CompressedNurbs { get; private set; }
		public bool[] IsReferenced { get; private set; }
		public uint[] ReferenceIndex { get; private set; }
		public PRCCompressedCircle CompressedCircle { get; private set; }
		public APRCCompressedCurve[] TrimCurves { get; private set; }

		public PRCIsoNurbs( PRCCompressedShell pShell ) : base( 7, pShell ) { }

		internal static PRCIsoNurbs Read( PRCReader prcReader, PRCCompressedShell pShell, bool pReadType = true )
		{
            if (pReadType && prcReader.ReadCompressedEntityType() != 7u)
            {
                return null;
            }

            PRCIsoNurbs isoNurbs = new PRCIsoNurbs( pShell );
            isoNurbs.m_iCount = isoNurbsCount++;
			prcReader.Indent( "IsoNurbs " + isoNurbs.m_iCount );

			isoNurbs.OrientationSurfaceWithShell = prcReader.ReadBoolean( "OrientationSurfaceWithShell" );
			isoNurbs.OrientationLoopWithSurface = prcReader.ReadBoolean( "OrientationLoopWithSurface" );
			// The three sense bits are read in index order; GetEdgeId uses them.
			isoNurbs.SenseArray = new[] {
				prcReader.ReadBoolean( "Sense[0]" ),
				prcReader.ReadBoolean( "Sense[1]" ),
				prcReader.ReadBoolean( "Sense[2]" )
			};

			isoNurbs.CompressedNurbs = PRCCompressedNurbs.Read( prcReader, pShell.CyrariaData, true );

			isoNurbs.IsReferenced = new bool[4];
			isoNurbs.ReferenceIndex = new uint[4];
			isoNurbs.TrimCurves = new APRCCompressedCurve[4];
			// Any failure while building the four sides is logged to the reader's output, then
			// rethrown unchanged with `throw;`.
			try
			{
                for (int i = 0; i < 4; i++)
                {
					prcReader.WriteString( "___isotrimcurve " + i.ToString() );
					isoNurbs.IsReferenced[i] = prcReader.ReadBoolean( "IsReferenced" );
					if( isoNurbs.IsReferenced[i] )
					{
						// The index width comes from the shell data's ReferenceBitCount, so it
						// must already be set before any referenced side is read.
						isoNurbs.ReferenceIndex[i] = prcReader.ReadUnsignedIntegerWithVariableBitNumber( pShell.CyrariaData.ReferenceBitCount, "ReferenceIndex[" + i + "]" );
						isoNurbs.TrimCurves[i] = pShell.CyrariaData.BodyData.GetCurve( isoNurbs.ReferenceIndex[i] );
						prcReader.WriteString( "Curve[" + isoNurbs.ReferenceIndex[i] + "]: " + isoNurbs.TrimCurves[i].ToString() );
					}
					else
					{
						if( !prcReader.ReadBoolean( "isoBoundary" ) )
						{
							if( prcReader.ReadBoolean( "isCircle" ) )
							{
								PRCCompressedLine line = new PRCCompressedLine( isoNurbs, i );
								// The circle receives the end points of a line built for the same
								// side as its start and end data.
								isoNurbs.TrimCurves[i] = PRCCompressedCircle.Read( prcReader, pShell.CyrariaData.BodyData, true, true, true, isoNurbs.OrientationSurfaceWithShell, false, new PRCStartEndData(line.Start, line.End) );
							}
                            else
                            {
                                isoNurbs.TrimCurves[i] = new PRCCompressedLine(isoNurbs, i);
                            }
						}
						else
						{
							isoNurbs.TrimCurves[i] = new PRCCompressedBSplineHermite( isoNurbs, i );
						}
					}
				}
			}
			catch( Exception exception )
			{
                prcReader.WriteString(exception.Message);
                throw;
            }

            // startIndex runs from 3 to 6, giving corner pairs (3,0), (0,1), (1,2), (2,3). Only a
            // corner between two locally built sides reads a vertex from the stream, so how much
            // is consumed depends on the reference bits. Where both sides are referenced, nothing
            // is read or changed.
            for (int startIndex = 3; startIndex < 7; ++startIndex)
            {
                int start = startIndex % 4;
                int end = (startIndex + 1) % 4;
                if (!isoNurbs.IsReferenced[start] && !isoNurbs.IsReferenced[end])
                {
                    var vertex = PRCCompressedVertex.Read(prcReader, pShell.CyrariaData.BodyData, true);
                    var position = vertex.Position;
                    // One position is shared by two sides: with start 3 and end 0,
                    // TrimCurves[3].Start and TrimCurves[0].End both become the new vertex.
                    isoNurbs.TrimCurves[start].Start = position;
                    prcReader.WriteString("set trimcurves[" + start + "].Start to new vertex");
                    isoNurbs.TrimCurves[end].End = position;
                    prcReader.WriteString("set trimcurves[" + end + "].End to new vertex");
                }
                else if (!isoNurbs.IsReferenced[start] && isoNurbs.IsReferenced[end])
                {
                    // A referenced neighbour's endpoint is copied, so no vertex is read for this
                    // corner.
                    isoNurbs.TrimCurves[start].Start = isoNurbs.TrimCurves[end].End;
                    prcReader.WriteString("set trimcurves[" + start + "].Start to trimcurves[" + end + "].End");
                }
                else if (isoNurbs.IsReferenced[start] && !isoNurbs.IsReferenced[end])
                {
                    isoNurbs.TrimCurves[end].End = isoNurbs.TrimCurves[start].Start;
                    prcReader.WriteString("set trimcurves[" + end + "].End to trimcurves[" + start + "].Start");
                }
            }

			for( int i = 0; i < 4; ++i )
			{
				if( isoNurbs.TrimCurves[i] != null && !isoNurbs.IsReferenced[i] )
				{
					// The list receives a reversed clone, while TrimCurves keeps the unreversed
					// side; referenced sides are already stored and are skipped.
					int curveIndex = pShell.CyrariaData.BodyData.AddIsoCurve( isoNurbs.TrimCurves[i].GetReversedClone() );
					prcReader.WriteString( "New Curve[" + curveIndex + "]: " + isoNurbs.TrimCurves[i] );
				}
			}

			prcReader.Dedent( "IsoNurbs " + isoNurbs.m_iCount );
			return isoNurbs;
		}

		/// <summary>
		/// Depends on SenseArray, so it is valid only after Read. Indices 1 and 3 swap when
		/// Sense[2] is false, Sense[1] adds 2 and Sense[0] adds 1, both modulo 4. With senses
		/// {true, false, false}, index 1 becomes 3 and then 0. Values outside 0 to 3 skip the
		/// switch but are still rotated.
		/// </summary>
		public int GetEdgeId( int pIndex )
		{
			int edgeId = pIndex;
			switch( pIndex )
			{
				case 0: edgeId = 0; break;
				case 1: edgeId = SenseArray[2] ? 1 : 3; break;
				case 2: edgeId = 2; break;
				case 3: edgeId = SenseArray[2] ? 3 : 1; break;
			}

			if( SenseArray[1] ) edgeId = ( edgeId + 2 ) % 4;
			if( SenseArray[0] ) edgeId = ( edgeId + 1 ) % 4;

		    return edgeId;
		}

	}
}
