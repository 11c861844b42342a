/*
 * Converts a covering type between dotted token text, such as ".ROOFING.", and a C# enum, and
 * reads one such value from a token stream. The static Generate method looks at the token at the
 * caller's position. It then gives null, a reference-only object, or a new object filled by
 * GenerateMembersFromEntityTokens, which parses the text with String2EnumType. EnumType2String
 * produces the text form again, and the consuming paths move the shared position forward for the
 * next attribute.
 */
using System;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCoveringTypeEnum : IFCBasicObject
    {

        /// <summary>
        /// The ten named constants are followed by EMPTY_STRING, which marks an absent or
        /// unrecognized value and is the default of the text-less constructors.
        /// </summary>
        public enum IfcCoveringTypeEnumEnum
        {
            CEILING,		//	0
            FLOORING,		//	1
            CLADDING,		//	2
            ROOFING,		//	3
            INSULATION,		//	4
            MEMBRANE,		//	5
            SLEEVING,		//	6
            WRAPPING,		//	7
            USERDEFINED,		//	8
            NOTDEFINED,		//	9
            EMPTY_STRING		//	empty string
        };
        public IfcCoveringTypeEnumEnum Value { get; set; }

        public IfcCoveringTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcCoveringTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// A reference-only object keeps EMPTY_STRING; its actual value belongs to the object the
        /// reference number points to.
        /// </summary>
        public IfcCoveringTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcCoveringTypeEnumEnum.EMPTY_STRING;
        }
        public IfcCoveringTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// The base class consumes its members first, then exactly one token is read as enum text
        /// and position moves past it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcCoveringTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // Null or exhausted input returns null without moving position, while an optional
            // token is consumed and returns null.
            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            IfcCoveringTypeEnum ifcCoveringTypeEnum = new IfcCoveringTypeEnum( index );

            string firstToken = entityTokens[ position ].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType( firstToken );
            // The typed form keeps the value inside a nested token list, so the type token is
            // skipped and the list's children are parsed from a local counter of 0; the outer
            // position then passes over the list as one token.
            if( type == "IFCCOVERINGTYPEENUM" )
            {
                position++;

                IFCEntityTokenList ifcEntityTokenList = entityTokens[ position ] as IFCEntityTokenList;
                if( ifcEntityTokenList == null )
                {
                    return null;
                }
                else
                {
                    int localPosition = 0;
                    ifcCoveringTypeEnum.GenerateMembersFromEntityTokens( ifcEntityTokenList.Children, ref localPosition );
                    position++;
                }
            }
            else
            {
                // A non-negative reference index produces a reference-only object that ignores the
                // index argument; otherwise the token is bare enum text read directly from the
                // outer list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex( firstToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcCoveringTypeEnum( new IFCObjectReference( referenceIndex ) );
                }
                else
                {
                    ifcCoveringTypeEnum.GenerateMembersFromEntityTokens( entityTokens, ref position );
                }
            }
            return ifcCoveringTypeEnum;
        }

        /// <summary>
        /// Text is trimmed and upper-cased before matching, so " .ceiling. " gives CEILING, but the
        /// dots are required, so "CEILING" gives EMPTY_STRING.
        /// </summary>
        public static IfcCoveringTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcCoveringTypeEnumEnum enumTypeConstant = IfcCoveringTypeEnumEnum.EMPTY_STRING;

            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            else {
                enumTypeConstant = IfcCoveringTypeEnumEnum.EMPTY_STRING;
            }
            // Null or empty input skips normalisation and falls to default along with any unknown
            // text.
            switch (enumTypeName)
            {
                case ".CEILING.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.CEILING;
                    break;

                case ".FLOORING.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.FLOORING;
                    break;

                case ".CLADDING.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.CLADDING;
                    break;

                case ".ROOFING.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.ROOFING;
                    break;

                case ".INSULATION.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.INSULATION;
                    break;

                case ".MEMBRANE.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.MEMBRANE;
                    break;

                case ".SLEEVING.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.SLEEVING;
                    break;

                case ".WRAPPING.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.WRAPPING;
                    break;

                case ".USERDEFINED.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    enumTypeConstant = IfcCoveringTypeEnumEnum.NOTDEFINED;
                    break;

                default:

                    enumTypeConstant = IfcCoveringTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// Surrounds the constant's name with dots, so WRAPPING gives ".WRAPPING.", which
        /// String2EnumType reads back as WRAPPING; EMPTY_STRING is written as an empty string.
        /// </summary>
        public static string EnumType2String(IfcCoveringTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcCoveringTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string enumTypeName = '.' + Enum.GetName(typeof(IfcCoveringTypeEnumEnum), enumTypeConstant) + '.';
            return enumTypeName;
        }
    }
}
