/*
 * Builds an IfcTransportElementType entity from parsed tokens and later resolves its single
 * attribute, PredefinedType. The static Generate method accepts a type-name token followed by a
 * list, a bare list, or a reference index. It parses list children with a separate counter, so the
 * outer position always moves past the whole list. ResolveReferences must run once all objects are
 * in the index-keyed dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENTITY DEFINITION
    public class IfcTransportElementType : IfcElementType {
        //Constructors
        public IfcTransportElementType(Int32 index = -1) : base(index) { }
        public IfcTransportElementType(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Parsed after every base-class attribute, so it is the last positional attribute of this
        /// entity's list.
        /// </summary>
        public IfcTransportElementTypeEnum PredefinedType { get; set; }

        //Populate this entity with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            // The base class must read its tokens first. Otherwise PredefinedType would be read
            // from a base attribute's token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            PredefinedType = (IfcTransportElementTypeEnum)IfcTransportElementTypeEnum.GenerateIfcTransportElementTypeEnumFromEntityTokenList(entityTokens, ref position);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTransportElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // A matching type name is skipped so the next token is the attribute list. Without the
            // name, the current token is taken as the list.
            if(type == "IFCTRANSPORTELEMENTTYPE")
                position ++;
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                if(objTokenIndex >= 0) { position ++; return new IfcTransportElementType(new IFCObjectReference(objTokenIndex)); }
            }
            // If the token at position is not a list, null is returned and position is not
            // advanced past it.
            IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
            if(subList == null) return null;
            IfcTransportElementType newIfcTransportElementType = new IfcTransportElementType(index);
            position ++;
            int anotherpos = 0;
            newIfcTransportElementType.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
            return newIfcTransportElementType;
        }
        public override void ResolveReferences(Dictionary<Int32, IFCBasicObject> objectDictionary) {
            if (objectDictionary == null) return;
            // Base-class references are resolved before PredefinedType.
            base.ResolveReferences(objectDictionary);
            Int32 refIndex = 0;
            if (PredefinedType != null && PredefinedType.IsReference()) {
                refIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(refIndex)) {
                    // The as cast yields null when the dictionary entry is of another type. A
                    // missing index also ends with PredefinedType set to null.
                    if(!PredefinedType.IsSelectType()) PredefinedType = objectDictionary[refIndex] as IfcTransportElementTypeEnum;
                    else { PredefinedType = new IfcTransportElementTypeEnum(refIndex); PredefinedType.ResolveReferences(objectDictionary); }
                }
                else PredefinedType = null;
            }
        }
    }
}
