/*
 * Builds an ellipse profile object from parsed entity tokens, then swaps its two semi-axis
 * placeholders for the objects they refer to. The static factory looks at the token at the current
 * position and treats it as an omitted value, an inline typed entity, a reference to another
 * entity, or a bare attribute list. For full entities it passes the child tokens to
 * GenerateMembersFromEntityTokens, where the base class reads the inherited attributes before
 * SemiAxis1 and SemiAxis2. ResolveReferences looks indices up in a dictionary of parsed objects,
 * so it has to run after parsing has filled that dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcEllipseProfileDef : IfcParameterizedProfileDef
    {
        public IfcEllipseProfileDef(int index = -1)
            : base(index)
        {

        }

        public IfcEllipseProfileDef(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

		/// <summary>
		/// Holds either a parsed value or, right after parsing, a reference placeholder that
		/// ResolveReferences swaps for the indexed object.
		/// </summary>
		public IfcPositiveLengthMeasure SemiAxis1 { get; set; }
		public IfcPositiveLengthMeasure SemiAxis2 { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null.");
                return;
            }

            // Inherited attributes come first in the token list, so the base reads them and leaves
            // position on this type's first attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Both axes share one cursor and are read in token order, so swapping these two lines
			// would assign each axis the other's token.
			SemiAxis1 = (IfcPositiveLengthMeasure) IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
			SemiAxis2 = (IfcPositiveLengthMeasure) IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static IFCBasicObject GenerateIfcEllipseProfileDefFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            string sourceText = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(sourceText);
            // An inline typed entity is a type-name token followed by a token list of its
            // attributes, so stepping over the name lands on that list.
            if (entityTypeName == "IFCELLIPSEPROFILEDEF")
            {
                position = position + 1;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
                if (refIndex >= 0)
                {
                    position = position + 1;
                    return new IfcEllipseProfileDef(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
            if (mergedEntityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
                return null;
            }

            IfcEllipseProfileDef newObject = new IfcEllipseProfileDef(index);
            position = position + 1;
            int newPosition = 0;
            newObject.GenerateMembersFromEntityTokens(mergedEntityTokens.Children, ref newPosition);
            return newObject;
        }

        #region Reference Resolution

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                System.Diagnostics.Trace.TraceWarning("objectDictionary is null.");
                return;
            }

            base.ResolveReferences(objectDictionary);
            int refIndex = 0;
			// A placeholder whose index is in the dictionary becomes the stored object, or null if
			// that object is not an IfcPositiveLengthMeasure, because of the as cast. A
			// select-type placeholder is rebuilt from the index and resolves itself, and an
			// unknown index clears the axis.
			if (SemiAxis1 != null && SemiAxis1.IsReference())
			{
				refIndex = SemiAxis1.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!SemiAxis1.IsSelectType())
					{
						SemiAxis1 = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						SemiAxis1 = new IfcPositiveLengthMeasure(refIndex);
						SemiAxis1.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					SemiAxis1 = null;
				}
			}

			if (SemiAxis2 != null && SemiAxis2.IsReference())
			{
				refIndex = SemiAxis2.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!SemiAxis2.IsSelectType())
					{
						SemiAxis2 = objectDictionary[refIndex] as IfcPositiveLengthMeasure;
					}
					else
					{
						SemiAxis2 = new IfcPositiveLengthMeasure(refIndex);
						SemiAxis2.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					SemiAxis2 = null;
				}
			}
        }
        #endregion
    }
}
