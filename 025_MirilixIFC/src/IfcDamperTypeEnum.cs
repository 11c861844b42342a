/*
 * Wraps the damper type enumeration and converts between its dotted token text and the enum
 * values. The factory handles three token shapes: a type token followed by a list whose first
 * child holds the value, a reference token, and a bare value token read in place. String2EnumType
 * and EnumType2String convert in opposite directions, so a known value survives a round trip.
 * Unknown or absent text becomes EMPTY_STRING, which the constructors also use as the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDamperTypeEnum : IFCBasicObject
	{
		// Enumeration definition
		public enum IfcDamperTypeEnumEnum
		{
			CONTROLDAMPER,
			FIREDAMPER,
			SMOKEDAMPER,
			FIRESMOKEDAMPER,
			BACKDRAFTDAMPER,
			RELIEFDAMPER,
			BLASTDAMPER,
			GRAVITYDAMPER,
			GRAVITYRELIEFDAMPER,
			BALANCINGDAMPER,
			FUMEHOODEXHAUST,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// EMPTY_STRING is the marker for an unset or unrecognized value; it has no dotted
			/// token form.
			/// </summary>
			EMPTY_STRING,
		}

		// Public properties
		public IfcDamperTypeEnumEnum Value { get; set; }

		// Member functions
		public IfcDamperTypeEnum(int index = -1) : base(index)
		{
			Value = IfcDamperTypeEnumEnum.EMPTY_STRING;
		}
		public IfcDamperTypeEnum(IFCObjectReference objectReference) : base(objectReference){
			Value = IfcDamperTypeEnumEnum.EMPTY_STRING;
		}
		public IfcDamperTypeEnum(string enumTypeName, int index = -1) : base(index)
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

			// Reads exactly one token as the value and advances position by one past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcDamperTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

			IfcDamperTypeEnum _IfcDamperTypeEnum = new IfcDamperTypeEnum(index);

			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string stringType = IFCDataTransformation.GetType(entityTokenBuffer);
			// For the typed form, position moves past the type token, the value is read from the
			// list's children with a separate counter, and the final increment moves past the list
			// token.
			if (stringType == "IFCDAMPERTYPEENUM")
			{
				++position;
				IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
				if (tokenList == null)
				{
					return null;
				}

				int loopCount = 0;
				_IfcDamperTypeEnum.GenerateMembersFromEntityTokens(tokenList.Children, ref loopCount);
				++position;
			}
			else
			{
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0)
				{
					++position;
					return new IfcDamperTypeEnum(new IFCObjectReference(referenceIndex));
				}

				// A bare value token, for example ".FIREDAMPER.", is read directly at the caller's
				// position, which then advances by one.
				_IfcDamperTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}

			return _IfcDamperTypeEnum;
		}

		public static IfcDamperTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcDamperTypeEnumEnum enumType = IfcDamperTypeEnumEnum.EMPTY_STRING;
			if (String.IsNullOrEmpty(enumTypeName) == false)
			{
				// Normalizing lets "  .firedamper. " become ".FIREDAMPER." and match FIREDAMPER;
				// null or empty text skips this and falls to the default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".CONTROLDAMPER.":
					enumType = IfcDamperTypeEnumEnum.CONTROLDAMPER;
					break;
				case ".FIREDAMPER.":
					enumType = IfcDamperTypeEnumEnum.FIREDAMPER;
					break;
				case ".SMOKEDAMPER.":
					enumType = IfcDamperTypeEnumEnum.SMOKEDAMPER;
					break;
				case ".FIRESMOKEDAMPER.":
					enumType = IfcDamperTypeEnumEnum.FIRESMOKEDAMPER;
					break;
				case ".BACKDRAFTDAMPER.":
					enumType = IfcDamperTypeEnumEnum.BACKDRAFTDAMPER;
					break;
				case ".RELIEFDAMPER.":
					enumType = IfcDamperTypeEnumEnum.RELIEFDAMPER;
					break;
				case ".BLASTDAMPER.":
					enumType = IfcDamperTypeEnumEnum.BLASTDAMPER;
					break;
				case ".GRAVITYDAMPER.":
					enumType = IfcDamperTypeEnumEnum.GRAVITYDAMPER;
					break;
				case ".GRAVITYRELIEFDAMPER.":
					enumType = IfcDamperTypeEnumEnum.GRAVITYRELIEFDAMPER;
					break;
				case ".BALANCINGDAMPER.":
					enumType = IfcDamperTypeEnumEnum.BALANCINGDAMPER;
					break;
				case ".FUMEHOODEXHAUST.":
					enumType = IfcDamperTypeEnumEnum.FUMEHOODEXHAUST;
					break;
				case ".USERDEFINED.":
					enumType = IfcDamperTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumType = IfcDamperTypeEnumEnum.NOTDEFINED;
					break;
				default:
					// Text without the surrounding dots, such as "FIREDAMPER", also lands here and
					// becomes EMPTY_STRING.
					enumType = IfcDamperTypeEnumEnum.EMPTY_STRING;
					break;

			}

			return enumType;
		}

		public static string EnumType2String(IfcDamperTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcDamperTypeEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}

			// Wraps the member name in dots, so SMOKEDAMPER becomes ".SMOKEDAMPER.", the form
			// String2EnumType accepts.
			string stringEnumType = "." + Enum.GetName(typeof(IfcDamperTypeEnumEnum), enumTypeConstant) + ".";
			return stringEnumType;
		}
	}
}
