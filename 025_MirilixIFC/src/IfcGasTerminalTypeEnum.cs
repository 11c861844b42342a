/*
 * Wraps one gas terminal kind as an enumeration value that is read from and written back to
 * STEP-style dotted text such as .GASBURNER.. The factory recognises the same token shapes as the
 * measure types: an optional marker, a typed IFCGASTERMINALTYPEENUM(...) form, a reference, or a
 * bare token read in place. GenerateMembersFromEntityTokens converts one token with
 * String2EnumType and moves past it, and EnumType2String performs the reverse mapping.
 * EMPTY_STRING is the fallback for text that is unset, unrecognised or null.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENUMERATION IfcGasTerminalTypeEnum
    // ============================

    // VALUES:
    // - GASAPPLIANCE, GASBOOSTER, GASBURNER, USERDEFINED, NOTDEFINED
    // ============================
    public class IfcGasTerminalTypeEnum : IFCBasicObject
    {
        // CONSTRUCTOR

        public IfcGasTerminalTypeEnum(int index = -1) : base(index)
        {
            // EMPTY_STRING is the starting value, so a new object reports no value until a token
            // is parsed.
            this.Value = IfcGasTerminalTypeEnumEnum.EMPTY_STRING;
        }

        public IfcGasTerminalTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Value = IfcGasTerminalTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Builds a value directly from dotted text; text that matches no value gives EMPTY_STRING
        /// rather than an exception.
        /// </summary>
        public IfcGasTerminalTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = IfcGasTerminalTypeEnum.String2EnumType(enumTypeName);
        }

        // ATTRIBUTES

        public IfcGasTerminalTypeEnumEnum Value { get; set; }

        // ============================
        public enum IfcGasTerminalTypeEnumEnum
        {
            GASAPPLIANCE,
            GASBOOSTER,
            GASBURNER,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Not one of the listed values; it marks the absence of a value and is the only member
            /// that EnumType2String maps to an empty string.
            /// </summary>
            EMPTY_STRING,
        }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The post-increment reads the current token and leaves position on the next one, so
            // exactly one token is consumed; position must point inside the list here.
            this.Value = IfcGasTerminalTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);

        }

        // ============================

        public static IFCBasicObject GenerateIfcGasTerminalTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or an exhausted cursor gives null without advancing.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            IfcGasTerminalTypeEnum result = new IfcGasTerminalTypeEnum(index);
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // In the typed form the enum text sits inside the following list token, which is
            // parsed from 0 before the outer cursor steps past it.
            if (type == "IFCGASTERMINALTYPEENUM")
            {
                position++;

                // Copy over values
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int newPosition = 0;
                result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
                position++;
            }
            else
            {
                // A token that is neither typed nor a reference falls through to the in-place read
                // below, which is how a bare dotted value is handled.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcGasTerminalTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // =====================================
                // Allow the subclasses to control this!
                // =====================================
                result.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return result;
        }

        // ============================
        public static IfcGasTerminalTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcGasTerminalTypeEnum.IfcGasTerminalTypeEnumEnum enumTypeValue = IfcGasTerminalTypeEnumEnum.EMPTY_STRING;
            // Null and empty text skip normalisation; a null string matches no case in the switch
            // and falls to the default.
            if (!String.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // Matching is exact after trimming and upper-casing, so " .gasburner. " gives
            // GASBURNER, while "GASBURNER" without the dots gives EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".GASAPPLIANCE.":
                    enumTypeValue = IfcGasTerminalTypeEnumEnum.GASAPPLIANCE;
                    break;
                case ".GASBOOSTER.":
                    enumTypeValue = IfcGasTerminalTypeEnumEnum.GASBOOSTER;
                    break;
                case ".GASBURNER.":
                    enumTypeValue = IfcGasTerminalTypeEnumEnum.GASBURNER;
                    break;
                case ".USERDEFINED.":
                    enumTypeValue = IfcGasTerminalTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeValue = IfcGasTerminalTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeValue = IfcGasTerminalTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeValue;
        }

        // ============================
        public static string EnumType2String(IfcGasTerminalTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING round-trips: it becomes an empty string here, and an empty string maps
            // back to EMPTY_STRING.
            if (enumTypeConstant == IfcGasTerminalTypeEnumEnum.EMPTY_STRING)
                return String.Empty;
            // Enum.GetName returns the member name, so GASAPPLIANCE becomes ".GASAPPLIANCE.",
            // which is the same text String2EnumType accepts.
            string result = "." + Enum.GetName(typeof(IfcGasTerminalTypeEnum.IfcGasTerminalTypeEnumEnum), enumTypeConstant) + ".";
            return result;
        }

    }
}
