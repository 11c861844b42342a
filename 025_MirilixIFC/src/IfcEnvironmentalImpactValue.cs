/*
 * Parses an environmental impact value, adding an impact type label, an impact category enum and a
 * user-defined category label to the attributes inherited from IfcAppliedValue. The factory
 * decides from the token at position whether to return null, a reference placeholder or a fully
 * parsed object. Full parsing reads the base attributes first and then the three own attributes in
 * order. ResolveReferences runs after parsing with the dictionary of parsed objects by index, and
 * it replaces any of the three attributes that is still a placeholder.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcEnvironmentalImpactValue : IfcAppliedValue
    {
        public IfcEnvironmentalImpactValue(int index = -1)
            : base(index)
        {

        }

        public IfcEnvironmentalImpactValue(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

		public IfcLabel ImpactType { get; set; }
		/// <summary>
		/// Parsed with the category enum factory, so a bare token such as ".DISPOSAL." becomes
		/// DISPOSAL.
		/// </summary>
		public IfcEnvironmentalImpactCategoryEnum Category { get; set; }
		public IfcLabel UserDefinedCategory { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("entityTokens is null.");
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// The three own attributes follow the base ones in token order and share one cursor,
			// so reordering these lines would assign tokens to the wrong attributes.
			ImpactType = (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
			Category = (IfcEnvironmentalImpactCategoryEnum) IfcEnvironmentalImpactCategoryEnum.GenerateIfcEnvironmentalImpactCategoryEnumFromEntityTokenList(entityTokens, ref position, -1);
			UserDefinedCategory = (IfcLabel) IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
        }

        public static IFCBasicObject GenerateIfcEnvironmentalImpactValueFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // When the type name matches, position moves onto the following list token, whose
            // children hold the attributes.
            if (entityTypeName == "IFCENVIRONMENTALIMPACTVALUE")
            {
                position = position + 1;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
                if (refIndex >= 0)
                {
                    position = position + 1;
                    return new IfcEnvironmentalImpactValue(new IFCObjectReference(refIndex));
                }
            }

            // This is reached after a matched type name, or when the token is neither a name nor a
            // reference, in which case the token itself is read as the list.
            IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
            if (mergedEntityTokens == null)
            {
                System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
                return null;
            }

            IfcEnvironmentalImpactValue newObject = new IfcEnvironmentalImpactValue(index);
            position = position + 1;
            int newPosition = 0;
            // The children are read with a separate cursor starting at 0, so their count does not
            // affect the outer position.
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
			// Each attribute is handled the same way: a placeholder whose index is found becomes
			// the stored object, or null if that object has another type, and a select type is
			// rebuilt from the index and resolves itself.
			if (ImpactType != null && ImpactType.IsReference())
			{
				refIndex = ImpactType.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!ImpactType.IsSelectType())
					{
						ImpactType = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						ImpactType = new IfcLabel(refIndex);
						ImpactType.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// An unresolvable index leaves ImpactType null instead of keeping a
					// placeholder.
					ImpactType = null;
				}
			}

			if (Category != null && Category.IsReference())
			{
				refIndex = Category.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!Category.IsSelectType())
					{
						// Example: if the entry at the index is an IfcLabel rather than a
						// category, the as cast yields null.
						Category = objectDictionary[refIndex] as IfcEnvironmentalImpactCategoryEnum;
					}
					else
					{
						Category = new IfcEnvironmentalImpactCategoryEnum(refIndex);
						Category.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					Category = null;
				}
			}

			if (UserDefinedCategory != null && UserDefinedCategory.IsReference())
			{
				refIndex = UserDefinedCategory.ObjectReference.ReferenceIndex;
				if(objectDictionary.ContainsKey(refIndex))
				{
					if (!UserDefinedCategory.IsSelectType())
					{
						UserDefinedCategory = objectDictionary[refIndex] as IfcLabel;
					}
					else
					{
						UserDefinedCategory = new IfcLabel(refIndex);
						UserDefinedCategory.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					UserDefinedCategory = null;
				}
			}
        }
        #endregion
    }
}
