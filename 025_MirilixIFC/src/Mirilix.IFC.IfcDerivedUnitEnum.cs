/*
 * Maps the dotted enumeration text of a derived-unit type onto a C# enum and back. The value can
 * arrive in two forms. In the typed form, a type-name token is followed by a list whose single
 * child is the dotted text. In the bare form, the current token is the dotted text itself. A
 * reference token instead yields a placeholder. String2EnumType does the text-to-enum mapping for
 * parsing and for the string constructor, and EnumType2String turns a member back into its dotted
 * text. EMPTY_STRING stands for a missing or unrecognised value throughout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcDerivedUnitEnum : IFCBasicObject
    {
        /// <summary>
        /// Defaults to EMPTY_STRING in every constructor, so an unparsed instance reads as no
        /// value.
        /// </summary>
        public IfcDerivedUnitEnumEnum Value { get; set; }

        public IfcDerivedUnitEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcDerivedUnitEnumEnum.EMPTY_STRING;
        }

        public IfcDerivedUnitEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcDerivedUnitEnumEnum.EMPTY_STRING;
        }

        //I add this constructor for convenience, because the most of the enum type is just a string. 
        public IfcDerivedUnitEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            // Passing the dotted text, in any case and with surrounding spaces, yields the
            // matching member; any other text gives EMPTY_STRING.
            this.Value = IfcDerivedUnitEnum.String2EnumType(enumTypeName);
        }


        #region methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token, the dotted enumeration text, and converts it.
            this.Value = IfcDerivedUnitEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// An optional token gives null after being skipped. A token typed IFCDERIVEDUNITENUM is
        /// followed by a list holding the value. A token with a reference index of zero or more
        /// gives a placeholder. Otherwise the current token is read directly as the value.
        /// </summary>
        public new static IFCBasicObject GenerateIfcDerivedUnitEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // Built before the form is known; the reference branch discards it and returns a
            // placeholder instead.
            IfcDerivedUnitEnum ifcDerivedUnitEnum = new IfcDerivedUnitEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            //the entity's name is tagged in EntityTokenBuffer
            String enityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (enityType == "IFCDERIVEDUNITENUM")
            {
                position += 1;
                IFCEntityTokenList childEntityPropertyList = entityTokens[position] as IFCEntityTokenList;
                // With no list after the type name, null is returned and position is left on that
                // token.
                if (childEntityPropertyList == null)
                    return null;
                int childposition = 0;
                ifcDerivedUnitEnum.GenerateMembersFromEntityTokens(childEntityPropertyList.Children, ref childposition);
                // Reading the child used its own cursor, so the outer position still has to step
                // past the list.
                position += 1;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (reference >= 0)
                {
                    position += 1;
                    return new IfcDerivedUnitEnum(new IFCObjectReference(reference));
                }
                // Bare form: GenerateMembersFromEntityTokens reads the token at position and moves
                // position by one.
                ifcDerivedUnitEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcDerivedUnitEnum;
        }

        /// <summary>
        /// Turns dotted enumeration text into a member. Example: " .torqueunit. " is trimmed and
        /// upper-cased to ".TORQUEUNIT.", which matches TORQUEUNIT. The dots are required, so
        /// "TORQUEUNIT" alone falls to the default and gives EMPTY_STRING.
        /// </summary>
        public static IfcDerivedUnitEnumEnum String2EnumType(string enumTypeName)
        {
            IfcDerivedUnitEnumEnum enumType = IfcDerivedUnitEnumEnum.EMPTY_STRING;
            // Null and empty text skip normalisation; a switch on either matches no case and
            // reaches the default.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // Each case label is a member name wrapped in dots, and the cases cover every member
            // except EMPTY_STRING. A new enum member needs its own case here, or reading it back
            // yields EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".ANGULARVELOCITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.ANGULARVELOCITYUNIT;
                break;
                case ".COMPOUNDPLANEANGLEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.COMPOUNDPLANEANGLEUNIT;
                break;
                case ".DYNAMICVISCOSITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.DYNAMICVISCOSITYUNIT;
                break;
                case ".HEATFLUXDENSITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.HEATFLUXDENSITYUNIT;
                break;
                case ".INTEGERCOUNTRATEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.INTEGERCOUNTRATEUNIT;
                break;
                case ".ISOTHERMALMOISTURECAPACITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.ISOTHERMALMOISTURECAPACITYUNIT;
                break;
                case ".KINEMATICVISCOSITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.KINEMATICVISCOSITYUNIT;
                break;
                case ".LINEARVELOCITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.LINEARVELOCITYUNIT;
                break;
                case ".MASSDENSITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MASSDENSITYUNIT;
                break;
                case ".MASSFLOWRATEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MASSFLOWRATEUNIT;
                break;
                case ".MOISTUREDIFFUSIVITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MOISTUREDIFFUSIVITYUNIT;
                break;
                case ".MOLECULARWEIGHTUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MOLECULARWEIGHTUNIT;
                break;
                case ".SPECIFICHEATCAPACITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.SPECIFICHEATCAPACITYUNIT;
                break;
                case ".THERMALADMITTANCEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.THERMALADMITTANCEUNIT;
                break;
                case ".THERMALCONDUCTANCEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.THERMALCONDUCTANCEUNIT;
                break;
                case ".THERMALRESISTANCEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.THERMALRESISTANCEUNIT;
                break;
                case ".THERMALTRANSMITTANCEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.THERMALTRANSMITTANCEUNIT;
                break;
                case ".VAPORPERMEABILITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.VAPORPERMEABILITYUNIT;
                break;
                case ".VOLUMETRICFLOWRATEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.VOLUMETRICFLOWRATEUNIT;
                break;
                case ".ROTATIONALFREQUENCYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.ROTATIONALFREQUENCYUNIT;
                break;
                case ".TORQUEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.TORQUEUNIT;
                break;
                case ".MOMENTOFINERTIAUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MOMENTOFINERTIAUNIT;
                break;
                case ".LINEARMOMENTUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.LINEARMOMENTUNIT;
                break;
                case ".LINEARFORCEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.LINEARFORCEUNIT;
                break;
                case ".PLANARFORCEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.PLANARFORCEUNIT;
                break;
                case ".MODULUSOFELASTICITYUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MODULUSOFELASTICITYUNIT;
                break;
                case ".SHEARMODULUSUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.SHEARMODULUSUNIT;
                break;
                case ".LINEARSTIFFNESSUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.LINEARSTIFFNESSUNIT;
                break;
                case ".ROTATIONALSTIFFNESSUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.ROTATIONALSTIFFNESSUNIT;
                break;
                case ".MODULUSOFSUBGRADEREACTIONUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MODULUSOFSUBGRADEREACTIONUNIT;
                break;
                case ".ACCELERATIONUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.ACCELERATIONUNIT;
                break;
                case ".CURVATUREUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.CURVATUREUNIT;
                break;
                case ".HEATINGVALUEUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.HEATINGVALUEUNIT;
                break;
                case ".IONCONCENTRATIONUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.IONCONCENTRATIONUNIT;
                break;
                case ".LUMINOUSINTENSITYDISTRIBUTIONUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.LUMINOUSINTENSITYDISTRIBUTIONUNIT;
                break;
                case ".MASSPERLENGTHUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MASSPERLENGTHUNIT;
                break;
                case ".MODULUSOFLINEARSUBGRADEREACTIONUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MODULUSOFLINEARSUBGRADEREACTIONUNIT;
                break;
                case ".MODULUSOFROTATIONALSUBGRADEREACTIONUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.MODULUSOFROTATIONALSUBGRADEREACTIONUNIT;
                break;
                case ".PHUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.PHUNIT;
                break;
                case ".ROTATIONALMASSUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.ROTATIONALMASSUNIT;
                break;
                case ".SECTIONAREAINTEGRALUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.SECTIONAREAINTEGRALUNIT;
                break;
                case ".SECTIONMODULUSUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.SECTIONMODULUSUNIT;
                break;
                case ".SOUNDPOWERUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.SOUNDPOWERUNIT;
                break;
                case ".SOUNDPRESSUREUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.SOUNDPRESSUREUNIT;
                break;
                case ".TEMPERATUREGRADIENTUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.TEMPERATUREGRADIENTUNIT;
                break;
                case ".THERMALEXPANSIONCOEFFICIENTUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.THERMALEXPANSIONCOEFFICIENTUNIT;
                break;
                case ".WARPINGCONSTANTUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.WARPINGCONSTANTUNIT;
                break;
                case ".WARPINGMOMENTUNIT.":
                    enumType = IfcDerivedUnitEnumEnum.WARPINGMOMENTUNIT;
                break;
                // Only the marker is mapped here; IfcDerivedUnit keeps the actual user-defined
                // name in its separate UserDefinedType label.
                case ".USERDEFINED.":
                    enumType = IfcDerivedUnitEnumEnum.USERDEFINED;
                break;
                // Any unmatched text, including unknown names, ends as EMPTY_STRING instead of
                // throwing.
                default:
                    enumType = IfcDerivedUnitEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        /// <summary>
        /// Inverse of String2EnumType. Example: TORQUEUNIT becomes ".TORQUEUNIT.". EMPTY_STRING
        /// becomes the empty string, which String2EnumType maps back to EMPTY_STRING, so every
        /// member survives a round trip.
        /// </summary>
        public static String EnumType2String(IfcDerivedUnitEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcDerivedUnitEnumEnum.EMPTY_STRING)
            {
                return String.Empty;
            }

            // Enum.GetName returns the member's declared name, which is why the members are
            // spelled exactly like the dotted text without its dots.
            String enumTypeName = "." + Enum.GetName(typeof(IfcDerivedUnitEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }

        #endregion

        /// <summary>
        /// The members mirror the case labels of String2EnumType. EMPTY_STRING marks absence and
        /// has no dotted text of its own.
        /// </summary>
        public enum IfcDerivedUnitEnumEnum
        {
            ANGULARVELOCITYUNIT,
            COMPOUNDPLANEANGLEUNIT,
            DYNAMICVISCOSITYUNIT,
            HEATFLUXDENSITYUNIT,
            INTEGERCOUNTRATEUNIT,
            ISOTHERMALMOISTURECAPACITYUNIT,
            KINEMATICVISCOSITYUNIT,
            LINEARVELOCITYUNIT,
            MASSDENSITYUNIT,
            MASSFLOWRATEUNIT,
            MOISTUREDIFFUSIVITYUNIT,
            MOLECULARWEIGHTUNIT,
            SPECIFICHEATCAPACITYUNIT,
            THERMALADMITTANCEUNIT,
            THERMALCONDUCTANCEUNIT,
            THERMALRESISTANCEUNIT,
            THERMALTRANSMITTANCEUNIT,
            VAPORPERMEABILITYUNIT,
            VOLUMETRICFLOWRATEUNIT,
            ROTATIONALFREQUENCYUNIT,
            TORQUEUNIT,
            MOMENTOFINERTIAUNIT,
            LINEARMOMENTUNIT,
            LINEARFORCEUNIT,
            PLANARFORCEUNIT,
            MODULUSOFELASTICITYUNIT,
            SHEARMODULUSUNIT,
            LINEARSTIFFNESSUNIT,
            ROTATIONALSTIFFNESSUNIT,
            MODULUSOFSUBGRADEREACTIONUNIT,
            ACCELERATIONUNIT,
            CURVATUREUNIT,
            HEATINGVALUEUNIT,
            IONCONCENTRATIONUNIT,
            LUMINOUSINTENSITYDISTRIBUTIONUNIT,
            MASSPERLENGTHUNIT,
            MODULUSOFLINEARSUBGRADEREACTIONUNIT,
            MODULUSOFROTATIONALSUBGRADEREACTIONUNIT,
            PHUNIT,
            ROTATIONALMASSUNIT,
            SECTIONAREAINTEGRALUNIT,
            SECTIONMODULUSUNIT,
            SOUNDPOWERUNIT,
            SOUNDPRESSUREUNIT,
            TEMPERATUREGRADIENTUNIT,
            THERMALEXPANSIONCOEFFICIENTUNIT,
            WARPINGCONSTANTUNIT,
            WARPINGMOMENTUNIT,
            USERDEFINED,
            EMPTY_STRING
        }
    }
}
