/*
 * Wraps one IfcOccupantTypeEnumEnum value, the predefined type of an occupant, and converts
 * between it and dotted token text such as ".TENANT.". The static generator reads either the type
 * name followed by a list that holds the value, a reference that produces a placeholder, or a bare
 * value token at the current position. Text that does not match a known constant becomes
 * EMPTY_STRING, and EnumType2String turns EMPTY_STRING back into an empty string, so unknown input
 * does not round-trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOccupantTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// USERDEFINED and NOTDEFINED parse like the other constants. Only EMPTY_STRING has no
        /// token text; it stands for missing or unknown input.
        /// </summary>
        public enum IfcOccupantTypeEnumEnum
        {
            ASSIGNEE,
            ASSIGNOR,
            LESSEE,
            LESSOR,
            LETTINGAGENT,
            OWNER,
            TENANT,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING,
        }

        public IfcOccupantTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Value starts as EMPTY_STRING until a parse, or the string constructor, assigns it.
        /// </summary>
        public IfcOccupantTypeEnum(int index = -1)
            : base(index)
        {
            this.Value = IfcOccupantTypeEnumEnum.EMPTY_STRING;
        }

        public IfcOccupantTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            this.Value = IfcOccupantTypeEnumEnum.EMPTY_STRING;
        }

        public IfcOccupantTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// After the base class reads its part, the current token is taken as the value text, and
        /// position moves past it.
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

        public static IFCBasicObject GenerateIfcOccupantTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens,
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

            var theIfcOccupantTypeEnum = new IfcOccupantTypeEnum(index);

            var valString = entityTokens[position].EntityTokenBuffer;
            var entityType = IFCDataTransformation.GetType(valString);

            // Typed form: move past the type-name token, parse the next token's children from a
            // local position of 0, then move past that list as well.
            if (entityType == "IFCOCCUPANTTYPEENUM")
            {
                ++position;
                var childToken = entityTokens[position] as IFCEntityTokenList;
                if (null == childToken)
                {
                    // The token after the type name is not a list: null is returned, and position
                    // stays on that token.
                    return null;
                }
                var tempPosition = 0;
                theIfcOccupantTypeEnum.GenerateMembersFromEntityTokens(childToken.Children, ref tempPosition);
                ++position;
            }
            else
            {
                //try to pass reference first
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(valString);
                // Reference form: the placeholder keeps only the index, and its Value stays
                // EMPTY_STRING until the owner swaps it for the stored object.
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcOccupantTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare form: the value is read from the outer list at position, which advances
                // past it.
                theIfcOccupantTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return theIfcOccupantTypeEnum;
        }

        /// <summary>
        /// Example: "\t.lessee. " is trimmed and upper-cased to ".LESSEE." and gives LESSEE. Text
        /// without the surrounding dots, null and empty text reach default and give EMPTY_STRING.
        /// </summary>
        public static IfcOccupantTypeEnumEnum String2EnumType(string enumTypeName)
        {
            var enumTypeConstant = IfcOccupantTypeEnumEnum.EMPTY_STRING;
            if (false == String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".ASSIGNEE.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.ASSIGNEE;
                    break;

                case ".ASSIGNOR.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.ASSIGNOR;
                    break;

                case ".LESSEE.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.LESSEE;
                    break;

                case ".LESSOR.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.LESSOR;
                    break;

                case ".LETTINGAGENT.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.LETTINGAGENT;
                    break;

                case ".OWNER.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.OWNER;
                    break;

                case ".TENANT.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.TENANT;
                    break;

                case ".USERDEFINED.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    enumTypeConstant = IfcOccupantTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    enumTypeConstant = IfcOccupantTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        public static string EnumType2String(IfcOccupantTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcOccupantTypeEnumEnum.EMPTY_STRING)
            {
                return String.Empty;
            }

            // Example: LETTINGAGENT gives ".LETTINGAGENT.", which String2EnumType maps straight
            // back to LETTINGAGENT.
            var enumTypeName = "." + Enum.GetName(typeof(IfcOccupantTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
