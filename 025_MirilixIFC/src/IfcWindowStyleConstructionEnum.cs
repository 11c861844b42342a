/*
 * Wraps one window construction enumeration value read from the token stream and converts between
 * its dotted text form and the nested enum. String2EnumType and EnumType2String map text such as
 * .WOOD. to WOOD and back, with EMPTY_STRING standing for no value. The static factory accepts
 * three token shapes: the type name followed by a list holding the value, a reference that becomes
 * a placeholder, or the bare dotted value parsed in place.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcWindowStyleConstructionEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the sentinel for absent or unrecognized text, and it is the only member
        /// that EnumType2String turns into an empty string.
        /// </summary>
        public enum IfcWindowStyleConstructionEnumEnum
        {
            ALUMINIUM = 0,
            HIGH_GRADE_STEEL = 1,
            STEEL = 2,
            WOOD = 3,
            ALUMINIUM_WOOD = 4,
            PLASTIC = 5,
            OTHER_CONSTRUCTION = 6,
            NOTDEFINED = 7,
            EMPTY_STRING = 8
        }
        public static IfcWindowStyleConstructionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWindowStyleConstructionEnumEnum returnType = IfcWindowStyleConstructionEnumEnum.EMPTY_STRING;
            // Null or empty input skips normalization and falls to the default case. Other input
            // is trimmed and upper-cased, so " .wood. " becomes .WOOD. and maps to WOOD. WOOD
            // without the surrounding dots matches no case and yields EMPTY_STRING.
            if (string.IsNullOrEmpty(enumTypeName) == false)
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".ALUMINIUM.":
                    returnType = IfcWindowStyleConstructionEnumEnum.ALUMINIUM;
                    break;
                case ".HIGH_GRADE_STEEL.":
                    returnType = IfcWindowStyleConstructionEnumEnum.HIGH_GRADE_STEEL;
                    break;
                case ".STEEL.":
                    returnType = IfcWindowStyleConstructionEnumEnum.STEEL;
                    break;
                case ".WOOD.":
                    returnType = IfcWindowStyleConstructionEnumEnum.WOOD;
                    break;
                case ".ALUMINIUM_WOOD.":
                    returnType = IfcWindowStyleConstructionEnumEnum.ALUMINIUM_WOOD;
                    break;
                case ".PLASTIC.":
                    returnType = IfcWindowStyleConstructionEnumEnum.PLASTIC;
                    break;
                case ".OTHER_CONSTRUCTION.":
                    returnType = IfcWindowStyleConstructionEnumEnum.OTHER_CONSTRUCTION;
                    break;
                case ".NOTDEFINED.":
                    returnType = IfcWindowStyleConstructionEnumEnum.NOTDEFINED;
                    break;
                default:
                    returnType = IfcWindowStyleConstructionEnumEnum.EMPTY_STRING;
                    break;
            }
            return returnType;
        }
        public static string EnumType2String(IfcWindowStyleConstructionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcWindowStyleConstructionEnumEnum.EMPTY_STRING)
                return string.Empty;
            else
            {
                // Enum.GetName gives the member name, so STEEL becomes .STEEL. An integer cast to
                // the enum with no named member gives null, which concatenates to two dots.
                string returnStr = "." + Enum.GetName(typeof(IfcWindowStyleConstructionEnumEnum), enumTypeConstant) + ".";
                return returnStr;
            }
        }
        /// <summary>
        /// Only the text constructor parses a value; the other two start Value at EMPTY_STRING
        /// until members are read.
        /// </summary>
        public IfcWindowStyleConstructionEnum(int index = -1) : base(index) { Value = IfcWindowStyleConstructionEnumEnum.EMPTY_STRING; }
		public IfcWindowStyleConstructionEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcWindowStyleConstructionEnumEnum.EMPTY_STRING; }
		public IfcWindowStyleConstructionEnum(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); }

		public IfcWindowStyleConstructionEnumEnum Value
        {
            get; set;
        }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Consumes exactly one token, after whatever the base consumes, and advances position
            // past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcWindowStyleConstructionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { ++position; return null; /* no object */ }
            // Created before the token shape is known; the reference branch discards it and
            // returns a placeholder instead.
            IfcWindowStyleConstructionEnum enumType = new IfcWindowStyleConstructionEnum(index);
            string enumTypeStr = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(enumTypeStr);
            if (typeStr == "IFCWINDOWSTYLECONSTRUCTIONENUM")
            {
                // The typed form spans two tokens, the type name and a list, so position advances
                // once before reading the list and once after. If the second token is not a list,
                // null is returned with position left pointing at it.
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null) return null;
                int tempPos = 0;
                enumType.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPos);
                ++position;
            }
            else
            {
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(enumTypeStr);
				if(referenceIndex >= 0)
				{
                    ++position;
					return new IfcWindowStyleConstructionEnum(new IFCObjectReference(referenceIndex));
				}
				// Neither typed nor a reference: the current token is taken as the dotted value
				// and consumed in place.
				enumType.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return enumType;
        }
	}
}
