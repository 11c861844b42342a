/*
 * Represents a cable segment kind, CABLESEGMENT or CONDUCTORSEGMENT, or the USERDEFINED and
 * NOTDEFINED cases, as a nested enum value read from tokens. The generator handles the type name
 * followed by a list, a reference placeholder, or a bare text token read in place. String2EnumType
 * turns dotted text into a member and EnumType2String reverses it, with EMPTY_STRING marking no
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcCableSegmentTypeEnum :Mirilix.IFC.Base.IFCBasicObject
	{
		public IfcCableSegmentTypeEnumEnum Value {get;set;}

		/// <summary>
		/// Reference placeholders and default-built objects keep EMPTY_STRING until a token is
		/// read.
		/// </summary>
		public IfcCableSegmentTypeEnum(int index = -1) : base(index)
		{
			Value = IfcCableSegmentTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCableSegmentTypeEnum(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
			Value = IfcCableSegmentTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCableSegmentTypeEnum(string enumTypeName, int index = -1) : base(index)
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
			
			// One token is consumed after the base members; position must be inside the list.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCableSegmentTypeEnumFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			IfcCableSegmentTypeEnum newObj = new IfcCableSegmentTypeEnum(index);

			string bufferString = entityTokens[position].EntityTokenBuffer;
			// IFCCABLESEGMENTTYPEENUM
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			// The type name path consumes the name and then the list, reading the text from the
			// list's children, so position ends two tokens on.
			if (entityTypeString == "IFCCABLESEGMENTTYPEENUM")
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
				// A non-negative index gives a placeholder. Any other token is taken to be the
				// enumeration text and read from the outer list at the current position.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCableSegmentTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(refIndex));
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
		/// For example, " .conductorsegment. " trims and upper-cases to ".CONDUCTORSEGMENT." and
		/// gives CONDUCTORSEGMENT. Null, empty or unlisted text gives EMPTY_STRING.
		/// </summary>
		public static IfcCableSegmentTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcCableSegmentTypeEnumEnum result = IfcCableSegmentTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".CABLESEGMENT.": result = IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum.CABLESEGMENT; break;
				case ".CONDUCTORSEGMENT.": result = IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum.CONDUCTORSEGMENT; break;
				case ".USERDEFINED.": result = IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum.USERDEFINED; break;
				case ".NOTDEFINED.": result = IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum.NOTDEFINED; break;
				default: result = IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum.EMPTY_STRING; break;
			}
        
			return result;
		}

		/// <summary>
		/// CABLESEGMENT gives ".CABLESEGMENT.", which reads back unchanged. EMPTY_STRING gives an
		/// empty string.
		/// </summary>
		public static string EnumType2String(IfcCableSegmentTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
        
			string ifcString = '.' + Enum.GetName(typeof(IfcCableSegmentTypeEnum.IfcCableSegmentTypeEnumEnum), enumTypeConstant) + '.';
			return ifcString;
		}

		/// <summary>
		/// The names are written out through Enum.GetName, so a renamed member must also be renamed
		/// in the String2EnumType cases.
		/// </summary>
		public enum IfcCableSegmentTypeEnumEnum
		{
			CABLESEGMENT,
			CONDUCTORSEGMENT,
			USERDEFINED,
			NOTDEFINED,

			// Empty is used for inplicit types that may be null
			EMPTY_STRING
		}
	}
}
