/*
 * Holds a comparison operator parsed from a dotted literal such as '.GREATERTHAN.' and converts it
 * back to text. The factory reads one of three forms from the token stream on a shared cursor: a
 * wrapped IFCBENCHMARKENUM followed by an attribute list, a reference that produces a placeholder
 * with only an index, or a bare literal at the cursor. Text that matches no literal becomes
 * EMPTY_STRING, which EnumType2String writes out as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;


namespace Mirilix.IFC
{
    public class IfcBenchmarkEnum : IFCBasicObject
    {
        #region Properties &  Variables
        public IfcBenchmarkEnumEnum Value { get; set; }
        #endregion // Properties &  Variables

        public IfcBenchmarkEnum(int index = -1)
            : base(index)
        {
            // EMPTY_STRING stands for no literal read yet; the reference constructor below sets
            // the same value.
            Value = IfcBenchmarkEnumEnum.EMPTY_STRING;
        }

        public IfcBenchmarkEnum(Data.IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcBenchmarkEnumEnum.EMPTY_STRING;
        }

        public IfcBenchmarkEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Consumes exactly the token at the cursor as the literal.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcBenchmarkEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token consumes one position and yields no object.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcBenchmarkEnum returnObject = new IfcBenchmarkEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);

            if (typeStr == "IFCBENCHMARKENUM")
            {
                position++;
                IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
                // If the token after the type token is not a list, null is returned with the
                // cursor left on that token.
                if (entity == null)
                    return null;

                int i = 0;
                returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
                // Steps past the attribute list, so the wrapped form consumes two tokens in all.
                position++;
            }
            else
            {
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBenchmarkEnum(new Data.IFCObjectReference(referenceIndex1));
                }
                else
                {
                    // For a bare literal, such as '.lessthan.' at the cursor, the text is read and
                    // normalized to LESSTHAN, and the cursor moves past it.
                    returnObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return returnObject;
        }// public static IFCBasicObject GenerateIfcBenchmarkEnumFromEntityTokenList()

        public static IfcBenchmarkEnumEnum String2EnumType(string enumTypeName)
        {
            IfcBenchmarkEnumEnum enumType;
            // Trimming and upper-casing make the match tolerant of letter case and surrounding
            // spaces; null or empty text goes straight to the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".GREATERTHAN.":
                    enumType = IfcBenchmarkEnumEnum.GREATERTHAN;
                    break;
                case ".GREATERTHANOREQUALTO.":
                    enumType = IfcBenchmarkEnumEnum.GREATERTHANOREQUALTO;
                    break;
                case ".LESSTHAN.":
                    enumType = IfcBenchmarkEnumEnum.LESSTHAN;
                    break;
                case ".LESSTHANOREQUALTO.":
                    enumType = IfcBenchmarkEnumEnum.LESSTHANOREQUALTO;
                    break;
                case ".EQUALTO.":
                    enumType = IfcBenchmarkEnumEnum.EQUALTO;
                    break;
                case ".NOTEQUALTO.":
                    enumType = IfcBenchmarkEnumEnum.NOTEQUALTO;
                    break;

                default:
                    enumType = IfcBenchmarkEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        public static string EnumType2String(IfcBenchmarkEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING is written as an empty string rather than '.EMPTY_STRING.'.
            if(enumTypeConstant == IfcBenchmarkEnumEnum.EMPTY_STRING)
                return string.Empty;

            string returnString;
            // Wraps the member name in dots, so NOTEQUALTO becomes '.NOTEQUALTO.', matching the
            // switch cases above.
            returnString = "." + Enum.GetName(typeof(IfcBenchmarkEnumEnum), enumTypeConstant) + ".";
            return returnString;
        }

        public enum IfcBenchmarkEnumEnum
        {
            GREATERTHAN,
            GREATERTHANOREQUALTO,
            LESSTHAN,
            LESSTHANOREQUALTO,
            EQUALTO,
            NOTEQUALTO,
            EMPTY_STRING
        }
    }//public class IfcBenchmarkEnum : IFCBasicObject
}
