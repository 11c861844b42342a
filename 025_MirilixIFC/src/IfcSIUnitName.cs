using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// Holds one SI unit name read from an enumeration token; EMPTY_STRING stands for a missing or
    /// unrecognised name.
    /// </summary>
    public class IfcSIUnitName : IFC.Base.IFCBasicObject
    {
        public enum IfcSIUnitNameEnum
        {
            AMPERE, //The measurement of electric current
            BECQUEREL, //The SI unit of radioactivity equal to one nuclear transformation per second.
            CANDELA, //The measurement of the intensity of a light source in terms of the amount of luminous flux.
            COULOMB, //The quantity of electricity conveyed in one second by a current of one ampere.
            CUBIC_METRE, //The SI derived unit equal to the volume of a cube with each side measuring one meter.
            DEGREE_CELSIUS, //A degree Celsius is equal in magnitude to the kelvin degree and is related to the kelvin degree by an offset of 273.15 deg. is t = T - 273.15 where t is the Celsius temperature, and T the thermodynamic temperature in Kel-vin.
            FARAD, //The SI derived unit for electric capacitance, equal to one Coulomb per Volt.
            GRAM, //The metric measurement of weight. The standard unit is 1/1000 of a kilogram.
            GRAY, //The SI unit of absorbed radiation dose, equal to one joule per kilo-gram.
            HENRY, //The SI derived unit of measurement, equal to the magnetic flux in weber produced per ampere.
            HERTZ, //The SI derived unit, equal to one cycle per second.
            JOULE, //The kilogram meter squared per second squared (kg m2/s2), a result of one kilogram of mass moving one meter with an acceleration of one meter per second squared, or otherwise known as a Newton-meter (N m).
            KELVIN, //Thermodynamic temperature measured in the scale invented by Lord Kelvin in 1848.
            LUMEN, //The SI derived unit of luminous flux emitted per second, equal to that emitted by a standard source, a one-candle candle, so located as to include one unit of solid angle, called a steradian; symbol lm.
            LUX, //The SI derived unit of illuminance emitting one lux.
            METRE, //The SI base unit of length.
            MOLE, //The particular group defined by the SI, defined as being the amount of substance of a system which contains as many elementary entities (atoms, molecules, ions, electrons, or other particles) as there are atoms in 0.012 kg of carbon 12; its symbol is mol.
            NEWTON, //The derived SI unit of force. Equal to 100,000 dynes. Acceleration equal to one meter per second.
            OHM, //The SI unit of electrical resistance.
            PASCAL, //The SI unit of pressure. Equal to one Newton per square meter.
            RADIAN, //1/2(pi) divisions of a circumference. ()180/pi()  is equal to one degree.
            SECOND, //The SI base unit of time.
            SIEMENS, //The SI unit of electrical conductance.
            SIEVERT, //The SI derived unit of dose equivalent, defined as the absorbed dose multiplied by software dependent factors.
            SQUARE_METRE, //The SI derived unit of area measure, the area of a square with each side measuring one meter.
            STERADIAN, //The SI derived unit of solid angle, defined as that solid angle which, having its vertex at the center of a sphere, cuts off an area of the surface of the sphere measuring determined product with each side measuring one meter.
            TESLA, //The SI derived unit for magnetic flux density. Equal to webers per square meter.
            VOLT, //The SI unit of electromotive force, equal to the difference in potential between two points on a conductive wire when one ampere current flows between them and one watt of power is dissipated.
            WATT, //The SI derived unit of power, equal to one joule per second.
            WEBER, //The SI derived unit of magnetic flux, equal to the flux which, linking a circuit of one turn, would produce in it an electromotive force ofone volt if it were reduced to zero at a uniform rate in one second.
            /// <summary>
            /// Must stay last and has no dotted spelling: it is the fallback for unmatched input
            /// and prints as an empty string.
            /// </summary>
            EMPTY_STRING // empty string
        }

        public IfcSIUnitName.IfcSIUnitNameEnum Value { get; set; }

        /// <summary>
        /// An index of -1 leaves the object without a place in the entity table; the value starts
        /// as EMPTY_STRING.
        /// </summary>
        public IfcSIUnitName(int index = -1)
            : base(index)
        {
            Value = IfcSIUnitNameEnum.EMPTY_STRING;
        }

        public IfcSIUnitName(IFC.Data.IFCObjectReference objectReference)
          : base(objectReference)
        {
            Value = IfcSIUnitNameEnum.EMPTY_STRING;
        }

        public IfcSIUnitName(String enumTypeName, int index = -1)
            : base(index)
        {
            Value = IfcSIUnitName.String2EnumType(enumTypeName);
        }
        
        /// <summary>
        /// Reads exactly one token after the base members and advances position past it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IfcSIUnitName.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        
        /// <summary>
        /// Accepts an optional marker (skipped, null returned), a typed wrapper IFCSIUNITNAME(...)
        /// with its own inner list, a reference token (unresolved placeholder), or a bare
        /// enumeration word.
        /// </summary>
        public static IFC.Base.IFCBasicObject GenerateIfcSIUnitNameFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcSIUnitName obj = new IfcSIUnitName(index);

            string typeWord = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeWord);

            if (type == "IFCSIUNITNAME")
            {
                ++position;
                // generate from entity token List
                IFCEntityTokenList inner = entityTokens[position] as IFCEntityTokenList;
                // A type word with no token list after it gives null and leaves position on the
                // missing list.
                if (inner == null) return null;

                int innerPosition = 0;
                obj.GenerateMembersFromEntityTokens(inner.Children, ref innerPosition);

                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeWord);

                if (referenceIndex >= 0)
                {
                    // token is a reference
                    ++position;
                    // Only the index is kept here; Value stays EMPTY_STRING until references are
                    // resolved.
                    return new IfcSIUnitName(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }

                // otherwise generate as string
                obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return obj;
        }
        
        /// <summary>
        /// Input is trimmed and upper-cased before matching, so " .metre. " gives METRE; words
        /// without the surrounding dots, null, empty or unknown names all give EMPTY_STRING.
        /// </summary>
        public static IfcSIUnitNameEnum String2EnumType(String enumTypeName)
        {
            IfcSIUnitNameEnum enumTypeConstant = IfcSIUnitNameEnum.EMPTY_STRING;

            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // Each case string must match the enumeration member name between the dots, or
            // EnumType2String output would not parse back to the same value.
            switch (enumTypeName)
            {
                case ".AMPERE.":
                    enumTypeConstant = IfcSIUnitNameEnum.AMPERE;
                    break;
                case ".BECQUEREL.":
                    enumTypeConstant = IfcSIUnitNameEnum.BECQUEREL;
                    break;
                case ".CANDELA.":
                    enumTypeConstant = IfcSIUnitNameEnum.CANDELA;
                    break;
                case ".COULOMB.":
                    enumTypeConstant = IfcSIUnitNameEnum.COULOMB;
                    break;
                case ".CUBIC_METRE.":
                    enumTypeConstant = IfcSIUnitNameEnum.CUBIC_METRE;
                    break;
                case ".DEGREE_CELSIUS.":
                    enumTypeConstant = IfcSIUnitNameEnum.DEGREE_CELSIUS;
                    break;
                case ".FARAD.":
                    enumTypeConstant = IfcSIUnitNameEnum.FARAD;
                    break;
                case ".GRAM.":
                    enumTypeConstant = IfcSIUnitNameEnum.GRAM;
                    break;
                case ".GRAY.":
                    enumTypeConstant = IfcSIUnitNameEnum.GRAY;
                    break;
                case ".HENRY.":
                    enumTypeConstant = IfcSIUnitNameEnum.HENRY;
                    break;
                case ".HERTZ.":
                    enumTypeConstant = IfcSIUnitNameEnum.HERTZ;
                    break;
                case ".JOULE.":
                    enumTypeConstant = IfcSIUnitNameEnum.JOULE;
                    break;
                case ".KELVIN.":
                    enumTypeConstant = IfcSIUnitNameEnum.KELVIN;
                    break;
                case ".LUMEN.":
                    enumTypeConstant = IfcSIUnitNameEnum.LUMEN;
                    break;
                case ".LUX.":
                    enumTypeConstant = IfcSIUnitNameEnum.LUX;
                    break;
                case ".METRE.":
                    enumTypeConstant = IfcSIUnitNameEnum.METRE;
                    break;
                case ".MOLE.":
                    enumTypeConstant = IfcSIUnitNameEnum.MOLE;
                    break;
                case ".NEWTON.":
                    enumTypeConstant = IfcSIUnitNameEnum.NEWTON;
                    break;
                case ".OHM.":
                    enumTypeConstant = IfcSIUnitNameEnum.OHM;
                    break;
                case ".PASCAL.":
                    enumTypeConstant = IfcSIUnitNameEnum.PASCAL;
                    break;
                case ".RADIAN.":
                    enumTypeConstant = IfcSIUnitNameEnum.RADIAN;
                    break;
                case ".SECOND.":
                    enumTypeConstant = IfcSIUnitNameEnum.SECOND;
                    break;
                case ".SIEMENS.":
                    enumTypeConstant = IfcSIUnitNameEnum.SIEMENS;
                    break;
                case ".SIEVERT.":
                    enumTypeConstant = IfcSIUnitNameEnum.SIEVERT;
                    break;
                case ".SQUARE_METRE.":
                    enumTypeConstant = IfcSIUnitNameEnum.SQUARE_METRE;
                    break;
                case ".STERADIAN.":
                    enumTypeConstant = IfcSIUnitNameEnum.STERADIAN;
                    break;
                case ".TESLA.":
                    enumTypeConstant = IfcSIUnitNameEnum.TESLA;
                    break;
                case ".VOLT.":
                    enumTypeConstant = IfcSIUnitNameEnum.VOLT;
                    break;
                case ".WATT.":
                    enumTypeConstant = IfcSIUnitNameEnum.WATT;
                    break;
                case ".WEBER.":
                    enumTypeConstant = IfcSIUnitNameEnum.WEBER;
                    break;
                default:
                    enumTypeConstant = IfcSIUnitNameEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }
        
        public static string EnumType2String(IfcSIUnitNameEnum enumTypeConstant)
        {
            // Round-trips with String2EnumType: CUBIC_METRE becomes ".CUBIC_METRE.".
            if (enumTypeConstant == IfcSIUnitNameEnum.EMPTY_STRING) return String.Empty;

            string enumTypeNameString = "." + Enum.GetName(typeof(IfcSIUnitNameEnum), enumTypeConstant) + ".";
            return enumTypeNameString;
        }
    }
}
