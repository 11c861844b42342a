/*
 * Wraps one IfcObjectTypeEnumEnum value and converts between it and its dotted token text, for
 * example ".PRODUCT." to PRODUCT and back. The static generator accepts three token shapes: the
 * type name followed by an attribute list whose child holds the value, a reference that becomes a
 * placeholder, or a bare value token read in place. String2EnumType maps text to a constant and
 * falls back to EMPTY_STRING for anything it does not recognise. EnumType2String maps back and
 * turns EMPTY_STRING into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcObjectTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is never read from token text; it marks missing or unrecognised input and
        /// is the starting value of every instance.
        /// </summary>
        public enum IfcObjectTypeEnumEnum
        {
            PRODUCT,
            PROCESS,
            CONTROL,
            RESOURCE,
            ACTOR,
            GROUP,
            PROJECT,
            NOTDEFINED,
            EMPTY_STRING,
        }

        public IfcObjectTypeEnumEnum Value { get; set; }

        public IfcObjectTypeEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcObjectTypeEnumEnum.EMPTY_STRING;
        }

        public IfcObjectTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcObjectTypeEnumEnum.EMPTY_STRING;
        }

        public IfcObjectTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// After the base class has read its part, the token now at position is taken as the value
        /// text, and position moves one past it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcObjectTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                  ref int position,
                                                                                  int index = -1)

        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }

            //resolve optional entity token
            if (entityTokens[position].IsOptional() == true)
            {
                ++position;
                return null;
            }

            var theIfcObjectTypeEnum = new IfcObjectTypeEnum(index);

            var valString = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType(valString);

            // Typed form: skip the type-name token, parse the following list with its own position
            // starting at 0, then step past the list. Position ends two tokens further on.
            if (entityType == "IFCOBJECTTYPEENUM")
            {
                ++position;
                var childToken = entityTokens[position] as IFCEntityTokenList;
                if (null == childToken)
                {
                    // The token after the type name is not a list: null is returned and position
                    // is left on that token.
                    return null;
                }
                var tempPosition = 0;
                theIfcObjectTypeEnum.GenerateMembersFromEntityTokens(childToken.Children, ref tempPosition);
                ++position;
            }
            else
            {
                //try to pass reference first
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(valString);
                // Reference form: the placeholder holds only the reference index, and its Value
                // stays EMPTY_STRING.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcObjectTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare form: the value token is read straight from the outer list, so position
                // advances by what the base class consumes plus one.
                theIfcObjectTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return theIfcObjectTypeEnum;
        }

        /// <summary>
        /// Example: " .product. " is trimmed and upper-cased to ".PRODUCT." and gives PRODUCT.
        /// "PRODUCT" without dots, null and empty text all reach default and give EMPTY_STRING,
        /// because a switch on a null string matches no case.
        /// </summary>
        public static IfcObjectTypeEnumEnum String2EnumType(string enumTypeName)
        {
            var enumTypeConstant = IfcObjectTypeEnumEnum.EMPTY_STRING;
            if (false == String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".PRODUCT.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.PRODUCT;
                    break;

                case ".PROCESS.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.PROCESS;
                    break;

                case ".CONTROL.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.CONTROL;
                    break;

                case ".RESOURCE.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.RESOURCE;
                    break;

                case ".ACTOR.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.ACTOR;
                    break;

                case ".GROUP.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.GROUP;
                    break;

                case ".PROJECT.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.PROJECT;
                    break;

                case ".NOTDEFINED.":
                    enumTypeConstant = IfcObjectTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    enumTypeConstant = IfcObjectTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        public static string EnumType2String(IfcObjectTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcObjectTypeEnumEnum.EMPTY_STRING)
            {
                return String.Empty;
            }

            // Example: GROUP gives ".GROUP.", the same text String2EnumType accepts, so every
            // constant except EMPTY_STRING survives a round trip.
            var enumTypeName = "." + Enum.GetName(typeof(IfcObjectTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
