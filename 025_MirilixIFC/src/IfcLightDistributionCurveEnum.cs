/*
 * Wraps one constant from a fixed list of light distribution curves and converts between it and
 * the dotted text form, such as .TYPE_A., used in the token stream. The generator accepts three
 * shapes: a type name followed by a parenthesised list holding the value, a reference to another
 * entity, or a bare value token. String2EnumType and EnumType2String are inverses for every
 * constant except EMPTY_STRING, which marks an unset or unrecognised value and writes as an empty
 * string.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcLightDistributionCurveEnum : IFCBasicObject
    {
        public IfcLightDistributionCurveEnumEnum Value { get; set; }

        public IfcLightDistributionCurveEnum(int index = -1)
            : base(index)
        {
            Value = IfcLightDistributionCurveEnumEnum.EMPTY_STRING;
        }

        public IfcLightDistributionCurveEnum(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcLightDistributionCurveEnumEnum.EMPTY_STRING;
        }

        public IfcLightDistributionCurveEnum(string enumTypeName, int index = -1)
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
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Consumes exactly one token after the base members: the value itself.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcLightDistributionCurveEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcLightDistributionCurveEnum ret = new IfcLightDistributionCurveEnum(index);
            string type = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(type);
            if (entityType == "IFCLIGHTDISTRIBUTIONCURVEENUM")
            {
                // In the wrapped form the type name token is consumed here, and the next token
                // must be the list whose children hold the value.
                position++;
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null)
                {
                    // position has already moved past the type name at this point.
                    return null;
                }
                int childPosition = 0;
                ret.GenerateMembersFromEntityTokens(list.Children, ref childPosition);
                // The list counts as one token at this level, since its children were read with
                // their own counter starting at zero.
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(type);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcLightDistributionCurveEnum(new Data.IFCObjectReference(refIndex));
                }
                // Bare form: the current token is the value, so .TYPE_B. yields TYPE_B and
                // position advances by one.
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ret;
        }

        public static IfcLightDistributionCurveEnumEnum String2EnumType(string enumTypeName)
        {
            IfcLightDistributionCurveEnumEnum ret = IfcLightDistributionCurveEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Trimming and invariant uppercasing let " .type_c. " match .TYPE_C.; null or
                // empty text reaches the switch unchanged and falls to EMPTY_STRING.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".TYPE_A.":
                    ret = IfcLightDistributionCurveEnumEnum.TYPE_A;
                    break;
                case ".TYPE_B.":
                    ret = IfcLightDistributionCurveEnumEnum.TYPE_B;
                    break;
                case ".TYPE_C.":
                    ret = IfcLightDistributionCurveEnumEnum.TYPE_C;
                    break;
                case ".NOTDEFINED.":
                    ret = IfcLightDistributionCurveEnumEnum.NOTDEFINED;
                    break;
                default:
                    ret = IfcLightDistributionCurveEnumEnum.EMPTY_STRING;
                    break;
            }
            return ret;
        }

        public static string EnumType2String(IfcLightDistributionCurveEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING writes as an empty string, so the dotted text .EMPTY_STRING is never
            // produced.
            if (enumTypeConstant == IfcLightDistributionCurveEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // Wraps the constant's name in dots, so NOTDEFINED becomes .NOTDEFINED., which
            // String2EnumType maps back.
            string ret = "." + Enum.GetName(typeof(IfcLightDistributionCurveEnumEnum), enumTypeConstant) + ".";
            return ret;
        }

        public enum IfcLightDistributionCurveEnumEnum
        {
            TYPE_A,
            TYPE_B,
            TYPE_C,
            NOTDEFINED,
            /// <summary>
            /// NOTDEFINED is parsed from its own text, whereas EMPTY_STRING marks the absence of a
            /// value and has no text form.
            /// </summary>
            EMPTY_STRING
        }
    }
}
