using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	/// <summary>
	/// IfcSensorTypeEnum, defined in IFC 4.3.
	/// </summary>
	public class IfcSensorTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// The enumeration values for IfcSensorTypeEnum.
		/// </summary>
		public enum IfcSensorTypeEnumEnum
		{
			/// <summary>
			/// Declaration order matters for EnumType2String only by name, not by position; new
			/// members need a matching case in String2EnumType or they parse as EMPTY_STRING.
			/// </summary>
			CO2SENSOR,
			FIRESENSOR,
			FLOWSENSOR,
			GASSENSOR,
			HEATSENSOR,
			HUMIDITYSENSOR,
			LIGHTSENSOR,
			MOISTURESENSOR,
			MOVEMENTSENSOR,
			PRESSURESENSOR,
			SMOKESENSOR,
			SOUNDSENSOR,
			TEMPERATURESENSOR,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// EMPTY_STRING is a local sentinel for no or unrecognised value; EnumType2String turns
			/// it into an empty string rather than ".EMPTY_STRING.".
			/// </summary>
			EMPTY_STRING
		};

		/// <summary>
		/// The enum for IfcSensorTypeEnum.
		/// </summary>
		public IfcSensorTypeEnumEnum Value { get; set; }

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		public IfcSensorTypeEnum(int index = -1)
			: base(index)
		{
			// Starts as EMPTY_STRING so an object whose token is never read still converts to an
			// empty string.
			Value = IfcSensorTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="objectReference">The IFC object reference for the definition.</param>
		/// <remarks>Note that this will be null for any instances that are not as a defined reference type, 
		/// e.g. <c>#26=(IFCSENSORTYPEENUM('.MYENUMTYPE.'))</c> rather than <c>#25=IFCSENSORTYPEENUM('.MYENUMTYPE.');</c>.</remarks>
		public IfcSensorTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcSensorTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="enumTypeName">Enum, e.g. .IfcSensorTypeEnum-ENUM.</param>
		/// <param name="index">Associated index, defaults to non-indexed definitions.</param>
		public IfcSensorTypeEnum(string enumTypeName, int index = -1)
			: base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		/// <summary>
		/// Gets the members from a part21 parsed entity token list.
		/// </summary>
		/// <param name="entityTokens">The part21 entity tokens.</param>
		/// <param name="position">The current entity token list position.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Consumes exactly one token after the base members, so the caller's position advances
			// by one for the enum value.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// A static factory method based upon a list of IFCEntityTokens.
		/// </summary>
		/// <param name="entityTokens">The associated IFCEntityTokens (parsed from the part21 file).</param>
		/// <param name="position">Current position in the entity token list.</param>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		/// <returns>An IFC object.</returns>
		public static IFCBasicObject GenerateIfcSensorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position,
			int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			// An optional marker token is consumed and yields null, so the caller's position stays
			// in step with the attribute list.
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcSensorTypeEnum newObject = new IfcSensorTypeEnum(index);
			string objectDef = entityTokens[position].EntityTokenBuffer;
			string objectDefType = IFCDataTransformation.GetType(objectDef);
			if (objectDefType == "IFCSENSORTYPEENUM")
			{
				position++;
				// The typed form must be followed by a parenthesised token list; any other token
				// makes the whole call return null with position already advanced past the type
				// name.
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (entityList == null)
					return null;
				int listPosition = 0;
				newObject.GenerateMembersFromEntityTokens(entityList.Children, ref listPosition);
				// Skips the token list just read, so the caller continues after the typed value.
				position++;
			}
			else
			{
				// A non-negative index means the token is a "#n" reference; the value stays
				// EMPTY_STRING until references are resolved.
				int objectRefIndex = IFCDataTransformation.GetReferenceIndex(objectDef);
				if (objectRefIndex >= 0)
				{
					position++;
					return new IfcSensorTypeEnum(new IFCObjectReference(objectRefIndex));
				}
				newObject.GenerateMembersFromEntityTokens(entityTokens, ref position); // Not prefixed with IFCSENSORTYPEENUM, so we can't check for '(', i.e. might be IFCUSERINFORMATION('(VALUE OF ENUM)').
			}
			return newObject;
		}

		#region String to enum helpers

		/// <summary>
		/// Matching is case-insensitive and ignores surrounding whitespace, e.g. " .co2sensor. "
		/// gives CO2SENSOR; the dots are required, so "CO2SENSOR" gives EMPTY_STRING.
		/// </summary>
		public static IfcSensorTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcSensorTypeEnumEnum ifcSensorTypeEnum;
			// Null or empty input skips normalising and falls through to the default case.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
				case ".CO2SENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.CO2SENSOR;
					break;
				case ".FIRESENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.FIRESENSOR;
					break;
				case ".FLOWSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.FLOWSENSOR;
					break;
				case ".GASSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.GASSENSOR;
					break;
				case ".HEATSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.HEATSENSOR;
					break;
				case ".HUMIDITYSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.HUMIDITYSENSOR;
					break;
				case ".LIGHTSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.LIGHTSENSOR;
					break;
				case ".MOISTURESENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.MOISTURESENSOR;
					break;
				case ".MOVEMENTSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.MOVEMENTSENSOR;
					break;
				case ".PRESSURESENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.PRESSURESENSOR;
					break;
				case ".SMOKESENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.SMOKESENSOR;
					break;
				case ".SOUNDSENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.SOUNDSENSOR;
					break;
				case ".TEMPERATURESENSOR.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.TEMPERATURESENSOR;
					break;
				case ".USERDEFINED.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.NOTDEFINED;
					break;
				// Any unknown text, including null, maps to EMPTY_STRING rather than throwing.
				default:
					ifcSensorTypeEnum = IfcSensorTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return ifcSensorTypeEnum;
		}

		public static string EnumType2String(IfcSensorTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcSensorTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			// Builds the dotted form from the member name, e.g. SMOKESENSOR gives ".SMOKESENSOR.",
			// the inverse of String2EnumType.
			string convertString = "." + System.Enum.GetName(typeof(IfcSensorTypeEnumEnum), enumTypeConstant) + ".";
			return convertString;
		}

		#endregion
	}
}
