/*
 * Wraps one chiller kind from a fixed set, read from or written as a dot-delimited token such as
 * .AIRCOOLED.. The generator accepts the type name followed by a list whose first child is the
 * value, a reference, or the value token itself, and GenerateMembersFromEntityTokens converts that
 * token with String2EnumType. EnumType2String produces the dotted form again, so each recognised
 * value round-trips. EMPTY_STRING marks missing or unrecognised text.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcChillerTypeEnum : IFCBasicObject
    {
        public IfcChillerTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Instances start as EMPTY_STRING, so a value never read writes out as an empty string.
        /// </summary>
        public IfcChillerTypeEnum(int index = -1) : base(index) { Value = IfcChillerTypeEnumEnum.EMPTY_STRING; }
        public IfcChillerTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcChillerTypeEnumEnum.EMPTY_STRING; }

        public IfcChillerTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Converts exactly one token at the cursor and moves past it, after the base class has
        /// read through the same cursor.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens is null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// A token that is neither the type name nor a reference is taken as the value itself from
        /// the outer list, moving the outer cursor by one; this is the path used when a chiller
        /// type reads its PredefinedType.
        /// </summary>
        public static IFCBasicObject GenerateIfcChillerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens is null || (position >= entityTokens.Count)) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcChillerTypeEnum objInstance = new IfcChillerTypeEnum(index);
            string val = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(val);
            if (type == "IFCCHILLERTYPEENUM")
            {
                // The type name is skipped here, then the wrapped list's first child is read as
                // the value and the cursor moves past the list.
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
                    // A reference gives a fresh reference-only instance, and the one built above
                    // is not used.
                    return new IfcChillerTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                    objInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return objInstance;
        }

        /// <summary>
        /// Whitespace and letter case are ignored but the dots are required: ".watercooled."
        /// becomes WATERCOOLED, while WATERCOOLED without dots, null or empty text give
        /// EMPTY_STRING.
        /// </summary>
        public static IfcChillerTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcChillerTypeEnumEnum enumType = IfcChillerTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            switch (enumTypeName)
            {
                case ".AIRCOOLED.": enumType = IfcChillerTypeEnumEnum.AIRCOOLED; break;
                case ".WATERCOOLED.": enumType = IfcChillerTypeEnumEnum.WATERCOOLED; break;
                case ".HEATRECOVERY.": enumType = IfcChillerTypeEnumEnum.HEATRECOVERY; break;
                case ".USERDEFINED.": enumType = IfcChillerTypeEnumEnum.USERDEFINED; break;
                case ".NOTDEFINED.": enumType = IfcChillerTypeEnumEnum.NOTDEFINED; break;
                default: enumType = IfcChillerTypeEnumEnum.EMPTY_STRING; break;
            }
            return enumType;
        }

        /// <summary>
        /// Surrounds the constant's name with dots, so HEATRECOVERY gives .HEATRECOVERY.;
        /// EMPTY_STRING gives an empty string instead.
        /// </summary>
        public static string EnumType2String(IfcChillerTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcChillerTypeEnumEnum.EMPTY_STRING) return string.Empty;
            string enumTypeName = "." + System.Enum.GetName(typeof(IfcChillerTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }

        /// <summary>
        /// Each name except EMPTY_STRING matches a case in String2EnumType, which is what lets
        /// EnumType2String output be read back.
        /// </summary>
        public enum IfcChillerTypeEnumEnum
        {
            AIRCOOLED,
            WATERCOOLED,
            HEATRECOVERY,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }
    }
}
