using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Wraps the project order record type enumeration. EMPTY_STRING marks an absent or unknown
    /// value and sits last, after NOTDEFINED.
    /// </summary>
    public class IfcProjectOrderRecordTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// Enum IfcProjectOrderRecordTypeEnumEnum - Equal to IfcProjectOrderRecordTypeEnum
        /// </summary>
        public enum IfcProjectOrderRecordTypeEnumEnum
        {CHANGE,MAINTENANCE,MOVE,PURCHASE,WORK,USERDEFINED,NOTDEFINED,EMPTY_STRING
        }
        public IfcProjectOrderRecordTypeEnumEnum Value { get; set; } // <IfcProjectOrderRecordTypeEnumEnum, isEntity = False, entityName = , selectTypes = Empty<IfcBasicTypeToken>, isEnumType = True, isSelectType = False>

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrderRecordTypeEnum"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        public IfcProjectOrderRecordTypeEnum(int index=-1) : base(index)
        {
            // The default is EMPTY_STRING until a token or name supplies the value.
            Value = IfcProjectOrderRecordTypeEnumEnum.EMPTY_STRING;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrderRecordTypeEnum"/> class.
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcProjectOrderRecordTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
             Value = IfcProjectOrderRecordTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcProjectOrderRecordTypeEnum"/> class.
        /// </summary>
        /// <param name="enumTypeName">Name of the enum type.</param>
        /// <param name="index">The index.</param>
        public IfcProjectOrderRecordTypeEnum(string enumTypeName, int index=-1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Consumes one token after the base members and converts its text with String2EnumType.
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
        /// Always creates the instance first. A typed form reads from the bracketed child list, and
        /// a bare dotted token is parsed at the current position.
        /// </summary>
        public static IFCBasicObject GenerateIfcProjectOrderRecordTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            IfcProjectOrderRecordTypeEnum ifcEnum = new IfcProjectOrderRecordTypeEnum(index);
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(firstToken);
            if (entityName == "IFCPROJECTORDERRECORDTYPEENUM") // name of the current entity, EXPRESS is case insensitive so we make it easy to compare and upper case all the type values
            {
                // The value sits inside the following list token. It is read with its own cursor,
                // and then the outer position steps over the list.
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
                    return new IfcProjectOrderRecordTypeEnum(new IFCObjectReference(referenceIndex));
                } // otherwise it is an error
                else
                {
                    // A bare value such as .WORK. is read in place, and the call advances the
                    // position by one.
                    ifcEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
           
            return ifcEnum;
        }



        /// <summary>
        /// Case and surrounding whitespace are ignored, and the dots are required: ".move." gives
        /// MOVE, while "MOVE" without dots gives EMPTY_STRING, as does null, empty or unknown text.
        /// </summary>
        public static IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
                switch (enumTypeName)
                {
                    case ".CHANGE.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.CHANGE;
                        break;
                    case ".MAINTENANCE.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.MAINTENANCE;
                        break;
                    case ".MOVE.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.MOVE;
                        break;
                    case ".PURCHASE.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.PURCHASE;
                        break;
                    case ".WORK.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.WORK;
                        break;
                    case ".USERDEFINED.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.USERDEFINED;
                        break;
                    case ".NOTDEFINED.":
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.NOTDEFINED;
                        break;
                    default:
                        result = IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.EMPTY_STRING;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Produces the dotted form, for example USERDEFINED gives ".USERDEFINED.". EMPTY_STRING
        /// gives an empty string, so it round-trips through String2EnumType as absent.
        /// </summary>
        public static string EnumType2String(IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            string result = '.' + Enum.GetName(typeof(IfcProjectOrderRecordTypeEnum.IfcProjectOrderRecordTypeEnumEnum), enumTypeConstant) + '.';
            return result;
        }
    } // end IfcProjectOrderRecordTypeEnum
}
