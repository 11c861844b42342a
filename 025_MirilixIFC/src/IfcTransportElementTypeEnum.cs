/*
 * Converts the IFC transport element kinds (.ELEVATOR., .ESCALATOR., .MOVINGWALKWAY.,
 * .USERDEFINED., .NOTDEFINED.) to and from a C# enum. IfcTransportElement.OperationType and
 * IfcTransportElementType.PredefinedType both read it through
 * GenerateIfcTransportElementTypeEnumFromEntityTokenList. That method takes one value from a
 * shared token position: wrapped in an IFCTRANSPORTELEMENTTYPEENUM list, as a reference index, or
 * bare. It returns null for optional or malformed input. String2EnumType does the text matching,
 * and EnumType2String writes the dotted form back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENUM TYPE
    public class IfcTransportElementTypeEnum : IFCBasicObject {
        /// <summary>
        /// EMPTY_STRING is the fallback for null, empty or unknown text and maps back to an empty
        /// string.
        /// </summary>
        public enum IfcTransportElementTypeEnumEnum { ELEVATOR, ESCALATOR, MOVINGWALKWAY, USERDEFINED, NOTDEFINED, EMPTY_STRING };
        public IfcTransportElementTypeEnumEnum Value { get; set; }
        //Constructor
        public IfcTransportElementTypeEnum(Int32 index = -1) : base(index) { Value = IfcTransportElementTypeEnumEnum.EMPTY_STRING; }
        /// <summary>
        /// Placeholder for a referenced instance. Value stays EMPTY_STRING, and an owning entity's
        /// ResolveReferences replaces the placeholder with the dictionary object.
        /// </summary>
        public IfcTransportElementTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcTransportElementTypeEnumEnum.EMPTY_STRING; }
        public IfcTransportElementTypeEnum(string enumTypeName, Int32 index = -1) : base(index) { Value = String2EnumType(enumTypeName); }
        //Populate this type with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Uses one token after the base members. For example, ".ESCALATOR." sets Value to
            // ESCALATOR and moves position forward by one.
            Value = String2EnumType(entityTokens[position ++].EntityTokenBuffer);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTransportElementTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            // An optional-marked token yields null, which the owning entity stores as an absent
            // attribute, and uses one token.
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            IfcTransportElementTypeEnum newIfcTransportElementTypeEnum = new IfcTransportElementTypeEnum(index);
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // Typed form: the name and its list use two outer tokens, and the single constant
            // inside the list is read from child index 0.
            if(type == "IFCTRANSPORTELEMENTTYPEENUM") {
                position ++;
                IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
                // Returns null with position one past the type name when no list follows it.
                if(subList == null) return null;
                int anotherpos = 0;
                newIfcTransportElementTypeEnum.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
                position ++;
            }
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                // A reference index of 0 or more returns a placeholder and uses one token. The
                // instance created above is discarded.
                if(objTokenIndex >= 0) { position ++; return new IfcTransportElementTypeEnum(new IFCObjectReference(objTokenIndex)); }
                // A bare token such as .MOVINGWALKWAY. is read directly from the outer list.
                newIfcTransportElementTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return newIfcTransportElementTypeEnum;
        }
        // Convert a string that represents an enum constant in IFC to an enum type
        public static IfcTransportElementTypeEnumEnum String2EnumType(string enumTypeName) {
            IfcTransportElementTypeEnumEnum enumTypeResult = IfcTransportElementTypeEnumEnum.EMPTY_STRING;
            // Normalisation lets " .elevator. " match ".ELEVATOR.". Null and empty input skip it
            // and reach the default case.
            if(!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch(enumTypeName) {
                case "." + "ELEVATOR" + ".": enumTypeResult = IfcTransportElementTypeEnumEnum.ELEVATOR; break;
                case "." + "ESCALATOR" + ".": enumTypeResult = IfcTransportElementTypeEnumEnum.ESCALATOR; break;
                case "." + "MOVINGWALKWAY" + ".": enumTypeResult = IfcTransportElementTypeEnumEnum.MOVINGWALKWAY; break;
                case "." + "USERDEFINED" + ".": enumTypeResult = IfcTransportElementTypeEnumEnum.USERDEFINED; break;
                case "." + "NOTDEFINED" + ".": enumTypeResult = IfcTransportElementTypeEnumEnum.NOTDEFINED; break;
                // Any text without the surrounding dots, or with an unknown name, gives
                // EMPTY_STRING.
                default: enumTypeResult = IfcTransportElementTypeEnumEnum.EMPTY_STRING; break;
            }
            return enumTypeResult;
        }
        // Convert an enum in IFC to the string that represents enum
        public static string EnumType2String(IfcTransportElementTypeEnumEnum enumTypeConstant) {
            if(enumTypeConstant == IfcTransportElementTypeEnumEnum.EMPTY_STRING) return string.Empty;
            // The round trip holds for the named constants: MOVINGWALKWAY becomes
            // ".MOVINGWALKWAY.", and String2EnumType maps that back to MOVINGWALKWAY.
            string enumTypeName = "." + Enum.GetName(typeof(IfcTransportElementTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
