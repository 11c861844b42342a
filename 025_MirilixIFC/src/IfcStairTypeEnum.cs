/*
 * Wraps one IFC stair-type enumeration value and converts it between the dotted token text, such
 * as ".SPIRAL_STAIR.", and the nested enum. GenerateIfcStairTypeEnumFromEntityTokenList reads from
 * a shared token list at a position passed by ref. Every path that consumes input advances that
 * position, so the caller can go on to read the next attribute. It builds either a reference-only
 * object for a reference token or a filled object whose Value comes from String2EnumType.
 * EnumType2String writes the value back in the same dotted form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcStairTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the fallback for empty, null or unknown text and has no dotted spelling.
        /// </summary>
        public enum IfcStairTypeEnumEnum
        {
        STRAIGHT_RUN_STAIR,
			TWO_STRAIGHT_RUN_STAIR,
			QUARTER_WINDING_STAIR,
			QUARTER_TURN_STAIR,
			HALF_WINDING_STAIR,
			HALF_TURN_STAIR,
			TWO_QUARTER_WINDING_STAIR,
			TWO_QUARTER_TURN_STAIR,
			THREE_QUARTER_WINDING_STAIR,
			THREE_QUARTER_TURN_STAIR,
			SPIRAL_STAIR,
			DOUBLE_RETURN_STAIR,
			CURVED_RUN_STAIR,
			TWO_CURVED_RUN_STAIR,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
        }
        public IfcStairTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Both of these constructors start at EMPTY_STRING; the reference one holds only the
        /// index, to be resolved later.
        /// </summary>
        public IfcStairTypeEnum(int index = -1) : base(index) { Value = IfcStairTypeEnumEnum.EMPTY_STRING; }
        public IfcStairTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcStairTypeEnumEnum.EMPTY_STRING; }

        public IfcStairTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Base members are read first, then exactly one token is consumed as the enum text.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcStairTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            // An optional-value token is skipped by one position and yields null.
            if (entityTokens[position].IsOptional()) { position += 1; return null; }
            IfcStairTypeEnum obj = new IfcStairTypeEnum(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCSTAIRTYPEENUM")
            {
                // In the typed form the type-name token is followed by a token list whose children
                // hold the value, so two tokens are consumed. If the next token is not a list,
                // null comes back with position already past the type name.
                position += 1;
                IFCEntityTokenList subEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (subEntityTokenList == null) return null;

                int subPosition = 0;
                obj.GenerateMembersFromEntityTokens(subEntityTokenList.Children, ref subPosition);

                position += 1;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position += 1;
                    // A reference token becomes a reference-only object, and the object made above
                    // is dropped.
                    return new IfcStairTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // Otherwise the value sits directly at position and is parsed in place.
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }
        public static IfcStairTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcStairTypeEnumEnum enumType = IfcStairTypeEnumEnum.EMPTY_STRING;
            // Trimming and upper-casing make "  .spiral_stair. " match ".SPIRAL_STAIR."; a null
            // string skips this step and falls to default.
            if (!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".STRAIGHT_RUN_STAIR.": enumType = IfcStairTypeEnumEnum.STRAIGHT_RUN_STAIR; break;
                case ".TWO_STRAIGHT_RUN_STAIR.": enumType = IfcStairTypeEnumEnum.TWO_STRAIGHT_RUN_STAIR; break;
                case ".QUARTER_WINDING_STAIR.": enumType = IfcStairTypeEnumEnum.QUARTER_WINDING_STAIR; break;
                case ".QUARTER_TURN_STAIR.": enumType = IfcStairTypeEnumEnum.QUARTER_TURN_STAIR; break;
                case ".HALF_WINDING_STAIR.": enumType = IfcStairTypeEnumEnum.HALF_WINDING_STAIR; break;
                case ".HALF_TURN_STAIR.": enumType = IfcStairTypeEnumEnum.HALF_TURN_STAIR; break;
                case ".TWO_QUARTER_WINDING_STAIR.": enumType = IfcStairTypeEnumEnum.TWO_QUARTER_WINDING_STAIR; break;
                case ".TWO_QUARTER_TURN_STAIR.": enumType = IfcStairTypeEnumEnum.TWO_QUARTER_TURN_STAIR; break;
                case ".THREE_QUARTER_WINDING_STAIR.": enumType = IfcStairTypeEnumEnum.THREE_QUARTER_WINDING_STAIR; break;
                case ".THREE_QUARTER_TURN_STAIR.": enumType = IfcStairTypeEnumEnum.THREE_QUARTER_TURN_STAIR; break;
                case ".SPIRAL_STAIR.": enumType = IfcStairTypeEnumEnum.SPIRAL_STAIR; break;
                case ".DOUBLE_RETURN_STAIR.": enumType = IfcStairTypeEnumEnum.DOUBLE_RETURN_STAIR; break;
                case ".CURVED_RUN_STAIR.": enumType = IfcStairTypeEnumEnum.CURVED_RUN_STAIR; break;
                case ".TWO_CURVED_RUN_STAIR.": enumType = IfcStairTypeEnumEnum.TWO_CURVED_RUN_STAIR; break;
                case ".USERDEFINED.": enumType = IfcStairTypeEnumEnum.USERDEFINED; break;
                case ".NOTDEFINED.": enumType = IfcStairTypeEnumEnum.NOTDEFINED; break;
                default: enumType = IfcStairTypeEnumEnum.EMPTY_STRING; break;
            }
            return enumType;
        }
        public static string EnumType2String(IfcStairTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcStairTypeEnumEnum.EMPTY_STRING) return string.Empty;
            // Produces the enum name between dots, so HALF_TURN_STAIR gives ".HALF_TURN_STAIR.",
            // which String2EnumType reads back to the same constant.
            string enumType = '.' + Enum.GetName(typeof(IfcStairTypeEnumEnum), enumTypeConstant) + '.';
            return enumType;
        }
    }
}
