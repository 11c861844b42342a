/*
 * Parses and represents a Boolean operator as one of three enumeration values, with EMPTY_STRING
 * standing for an unrecognised or missing value. The generator accepts the value wrapped in a
 * typed entity, as a link, or as a bare enumeration token. String2EnumType and EnumType2String
 * convert between the dot-delimited text form and the enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcBooleanOperator : IFCBasicObject
    {
        #region data member definition
        public enum IfcBooleanOperatorEnum
        {
            UNION,
            INTERSECTION,
            DIFFERENCE,
            EMPTY_STRING
        }

        #endregion 

        #region constructor & deconstructor
        public IfcBooleanOperator(int index = -1) : base(index)
        {
            // Every constructor without text starts at EMPTY_STRING, the same value a failed parse
            // produces.
            this.Value = IfcBooleanOperatorEnum.EMPTY_STRING;
        }

        public IfcBooleanOperator(IFCObjectReference objectReference) : base(objectReference)
        {
            this.Value = IfcBooleanOperatorEnum.EMPTY_STRING;
        }

        // constructor with the enum value
        public IfcBooleanOperator(string enumTypeName, int index = -1) : base(index)
        {
            this.Value = String2EnumType(enumTypeName);
        }
        #endregion

        public IfcBooleanOperatorEnum Value { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads exactly one token after the base attributes and advances past it; the text
            // goes through String2EnumType, so unknown text becomes EMPTY_STRING rather than
            // failing.
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcBooleanOperatorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count)) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcBooleanOperator oIfcBooleanOperator = new IfcBooleanOperator(index);

            string strToken = entityTokens[position].EntityTokenBuffer;
            string entityType = IFCDataTransformation.GetType(strToken);

            if (entityType == "IFCBOOLEANOPERATOR")
            {
                ++position;
                // The type token has already been consumed here, so a missing list returns null
                // with position one step on; on success, position moves past the list only after
                // its children are parsed.
                if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;
                //work on the attributes
                int _position = 0;
                oIfcBooleanOperator.GenerateMembersFromEntityTokens(tokenList.Children, ref _position);
                ++position;
            }
            else
            {
                int refLink = IFCDataTransformation.GetReferenceIndex(strToken);
                if (refLink >= 0)
                {
                    ++position;
                    return new IfcBooleanOperator(new IFCObjectReference(refLink));
                }
                // A token that is neither a link nor typed is taken as the bare value, for example
                // .UNION., and is consumed by GenerateMembersFromEntityTokens.
                oIfcBooleanOperator.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return oIfcBooleanOperator;
        }

        public static IfcBooleanOperatorEnum String2EnumType(string enumTypeName)
        {
            IfcBooleanOperatorEnum eValueConstant = IfcBooleanOperatorEnum.EMPTY_STRING;

            // Null and empty input skip normalisation and fall to the default case; otherwise "
            // .union. " becomes ".UNION." and maps to UNION.
            if (!string.IsNullOrEmpty(enumTypeName)) enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".UNION.":
                    eValueConstant = IfcBooleanOperatorEnum.UNION;
                    break;
                case ".INTERSECTION.":
                    eValueConstant = IfcBooleanOperatorEnum.INTERSECTION;
                    break;
                case ".DIFFERENCE.":
                    eValueConstant = IfcBooleanOperatorEnum.DIFFERENCE;
                    break;
                default:
                    eValueConstant = IfcBooleanOperatorEnum.EMPTY_STRING;
                    break;
            }
            return eValueConstant;
        }

        public static string EnumType2String(IfcBooleanOperatorEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcBooleanOperatorEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            // Puts dots around the member name, so DIFFERENCE gives ".DIFFERENCE.", the form
            // String2EnumType accepts back.
            string strValue = "." + Enum.GetName(typeof(IfcBooleanOperatorEnum), enumTypeConstant) + ".";
            return strValue;
        }
    }
}
