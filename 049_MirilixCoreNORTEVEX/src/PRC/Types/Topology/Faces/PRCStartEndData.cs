/*
 * Reads a start and end position pair, Start first. For a curve trimming a face, each position
 * comes from a compressed vertex read against the body data. Otherwise it comes from a compressed
 * point read with the body data's compressed tolerance.
 */
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCStartEndData
	{
		public BBVector3 Start { get; set; }
		public BBVector3 End { get; set; }

		/// <summary>
		/// Both ends default to the zero vector until Read or the second constructor sets them.
		/// </summary>
		public PRCStartEndData() { this.Start = BBVector3.Zero; this.End = BBVector3.Zero; }
		public PRCStartEndData( BBVector3 pStart, BBVector3 pEnd ) { this.Start = pStart; this.End = pEnd; }

		internal static PRCStartEndData Read( PRCReader prcReader, TopoBodyData pBodyData, bool pCurveTrimmingFace, bool pIsIsoFace )
		{
			prcReader.Indent( "StartEndData" );

			PRCStartEndData data = new PRCStartEndData();

			if( pCurveTrimmingFace )
			{
				// pIsIsoFace is passed to each vertex reader.
				PRCCompressedVertex start = PRCCompressedVertex.Read( prcReader, pBodyData, pIsIsoFace );
				PRCCompressedVertex end = PRCCompressedVertex.Read( prcReader, pBodyData, pIsIsoFace );
				data.Start = start.Position;
				data.End = end.Position;
			}
			else
			{
				PRCCompressedPoint start = PRCCompressedPoint.Read( prcReader, pBodyData.CompressedTolerance );
				PRCCompressedPoint end = PRCCompressedPoint.Read( prcReader, pBodyData.CompressedTolerance );
				data.Start = start.Position;
				data.End = end.Position;
			}
			prcReader.Dedent( "StartEndData" );
			return data;
		}
	}
}
