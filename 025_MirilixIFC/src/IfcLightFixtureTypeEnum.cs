/*
 * Holds one light fixture type as an enum value and converts between that value and its dotted
 * token text. The static generator reads from a shared token list and position and returns one of
 * three things. An optional token gives null, a reference token gives a placeholder, and anything
 * else gives an instance filled by GenerateMembersFromEntityTokens. That method lets the base
 * consume its tokens first and then maps the next token through String2EnumType. EnumType2String
 * reverses String2EnumType for every member, so a value written out and read back stays the same.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcLightFixtureTypeEnum : IFCBasicObject
    {
        public enum IfcLightFixtureTypeEnumEnum
        {
            POINTSOURCE,
            DIRECTIONSOURCE,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING
        }

        public IfcLightFixtureTypeEnumEnum Value { get; set; }

        /// <summary>
        /// Both non-text constructors start at EMPTY_STRING, so an object that never parses a token
        /// reads as empty rather than POINTSOURCE, which is the enum's default zero value.
        /// </summary>
        public IfcLightFixtureTypeEnum(int index = -1) :
            base(index)
        {
            Value = IfcLightFixtureTypeEnumEnum.EMPTY_STRING;
        }

        public IfcLightFixtureTypeEnum(IFCObjectReference objectReference) :
            base(objectReference)
        {
            Value = IfcLightFixtureTypeEnumEnum.EMPTY_STRING;
        }

        public IfcLightFixtureTypeEnum(string enumTypeName, int index = -1) :
            base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

       protected  override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
       {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads exactly one token after the base has taken its share and advances position
            // past it; a buffer ".DIRECTIONSOURCE." yields DIRECTIONSOURCE.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcLightFixtureTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcLightFixtureTypeEnum lightFixtureTypeEnum = new IfcLightFixtureTypeEnum(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
            // A typed token is followed by a parameter list whose children are parsed from their
            // own index 0, and position then skips both the type token and the list; if the next
            // token is not a list, null comes back with position already past the type token.
            if (entityType == "IFCLIGHTFIXTURETYPEENUM")
            {
                position++;
                IFCEntityTokenList entityTokenParams = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenParams == null) return null;

                int tempPosition = 0;

                lightFixtureTypeEnum.GenerateMembersFromEntityTokens(entityTokenParams.Children, ref tempPosition);

                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcLightFixtureTypeEnum(new IFCObjectReference(referenceIndex));
                }

                // Neither typed nor a reference: the current token is the value itself, so members
                // are parsed in place from the outer list and position advances there.
                lightFixtureTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return lightFixtureTypeEnum;
        }

        public static IfcLightFixtureTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcLightFixtureTypeEnumEnum enumTypeConstant;
            // Null or empty text skips normalising and falls to the default branch. Otherwise
            // spaces and case are ignored, so " .pointsource. " matches POINTSOURCE, while
            // "POINTSOURCE" without dots gives EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".POINTSOURCE.":
                    enumTypeConstant = IfcLightFixtureTypeEnumEnum.POINTSOURCE;
                    break;
                case ".DIRECTIONSOURCE.":
                    enumTypeConstant = IfcLightFixtureTypeEnumEnum.DIRECTIONSOURCE;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcLightFixtureTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcLightFixtureTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcLightFixtureTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        public static string EnumType2String(IfcLightFixtureTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcLightFixtureTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Wraps the member name in dots, so USERDEFINED becomes ".USERDEFINED.", the form
            // String2EnumType matches.
            string enumTypeName = "." + IfcLightFixtureTypeEnumEnum.GetName(typeof(IfcLightFixtureTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
