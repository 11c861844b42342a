/*
 * Wraps a single enumeration value and converts between its dotted text form and the nested enum.
 * The generator reads a typed value with its own attribute list, a reference, or a bare literal
 * token. In the typed and bare cases, GenerateMembersFromEntityTokens takes one token's text and
 * maps it through String2EnumType. EnumType2String does the reverse mapping, and EMPTY_STRING
 * stands for any text that matches no known literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    ///TYPE IfcVibrationIsolatorTypeEnum = ENUMERATION 
    ///    OF(COMPRESSION
    ///      , SPRING
    ///      , USERDEFINED
    ///      , NOTDEFINED);
    ///END_TYPE;
    /// </summary>
    public class IfcVibrationIsolatorTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is not an IFC literal; it marks an unset or unrecognised value and converts
        /// back to an empty string.
        /// </summary>
        public enum IfcVibrationIsolatorTypeEnumEnum
        {
            COMPRESSION,
            SPRING,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }

        /// <summary>
        /// Reference placeholders never set this, so it stays EMPTY_STRING until the referenced
        /// object is resolved.
        /// </summary>
        public IfcVibrationIsolatorTypeEnumEnum Value { get; set; }

        public IfcVibrationIsolatorTypeEnum(int index = -1)
            : base(index)
        {
            // Objects start as EMPTY_STRING until a token is parsed.
            this.Value = IfcVibrationIsolatorTypeEnumEnum.EMPTY_STRING;

        }

        public IfcVibrationIsolatorTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcVibrationIsolatorTypeEnumEnum.EMPTY_STRING;

        }

        /// <summary>
        /// Builds a value directly from text; for example ".SPRING." gives SPRING.
        /// </summary>
        public IfcVibrationIsolatorTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = String2EnumType(enumTypeName);

        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads one token's raw text and moves position past it.
            string enumTypeName = entityTokens[position++].EntityTokenBuffer;
            this.Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// To create the IfcVibrationIsolatorTypeEnum object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVibrationIsolatorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // The object is created before the token is classified because the bare-literal branch
            // below fills it in place.
            IfcVibrationIsolatorTypeEnum obj = new IfcVibrationIsolatorTypeEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: the type token is skipped, the following list's children hold the
            // literal, and position moves past that list after parsing.
            if (typeString == "IFCVIBRATIONISOLATORTYPEENUM")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                    return null;
                int count = 0;

                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
                position++;
            }
            else
            {
                // The token is neither typed nor a reference, so it is a bare literal such as
                // .COMPRESSION.. It is read directly from the outer list, which also advances the
                // caller's position.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcVibrationIsolatorTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }

        /// <summary>
        /// Matching ignores surrounding spaces and letter case but needs the enclosing dots. "
        /// .spring. " becomes ".SPRING." and maps to SPRING, while "SPRING" maps to EMPTY_STRING.
        /// </summary>
        public static IfcVibrationIsolatorTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcVibrationIsolatorTypeEnumEnum obj = IfcVibrationIsolatorTypeEnumEnum.EMPTY_STRING;
            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // A null or empty input skips normalising and falls to the default case, which gives
            // EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".COMPRESSION.":
                    obj = IfcVibrationIsolatorTypeEnumEnum.COMPRESSION;
                    break;
                case ".SPRING.":
                    obj = IfcVibrationIsolatorTypeEnumEnum.SPRING;
                    break;
                case ".USERDEFINED.":
                    obj = IfcVibrationIsolatorTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    obj = IfcVibrationIsolatorTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    obj = IfcVibrationIsolatorTypeEnumEnum.EMPTY_STRING;
                    break;

            }
            return obj;
        }

        /// <summary>
        /// Inverse of String2EnumType: NOTDEFINED gives ".NOTDEFINED.", and EMPTY_STRING gives an
        /// empty string rather than ".EMPTY_STRING.".
        /// </summary>
        public static string EnumType2String(IfcVibrationIsolatorTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcVibrationIsolatorTypeEnumEnum.EMPTY_STRING)
                return String.Empty;
            // Enum.GetName returns the member name, so the output keeps the upper-case spelling of
            // the constants.
            string obj = "." + Enum.GetName(typeof(IfcVibrationIsolatorTypeEnumEnum), enumTypeConstant) + ".";
            return obj;
        }
    }
}
