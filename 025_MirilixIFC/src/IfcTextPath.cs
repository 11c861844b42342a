/*
 * Represents the text path enumeration as a value object. It reads one enumeration token and
 * converts between EXPRESS dot-delimited names and IfcTextPathEnum. Every constructor except the
 * string one starts at EMPTY_STRING, which also stands for an unrecognized or absent token. The
 * generator accepts the same typed, reference or inline forms as the other value types, and the
 * member reader consumes exactly one token.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

//========================================
// Express Enum keyword transform
//
// EXPRESS keyword:
//      TextPath

namespace Mirilix.IFC
{
    public class IfcTextPath : IFCBasicObject
    {
        public IfcTextPathEnum Value { get; set; }

        /// <summary>
        /// EMPTY_STRING is the default, so an object built without parsing converts back to an
        /// empty string.
        /// </summary>
        public IfcTextPath(int index = -1) : base(index) {
            this.Value = IfcTextPathEnum.EMPTY_STRING;
        }
        public IfcTextPath(IFCObjectReference objectReference) : base(objectReference) {
            this.Value = IfcTextPathEnum.EMPTY_STRING;
        }
        public IfcTextPath(string enumTypeName, int index = -1) : base(index) {
            this.Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Exactly one token is read after the base members, and the cursor moves past it.
            // Unknown text maps to EMPTY_STRING through String2EnumType.
            this.Value = IfcTextPath.String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        /// <summary>
        /// EMPTY_STRING marks a missing or unknown value. EnumType2String never writes it in dotted
        /// form.
        /// </summary>
        public enum IfcTextPathEnum
        {
            LEFT,                   // 0
            RIGHT,                  // 1
            UP,                     // 2
            DOWN,                   // 3
            EMPTY_STRING            // 4
        }

        public static IFCBasicObject GenerateIfcTextPathFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcTextPath embededObject = new IfcTextPath(index);
            string temp = entityTokens[position].EntityTokenBuffer;
            string tempType = IFCDataTransformation.GetType(temp);
            // In the typed form the enumeration token sits inside the following child list and is
            // read from index 0. The outer cursor passes the type token and the list.
            if (tempType == "IFCTEXTPATH")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList) return null;
                int tempPosition = 0;
                embededObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(temp);
                if (reference >= 0)
                {
                    position++;
                    return new IfcTextPath(new IFCObjectReference(reference));
                }
                else
                {
                    // Inline form: the token at the cursor is the value itself, such as .UP., and
                    // it is consumed.
                    embededObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return embededObject;
        }

        //=========================================================
        // Transform an enumTypeName to the desired IfcTextPathEnum
        //=========================================================
        public static IfcTextPathEnum String2EnumType(string enumTypeName)
        {        
            // Null or empty input skips normalization and matches no case, so it ends in default
            // with EMPTY_STRING.
            IfcTextPathEnum textPathEnum = IfcTextPathEnum.EMPTY_STRING;

            // Trimming and uppercasing make " .left. " map to LEFT. The dots are required, so
            // "LEFT" on its own maps to EMPTY_STRING.
            if (!string.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
                case ".LEFT.":  textPathEnum = IfcTextPathEnum.LEFT;   break; 
                case ".RIGHT.":  textPathEnum = IfcTextPathEnum.RIGHT;  break;  
                case ".UP.":  textPathEnum = IfcTextPathEnum.UP;  break; 
                case ".DOWN.":  textPathEnum = IfcTextPathEnum.DOWN;  break; 
                default: textPathEnum = IfcTextPathEnum.EMPTY_STRING;    break;
            }
            return textPathEnum;
        }

        //=========================================================
        // Transform an enumTypeConstant to the desired string
        //=========================================================
        public static string EnumType2String(IfcTextPathEnum enumTypeConstant)
        {        
            // EMPTY_STRING becomes an empty string rather than ".EMPTY_STRING.". Other values are
            // wrapped in dots; for example, DOWN gives ".DOWN.", which String2EnumType maps back
            // to DOWN.
            if (IfcTextPathEnum.EMPTY_STRING == enumTypeConstant)
            {
                return string.Empty;
            }
            string expressEnumName = "." + Enum.GetName(typeof(IfcTextPathEnum), enumTypeConstant) + ".";
            return expressEnumName;
        }

    }
}
