/*
 * Wraps one unit-kind value from the file's enumeration vocabulary, where each value is written as
 * a dotted upper-case token. The generator accepts three forms: a typed form with the name
 * followed by a list whose first child holds the token, a bare token read in place, or a reference
 * that becomes a placeholder. String2EnumType maps text to a member, and EnumType2String maps a
 * member back to dotted text. For every member the round trip returns the same member, because
 * each member except EMPTY_STRING has a matching case.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcUnitEnum : IFCBasicObject
    {
        /// <summary>
        /// Each member other than EMPTY_STRING matches one dotted token. EMPTY_STRING stands for a
        /// missing or unrecognised value and is written as an empty string.
        /// </summary>
        public enum IfcUnitEnumEnum
        {
            ABSORBEDDOSEUNIT,
            AMOUNTOFSUBSTANCEUNIT,
            AREAUNIT,
            DOSEEQUIVALENTUNIT,
            ELECTRICCAPACITANCEUNIT,
            ELECTRICCHARGEUNIT,
            ELECTRICCONDUCTANCEUNIT,
            ELECTRICCURRENTUNIT,
            ELECTRICRESISTANCEUNIT,
            ELECTRICVOLTAGEUNIT,
            ENERGYUNIT,
            FORCEUNIT,
            FREQUENCYUNIT,
            ILLUMINANCEUNIT,
            INDUCTANCEUNIT,
            LENGTHUNIT,
            LUMINOUSFLUXUNIT,
            LUMINOUSINTENSITYUNIT,
            MAGNETICFLUXDENSITYUNIT,
            MAGNETICFLUXUNIT,
            MASSUNIT,
            PLANEANGLEUNIT,
            POWERUNIT,
            PRESSUREUNIT,
            RADIOACTIVITYUNIT,
            SOLIDANGLEUNIT,
            THERMODYNAMICTEMPERATUREUNIT,
            TIMEUNIT,
            VOLUMEUNIT,
            USERDEFINED,
            EMPTY_STRING
        }
        /// <summary>
        /// Stays EMPTY_STRING until a token is parsed, set directly, or given through the string
        /// constructor.
        /// </summary>
        public IfcUnitEnumEnum Value { get; set; }

        public IfcUnitEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcUnitEnumEnum.EMPTY_STRING;
        }

        public IfcUnitEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcUnitEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Parses the same dotted text as the token reader. Example: ".MASSUNIT." gives MASSUNIT,
        /// and any unknown text gives EMPTY_STRING.
        /// </summary>
        public IfcUnitEnum(string enumTypeName, int index = -1)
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
            // Reads exactly one token after the base call and advances by one, whether or not the
            // text is recognised.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// A null list or a position past the end returns null without moving. An optional marker
        /// is skipped and yields null, while a reference token gives a placeholder and advances by
        /// one.
        /// </summary>
        public static IFCBasicObject GenerateIfcUnitEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcUnitEnum ifcUnitEnum = new IfcUnitEnum(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string nameInFile = IFCDataTransformation.GetType(entityTokenBuffer);
            if (nameInFile == "IFCUNITENUM")
            {
                position++;
                // In the typed form the name token has been consumed, and the value sits inside
                // the list that follows. If that list is missing, null is returned with position
                // already past the name.
                IFCEntityTokenList internalListToken = entityTokens[position] as IFCEntityTokenList;
                if (internalListToken == null)
                {
                    return null;
                }

                int childPosition = 0;
                ifcUnitEnum.GenerateMembersFromEntityTokens(internalListToken.Children, ref childPosition);
                // Moves past the list token itself, because the children were read with their own
                // counter.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcUnitEnum(new IFCObjectReference(referenceIndex));
                }
                
                // In the bare form the current token is the dotted value, read in place from the
                // outer list and advancing position.
                ifcUnitEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
             
            return ifcUnitEnum;
        }

        /// <summary>
        /// Trims surrounding spaces and upper-cases with invariant culture before matching.
        /// Example: " .lengthunit. " becomes ".LENGTHUNIT." and maps to LENGTHUNIT. Text without
        /// the dots, such as "LENGTHUNIT", matches no case.
        /// </summary>
        public static IfcUnitEnumEnum String2EnumType(
            string enumTypeName)
        {
            IfcUnitEnumEnum enumTypeValue = IfcUnitEnumEnum.EMPTY_STRING;
            // Null or empty text is not normalised and falls through to the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".ABSORBEDDOSEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ABSORBEDDOSEUNIT;
                    break;
                case ".AMOUNTOFSUBSTANCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.AMOUNTOFSUBSTANCEUNIT;
                    break;
                case ".AREAUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.AREAUNIT;
                    break;
                case ".DOSEEQUIVALENTUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.DOSEEQUIVALENTUNIT;
                    break;
                case ".ELECTRICCAPACITANCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ELECTRICCAPACITANCEUNIT;
                    break;
                case ".ELECTRICCHARGEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ELECTRICCHARGEUNIT;
                    break;
                case ".ELECTRICCONDUCTANCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ELECTRICCONDUCTANCEUNIT;
                    break;
                case ".ELECTRICCURRENTUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ELECTRICCURRENTUNIT;
                    break;
                case ".ELECTRICRESISTANCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ELECTRICRESISTANCEUNIT;
                    break;
                case ".ELECTRICVOLTAGEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ELECTRICVOLTAGEUNIT;
                    break;
                case ".ENERGYUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ENERGYUNIT;
                    break;
                case ".FORCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.FORCEUNIT;
                    break;
                case ".FREQUENCYUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.FREQUENCYUNIT;
                    break;
                case ".ILLUMINANCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.ILLUMINANCEUNIT;
                    break;
                case ".INDUCTANCEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.INDUCTANCEUNIT;
                    break;
                case ".LENGTHUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.LENGTHUNIT;
                    break;
                case ".LUMINOUSFLUXUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.LUMINOUSFLUXUNIT;
                    break;
                case ".LUMINOUSINTENSITYUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.LUMINOUSINTENSITYUNIT;
                    break;
                case ".MAGNETICFLUXDENSITYUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.MAGNETICFLUXDENSITYUNIT;
                    break;
                case ".MAGNETICFLUXUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.MAGNETICFLUXUNIT;
                    break;
                case ".MASSUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.MASSUNIT;
                    break;
                case ".PLANEANGLEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.PLANEANGLEUNIT;
                    break;
                case ".POWERUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.POWERUNIT;
                    break;
                case ".PRESSUREUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.PRESSUREUNIT;
                    break;
                case ".RADIOACTIVITYUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.RADIOACTIVITYUNIT;
                    break;
                case ".SOLIDANGLEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.SOLIDANGLEUNIT;
                    break;
                case ".THERMODYNAMICTEMPERATUREUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.THERMODYNAMICTEMPERATUREUNIT;
                    break;
                case ".TIMEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.TIMEUNIT;
                    break;
                case ".VOLUMEUNIT.":
                    enumTypeValue = IfcUnitEnumEnum.VOLUMEUNIT;
                    break;
                case ".USERDEFINED.":
                    enumTypeValue = IfcUnitEnumEnum.USERDEFINED;
                    break;
                // Null, empty or unknown text all give EMPTY_STRING, so the caller cannot tell
                // them apart from the result.
                default:
                    enumTypeValue = IfcUnitEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeValue;
        }

        /// <summary>
        /// EMPTY_STRING gives an empty string. Any other member gives its name wrapped in dots, for
        /// example AREAUNIT gives ".AREAUNIT.", which String2EnumType maps back to AREAUNIT.
        /// </summary>
        public static string EnumType2String(
            IfcUnitEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcUnitEnumEnum.EMPTY_STRING)
            {
                return String.Empty;
            }

            // Enum.GetName returns the identifier of a defined member, so the output matches the
            // dotted case labels above.
            string enumTypeName = "." + Enum.GetName(typeof(IfcUnitEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
