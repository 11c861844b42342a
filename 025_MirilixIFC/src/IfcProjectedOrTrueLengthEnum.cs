using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Wraps the projected-or-true-length enumeration. EMPTY_STRING stands for an absent or
    /// unrecognised value.
    /// </summary>
    public class IfcProjectedOrTrueLengthEnum : IFCBasicObject
    {
        /// <summary>
        /// Enum IfcProjectedOrTrueLengthEnumEnum - Equal to IfcProjectedOrTrueLengthEnum
        /// </summary>
        public enum IfcProjectedOrTrueLengthEnumEnum
        {PROJECTED_LENGTH,TRUE_LENGTH,EMPTY_STRING
        }
        public IfcProjectedOrTrueLengthEnumEnum Value { get; set; } // <IfcProjectedOrTrueLengthEnumEnum, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectedOrTrueLengthEnum"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProjectedOrTrueLengthEnum(int index=-1) : base(index)
        {
            // Instances start as EMPTY_STRING until tokens or a name set a real value.
            Value = IfcProjectedOrTrueLengthEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectedOrTrueLengthEnum"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProjectedOrTrueLengthEnum(IFCObjectReference objectReference) : base(objectReference)
        {
             Value = IfcProjectedOrTrueLengthEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectedOrTrueLengthEnum"/> class.
        /// </summary>
        /// <param name="enumTypeName">Name of the enum type.</param>
        /// <param name="index">The index.</param>
        public IfcProjectedOrTrueLengthEnum(string enumTypeName, int index=-1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Consumes exactly one token after the base members and maps its text to an enum value.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Unlike entity readers, this always builds an instance up front. A typed value like
        /// TYPE(.X.) is read from its bracketed list, and a bare token is parsed in place from the
        /// outer list.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectedOrTrueLengthEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // simple exit/error conditions  
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // sanity check, make sure the next object is not a simple optional
            if (entityTokens[position].IsOptional())
            {
                position++; // advance one token when token is '$"
                return null;
            }
            IfcProjectedOrTrueLengthEnum ifcEnum = new IfcProjectedOrTrueLengthEnum(index);
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(firstToken);
            if (entityName == "IFCPROJECTEDORTRUELENGTHENUM") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                // Past the type name, the next token must be the bracketed value list. The outer
                // position moves over it once the value has been read from its children.
                position++; // skip past the type 
                // enums only have actual values, not reference links
                IFCEntityTokenList enumTokens = entityTokens[position] as IFCEntityTokenList;
                if (enumTokens == null)
                {
                    return null;
                }
                int enumPosition = 0; // reset internal position while reading variables
                ifcEnum.GenerateMembersFromEntityTokens(enumTokens.Children, ref enumPosition);
                position++; // skip past the tokens
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++; // skip past the reference
                    return new IfcProjectedOrTrueLengthEnum(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
                else
                {
                    // A bare token such as .TRUE_LENGTH. is read directly. The position advances
                    // by one inside GenerateMembersFromEntityTokens.
                    ifcEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
           
            return ifcEnum;
        }



        /// <summary>
        /// Matching ignores case and surrounding whitespace and expects the dotted form, for
        /// example " .true_length. " gives TRUE_LENGTH. Null, empty or unknown text gives
        /// EMPTY_STRING.
        /// </summary>
        public static IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum String2EnumType(string enumTypeName)
        {
            IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum result = IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
                switch (enumTypeName)
                {
                    case ".PROJECTED_LENGTH.":
                        result = IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum.PROJECTED_LENGTH;
                        break;
                    case ".TRUE_LENGTH.":
                        result = IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum.TRUE_LENGTH;
                        break;
                    default:
                        result = IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum.EMPTY_STRING;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of String2EnumType: PROJECTED_LENGTH gives ".PROJECTED_LENGTH.". EMPTY_STRING
        /// gives an empty string, so it never becomes a dotted name.
        /// </summary>
        public static string EnumType2String(IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            string result = '.' + Enum.GetName(typeof(IfcProjectedOrTrueLengthEnum.IfcProjectedOrTrueLengthEnumEnum), enumTypeConstant) + '.';
            return result;
        }
    } // end IfcProjectedOrTrueLengthEnum
}
