/*
 * Maps the coil type enumeration between its dotted STEP spelling, such as ".DXCOOLINGCOIL.", and
 * IfcCoilTypeEnumEnum. The generator accepts three token shapes: a typed entity (the type name
 * followed by a bracketed list), a reference index, or a bare enumeration token read in place.
 * EMPTY_STRING stands for an absent or unrecognised value, and it converts back to an empty string
 * so that omitted values round-trip.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcCoilTypeEnum : IFCBasicObject
    {
        public enum IfcCoilTypeEnumEnum
        {
            DXCOOLINGCOIL,
            WATERCOOLINGCOIL,
            STEAMHEATINGCOIL,
            WATERHEATINGCOIL,
            ELECTRICHEATINGCOIL,
            GASHEATINGCOIL,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING is not one of the dotted values. It is the result for null, empty or
            /// unknown input.
            /// </summary>
            EMPTY_STRING
        }

        public IfcCoilTypeEnumEnum Value { get; set; }

        public IfcCoilTypeEnum(int index = INVALID_INDEX) :
            base(index)
        {
            // Constructors that take no name start with EMPTY_STRING.
            Value = IfcCoilTypeEnumEnum.EMPTY_STRING;
        }

        public IfcCoilTypeEnum(IFCObjectReference objectReference) :
            base(objectReference)
        {
            Value = IfcCoilTypeEnumEnum.EMPTY_STRING;
        }

        public IfcCoilTypeEnum(string enumTypeName, int index = INVALID_INDEX) :
			base(index)
        {
            // An unrecognised name gives EMPTY_STRING rather than an exception.
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            #region * Value = 1


            // Reads exactly one token and advances position by one, so position must point inside
            // the list.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
            #endregion * Value
        }

        public static IFCBasicObject GenerateIfcCoilTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // Created before the type check so that the typed branch and the bare-token branch
            // fill the same object.
            var oIfcCoilTypeEnum = new IfcCoilTypeEnum(index);

            #region * check type and jump

            var reference = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(reference);
            if (type == "IFCCOILTYPEENUM")
            {
                #region * if generate from entity using class data

                // Steps off the type-name token onto the bracketed list expected after it.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;

                if (null == tokenList)
                {
                    return null;
                }
                int tmpPosition = 0;

                // The children are parsed with their own counter, starting at zero.
                oIfcCoilTypeEnum.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPosition);

                // Moves past the child list so the caller resumes after this entity.
                position++;

                #endregion * if generate from entity using class data
            }
            else
            { 
                // A non-negative index returns a placeholder. Any other token is read directly as
                // the enumeration value at the current position.
                int indexValue = IFCDataTransformation.GetReferenceIndex(reference);
                if (indexValue >= 0)
                {
                    position++;
                    return new IfcCoilTypeEnum(new IFCObjectReference(indexValue));
                }
                // do the generation WITHOUT class type!
                oIfcCoilTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position); 
            }

            #endregion * check is reference

            #endregion * sanify check

            return oIfcCoilTypeEnum;
        }

        public static IfcCoilTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcCoilTypeEnumEnum enumTypeConstant = IfcCoilTypeEnumEnum.EMPTY_STRING;

            // Trimming runs only on non-empty input; a null name reaches the switch and falls to
            // the default case.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                // Matching ignores case and surrounding spaces: " .gasheatingcoil. " becomes
                // ".GASHEATINGCOIL." and maps to GASHEATINGCOIL.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                // Each case includes the surrounding dots, so "DXCOOLINGCOIL" without dots falls
                // to EMPTY_STRING.
                case ".DXCOOLINGCOIL.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.DXCOOLINGCOIL;
                    break;
                case ".WATERCOOLINGCOIL.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.WATERCOOLINGCOIL;
                    break;
                case ".STEAMHEATINGCOIL.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.STEAMHEATINGCOIL;
                    break;
                case ".WATERHEATINGCOIL.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.WATERHEATINGCOIL;
                    break;
                case ".ELECTRICHEATINGCOIL.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.ELECTRICHEATINGCOIL;
                    break;
                case ".GASHEATINGCOIL.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.GASHEATINGCOIL;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcCoilTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcCoilTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumTypeConstant;
        }

        public static string EnumType2String(IfcCoilTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING produces nothing, so an absent value is written as an empty string.
            if ( enumTypeConstant == IfcCoilTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            // Wraps the member name in dots: WATERHEATINGCOIL becomes ".WATERHEATINGCOIL.", which
            // is exactly the form String2EnumType accepts.
            string enumTypeName = "." + Enum.GetName(typeof(IfcCoilTypeEnumEnum), enumTypeConstant) + ".";

            return enumTypeName;
        }
    }
}
