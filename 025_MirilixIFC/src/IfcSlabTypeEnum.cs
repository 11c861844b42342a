/*
 * Wraps the slab-type enumeration as a parseable object, so it can appear inline, as a typed
 * value, or as a reference to another entity. Tokens are enumeration literals enclosed in dots,
 * such as ".ROOF.". String2EnumType maps these literals to constants, and EnumType2String maps a
 * constant back to its literal. Every constructor that takes no literal starts Value at
 * EMPTY_STRING, which also marks any literal that is missing or unrecognised.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSlabTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is a sentinel rather than a real literal: it is never produced by a dotted
        /// match and is written back as an empty string.
        /// </summary>
        public enum IfcSlabTypeEnumEnum
        {
            FLOOR, ROOF, LANDING, BASESLAB, USERDEFINED, NOTDEFINED, EMPTY_STRING
        }

        public IfcSlabTypeEnumEnum Value { get; set; }

        public IfcSlabTypeEnum(int index = -1) : base(index)
        {
            this.Value = IfcSlabTypeEnumEnum.EMPTY_STRING;
        }

        public IfcSlabTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Value = IfcSlabTypeEnumEnum.EMPTY_STRING;
        }

        public IfcSlabTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Reads exactly one token after the base members and advances position by one, turning its
        /// text into an enum constant.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Handles three shapes. With the typed form, the type-name token is followed by a list
        /// whose first child is the literal. A reference token produces a placeholder. A plain
        /// literal is read straight from the current token.
        /// </summary>
        public static IFCBasicObject GenerateIfcSlabTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //if token is optional, return null and position + 1
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The instance is created before the branch. On the reference path it is discarded in
            // favour of a reference-only object.
            IfcSlabTypeEnum objectInstance = new IfcSlabTypeEnum(index);
            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);

            // In the typed form position advances twice: once past the type name and once past the
            // list after its children are read.
            if (tokenType == "IFCSLABTYPEENUM")
            {
                position++;
                IFCEntityTokenList rootToken = entityTokens[position] as IFCEntityTokenList;
                if (rootToken == null)
                    return null;

                int elementPosition = 0;
                objectInstance.GenerateMembersFromEntityTokens(rootToken.Children, ref elementPosition);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                // When the token is not a reference, it is taken as a bare literal such as
                // ".FLOOR." and is read in place from the outer list.
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcSlabTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                    objectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objectInstance;
        }

        /// <summary>
        /// Trims the text and upper-cases it with the invariant culture before matching. For
        /// example, " .floor. " becomes ".FLOOR." and maps to FLOOR. Text without the enclosing
        /// dots, such as "FLOOR", falls to the default case and gives EMPTY_STRING.
        /// </summary>
        public static IfcSlabTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcSlabTypeEnumEnum enumTypeConstant = IfcSlabTypeEnumEnum.EMPTY_STRING;
            // A null or empty input skips normalisation and reaches the switch unchanged.
            // Switching on null is legal in C#, so it falls to the default case.
            if (!String.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".FLOOR.":
                    enumTypeConstant = IfcSlabTypeEnumEnum.FLOOR;
                    break;
                case ".ROOF.":
                    enumTypeConstant = IfcSlabTypeEnumEnum.ROOF;
                    break;
                case ".LANDING.":
                    enumTypeConstant = IfcSlabTypeEnumEnum.LANDING;
                    break;
                case ".BASESLAB.":
                    enumTypeConstant = IfcSlabTypeEnumEnum.BASESLAB;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcSlabTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcSlabTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcSlabTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// Wraps the constant's name in dots, so FLOOR gives ".FLOOR.". EMPTY_STRING returns an
        /// empty string instead of ".EMPTY_STRING.".
        /// </summary>
        public static string EnumType2String(IfcSlabTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcSlabTypeEnumEnum.EMPTY_STRING)
                return String.Empty;
            string enumTypeName = "." + Enum.GetName(typeof(IfcSlabTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
