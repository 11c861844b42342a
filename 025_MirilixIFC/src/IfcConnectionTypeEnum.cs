/*
 * Wraps one value from a fixed set of connection positions and converts it to and from the dotted
 * text form used in the token stream. EMPTY_STRING stands for no value or an unrecognized one, and
 * the first two constructors default to it. The factory accepts three token forms: a type-name
 * token followed by a parenthesized list, a reference, or a bare enumeration token.
 * GenerateMembersFromEntityTokens reads one token through String2EnumType, and EnumType2String
 * produces the text form again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC;

namespace Mirilix.IFC
{
    public class IfcConnectionTypeEnum : Mirilix.IFC.Base.IFCBasicObject
    {
        #region IfcConnectionTypeEnum

        #region Constructor

        public IfcConnectionTypeEnum(int index = -1) : base(index)
        {
			Value = IfcConnectionTypeEnumEnum.EMPTY_STRING;
        }

        public IfcConnectionTypeEnum(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
			Value = IfcConnectionTypeEnumEnum.EMPTY_STRING;
        }


        public IfcConnectionTypeEnum(string enumTypeName, int index = -1) : base(index)
		{
			// The name goes through String2EnumType, so unknown or empty text gives EMPTY_STRING.
			Value = String2EnumType(enumTypeName);		
		}

        #endregion

        #region Members

		public IfcConnectionTypeEnumEnum Value { get; set; }


		#endregion

        #region Implements
				        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Reads exactly one token as the enumeration text and advances past it. Unknown text
			// becomes EMPTY_STRING instead of failing.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
        }

        public static Base.IFCBasicObject GenerateIfcConnectionTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			// The instance is created up front so that both the wrapped form and the bare form can
			// fill it.
			IfcConnectionTypeEnum ifcConnectionTypeEnum = new IfcConnectionTypeEnum(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string type = IFCDataTransformation.GetType(entityTokenBuffer);
			if (type == "IFCCONNECTIONTYPEENUM")
			{
				++position;
				// With the type name present, the value sits inside the next token list and is
				// read with its own cursor. The outer position moves past the list only after the
				// list has been parsed.
				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if(entityTokenList == null)
					return null;

				int position1 = 0;
				ifcConnectionTypeEnum.GenerateMembersFromEntityTokens(entityTokenList.Children, ref position1);
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcConnectionTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
				}						
											
				// Neither a type name nor a reference, so the current token is the enumeration
				// text itself; for example, .ATEND. becomes ATEND and the cursor moves past it.
				ifcConnectionTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return ifcConnectionTypeEnum;
		}

       public static IfcConnectionTypeEnumEnum String2EnumType(string enumTypeName)
		{
            IfcConnectionTypeEnumEnum type = IfcConnectionTypeEnumEnum.EMPTY_STRING;
			// Null or empty input skips normalization and reaches the default case. Other input is
			// trimmed and uppercased, so " .atstart. " becomes ".ATSTART." and maps to ATSTART.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
				case ".ATPATH.": 
					type = IfcConnectionTypeEnumEnum.ATPATH;
					break;
				case ".ATSTART.": 
					type = IfcConnectionTypeEnumEnum.ATSTART;
					break;
				case ".ATEND.": 
					type = IfcConnectionTypeEnumEnum.ATEND;
					break;
				case ".NOTDEFINED.": 
					type = IfcConnectionTypeEnumEnum.NOTDEFINED;
					break;
				// Text without the surrounding dots, such as ATPATH, does not match any case and
				// yields EMPTY_STRING.
				default:
					type = IfcConnectionTypeEnumEnum.EMPTY_STRING;
					break;

			}
			return type;
		}

	    public static string EnumType2String(IfcConnectionTypeEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING is written as an empty string, which String2EnumType maps back to
			// EMPTY_STRING. Every other value gets dots around its name; for example, NOTDEFINED
			// becomes ".NOTDEFINED.".
			if(enumTypeConstant == IfcConnectionTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			
			string value = "." + Enum.GetName(typeof(IfcConnectionTypeEnumEnum), enumTypeConstant) + ".";
			return value;
		}


		public enum IfcConnectionTypeEnumEnum
		{
			ATPATH,
			ATSTART,
			ATEND,
			NOTDEFINED,
			EMPTY_STRING,
		}
    
        #endregion

        #endregion

 
    }
}
