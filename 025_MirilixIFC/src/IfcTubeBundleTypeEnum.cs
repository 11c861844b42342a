/*
 * Wraps one value of a three-member enumeration, plus an EMPTY_STRING fallback, and converts
 * between dotted upper-case literals such as .FINNED. and the nested enum. The generator reads the
 * literal in one of three ways: from a member list after a matching header, from a reference token
 * as a placeholder, or directly from the current token. String2EnumType and EnumType2String
 * convert in both directions, and anything unrecognised maps to EMPTY_STRING.
 */
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcTubeBundleTypeEnum = ENUMERATION OF
    ///  (FINNED
    ///  ,USERDEFINED
    ///  ,NOTDEFINED);
    /// </summary>
    public class IfcTubeBundleTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING marks that no value was recognised; constructors without a literal start
        /// there.
        /// </summary>
        public IfcTubeBundleTypeEnumEnum Value { get; set; }

        #region Constructors

        public IfcTubeBundleTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcTubeBundleTypeEnumEnum.EMPTY_STRING;
        }

        public IfcTubeBundleTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcTubeBundleTypeEnumEnum.EMPTY_STRING;
        }

        public IfcTubeBundleTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #endregion Constructors

        /// <summary>
        /// Consumes exactly one token, the one at position, and converts its text, so position
        /// moves by one. Position must lie inside the list when this is called.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // IFCBasicObject

            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static new IFCBasicObject GenerateIfcTubeBundleTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcTubeBundleTypeEnum ret = new IfcTubeBundleTypeEnum(index);
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);
            // With a header, the next token must be a list whose first child is the literal. The
            // header and the list are each consumed, so position moves by two.
            if (tokenType == @"IFCTUBEBUNDLETYPEENUM")
            { // skip the token, it is just the header
                position++;
                IFCEntityTokenList members = entityTokens[position] as IFCEntityTokenList;
                if (null == members)
                {
                    // If the token after the header is not a list, null is returned with position
                    // already past the header.
                    return null;
                }

                int valuePosition = 0;
                ret.GenerateMembersFromEntityTokens(members.Children, ref valuePosition);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTubeBundleTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // When the token is neither a header nor a reference, it is read as the
                    // literal itself and consumed.
                    ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return ret;
        }

        /// <summary>
        /// Trims and upper-cases the input before matching, so " .finned. " becomes ".FINNED." and
        /// gives FINNED. The dots are part of each case, so a bare FINNED falls to default and
        /// gives EMPTY_STRING, as do null and empty input.
        /// </summary>
        public static IfcTubeBundleTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcTubeBundleTypeEnumEnum enumType = IfcTubeBundleTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case @".FINNED.":
                    enumType = IfcTubeBundleTypeEnumEnum.FINNED;
                    break;

                case @".USERDEFINED.":
                    enumType = IfcTubeBundleTypeEnumEnum.USERDEFINED;
                    break;

                case @".NOTDEFINED.":
                    enumType = IfcTubeBundleTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    enumType = IfcTubeBundleTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// Wraps the constant's name in dots; for example, USERDEFINED becomes ".USERDEFINED.",
        /// which String2EnumType maps back. The round trip therefore holds for the three named
        /// values.
        /// </summary>
        public static string EnumType2String(IfcTubeBundleTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcTubeBundleTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string strType = @"." + System.Enum.GetName(typeof(IfcTubeBundleTypeEnumEnum), enumTypeConstant) + ".";

            return strType;
        }

        /// <summary>
        /// EnumType2String builds literals from these names, so renaming a member changes the text
        /// it writes and breaks the matching case in String2EnumType.
        /// </summary>
        public enum IfcTubeBundleTypeEnumEnum
        {
            FINNED,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
    }
}
