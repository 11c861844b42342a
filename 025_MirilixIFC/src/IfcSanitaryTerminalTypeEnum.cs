/*
 * Wraps one sanitary terminal type constant and converts between the enum and the dotted text form
 * used in the tokens, such as .SINK. The factory handles three forms. A typed form is a type name
 * followed by a list whose children hold the text. A reference becomes a placeholder. A bare token
 * is read in place. String2EnumType and EnumType2String are inverses for every named constant, and
 * EMPTY_STRING maps to and from an empty string.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.IFC;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSanitaryTerminalTypeEnum : IFCBasicObject
    {
        public enum IfcSanitaryTerminalTypeEnumEnum
        {
            BATH,
            BIDET,
            CISTERN,
            SHOWER,
            SINK,
            SANITARYFOUNTAIN,
            TOILETPAN,
            URINAL,
            WASHHANDBASIN,
            WCSEAT,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING is the value given to new instances and to any text that matches no
            /// case.
            /// </summary>
            EMPTY_STRING
        };

        public IfcSanitaryTerminalTypeEnumEnum Value { get; set; }

        public IfcSanitaryTerminalTypeEnum(int index = -1) : base(index) { Value = IfcSanitaryTerminalTypeEnumEnum.EMPTY_STRING; }

        public IfcSanitaryTerminalTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcSanitaryTerminalTypeEnumEnum.EMPTY_STRING; }

        /// <summary>
        /// Parses the text at once, so .toiletpan. with any spacing around it gives TOILETPAN.
        /// </summary>
        public IfcSanitaryTerminalTypeEnum(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); } 
            
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly one token and parses its raw buffer; no bounds check is made, so
            // position must point at an existing token.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcSanitaryTerminalTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // Created before the branch so both the typed and the bare form fill the same
            // instance.
            var value = new IfcSanitaryTerminalTypeEnum(index);

            var buffer = entityTokens[position].EntityTokenBuffer;

            var type = IFCDataTransformation.GetType(buffer);
            if (type == "IFCSANITARYTERMINALTYPEENUM")
            {
                position++;

                // Position now points at the list after the type name; its children are parsed
                // from index zero.
                var tokenList = entityTokens[position] as IFCEntityTokenList;

                if (tokenList == null)
                {
                    return null;
                }

                int innerPosition = 0;

                value.GenerateMembersFromEntityTokens(tokenList.Children, ref innerPosition);

                // Steps past the list so the caller continues at the next attribute.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position ++;

                    return new IfcSanitaryTerminalTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // Bare form: the current token is the text and is consumed in place.
                value.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return value;
        }

        public static IfcSanitaryTerminalTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcSanitaryTerminalTypeEnumEnum value = IfcSanitaryTerminalTypeEnumEnum.EMPTY_STRING;

            // Null and empty input skip normalisation and fall to the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Trimming and upper-casing make matching case-insensitive: ' .Bidet. ' becomes
                // .BIDET. and maps to BIDET, while text without the dots, such as BIDET, maps to
                // EMPTY_STRING.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".BATH.":
                    value = IfcSanitaryTerminalTypeEnumEnum.BATH;
                    break;
                case ".BIDET.":
                    value = IfcSanitaryTerminalTypeEnumEnum.BIDET;
                    break;
                case ".CISTERN.":
                    value = IfcSanitaryTerminalTypeEnumEnum.CISTERN;
                    break;
                case ".SHOWER.":
                    value = IfcSanitaryTerminalTypeEnumEnum.SHOWER;
                    break;
                case ".SINK.":
                    value = IfcSanitaryTerminalTypeEnumEnum.SINK;
                    break;
                case ".SANITARYFOUNTAIN.":
                    value = IfcSanitaryTerminalTypeEnumEnum.SANITARYFOUNTAIN;
                    break;
                case ".TOILETPAN.":
                    value = IfcSanitaryTerminalTypeEnumEnum.TOILETPAN;
                    break;
                case ".URINAL.":
                    value = IfcSanitaryTerminalTypeEnumEnum.URINAL;
                    break;
                case ".WASHHANDBASIN.":
                    value = IfcSanitaryTerminalTypeEnumEnum.WASHHANDBASIN;
                    break;
                case ".WCSEAT.":
                    value = IfcSanitaryTerminalTypeEnumEnum.WCSEAT;
                    break;
                case ".USERDEFINED.":
                    value = IfcSanitaryTerminalTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    value = IfcSanitaryTerminalTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    value = IfcSanitaryTerminalTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return value;
        }
        public static string EnumType2String(IfcSanitaryTerminalTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string, which String2EnumType reads back as
            // EMPTY_STRING.
            if(enumTypeConstant == IfcSanitaryTerminalTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty; 
            }

            // Other constants get their name wrapped in dots, so WASHHANDBASIN becomes
            // .WASHHANDBASIN.
            String text = "." + System.Enum.GetName(typeof(IfcSanitaryTerminalTypeEnumEnum), enumTypeConstant)  + ".";                          

            return text;
        }
    }
}
