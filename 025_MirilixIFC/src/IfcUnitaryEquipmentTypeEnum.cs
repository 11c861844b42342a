/*
 * Wraps one unitary-equipment kind, written in the file as a dotted upper-case token. The
 * generator accepts a typed form with the name and a list, a bare token read in place, or a
 * reference that becomes a placeholder. String2EnumType normalises and maps text to a member, with
 * EMPTY_STRING for anything unknown. EnumType2String maps back, so every member survives the round
 * trip.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcUnitaryEquipmentTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING has no token of its own and marks a missing or unrecognised value, unlike
        /// NOTDEFINED, which is read from ".NOTDEFINED.".
        /// </summary>
        public enum IfcUnitaryEquipmentTypeEnumEnum
        {
            AIRHANDLER,
            AIRCONDITIONINGUNIT,
            SPLITSYSTEM,
            ROOFTOPUNIT,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
        public IfcUnitaryEquipmentTypeEnumEnum Value { get; set; }

        public IfcUnitaryEquipmentTypeEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcUnitaryEquipmentTypeEnumEnum.EMPTY_STRING;
        }

        public IfcUnitaryEquipmentTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcUnitaryEquipmentTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Example: ".ROOFTOPUNIT." gives ROOFTOPUNIT, and unknown text gives EMPTY_STRING.
        /// </summary>
        public IfcUnitaryEquipmentTypeEnum(string enumTypeName, int index = -1)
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
            // Consumes one token and advances by one even when the text is not recognised.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcUnitaryEquipmentTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcUnitaryEquipmentTypeEnum ifcUnitaryEquipmentTypeEnum = new IfcUnitaryEquipmentTypeEnum(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string nameInFile = IFCDataTransformation.GetType(entityTokenBuffer);
            // The typed form consumes the name, reads the value from the following list's
            // children, and then moves past that list. A missing list returns null with position
            // already past the name.
            if (nameInFile == "IFCUNITARYEQUIPMENTTYPEENUM")
            {
                position++;
                IFCEntityTokenList internalListToken = entityTokens[position] as IFCEntityTokenList;
                if (internalListToken == null)
                {
                    return null;
                }

                int childPosition = 0;
                ifcUnitaryEquipmentTypeEnum.GenerateMembersFromEntityTokens(internalListToken.Children, ref childPosition);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcUnitaryEquipmentTypeEnum(new IFCObjectReference(referenceIndex));
                }
                
                // The bare form reads the current token in place from the outer list and advances
                // position.
                ifcUnitaryEquipmentTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
             
            return ifcUnitaryEquipmentTypeEnum;
        }

        /// <summary>
        /// Trims and upper-cases with invariant culture before matching. Example: " .splitsystem. "
        /// becomes ".SPLITSYSTEM." and maps to SPLITSYSTEM; null or empty text skips normalising
        /// and falls to the default.
        /// </summary>
        public static IfcUnitaryEquipmentTypeEnumEnum String2EnumType(
            string enumTypeName)
        {
            IfcUnitaryEquipmentTypeEnumEnum enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".AIRHANDLER.":
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.AIRHANDLER;
                    break;
                case ".AIRCONDITIONINGUNIT.":
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.AIRCONDITIONINGUNIT;
                    break;
                case ".SPLITSYSTEM.":
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.SPLITSYSTEM;
                    break;
                case ".ROOFTOPUNIT.":
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.ROOFTOPUNIT;
                    break;
                case ".USERDEFINED.":
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeValue = IfcUnitaryEquipmentTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeValue;
        }

        /// <summary>
        /// EMPTY_STRING gives an empty string, and any other member gives its name wrapped in dots.
        /// For example, AIRHANDLER gives ".AIRHANDLER.", which parses back to AIRHANDLER.
        /// </summary>
        public static string EnumType2String(
            IfcUnitaryEquipmentTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcUnitaryEquipmentTypeEnumEnum.EMPTY_STRING)
            {
                return String.Empty;
            }

            string enumTypeName = "." + Enum.GetName(typeof(IfcUnitaryEquipmentTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
