/*
 * Stores combustion product properties of a material: a specific heat capacity and three ratio
 * measures, read after whatever IfcMaterialProperties consumes. Each attribute is parsed in order
 * from the entity's child tokens by the generator of its measure type. Any attribute written as a
 * reference stays a placeholder until ResolveReferences looks its index up in the object
 * dictionary. The generator handles the type name, reference tokens and bare token lists in the
 * same way as the other entity classes here.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProductsOfCombustionProperties : IfcMaterialProperties
    {
        public IfcSpecificHeatCapacityMeasure SpecificHeatCapacity { get; set; }
        public IfcPositiveRatioMeasure N20Content { get; set; }
        public IfcPositiveRatioMeasure COContent { get; set; }
        public IfcPositiveRatioMeasure CO2Content { get; set; }
        public IfcProductsOfCombustionProperties(int index = -1) : base(index)
        {
        }
        public IfcProductsOfCombustionProperties(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            // Base members come first, so the four reads below start wherever the material
            // properties leave position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Each generator consumes one attribute token, or one optional marker that yields
            // null. The four properties therefore map to consecutive attributes: heat capacity,
            // then N20Content, COContent and CO2Content.
            this.SpecificHeatCapacity = (IfcSpecificHeatCapacityMeasure)IfcSpecificHeatCapacityMeasure.GenerateIfcSpecificHeatCapacityMeasureFromEntityTokenList(entityTokens, ref position, -1);
            this.N20Content = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position, -1);
            this.COContent = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position, -1);
            this.CO2Content = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position, -1);
        }
        public static IFCBasicObject GenerateIfcProductsOfCombustionPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCPRODUCTSOFCOMBUSTIONPROPERTIES")
            {
                // Skips the type name; the attribute list is expected at the next position.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A non-negative index marks a reference, which is returned as a placeholder
                // holding only that index.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProductsOfCombustionProperties(new IFCObjectReference(referenceIndex));
                }
            }
            // Reached after the type name or for a bare token. Only a token list produces an
            // object, and any other token gives null.
            IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (iFCEntityTokenList == null)
            {
                return null;
            }
            IfcProductsOfCombustionProperties ifcProductsOfCombustionProperties = new IfcProductsOfCombustionProperties(index);
            position++;
            int childPosition = 0;
            // The children are parsed with their own counter, while the outer position has already
            // moved past the list.
            ifcProductsOfCombustionProperties.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
            return ifcProductsOfCombustionProperties;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // Base properties are resolved before the four below.
            base.ResolveReferences(objectDictionary);
            // Each property is resolved on its own with the same steps. The index is looked up,
            // and the stored object is taken if the field is not a select type. Otherwise a new
            // object is built from the index and resolves itself. If the index is unknown, the
            // field is cleared.
            int referenceIndex = 0;
            if (this.SpecificHeatCapacity != null && this.SpecificHeatCapacity.IsReference())
            {
                referenceIndex = this.SpecificHeatCapacity.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.SpecificHeatCapacity.IsSelectType())
                    {
                        // The as-cast yields null when the stored object is of another type.
                        this.SpecificHeatCapacity = (objectDictionary[referenceIndex] as IfcSpecificHeatCapacityMeasure);
                    }
                    else
                    {
                        this.SpecificHeatCapacity = new IfcSpecificHeatCapacityMeasure(referenceIndex);
                        this.SpecificHeatCapacity.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown index clears the field instead of leaving an unresolved
                    // placeholder.
                    this.SpecificHeatCapacity = null;
                }
            }
            if (this.N20Content != null && this.N20Content.IsReference())
            {
                referenceIndex = this.N20Content.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.N20Content.IsSelectType())
                    {
                        this.N20Content = (objectDictionary[referenceIndex] as IfcPositiveRatioMeasure);
                    }
                    else
                    {
                        this.N20Content = new IfcPositiveRatioMeasure(referenceIndex);
                        this.N20Content.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.N20Content = null;
                }
            }
            if (this.COContent != null && this.COContent.IsReference())
            {
                referenceIndex = this.COContent.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.COContent.IsSelectType())
                    {
                        this.COContent = (objectDictionary[referenceIndex] as IfcPositiveRatioMeasure);
                    }
                    else
                    {
                        this.COContent = new IfcPositiveRatioMeasure(referenceIndex);
                        this.COContent.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    this.COContent = null;
                }
            }
            // CO2Content is the last property, so the returns below end the method after it
            // without skipping anything.
            if (this.CO2Content != null && this.CO2Content.IsReference())
            {
                referenceIndex = this.CO2Content.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!this.CO2Content.IsSelectType())
                    {
                        this.CO2Content = (objectDictionary[referenceIndex] as IfcPositiveRatioMeasure);
                        return;
                    }
                    // Select-type branch: a new object is built from the index and resolved
                    // against the same dictionary.
                    this.CO2Content = new IfcPositiveRatioMeasure(referenceIndex);
                    this.CO2Content.ResolveReferences(objectDictionary);
                    return;
                }
                else
                {
                    this.CO2Content = null;
                }
            }
        }
    }
}
