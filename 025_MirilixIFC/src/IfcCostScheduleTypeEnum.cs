/*
 * Converts a cost schedule type between its dotted token text, such as ".TENDER.", and a C# enum,
 * and reads one such value from a parsed token stream. The static Generate method inspects the
 * token at the caller's position. It then returns null, returns an object holding only a reference
 * number, or fills a new object through GenerateMembersFromEntityTokens, which uses
 * String2EnumType for the text. EnumType2String turns a constant back into token text, and the
 * paths that consume tokens advance the shared position so the caller can read the next attribute.
 */
using System;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcCostScheduleTypeEnum : IFCBasicObject
    {

        /// <summary>
        /// EMPTY_STRING comes after the nine named constants and stands for a missing or
        /// unrecognized token; the text-less constructors and String2EnumType fall back to it.
        /// </summary>
        public enum IfcCostScheduleTypeEnumEnum
        {
            BUDGET,		//	0
            COSTPLAN,		//	1
            ESTIMATE,		//	2
            TENDER,		//	3
            PRICEDBILLOFQUANTITIES,		//	4
            UNPRICEDBILLOFQUANTITIES,		//	5
            SCHEDULEOFRATES,		//	6
            USERDEFINED,		//	7
            NOTDEFINED,		//	8
            EMPTY_STRING		//	empty string
        };
        public IfcCostScheduleTypeEnumEnum Value { get; set; }

        public IfcCostScheduleTypeEnum(int index = -1)
            : base(index)
        {
            Value = IfcCostScheduleTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// A reference-only object keeps EMPTY_STRING, because the real value belongs to the object
        /// the reference points to.
        /// </summary>
        public IfcCostScheduleTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcCostScheduleTypeEnumEnum.EMPTY_STRING;
        }
        public IfcCostScheduleTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// The base class reads its members first, so the enum text comes from the token right
        /// after them, and position moves one past that token.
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

        public static IFCBasicObject GenerateIfcCostScheduleTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null or exhausted list gives null without moving position, while an optional token
            // gives null but is still consumed.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            IfcCostScheduleTypeEnum ifcCostScheduleTypeEnum = new IfcCostScheduleTypeEnum( index );

            string firstToken = entityTokens[ position ].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType( firstToken );
            // In the typed form the value is wrapped in a nested token list, so the type token is
            // skipped and the list's children are parsed with their own counter starting at 0; the
            // outer position then steps past the whole list as one token.
            if( type == "IFCCOSTSCHEDULETYPEENUM" )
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
                    ifcCostScheduleTypeEnum.GenerateMembersFromEntityTokens( ifcEntityTokenList.Children, ref localPosition );
                    position++;
                }
            }
            else
            {
                // A non-negative reference index keeps only the reference and ignores the index
                // argument; any other token is taken as bare enum text and is parsed in place from
                // the outer list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex( firstToken );
                if( referenceIndex >= 0 )
                {
                    position++;
                    return new IfcCostScheduleTypeEnum( new IFCObjectReference( referenceIndex ) );
                }
                else
                {
                    ifcCostScheduleTypeEnum.GenerateMembersFromEntityTokens( entityTokens, ref position );
                }
            }
            return ifcCostScheduleTypeEnum;
        }

        /// <summary>
        /// Matching ignores case and surrounding whitespace but needs the dots, so " .budget. "
        /// gives BUDGET while "BUDGET" gives EMPTY_STRING.
        /// </summary>
        public static IfcCostScheduleTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcCostScheduleTypeEnumEnum enumTypeConstant = IfcCostScheduleTypeEnumEnum.EMPTY_STRING;

            if (!String.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            else {
                enumTypeConstant = IfcCostScheduleTypeEnumEnum.EMPTY_STRING;
            }
            // A null or empty name reaches the switch unchanged and falls to default, just like
            // unknown text.
            switch (enumTypeName)
            {
                case ".BUDGET.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.BUDGET;
                    break;

                case ".COSTPLAN.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.COSTPLAN;
                    break;

                case ".ESTIMATE.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.ESTIMATE;
                    break;

                case ".TENDER.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.TENDER;
                    break;

                case ".PRICEDBILLOFQUANTITIES.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.PRICEDBILLOFQUANTITIES;
                    break;

                case ".UNPRICEDBILLOFQUANTITIES.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.UNPRICEDBILLOFQUANTITIES;
                    break;

                case ".SCHEDULEOFRATES.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.SCHEDULEOFRATES;
                    break;

                case ".USERDEFINED.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.USERDEFINED;
                    break;

                case ".NOTDEFINED.":
                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.NOTDEFINED;
                    break;

                default:

                    enumTypeConstant = IfcCostScheduleTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// Wraps the constant's name in dots, so COSTPLAN becomes ".COSTPLAN.", which
        /// String2EnumType maps back to COSTPLAN; EMPTY_STRING becomes an empty string, not dotted
        /// text.
        /// </summary>
        public static string EnumType2String(IfcCostScheduleTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcCostScheduleTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }

            string enumTypeName = '.' + Enum.GetName(typeof(IfcCostScheduleTypeEnumEnum), enumTypeConstant) + '.';
            return enumTypeName;
        }
    }
}
