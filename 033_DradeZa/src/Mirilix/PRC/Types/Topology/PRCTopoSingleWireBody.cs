using System.Linq;
using Mirilix.PRC.Content.Data;
using DradeZa.Util.ThreeD;
using Mirilix.PRC.Types.Geometry;
using DradeZa.PDFGraphics3D;
using SlimDX.Direct3D9;
using SlimDX;
using Mirilix.PRC.Types.RI;
using Mirilix.PRC.Types.ASM;
using Mirilix.Util.Properties;
using Mirilix.PRC.Types.ASM.Model;

namespace Mirilix.PRC.Types.Topology
{
	/// <summary>
	/// Body holding a single wire, either a wire edge or an edge; at most one of the two is set.
	/// </summary>
	public class PRCTopoSingleWireBody : APRCTopoBody
	{
		private PRCTopoWireEdge _WireEdge;

		public PRCTopoWireEdge WireEdge
		{
			get { return _WireEdge; }
			private set { _WireEdge = value; }
		}

		private PRCTopoEdge _Edge;

		public PRCTopoEdge Edge
		{
			get { return _Edge; }
			private set { _Edge = value; }
		}

		public PRCTopoSingleWireBody()
			: base(PRCConstants.PRC_TYPE_TOPO_SingleWireBody)
		{
			this.WireEdge = null;
			this.Edge = null;
		}

		internal static PRCTopoSingleWireBody ReadPRCTopoSingleWireBody(PRCReader pReader, PRCTopoContext pContext, bool readType)
		{
			if(readType && pReader.ReadUnsignedInteger(null) != PRCConstants.PRC_TYPE_TOPO_SingleWireBody)
				return null;

			pReader.Indent("TopoSingleWireBody");
			PRCTopoSingleWireBody stwb = new PRCTopoSingleWireBody();

			stwb.ReadBase(pReader, pContext); //APRCTopoBody

			// The pointer type is known only after reading, so the value is type-tested before it
			// is stored in the matching property.
			APRCTopo wire = PRCPtrTopology.ReadPRCUnknownPtrTopology(pReader, pContext);
			// we can have either a wireedge or an edge.  also, we don't know if 
			// the cast from APRCTopo to one of these will return null, because it could be assigned to 
			// the other, and the "as" would return null.
			if(wire is PRCTopoWireEdge)
				stwb.WireEdge = wire as PRCTopoWireEdge;
			if(wire is PRCTopoEdge)
				stwb.Edge = wire as PRCTopoEdge;

			pReader.Dedent("TopoSingleWireBody");
			return stwb;
		}

		internal override APart3D BuildPart(Part3DData pData, APRCRepresentationItem pParentRI, PRCProductOccurrence pParentPO)
		{
			// The wire edge is checked first; neither set gives no part.
			if(WireEdge != null)
				return WireEdge.BuildPart(pData);
			else if(Edge != null)
				return Edge.BuildPart(pData);
			else
				return null;
		}
	}
}
