/*
 * Reads one alarm type enumeration value from entity tokens and converts it to and from its dotted
 * text form. The static generator advances a shared position by reference and accepts an optional
 * marker, a typed wrapper with a child list, a numeric reference, or a bare token. Wrapped and
 * bare values are parsed by GenerateMembersFromEntityTokens through String2EnumType.
 * EnumType2String writes the form String2EnumType accepts, so each named constant round-trips.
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
    /// Enumerate = .BELL. | .BREAKGLASSBUTTON. | .LIGHT. | .MANUALPULLBOX. | .SIREN. | .WHISTLE. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAlarmTypeEnum : IFCBasicObject
    {

        /// <summary>
        /// Values run from 0 to 8 in declaration order. EMPTY_STRING stands for unset or
        /// unrecognised text, and a new constant needs a case in String2EnumType.
        /// </summary>
        public enum IfcAlarmTypeEnumEnum : int
        {
                 BELL = 0,
                 BREAKGLASSBUTTON = 1,
                 LIGHT = 2,
                 MANUALPULLBOX = 3,
                 SIREN = 4,
                 WHISTLE = 5,
                 USERDEFINED = 6,
                 NOTDEFINED = 7,
                 EMPTY_STRING = 8
        };
        /// <summary>
        /// EMPTY_STRING after the index and reference constructors until a token or the string
        /// constructor sets it.
        /// </summary>
        public IfcAlarmTypeEnumEnum Value { get; set; }
        public IfcAlarmTypeEnum(int index = -1) : base(index)
        {
             Value = IfcAlarmTypeEnumEnum.EMPTY_STRING;
        }

        public IfcAlarmTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcAlarmTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// For example, " .siren. " becomes ".SIREN." and is stored as SIREN.
        /// </summary>
        public IfcAlarmTypeEnum(string enumTypeName, int index = -1) : base(index)
        {  
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// After the base members, one token is consumed and its buffer parsed; a null list returns
        /// without changes.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[Enumerate]
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// A null list or a position at or past the end returns null with position untouched; an
        /// optional marker consumes one token and returns null.
        /// </summary>
        public static IFCBasicObject GenerateIfcAlarmTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcAlarmTypeEnum ret = new IfcAlarmTypeEnum(index);
            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);

            // Typed wrapper: skip the keyword, parse the following list's children from zero, then
            // skip the list, so position advances by two.
            if (type == "IFCALARMTYPEENUM")
            {
                position++;
                // The bounds check covers a keyword that is the last token of the list.
                IFCEntityTokenList childTokenList = position < entityTokens.Count ? entityTokens[position] as IFCEntityTokenList : null;
                // If the child list is missing, null is returned and position is left on the token
                // that was not a list, or at the end of the list.
                if (childTokenList == null) { return null; }
                int subTokenPosition = 0;
                ret.GenerateMembersFromEntityTokens(childTokenList.Children, ref subTokenPosition);
                position++;
            }

            else
            {
                // A non-negative reference index consumes one token and returns a placeholder
                // whose Value stays EMPTY_STRING.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAlarmTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // Bare form: the current token is parsed in place as the enumeration text.
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ret;
        }

        /// <summary>
        /// Matching is exact on trimmed, upper-cased text with the dots kept: ".BreakGlassButton."
        /// gives BREAKGLASSBUTTON, while "BELL" without dots gives EMPTY_STRING.
        /// </summary>
        public static IfcAlarmTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcAlarmTypeEnumEnum enumType = IfcAlarmTypeEnumEnum.EMPTY_STRING;

            // Null and empty text are not normalised; null matches no case and falls to the
            // default.
            if(!string.IsNullOrEmpty(enumTypeName))
            {
                 enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".BELL.":
                     enumType = IfcAlarmTypeEnumEnum.BELL;
                    break;
                case ".BREAKGLASSBUTTON.":
                     enumType = IfcAlarmTypeEnumEnum.BREAKGLASSBUTTON;
                    break;
                case ".LIGHT.":
                     enumType = IfcAlarmTypeEnumEnum.LIGHT;
                    break;
                case ".MANUALPULLBOX.":
                     enumType = IfcAlarmTypeEnumEnum.MANUALPULLBOX;
                    break;
                case ".SIREN.":
                     enumType = IfcAlarmTypeEnumEnum.SIREN;
                    break;
                case ".WHISTLE.":
                     enumType = IfcAlarmTypeEnumEnum.WHISTLE;
                    break;
                case ".USERDEFINED.":
                     enumType = IfcAlarmTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                     enumType = IfcAlarmTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                     enumType = IfcAlarmTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// Surrounds the constant name with dots, so MANUALPULLBOX gives ".MANUALPULLBOX.";
        /// EMPTY_STRING gives string.Empty.
        /// </summary>
        public static string EnumType2String(IfcAlarmTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcAlarmTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string name = ".";
            // For a number that is not a defined constant, Enum.GetName returns null and the
            // result is "..".
            name += Enum.GetName(typeof(IfcAlarmTypeEnumEnum), enumTypeConstant);
            name += ".";
            return name;
        }

    }
 }
