/*
 * Reads an IFCDISTRIBUTIONCHAMBERELEMENT entity, which adds no attributes to
 * IfcDistributionFlowElement. The factory returns null, a placeholder holding only a reference
 * index, or an object whose base attributes come from the list token. In the full form the type
 * name sits at position 0 and the list at position 1, and position ends at 2. ResolveReferences
 * then passes the dictionary of parsed objects to the base class.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDistributionChamberElement : IfcDistributionFlowElement
	{
		public IfcDistributionChamberElement(int index = - 1) : base(index) { }
		
		public IfcDistributionChamberElement(IFCObjectReference objectReference) : base(objectReference) { }
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDistributionChamberElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			}

			var type = entityTokens[position].EntityTokenBuffer;

            var typeText = IFCDataTransformation.GetType(type);
            if (typeText == "IFCDISTRIBUTIONCHAMBERELEMENT")
            {
                position ++;
            }
            else
            {
                // A non-negative index means the token is a reference, and the placeholder
                // consumes only that one token.
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDistributionChamberElement(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDistributionChamberElement(index);
            position ++;

	        // This counter is for the children list, which starts at its own first element.
	        var dummy1 = 0;
            results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

            return results;
        }

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

		}
	}
}
