/*
 * Holds one value of the curtain-wall type enumeration and converts it between its token text and
 * a C# enum. The generator accepts the value wrapped in a typed form, where the text is the list
 * child, or as a bare token read directly. It returns a placeholder when the token is a reference.
 * String2EnumType and EnumType2String are inverse for the two named constants. EMPTY_STRING stands
 * for any text that matches neither.
 */
using Mirilix.IFC.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    using Mirilix.IFC.Data;

    public class IfcCurtainWallTypeEnum : IFCBasicObject
    {
        /// <summary>
        /// EMPTY_STRING is the fallback for unrecognised or missing text, and it maps back to an
        /// empty string.
        /// </summary>
        public enum IfcCurtainWallTypeEnumEnum
        {
            USERDEFINED,

            NOTDEFINED,

            EMPTY_STRING
        }

        public IfcCurtainWallTypeEnumEnum Value
        {
            get;
            set;
        }

        public IfcCurtainWallTypeEnum(int index = -1)
            : base(index)
        {
            // Constructors without text start at EMPTY_STRING until a token is parsed.
            Value = IfcCurtainWallTypeEnumEnum.EMPTY_STRING;
        }

        public IfcCurtainWallTypeEnum(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Value = IfcCurtainWallTypeEnumEnum.EMPTY_STRING;
        }

        public IfcCurtainWallTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Reads exactly one token and moves position past it. The text is expected with its
            // surrounding dots, as in .NOTDEFINED.
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static IFCBasicObject GenerateIfcCurtainWallTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Built before the branch so the bare-token path can fill it in place; the reference
            // path discards it and returns a new placeholder.
            IfcCurtainWallTypeEnum o = new IfcCurtainWallTypeEnum(index);

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            if (strType == "IFCCURTAINWALLTYPEENUM")
            {
                position++;
                // After the type name, the next token must be the argument list; a non-list token
                // gives null with only the type name consumed.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }
                int pos = 0;
                o.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);
                // Steps past the argument list, whose children were read with a separate cursor.
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurtainWallTypeEnum(new IFCObjectReference(iReferenceIndex));
                }
                // A bare value token is read in place from the outer list, which advances the
                // caller's position by one.
                o.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return o;
        }

        public static IfcCurtainWallTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcCurtainWallTypeEnumEnum eConstant = IfcCurtainWallTypeEnumEnum.EMPTY_STRING;
            // Null or empty text skips normalisation; a switch on a null string goes to the
            // default case.
            if (!String.IsNullOrEmpty(enumTypeName))
            {
                // Normalising makes matching case- and whitespace-insensitive: " .userdefined. "
                // becomes ".USERDEFINED." and maps to USERDEFINED.
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            }
            switch (enumTypeName)
            {
                case ".USERDEFINED.":
                    eConstant = IfcCurtainWallTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    eConstant = IfcCurtainWallTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    eConstant = IfcCurtainWallTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return eConstant;
        }

        public static string EnumType2String(IfcCurtainWallTypeEnumEnum enumTypeConstant)
        {
            // EMPTY_STRING returns an empty string rather than ".EMPTY_STRING.", so it never
            // serialises as a named constant.
            if (enumTypeConstant == IfcCurtainWallTypeEnumEnum.EMPTY_STRING)
            {
                return string.Empty;
            }
            // For NOTDEFINED this yields ".NOTDEFINED.", the same text String2EnumType accepts.
            string str = "." + Enum.GetName(typeof(IfcCurtainWallTypeEnumEnum), enumTypeConstant) + ".";
            return str;
        }
    }
}
