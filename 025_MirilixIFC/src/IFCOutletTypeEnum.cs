/*
 * Wraps one outlet kind read from an enumeration token and converts between its dotted text and
 * the nested enum. String2EnumType and EnumType2String map each kind to and from its dotted text.
 * EMPTY_STRING stands for an empty or unmatched token and maps back to an empty string. The
 * generator reads either the type name followed by a list holding the token, or the bare token. In
 * both cases GenerateMembersFromEntityTokens stores the converted value.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcOutletTypeEnum : Base.IFCBasicObject
    {
        //*** ENUM ***
        #region Enumeration

        public enum IfcOutletTypeEnumEnum
        {
            AUDIOVISUALOUTLET,
            COMMUNICATIONSOUTLET,
            POWEROUTLET,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING is given to new objects and to any text that matches no kind; it is
            /// never written back as dotted text.
            /// </summary>
            EMPTY_STRING
        }
        #endregion
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcOutletTypeEnum(int index = -1)
           : base(index)
        {
            Value = IfcOutletTypeEnumEnum.EMPTY_STRING;
        }

        public IfcOutletTypeEnum(Data.IFCObjectReference objectReference)
           : base(objectReference)
        {
            Value = IfcOutletTypeEnumEnum.EMPTY_STRING;
        }

        public IfcOutletTypeEnum(string enumTypeName, int index = -1)
           : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        #endregion

        //*** MEMBERS DECLARATION ***
        #region Members Declaration

        public IfcOutletTypeEnumEnum Value { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // This line consumes one token after the base attributes. A token that matches no kind
            // yields EMPTY_STRING rather than an error.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        #endregion

        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcOutletTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcOutletTypeEnum ifcObject = new IfcOutletTypeEnum(index);
            string strBuffer = entityTokens[position].EntityTokenBuffer;
            string strConcept = IFCDataTransformation.GetType(strBuffer);
            if (strConcept == "IFCOUTLETTYPEENUM")
            {
                // For the typed form, the type name is skipped and the value is read from the
                // following list with its own cursor, and then position moves past the list. If no
                // list follows, null is returned with position left on that token.
                position++;
                IFCEntityTokenList subTokens = entityTokens[position] as IFCEntityTokenList;
                if (subTokens == null)
                    return null;
                int i = 0;
                ifcObject.GenerateMembersFromEntityTokens(subTokens.Children, ref i);
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcOutletTypeEnum(new Data.IFCObjectReference(refIndex));
                }
                // A bare token such as .POWEROUTLET. is read in place, and
                // GenerateMembersFromEntityTokens advances position past it.
                ifcObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcObject;
        }

        public static IfcOutletTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcOutletTypeEnumEnum enumType = IfcOutletTypeEnumEnum.EMPTY_STRING;

            // Text is trimmed and upper-cased with the invariant culture before matching, so "
            // .poweroutlet. " gives POWEROUTLET. Null or empty text skips this step and reaches
            // the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".AUDIOVISUALOUTLET.":
                    enumType = IfcOutletTypeEnumEnum.AUDIOVISUALOUTLET;
                    break;

                case ".COMMUNICATIONSOUTLET.":
                    enumType = IfcOutletTypeEnumEnum.COMMUNICATIONSOUTLET;
                    break;

                case ".POWEROUTLET.":
                    enumType = IfcOutletTypeEnumEnum.POWEROUTLET;
                    break;

                case ".USERDEFINED.":
                    enumType = IfcOutletTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    enumType = IfcOutletTypeEnumEnum.NOTDEFINED;
                    break;

                default:
                    enumType = IfcOutletTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        public static string EnumType2String(IfcOutletTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcOutletTypeEnumEnum.EMPTY_STRING)
                return string.Empty;
            // The name is wrapped in dots, so POWEROUTLET becomes .POWEROUTLET., the same text
            // String2EnumType accepts.
            string strValue = "." + Enum.GetName(typeof(IfcOutletTypeEnumEnum), enumTypeConstant) + ".";
            return strValue;
        }
        #endregion
    }
}
