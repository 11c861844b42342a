/*
 * Wraps one window panel position value, converting between dot-delimited text such as .LEFT. and
 * the nested enum. The static generator consumes tokens from a shared list and returns null for an
 * optional token, a placeholder for a reference, or an object whose value comes from a nested
 * parameter list after a type token or from the current token. EMPTY_STRING stands for missing or
 * unrecognised text.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    /// <summary>
    /// Supported types of window panel positions. 
    /// </summary>
    public class IfcWindowPanelPositionEnum : IFCBasicObject
    {
        /// <summary>
        /// Starts as EMPTY_STRING in both non-string constructors, so placeholders carry no
        /// position.
        /// </summary>
        public IfcWindowPanelPositionEnumEnum Value {get; set;}

        public IfcWindowPanelPositionEnum(int index = -1) : base(index)
        {
            Value = IfcWindowPanelPositionEnumEnum.EMPTY_STRING;
        }

        public IfcWindowPanelPositionEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcWindowPanelPositionEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// For example, "middle" without dots gives EMPTY_STRING, while " .middle. " gives MIDDLE.
        /// </summary>
        public IfcWindowPanelPositionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #region IFC Helpers
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads one token as the value, advancing position by one beyond whatever the base
            // consumed.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcWindowPanelPositionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // Created up front so the in-place branch below can fill it directly.
            IfcWindowPanelPositionEnum ifcWindowPanelPositionEnum = new IfcWindowPanelPositionEnum(index);

            var objectBuffer = entityTokens[position].EntityTokenBuffer;
            var objectType = IFCDataTransformation.GetType(objectBuffer);
            // With a type token at 2 and its list at 3, the value is read from the list's children
            // and position ends at 4.
            if (objectType == "IFCWINDOWPANELPOSITIONENUM")
            {
                position++;
                var ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (ifcEntityTokenList == null)
                {
                    return null;
                }

                var _position = 0;
                ifcWindowPanelPositionEnum.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref _position);

                position++;
            }
            else //it is a pointer
            {
                // A non-negative index yields a placeholder instead of the object built above.
                var refIndex = IFCDataTransformation.GetReferenceIndex(objectBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcWindowPanelPositionEnum(new IFCObjectReference(refIndex));
                }
                else
                {
                    // The token is taken as the enumeration text itself and read from the outer
                    // list.
                    ifcWindowPanelPositionEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return ifcWindowPanelPositionEnum;
        }

        /// <summary>
        /// Matching is case-insensitive and ignores surrounding whitespace, but the dots are
        /// required.
        /// </summary>
        public static IfcWindowPanelPositionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWindowPanelPositionEnumEnum enumTypeValue = IfcWindowPanelPositionEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".LEFT.":
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.LEFT;
                    break;
                case ".MIDDLE.":
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.MIDDLE;
                    break;
                case ".RIGHT.":
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.RIGHT;
                    break;
                case ".BOTTOM.":
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.BOTTOM;
                    break;
                case ".TOP.":
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.TOP;
                    break;
                case ".NOTDEFINED.":
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeValue = IfcWindowPanelPositionEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeValue;
        }

        /// <summary>
        /// RIGHT gives .RIGHT., while EMPTY_STRING gives an empty string rather than .EMPTY_STRING.
        /// text.
        /// </summary>
        public static string EnumType2String(IfcWindowPanelPositionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcWindowPanelPositionEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            var enumTypeName = "." + System.Enum.GetName(typeof(IfcWindowPanelPositionEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }


        /// <summary>
        /// Names double as the text between the dots in EnumType2String, so renaming a member
        /// changes the written output.
        /// </summary>
        public enum IfcWindowPanelPositionEnumEnum
        {
            LEFT,
            MIDDLE,
            RIGHT,
            BOTTOM,
            TOP,
            NOTDEFINED,
            EMPTY_STRING
        }
        #endregion
    }
}
