/*
 * Stores one cable carrier segment kind, such as CONDUITSEGMENT, and maps it to and from the
 * dotted text used in the token stream. The generator reads one of three shapes. It takes the type
 * name followed by a list, whose children carry the text. It turns a reference into a placeholder.
 * It treats any other token as the enumeration text itself. String2EnumType and EnumType2String
 * are inverses for every member except EMPTY_STRING, which stands for an absent or unknown value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
	public class IfcCableCarrierSegmentTypeEnum :Mirilix.IFC.Base.IFCBasicObject
	{
		public IfcCableCarrierSegmentTypeEnumEnum Value {get;set;}

		/// <summary>
		/// EMPTY_STRING is the starting value for objects that are not built from text, including
		/// reference placeholders.
		/// </summary>
		public IfcCableCarrierSegmentTypeEnum(int index = -1) : base(index)
		{
			Value = IfcCableCarrierSegmentTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCableCarrierSegmentTypeEnum(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
			Value = IfcCableCarrierSegmentTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCableCarrierSegmentTypeEnum(string enumTypeName, int index = -1) : base(index)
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
			
			// After the base members, one token is read and position moves past it by
			// post-increment. The caller must make sure that token exists.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCableCarrierSegmentTypeEnumFromEntityTokenList(List<Mirilix.IFC.IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			// The object is created before the token shape is known. It is returned only by the
			// type name path and the bare text path.
			IfcCableCarrierSegmentTypeEnum newObj = new IfcCableCarrierSegmentTypeEnum(index);

			string bufferString = entityTokens[position].EntityTokenBuffer;
			// IFCCABLECARRIERSEGMENTTYPEENUM
			string entityTypeString = IFCDataTransformation.GetType(bufferString);
			// For the type name shape, both the name token and the following list token are
			// consumed. If the list is absent, the result is null, with position left on the token
			// after the name.
			if (entityTypeString == "IFCCABLECARRIERSEGMENTTYPEENUM")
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
				// A negative reference index sends the token to GenerateMembersFromEntityTokens on
				// the outer list, which reads it as the enumeration text.
				int refIndex = IFCDataTransformation.GetReferenceIndex(bufferString);
				if (refIndex >= 0)
				{
					// This is the simple reference do not advance to the next
					++position;
					return new IfcCableCarrierSegmentTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(refIndex));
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
		/// Matching ignores case and surrounding spaces. For example, ".cabletraysegment." gives
		/// CABLETRAYSEGMENT. Text without the enclosing dots, null, or an unlisted name all give
		/// EMPTY_STRING.
		/// </summary>
		public static IfcCableCarrierSegmentTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcCableCarrierSegmentTypeEnumEnum result = IfcCableCarrierSegmentTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".CABLELADDERSEGMENT.": result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.CABLELADDERSEGMENT; break;
				case ".CABLETRAYSEGMENT.": result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.CABLETRAYSEGMENT; break;
				case ".CABLETRUNKINGSEGMENT.": result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.CABLETRUNKINGSEGMENT; break;
				case ".CONDUITSEGMENT.": result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.CONDUITSEGMENT; break;
				case ".USERDEFINED.": result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.USERDEFINED; break;
				case ".NOTDEFINED.": result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.NOTDEFINED; break;
				default: result = IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.EMPTY_STRING; break;
			}
        
			return result;
		}

		/// <summary>
		/// Produces the dotted form from the member name; for example, CABLELADDERSEGMENT gives
		/// ".CABLELADDERSEGMENT.". EMPTY_STRING yields string.Empty.
		/// </summary>
		public static string EnumType2String(IfcCableCarrierSegmentTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
        
			string ifcString = '.' + Enum.GetName(typeof(IfcCableCarrierSegmentTypeEnum.IfcCableCarrierSegmentTypeEnumEnum), enumTypeConstant) + '.';
			return ifcString;
		}

		/// <summary>
		/// EnumType2String writes each member's name as token text. Adding a member therefore needs
		/// a matching case in String2EnumType, or the value will not read back.
		/// </summary>
		public enum IfcCableCarrierSegmentTypeEnumEnum
		{
			CABLELADDERSEGMENT,
			CABLETRAYSEGMENT,
			CABLETRUNKINGSEGMENT,
			CONDUITSEGMENT,
			USERDEFINED,
			NOTDEFINED,

			// Empty is used for inplicit types that may be null
			EMPTY_STRING
		}
	}
}
