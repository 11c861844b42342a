/*
 * Holds one energy sequence value and converts between it and the dotted uppercase text used in
 * entity tokens. The factory reads a wrapped form, a reference index or a bare token, and
 * GenerateMembersFromEntityTokens passes that token's text to String2EnumType. EnumType2String
 * performs the reverse mapping.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcEnergySequenceEnum : IFCBasicObject
	{
		public enum IfcEnergySequenceEnumEnum
		{
			PRIMARY,
			SECONDARY,
			TERTIARY,
			AUXILIARY,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Marks an unset or unrecognised value. It is the default in both non-string
			/// constructors and maps to an empty string on output.
			/// </summary>
			EMPTY_STRING,
		};

		public IfcEnergySequenceEnumEnum Value { get; set; }
		public IfcEnergySequenceEnum(int index = -1)
			: base(index)
		{
			Value = IfcEnergySequenceEnumEnum.EMPTY_STRING;
		}

		public IfcEnergySequenceEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcEnergySequenceEnumEnum.EMPTY_STRING;
		}

		public IfcEnergySequenceEnum(string enumTypeName, int index = -1)
			: base(index)
		{
			// Text passed here goes through the same mapping as parsed tokens, so unknown names
			// give EMPTY_STRING.
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				System.Diagnostics.Trace.TraceWarning("entityTokens is null.");
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Consumes exactly one token, whose text, such as ".SECONDARY.", decides the value.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcEnergySequenceEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position = position + 1;
				return null;
			}

			IfcEnergySequenceEnum newObject = new IfcEnergySequenceEnum(index);

			string sourceText = entityTokens[position].EntityTokenBuffer;
			string entityTypeName = IFCDataTransformation.GetType(sourceText);
			// In the wrapped form the type-name token is followed by a list whose children hold
			// the enum text, and position ends past both tokens.
			if (entityTypeName == "IFCENERGYSEQUENCEENUM")
			{
				position = position + 1;
				IFCEntityTokenList mergedEntityTokens =  entityTokens[position] as IFCEntityTokenList;
				if (mergedEntityTokens == null)
				{
					System.Diagnostics.Trace.TraceWarning("mergedEntityTokens is null.");
					return null;
				}

				int newPosition = 0;
				newObject.GenerateMembersFromEntityTokens(mergedEntityTokens.Children, ref newPosition);
				position = position + 1;
			}
			else
			{
				int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
				if (refIndex >= 0)
				{
					position = position + 1;
					return new IfcEnergySequenceEnum(new IFCObjectReference(refIndex));
				}
				else
				{
					// A bare enum token is read in place from the outer list at position.
					newObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
			return newObject;
		}

		public static IfcEnergySequenceEnumEnum String2EnumType(string enumTypeName)
		{
			IfcEnergySequenceEnumEnum enumTypeConstant = IfcEnergySequenceEnumEnum.EMPTY_STRING;
			// Null or empty input skips normalisation and falls through to the default case,
			// giving EMPTY_STRING.
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			// Matching needs the surrounding dots: " .tertiary. " normalises to ".TERTIARY." and
			// maps to TERTIARY, whereas "TERTIARY" without dots gives EMPTY_STRING.
			switch (enumTypeName)
			{
				case ".PRIMARY.":
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.PRIMARY;
					break;
				}
				case ".SECONDARY.":
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.SECONDARY;
					break;
				}
				case ".TERTIARY.":
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.TERTIARY;
					break;
				}
				case ".AUXILIARY.":
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.AUXILIARY;
					break;
				}
				case ".USERDEFINED.":
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.USERDEFINED;
					break;
				}
				case ".NOTDEFINED.":
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.NOTDEFINED;
					break;
				}
				default:
				{
					enumTypeConstant = IfcEnergySequenceEnumEnum.EMPTY_STRING;
					break;
				}
			}
			return enumTypeConstant;
		}

		public static string EnumType2String(IfcEnergySequenceEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING has no text form, so it yields "" instead of ".EMPTY_STRING.".
			if (enumTypeConstant == IfcEnergySequenceEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			// Every other constant becomes its name between dots; for example, AUXILIARY gives
			// ".AUXILIARY.", which String2EnumType maps back to AUXILIARY.
			string enumTypeName = "." + System.Enum.GetName(typeof(Mirilix.IFC.IfcEnergySequenceEnum.IfcEnergySequenceEnumEnum), enumTypeConstant) + ".";
			return enumTypeName;
		}
	}
}
