/*
 * Wraps the data origin enumeration and converts between its dotted token text and enum values.
 * The factory reads a typed token followed by a one-value list, a reference token as a
 * placeholder, or a bare value token at the current position. Unrecognized text maps to
 * EMPTY_STRING, the default value, and EnumType2String maps that marker to an empty string while
 * every other value gets surrounding dots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDataOriginEnum : IFCBasicObject
	{
		// Enumeration definition
		public enum IfcDataOriginEnumEnum
		{
			MEASURED,
			PREDICTED,
			SIMULATED,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING,
		}

		// Public properties
		public IfcDataOriginEnumEnum Value { get; set; }

		// Member functions
		public IfcDataOriginEnum(int index = -1) : base(index)
		{
			Value = IfcDataOriginEnumEnum.EMPTY_STRING;
		}
		public IfcDataOriginEnum(IFCObjectReference objectReference) : base(objectReference){
			Value = IfcDataOriginEnumEnum.EMPTY_STRING;
		}
		public IfcDataOriginEnum(string enumTypeName, int index = -1) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if ( entityTokens == null )
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Consumes a single token; the value is set to EMPTY_STRING when its text matches none
			// of the cases.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcDataOriginEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional() == true)
			{
				++position;
				return null;
			}

			IfcDataOriginEnum _IfcDataOriginEnum = new IfcDataOriginEnum(index);

			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string stringType = IFCDataTransformation.GetType(entityTokenBuffer);
			// In the typed form the value sits as the first child of the list after the type
			// token, and both tokens are consumed.
			if (stringType == "IFCDATAORIGINENUM")
			{
				++position;
				IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
				if (tokenList == null)
				{
					return null;
				}

				int loopCount = 0;
				_IfcDataOriginEnum.GenerateMembersFromEntityTokens(tokenList.Children, ref loopCount);
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				// A reference gives a new placeholder, so the instance created above is not
				// returned on this path.
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcDataOriginEnum(new IFCObjectReference(referenceIndex));
				}

				_IfcDataOriginEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}

			return _IfcDataOriginEnum;
		}

		public static IfcDataOriginEnumEnum String2EnumType(string enumTypeName)
		{
			IfcDataOriginEnumEnum enumType = IfcDataOriginEnumEnum.EMPTY_STRING;
			if (String.IsNullOrEmpty(enumTypeName) == false)
			{
				// Trimming and upper-casing make " .measured. " match ".MEASURED."; null text goes
				// straight to the default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".MEASURED.":
					enumType = IfcDataOriginEnumEnum.MEASURED;
					break;
				case ".PREDICTED.":
					enumType = IfcDataOriginEnumEnum.PREDICTED;
					break;
				case ".SIMULATED.":
					enumType = IfcDataOriginEnumEnum.SIMULATED;
					break;
				case ".USERDEFINED.":
					enumType = IfcDataOriginEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumType = IfcDataOriginEnumEnum.NOTDEFINED;
					break;
				default:
					enumType = IfcDataOriginEnumEnum.EMPTY_STRING;
					break;

			}

			return enumType;
		}

		public static string EnumType2String(IfcDataOriginEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcDataOriginEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}

			// For example, PREDICTED becomes ".PREDICTED.", which String2EnumType maps back to
			// PREDICTED.
			string stringEnumType = "." + Enum.GetName(typeof(IfcDataOriginEnumEnum), enumTypeConstant) + ".";
			return stringEnumType;
		}
	}
}
