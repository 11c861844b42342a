/*
 * Turns an IFCDIMENSIONCURVEDIRECTEDCALLOUT token sequence into an object whose attributes all
 * come from IfcDraughtingCallout. Parsing runs in two passes. First the static factory builds
 * objects, leaving references as IFCObjectReference placeholders. Later ResolveReferences receives
 * a dictionary of parsed objects keyed by index and hands it to the base class.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionCurveDirectedCallout : IfcDraughtingCallout
	{
		public IfcDimensionCurveDirectedCallout(int index = - 1) : base(index) { }
		
		public IfcDimensionCurveDirectedCallout(IFCObjectReference objectReference) : base(objectReference) { }
		
		/// <summary>
		/// Attributes come entirely from the base class, read in its order from the list it is
		/// given.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDimensionCurveDirectedCalloutFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (typeText == "IFCDIMENSIONCURVEDIRECTEDCALLOUT")
            {
                position ++;
            }
            else
            {
                // A non-negative result marks the token as a reference, and the placeholder is
                // returned after consuming only that one token.
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionCurveDirectedCallout(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDimensionCurveDirectedCallout(index);
            position ++;

	        var dummy1 = 0;
            results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

            return results;
        }

		/// <summary>
		/// A null dictionary returns at once, before the base class sees it.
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
