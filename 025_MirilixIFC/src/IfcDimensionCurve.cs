/*
 * Reads an IFCDIMENSIONCURVE entity, which adds nothing to IfcAnnotationCurveOccurrence, so the
 * base class handles all attributes and references. The factory checks the token at position for
 * the type name or a reference. A reference gives a placeholder that holds only the index. A type
 * name must be followed by a list whose children become the members.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionCurve : IfcAnnotationCurveOccurrence
	{
		public IfcDimensionCurve(int index = - 1) : base(index) { }
		
		public IfcDimensionCurve(IFCObjectReference objectReference) : base(objectReference) { }
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDimensionCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			// An omitted attribute is consumed and reported as null, so the caller can go on to
			// read the next attribute.
			if (entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			}

			var type = entityTokens[position].EntityTokenBuffer;

            var typeText = IFCDataTransformation.GetType(type);
            if (typeText == "IFCDIMENSIONCURVE")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionCurve(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            // For input with the type name at position 0 and its list at position 1, position ends
            // at 2 once the object is created here.
            var results = new IfcDimensionCurve(index);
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
