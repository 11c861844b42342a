/*
 * Holds the rib direction of a rib-plate profile as one of two enumeration members, parsed from
 * tokenized entity data and written back as dot-delimited text. From the token at the caller's
 * position, the static factory decides whether the value is unset, a reference, wrapped in a
 * type-named list, or a bare value token. It advances the shared position to match that case. All
 * parsing paths end in String2EnumType, and EnumType2String reverses its output for each member.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// Note this automatically generated code from EXPRESS

namespace Mirilix.IFC
{
    /// <summary>
    /// Orientation of the ribs relative to the parameterization in the profile.
    /// 
    /// HISTORY New type in IFC2x.
    /// </summary>
    public class IfcRibPlateDirectionEnum : IFCBasicObject
    {
        public IfcRibPlateDirectionEnumEnum Value { get; set; }
        /// <summary>
        /// EMPTY_STRING stands for no recognised direction: the index and reference constructors
        /// start with it, unknown text parses to it, and it serialises to an empty string.
        /// </summary>
        public enum IfcRibPlateDirectionEnumEnum { DIRECTION_X, DIRECTION_Y, EMPTY_STRING }
        public IfcRibPlateDirectionEnum(int index = -1) : base(index)
        {
            Value = IfcRibPlateDirectionEnumEnum.EMPTY_STRING; 
        }
        public IfcRibPlateDirectionEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcRibPlateDirectionEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Parses the given text at once, so new IfcRibPlateDirectionEnum(".direction_y.") holds
        /// DIRECTION_Y.
        /// </summary>
        public IfcRibPlateDirectionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcRibPlateDirectionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // if $, that means optional attribute is not initilized, return a null to indicate this
            if (entityTokens[position].IsOptional())
            {
                position++;

                // An unset optional attribute is consumed as one token and reported as null, so
                // null here means absent, not a parse failure.
                return null;
            }

            // allocate the object
            IfcRibPlateDirectionEnum created_object = new IfcRibPlateDirectionEnum(index);

            // if it is IFCRIBPLATEDIRECTIONENUM EntityToken, we can get data directly
            string stringBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(stringBuffer);
            // For the tokens [IFCRIBPLATEDIRECTIONENUM, (.DIRECTION_X.)] at position 0, this
            // branch reads DIRECTION_X from the list's children and leaves the caller at position
            // 2.
            if (type == "IFCRIBPLATEDIRECTIONENUM")
            {
                position++;

                // check
                if (!(entityTokens[position] is IFCEntityTokenList))
                    return null;

                int localPosition = 0;
                created_object.GenerateMembersFromEntityTokens((entityTokens[position] as IFCEntityTokenList).Children, ref localPosition);
                position++;
            }
            // if it is a reference to one of IFCRIBPLATEDIRECTIONENUM class objects, return the newly created object
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(stringBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Only one token is consumed, and the returned placeholder holds the reference
                    // without the index argument.
                    return new IfcRibPlateDirectionEnum(new IFCObjectReference(referenceIndex));
                }
                // for other class members we regenerate the object directly from entityTokens
                else
                    created_object.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return created_object;
        }

        public static IfcRibPlateDirectionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcRibPlateDirectionEnumEnum enumResult = IfcRibPlateDirectionEnumEnum.EMPTY_STRING;

            // Null or empty text reaches the switch unchanged and lands in the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".DIRECTION_X.":
                    enumResult = IfcRibPlateDirectionEnumEnum.DIRECTION_X;
                    break;
                case ".DIRECTION_Y.":
                    enumResult = IfcRibPlateDirectionEnumEnum.DIRECTION_Y;
                    break;
                default:
                    enumResult = IfcRibPlateDirectionEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumResult;
        }

        public static string EnumType2String(IfcRibPlateDirectionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcRibPlateDirectionEnumEnum.EMPTY_STRING)
                return string.Empty;

            // DIRECTION_X becomes ".DIRECTION_X.", the same text that String2EnumType accepts.
            string enumTypeName = "." + Enum.GetName(typeof(IfcRibPlateDirectionEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }
    }
}
