/*
 * Parses an IFCFLOWSEGMENTTYPE entity into an IfcDistributionFlowElementType subclass that
 * declares no attributes. All attribute parsing and reference resolution fall to the base.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	public class IfcFlowSegmentType : IfcDistributionFlowElementType
    {
		public IfcFlowSegmentType(int index = -1) : base(index)
        {
        }
		public IfcFlowSegmentType(IFCObjectReference objectReference) : base(objectReference)
        {
		}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

		public static IFCBasicObject GenerateIfcFlowSegmentTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			// An optional marker yields null but still advances position past the attribute.
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);

			// A matching type name token is skipped, and the attribute list follows it.
			if (type == "IFCFLOWSEGMENTTYPE")
            {
				position++;
			}
			else
			{
				int idx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				// A reference token gives a placeholder holding just the index.
				if (idx >= 0)
				{
					position++;
					return new IfcFlowSegmentType(new IFCObjectReference(idx));
				}
			}
			// If the current token is not a token list, null is returned.
			if (!(entityTokens[position] is IFCEntityTokenList entityTokenList)) return null;

			IfcFlowSegmentType n_ = new IfcFlowSegmentType(index);
			// The outer position steps over the list. The list's children are parsed from their
			// own index 0.
			position++;
			int pos = 0;
			n_.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
			return n_;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			// A null dictionary returns at once without calling the base.
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
        }
    }
}
