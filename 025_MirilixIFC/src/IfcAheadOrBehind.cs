/*
 * Holds an ahead-or-behind flag with the values AHEAD and BEHIND, read from and written as the
 * dotted text .AHEAD. and .BEHIND. GenerateIfcAheadOrBehindFromEntityTokenList handles a reference
 * token, a typed IFCAHEADORBEHIND wrapper with a value list, or a bare value token.
 * String2EnumType maps text to a value, and EnumType2String reverses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAheadOrBehind : IFCBasicObject
    {
        public enum IfcAheadOrBehindEnum
        {
            AHEAD,
            BEHIND,
            /// <summary>
            /// Marks an absent or unrecognised value, and is what the constructors that take no
            /// name set.
            /// </summary>
            EMPTY_STRING,
        }

        public IfcAheadOrBehindEnum Value { get; set; }

        public IfcAheadOrBehind(int index = -1)
            : base(index)
        {
            Value = IfcAheadOrBehindEnum.EMPTY_STRING;
        }
        public IfcAheadOrBehind(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcAheadOrBehindEnum.EMPTY_STRING;
        }
        public IfcAheadOrBehind(string enumTypeName, int index = -1)
            : base(index)
        {
            // The name goes through String2EnumType, so "behind" without dots yields EMPTY_STRING
            // while ".behind." yields BEHIND.
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // IfcBasicObject super types
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Converts and consumes a single token.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Advances position past the tokens it consumes. It returns null for a null or exhausted
        /// list, a consumed optional token, or a type token with no list after it.
        /// </summary>
        public static IFCBasicObject GenerateIfcAheadOrBehindFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null
                || position >= entityTokens.Count)
            {
                return null;
            }
            IFCEntityToken currentEntityToken = entityTokens[position];
            if (currentEntityToken.IsOptional())
            {
                position++;
                return null;
            }
            IfcAheadOrBehind aheadOrBehind = new IfcAheadOrBehind(index);

            string tokenBuffer = currentEntityToken.EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            // For the typed form, position moves two steps, past the type token and past its list,
            // while the list's children use their own counter.
            if (type == "IFCAHEADORBEHIND")
            {
                // Consume type
                position++;
                IFCEntityTokenList currentTokenList = entityTokens[position] as IFCEntityTokenList;
                if (currentTokenList == null)
                {
                    return null;
                }

                int subPosition = 0;
                aheadOrBehind.GenerateMembersFromEntityTokens(currentTokenList.Children, ref subPosition);

                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAheadOrBehind(new IFCObjectReference(referenceIndex));
                }
                // The token is neither typed nor a reference, so the current token is itself the
                // value.
                aheadOrBehind.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return aheadOrBehind;
        }


        public static IfcAheadOrBehindEnum String2EnumType(string enumTypeName)
        {
            IfcAheadOrBehindEnum value = IfcAheadOrBehindEnum.EMPTY_STRING;
            if (string.IsNullOrEmpty(enumTypeName) == false)
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".AHEAD.":
                    {
                        value = IfcAheadOrBehindEnum.AHEAD;
                        break;
                    }
                case ".BEHIND.":
                    {
                        value = IfcAheadOrBehindEnum.BEHIND;
                        break;
                    }
                default:
                    {
                        value = IfcAheadOrBehindEnum.EMPTY_STRING;
                        break;
                    }
            }
            return value;
        }

        /// <summary>
        /// EMPTY_STRING becomes an empty string, and AHEAD becomes .AHEAD.
        /// </summary>
        public static string EnumType2String(IfcAheadOrBehindEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcAheadOrBehindEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            string enumTypeName = "." + Enum.GetName(typeof(IfcAheadOrBehindEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
