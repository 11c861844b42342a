/*
 * Parses one air terminal box type enumeration value from a list of entity tokens and converts
 * between its dotted text form and the nested enum. The static generator reads tokens at a shared
 * position that it advances by reference. It chooses between an optional marker, a typed wrapper
 * followed by a child token list, a numeric reference, or a bare enumeration token. Wrapped and
 * bare values both end in GenerateMembersFromEntityTokens, which maps the token text through
 * String2EnumType. EnumType2String does the reverse mapping, and each named constant round-trips
 * through the pair.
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
    /// Enumerate = .CONSTANTFLOW. | .VARIABLEFLOWPRESSUREDEPENDANT. | .VARIABLEFLOWPRESSUREINDEPENDANT. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAirTerminalBoxTypeEnum : IFCBasicObject
    {

        /// <summary>
        /// Each constant has an explicit integer value. EMPTY_STRING is the fallback for unset,
        /// null or unrecognised text, so a new constant also needs its own case in String2EnumType
        /// or it will parse to EMPTY_STRING.
        /// </summary>
        public enum IfcAirTerminalBoxTypeEnumEnum : int
        {
                 CONSTANTFLOW = 0,
                 VARIABLEFLOWPRESSUREDEPENDANT = 1,
                 VARIABLEFLOWPRESSUREINDEPENDANT = 2,
                 USERDEFINED = 3,
                 NOTDEFINED = 4,
                 EMPTY_STRING = 5
        };
        /// <summary>
        /// Holds the parsed constant; the index and reference constructors leave it at EMPTY_STRING
        /// until tokens are read.
        /// </summary>
        public IfcAirTerminalBoxTypeEnumEnum Value { get; set; }
        public IfcAirTerminalBoxTypeEnum(int index = -1) : base(index)
        {
             Value = IfcAirTerminalBoxTypeEnumEnum.EMPTY_STRING;
        }

        public IfcAirTerminalBoxTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcAirTerminalBoxTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Parses the text with String2EnumType, so ".constantflow." gives CONSTANTFLOW while
        /// "CONSTANTFLOW" without the surrounding dots gives EMPTY_STRING.
        /// </summary>
        public IfcAirTerminalBoxTypeEnum(string enumTypeName, int index = -1) : base(index)
        {  
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Lets the base class read its members first, then consumes exactly one more token and
        /// parses its buffer as the enumeration; a null list leaves the object and position
        /// unchanged.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[Enumerate]
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Returns null without moving position when the list is null or position is past its end.
        /// Otherwise position moves forward by one for an optional marker or a reference, by two
        /// for a typed wrapper with its child list, and by whatever member parsing consumes for a
        /// bare token.
        /// </summary>
        public static IFCBasicObject GenerateIfcAirTerminalBoxTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcAirTerminalBoxTypeEnum ret = new IfcAirTerminalBoxTypeEnum(index);
            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);

            // Typed wrapper form: the keyword token is followed by a token list whose children are
            // parsed from index zero, so the outer position moves past both tokens, for example
            // from 3 to 5.
            if (type == "IFCAIRTERMINALBOXTYPEENUM")
            {
                position++;
                IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
                if (childTokenList == null) { return null; }
                int subTokenPosition = 0;
                ret.GenerateMembersFromEntityTokens(childTokenList.Children, ref subTokenPosition);
                position++;
            }

            else
            {
                // A non-negative reference index yields a placeholder that holds only the
                // reference; the object built above is dropped, and the placeholder's Value stays
                // EMPTY_STRING.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAirTerminalBoxTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // Neither wrapper nor reference: the current token itself is read as the
                // enumeration text.
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ret;
        }

        public static IfcAirTerminalBoxTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcAirTerminalBoxTypeEnumEnum enumType = IfcAirTerminalBoxTypeEnumEnum.EMPTY_STRING;

            // Null and empty input skip normalisation; a null string matches no case in the
            // switch, so both fall to the default.
            if(!string.IsNullOrEmpty(enumTypeName))
            {
                 enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".CONSTANTFLOW.":
                     enumType = IfcAirTerminalBoxTypeEnumEnum.CONSTANTFLOW;
                    break;
                case ".VARIABLEFLOWPRESSUREDEPENDANT.":
                     enumType = IfcAirTerminalBoxTypeEnumEnum.VARIABLEFLOWPRESSUREDEPENDANT;
                    break;
                case ".VARIABLEFLOWPRESSUREINDEPENDANT.":
                     enumType = IfcAirTerminalBoxTypeEnumEnum.VARIABLEFLOWPRESSUREINDEPENDANT;
                    break;
                case ".USERDEFINED.":
                     enumType = IfcAirTerminalBoxTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                     enumType = IfcAirTerminalBoxTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                     enumType = IfcAirTerminalBoxTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// Wraps the constant's name in dots, so CONSTANTFLOW gives ".CONSTANTFLOW."; EMPTY_STRING
        /// gives string.Empty, which String2EnumType maps back to EMPTY_STRING.
        /// </summary>
        public static string EnumType2String(IfcAirTerminalBoxTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcAirTerminalBoxTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string name = ".";
            // Enum.GetName returns null for a number that is not a defined constant, which leaves
            // just "..".
            name += Enum.GetName(typeof(IfcAirTerminalBoxTypeEnumEnum), enumTypeConstant);
            name += ".";
            return name;
        }

    }
 }
