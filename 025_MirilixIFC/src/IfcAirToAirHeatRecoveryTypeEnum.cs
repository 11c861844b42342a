/*
 * Parses one air-to-air heat recovery type enumeration value from entity tokens and maps it
 * between dotted text and the nested enum. The static generator shares a position with its caller
 * by reference and chooses between an optional marker, a typed wrapper with a child list, a
 * numeric reference, or a bare token. Wrapped and bare values are decoded by
 * GenerateMembersFromEntityTokens through String2EnumType. EnumType2String writes the dotted form
 * that String2EnumType reads back, so each named constant round-trips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// EntityTokenBuffer = [Enumerate] 
    /// Enumerate = .FIXEDPLATECOUNTERFLOWEXCHANGER. | .FIXEDPLATECROSSFLOWEXCHANGER. | .FIXEDPLATEPARALLELFLOWEXCHANGER. | .ROTARYWHEEL. | .RUNAROUNDCOILLOOP. | .HEATPIPE. | .TWINTOWERENTHALPYRECOVERYLOOPS. | .THERMOSIPHONSEALEDTUBEHEATEXCHANGERS. | .THERMOSIPHONCOILTYPEHEATEXCHANGERS. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAirToAirHeatRecoveryTypeEnum : IFCBasicObject
    {

        /// <summary>
        /// Values run from 0 to 11 in declaration order. EMPTY_STRING stands for unset, null or
        /// unrecognised text, and new constants need their own case in String2EnumType.
        /// </summary>
        public enum IfcAirToAirHeatRecoveryTypeEnumEnum : int
        {
                 FIXEDPLATECOUNTERFLOWEXCHANGER = 0,
                 FIXEDPLATECROSSFLOWEXCHANGER = 1,
                 FIXEDPLATEPARALLELFLOWEXCHANGER = 2,
                 ROTARYWHEEL = 3,
                 RUNAROUNDCOILLOOP = 4,
                 HEATPIPE = 5,
                 TWINTOWERENTHALPYRECOVERYLOOPS = 6,
                 THERMOSIPHONSEALEDTUBEHEATEXCHANGERS = 7,
                 THERMOSIPHONCOILTYPEHEATEXCHANGERS = 8,
                 USERDEFINED = 9,
                 NOTDEFINED = 10,
                 EMPTY_STRING = 11
        };
        /// <summary>
        /// Stays EMPTY_STRING after the index and reference constructors until a token or the
        /// string constructor sets it.
        /// </summary>
        public IfcAirToAirHeatRecoveryTypeEnumEnum Value { get; set; }
        public IfcAirToAirHeatRecoveryTypeEnum(int index = -1) : base(index)
        {
             Value = IfcAirToAirHeatRecoveryTypeEnumEnum.EMPTY_STRING;
        }

        public IfcAirToAirHeatRecoveryTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcAirToAirHeatRecoveryTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Parses the text at construction; ".heatpipe." gives HEATPIPE, while unknown text gives
        /// EMPTY_STRING without any error.
        /// </summary>
        public IfcAirToAirHeatRecoveryTypeEnum(string enumTypeName, int index = -1) : base(index)
        {  
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Reads the base members, then takes the token at position as the enumeration text and
        /// advances past it; a null list changes nothing.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[Enumerate]
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// A null list or a position at or past the end returns null and leaves position as it was.
        /// </summary>
        public static IFCBasicObject GenerateIfcAirToAirHeatRecoveryTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            // An optional marker means no value: one token is consumed and null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The object is built before the shape is known; the reference branch drops it and
            // returns a placeholder instead.
            IfcAirToAirHeatRecoveryTypeEnum ret = new IfcAirToAirHeatRecoveryTypeEnum(index);
            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);

            // Typed wrapper: the keyword is skipped, the next token must be a list whose children
            // are parsed from index zero, and then the list is skipped. Starting at 0, position
            // ends at 2.
            if (type == "IFCAIRTOAIRHEATRECOVERYTYPEENUM")
            {
                position++;
                IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
                // A keyword without a list after it returns null with position left one past the
                // keyword.
                if (childTokenList == null) { return null; }
                int subTokenPosition = 0;
                ret.GenerateMembersFromEntityTokens(childTokenList.Children, ref subTokenPosition);
                position++;
            }

            else
            {
                // A non-negative reference index consumes one token and returns a placeholder
                // holding only the reference, with Value at EMPTY_STRING.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAirToAirHeatRecoveryTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // Bare form: the current token is itself the enumeration text.
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ret;
        }

        /// <summary>
        /// Matching uses the trimmed, upper-cased text with its dots: " .RotaryWheel. " gives
        /// ROTARYWHEEL, while "ROTARYWHEEL" without dots or a misspelt name gives EMPTY_STRING.
        /// </summary>
        public static IfcAirToAirHeatRecoveryTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcAirToAirHeatRecoveryTypeEnumEnum enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.EMPTY_STRING;

            // Null and empty strings are not normalised; null matches no case and goes to the
            // default, as does the empty string.
            if(!string.IsNullOrEmpty(enumTypeName))
            {
                 enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".FIXEDPLATECOUNTERFLOWEXCHANGER.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.FIXEDPLATECOUNTERFLOWEXCHANGER;
                    break;
                case ".FIXEDPLATECROSSFLOWEXCHANGER.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.FIXEDPLATECROSSFLOWEXCHANGER;
                    break;
                case ".FIXEDPLATEPARALLELFLOWEXCHANGER.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.FIXEDPLATEPARALLELFLOWEXCHANGER;
                    break;
                case ".ROTARYWHEEL.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.ROTARYWHEEL;
                    break;
                case ".RUNAROUNDCOILLOOP.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.RUNAROUNDCOILLOOP;
                    break;
                case ".HEATPIPE.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.HEATPIPE;
                    break;
                case ".TWINTOWERENTHALPYRECOVERYLOOPS.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.TWINTOWERENTHALPYRECOVERYLOOPS;
                    break;
                case ".THERMOSIPHONSEALEDTUBEHEATEXCHANGERS.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.THERMOSIPHONSEALEDTUBEHEATEXCHANGERS;
                    break;
                case ".THERMOSIPHONCOILTYPEHEATEXCHANGERS.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.THERMOSIPHONCOILTYPEHEATEXCHANGERS;
                    break;
                case ".USERDEFINED.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                     enumType = IfcAirToAirHeatRecoveryTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// Puts a dot on each side of the constant name, for example
        /// THERMOSIPHONCOILTYPEHEATEXCHANGERS becomes ".THERMOSIPHONCOILTYPEHEATEXCHANGERS.".
        /// </summary>
        public static string EnumType2String(IfcAirToAirHeatRecoveryTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as string.Empty, which String2EnumType turns back into
            // EMPTY_STRING.
            if (enumTypeConstant == IfcAirToAirHeatRecoveryTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string name = ".";
            // Enum.GetName returns null for a number that is not a defined constant, leaving "..".
            name += Enum.GetName(typeof(IfcAirToAirHeatRecoveryTypeEnumEnum), enumTypeConstant);
            name += ".";
            return name;
        }

    }
 }
