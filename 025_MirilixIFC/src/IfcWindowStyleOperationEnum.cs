/*
 * Holds one window operation enumeration value and converts it between dotted token text and the
 * nested enum. The enum covers single, double and triple panel layouts plus USERDEFINED and
 * NOTDEFINED. The static factory reads from a shared position and returns null for an optional
 * token or a placeholder for a reference. Otherwise it returns an object whose Value is parsed
 * either from the list after a typed IFCWINDOWSTYLEOPERATIONENUM token or from the current token
 * itself.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcWindowStyleOperationEnum : IFCBasicObject
    {
        /// <summary>
        /// Members 0 to 10 mirror the dotted names, and EMPTY_STRING at 11 marks absent or unknown
        /// text.
        /// </summary>
        public enum IfcWindowStyleOperationEnumEnum
        {
            SINGLE_PANEL = 0,
            DOUBLE_PANEL_VERTICAL = 1,
            DOUBLE_PANEL_HORIZONTAL = 2,
            TRIPLE_PANEL_VERTICAL = 3,
            TRIPLE_PANEL_BOTTOM = 4,
            TRIPLE_PANEL_TOP = 5,
            TRIPLE_PANEL_LEFT = 6,
            TRIPLE_PANEL_RIGHT = 7,
            TRIPLE_PANEL_HORIZONTAL = 8,
            USERDEFINED = 9,
            NOTDEFINED = 10,
            EMPTY_STRING = 11
        }
        public static IfcWindowStyleOperationEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWindowStyleOperationEnumEnum returnType = IfcWindowStyleOperationEnumEnum.EMPTY_STRING;
            // Normalization is skipped for null or empty input, which then reaches the default
            // case. Otherwise leading and trailing spaces are removed and case is folded, so
            // .triple_panel_left. maps to TRIPLE_PANEL_LEFT. Any text without the enclosing dots
            // yields EMPTY_STRING.
            if (string.IsNullOrEmpty(enumTypeName) == false)
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".SINGLE_PANEL.":
                    returnType = IfcWindowStyleOperationEnumEnum.SINGLE_PANEL;
                    break;
                case ".DOUBLE_PANEL_VERTICAL.":
                    returnType = IfcWindowStyleOperationEnumEnum.DOUBLE_PANEL_VERTICAL;
                    break;
                case ".DOUBLE_PANEL_HORIZONTAL.":
                    returnType = IfcWindowStyleOperationEnumEnum.DOUBLE_PANEL_HORIZONTAL;
                    break;
                case ".TRIPLE_PANEL_VERTICAL.":
                    returnType = IfcWindowStyleOperationEnumEnum.TRIPLE_PANEL_VERTICAL;
                    break;
                case ".TRIPLE_PANEL_BOTTOM.":
                    returnType = IfcWindowStyleOperationEnumEnum.TRIPLE_PANEL_BOTTOM;
                    break;
                case ".TRIPLE_PANEL_TOP.":
                    returnType = IfcWindowStyleOperationEnumEnum.TRIPLE_PANEL_TOP;
                    break;
                case ".TRIPLE_PANEL_LEFT.":
                    returnType = IfcWindowStyleOperationEnumEnum.TRIPLE_PANEL_LEFT;
                    break;
                case ".TRIPLE_PANEL_RIGHT.":
                    returnType = IfcWindowStyleOperationEnumEnum.TRIPLE_PANEL_RIGHT;
                    break;
                case ".TRIPLE_PANEL_HORIZONTAL.":
                    returnType = IfcWindowStyleOperationEnumEnum.TRIPLE_PANEL_HORIZONTAL;
                    break;
                case ".USERDEFINED.":
                    returnType = IfcWindowStyleOperationEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    returnType = IfcWindowStyleOperationEnumEnum.NOTDEFINED;
                    break;
                default:
                    returnType = IfcWindowStyleOperationEnumEnum.EMPTY_STRING;
                    break;
            }
            return returnType;
        }
        public static string EnumType2String(IfcWindowStyleOperationEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING becomes an empty string rather than .EMPTY_STRING., so feeding the
            // output back into String2EnumType returns the same member for every named value. For
            // example, DOUBLE_PANEL_VERTICAL becomes .DOUBLE_PANEL_VERTICAL. and maps back.
            if (enumTypeConstant == IfcWindowStyleOperationEnumEnum.EMPTY_STRING)
                return string.Empty;
            else
            {
                string returnStr = "." + Enum.GetName(typeof(IfcWindowStyleOperationEnumEnum), enumTypeConstant) + ".";
                return returnStr;
            }
        }
        /// <summary>
        /// All three constructors set Value: the first two start it at EMPTY_STRING, and the third
        /// parses the given text.
        /// </summary>
        public IfcWindowStyleOperationEnum(int index = -1) : base(index) { Value = IfcWindowStyleOperationEnumEnum.EMPTY_STRING; }
		public IfcWindowStyleOperationEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcWindowStyleOperationEnumEnum.EMPTY_STRING; }
		public IfcWindowStyleOperationEnum(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); }

		public IfcWindowStyleOperationEnumEnum Value
        {
            get; set;
        }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads the value token at position and moves position one past it, after the base
            // class has taken its share.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcWindowStyleOperationEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional()) { ++position; return null; /* no object */ }
            // Built with the caller's index up front, and discarded when the token turns out to be
            // a reference.
            IfcWindowStyleOperationEnum enumType = new IfcWindowStyleOperationEnum(index);
            string enumTypeStr = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(enumTypeStr);
            if (typeStr == "IFCWINDOWSTYLEOPERATIONENUM")
            {
                // The typed form is the type token followed by a list. The value is read from the
                // list children starting at 0, and position ends two tokens further on. A non-list
                // second token gives null, with position left pointing at it.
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
					return new IfcWindowStyleOperationEnum(new IFCObjectReference(referenceIndex));
				}
                // Neither typed nor a reference: the current token is taken as the dotted value
                // and consumed in place.
                enumType.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return enumType;
        }
	}
}
