/*
 * Holds one lamp type value and converts it between the dotted upper-case text used in the tokens
 * and the nested enumeration. Parsing follows three paths: a typed form reads the value from the
 * following child list, a reference becomes an unresolved placeholder, and a bare token is read in
 * place. Text that matches no known name, including null or empty input, maps to EMPTY_STRING,
 * which is written back as an empty string.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using static Mirilix.IFC.IFCDataTransformation;
namespace Mirilix.IFC
{
    /// <remarks>
    /// ENUMERATION
    /// </remarks>
 public class IfcLampTypeEnum : IFCBasicObject
    {
        public IfcLampTypeEnumEnum Value { get; set; }
        /// <summary>
        /// New objects start at EMPTY_STRING, which also marks a value that has not been read yet.
        /// </summary>
        public IfcLampTypeEnum(int index = -1) : base(index)
        {
            Value = IfcLampTypeEnumEnum.EMPTY_STRING;
        }

	    public IfcLampTypeEnum(IFCObjectReference objectReference) : base(objectReference)
	    {
		    Value = IfcLampTypeEnumEnum.EMPTY_STRING;
	    }

	    public IfcLampTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
					return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Exactly one token is consumed and position moves on by one, so position must point
			// inside the list when this runs.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

	    public static IFCBasicObject GenerateIfcLampTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    IfcLampTypeEnum ifcLampTypeEnum = new IfcLampTypeEnum(index);
		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
		    string dataType = IFCDataTransformation.GetType(entityTokenBuffer);
		    if (dataType == "IFCLAMPTYPEENUM")
		    {
			    position++;
			    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
				    return null;

			    int i = 0;
			    ifcLampTypeEnum.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
			    position++; // skip '); '
		    }
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLampTypeEnum(new IFCObjectReference(referenceIndex));

			    }
				// A bare value such as .FLUORESCENT. is read from the outer list itself, which
				// advances the caller's position.
				ifcLampTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
		    }
		    return ifcLampTypeEnum;
	    }

	    /// <summary>
	    /// Leading and trailing spaces are removed and letters are upper-cased before matching, so
	    /// " .metalhalide. " becomes ".METALHALIDE." and maps to METALHALIDE. The dots are part of
	    /// every case label, so "FLUORESCENT" without them falls to the default and gives
	    /// EMPTY_STRING. Null skips normalization and also lands in the default.
	    /// </summary>
	    public static IfcLampTypeEnumEnum String2EnumType(string enumTypeName)
        {
            IfcLampTypeEnumEnum enumType = IfcLampTypeEnumEnum.EMPTY_STRING;
            if (!string.IsNullOrEmpty(enumTypeName))
            {
                enumTypeName = enumTypeName.Trim();
                enumTypeName = enumTypeName.ToUpper();
            }
            switch (enumTypeName)
            {
                case ".COMPACTFLUORESCENT.":
                    enumType = IfcLampTypeEnumEnum.COMPACTFLUORESCENT;
                    break;
                case ".FLUORESCENT.":
                    enumType = IfcLampTypeEnumEnum.FLUORESCENT;
                    break;
                case ".HIGHPRESSUREMERCURY.":
                    enumType = IfcLampTypeEnumEnum.HIGHPRESSUREMERCURY;
                    break;
                case ".HIGHPRESSURESODIUM.":
                    enumType = IfcLampTypeEnumEnum.HIGHPRESSURESODIUM;
                    break;
                case ".METALHALIDE.":
                    enumType = IfcLampTypeEnumEnum.METALHALIDE;
                    break;
                case ".TUNGSTENFILAMENT.":
                    enumType = IfcLampTypeEnumEnum.TUNGSTENFILAMENT;
                    break;
                case ".USERDEFINED.":
                    enumType = IfcLampTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumType = IfcLampTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumType = IfcLampTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumType;
        }

        /// <summary>
        /// Reverses String2EnumType: TUNGSTENFILAMENT gives ".TUNGSTENFILAMENT.", while
        /// EMPTY_STRING gives an empty string rather than ".EMPTY_STRING.".
        /// </summary>
        public static string EnumType2String(IfcLampTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcLampTypeEnumEnum.EMPTY_STRING)
                return string.Empty;
            string enumTypeName = "." + Enum.GetName(typeof(IfcLampTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }

        /// <summary>
        /// Values count up from 0 in declaration order, so COMPACTFLUORESCENT is 0, NOTDEFINED is 7
        /// and EMPTY_STRING is 8.
        /// </summary>
        public enum IfcLampTypeEnumEnum : int
        {
            COMPACTFLUORESCENT = 0,
            FLUORESCENT,
            HIGHPRESSUREMERCURY,
            HIGHPRESSURESODIUM,
            METALHALIDE,
            TUNGSTENFILAMENT,
            USERDEFINED,
            NOTDEFINED,
            /// <summary>
            /// this is for import only
            /// </summary>
            EMPTY_STRING
        };
    }
}
