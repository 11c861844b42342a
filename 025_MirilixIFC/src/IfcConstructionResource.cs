/*
 * Represents an IFC construction resource, extending IfcResource with a resource identifier, a
 * group, a consumption kind and a base quantity. Parsing runs in two stages. First the static
 * factory picks between null, a reference placeholder and a new instance. Then
 * GenerateMembersFromEntityTokens fills the instance: the base reads its attributes, and these
 * four are read in turn from the same position. ResolveReferences later receives a map from
 * reference index to object and replaces each attribute that is still only a reference.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcConstructionResource : IfcResource
    {
        public IfcConstructionResource(int index = -1) : base(index) { }
        public IfcConstructionResource(IFCObjectReference objectReference) : base(objectReference) { }

        #region IFC Entity Attributes

        /// <summary>
        /// 5) ResourceIdentifier
        /// </summary>
        public IfcIdentifier ResourceIdentifier { get; set; }

        /// <summary>
        /// 6) ResourceGroup
        /// </summary>
        public IfcLabel ResourceGroup { get; set; }

        /// <summary>
        /// 7) ResourceConsumption
        /// </summary>
        public IfcResourceConsumptionEnum ResourceConsumption { get; set; }

        /// <summary>
        /// 8) BaseQuantity
        /// </summary>
        public IfcMeasureWithUnit BaseQuantity { get; set; }
        #endregion

        /// <summary>
        /// Each call advances position past the tokens it uses, so the order here must match the
        /// order of the attributes in the token list. Subclasses call this first and continue
        /// reading where it stops.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // A null factory result, as for an omitted value, leaves the attribute null. The as
            // casts also yield null when the factory returns an object of a different type.
            ResourceIdentifier = IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position) as IfcIdentifier;
            ResourceGroup = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            ResourceConsumption = IfcResourceConsumptionEnum.GenerateIfcResourceConsumptionEnumFromEntityTokenList(entityTokens, ref position) as IfcResourceConsumptionEnum;
            BaseQuantity = IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList(entityTokens, ref position) as IfcMeasureWithUnit;
        }

        /// <summary>
        /// Leaves position after everything it consumed, so a caller can read its next attribute
        /// straight away. When the type name does not match and the reference index is negative,
        /// the current token itself is tried as the attribute list.
        /// </summary>
        public static IFCBasicObject GenerateIfcConstructionResourceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            if (entityTypeName == "IFCCONSTRUCTIONRESOURCE")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcConstructionResource(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            // Only full instances receive the index argument; placeholders are built from the
            // reference alone.
            IfcConstructionResource ifcConstructionResource = new IfcConstructionResource(index);

            position++;

            int nestedPosition = 0;

            ifcConstructionResource.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcConstructionResource;
        }

        /// <summary>
        /// Applies one rule to each attribute. A non-reference value is kept. A reference whose
        /// index is in the map takes the mapped object, or null if that object is of another type.
        /// A select type is rebuilt with the index and resolves itself, and an index not in the map
        /// clears the attribute. For example, a ResourceGroup placeholder pointing at 12 becomes
        /// objectDictionary[12] as IfcLabel if key 12 exists, and null otherwise.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Base attributes are resolved before this class's own attributes.
            base.ResolveReferences(objectDictionary);

            int refNum = 0;

            if (ResourceIdentifier != null)
            {
                if (ResourceIdentifier.IsReference())
                {
                    refNum = ResourceIdentifier.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (ResourceIdentifier.IsSelectType() == false)
                            ResourceIdentifier = objectDictionary[refNum] as IfcIdentifier;
                        else
                        {
                            ResourceIdentifier = new IfcIdentifier(refNum);
                            ResourceIdentifier.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        ResourceIdentifier = null;
                }
            }
            // Each attribute is resolved independently, so a cleared identifier does not stop the
            // group from being resolved.
            if (ResourceGroup != null)
            {
                if (ResourceGroup.IsReference())
                {
                    refNum = ResourceGroup.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (ResourceGroup.IsSelectType() == false)
                            ResourceGroup = objectDictionary[refNum] as IfcLabel;
                        else
                        {
                            ResourceGroup = new IfcLabel(refNum);
                            ResourceGroup.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        ResourceGroup = null;
                }
            }
            if (ResourceConsumption != null)
            {
                if (ResourceConsumption.IsReference())
                {
                    refNum = ResourceConsumption.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (ResourceConsumption.IsSelectType() == false)
                            ResourceConsumption = objectDictionary[refNum] as IfcResourceConsumptionEnum;
                        else
                        {
                            ResourceConsumption = new IfcResourceConsumptionEnum(refNum);
                            ResourceConsumption.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        ResourceConsumption = null;
                }
            }
            if (BaseQuantity != null)
            {
                if (BaseQuantity.IsReference())
                {
                    refNum = BaseQuantity.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (BaseQuantity.IsSelectType() == false)
                            BaseQuantity = objectDictionary[refNum] as IfcMeasureWithUnit;
                        else
                        {
                            BaseQuantity = new IfcMeasureWithUnit(refNum);
                            BaseQuantity.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        BaseQuantity = null;
                }
            }
        }
    }
}
