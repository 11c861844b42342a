/*
 * Holds one cable carrier fitting kind as a value of the nested enum, and converts between that
 * value and its dotted token text. The static generator accepts three token shapes. The first is
 * the type name followed by a nested list. The second is a reference, which yields a placeholder.
 * The third is a bare enumeration token, read in place from the outer list. All text reading goes
 * through String2EnumType, and EnumType2String produces the reverse form, so the two must stay in
 * step whenever a member is added or renamed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcCableCarrierFittingTypeEnum :Mirilix.IFC.Base.IFCBasicObject
	{
		public IfcCableCarrierFittingTypeEnumEnum Value {get;set;}

		/// <summary>
		/// Both constructors that take no string start at EMPTY_STRING, so an object that never
		/// reads a token reports no kind.
		/// </summary>
		public IfcCableCarrierFittingTypeEnum(int index = -1) : base(index)
		{
			Value = IfcCableCarrierFittingTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCableCarrierFittingTypeEnum(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
			Value = IfcCableCarrierFittingTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCableCarrierFittingTypeEnum(string enumTypeName, int index = -1) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			
			// Exactly one token is read after the base members, and position moves past it.
			// Position must point at an existing token when this runs.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCableCarrierFittingTypeEnumFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				++position;
				return null;
			}

			IfcCableCarrierFittingTypeEnum newObj = new IfcCableCarrierFittingTypeEnum(index);

			string bufferString = entityTokens[position].EntityTokenBuffer;
			// IFCCABLECARRIERFITTINGTYPEENUM
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			// In the type name then list shape, position moves onto the list and its children are
			// read from index 0. Position then steps past the list, so it ends two tokens after
			// where it began.
			if (entityTypeString == "IFCCABLECARRIERFITTINGTYPEENUM")
			{
				++position;
				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if (entityTokenList == null)
				{
					return null;
				}

				int listPosition = 0;
				newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref listPosition);
				++position;
			}
			else
			{
				// Outside the type name shape, a non-negative index returns a reference
				// placeholder. A negative one means the token itself is the enumeration text,
				// which is read against the outer list.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCableCarrierFittingTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(refIndex));
				}
				else
				{
					// This is a simple type that has no scope, ie. piecewise linear, plane angle measure.
					newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
    
			return newObj;
		}
		
		/// <summary>
		/// The input is trimmed and upper-cased before matching, so " .bend. " becomes ".BEND." and
		/// maps to BEND. Null or empty input skips this step and falls to the default, as does any
		/// unknown text, giving EMPTY_STRING.
		/// </summary>
		public static IfcCableCarrierFittingTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcCableCarrierFittingTypeEnumEnum result = IfcCableCarrierFittingTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".BEND.": result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.BEND; break;
				case ".CROSS.": result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.CROSS; break;
				case ".REDUCER.": result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.REDUCER; break;
				case ".TEE.": result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.TEE; break;
				case ".USERDEFINED.": result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.USERDEFINED; break;
				case ".NOTDEFINED.": result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.NOTDEFINED; break;
				default: result = IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.EMPTY_STRING; break;
			}
        
			return result;
		}

		/// <summary>
		/// Wraps the member name in dots; for example, TEE gives ".TEE.", which String2EnumType
		/// maps back to TEE. EMPTY_STRING gives an empty string instead of ".EMPTY_STRING.".
		/// </summary>
		public static string EnumType2String(IfcCableCarrierFittingTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
        
			string ifcString = '.' + Enum.GetName(typeof(IfcCableCarrierFittingTypeEnum.IfcCableCarrierFittingTypeEnumEnum), enumTypeConstant) + '.';
			return ifcString;
		}

		/// <summary>
		/// Member names double as token text through Enum.GetName. Renaming a member changes what
		/// EnumType2String writes, and the change must be matched by a case in String2EnumType.
		/// </summary>
		public enum IfcCableCarrierFittingTypeEnumEnum
		{
			BEND,
			CROSS,
			REDUCER,
			TEE,
			USERDEFINED,
			NOTDEFINED,

			// Empty is used for inplicit types that may be null
			EMPTY_STRING
		}
	}
}
