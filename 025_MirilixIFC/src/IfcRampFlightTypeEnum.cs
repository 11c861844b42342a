/*
 * Wraps the ramp flight type enumeration as a parsed IFC object whose single member is Value. The
 * static factory looks at the token at the caller's position and takes one of four paths: it skips
 * an optional marker, unwraps a typed form whose value sits in a following token list, returns an
 * unresolved reference placeholder, or reads the value inline. The typed, reference and optional
 * paths move the position themselves, while the inline path leaves that to
 * GenerateMembersFromEntityTokens. String2EnumType and EnumType2String convert between the dotted
 * text form and the enum, so ".spiral." parses to SPIRAL and is written back as ".SPIRAL.".
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcRampFlightTypeEnum : IFCBasicObject
    {
        // member definition
        public IfcRampFlightTypeEnumEnum Value { get; set; }

        public enum IfcRampFlightTypeEnumEnum
        {
            STRAIGHT,
            SPIRAL,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Sentinel for absent or unrecognised text. It is also the default set by the index
            /// and reference constructors, and EnumType2String turns it back into an empty string.
            /// </summary>
            EMPTY_STRING,
        }

        public IfcRampFlightTypeEnum(int index = -1) : base(index)
        {
            Value = IfcRampFlightTypeEnumEnum.EMPTY_STRING;
        }

        public IfcRampFlightTypeEnum(Data.IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcRampFlightTypeEnumEnum.EMPTY_STRING;
        }
        
        /// <summary>
        /// Parses the text straight into Value, so an unknown spelling leaves EMPTY_STRING rather
        /// than throwing.
        /// </summary>
        public IfcRampFlightTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
                
        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Base members are consumed first, so the enum token is read wherever the base parse
            // leaves the position; exactly one more token is read, and the position moves on by
            // one.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // ifc model always uses enum instead of referencing another enum instance
            Value = IfcRampFlightTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcRampFlightTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // optional member, skip it and return null
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcRampFlightTypeEnum member = new IfcRampFlightTypeEnum(index);

            // for some developers' designs, ifc model inheritance use nested structure to represent member values.
            string typeString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeString);
            // Typed form: the type token is followed by a token list holding the value. The
            // position moves past the type, the list children are parsed from 0, then the position
            // moves past the list, two tokens in all. If the next token is not a list, null comes
            // back with only the type token consumed.
            if (type == "IFCRAMPFLIGHTTYPEENUM")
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
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    // The placeholder keeps Value at EMPTY_STRING until its reference is resolved.
                    return new IfcRampFlightTypeEnum(new Data.IFCObjectReference(referenceIndex));
                }
                else
                {
                    member.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return member;
        }

        // transform a string to a c# enum value
        public static IfcRampFlightTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcRampFlightTypeEnumEnum enumType = IfcRampFlightTypeEnumEnum.EMPTY_STRING;

            // Null or empty input skips normalisation and falls to the default case. Matching
            // ignores case and surrounding whitespace, but the dots are required, so "STRAIGHT"
            // without them also yields EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".STRAIGHT.":
                    enumType = IfcRampFlightTypeEnumEnum.STRAIGHT;
                    break;
                case ".SPIRAL.":
                    enumType = IfcRampFlightTypeEnumEnum.SPIRAL;
                    break;
                case ".USERDEFINED.":
                    enumType = IfcRampFlightTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcRampFlightTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumType = IfcRampFlightTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        // transform a c# enum value to string
        public static string EnumType2String(IfcRampFlightTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcRampFlightTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            // The member name is wrapped in dots, so USERDEFINED becomes ".USERDEFINED.".
            string enumString = @"." + System.Enum.GetName(typeof(IfcRampFlightTypeEnumEnum), enumTypeConstant) + @".";
            return enumString;
        }
    }
}
