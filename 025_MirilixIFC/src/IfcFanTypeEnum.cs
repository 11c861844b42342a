/*
 * Wraps the fan kind enumeration as a parseable object and converts it to and from the dotted
 * token text. The generator accepts three forms: the type name followed by a nested list that
 * holds the value, a reference index that gives a placeholder, or a bare value token.
 * String2EnumType and EnumType2String map between that text and IfcFanTypeEnumEnum, with
 * EMPTY_STRING standing for no value or an unknown value.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcFanTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// Value is EMPTY_STRING until a token is parsed or a name is given.
		/// </summary>
		public IfcFanTypeEnumEnum Value { get; set; }

		public IfcFanTypeEnum(int index = -1)
			: base(index)
		{
			this.Value = IfcFanTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFanTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			this.Value = IfcFanTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Parses the name with the same rules as String2EnumType, so an unknown name leaves Value
		/// at EMPTY_STRING.
		/// </summary>
		public IfcFanTypeEnum(string enumTypeName, int index = -1)
			: base(index)
		{
			this.Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The value is a single token, read and consumed after the base class has read its
			// attributes.
			this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcFanTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			// The object is created before the form is known, and it is returned in the bare value
			// case.
			IfcFanTypeEnum ifcFanTypeEnum = new IfcFanTypeEnum(index);
			string entityTokenBuffer = (string)entityTokens[position].EntityTokenBuffer;
			string ifcType = IFCDataTransformation.GetType(entityTokenBuffer);

			// We traverse all and collect all the members
			if (ifcType == "IFCFANTYPEENUM")
			{
				// In the typed form, the value sits in the list that follows the type name.
				// Position passes the name, the list's children are parsed from 0, and position
				// then passes the list.
				++position;
				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if (entityTokenList == null)
				{
					return null;
				}

				int childPosition = 0;
				ifcFanTypeEnum.GenerateMembersFromEntityTokens(entityTokenList.Children, ref childPosition);
				++position;
			}
			// 1. We might have a pure reference
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcFanTypeEnum(new IFCObjectReference(referenceIndex));
				}
				// A bare value token is read from the outer list itself, so it consumes one token
				// at the caller's position.
				ifcFanTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}

			return ifcFanTypeEnum;
		}

		/// <summary>
		/// Trims and upper-cases the text before an exact match that includes the surrounding dots.
		/// For example, " .tubeaxial. " becomes ".TUBEAXIAL." and maps to TUBEAXIAL; null, empty,
		/// undotted or unknown text maps to EMPTY_STRING.
		/// </summary>
		public static IfcFanTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcFanTypeEnumEnum EnumTypeConstant = IfcFanTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".CENTRIFUGALFORWARDCURVED.": EnumTypeConstant = IfcFanTypeEnumEnum.CENTRIFUGALFORWARDCURVED; break;
				case ".CENTRIFUGALRADIAL.": EnumTypeConstant = IfcFanTypeEnumEnum.CENTRIFUGALRADIAL; break;
				case ".CENTRIFUGALBACKWARDINCLINEDCURVED.": EnumTypeConstant = IfcFanTypeEnumEnum.CENTRIFUGALBACKWARDINCLINEDCURVED; break;
				case ".CENTRIFUGALAIRFOIL.": EnumTypeConstant = IfcFanTypeEnumEnum.CENTRIFUGALAIRFOIL; break;
				case ".TUBEAXIAL.": EnumTypeConstant = IfcFanTypeEnumEnum.TUBEAXIAL; break;
				case ".VANEAXIAL.": EnumTypeConstant = IfcFanTypeEnumEnum.VANEAXIAL; break;
				case ".PROPELLORAXIAL.": EnumTypeConstant = IfcFanTypeEnumEnum.PROPELLORAXIAL; break;
				case ".USERDEFINED.": EnumTypeConstant = IfcFanTypeEnumEnum.USERDEFINED; break;
				case ".NOTDEFINED.": EnumTypeConstant = IfcFanTypeEnumEnum.NOTDEFINED; break;

				default: EnumTypeConstant = IfcFanTypeEnumEnum.EMPTY_STRING; break;
			}
			return EnumTypeConstant;
		}

		/// <summary>
		/// Does the reverse of String2EnumType: the member name is wrapped in dots, so VANEAXIAL
		/// gives ".VANEAXIAL.", and EMPTY_STRING gives an empty string.
		/// </summary>
		public static string EnumType2String(IfcFanTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcFanTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			string EnumTypeName = ".";
			EnumTypeName = EnumTypeName + IfcFanTypeEnumEnum.GetName(typeof(IfcFanTypeEnumEnum), enumTypeConstant) + ".";
			return EnumTypeName;
		}

		/// <summary>
		/// EMPTY_STRING is the last member and is used for a missing or unrecognised value; the
		/// other names match the dotted token text without the dots.
		/// </summary>
		public enum IfcFanTypeEnumEnum
		{
			CENTRIFUGALFORWARDCURVED,
			CENTRIFUGALRADIAL,
			CENTRIFUGALBACKWARDINCLINEDCURVED,
			CENTRIFUGALAIRFOIL,
			TUBEAXIAL,
			VANEAXIAL,
			PROPELLORAXIAL,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
		}
	}
}
