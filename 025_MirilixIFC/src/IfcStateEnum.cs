/*
 * Holds one IFC state enumeration value (read/write and lock combinations) and maps it to and from
 * the dotted token text, such as ".READONLY.". The static generator reads it from a shared token
 * list at a ref position. It returns null for optional tokens, a reference-only object for
 * reference tokens, or an object whose Value is set by String2EnumType. EnumType2String reverses
 * that mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcStateEnum : IFCBasicObject
    {
        public enum IfcStateEnumEnum
        {
        READWRITE,
			READONLY,
			LOCKED,
			READWRITELOCKED,
			READONLYLOCKED,
			/// <summary>
			/// Fallback for empty, null or unmatched text; it is written back as an empty string.
			/// </summary>
			EMPTY_STRING
        }
        public IfcStateEnumEnum Value { get; set; }

        public IfcStateEnum(int index = -1) : base(index) { Value = IfcStateEnumEnum.EMPTY_STRING; }
        public IfcStateEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcStateEnumEnum.EMPTY_STRING; }

        public IfcStateEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // After the base members, one token is consumed as the enum text.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcStateEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { position += 1; return null; }
            IfcStateEnum obj = new IfcStateEnum(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCSTATEENUM")
            {
                // A type name is followed by a token list. The value is read from the list's
                // children starting at 0, and both tokens are consumed.
                position += 1;
                IFCEntityTokenList subEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (subEntityTokenList == null) return null;

                int subPosition = 0;
                obj.GenerateMembersFromEntityTokens(subEntityTokenList.Children, ref subPosition);

                position += 1;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position += 1;
                    // The instance built earlier is discarded in favour of a reference
                    // placeholder.
                    return new IfcStateEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // With no type name and no reference, the value token is parsed at the current
                    // position.
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }
        public static IfcStateEnumEnum String2EnumType(string enumTypeName)
        {
            IfcStateEnumEnum enumType = IfcStateEnumEnum.EMPTY_STRING;
            // Case and surrounding spaces are ignored, so ".locked." maps to LOCKED; null goes
            // straight to default.
            if (!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".READWRITE.": enumType = IfcStateEnumEnum.READWRITE; break;
                case ".READONLY.": enumType = IfcStateEnumEnum.READONLY; break;
                case ".LOCKED.": enumType = IfcStateEnumEnum.LOCKED; break;
                case ".READWRITELOCKED.": enumType = IfcStateEnumEnum.READWRITELOCKED; break;
                case ".READONLYLOCKED.": enumType = IfcStateEnumEnum.READONLYLOCKED; break;
                default: enumType = IfcStateEnumEnum.EMPTY_STRING; break;
            }
            return enumType;
        }
        public static string EnumType2String(IfcStateEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcStateEnumEnum.EMPTY_STRING) return "";
            // READWRITELOCKED becomes ".READWRITELOCKED.", the same form String2EnumType accepts.
            string enumType = '.' + Enum.GetName(typeof(IfcStateEnumEnum), enumTypeConstant) + '.';
            return enumType;
        }
    }
}
