/*
 * Wraps one light emission source constant, such as fluorescent or tungsten filament, and converts
 * between it and the dotted token text. The generator reads one of three shapes: a type name
 * followed by a parenthesised list holding the value, a reference token that becomes a
 * placeholder, or a bare value token. The wrapped and bare paths end with
 * GenerateMembersFromEntityTokens consuming the single value token. String2EnumType parses text
 * into a constant and EnumType2String writes it back, with EMPTY_STRING marking a missing or
 * unrecognised value.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcLightEmissionSourceEnum : IFCBasicObject
    {
        /// <summary>
        /// Holds EMPTY_STRING until a value is parsed or given.
        /// </summary>
        public IfcLightEmissionSourceEnumEnum Value { get; set; }

        public IfcLightEmissionSourceEnum(int index = -1)
            : base(index)
        {
            Value = IfcLightEmissionSourceEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// A placeholder holding only a reference, with no value of its own.
        /// </summary>
        public IfcLightEmissionSourceEnum(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcLightEmissionSourceEnumEnum.EMPTY_STRING;
        }

        public IfcLightEmissionSourceEnum(string enumTypeName, int index = -1)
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
            // Reads exactly one token, the value, after whatever the base reads.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcLightEmissionSourceEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcLightEmissionSourceEnum ret = new IfcLightEmissionSourceEnum(index);
            string type = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(type);
            // The wrapped form takes two tokens: one for the type name and one for the list.
            if (entityType == "IFCLIGHTEMISSIONSOURCEENUM")
            {
                position++;
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null)
                {
                    // With no list after the type name, null is returned and position is already
                    // past the type name.
                    return null;
                }
                int childPosition = 0;
                ret.GenerateMembersFromEntityTokens(list.Children, ref childPosition);
                // The list counts as a single token at this level.
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(type);
                // A reference index of zero or more means a pointer to another entity, which is
                // kept as a placeholder.
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcLightEmissionSourceEnum(new Data.IFCObjectReference(refIndex));
                }
                // Bare form: the current token is parsed directly, so .LIGHTEMITTINGDIODE. gives
                // LIGHTEMITTINGDIODE.
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ret;
        }

        public static IfcLightEmissionSourceEnumEnum String2EnumType(string enumTypeName)
        {
            IfcLightEmissionSourceEnumEnum ret = IfcLightEmissionSourceEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Surrounding whitespace and letter case are ignored, so " .metalhalide." matches
                // .METALHALIDE.; the dots must still be present.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".COMPACTFLUORESCENT.":
                    ret = IfcLightEmissionSourceEnumEnum.COMPACTFLUORESCENT;
                    break;
                case ".FLUORESCENT.":
                    ret = IfcLightEmissionSourceEnumEnum.FLUORESCENT;
                    break;
                case ".HIGHPRESSUREMERCURY.":
                    ret = IfcLightEmissionSourceEnumEnum.HIGHPRESSUREMERCURY;
                    break;
                case ".HIGHPRESSURESODIUM.":
                    ret = IfcLightEmissionSourceEnumEnum.HIGHPRESSURESODIUM;
                    break;
                case ".LIGHTEMITTINGDIODE.":
                    ret = IfcLightEmissionSourceEnumEnum.LIGHTEMITTINGDIODE;
                    break;
                case ".LOWPRESSURESODIUM.":
                    ret = IfcLightEmissionSourceEnumEnum.LOWPRESSURESODIUM;
                    break;
                case ".LOWVOLTAGEHALOGEN.":
                    ret = IfcLightEmissionSourceEnumEnum.LOWVOLTAGEHALOGEN;
                    break;
                case ".MAINVOLTAGEHALOGEN.":
                    ret = IfcLightEmissionSourceEnumEnum.MAINVOLTAGEHALOGEN;
                    break;
                case ".METALHALIDE.":
                    ret = IfcLightEmissionSourceEnumEnum.METALHALIDE;
                    break;
                case ".TUNGSTENFILAMENT.":
                    ret = IfcLightEmissionSourceEnumEnum.TUNGSTENFILAMENT;
                    break;
                case ".NOTDEFINED.":
                    ret = IfcLightEmissionSourceEnumEnum.NOTDEFINED;
                    break;
                // Any other text falls back to EMPTY_STRING, including null or an undotted name
                // such as FLUORESCENT.
                default:
                    ret = IfcLightEmissionSourceEnumEnum.EMPTY_STRING;
                    break;
            }
            return ret;
        }

        public static string EnumType2String(IfcLightEmissionSourceEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no dotted text and writes as an empty string.
            if (enumTypeConstant == IfcLightEmissionSourceEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // Enum.GetName supplies the constant name, so HIGHPRESSURESODIUM becomes
            // .HIGHPRESSURESODIUM., the same text the parser accepts.
            string ret = "." + Enum.GetName(typeof(IfcLightEmissionSourceEnumEnum), enumTypeConstant) + ".";
            return ret;
        }

        public enum IfcLightEmissionSourceEnumEnum
        {
            COMPACTFLUORESCENT,
            FLUORESCENT,
            HIGHPRESSUREMERCURY,
            HIGHPRESSURESODIUM,
            LIGHTEMITTINGDIODE,
            LOWPRESSURESODIUM,
            LOWVOLTAGEHALOGEN,
            MAINVOLTAGEHALOGEN,
            METALHALIDE,
            TUNGSTENFILAMENT,
            NOTDEFINED,
            /// <summary>
            /// Renaming a constant changes its written text, because EnumType2String uses the name
            /// directly.
            /// </summary>
            EMPTY_STRING,
        }
    }
}
