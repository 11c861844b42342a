/*
 * Wraps one value from a fixed set of change actions, read from or written as a dot-delimited
 * token such as .ADDED.. The generator accepts the type name followed by a list whose first child
 * is the value, a reference, or the value token itself. GenerateMembersFromEntityTokens turns that
 * token into Value through String2EnumType, and EnumType2String goes the other way, so each
 * recognised value round-trips. EMPTY_STRING stands for missing or unrecognised text.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcChangeActionEnum : IFCBasicObject
    {
        public IfcChangeActionEnumEnum Value { get; set; }

        /// <summary>
        /// New instances start as EMPTY_STRING, so an instance never filled reads as that and is
        /// written as an empty string.
        /// </summary>
        public IfcChangeActionEnum(int index = -1) : base(index) { Value = IfcChangeActionEnumEnum.EMPTY_STRING; }
        public IfcChangeActionEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcChangeActionEnumEnum.EMPTY_STRING; }

        public IfcChangeActionEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// The base class reads first through the same cursor; then exactly one token at the cursor
        /// is converted and the cursor moves past it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Unlike the entity generators, a token that is neither the type name nor a reference is
        /// read directly as the value from the outer list, advancing the outer cursor by one.
        /// </summary>
        public static IFCBasicObject GenerateIfcChangeActionEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcChangeActionEnum objInstance = new IfcChangeActionEnum(index);
            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCHANGEACTIONENUM")
            {
                // After the type name comes a wrapped list holding the value; the cursor is moved
                // past the name here and past the list once its children are parsed.
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList is null) return null;

                int pos = 0;
                objInstance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(val);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference returns a fresh reference-only instance, and the instance built
                    // above is dropped.
                    return new IfcChangeActionEnum(new IFCObjectReference(referenceIndex));
                }
                else
                    objInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objInstance;
        }

        /// <summary>
        /// Matching ignores surrounding whitespace and letter case but needs the dots: " .added. "
        /// becomes ADDED, while ADDED without dots, null or empty text fall to EMPTY_STRING.
        /// </summary>
        public static IfcChangeActionEnumEnum String2EnumType(string enumTypeName)
        {
            IfcChangeActionEnumEnum enumType = IfcChangeActionEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".NOCHANGE.": enumType = IfcChangeActionEnumEnum.NOCHANGE; break;
                case ".MODIFIED.": enumType = IfcChangeActionEnumEnum.MODIFIED; break;
                case ".ADDED.": enumType = IfcChangeActionEnumEnum.ADDED; break;
                case ".DELETED.": enumType = IfcChangeActionEnumEnum.DELETED; break;
                case ".MODIFIEDADDED.": enumType = IfcChangeActionEnumEnum.MODIFIEDADDED; break;
                case ".MODIFIEDDELETED.": enumType = IfcChangeActionEnumEnum.MODIFIEDDELETED; break;
                default: enumType = IfcChangeActionEnumEnum.EMPTY_STRING; break;
            }
            return enumType;
        }

        /// <summary>
        /// Wraps the constant's name in dots, so MODIFIEDDELETED gives .MODIFIEDDELETED.;
        /// EMPTY_STRING gives an empty string instead.
        /// </summary>
        public static string EnumType2String(IfcChangeActionEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcChangeActionEnumEnum.EMPTY_STRING) return string.Empty;
            string enumTypeName = "." + System.Enum.GetName(typeof(IfcChangeActionEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }

        /// <summary>
        /// Each name except EMPTY_STRING matches a case in String2EnumType, which is what lets
        /// EnumType2String output be read back.
        /// </summary>
        public enum IfcChangeActionEnumEnum
        {
            NOCHANGE,
            MODIFIED,
            ADDED,
            DELETED,
            MODIFIEDADDED,
            MODIFIEDDELETED,
            EMPTY_STRING
        }
    }
}
