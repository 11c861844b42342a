/*
 * Holds one railing predefined-type value read from an enumerated keyword token such as
 * .HANDRAIL., with EMPTY_STRING standing for anything unrecognized. The static generator accepts
 * three forms: an optional marker gives null, and a reference token gives a placeholder carrying
 * the index. Otherwise the keyword is read either directly at the current position or from a
 * nested list that follows an IFCRAILINGTYPEENUM type name. String2EnumType and EnumType2String
 * convert between keywords and enum members in both directions.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    /// <summary>
    /// Predefinitions within the IfcRailingType, indicating additional information for the reason of having a Railing element.
    /// This information may, e.g., be used to simplify shape representation subtyping.
    /// </summary>
    public class IfcRailingTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// IfcRailingTypeEnum members and strings
        /// </summary>
        public enum IfcRailingTypeEnumEnum
        {
            HANDRAIL,
            GUARDRAIL,
            BALUSTRADE,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING is not a keyword in the token text; String2EnumType returns it for
            /// null, empty or unknown input, and EnumType2String maps it back to an empty string.
            /// </summary>
            EMPTY_STRING
        };

        public IfcRailingTypeEnumEnum Value { get; set; }

        public IfcRailingTypeEnum(int index = -1)
            : base(index)
        {
            // Both non-string constructors start at EMPTY_STRING, so a placeholder or an object
            // not yet parsed reads as empty until a value is set.
            Value = IfcRailingTypeEnumEnum.EMPTY_STRING;
        }

        public IfcRailingTypeEnum(IFCObjectReference objectReference)
            : base(objectReference) 
        {
            Value = IfcRailingTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Constructs from the enumeration type name.
        /// </summary>
        /// <param name="enumTypeName">
        /// Name of the IfcRailingTypeEnum.
        /// </param>
        public IfcRailingTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            // An unrecognized name yields EMPTY_STRING rather than an error.
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // After whatever the base consumes, exactly one token is read as the keyword; position
            // must index an existing token, and the post-increment leaves it on the following
            // attribute.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcRailingTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                // this is an "OPTIONAL" STRING
                position++;
                return null;
            }

            // Created before the type check so the wrapped branch and the direct branch fill the
            // same object.
            IfcRailingTypeEnum IfcRailingTypeEnumObj = new IfcRailingTypeEnum(index);
            string entityString = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityString);
            
            // Wrapped form: the type name is followed by a nested list whose first child is the
            // keyword, and position ends two tokens further on.
            if (typeString == "IFCRAILINGTYPEENUM")
            {
                position++;

                IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
                if (childTokenList == null)
                {
                    return null;
                }

                int childPos = 0;
                IfcRailingTypeEnumObj.GenerateMembersFromEntityTokens(childTokenList.Children, ref childPos);
                position++;
            }
            else 
            {
                // check if the identifier is a reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityString);

                if (refIndex >= 0)
                {
                    position++;
                    return new IfcRailingTypeEnum(new IFCObjectReference(refIndex));
                }

                // Direct form: the current token is the keyword itself, and parsing it moves
                // position one token past it.
                IfcRailingTypeEnumObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return IfcRailingTypeEnumObj;
        }

        /// <summary>
        /// Converts the string to enum type.
        /// </summary>
        /// <param name="enumTypeName">Name of the enum type.</param>
        /// <returns></returns>
        public static IfcRailingTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcRailingTypeEnumEnum enumType = IfcRailingTypeEnumEnum.EMPTY_STRING;

            if (string.IsNullOrEmpty(enumTypeName) == false)
            {
                // Trimming and upper-casing makes the match ignore case and surrounding spaces, so
                // " .handrail. " gives HANDRAIL; null or empty input skips this step and ends in
                // the default case.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // Keywords must keep their surrounding dots; the bare text HANDRAIL matches no case
            // and gives EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".HANDRAIL.":
                    enumType = IfcRailingTypeEnumEnum.HANDRAIL;
                    break;
                case ".GUARDRAIL.":
                    enumType = IfcRailingTypeEnumEnum.GUARDRAIL;
                    break;
                case ".BALUSTRADE.":
                    enumType = IfcRailingTypeEnumEnum.BALUSTRADE;
                    break;
                case ".USERDEFINED.":
                    enumType = IfcRailingTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcRailingTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumType = IfcRailingTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// Converts the enum type to string.
        /// </summary>
        /// <param name="enumTypeConstant">Type of the enum.</param>
        /// <returns></returns>
        public static string EnumType2String(IfcRailingTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcRailingTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // Members other than EMPTY_STRING are written with surrounding dots, for example
            // GUARDRAIL becomes .GUARDRAIL., the same form String2EnumType reads, so each member
            // round-trips through the two methods.
            string enumTypeName = "." + Enum.GetName(typeof(IfcRailingTypeEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }


    }
}
