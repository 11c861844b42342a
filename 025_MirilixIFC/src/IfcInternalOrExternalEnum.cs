/*
 * Holds one value of a three-member enumeration, read from a token in dotted form such as
 * ".INTERNAL.", and converts it back to that form. EMPTY_STRING marks a value that was missing or
 * not recognised. The factory accepts the same three token forms as the other value types.
 * GenerateMembersFromEntityTokens turns the single token at position into the enum through
 * String2EnumType.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcInternalOrExternalEnum : IFCBasicObject
    {
        #region Constructors
        public IfcInternalOrExternalEnum(int index = -1):base(index)
        {
            // Starts as EMPTY_STRING, so an object never filled from tokens reports no value.
            Value = IfcInternalOrExternalEnumEnum.EMPTY_STRING;
        }
        
        public IfcInternalOrExternalEnum(IFCObjectReference objectReference)
       : base(objectReference)
        { 
            Value = IfcInternalOrExternalEnumEnum.EMPTY_STRING;
        }
        
        public IfcInternalOrExternalEnum(string enumTypeName, int index = -1):base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        
        #endregion

        #region Attributes
        public enum IfcInternalOrExternalEnumEnum
        {
            INTERNAL,
            EXTERNAL,
            NOTDEFINED,
            EMPTY_STRING
        }
        
        public IfcInternalOrExternalEnumEnum Value
        {
            get;
            set;
        }
        #endregion

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base properties
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads exactly one token and moves past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcInternalOrExternalEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcInternalOrExternalEnum instance = new IfcInternalOrExternalEnum(index);

            string item = entityTokens[position].EntityTokenBuffer;

            string className = IFCDataTransformation.GetType(item);
            if (className == "IFCINTERNALOREXTERNALENUM")
            {
                position++;
                // In the typed form the dotted value is the first child of the list that follows
                // the type name.
                IFCEntityTokenList colmemTokenList = entityTokens[position] as IFCEntityTokenList;
                if (colmemTokenList == null)
                {
                    return null;
                }

                int subposition = 0;
                instance.GenerateMembersFromEntityTokens(colmemTokenList.Children, ref subposition);
                position++;
            }
            else
            {
                int refNo = IFCDataTransformation.GetReferenceIndex(item);
                if (refNo >= 0)
                {
                    position++;
                    return new IfcInternalOrExternalEnum(new IFCObjectReference(refNo));
                }
                else
                {
                    // Bare form: the dotted token at the current position of the caller's list is
                    // read directly.
                    instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
            return instance;
        }

        /// <summary>
        /// Trims and upper-cases before matching, so " .external. " becomes ".EXTERNAL." and maps
        /// to EXTERNAL. Text without the surrounding dots, such as "INTERNAL", falls to
        /// EMPTY_STRING, and so do null and empty input.
        /// </summary>
        public static IfcInternalOrExternalEnumEnum String2EnumType(string enumTypeName)
        {
            IfcInternalOrExternalEnumEnum enumInstance = IfcInternalOrExternalEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".INTERNAL.":
                    enumInstance = IfcInternalOrExternalEnumEnum.INTERNAL;
                    break;
                case ".EXTERNAL.":
                    enumInstance = IfcInternalOrExternalEnumEnum.EXTERNAL;
                    break;
                case ".NOTDEFINED.":
                    enumInstance = IfcInternalOrExternalEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumInstance = IfcInternalOrExternalEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumInstance;
        }

        /// <summary>
        /// Inverse of String2EnumType. NOTDEFINED gives ".NOTDEFINED.", while EMPTY_STRING gives an
        /// empty string rather than ".EMPTY_STRING.", so feeding the result back through
        /// String2EnumType returns the same constant.
        /// </summary>
        public static string EnumType2String(IfcInternalOrExternalEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcInternalOrExternalEnumEnum.EMPTY_STRING)
                return string.Empty;
            string enumType = "." +
                  Enum.GetName(typeof(IfcInternalOrExternalEnumEnum), enumTypeConstant) + ".";
            return enumType;
        }
    }
}
