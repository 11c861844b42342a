/*
 * Represents an IFC conversion based unit, adding a Name label and a ConversionFactor
 * measure-with-unit to what IfcNamedUnit parses. GenerateMembersFromEntityTokens reads the base
 * attributes, then the label, then the factor, each from the position the previous read left. The
 * static factory supplies that position inside an attribute list, or returns null or a reference
 * placeholder instead. ResolveReferences takes a map from reference index to parsed object and
 * replaces either attribute that is still a reference.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml.Serialization;

namespace Mirilix.IFC
{
    public class IfcConversionBasedUnit : IfcNamedUnit
    {
        public IfcConversionBasedUnit(int index = -1) : base(index) { }
        public IfcConversionBasedUnit(IFCObjectReference objectReference) : base(objectReference) { }

        #region IFC Entity Attributes

        /// <summary>
        /// 3) Name, IfcLabel
        /// </summary>
        public IfcLabel Name { get; set; }

        /// <summary>
        /// 4) ConversionFactor
        /// </summary>
        public IfcMeasureWithUnit ConversionFactor { get; set; }
        #endregion

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The order is base first, then Name, then ConversionFactor; swapping these calls
            // would assign tokens to the wrong attributes.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Name = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;
            ConversionFactor = IfcMeasureWithUnit.GenerateIfcMeasureWithUnitFromEntityTokenList(entityTokens, ref position) as IfcMeasureWithUnit;
        }

        /// <summary>
        /// An optional token is consumed and gives null, and a non-negative reference index gives a
        /// placeholder carrying only that index. Otherwise the attributes come from the list token
        /// after the type name, or from the current token if there is no type name.
        /// </summary>
        public static IFCBasicObject GenerateIfcConversionBasedUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            if (entityTypeName == "IFCCONVERSIONBASEDUNIT")
                position++;
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcConversionBasedUnit(new IFCObjectReference(objectRefernceNumber));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcConversionBasedUnit ifcConversionBasedUnit = new IfcConversionBasedUnit(index);

            // Steps over the list token in the outer sequence; its children are read with their
            // own counter, starting at 0.
            position++;

            int nestedPosition = 0;

            ifcConversionBasedUnit.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);

            return ifcConversionBasedUnit;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // Base attributes are resolved before Name and ConversionFactor.
            base.ResolveReferences(objectDictionary);

            int refNum = 0;

            if (Name != null)
            {
                if (Name.IsReference())
                {
                    refNum = Name.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (Name.IsSelectType() == false)
                            Name = objectDictionary[refNum] as IfcLabel;
                        else
                        {
                            Name = new IfcLabel(refNum);
                            Name.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        Name = null;
                }
            }
            // Resolved independently of Name by the same rule. It takes the mapped object if the
            // index is present and of the right type, rebuilds a select type that then resolves
            // itself, and becomes null if the index is missing. For example, a factor placeholder
            // for 7 with no key 7 leaves ConversionFactor null.
            if (ConversionFactor != null)
            {
                if (ConversionFactor.IsReference())
                {
                    refNum = ConversionFactor.ObjectReference.ReferenceIndex;
                    if (objectDictionary.ContainsKey(refNum))
                    {
                        if (ConversionFactor.IsSelectType() == false)
                            ConversionFactor = objectDictionary[refNum] as IfcMeasureWithUnit;
                        else
                        {
                            ConversionFactor = new IfcMeasureWithUnit(refNum);
                            ConversionFactor.ResolveReferences(objectDictionary);
                        }
                    }
                    else
                        ConversionFactor = null;
                }
            }
        }
    }
}
