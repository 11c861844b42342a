/*
 * Wraps the controller type enumeration, converting between the dotted token form such as
 * .PROPORTIONAL. and the nested enum. Every constructor that is not given a name starts at
 * EMPTY_STRING, which also marks any unrecognized or absent text. The factory reads a typed form
 * with the value inside a list, a reference token as a placeholder, or a bare token at the current
 * position. GenerateMembersFromEntityTokens turns that single token into a value through
 * String2EnumType.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcControllerTypeEnum : IFCBasicObject
    {
        #region Enum type
        public enum IfcControllerTypeEnumEnum
        {
            FLOATING,
            PROPORTIONAL,
            PROPORTIONALINTEGRAL,
            PROPORTIONALINTEGRALDERIVATIVE,
            TIMEDTWOPOSITION,
            TWOPOSITION,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Stands for absent or unrecognized text rather than any dotted constant;
            /// String2EnumType yields it only from its default branch.
            /// </summary>
            EMPTY_STRING
        };
        #endregion

        #region IFC ENTITY attributes

        /// <summary>
        /// 1) Value
        /// </summary>
        public IfcControllerTypeEnumEnum Value { get; set; }


        #endregion

        public IfcControllerTypeEnum(int index = -1) : base(index)
        {
            Value = IfcControllerTypeEnumEnum.EMPTY_STRING;
        }
        public IfcControllerTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        { Value = IfcControllerTypeEnumEnum.EMPTY_STRING; }
        /// <summary>
        /// Parses the dotted text directly, so new IfcControllerTypeEnum(".FLOATING.") holds
        /// FLOATING.
        /// </summary>
        public IfcControllerTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        #region IFC ENTITY methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token, so position moves on by one.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcControllerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcControllerTypeEnum ifcControllerTypeEnum = new IfcControllerTypeEnum(index);

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            // Typed form: after the name token, the list's children are parsed from 0, and
            // position then steps past the list.
            if (entityTypeName == "IFCCONTROLLERTYPEENUM")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int nestedPosition = 0;
                ifcControllerTypeEnum.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);
                position++;
            }
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcControllerTypeEnum(new IFCObjectReference(objectRefernceNumber));
                }
                // Bare form: the current token itself is the dotted constant, and it is consumed
                // in place.
                ifcControllerTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcControllerTypeEnum;
        }

        public static IfcControllerTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcControllerTypeEnumEnum result = IfcControllerTypeEnumEnum.EMPTY_STRING;
            // Whitespace and case are ignored, so " .twoposition. " maps to TWOPOSITION; null or
            // empty text reaches the default branch.
            if (string.IsNullOrEmpty(enumTypeName) == false)
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // The cases include the surrounding dots, so text without them, such as FLOATING,
            // falls to EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".FLOATING.":
                    result = IfcControllerTypeEnumEnum.FLOATING;
                    break;
                case ".PROPORTIONAL.":
                    result = IfcControllerTypeEnumEnum.PROPORTIONAL;
                    break;
                case ".PROPORTIONALINTEGRAL.":
                    result = IfcControllerTypeEnumEnum.PROPORTIONALINTEGRAL;
                    break;
                case ".PROPORTIONALINTEGRALDERIVATIVE.":
                    result = IfcControllerTypeEnumEnum.PROPORTIONALINTEGRALDERIVATIVE;
                    break;
                case ".TIMEDTWOPOSITION.":
                    result = IfcControllerTypeEnumEnum.TIMEDTWOPOSITION;
                    break;
                case ".TWOPOSITION.":
                    result = IfcControllerTypeEnumEnum.TWOPOSITION;
                    break;
                case ".USERDEFINED.":
                    result = IfcControllerTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    result = IfcControllerTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    result = IfcControllerTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Reverses String2EnumType for every constant except EMPTY_STRING, which gives an empty
        /// string that parses back to EMPTY_STRING.
        /// </summary>
        public static string EnumType2String(IfcControllerTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcControllerTypeEnumEnum.EMPTY_STRING)
                return String.Empty;
            // Enum.GetName yields the constant's name, so TIMEDTWOPOSITION becomes
            // .TIMEDTWOPOSITION., which String2EnumType parses back to the same constant.
            string quotedConstant = "." + System.Enum.GetName(typeof(IfcControllerTypeEnumEnum), enumTypeConstant) + ".";
            return quotedConstant;
        }
        #endregion
    }
}
