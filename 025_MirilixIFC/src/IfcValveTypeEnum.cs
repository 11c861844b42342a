/*
 * Wraps the valve kind as an enumeration and converts between it and the dotted upper-case text
 * used in the token stream. The reader takes one of three forms: the type name followed by a token
 * list that holds the value, a reference, or a bare token converted where it stands. Every
 * non-reference path ends in String2EnumType. EMPTY_STRING stands for text that matched no known
 * kind and converts back to an empty string.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcValveTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// The member names match the dotted tokens in String2EnumType without the dots.
        /// EnumType2String relies on this, so renaming a member changes the written text.
        /// </summary>
        public enum IfcValveTypeEnumEnum
        {
            AIRRELEASE, 
            ANTIVACUUM, 
            CHANGEOVER, 
            CHECK, 
            COMMISSIONING, 
            DIVERTING, 
            DRAWOFFCOCK, 
            DOUBLECHECK, 
            DOUBLEREGULATING, 
            FAUCET, 
            FLUSHING, 
            GASCOCK, 
            GASTAP, 
            ISOLATING, 
            MIXING, 
            PRESSUREREDUCING, 
            PRESSURERELIEF, 
            REGULATING, 
            SAFETYCUTOFF, 
            STEAMTRAP, 
            STOPCOCK, 
            USERDEFINED, 
            NOTDEFINED, 
            /// <summary>
            /// The default for new objects and the result for null, empty or unknown text.
            /// </summary>
            EMPTY_STRING
        }
        public IfcValveTypeEnumEnum Value { get; set; }

        public IfcValveTypeEnum(int index = -1) : base(index)
        {
            Value = IfcValveTypeEnumEnum.EMPTY_STRING;
        }

        public IfcValveTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcValveTypeEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// Converts the given text the same way as a parsed token.
        /// </summary>
        public IfcValveTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        /// <summary>
        /// Consumes exactly one token, moves position on by one, and converts the token's raw
        /// buffer text.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// Returns null for a null list, a position past the end, or an optional token, which is
        /// skipped.
        /// </summary>
        public static IFCBasicObject GenerateIfcValveTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcValveTypeEnum entity = new IfcValveTypeEnum(index);

            string bufferstring = entityTokens[position].EntityTokenBuffer;
            string datatype = IFCDataTransformation.GetType(bufferstring);

            // In the typed form the value sits inside the following token list, so position moves
            // past both the name and the list, two tokens in all.
            if (datatype == "IFCVALVETYPEENUM")
            {
                position += 1;
                IFCEntityTokenList datalist = entityTokens[position] as IFCEntityTokenList;
                // If no list follows the type name, null is returned with position already moved
                // by one.
                if (datalist == null)
                    return null;
                int tokenposition = 0;
                entity.GenerateMembersFromEntityTokens(datalist.Children, ref tokenposition);
                position += 1;
            }
            else
            {
                int referenceindex = IFCDataTransformation.GetReferenceIndex(bufferstring);
                if (referenceindex >= 0)
                {
                    position += 1;
                    return new IfcValveTypeEnum(new IFCObjectReference(referenceindex));
                }

                // A bare token such as .CHECK. is converted where it stands, and position moves by
                // one.
                entity.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return entity;
        }

        /// <summary>
        /// Trimming and invariant upper-casing make the match tolerant: " .check. " becomes
        /// ".CHECK." and maps to CHECK.
        /// </summary>
        public static IfcValveTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcValveTypeEnumEnum type = IfcValveTypeEnumEnum.EMPTY_STRING;
            // Null or empty text skips normalisation, and the switch then falls to default, giving
            // EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".AIRRELEASE.":
                    type = IfcValveTypeEnumEnum.AIRRELEASE;
                    break;		
                case ".ANTIVACUUM.":
                    type = IfcValveTypeEnumEnum.ANTIVACUUM;
                    break;		
                case ".CHANGEOVER.":
                    type = IfcValveTypeEnumEnum.CHANGEOVER;
                    break;		
                case ".CHECK.":
                    type = IfcValveTypeEnumEnum.CHECK;
                    break;		
                case ".COMMISSIONING.":
                    type = IfcValveTypeEnumEnum.COMMISSIONING;
                    break;		
                case ".DIVERTING.":
                    type = IfcValveTypeEnumEnum.DIVERTING;
                    break;		
                case ".DRAWOFFCOCK.":
                    type = IfcValveTypeEnumEnum.DRAWOFFCOCK;
                    break;		
                case ".DOUBLECHECK.":
                    type = IfcValveTypeEnumEnum.DOUBLECHECK;
                    break;		
                case ".DOUBLEREGULATING.":
                    type = IfcValveTypeEnumEnum.DOUBLEREGULATING;
                    break;		
                case ".FAUCET.":
                    type = IfcValveTypeEnumEnum.FAUCET;
                    break;		
                case ".FLUSHING.":
                    type = IfcValveTypeEnumEnum.FLUSHING;
                    break;		
                case ".GASCOCK.":
                    type = IfcValveTypeEnumEnum.GASCOCK;
                    break;		
                case ".GASTAP.":
                    type = IfcValveTypeEnumEnum.GASTAP;
                    break;		
                case ".ISOLATING.":
                    type = IfcValveTypeEnumEnum.ISOLATING;
                    break;		
                case ".MIXING.":
                    type = IfcValveTypeEnumEnum.MIXING;
                    break;		
                case ".PRESSUREREDUCING.":
                    type = IfcValveTypeEnumEnum.PRESSUREREDUCING;
                    break;		
                case ".PRESSURERELIEF.":
                    type = IfcValveTypeEnumEnum.PRESSURERELIEF;
                    break;		
                case ".REGULATING.":
                    type = IfcValveTypeEnumEnum.REGULATING;
                    break;		
                case ".SAFETYCUTOFF.":
                    type = IfcValveTypeEnumEnum.SAFETYCUTOFF;
                    break;		
                case ".STEAMTRAP.":
                    type = IfcValveTypeEnumEnum.STEAMTRAP;
                    break;		
                case ".STOPCOCK.":
                    type = IfcValveTypeEnumEnum.STOPCOCK;
                    break;		
                case ".USERDEFINED.":
                    type = IfcValveTypeEnumEnum.USERDEFINED;
                    break;		
                case ".NOTDEFINED.":
                    type = IfcValveTypeEnumEnum.NOTDEFINED;
                    break;		
                // Text without the surrounding dots, such as CHECK, also ends here.
                default :
                    type = IfcValveTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Builds the dotted form from the member's name, so CHECK gives ".CHECK."; together with
        /// String2EnumType this round-trips every member except EMPTY_STRING.
        /// </summary>
        public static string EnumType2String(IfcValveTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING has no dotted form and yields an empty string instead of
            // ".EMPTY_STRING.".
            if (enumTypeConstant == IfcValveTypeEnumEnum.EMPTY_STRING)
                return string.Empty; 

            string enumTypeName = "." + System.Enum.GetName(typeof(IfcValveTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }
    }
}
