/*
 * Converts the IFC transition-code tokens (.DISCONTINUOUS., .CONTINUOUS., .CONTSAMEGRADIENT.,
 * .CONTSAMEGRADIENTSAMECURVATURE.) to and from a C# enum.
 * GenerateIfcTransitionCodeFromEntityTokenList reads one value at a shared token position and
 * advances it. The value can be wrapped in an IFCTRANSITIONCODE list, given as a reference index,
 * or given as a bare token. For a list or a bare token, GenerateMembersFromEntityTokens hands the
 * token text to String2EnumType. EnumType2String writes the dotted form back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENUM TYPE
    public class IfcTransitionCode : IFCBasicObject {
        /// <summary>
        /// Unlike many IFC enumerations this one has no USERDEFINED or NOTDEFINED member.
        /// EMPTY_STRING marks text that matched nothing.
        /// </summary>
        public enum IfcTransitionCodeEnum { DISCONTINUOUS, CONTINUOUS, CONTSAMEGRADIENT, CONTSAMEGRADIENTSAMECURVATURE, EMPTY_STRING };
        public IfcTransitionCodeEnum Value { get; set; }
        //Constructor
        public IfcTransitionCode(Int32 index = -1) : base(index) { Value = IfcTransitionCodeEnum.EMPTY_STRING; }
        public IfcTransitionCode(IFCObjectReference objectReference) : base(objectReference) { Value = IfcTransitionCodeEnum.EMPTY_STRING; }
        /// <summary>
        /// Parses the given text at construction: ".continuous." yields CONTINUOUS, and null yields
        /// EMPTY_STRING.
        /// </summary>
        public IfcTransitionCode(string enumTypeName, Int32 index = -1) : base(index) { Value = String2EnumType(enumTypeName); }
        //Populate this type with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Uses exactly one token after the base members and stores its parsed constant. A
            // token that matches no case leaves Value at EMPTY_STRING rather than failing.
            Value = String2EnumType(entityTokens[position ++].EntityTokenBuffer);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTransitionCodeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            // An optional-marked token produces null and uses one token, so the caller's next
            // attribute starts at the following token.
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            IfcTransitionCode newIfcTransitionCode = new IfcTransitionCode(index);
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // Typed form: the name token is skipped, the following list's children are parsed from
            // index 0, and the list is skipped, so two outer tokens are used in total.
            if(type == "IFCTRANSITIONCODE") {
                position ++;
                IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
                // A missing list after the type name returns null, with position left one past the
                // name.
                if(subList == null) return null;
                int anotherpos = 0;
                newIfcTransitionCode.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
                position ++;
            }
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                // Any non-negative reference index returns a placeholder that carries only the
                // index, and one token is used.
                if(objTokenIndex >= 0) { position ++; return new IfcTransitionCode(new IFCObjectReference(objTokenIndex)); }
                // For a bare token such as .DISCONTINUOUS., the value is read in place from the
                // outer list.
                newIfcTransitionCode.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return newIfcTransitionCode;
        }
        // Convert a string that represents an enum constant in IFC to an enum type
        public static IfcTransitionCodeEnum String2EnumType(string enumTypeName) {
            IfcTransitionCodeEnum enumTypeResult = IfcTransitionCodeEnum.EMPTY_STRING;
            // The text is normalised before matching, so " .contsamegradient. " becomes
            // ".CONTSAMEGRADIENT.".
            if(!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Each case label is an exact whole-string match, so ".CONTSAMEGRADIENT." and
            // ".CONTSAMEGRADIENTSAMECURVATURE." never collide even though one begins with the
            // other.
            switch(enumTypeName) {
                case "." + "DISCONTINUOUS" + ".": enumTypeResult = IfcTransitionCodeEnum.DISCONTINUOUS; break;
                case "." + "CONTINUOUS" + ".": enumTypeResult = IfcTransitionCodeEnum.CONTINUOUS; break;
                case "." + "CONTSAMEGRADIENT" + ".": enumTypeResult = IfcTransitionCodeEnum.CONTSAMEGRADIENT; break;
                case "." + "CONTSAMEGRADIENTSAMECURVATURE" + ".": enumTypeResult = IfcTransitionCodeEnum.CONTSAMEGRADIENTSAMECURVATURE; break;
                default: enumTypeResult = IfcTransitionCodeEnum.EMPTY_STRING; break;
            }
            return enumTypeResult;
        }
        // Convert an enum in IFC to the string that represents enum
        public static string EnumType2String(IfcTransitionCodeEnum enumTypeConstant) {
            // EMPTY_STRING has no IFC spelling, so it becomes an empty string instead of
            // ".EMPTY_STRING.".
            if(enumTypeConstant == IfcTransitionCodeEnum.EMPTY_STRING) return string.Empty;
            string enumTypeName = "." + Enum.GetName(typeof(IfcTransitionCodeEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
