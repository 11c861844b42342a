/*
 * Reads a topology pointer that either holds an entity inline or refers back to one by id, and
 * resolves it through the context's TopoReferenceDictionary. The typed overloads cast the result
 * and set its parent face or loop; a result of the wrong type yields null.
 */
using System;

using Mirilix.NORTEVEX.PRC.Types;

using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Utility;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{

	public class PRCPtrTopology
	{
		public bool IsReference { get; private set; }

		public APRCTopo ActualEntity { get; private set; }

		public uint EntityId { get; private set; }

		public PRCPtrTopology()
		{
			IsReference = false;
			ActualEntity = null;
			EntityId = 0;
		}

		internal static APRCTopo ReadFile(PRCReader pContent, PRCTopoContext pTopoContext)
		{
			PRCPtrTopology pTopo = new PRCPtrTopology();
			pContent.Indent("PtrTopology");
			pTopo.IsReference = pContent.ReadBoolean("IsReference");
			if (!pTopo.IsReference)
			{
				// Ids start at 1 and are reserved with a null placeholder before the nested read,
				// so any pointer read inside it takes a later id. For example, with 4 entries this
				// entity gets 5 and its first inline child gets 6.
				int id = pTopoContext.TopoReferenceDictionary.Count + 1;
				pTopoContext.TopoReferenceDictionary[id] = null;
				pContent.WriteString("id: " + id);
				pTopo.ActualEntity = APRCTopo.ReadFile(pContent, pTopoContext);
				pTopoContext.TopoReferenceDictionary[id] = pTopo.ActualEntity;
			}
			else
			{
				// The id is read with ReadUnsignedInteger, not with the variable bit width that
				// the compressed readers use.
				pTopo.EntityId = pContent.ReadUnsignedInteger("Index");
			}
			pContent.Dedent("PtrTopology");
			APRCTopo copy = pTopo.GetTopology(pTopoContext);
            if (copy == null) 
                return null;

            return copy;
		}

		internal APRCTopo GetTopology(PRCTopoContext pTopoContext)
		{
			if (IsReference)
			{
				return pTopoContext.TopoReferenceDictionary[(int) EntityId];
			}
			return ActualEntity;
		}

		internal static PRCTopoLoop ReadFile(PRCReader pContent, PRCTopoContext pTopoContext, PRCTopoFace pFace)
		{
			PRCTopoLoop loop = PRCPtrTopology.ReadFile(pContent, pTopoContext) as PRCTopoLoop;
			if (loop != null)
				loop.ParentFace = pFace;
			return loop;
		}

		internal static PRCTopoCoEdge ReadFile(PRCReader pContent, PRCTopoContext pTopoContext, PRCTopoLoop pLoop)
		{
			PRCTopoCoEdge pTopo = PRCPtrTopology.ReadFile(pContent, pTopoContext) as PRCTopoCoEdge;
			if (pTopo != null)
				pTopo.ParentLoop = pLoop;
			return pTopo;
		}
	}
}
