/*
 * Builds an IfcTransportElement from parsed tokens and later links its attribute placeholders to
 * real objects. GenerateIfcTransportElementFromEntityTokenList accepts three inputs: a type-name
 * token followed by an attribute list, a bare attribute list, or a reference index. For a list it
 * hands the children to GenerateMembersFromEntityTokens, which lets the base class read its
 * attributes first and then reads OperationType, CapacityByWeight and CapacityByNumber in that
 * positional order. ResolveReferences runs against a dictionary of already-parsed objects keyed by
 * index, and swaps each attribute that is still a reference for the object it names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENTITY DEFINITION
    public class IfcTransportElement : IfcElement {
        //Constructors
        public IfcTransportElement(Int32 index = -1) : base(index) { }
        /// <summary>
        /// Builds a reference placeholder with none of the three attributes set. It carries only
        /// the index of the object it stands for.
        /// </summary>
        public IfcTransportElement(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcTransportElementTypeEnum OperationType { get; set; }
        public IfcMassMeasure CapacityByWeight { get; set; }
        public IfcCountMeasure CapacityByNumber { get; set; }

        //Populate this entity with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            // Attributes are positional, so the base class's tokens come first and each Generate
            // call below advances position. An optional-marked token makes that attribute null and
            // still uses one token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            OperationType = (IfcTransportElementTypeEnum)IfcTransportElementTypeEnum.GenerateIfcTransportElementTypeEnumFromEntityTokenList(entityTokens, ref position);
            CapacityByWeight = (IfcMassMeasure)IfcMassMeasure.GenerateIfcMassMeasureFromEntityTokenList(entityTokens, ref position);
            CapacityByNumber = (IfcCountMeasure)IfcCountMeasure.GenerateIfcCountMeasureFromEntityTokenList(entityTokens, ref position);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTransportElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // If the name does not match and the token is not a reference, position stays put and
            // the current token itself must be the attribute list.
            if(type == "IFCTRANSPORTELEMENT")
                position ++;
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                if(objTokenIndex >= 0) { position ++; return new IfcTransportElement(new IFCObjectReference(objTokenIndex)); }
            }
            IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
            if(subList == null) return null;
            IfcTransportElement newIfcTransportElement = new IfcTransportElement(index);
            // Only the list token is used from the outer list. Its children are walked with
            // anotherpos, so position moves by exactly one however many attributes the list holds.
            // A missing list returns null before this step.
            position ++;
            int anotherpos = 0;
            newIfcTransportElement.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
            return newIfcTransportElement;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) return;
            // The base attributes are resolved first, then each of this class's three attributes
            // in turn.
            base.ResolveReferences(objectDictionary);
            Int32 refIndex = 0;
            if (OperationType != null && OperationType.IsReference()) {
                refIndex = OperationType.ObjectReference.ReferenceIndex;
                // A reference whose index is absent from the dictionary clears the attribute to
                // null.
                if(objectDictionary.ContainsKey(refIndex)) {
                    // A non-select attribute is replaced by the dictionary object. The as cast
                    // yields null if that object is of another type. A select-type attribute is
                    // instead rebuilt with the index and resolved against the same dictionary.
                    if(!OperationType.IsSelectType()) OperationType = objectDictionary[refIndex] as IfcTransportElementTypeEnum;
                    else { OperationType = new IfcTransportElementTypeEnum(refIndex); OperationType.ResolveReferences(objectDictionary); }
                }
                else OperationType = null;
            }
            if (CapacityByWeight != null && CapacityByWeight.IsReference()) {
                refIndex = CapacityByWeight.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    if(!CapacityByWeight.IsSelectType()) CapacityByWeight = objectDictionary[refIndex] as IfcMassMeasure;
                    else { CapacityByWeight = new IfcMassMeasure(refIndex); CapacityByWeight.ResolveReferences(objectDictionary); }
                }
                else CapacityByWeight = null;
            }
            // CapacityByNumber follows the same rule. Attributes that were parsed directly rather
            // than as references are left untouched.
            if (CapacityByNumber != null && CapacityByNumber.IsReference()) {
                refIndex = CapacityByNumber.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    if(!CapacityByNumber.IsSelectType()) CapacityByNumber = objectDictionary[refIndex] as IfcCountMeasure;
                    else { CapacityByNumber = new IfcCountMeasure(refIndex); CapacityByNumber.ResolveReferences(objectDictionary); }
                }
                else CapacityByNumber = null;
            }
        }
    }
}
