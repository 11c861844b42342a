/*
 * Holds one column type as an enumeration member and converts between that member and the dotted
 * uppercase text used in the token stream, such as ".COLUMN.". The static generator reads from a
 * token list at a shared position. It returns null for an optional token, a placeholder for a
 * token that yields a reference index of zero or more, or an instance whose Value is parsed from a
 * token. Parsing and writing both go through String2EnumType and EnumType2String, so text they do
 * not recognise becomes EMPTY_STRING and is written back as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcColumnTypeEnum : IFCBasicObject
	{
		public enum IfcColumnTypeEnumEnum
		{
			 //Defined Values
			COLUMN,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// EMPTY_STRING is the fallback for null, empty or unrecognised text, and the starting
			/// value for instances built without a name.
			/// </summary>
			EMPTY_STRING
		}

		public IfcColumnTypeEnumEnum Value
		{ get; set; }

		public IfcColumnTypeEnum( int index = -1 ) : base( index )
		{
			Value = IfcColumnTypeEnumEnum.EMPTY_STRING;
		}

		public IfcColumnTypeEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			Value = IfcColumnTypeEnumEnum.EMPTY_STRING;
		}

		public IfcColumnTypeEnum(string enumTypeName, int index = -1) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens( List<IFCEntityToken> entityTokens, ref int position )
		{
			if (entityTokens == null) return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Reads one token after the inherited members and advances position past it; unknown
			// text in that token yields EMPTY_STRING.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcColumnTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null) return null;
			if (position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			IfcColumnTypeEnum ifcColumnTypeEnum = new IfcColumnTypeEnum(index);
			string bufer = entityTokens[position].EntityTokenBuffer;

			string ifcType = IFCDataTransformation.GetType(bufer);
			// When the token names this type, the next token must be a list whose children hold
			// the value; both tokens are consumed, so position ends two past its start.
			if( ifcType == "IFCCOLUMNTYPEENUM" ) // IfcEntity
			{
				position++;
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if( entityList == null ) return null;
				int childPosition = 0;
				ifcColumnTypeEnum.GenerateMembersFromEntityTokens(entityList.Children, ref childPosition);
				position++;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufer);
				if( refIndex >= 0 )
				{
					position++;
					return new IfcColumnTypeEnum(new IFCObjectReference(refIndex));
				}
				// When the token is neither the type name nor a reference, the value is read
				// inline from the current token.
				ifcColumnTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return ifcColumnTypeEnum;
		}
		
		public static IfcColumnTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcColumnTypeEnumEnum enumType = IfcColumnTypeEnumEnum.EMPTY_STRING;
			
			// Case and surrounding spaces are ignored, so " .column. " becomes ".COLUMN." and maps
			// to COLUMN; a null name skips this step and falls to the default case.
			if (!String.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			
			switch (enumTypeName)
			{
				case ".COLUMN.":
				{
					enumType = IfcColumnTypeEnumEnum.COLUMN;
					break;
				}
				case ".USERDEFINED.":
				{
					enumType = IfcColumnTypeEnumEnum.USERDEFINED;
					break;
				}
				case ".NOTDEFINED.":
				{
					enumType = IfcColumnTypeEnumEnum.NOTDEFINED;
					break;
				}
				default:
				{
					enumType = IfcColumnTypeEnumEnum.EMPTY_STRING;
					break;
				}
			}

			return enumType;
		}

		public static string EnumType2String(IfcColumnTypeEnumEnum enumTypeConstant)
		{
			// This is the reverse of String2EnumType: NOTDEFINED gives ".NOTDEFINED.", and
			// EMPTY_STRING gives an empty string, which String2EnumType maps back to EMPTY_STRING.
			if (enumTypeConstant == IfcColumnTypeEnumEnum.EMPTY_STRING) return String.Empty;

			string enumTypeName = '.' + Enum.GetName(typeof(IfcColumnTypeEnumEnum), enumTypeConstant) + '.';

			return enumTypeName;
		}
	}
}
