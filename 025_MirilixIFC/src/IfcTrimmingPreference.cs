/*
 * Converts the IFC trimming preference tokens (.CARTESIAN., .PARAMETER., .UNSPECIFIED.) to and
 * from a C# enum. GenerateIfcTrimmingPreferenceFromEntityTokenList reads one value at a shared
 * token position and advances it. The value may be wrapped in an IFCTRIMMINGPREFERENCE list, given
 * as a reference index, or written bare. For a list or a bare token it delegates to
 * GenerateMembersFromEntityTokens, which parses the text with String2EnumType. EnumType2String
 * gives the dotted text back for output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC { 
    // ENUM TYPE
    public class IfcTrimmingPreference : IFCBasicObject {
        /// <summary>
        /// UNSPECIFIED is a real IFC constant and is distinct from EMPTY_STRING, which only marks
        /// null, empty or unmatched text.
        /// </summary>
        public enum IfcTrimmingPreferenceEnum { CARTESIAN, PARAMETER, UNSPECIFIED, EMPTY_STRING };
        public IfcTrimmingPreferenceEnum Value { get; set; }
        //Constructor
        public IfcTrimmingPreference(Int32 index = -1) : base(index) { Value = IfcTrimmingPreferenceEnum.EMPTY_STRING; }
        /// <summary>
        /// Placeholder for a referenced instance. Its Value remains EMPTY_STRING.
        /// </summary>
        public IfcTrimmingPreference(IFCObjectReference objectReference) : base(objectReference) { Value = IfcTrimmingPreferenceEnum.EMPTY_STRING; }
        /// <summary>
        /// Parses the given text at construction: ".parameter." yields PARAMETER, and "PARAMETER"
        /// without dots yields EMPTY_STRING.
        /// </summary>
        public IfcTrimmingPreference(string enumTypeName, Int32 index = -1) : base(index) { Value = String2EnumType(enumTypeName); }
        //Populate this type with data
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Uses exactly one token once the base members are read, so position ends one past the
            // constant.
            Value = String2EnumType(entityTokens[position ++].EntityTokenBuffer);
        }
        //Returns an entity based on the current position, and increments the position to point to the next element in the token list.  Implement as static function
        public static IFCBasicObject GenerateIfcTrimmingPreferenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1) {
            if((entityTokens == null) || (position >= entityTokens.Count)) return null;
            // An optional-marked token gives null and uses one token.
            if(entityTokens[position].IsOptional()) { position ++; return null; }
            IfcTrimmingPreference newIfcTrimmingPreference = new IfcTrimmingPreference(index);
            string nextEntityTokenName = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(nextEntityTokenName); 
            // Typed form: two outer tokens are used, the name and its list, and the constant is
            // read from the list's first child.
            if(type == "IFCTRIMMINGPREFERENCE") {
                position ++;
                IFCEntityTokenList subList = entityTokens[position] as IFCEntityTokenList;
                // If the type name is not followed by a list, null is returned with position one
                // past the name.
                if(subList == null) return null;
                int anotherpos = 0;
                newIfcTrimmingPreference.GenerateMembersFromEntityTokens(subList.Children, ref anotherpos);
                position ++;
            }
            else {
                int objTokenIndex = IFCDataTransformation.GetReferenceIndex(nextEntityTokenName);
                // Any non-negative reference index returns a placeholder holding only the index,
                // and the instance created above is discarded.
                if(objTokenIndex >= 0) { position ++; return new IfcTrimmingPreference(new IFCObjectReference(objTokenIndex)); }
                // Otherwise the current token is parsed in place as a bare constant such as
                // .CARTESIAN..
                newIfcTrimmingPreference.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return newIfcTrimmingPreference;
        }
        // Convert a string that represents an enum constant in IFC to an enum type
        public static IfcTrimmingPreferenceEnum String2EnumType(string enumTypeName) {
            IfcTrimmingPreferenceEnum enumTypeResult = IfcTrimmingPreferenceEnum.EMPTY_STRING;
            // Normalising with Trim and ToUpperInvariant makes " .cartesian. " match
            // ".CARTESIAN.". Null and empty input go straight to the default case.
            if(!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch(enumTypeName) {
                case "." + "CARTESIAN" + ".": enumTypeResult = IfcTrimmingPreferenceEnum.CARTESIAN; break;
                case "." + "PARAMETER" + ".": enumTypeResult = IfcTrimmingPreferenceEnum.PARAMETER; break;
                case "." + "UNSPECIFIED" + ".": enumTypeResult = IfcTrimmingPreferenceEnum.UNSPECIFIED; break;
                // Any unmatched text, including names without their surrounding dots, gives
                // EMPTY_STRING rather than an error.
                default: enumTypeResult = IfcTrimmingPreferenceEnum.EMPTY_STRING; break;
            }
            return enumTypeResult;
        }
        // Convert an enum in IFC to the string that represents enum
        public static string EnumType2String(IfcTrimmingPreferenceEnum enumTypeConstant) {
            if(enumTypeConstant == IfcTrimmingPreferenceEnum.EMPTY_STRING) return string.Empty;
            // For the named constants the output round-trips: CARTESIAN becomes ".CARTESIAN.",
            // which String2EnumType parses back to CARTESIAN.
            string enumTypeName = "." + Enum.GetName(typeof(IfcTrimmingPreferenceEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
