/*
 * Holds one ramp type enumeration value parsed from IFC entity tokens. The static factory decides
 * between an optional marker, a typed wrapper with a nested token list, a numeric reference and an
 * inline value, then delegates the actual read to GenerateMembersFromEntityTokens, which reads one
 * token and converts it with String2EnumType. EnumType2String is the inverse: an EMPTY_STRING
 * value writes nothing, and any other member writes its name between dots. The text is normalised
 * before lookup, so " .half_turn_ramp. " yields HALF_TURN_RAMP, and writing that back gives
 * ".HALF_TURN_RAMP.".
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRampTypeEnum : IFCBasicObject
    {
        // member definition
        public IfcRampTypeEnumEnum Value { get; set; }

        public enum IfcRampTypeEnumEnum
        {
            STRAIGHT_RUN_RAMP,
            TWO_STRAIGHT_RUN_RAMP,
            QUARTER_TURN_RAMP,
            TWO_QUARTER_TURN_RAMP,
            HALF_TURN_RAMP,
            SPIRAL_RAMP,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Not an IFC spelling; this marks "no value", both for unmatched text and for freshly
            /// constructed or reference-only instances.
            /// </summary>
            EMPTY_STRING,
        }

        public IfcRampTypeEnum(int index = -1) : base(index)
        {
            Value = IfcRampTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Used for reference placeholders; Value stays EMPTY_STRING because the real value lives
        /// in the referenced object.
        /// </summary>
        public IfcRampTypeEnum(Data.IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcRampTypeEnumEnum.EMPTY_STRING;
        }
        
        public IfcRampTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
                
        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Order matters: base members come first in the token stream, and this type's single
            // token follows them. position++ consumes it even when the text matches nothing.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // ifc model always uses enum instead of referencing another enum instance
            Value = IfcRampTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcRampTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // optional member, skip it and return null
            if (entityTokens[position].IsOptional())
            {
                // An optional marker stands for a missing attribute; it is consumed so the
                // caller's next read lines up with the following attribute.
                ++position;
                return null;
            }

            IfcRampTypeEnum member = new IfcRampTypeEnum(index);

            // for some developers' designs, ifc model inheritance use nested structure to represent member values.
            string typeString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeString);
            // Wrapped form such as IFCRAMPTYPEENUM(.SPIRAL_RAMP.): the value is read from the list
            // children with a separate sub-position, so the outer position only moves past the
            // type token and the list.
            if (type == "IFCRAMPTYPEENUM")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null;

                int subPosition = 0;
                member.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                ++position;
            }
            else // try to resolve by reference or string/value
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                // A non-negative index from GetReferenceIndex is taken as a reference; the
                // placeholder is returned instead of member, which is discarded.
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    return new IfcRampTypeEnum(new Data.IFCObjectReference(referenceIndex));
                }
                else
                {
                    // Bare value path: the token at position itself is the dotted enum text, and
                    // parsing advances the shared position.
                    member.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return member;
        }

        // transform a string to a c# enum value
        public static IfcRampTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcRampTypeEnumEnum enumType = IfcRampTypeEnumEnum.EMPTY_STRING;

            // Trimming and upper-casing only happen for non-empty text; null goes to the default
            // case unchanged.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".STRAIGHT_RUN_RAMP.":
                    enumType = IfcRampTypeEnumEnum.STRAIGHT_RUN_RAMP;
                    break;
                case ".TWO_STRAIGHT_RUN_RAMP.":
                    enumType = IfcRampTypeEnumEnum.TWO_STRAIGHT_RUN_RAMP;
                    break;
                case ".QUARTER_TURN_RAMP.":
                    enumType = IfcRampTypeEnumEnum.QUARTER_TURN_RAMP;
                    break;
                case ".TWO_QUARTER_TURN_RAMP.":
                    enumType = IfcRampTypeEnumEnum.TWO_QUARTER_TURN_RAMP;
                    break;
                case ".HALF_TURN_RAMP.":
                    enumType = IfcRampTypeEnumEnum.HALF_TURN_RAMP;
                    break;
                case ".SPIRAL_RAMP.":
                    enumType = IfcRampTypeEnumEnum.SPIRAL_RAMP;
                    break;
                case ".USERDEFINED.":
                    enumType = IfcRampTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcRampTypeEnumEnum.NOTDEFINED;
                    break;
                // Covers misspellings and values without surrounding dots as well as null or empty
                // text.
                default:
                    enumType = IfcRampTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        // transform a c# enum value to string
        public static string EnumType2String(IfcRampTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcRampTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Enum.GetName returns the member's identifier, so enum names must match the IFC
            // spellings exactly for output to parse again.
            string enumString = @"." + System.Enum.GetName(typeof(IfcRampTypeEnumEnum), enumTypeConstant) + @".";
            return enumString;
        }
    }
}
