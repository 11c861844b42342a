/*
 * Maps IFC plate type enumeration tokens, written as upper-case names between dots, to a nested C#
 * enum and back. The generator reads a bare token, a typed form with a nested list, or a
 * reference. GenerateMembersFromEntityTokens converts one token's text through String2EnumType,
 * and EnumType2String produces the dotted form again.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPlateTypeEnum : IFCBasicObject
    {
        public enum IfcPlateTypeEnumEnum
        {
            CURTAIN_PANEL,
            SHEET,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// EMPTY_STRING stands for no recognised value. It is the default set by the index and
            /// reference constructors and the result for null, empty or unknown text, and it is
            /// written back as an empty string.
            /// </summary>
            EMPTY_STRING,
        }
        public IfcPlateTypeEnumEnum Value {set; get;}
        
        public IfcPlateTypeEnum(int index = -1) : base(index) { Value=IfcPlateTypeEnumEnum.EMPTY_STRING;}
        public IfcPlateTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value=IfcPlateTypeEnumEnum.EMPTY_STRING;}
        public IfcPlateTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref Int32 position)
        {
            if(entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads the raw text of exactly one token and moves past it.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }
        public static IFCBasicObject GenerateIfcPlateTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref Int32 position, Int32 index = -1)
        {
            if(entityTokens == null || position >= entityTokens.Count)
            {
                return(null);
            }
            if(entityTokens[position].IsOptional())
            {
                position++;
                return (null);
            }
            // Built before branching so that the typed and bare paths both fill it. A reference
            // returns a separate placeholder instead.
            IfcPlateTypeEnum ret = new IfcPlateTypeEnum(index);
            
            String token = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(token);
            if(type == "IFCPLATETYPEENUM")
            {
                position++;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if(tokenList == null)
                {
                    return null;
                }
                
                Int32 subPosition = 0;
                ret.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                position++;
            }
            else
            {
                Int32 refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if(refIndex >= 0)
                {
                    position++;
                    return(new IfcPlateTypeEnum(new IFCObjectReference(refIndex)));
                }
                else
                    ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ret;
        }
        public static IfcPlateTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcPlateTypeEnumEnum enumReturn = IfcPlateTypeEnumEnum.EMPTY_STRING;
            if(!string.IsNullOrEmpty(enumTypeName))
            {
                // Trimming and upper-casing make matching case-insensitive: " .sheet. " becomes
                // ".SHEET." and maps to SHEET. Null or empty text skips this step and falls to the
                // default case.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch(enumTypeName)
            {
                case ".CURTAIN_PANEL.":
                    enumReturn = IfcPlateTypeEnum.IfcPlateTypeEnumEnum.CURTAIN_PANEL;
                    break;
                case ".SHEET.":
                    enumReturn = IfcPlateTypeEnum.IfcPlateTypeEnumEnum.SHEET;
                    break;
                case ".USERDEFINED.":
                    enumReturn = IfcPlateTypeEnum.IfcPlateTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumReturn = IfcPlateTypeEnum.IfcPlateTypeEnumEnum.NOTDEFINED;
                    break;
                // Any text without the surrounding dots, or with another name, also ends up here.
                default:
                    enumReturn = IfcPlateTypeEnum.IfcPlateTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumReturn;
        }
        public static string EnumType2String(IfcPlateTypeEnumEnum enumTypeConstant)
        {
            // Returns an empty string rather than ".EMPTY_STRING.", so an unset value is written
            // as nothing.
            if(enumTypeConstant==IfcPlateTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            // Enum.GetName gives the member name, so SHEET becomes .SHEET., which is the same text
            // String2EnumType accepts.
            string enumString = "." + System.Enum.GetName(typeof(IfcPlateTypeEnum.IfcPlateTypeEnumEnum), enumTypeConstant) + ".";
            return enumString;
        }
    }
}
