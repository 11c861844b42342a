/*
 * Reads one air terminal type enumeration value from entity tokens and converts it to and from its
 * dotted text form. GenerateIfcAirTerminalTypeEnumFromEntityTokenList advances a shared position
 * passed by reference and picks one of four token shapes: optional marker, typed wrapper plus
 * child list, numeric reference, or bare token. Wrapped and bare values are parsed by
 * GenerateMembersFromEntityTokens through String2EnumType. EnumType2String produces the text that
 * String2EnumType accepts, so each named constant round-trips.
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
    /// Enumerate = .GRILLE. | .REGISTER. | .DIFFUSER. | .EYEBALL. | .IRIS. | .LINEARGRILLE. | .LINEARDIFFUSER. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAirTerminalTypeEnum : IFCBasicObject
    {

        /// <summary>
        /// Values run from 0 to 9 in declaration order. EMPTY_STRING marks an unset or unrecognised
        /// value, and any new constant needs a matching case in String2EnumType.
        /// </summary>
        public enum IfcAirTerminalTypeEnumEnum : int
        {
                 GRILLE = 0,
                 REGISTER = 1,
                 DIFFUSER = 2,
                 EYEBALL = 3,
                 IRIS = 4,
                 LINEARGRILLE = 5,
                 LINEARDIFFUSER = 6,
                 USERDEFINED = 7,
                 NOTDEFINED = 8,
                 EMPTY_STRING = 9
        };
        /// <summary>
        /// Starts as EMPTY_STRING in the index and reference constructors; only parsing or the
        /// string constructor gives it another constant.
        /// </summary>
        public IfcAirTerminalTypeEnumEnum Value { get; set; }
        public IfcAirTerminalTypeEnum(int index = -1) : base(index)
        {
             Value = IfcAirTerminalTypeEnumEnum.EMPTY_STRING;
        }

        public IfcAirTerminalTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcAirTerminalTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// For example, " .Iris. " is trimmed and upper-cased to ".IRIS." and stored as IRIS.
        /// </summary>
        public IfcAirTerminalTypeEnum(string enumTypeName, int index = -1) : base(index)
        {  
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// After the base members, the token at position is taken as the enumeration and position
        /// moves on by one; a null list returns immediately.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[Enumerate]
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// A null list or a position at or past the end returns null with position untouched. An
        /// optional marker consumes one token and yields null, so the caller's property stays
        /// unset.
        /// </summary>
        public static IFCBasicObject GenerateIfcAirTerminalTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The object is created before the token shape is known and is returned only for the
            // wrapper and bare shapes.
            IfcAirTerminalTypeEnum ret = new IfcAirTerminalTypeEnum(index);
            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);

            // Typed wrapper: skip the keyword, parse the following list's children from zero, then
            // skip the list, for a total advance of two tokens.
            if (type == "IFCAIRTERMINALTYPEENUM")
            {
                position++;
                IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
                // A keyword that is not followed by a list returns null with position one past the
                // keyword.
                if (childTokenList == null) { return null; }
                int subTokenPosition = 0;
                ret.GenerateMembersFromEntityTokens(childTokenList.Children, ref subTokenPosition);
                position++;
            }

            else
            {
                // A non-negative reference index consumes one token and returns a placeholder
                // carrying only that reference, with Value left at EMPTY_STRING.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAirTerminalTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // Bare form: the current token is the enumeration text and is parsed in place.
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ret;
        }

        /// <summary>
        /// Lookup is exact after trimming and upper-casing, and the surrounding dots are required:
        /// ".lineargrille." gives LINEARGRILLE, but "LINEARGRILLE" and ".LINEAR GRILLE." give
        /// EMPTY_STRING.
        /// </summary>
        public static IfcAirTerminalTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcAirTerminalTypeEnumEnum enumType = IfcAirTerminalTypeEnumEnum.EMPTY_STRING;

            // Null or empty text is not normalised; null matches no case and reaches the default
            // branch.
            if(!string.IsNullOrEmpty(enumTypeName))
            {
                 enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".GRILLE.":
                     enumType = IfcAirTerminalTypeEnumEnum.GRILLE;
                    break;
                case ".REGISTER.":
                     enumType = IfcAirTerminalTypeEnumEnum.REGISTER;
                    break;
                case ".DIFFUSER.":
                     enumType = IfcAirTerminalTypeEnumEnum.DIFFUSER;
                    break;
                case ".EYEBALL.":
                     enumType = IfcAirTerminalTypeEnumEnum.EYEBALL;
                    break;
                case ".IRIS.":
                     enumType = IfcAirTerminalTypeEnumEnum.IRIS;
                    break;
                case ".LINEARGRILLE.":
                     enumType = IfcAirTerminalTypeEnumEnum.LINEARGRILLE;
                    break;
                case ".LINEARDIFFUSER.":
                     enumType = IfcAirTerminalTypeEnumEnum.LINEARDIFFUSER;
                    break;
                case ".USERDEFINED.":
                     enumType = IfcAirTerminalTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                     enumType = IfcAirTerminalTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                     enumType = IfcAirTerminalTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        /// <summary>
        /// Adds a dot on each side of the constant name, so DIFFUSER becomes ".DIFFUSER.";
        /// EMPTY_STRING becomes string.Empty.
        /// </summary>
        public static string EnumType2String(IfcAirTerminalTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcAirTerminalTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string name = ".";
            // For a number that is not a defined constant, Enum.GetName returns null and the
            // result is "..".
            name += Enum.GetName(typeof(IfcAirTerminalTypeEnumEnum), enumTypeConstant);
            name += ".";
            return name;
        }

    }
 }
