/*
 * Reads an IFCDIMENSIONCALLOUTRELATIONSHIP entity from parsed tokens. It adds no attributes of its
 * own, so reading members and resolving references both fall to IfcDraughtingCalloutRelationship.
 * The static factory returns a placeholder holding only the index when the token is a reference.
 * Otherwise it builds a full object from the list token that follows the type name.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionCalloutRelationship : IfcDraughtingCalloutRelationship
	{
		public IfcDimensionCalloutRelationship(int index = - 1) : base(index) { }
		
		public IfcDimensionCalloutRelationship(IFCObjectReference objectReference) : base(objectReference) { }
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDimensionCalloutRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // A matching type name is skipped so that position lands on the attribute list. If the
            // token is neither that name nor a reference, position stays where it is and the token
            // itself is tried as the list.
            if (typeText == "IFCDIMENSIONCALLOUTRELATIONSHIP")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionCalloutRelationship(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDimensionCalloutRelationship(index);
            position ++;

	        // The children are indexed from zero, so a separate counter is used here; the outer
	        // position already sits one past the whole list.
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
