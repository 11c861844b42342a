/*
 * Holds one heater kind as an enum value and converts between that value and the dotted upper-case
 * text used in records, such as .CONVECTOR. . The generator accepts an optional marker, a typed
 * wrapper followed by a list, a reference token, or a bare dotted token, and in the last case
 * reads the value straight from the current token. EMPTY_STRING marks the absence of a recognised
 * value: it is the default, it is the result for any unknown text, and it converts back to an
 * empty string.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSpaceHeaterTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the last member and has no record text; String2EnumType maps every
        /// unmatched text to it.
        /// </summary>
        public enum IfcSpaceHeaterTypeEnumEnum
        {
            	SECTIONALRADIATOR,
	PANELRADIATOR,
	TUBULARRADIATOR,
	CONVECTOR,
	BASEBOARDHEATER,
	FINNEDTUBEUNIT,
	UNITHEATER,
	USERDEFINED,
	NOTDEFINED,
            EMPTY_STRING
        }

        //Contructors
        public IfcSpaceHeaterTypeEnum(int index = -1) : base(index)
        {
            Value = IfcSpaceHeaterTypeEnumEnum.EMPTY_STRING;
        }
        public IfcSpaceHeaterTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcSpaceHeaterTypeEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Builds the value from dotted text; for example, ".UNITHEATER." gives UNITHEATER.
        /// </summary>
        public IfcSpaceHeaterTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        public IfcSpaceHeaterTypeEnumEnum Value { get; set; }

        /// <summary>
        /// After the base step, this consumes exactly one token and maps its text; a null list
        /// leaves Value unchanged.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Unlike the entity generators, this one can read the value straight from the current
        /// token, so bare dotted text needs no wrapper.
        /// </summary>
        public static IFCBasicObject GenerateIfcSpaceHeaterTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            //OPTIONAL
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // The object is created before the branch; the reference path discards it and returns
            // a placeholder instead.
            IfcSpaceHeaterTypeEnum returnObject = new IfcSpaceHeaterTypeEnum(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);

            // In the typed form the type token is skipped, the value comes from the children of
            // the next list token, and position ends past that list, two steps in total.
            if (type == "IFCSPACEHEATERTYPEENUM")
            {
                position++;
                IFCEntityTokenList refTokenListBase = entityTokens[position] as IFCEntityTokenList;

                if (refTokenListBase == null)
                {
                    return null;
                }

                int newPosition = 0;

                returnObject.GenerateMembersFromEntityTokens(refTokenListBase.Children, ref newPosition);
                position++;
            }
            else
            {
                //Has Reference
                int refIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference number of 0 or more returns a placeholder and consumes one token.
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcSpaceHeaterTypeEnum(new IFCObjectReference(refIndex));
                }

                // Otherwise the current token's text is mapped within the outer list, and position
                // moves past it.
                returnObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return returnObject;
        }


        /// <summary>
        /// The text is trimmed and upper-cased invariantly before matching, so " .convector. "
        /// becomes ".CONVECTOR." and maps to CONVECTOR; null, empty, undotted such as "CONVECTOR",
        /// or unknown text gives EMPTY_STRING.
        /// </summary>
        public static IfcSpaceHeaterTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcSpaceHeaterTypeEnumEnum enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".SECTIONALRADIATOR.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.SECTIONALRADIATOR;
                    break;
                case ".PANELRADIATOR.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.PANELRADIATOR;
                    break;
                case ".TUBULARRADIATOR.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.TUBULARRADIATOR;
                    break;
                case ".CONVECTOR.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.CONVECTOR;
                    break;
                case ".BASEBOARDHEATER.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.BASEBOARDHEATER;
                    break;
                case ".FINNEDTUBEUNIT.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.FINNEDTUBEUNIT;
                    break;
                case ".UNITHEATER.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.UNITHEATER;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcSpaceHeaterTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        /// <summary>
        /// This is the inverse of String2EnumType for every member except EMPTY_STRING, which gives
        /// an empty string; for example, PANELRADIATOR gives ".PANELRADIATOR.".
        /// </summary>
        public static string EnumType2String(IfcSpaceHeaterTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcSpaceHeaterTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string enumString = "." + Enum.GetName(typeof(IfcSpaceHeaterTypeEnumEnum), enumTypeConstant) + ".";
            return enumString;
        }
    }
}
