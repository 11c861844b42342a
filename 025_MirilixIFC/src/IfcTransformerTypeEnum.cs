/*
 * Converts the dotted IFC tokens for transformer kinds (.CURRENT., .FREQUENCY., .VOLTAGE.,
 * .USERDEFINED., .NOTDEFINED.) into a C# enum value, and converts the value back to text. During
 * parsing the entry point is GenerateIfcTransformerTypeEnumFromEntityTokenList. It reads one value
 * at a shared token position, in one of three forms: wrapped as IFCTRANSFORMERTYPEENUM(...), given
 * as a reference index, or written bare. It leaves the position just past what it used.
 * GenerateMembersFromEntityTokens and String2EnumType turn the token into the value, and
 * EnumType2String gives the text form for output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENUM TYPE
    public class IfcTransformerTypeEnum : IFCBasicObject {
        /// <summary>
        /// EMPTY_STRING is not an IFC constant. It is the result for null, empty or unrecognised
        /// text, and EnumType2String turns it into an empty string.
        /// </summary>
        public enum IfcTransformerTypeEnumEnum { CURRENT, FREQUENCY, VOLTAGE, USERDEFINED, NOTDEFINED, EMPTY_STRING };
        public IfcTransformerTypeEnumEnum Value { get; set; }
        //Constructor
        public IfcTransformerTypeEnum(Int32 index = -1) : base(index) { Value = IfcTransformerTypeEnumEnum.EMPTY_STRING; }
        /// <summary>
        /// Builds a placeholder that stands for another instance by index. Its Value stays
        /// EMPTY_STRING, so the real constant lives on the object it points to.
        /// </summary>
        public IfcTransformerTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcTransformerTypeEnumEnum.EMPTY_STRING; }
        public IfcTransformerTypeEnum(string enumTypeName, Int32 index = -1) : base(index) { Value = String2EnumType(enumTypeName); }
        //Populate this type with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The base members are read first, then exactly one token is read as the constant and
            // position moves past it. The list is not bounds-checked here, so a token must exist
            // at position.
            Value = String2EnumType(entityTokens[position ++].EntityTokenBuffer);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTransformerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            // An optional-marked token means the value is absent: the token is used up and null is
            // returned.
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            IfcTransformerTypeEnum newIfcTransformerTypeEnum = new IfcTransformerTypeEnum(index);
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // This is the typed form, a type-name token followed by a list token. Both tokens are
            // used, and the list's children are parsed with their own counter from 0, so the outer
            // position ends two past where it started.
            if(type == "IFCTRANSFORMERTYPEENUM") {
                position ++;
                IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
                // If no list follows the type name, null is returned with position already one
                // past the name.
                if(subList == null) return null;
                int anotherpos = 0;
                newIfcTransformerTypeEnum.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
                position ++;
            }
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                // A reference index of 0 or more yields a placeholder and uses one token. The
                // instance built above is then discarded.
                if(objTokenIndex >= 0) { position ++; return new IfcTransformerTypeEnum(new IFCObjectReference(objTokenIndex)); }
                // Otherwise the current token itself is read as the bare constant, for example
                // .VOLTAGE. written directly as an attribute.
                newIfcTransformerTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return newIfcTransformerTypeEnum;
        }
        // Convert a string that represents an enum constant in IFC to an enum type
        public static IfcTransformerTypeEnumEnum String2EnumType(string enumTypeName) {
            IfcTransformerTypeEnumEnum enumTypeResult = IfcTransformerTypeEnumEnum.EMPTY_STRING;
            // Trimming and upper-casing make matching ignore spacing and case: " .voltage. "
            // becomes ".VOLTAGE." and maps to VOLTAGE. Null and empty input skip this step and
            // reach the default case.
            if(!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // The dots are part of each case label, so "CURRENT" without them gives EMPTY_STRING.
            switch(enumTypeName) {
                case "." + "CURRENT" + ".": enumTypeResult = IfcTransformerTypeEnumEnum.CURRENT; break;
                case "." + "FREQUENCY" + ".": enumTypeResult = IfcTransformerTypeEnumEnum.FREQUENCY; break;
                case "." + "VOLTAGE" + ".": enumTypeResult = IfcTransformerTypeEnumEnum.VOLTAGE; break;
                case "." + "USERDEFINED" + ".": enumTypeResult = IfcTransformerTypeEnumEnum.USERDEFINED; break;
                case "." + "NOTDEFINED" + ".": enumTypeResult = IfcTransformerTypeEnumEnum.NOTDEFINED; break;
                default: enumTypeResult = IfcTransformerTypeEnumEnum.EMPTY_STRING; break;
            }
            return enumTypeResult;
        }
        // Convert an enum in IFC to the string that represents enum
        public static string EnumType2String(IfcTransformerTypeEnumEnum enumTypeConstant) {
            if(enumTypeConstant == IfcTransformerTypeEnumEnum.EMPTY_STRING) return string.Empty;
            // Enum.GetName supplies the member name, so FREQUENCY becomes ".FREQUENCY.", which
            // String2EnumType maps back to FREQUENCY.
            string enumTypeName = "." + Enum.GetName(typeof(IfcTransformerTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
