/*
 * Holds one wall-type enumeration value and converts it to and from the dot-delimited literal
 * form, such as .SHEAR., found in the token stream. The static factory accepts three token shapes:
 * a typed value whose following list holds the literal, a reference that yields a placeholder, or
 * a bare literal read from the current token. GenerateMembersFromEntityTokens reads one literal
 * through String2EnumType, and EnumType2String maps the other way. The two round-trip for every
 * constant, with EMPTY_STRING going through the empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWallTypeEnum : IFCBasicObject
    {
        #region Fields and Properties


        /// <summary>
        /// Enum constants constraint
        /// </summary>
        public enum IfcWallTypeEnumEnum
        {
            STANDARD,
            POLYGONAL,
            SHEAR,
            ELEMENTEDWALL,
            PLUMBINGWALL,
            USERDEFINED,
            NOTDEFINED,

            /// <summary>
            /// Not a literal from the stream: constructors start from it, String2EnumType returns
            /// it for null, empty or unrecognised text, and EnumType2String turns it into an empty
            /// string.
            /// </summary>
            EMPTY_STRING
        }

        /// <summary>
        /// Enum constants constraint
        /// </summary>
        public IfcWallTypeEnumEnum Value { get; set; }


        #endregion



        #region Constructors and Destructors
        /// <summary>
        /// Both the index and the reference constructors start at EMPTY_STRING until a literal is
        /// parsed or assigned.
        /// </summary>
        public IfcWallTypeEnum(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        {
            Value = IfcWallTypeEnumEnum.EMPTY_STRING;
        }

        public IfcWallTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcWallTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Unrecognised text gives EMPTY_STRING here rather than an exception.
        /// </summary>
        public IfcWallTypeEnum(string enumTypeName, int index = IFCBasicObject.InvalidIndex)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        #endregion




        #region Instance Methods

        #region Member Methods

        /// <summary>
        /// After the base attributes, reads exactly one token as the enumeration literal and
        /// advances position by one.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = String2EnumType(entityTokens[position].EntityTokenBuffer);
            ++position;
        }
        #endregion



        /// <summary>
        /// Generate a IfcWallTypeEnum object from teh token list
        /// </summary>
        /// <param name="entityTokens">The entity token list of the object</param>
        /// <param name="position">Start position in the entityTokens refer to the current parsed token element</param>
        /// <param name="index">The index of the new object</param>
        /// <returns>The new IfcWallTypeEnum instance if it is available from the token list, otherwise, null</returns>
        public static IFCBasicObject GenerateIfcWallTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created before the token shape is known because both the typed branch and the
            // bare-literal branch fill it; the reference branch discards it and returns a separate
            // placeholder.
            IfcWallTypeEnum newObj = new IfcWallTypeEnum(index);

            string entType = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entType);
            if ("IFCWALLTYPEENUM" == typeName)
            {
                ++position;
                // In the typed form the literal sits inside the list after the type-name token, so
                // position ends two tokens further on, while the children are read from index 0.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                    return null;

                // Populate the instance members
                int pos = 0;
                newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWallTypeEnum(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // A token that is neither a typed value nor a reference is taken as the bare
                    // literal and read in place, which moves position by one.
                    newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return newObj;
        }

        /// <summary>
        /// Trims and upper-cases before matching, so " .shear. " gives SHEAR. Text without the
        /// surrounding dots, such as "SHEAR", falls to the default and gives EMPTY_STRING. Null or
        /// empty input, which skips the trim, also gives EMPTY_STRING.
        /// </summary>
        public static IfcWallTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcWallTypeEnumEnum enumLevelTypeValue = IfcWallTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".STANDARD.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.STANDARD;
                    break;
                case ".POLYGONAL.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.POLYGONAL;
                    break;
                case ".SHEAR.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.SHEAR;
                    break;
                case ".ELEMENTEDWALL.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.ELEMENTEDWALL;
                    break;
                case ".PLUMBINGWALL.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.PLUMBINGWALL;
                    break;
                case ".USERDEFINED.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumLevelTypeValue = IfcWallTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumLevelTypeValue = IfcWallTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumLevelTypeValue;
        }

        /// <summary>
        /// Wraps the constant's name in dots, so POLYGONAL becomes ".POLYGONAL."; EMPTY_STRING
        /// gives an empty string rather than ".EMPTY_STRING.".
        /// </summary>
        public static string EnumType2String(IfcWallTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcWallTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string enumTypeName = @"." + Enum.GetName(typeof(IfcWallTypeEnumEnum), enumTypeConstant) + @".";
            return enumTypeName;
        }
        #endregion
    }
}
