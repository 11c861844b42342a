/*
 * Reads a topological vertex stored as several points and reduces it to a single position, their
 * average, which edges use as an end point.
 */
using Mirilix.PRC.Content.Data;
using DradeZa.PDFGraphics3D;
using SlimDX;
using DradeZa.Annotations;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using System.Drawing;

namespace Mirilix.PRC.Types.Topology
{
	public class PRCTopoMultipleVertex : APRCTopo
	{
		private PRCBaseTopology _BaseTopology;

		public PRCBaseTopology BaseTopology
		{
			get { return _BaseTopology; }
			private set { _BaseTopology = value; }
		}

		private Vector3 _Position;

		public Vector3 Position
		{
			get { return _Position; }
			private set { _Position = value; }
		}

		public PRCTopoMultipleVertex()
			: base(PRCConstants.PRC_TYPE_TOPO_MultipleVertex, false) { }

		internal static PRCTopoMultipleVertex ReadPRCTopoMultipleVertex(PRCReader pReader, bool readType = true)
		{
			if (readType && pReader.ReadUnsignedInteger("multiplevertextype") != PRCConstants.PRC_TYPE_TOPO_MultipleVertex)
				return null;

			pReader.Indent("MultipleVertex");
			PRCTopoMultipleVertex MultipleVertex = new PRCTopoMultipleVertex();

			MultipleVertex.BaseTopology = PRCBaseTopology.ReadPRCBaseTopology(pReader);

			// Each point is read and added to a running sum in turn; the position is that sum
			// scaled by 1 / pointCount, so the points (0,0,0) and (2,4,6) give (1,2,3).
			uint pointCount = pReader.ReadUnsignedInteger("Point Count");
            Vector3 sum = SlimDX.Vector3.Zero;
			for(int i = 0; i < pointCount; i++)
            {
                sum += PRCVector3d.Read(pReader, "points[" + i + "]").GetAsVector3();
            }

            // The average is computed in single-precision Vector3, not in the PRCVector3d the
            // points were read as.
            MultipleVertex.Position = SlimDX.Vector3.Multiply(sum, 1.0f / pointCount);
				pReader.Dedent("MultipleVertex");

			return MultipleVertex;
		}

		public override string ToString()
		{
			return "TopoMultipleVertex: " + this.Position;
		}
	}       
}
