/*
 * Wraps a profile type value, CURVE or AREA, read from entity tokens, and converts between the
 * dotted token form and a nested enumeration. Like the other enumeration wrappers, the generator
 * reads one of three forms: the IFCPROFILETYPEENUM type name followed by a token list, a reference
 * token that gives an unresolved placeholder, or a bare token holding the text itself.
 * EMPTY_STRING marks an unset or unrecognised value.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    public class IfcProfileTypeEnum : Mirilix.IFC.Base.IFCBasicObject
    {
        public enum IfcProfileTypeEnumEnum
        {
            CURVE = 0,
            AREA = 1,
            EMPTY_STRING = 2
        }
        public IfcProfileTypeEnum.IfcProfileTypeEnumEnum Value { get; set; }
        /// <summary>
        /// Both the index constructor and the reference constructor start at EMPTY_STRING until
        /// tokens are parsed.
        /// </summary>
        public IfcProfileTypeEnum(int index = -1) : base(index)
        {
            this.Value = IfcProfileTypeEnum.IfcProfileTypeEnumEnum.EMPTY_STRING;
        }
        public IfcProfileTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Value = IfcProfileTypeEnum.IfcProfileTypeEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Any text other than .CURVE. or .AREA., after trimming and uppercasing, leaves Value at
        /// EMPTY_STRING.
        /// </summary>
        public IfcProfileTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = IfcProfileTypeEnum.String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Consumes one token after the base members and advances past it.
            this.Value = IfcProfileTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcProfileTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional marker is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // Created up front because the typed form and the bare form both fill this same
            // instance.
            IfcProfileTypeEnum ifcProfileTypeEnum = new IfcProfileTypeEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string value = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: the value is read from the children of the list after the type name, and
            // position ends past both tokens.
            if (value == "IFCPROFILETYPEENUM")
            {
                position++;
                IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (iFCEntityTokenList == null)
                {
                    return null;
                }
                int childPosition = 0;
                ifcProfileTypeEnum.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref childPosition);
                position++;
            }
            else
            {
                // A non-negative index gives a placeholder holding only that index.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcProfileTypeEnum(new IFCObjectReference(referenceIndex));
                }
                // Bare form: the current token is the enumeration text.
                ifcProfileTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcProfileTypeEnum;
        }
        public static IfcProfileTypeEnum.IfcProfileTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcProfileTypeEnum.IfcProfileTypeEnumEnum result = IfcProfileTypeEnum.IfcProfileTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // For example, " .area. " becomes ".AREA." and maps to AREA.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            // A null name skips both comparisons and falls through to EMPTY_STRING.
            if (enumTypeName != null)
            {
                if (enumTypeName == ".CURVE.")
                {
                    result = IfcProfileTypeEnum.IfcProfileTypeEnumEnum.CURVE;
                    return result;
                }
                if (enumTypeName == ".AREA.")
                {
                    result = IfcProfileTypeEnum.IfcProfileTypeEnumEnum.AREA;
                    return result;
                }
            }
            // Reached for null, empty or unknown text, including "AREA" without its dots.
            result = IfcProfileTypeEnum.IfcProfileTypeEnumEnum.EMPTY_STRING;
            return result;
        }
        public static string EnumType2String(IfcProfileTypeEnum.IfcProfileTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcProfileTypeEnum.IfcProfileTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            // CURVE gives ".CURVE.", which String2EnumType maps back to CURVE.
            return "." + System.Enum.GetName(typeof(IfcProfileTypeEnum.IfcProfileTypeEnumEnum), enumTypeConstant) + ".";
        }
    }
}
