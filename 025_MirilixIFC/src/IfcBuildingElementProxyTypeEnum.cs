/*
 * Wraps a building element proxy type value and maps its dotted token text to and from the nested
 * enum. The factory accepts a typed form with the text in a nested list, a reference such as #20,
 * or the bare dotted value at the current position. String2EnumType turns text that matches no
 * member into EMPTY_STRING, and EnumType2String turns EMPTY_STRING back into string.Empty.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcBuildingElementProxyTypeEnum : IFCBasicObject
    {
        public IfcBuildingElementProxyTypeEnumEnum Value { get; set; }

        public IfcBuildingElementProxyTypeEnum(Int32 index = -1) : base(index)
        {
            // The value stays EMPTY_STRING until one is parsed.
            Value = IfcBuildingElementProxyTypeEnumEnum.EMPTY_STRING;
        }

        public IfcBuildingElementProxyTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcBuildingElementProxyTypeEnumEnum.EMPTY_STRING;
        }

        public IfcBuildingElementProxyTypeEnum(string enumTypeName, Int32 index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Generate members of IfcBuildingElementProxyTypeEnum class based on entity tokens that are parsed from an IFC file.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // input arguments check
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // This consumes exactly one token and converts its text.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Generate IfcBuildingElementProxyTypeEnum object based on entity tokens that are parsed from an IFC file.
        /// </summary>
        public static IFCBasicObject GenerateIfcBuildingElementProxyTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
        {
            // input arguments check
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // The object is created before the branch because both the typed path and the
            // direct-value path fill it.
            var obj = new IfcBuildingElementProxyTypeEnum(index);
            var buffer = entityTokens[position].EntityTokenBuffer;
            var className = IFCDataTransformation.GetType(buffer);

            // The typed form consumes two outer tokens: the name, and then the list whose first
            // child holds the text.
            if (className == "IFCBUILDINGELEMENTPROXYTYPEENUM")
            {
                position++;
                var structList = entityTokens[position] as IFCEntityTokenList;
                if (structList == null)
                {
                    // If the token after the name is not a list, null is returned and position
                    // stays on that token.
                    return null;
                }

                var start = 0;
                obj.GenerateMembersFromEntityTokens(structList.Children, ref start);
                position++;
            }
            // for 'ifcObject = #20' situation
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                // should always have a valid reference index
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcBuildingElementProxyTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // for IFC direct value situation
                else
                {
                    // No type name and no reference, so the current token is read directly as the
                    // dotted value and consumed.
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }

        public enum IfcBuildingElementProxyTypeEnumEnum
        {
            USERDEFINED, NOTDEFINED, EMPTY_STRING
        }

        public static IfcBuildingElementProxyTypeEnumEnum String2EnumType(string enumTypeName)
        {
            var enumType = IfcBuildingElementProxyTypeEnumEnum.EMPTY_STRING;
            // Null or empty input skips normalising, and the switch sends it to the default.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // For example, " .userdefined. " normalises to ".USERDEFINED." and maps to
            // USERDEFINED. Text without dots, such as USERDEFINED, falls to EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".USERDEFINED.":
                    enumType = IfcBuildingElementProxyTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcBuildingElementProxyTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumType = IfcBuildingElementProxyTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumType;
        }

        public static string EnumType2String(IfcBuildingElementProxyTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no dotted form and becomes string.Empty.
            if (enumTypeConstant == IfcBuildingElementProxyTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // For example, NOTDEFINED gives ".NOTDEFINED.", which String2EnumType maps back to
            // NOTDEFINED.
            var constantString = "." + Enum.GetName(typeof(IfcBuildingElementProxyTypeEnumEnum), enumTypeConstant) + ".";
            return constantString;
        }
    }
}
