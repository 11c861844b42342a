/*
 * Reads an IFCDISCRETEACCESSORY entity, which adds nothing to IfcElementComponent. The base class
 * reads the attributes from the entity's list and resolves the references. The factory yields null
 * for a missing, past-the-end, optional or non-list token, and a placeholder for a reference.
 * Otherwise it returns a fully parsed object carrying the caller's index.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDiscreteAccessory : IfcElementComponent
	{
		public IfcDiscreteAccessory(int index = - 1) : base(index) { }
		
		public IfcDiscreteAccessory(IFCObjectReference objectReference) : base(objectReference) { }
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDiscreteAccessoryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				// The omitted token is still consumed so that the next attribute lines up.
				position ++;
				return null;
			}

			var type = entityTokens[position].EntityTokenBuffer;

            var typeText = IFCDataTransformation.GetType(type);
            if (typeText == "IFCDISCRETEACCESSORY")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDiscreteAccessory(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDiscreteAccessory(index);
            position ++;

	        // The inner list is parsed from its own first child, independent of the outer
	        // position.
	        var dummy1 = 0;
            results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

            return results;
        }

		/// <summary>
		/// Resolution happens entirely in the base class; a null dictionary skips it.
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
