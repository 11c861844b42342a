/*
 * Holds one waste-terminal-type enumeration value and converts between it and the dot-delimited
 * literals, such as .ROOFDRAIN., found in the token stream. The static factory recognises a typed
 * value whose following list holds the literal, a reference that becomes a placeholder, or a bare
 * literal in the current token. GenerateMembersFromEntityTokens reads one literal through
 * String2EnumType, and EnumType2String is its inverse. Converting a constant to text and back
 * gives the same constant, including EMPTY_STRING through the empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWasteTerminalTypeEnum : IFCBasicObject
    {
        #region Fields and Properties


        /// <summary>
        /// Enum constants constraint
        /// </summary>
        public enum IfcWasteTerminalTypeEnumEnum
        {
            FLOORTRAP,
            FLOORWASTE,
            GULLYSUMP,
            GULLYTRAP,
            GREASEINTERCEPTOR,
            OILINTERCEPTOR,
            PETROLINTERCEPTOR,
            ROOFDRAIN,
            WASTEDISPOSALUNIT,
            WASTETRAP,
            USERDEFINED,
            NOTDEFINED,

            /// <summary>
            /// Marks the absence of a recognised literal: constructors start from it,
            /// String2EnumType returns it for null, empty or unknown text, and EnumType2String
            /// gives an empty string for it.
            /// </summary>
            EMPTY_STRING
        }

        /// <summary>
        /// Enum constants constraint
        /// </summary>
        public IfcWasteTerminalTypeEnumEnum Value { get; set; }


        #endregion



        #region Constructors and Destructors
        /// <summary>
        /// The index and reference constructors both leave Value at EMPTY_STRING until a literal is
        /// parsed or set.
        /// </summary>
        public IfcWasteTerminalTypeEnum(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        {
            Value = IfcWasteTerminalTypeEnumEnum.EMPTY_STRING;
        }

        public IfcWasteTerminalTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcWasteTerminalTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Sets Value straight from literal text; text that matches no case yields EMPTY_STRING
        /// instead of throwing.
        /// </summary>
        public IfcWasteTerminalTypeEnum(string enumTypeName, int index = IFCBasicObject.InvalidIndex)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        #endregion




        #region Instance Methods

        #region Member Methods

        /// <summary>
        /// Takes exactly one token after the base attributes as the literal and moves position past
        /// it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = String2EnumType(entityTokens[position].EntityTokenBuffer);
            ++position;
        }
        #endregion



        /// <summary>
        /// Generate a IfcWasteTerminalTypeEnum object from teh token list
        /// </summary>
        /// <param name="entityTokens">The entity token list of the object</param>
        /// <param name="position">Start position in the entityTokens refer to the current parsed token element</param>
        /// <param name="index">The index of the new object</param>
        /// <returns>The new IfcWasteTerminalTypeEnum instance if it is available from the token list, otherwise, null</returns>
        public static IFCBasicObject GenerateIfcWasteTerminalTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
        {
            // Position moves by one for an optional marker, a reference or a bare literal, and by
            // two for a typed value.
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Made before the token shape is known because the typed branch and the bare-literal
            // branch both fill it; the reference branch returns another object.
            IfcWasteTerminalTypeEnum newObj = new IfcWasteTerminalTypeEnum(index);

            string entType = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entType);
            if ("IFCWASTETERMINALTYPEENUM" == typeName)
            {
                ++position;
                // The typed form keeps the literal inside the list after the type-name token, so
                // that list's children are read from 0 and position then moves past the list.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                    return null;

                // Populate the instance members
                int pos = 0;
                newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWasteTerminalTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // A token that is neither a typed value nor a reference is read in place as
                    // the bare literal.
                    newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return newObj;
        }

        /// <summary>
        /// Trims and upper-cases first, so " .floortrap. " gives FLOORTRAP, while "FLOORTRAP"
        /// without the dots falls to the default. Null or empty input skips the trim and also falls
        /// to the default, EMPTY_STRING.
        /// </summary>
        public static IfcWasteTerminalTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWasteTerminalTypeEnumEnum enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".FLOORTRAP.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.FLOORTRAP;
                    break;
                case ".FLOORWASTE.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.FLOORWASTE;
                    break;
                case ".GULLYSUMP.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.GULLYSUMP;
                    break;
                case ".GULLYTRAP.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.GULLYTRAP;
                    break;
                case ".GREASEINTERCEPTOR.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.GREASEINTERCEPTOR;
                    break;
                case ".OILINTERCEPTOR.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.OILINTERCEPTOR;
                    break;
                case ".PETROLINTERCEPTOR.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.PETROLINTERCEPTOR;
                    break;
                case ".ROOFDRAIN.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.ROOFDRAIN;
                    break;
                case ".WASTEDISPOSALUNIT.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.WASTEDISPOSALUNIT;
                    break;
                case ".WASTETRAP.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.WASTETRAP;
                    break;
                case ".USERDEFINED.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumLevelTypeValue = IfcWasteTerminalTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumLevelTypeValue;
        }

        /// <summary>
        /// Wraps the constant's name in dots, so GREASEINTERCEPTOR becomes ".GREASEINTERCEPTOR.";
        /// EMPTY_STRING becomes an empty string, never ".EMPTY_STRING.".
        /// </summary>
        public static string EnumType2String(IfcWasteTerminalTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcWasteTerminalTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string enumTypeName = @"." + Enum.GetName(typeof(IfcWasteTerminalTypeEnumEnum), enumTypeConstant) + @".";
            return enumTypeName;
        }
        #endregion
    }
}
