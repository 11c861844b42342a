/*
 * Holds one constraint grade as a value of a nested enumeration and converts between that value
 * and its dotted token text. The generator reads one of three forms. A typed form is a type name
 * followed by a list whose children hold the text. A reference becomes a placeholder. A bare token
 * such as .SOFT. is read straight into Value. String2EnumType and EnumType2String map the five
 * named values both ways, and EMPTY_STRING covers null, empty or unmatched text.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcConstraintEnum : IFCBasicObject
    {
        #region Fields and Properties
        //IfcConstraintEnum = (HARD,SOFT,ADVISORY,USERDEFINED,NOTDEFINED);
        public enum IfcConstraintEnumEnum
        {
            HARD,
            SOFT,
            ADVISORY,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// Fallback for absent, empty or unrecognized text; EnumType2String turns it into an
            /// empty string.
            /// </summary>
            EMPTY_STRING
        }

        public IfcConstraintEnumEnum Value { get; set; }
        #endregion

        #region Constructor, overloaded as needed
        public IfcConstraintEnum(int index = -1) : base(index)
        {
            // Placeholders and fresh objects start as EMPTY_STRING until parsing sets Value.
            Value = IfcConstraintEnumEnum.EMPTY_STRING;
        }

        public IfcConstraintEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcConstraintEnumEnum.EMPTY_STRING;
        }

        public IfcConstraintEnum(String enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        #endregion

        #region Instantiation from raw data
        /// <summary>
        /// After the base class's tokens, exactly one token is consumed for Value.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Process IfcConstraintEnum data member(s)
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcConstraintEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            // Detect and process optional token in data stream, which is empty string in raw data
            if (entityTokens[position].IsOptional()) { ++position; return null; }

            // temp is created before the branch but is discarded when the token turns out to be a
            // reference.
            IfcConstraintEnum temp = new IfcConstraintEnum(index);
            string rawEntityString = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(rawEntityString);

            if (sType == "IFCCONSTRAINTENUM")
            {
                ++position;
                // If the type name isn't followed by a list, null is returned with position left
                // on that token.
                if (!(entityTokens[position] is IFCEntityTokenList entityTokensList)) { return null; }

                int pos = 0;
                temp.GenerateMembersFromEntityTokens(entityTokensList.Children, ref pos);
                // Moves past the list; its contents were read with their own counter.
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(rawEntityString);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcConstraintEnum(new IFCObjectReference(referenceIndex));
                }

                // Bare literal: Value is read from the current token, and this call advances the
                // outer position past it.
                temp.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return temp;
        }

        /// <summary>
        /// Trims and upper-cases first, so " .hard. " gives HARD. Null and empty text skip that
        /// step and fall to the default, as does text without the surrounding dots, such as HARD.
        /// </summary>
        public static IfcConstraintEnumEnum String2EnumType(string enumTypeName)
        {
            IfcConstraintEnumEnum tempEnumType = IfcConstraintEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".HARD.":
                    tempEnumType = IfcConstraintEnumEnum.HARD;
                    break;
                case ".SOFT.":
                    tempEnumType = IfcConstraintEnumEnum.SOFT;
                    break;
                case ".ADVISORY.":
                    tempEnumType = IfcConstraintEnumEnum.ADVISORY;
                    break;
                case ".USERDEFINED.":
                    tempEnumType = IfcConstraintEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    tempEnumType = IfcConstraintEnumEnum.NOTDEFINED;
                    break;
                default:
                    tempEnumType = IfcConstraintEnumEnum.EMPTY_STRING;
                    break;
            }

            return tempEnumType;
        }

        public static string EnumType2String(IfcConstraintEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcConstraintEnumEnum.EMPTY_STRING) { return String.Empty; }

            // Example: SOFT becomes .SOFT., which String2EnumType maps back to SOFT.
            string tempEnumType = "." + Enum.GetName(typeof(IfcConstraintEnumEnum), enumTypeConstant) + ".";
            return tempEnumType;
        }
        #endregion
    }
}
