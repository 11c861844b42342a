/*
 * Reads an IFCDIMENSIONPAIR entity, a subtype of IfcDraughtingCalloutRelationship with no
 * attributes of its own. For a reference the static factory moves position past exactly one token.
 * For a full entity it moves past the type name and its list, so the caller can read the next
 * attribute directly after.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionPair : IfcDraughtingCalloutRelationship
	{
		public IfcDimensionPair(int index = - 1) : base(index) { }
		
		public IfcDimensionPair(IFCObjectReference objectReference) : base(objectReference) { }
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDimensionPairFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // The comparison is exact, so the text GetType returns must match this upper-case
            // name.
            if (typeText == "IFCDIMENSIONPAIR")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionPair(new IFCObjectReference(reference));
                }
            }

            // When the token was neither the type name nor a reference, this same token is
            // examined as the list.
            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDimensionPair(index);
            position ++;

	        var dummy1 = 0;
            results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

            return results;
        }

		/// <summary>
		/// There are no members of its own to resolve; a null dictionary stops before the base
		/// class is called.
		/// </summary>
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
