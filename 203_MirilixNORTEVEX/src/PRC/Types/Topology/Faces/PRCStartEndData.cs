/*
 * Holds a start point and an end point, both zero by default, and reads them from the stream as a
 * pair.
 */
using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{

	public class PRCStartEndData
	{
		public BBVector3 Start { get; set; }
		public BBVector3 End { get; set; }

		public PRCStartEndData()
		{
			Start = BBVector3.Zero;
			End = BBVector3.Zero;
		}

		public PRCStartEndData(BBVector3 pStart, BBVector3 pEnd)
		{
			Start = pStart;
			End = pEnd;
		}

		internal static PRCStartEndData ReadFile(PRCReader pContent, TopoBodyData pBodyData, bool pITmp, bool pIso)
		{
			pContent.Indent("StartEndData");
			PRCStartEndData startEnd = new PRCStartEndData();

			// With pITmp set, both points are read as compressed vertices through the body data
			// with the pIso flag. Otherwise they are read as compressed points using the body
			// data's CompressedTolerance.
			if (pITmp)
			{
				PRCCompressedVertex vStart = PRCCompressedVertex.ReadFile(pContent, pBodyData, pIso);
				PRCCompressedVertex vEnd = PRCCompressedVertex.ReadFile(pContent, pBodyData, pIso);

				startEnd.Start = vStart.Position;
				startEnd.End = vEnd.Position;
			}
			else
			{
				PRCCompressedPoint vStart = PRCCompressedPoint.ReadFile(pContent, pBodyData.CompressedTolerance);
				PRCCompressedPoint vEnd = PRCCompressedPoint.ReadFile(pContent, pBodyData.CompressedTolerance);

				startEnd.Start = vStart.Position;
				startEnd.End = vEnd.Position;
			}
			pContent.Dedent("StartEndData");
			return startEnd;
		}
	}
}
