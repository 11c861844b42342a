/*
 * Represents the address type enumeration and converts between dotted text such as .OFFICE. and
 * IfcAddressTypeEnumEnum. The generator turns a reference token into a reference-only object.
 * Otherwise it reads either an IFCADDRESSTYPEENUM type token with its following list, or a bare
 * value token. Both value paths end in GenerateMembersFromEntityTokens, which converts one token
 * with String2EnumType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAddressTypeEnum : IFCBasicObject
    {
        public enum IfcAddressTypeEnumEnum
        {
            OFFICE,
            SITE,
            HOME,
            DISTRIBUTIONPOINT,
            USERDEFINED,
            /// <summary>
            /// This member is the default Value and the result for null, empty or unmatched text,
            /// and EnumType2String writes it as an empty string.
            /// </summary>
            EMPTY_STRING,
        }

        public IfcAddressTypeEnumEnum Value { get; set; }

        public IfcAddressTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcAddressTypeEnumEnum.EMPTY_STRING;
        }
        public IfcAddressTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcAddressTypeEnumEnum.EMPTY_STRING;
        }
        public IfcAddressTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // IfcBasicObject super types
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads and consumes one token, after the base members have been read from the same
            // list.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Returns null when the list is null or exhausted, when the token is optional (it is
        /// consumed), or when a type token lacks a following list.
        /// </summary>
        public static IFCBasicObject GenerateIfcAddressTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null
                || position >= entityTokens.Count)
            {
                return null;
            }
            IFCEntityToken currentEntityToken = entityTokens[position];
            if (currentEntityToken.IsOptional())
            {
                position++;
                return null;
            }
            IfcAddressTypeEnum addressType = new IfcAddressTypeEnum(index);

            string tokenBuffer = currentEntityToken.EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            // The typed form moves position past both the type token and its list. The value is
            // parsed from the list's children starting at 0.
            if (type == "IFCADDRESSTYPEENUM")
            {
                // Consume type
                position++;
                IFCEntityTokenList currentTokenList = entityTokens[position] as IFCEntityTokenList;
                if (currentTokenList == null)
                {
                    return null;
                }

                int subPosition = 0;
                addressType.GenerateMembersFromEntityTokens(currentTokenList.Children, ref subPosition);

                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAddressTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // The bare form consumes just the current token as the value.
                addressType.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return addressType;
        }


        /// <summary>
        /// Normalises with Trim and ToUpperInvariant before matching, so " .site. " becomes SITE.
        /// Text without surrounding dots, such as OFFICE, gives EMPTY_STRING.
        /// </summary>
        public static IfcAddressTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcAddressTypeEnumEnum value = IfcAddressTypeEnumEnum.EMPTY_STRING;
            if (string.IsNullOrEmpty(enumTypeName) == false)
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".OFFICE.":
                    {
                        value = IfcAddressTypeEnumEnum.OFFICE;
                        break;
                    }
                case ".SITE.":
                    {
                        value = IfcAddressTypeEnumEnum.SITE;
                        break;
                    }
                case ".HOME.":
                    {
                        value = IfcAddressTypeEnumEnum.HOME;
                        break;
                    }
                case ".DISTRIBUTIONPOINT.":
                    {
                        value = IfcAddressTypeEnumEnum.DISTRIBUTIONPOINT;
                        break;
                    }
                case ".USERDEFINED.":
                    {
                        value = IfcAddressTypeEnumEnum.USERDEFINED;
                        break;
                    }
                default:
                    {
                        value = IfcAddressTypeEnumEnum.EMPTY_STRING;
                        break;
                    }
            }
            return value;
        }

        /// <summary>
        /// DISTRIBUTIONPOINT becomes .DISTRIBUTIONPOINT. Every non-empty result is accepted by
        /// String2EnumType and maps back to the same member.
        /// </summary>
        public static string EnumType2String(IfcAddressTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcAddressTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            string enumTypeName = "." + Enum.GetName(typeof(IfcAddressTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
