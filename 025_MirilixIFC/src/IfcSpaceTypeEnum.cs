/*
 * Wraps a space type enumeration value and converts between its file form, a name between dots,
 * and the nested enum. Parsing reads one of three forms: a list wrapped by the type name, a
 * reference that becomes a placeholder, or a value taken straight from the current token.
 * EMPTY_STRING is the fallback for any unrecognised text and is written back as an empty string.
 */
using Mirilix.IFC;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
namespace Mirilix.IFC
{
	public class IfcSpaceTypeEnum : IFCBasicObject
	{
		public IfcSpaceTypeEnumEnum Value { get; set; }
		/// <summary>
		/// Starts as EMPTY_STRING so an object that was never filled from tokens reports no value.
		/// </summary>
		public IfcSpaceTypeEnum(int index = -1) : base(index) { Value = IfcSpaceTypeEnumEnum.EMPTY_STRING; }
		public IfcSpaceTypeEnum(IFCObjectReference objectReference) : base(objectReference) { Value = IfcSpaceTypeEnumEnum.EMPTY_STRING; }
		public IfcSpaceTypeEnum(string enumTypeName, int index = -1) : base(index) { Value = String2EnumType(enumTypeName); }
		public enum IfcSpaceTypeEnumEnum
		{
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING,
		}
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Consumes exactly one token: the value comes from the buffer at position, and
			// position then moves on by one.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}
		public static IFCBasicObject GenerateIfcSpaceTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional()) { position++; return null; }
			IfcSpaceTypeEnum oObj = new IfcSpaceTypeEnum(index);
			string sTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string sBlockName = IFCDataTransformation.GetType(sTokenBuffer);
				// The wrapped form is the type name followed by a list whose first child holds the
				// value; in any other form the current token is the value itself, read at the
				// caller's position.
				if (sBlockName == "IFCSPACETYPEENUM")
				{
					position++;
					IFCEntityTokenList tl = entityTokens[position] as IFCEntityTokenList;
					if (tl == null) { return null; }
					int iPosition = 0;
					oObj.GenerateMembersFromEntityTokens(tl.Children, ref iPosition);
					position++;
				}
				else
				{
					int nRef = IFCDataTransformation.GetReferenceIndex(sTokenBuffer);
					if (nRef >= 0)
					{
						position++;
						return new IfcSpaceTypeEnum(new IFCObjectReference(nRef));
					}
					oObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			return oObj;
		}
		// Convert a string to an enum type
		public static IfcSpaceTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcSpaceTypeEnumEnum enumType = IfcSpaceTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Matching ignores case and surrounding blanks, so " .userdefined. " becomes
				// ".USERDEFINED." and maps to USERDEFINED; null or empty input goes to the default
				// case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			switch (enumTypeName)
			{
				case ".USERDEFINED.":
					enumType = IfcSpaceTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumType = IfcSpaceTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumType = IfcSpaceTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumType;
		}
		// Convert an enum type constant to a string
		public static string EnumType2String(IfcSpaceTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcSpaceTypeEnumEnum.EMPTY_STRING) { return string.Empty; }
			// For NOTDEFINED this yields ".NOTDEFINED.", the same text String2EnumType accepts, so
			// USERDEFINED and NOTDEFINED convert to text and back unchanged.
			string enumTypeName = "." + System.Enum.GetName(typeof(IfcSpaceTypeEnumEnum), enumTypeConstant) + ".";
			return enumTypeName;
		}
	}
}
