/*
 * Builds IfcMemberType entities and their predefined-type enumeration from a tokenized entity
 * list, then links their references after parsing. A static generator looks at the token at the
 * current position and either returns a placeholder carrying only a reference index or parses a
 * token list, advancing the shared position so the caller's next attribute starts on the right
 * token. GenerateMembersFromEntityTokens fills the inherited attributes through the base call
 * before reading PredefinedType, so attributes must appear in that order. ResolveReferences
 * replaces placeholders with entries from the index dictionary once parsing is done, and the enum
 * class converts between dotted tokens such as .STUD. and constants in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcMemberType : IfcBuildingElementType
    {
        /// <summary>
        /// Null when the attribute token was optional or the referenced index was missing during
        /// resolution; otherwise a parsed enum, or a placeholder until ResolveReferences runs.
        /// </summary>
        public IfcMemberTypeEnum PredefinedType { get; set; }

        //	IfcMemberTypeEnum : OPTIONAL
		//.BRACE.,.CHORD.,.COLLAR.,.MEMBER.,.MULLION.,.PLATE.,.POST.,.PURLIN.,.RAFTER.,.STRINGER.,.STRUT.,.STUD.,.USERDEFINED.,.NOTDEFINED.

        public IfcMemberType(int index = -1)
            : base(index)
        {
        }

        public IfcMemberType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves every attribute unset, inherited ones included, because the base
            // is never called.
            if (entityTokens == null)
            {
                return;
            }

            // The base consumes the inherited attributes and moves position past them;
            // PredefinedType is read from wherever the base stops, so swapping these two lines
            // would read the wrong token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            PredefinedType = IfcMemberTypeEnum.GenerateIfcMemberTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcMemberTypeEnum;
        }
        /// <summary>
        /// Handles three input forms: a type-name token followed by a token list, a token with a
        /// non-negative reference index, which yields a placeholder, and a bare token list. An
        /// optional token is skipped and gives null. Null is also returned for a null list, a
        /// position past the end, or a non-list token where the list is expected; after a type-name
        /// token, position has already moved by one at that point.
        /// </summary>
        public static IFCBasicObject GenerateIfcMemberTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // The type-name token is consumed here so the list test below looks at the next token;
            // any other token falls through and is treated as the list itself unless it carries a
            // reference index.
            if (sType == "IFCMEMBERTYPE")
            {
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    // The placeholder holds only the index; its attributes stay unset until
                    // ResolveReferences swaps it for the dictionary entry.
                    return new IfcMemberType(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcMemberType ifcMemberType = new IfcMemberType(index);
            // Position moves past the whole list in one step, while the children are parsed with
            // their own counter j starting at 0, so nested tokens never shift the caller's
            // position beyond this one token.
            ++position;
            int j = 0;
            ifcMemberType.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
            return ifcMemberType;
        }
        #region IIFCObject Members

        /// <summary>
        /// A placeholder whose index is missing from the dictionary becomes null. If the
        /// placeholder reports a select type, a fresh instance is built with that index and
        /// resolved on its own. Otherwise the dictionary entry is cast, and an entry of another
        /// type also gives null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int index = 0;
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                index = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (this.PredefinedType.IsSelectType())
                    {
                        this.PredefinedType = new IfcMemberTypeEnum(index);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                    else
                    {
                        this.PredefinedType = objectDictionary[index] as IfcMemberTypeEnum;
                    }
                }
                else
                {
                    this.PredefinedType = null;
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Wraps one constant of the nested enumeration; Value is EMPTY_STRING unless it is built from
    /// a string or parsed from tokens.
    /// </summary>
    public class IfcMemberTypeEnum : IFCBasicObject
    {
        public enum IfcMemberTypeEnumEnum
        {
            BRACE = 0,
            CHORD = 1,
            COLLAR = 2,
            MEMBER = 3,
            MULLION = 4,
            PLATE = 5,
            POST = 6,
            PURLIN = 7,
            RAFTER = 8,
            STRINGER = 9,
            STRUT = 10,
            STUD = 11,
            USERDEFINED = 12,
            NOTDEFINED = 13,
            /// <summary>
            /// Takes the implicit value 14, one past NOTDEFINED, and stands for an absent or
            /// unrecognized token; it has no dotted text form.
            /// </summary>
            EMPTY_STRING,
        }

        public IfcMemberTypeEnumEnum Value { get; set; }

        public IfcMemberTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcMemberTypeEnumEnum.EMPTY_STRING;
        }

        public IfcMemberTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcMemberTypeEnumEnum.EMPTY_STRING;
        }

        public IfcMemberTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            this.Value = IfcMemberTypeEnum.String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads exactly one token after whatever the base consumed and post-increments
            // position, so a following attribute starts on the next token.
            Value = IfcMemberTypeEnum.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        //IFCMEMBERTYPEENUM(.BRACE.),
        public static IFCBasicObject GenerateIfcMemberTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcMemberTypeEnum ifcMemberTypeEnum = new IfcMemberTypeEnum(index);

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            if (sType == "IFCMEMBERTYPEENUM")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                int j = 0;
                ifcMemberTypeEnum.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcMemberTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
                ifcMemberTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcMemberTypeEnum;
        }
        /// <summary>
        /// Trims and upper-cases the input, so " .stud. " gives STUD. The dots are required, so
        /// STUD alone, null, empty or any unknown text falls to the default and gives EMPTY_STRING.
        /// </summary>
        public static IfcMemberTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcMemberTypeEnumEnum enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.EMPTY_STRING;

            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }

            switch (enumTypeName)
            {
                case ".BRACE.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.BRACE;
                    break;
                case ".CHORD.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.CHORD;
                    break;
                case ".COLLAR.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.COLLAR;
                    break;
                case ".MEMBER.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.MEMBER;
                    break;
                case ".MULLION.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.MULLION;
                    break;
                case ".PLATE.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.PLATE;
                    break;
                case ".POST.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.POST;
                    break;
                case ".PURLIN.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.PURLIN;
                    break;
                case ".RAFTER.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.RAFTER;
                    break;
                case ".STRINGER.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.STRINGER;
                    break;
                case ".STRUT.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.STRUT;
                    break;
                case ".STUD.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.STUD;
                    break;
                case ".USERDEFINED.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumMemberTypeEnumEnum = IfcMemberTypeEnumEnum.EMPTY_STRING;
                    break;
            }

            return enumMemberTypeEnumEnum;
        }

        /// <summary>
        /// Inverse of String2EnumType: RAFTER gives ".RAFTER." and EMPTY_STRING gives an empty
        /// string, so each named constant round-trips. A numeric value outside the declared
        /// constants has no name, so Enum.GetName returns null and the result is "..".
        /// </summary>
        public static string EnumType2String(IfcMemberTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcMemberTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string enumType = "." + Enum.GetName(typeof(IfcMemberTypeEnumEnum), enumTypeConstant) + ".";
            return enumType;
        }
    }
}
