/*
 * Wraps a duct-fitting kind as an enum value and converts between the dotted token form and the
 * enum constant in both directions. The value defaults to EMPTY_STRING, which stands for no or an
 * unrecognised value. Parsing accepts either a typed form (the type name followed by a list
 * holding the dotted token) or a bare dotted token read in place. For example, " .bend. " becomes
 * ".BEND." after trimming and upper-casing, maps to BEND, and EnumType2String turns that back into
 * ".BEND.".
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcDuctFittingTypeEnum : IFCBasicObject
    {
        public enum IfcDuctFittingTypeEnumEnum
        {
            BEND,
            CONNECTOR,
            ENTRY,
            EXIT,
            JUNCTION,
            OBSTRUCTION,
            TRANSITION,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING is the fallback for any text that does not match, and it converts back
            /// to an empty string.
            /// </summary>
            EMPTY_STRING
        }

        public IfcDuctFittingTypeEnumEnum Value { get; set; }
        
        public IfcDuctFittingTypeEnum(int index = -1) : base(index)
        {
            Value = IfcDuctFittingTypeEnumEnum.EMPTY_STRING;
        }

        public IfcDuctFittingTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcDuctFittingTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Builds the value straight from text, so an unmatched name gives EMPTY_STRING rather than
        /// an error.
        /// </summary>
        public IfcDuctFittingTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads one token and advances past it, after whatever tokens the base consumes.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcDuctFittingTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            
            if (entityTokens[position].IsOptional())
            {
                position++;

                return null;
            }
            
            // Created before the branch because both the typed form and the bare-token form fill
            // it.
            var o = new IfcDuctFittingTypeEnum(index);

            string sToken = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sToken);
            if ("IFCDUCTFITTINGTYPEENUM" == sType)
            {
                position++;

                var l = entityTokens[position] as IFCEntityTokenList;
                if (null == l)
                {
                    return null;
                }

                int iPotision = 0;
                o.GenerateMembersFromEntityTokens(l.Children, ref iPotision);
                // The outer position then skips the list, so the typed form consumes two tokens:
                // the type name and the list.
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                if (iReferenceIndex >= 0)
                {
                    position++;

                    // A reference keeps only the index, and Value stays EMPTY_STRING until
                    // resolution.
                    return new IfcDuctFittingTypeEnum(new IFCObjectReference(iReferenceIndex));
                }

                // A bare token such as ".EXIT." is parsed in place from the outer list, and that
                // call advances the shared position itself.
                o.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return o;
        }

        public static IfcDuctFittingTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcDuctFittingTypeEnumEnum eReturn = IfcDuctFittingTypeEnumEnum.EMPTY_STRING;

            // Null or empty text skips normalising, and the switch sends it to the default case,
            // giving EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            // The cases include the surrounding dots, so a bare "BEND" without dots falls to the
            // default.
            switch (enumTypeName)
            {
                case ".BEND.":
                    eReturn = IfcDuctFittingTypeEnumEnum.BEND;
                    break;
                case ".CONNECTOR.":
                    eReturn = IfcDuctFittingTypeEnumEnum.CONNECTOR;
                    break;
                case ".ENTRY.":
                    eReturn = IfcDuctFittingTypeEnumEnum.ENTRY;
                    break;
                case ".EXIT.":
                    eReturn = IfcDuctFittingTypeEnumEnum.EXIT;
                    break;
                case ".JUNCTION.":
                    eReturn = IfcDuctFittingTypeEnumEnum.JUNCTION;
                    break;
                case ".OBSTRUCTION.":
                    eReturn = IfcDuctFittingTypeEnumEnum.OBSTRUCTION;
                    break;
                case ".TRANSITION.":
                    eReturn = IfcDuctFittingTypeEnumEnum.TRANSITION;
                    break;
                case ".USERDEFINED.":
                    eReturn = IfcDuctFittingTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    eReturn = IfcDuctFittingTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    eReturn = IfcDuctFittingTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return eReturn;
        }

        public static string EnumType2String(IfcDuctFittingTypeEnumEnum enumTypeConstant)
        {
            if (IfcDuctFittingTypeEnumEnum.EMPTY_STRING == enumTypeConstant)
            {
                return string.Empty;
            }

            // The constant's name is wrapped in dots, so NOTDEFINED becomes ".NOTDEFINED.", the
            // same form String2EnumType accepts.
            string sReturn = "." + Enum.GetName(typeof(IfcDuctFittingTypeEnumEnum), enumTypeConstant) + ".";

            return sReturn;
        }
    }
}
