/*
 * Parses an IFCDIMENSIONCURVETERMINATOR entity: the IfcTerminatorSymbol attributes followed by one
 * Role value of type IfcDimensionExtentUsage. The factory produces either a reference placeholder
 * or a full object parsed from the attribute list. After every entity has been parsed,
 * ResolveReferences swaps a Role that is only a reference for the object it points to. If the
 * index is not in the dictionary, it drops the Role.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionCurveTerminator : IfcTerminatorSymbol
	{
		public IfcDimensionCurveTerminator(int index = - 1) : base(index) { }
		
		public IfcDimensionCurveTerminator(IFCObjectReference objectReference) : base(objectReference) { }


        public  IfcDimensionExtentUsage Role
        {
            get;
            set;
        }
        
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Role is read right after the base attributes. An omitted token leaves it null, and a
            // bare enum token such as .ORIGIN. is read where it stands.
            Role = IfcDimensionExtentUsage.GenerateIfcDimensionExtentUsageFromEntityTokenList(entityTokens, ref position) as IfcDimensionExtentUsage;

		}
		
        public static IFCBasicObject GenerateIfcDimensionCurveTerminatorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (typeText == "IFCDIMENSIONCURVETERMINATOR")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionCurveTerminator(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDimensionCurveTerminator(index);
            position ++;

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

            // Role
			var dataReference = 0;
            // Only a Role whose IsReference is true is touched; any other Role is left as parsed.
            if (Role != null && Role.IsReference())
            {
				dataReference = Role.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(dataReference))
				{
                    if (!Role.IsSelectType())
                    {
                        // If the dictionary holds an object of another type at this index, the as
                        // cast stores null.
                        Role = objectDictionary[dataReference] as IfcDimensionExtentUsage;
                    }
					else
                    {
                        // For a select type the dictionary object is not used; a fresh
                        // IfcDimensionExtentUsage is built from the index and resolved in turn.
                        Role = new IfcDimensionExtentUsage(dataReference);
						Role.ResolveReferences(objectDictionary);
                    }
				}
                else
                {
                    // An index missing from the dictionary clears Role rather than keeping a
                    // reference that cannot be followed.
                    Role = null;
                }
            }

		}
	}
}
