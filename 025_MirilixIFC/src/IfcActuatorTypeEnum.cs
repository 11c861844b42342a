/*
 * Represents the actuator type enumeration value and converts between its dotted text form, such
 * as .ELECTRICACTUATOR., and IfcActuatorTypeEnumEnum.
 * GenerateIfcActuatorTypeEnumFromEntityTokenList accepts three token shapes: a reference token, an
 * IFCACTUATORTYPEENUM type token followed by a list holding the value, or a bare value token. The
 * last two shapes reach GenerateMembersFromEntityTokens, which converts one token through
 * String2EnumType. EnumType2String maps a member back to its dotted text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcActuatorTypeEnum : IFCBasicObject
    {
        public enum IfcActuatorTypeEnumEnum
        {
            ELECTRICACTUATOR,
            HANDOPERATEDACTUATOR,
            HYDRAULICACTUATOR,
            PNEUMATICACTUATOR,
            THERMOSTATICACTUATOR,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING stands for missing or unrecognised text. It is the default Value and
            /// the fallback of String2EnumType, and EnumType2String turns it into an empty string.
            /// </summary>
            EMPTY_STRING,
        }

        public IfcActuatorTypeEnumEnum Value { get; set; }

        public IfcActuatorTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcActuatorTypeEnumEnum.EMPTY_STRING;
        }
        public IfcActuatorTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcActuatorTypeEnumEnum.EMPTY_STRING;
        }
        public IfcActuatorTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // IfcBasicObject super types
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token and converts its text. Unrecognised text gives
            // EMPTY_STRING rather than an error.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Returns null for a null or exhausted list, for a consumed optional token, or for a type
        /// token that is not followed by a list.
        /// </summary>
        public static IFCBasicObject GenerateIfcActuatorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null
                || position >= entityTokens.Count)
            {
                return null;
            }
            IFCEntityToken currentEntityToken = entityTokens[position];
            if (currentEntityToken.IsOptional())
            {
                position++;
                return null;
            }
            IfcActuatorTypeEnum actuatorType = new IfcActuatorTypeEnum(index);

            string tokenBuffer = currentEntityToken.EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            // In the typed form, position moves past the type token, and the list's children are
            // parsed from their own index 0. Position then moves past the list, two steps in all.
            if (type == "IFCACTUATORTYPEENUM")
            {
                // Consume type
                position++;
                IFCEntityTokenList currentTokenList = entityTokens[position] as IFCEntityTokenList;
                if (currentTokenList == null)
                {
                    return null;
                }

                int subPosition = 0;
                actuatorType.GenerateMembersFromEntityTokens(currentTokenList.Children, ref subPosition);

                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcActuatorTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // In the bare form, the current token is the value itself, and
                // GenerateMembersFromEntityTokens advances position by one.
                actuatorType.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return actuatorType;
        }


        /// <summary>
        /// Trims and upper-cases before matching, so " .hydraulicactuator. " maps to
        /// HYDRAULICACTUATOR. The dots are required, so HYDRAULICACTUATOR without them falls to
        /// EMPTY_STRING. A null or empty name skips normalisation and also ends at EMPTY_STRING.
        /// </summary>
        public static IfcActuatorTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcActuatorTypeEnumEnum value = IfcActuatorTypeEnumEnum.EMPTY_STRING;
            if (string.IsNullOrEmpty(enumTypeName) == false)
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".ELECTRICACTUATOR.":
                    {
                        value = IfcActuatorTypeEnumEnum.ELECTRICACTUATOR;
                        break;
                    }
                case ".HANDOPERATEDACTUATOR.":
                    {
                        value = IfcActuatorTypeEnumEnum.HANDOPERATEDACTUATOR;
                        break;
                    }
                case ".HYDRAULICACTUATOR.":
                    {
                        value = IfcActuatorTypeEnumEnum.HYDRAULICACTUATOR;
                        break;
                    }
                case ".PNEUMATICACTUATOR.":
                    {
                        value = IfcActuatorTypeEnumEnum.PNEUMATICACTUATOR;
                        break;
                    }
                case ".THERMOSTATICACTUATOR.":
                    {
                        value = IfcActuatorTypeEnumEnum.THERMOSTATICACTUATOR;
                        break;
                    }
                case ".USERDEFINED.":
                    {
                        value = IfcActuatorTypeEnumEnum.USERDEFINED;
                        break;
                    }
                case ".NOTDEFINED.":
                    {
                        value = IfcActuatorTypeEnumEnum.NOTDEFINED;
                        break;
                    }
                default:
                    {
                        value = IfcActuatorTypeEnumEnum.EMPTY_STRING;
                        break;
                    }
            }
            return value;
        }

        /// <summary>
        /// Wraps the member name in dots, so PNEUMATICACTUATOR gives .PNEUMATICACTUATOR., which
        /// String2EnumType maps back to the same member.
        /// </summary>
        public static string EnumType2String(IfcActuatorTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcActuatorTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            string enumTypeName = "." + Enum.GetName(typeof(IfcActuatorTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
