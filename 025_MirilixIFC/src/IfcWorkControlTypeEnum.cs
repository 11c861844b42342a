/*
 * Holds one work control type value (ACTUAL, BASELINE, PLANNED, USERDEFINED or NOTDEFINED), read
 * from token text in dotted form and written back the same way. The static factory takes the value
 * either from the list after an IFCWORKCONTROLTYPEENUM type token or from the current token. A
 * reference token becomes a placeholder that the owner resolves later.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcWorkControlTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING, the last member, is the result for null, empty or unmatched text.
        /// </summary>
        public enum IfcWorkControlTypeEnumEnum
        {
            ACTUAL = 0,
            BASELINE = 1,
            PLANNED = 2,
            USERDEFINED = 3,
            NOTDEFINED = 4,
            EMPTY_STRING = 5
        }
        public static IfcWorkControlTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWorkControlTypeEnumEnum returnType = IfcWorkControlTypeEnumEnum.EMPTY_STRING;
            if (string.IsNullOrEmpty(enumTypeName) == false)
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".ACTUAL.":
                    returnType = IfcWorkControlTypeEnumEnum.ACTUAL;
                    break;
                case ".BASELINE.":
                    returnType = IfcWorkControlTypeEnumEnum.BASELINE;
                    break;
                case ".PLANNED.":
                    returnType = IfcWorkControlTypeEnumEnum.PLANNED;
                    break;
                case ".USERDEFINED.":
                    returnType = IfcWorkControlTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    returnType = IfcWorkControlTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    returnType = IfcWorkControlTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return returnType;
        }
        public static string EnumType2String(IfcWorkControlTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcWorkControlTypeEnumEnum.EMPTY_STRING)
                return string.Empty;
            else
            {
                // BASELINE comes out as .BASELINE., the exact text String2EnumType accepts.
                string returnStr = "." + Enum.GetName(typeof(IfcWorkControlTypeEnumEnum), enumTypeConstant) + ".";
                return returnStr;
            }
        }
        /// <summary>
        /// Constructors other than the text one leave Value at EMPTY_STRING until members are
        /// parsed.
        /// </summary>
        public IfcWorkControlTypeEnum(int index = -1) : base(index) { Value = IfcWorkControlTypeEnumEnum.EMPTY_STRING; }
		public IfcWorkControlTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcWorkControlTypeEnumEnum.EMPTY_STRING; }
		public IfcWorkControlTypeEnum(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); }

		public IfcWorkControlTypeEnumEnum Value
        {
            get; set;
        }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // One token is consumed for the value, after any that the base takes.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcWorkControlTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { ++position; return null; /* no object */ }
            IfcWorkControlTypeEnum enumType = new IfcWorkControlTypeEnum(index);
            string enumTypeStr = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(enumTypeStr);
            // Typed form: position steps over the type token, the list's children are parsed from
            // 0, then position steps past the list, two tokens in all. A non-list after the type
            // token returns null.
            if (typeStr == "IFCWORKCONTROLTYPEENUM")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null) return null;
                int tempPos = 0;
                enumType.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPos);
                ++position;
            }
            else
            {
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(enumTypeStr);
				if(referenceIndex >= 0)
				{
                    ++position;
					return new IfcWorkControlTypeEnum(new IFCObjectReference(referenceIndex));
				}
				// Fallback: the current token is the bare value, and the object created above with
				// the caller's index keeps it.
				enumType.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return enumType;
        }
	}
}
