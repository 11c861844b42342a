/*
 * Parses an IFCFLOWMETERTYPE entity into an IfcFlowControllerType subclass that adds one
 * PredefinedType attribute, read after the inherited ones. The factory returns null for optional
 * or malformed input, a placeholder for a reference token, or a parsed object. ResolveReferences
 * later swaps a placeholder PredefinedType for the object it points to.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	public class IfcFlowMeterType : IfcFlowControllerType
    {
		public IfcFlowMeterType(int index = -1) : base(index)
        {
        }
		public IfcFlowMeterType(IFCObjectReference objectReference) : base(objectReference)
        {
		}
		public IfcFlowMeterTypeEnum PredefinedType { get; set; }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) return;
			// Attributes are positional, so the base reads the inherited ones first and
			// PredefinedType is the token after them.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			PredefinedType = (IfcFlowMeterTypeEnum)IfcFlowMeterTypeEnum.GenerateIfcFlowMeterTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

		public static IFCBasicObject GenerateIfcFlowMeterTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);

			if (type == "IFCFLOWMETERTYPE")
            {
				position++;
			}
			else
			{
				int idx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (idx >= 0)
				{
					position++;
					return new IfcFlowMeterType(new IFCObjectReference(idx));
				}
			}
			// Both typed and untyped entities must now sit on an attribute token list. Anything
			// else yields null.
			if (!(entityTokens[position] is IFCEntityTokenList entityTokenList)) return null;

			IfcFlowMeterType n_ = new IfcFlowMeterType(index);
			position++;
			int pos = 0;
			n_.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
			return n_;
		}
		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null) return;
			base.ResolveReferences(objectDictionary);
			int idx = 0;
			// Only a placeholder is looked up. A PredefinedType parsed inline is left as it is.
			if (PredefinedType != null && PredefinedType.IsReference())
            {
				idx = PredefinedType.ObjectReference.ReferenceIndex;
				// Example: a placeholder for index 42 becomes dictionary object 42. It becomes
				// null if 42 is absent or is not an IfcFlowMeterTypeEnum.
				if (objectDictionary.ContainsKey(idx))
                {					
					if (!PredefinedType.IsSelectType())
						PredefinedType = objectDictionary[idx] as IfcFlowMeterTypeEnum;
					else
					{
						// For a select type, a new object built with the index is resolved against
						// the same dictionary.
						PredefinedType = new IfcFlowMeterTypeEnum(idx);
						PredefinedType.ResolveReferences(objectDictionary);
					}
				}
                else PredefinedType = null;
            }				
		}
    }
}
