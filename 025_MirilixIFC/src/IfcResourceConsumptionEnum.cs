/*
 * Holds one resource-consumption enumeration value that is read from tokenized entity data and
 * converted to and from its dot-delimited text. The static factory looks at the token at the
 * caller's position and takes one of four paths. It skips an unset optional token, returns a bare
 * reference object, parses a type-named wrapper through its child list, or reads the value token
 * in place. Every parsing path ends in String2EnumType, and EnumType2String writes text that
 * String2EnumType maps back to the same member. The index and reference constructors leave Value
 * at EMPTY_STRING until tokens are parsed.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// Note this automatically generated code from EXPRESS

namespace Mirilix.IFC
{
    public class IfcResourceConsumptionEnum : IFCBasicObject
    {
        public IfcResourceConsumptionEnumEnum Value { get; set; }
        /// <summary>
        /// EMPTY_STRING is the fallback for absent, empty or unrecognised text; no case in
        /// String2EnumType spells it, and EnumType2String turns it into an empty string.
        /// </summary>
        public enum IfcResourceConsumptionEnumEnum { CONSUMED, PARTIALLYCONSUMED, NOTCONSUMED, OCCUPIED, PARTIALLYOCCUPIED, NOTOCCUPIED, USERDEFINED, NOTDEFINED, EMPTY_STRING }
        public IfcResourceConsumptionEnum(int index = -1) : base(index)
        {
            Value = IfcResourceConsumptionEnumEnum.EMPTY_STRING; 
        }
        public IfcResourceConsumptionEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcResourceConsumptionEnumEnum.EMPTY_STRING;
        }
        public IfcResourceConsumptionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token after whatever the base call consumed, so the caller's
            // position ends one past the value token; for example, a token ".NOTOCCUPIED." yields
            // NOTOCCUPIED.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcResourceConsumptionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving the position when there is no token left to read.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // if $, that means optional attribute is not initilized, return a null to indicate this
            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }

            // allocate the object
            IfcResourceConsumptionEnum created_object = new IfcResourceConsumptionEnum(index);

            // if it is IFCRESOURCECONSUMPTIONENUM EntityToken, we can get data directly
            string stringBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(stringBuffer);
            if (type == "IFCRESOURCECONSUMPTIONENUM")
            {
                // Steps past the type-name token; the value is expected in the list token that
                // follows, whose children are read with their own position starting at zero, so
                // the outer position moves by exactly two.
                position++;

                // check
                if (!(entityTokens[position] is IFCEntityTokenList))
                    return null;

                int localPosition = 0;
                created_object.GenerateMembersFromEntityTokens((entityTokens[position] as IFCEntityTokenList).Children, ref localPosition);
                position++;
            }
            // if it is a reference to one of IFCRESOURCECONSUMPTIONENUM class objects, return the newly created object
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(stringBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // The reference object is returned unresolved and does not carry the index
                    // argument; the created_object allocated above is dropped.
                    return new IfcResourceConsumptionEnum(new IFCObjectReference(referenceIndex));
                }
                // for other class members we regenerate the object directly from entityTokens
                else
                    created_object.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return created_object;
        }

        /// <summary>
        /// Trims and upper-cases before matching, so " .consumed. " gives CONSUMED. Null and empty
        /// text skip that step and fall to the default case, as does any text without the
        /// surrounding dots.
        /// </summary>
        public static IfcResourceConsumptionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcResourceConsumptionEnumEnum enumResult = IfcResourceConsumptionEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".CONSUMED.":
                    enumResult = IfcResourceConsumptionEnumEnum.CONSUMED;
                    break;
                case ".PARTIALLYCONSUMED.":
                    enumResult = IfcResourceConsumptionEnumEnum.PARTIALLYCONSUMED;
                    break;
                case ".NOTCONSUMED.":
                    enumResult = IfcResourceConsumptionEnumEnum.NOTCONSUMED;
                    break;
                case ".OCCUPIED.":
                    enumResult = IfcResourceConsumptionEnumEnum.OCCUPIED;
                    break;
                case ".PARTIALLYOCCUPIED.":
                    enumResult = IfcResourceConsumptionEnumEnum.PARTIALLYOCCUPIED;
                    break;
                case ".NOTOCCUPIED.":
                    enumResult = IfcResourceConsumptionEnumEnum.NOTOCCUPIED;
                    break;
                case ".USERDEFINED.":
                    enumResult = IfcResourceConsumptionEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumResult = IfcResourceConsumptionEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumResult = IfcResourceConsumptionEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumResult;
        }

        public static string EnumType2String(IfcResourceConsumptionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcResourceConsumptionEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Wraps the member name in dots, so PARTIALLYOCCUPIED becomes ".PARTIALLYOCCUPIED."; a
            // value outside the declared members gets a null name from Enum.GetName and yields
            // "..".
            string enumTypeName = "." + Enum.GetName(typeof(IfcResourceConsumptionEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }
    }
}
