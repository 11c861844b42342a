/*
 * Parses an IFCDISCRETEACCESSORYTYPE entity whose attributes all belong to
 * IfcElementComponentType. The factory checks, in order, for a missing or omitted token, the type
 * name, and a reference. Only a type name or an unrecognised token reaches the list check, and
 * only that path can produce a full object. ResolveReferences runs after parsing and defers wholly
 * to the base class.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDiscreteAccessoryType : IfcElementComponentType
	{
		public IfcDiscreteAccessoryType(int index = - 1) : base(index) { }
		
		public IfcDiscreteAccessoryType(IFCObjectReference objectReference) : base(objectReference) { }
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDiscreteAccessoryTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // The name GetType extracts must match exactly; any other name falls through to the
            // reference test.
            if (typeText == "IFCDISCRETEACCESSORYTYPE")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDiscreteAccessoryType(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                // Null here means the token in list position was not a list, and position is not
                // moved back.
                return null;
            }

            // The caller's index goes only to fully parsed objects, not to reference placeholders.
            var results = new IfcDiscreteAccessoryType(index);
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

		}
	}
}
