/*
 * Holds one environmental impact category and maps it to and from the dot-delimited uppercase form
 * found in entity tokens. The static factory handles an omitted token, a type-name-plus-list
 * wrapper, a reference index or a bare token. For the wrapper and bare forms,
 * GenerateMembersFromEntityTokens reads one token and String2EnumType chooses the constant, while
 * EnumType2String produces the text for output.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	public class IfcEnvironmentalImpactCategoryEnum : IFCBasicObject
	{
		public enum IfcEnvironmentalImpactCategoryEnumEnum
		{
			COMBINEDVALUE,
			DISPOSAL,
			EXTRACTION,
			INSTALLATION,
			MANUFACTURE,
			TRANSPORTATION,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Stands for no recognised value. It is set by the index and reference constructors
			/// and returned for any text that matches no case.
			/// </summary>
			EMPTY_STRING,
		};

		public IfcEnvironmentalImpactCategoryEnumEnum Value { get; set; }
		public IfcEnvironmentalImpactCategoryEnum(int index = -1)
			: base(index)
		{
			Value = IfcEnvironmentalImpactCategoryEnumEnum.EMPTY_STRING;
		}

		public IfcEnvironmentalImpactCategoryEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcEnvironmentalImpactCategoryEnumEnum.EMPTY_STRING;
		}

		public IfcEnvironmentalImpactCategoryEnum(string enumTypeName, int index = -1)
			: base(index)
		{
			// Unknown, null or undotted text gives EMPTY_STRING rather than an error.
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

			// The token at position is consumed whatever its text, so an unrecognised category
			// still advances the cursor by one.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcEnvironmentalImpactCategoryEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				System.Diagnostics.Trace.TraceWarning("entityTokens is null or position is out of bound.");
				return null;
			}

			// For an omitted attribute, its one token is skipped and null is reported instead of
			// an EMPTY_STRING object.
			if (entityTokens[position].IsOptional())
			{
				position = position + 1;
				return null;
			}

			IfcEnvironmentalImpactCategoryEnum newObject = new IfcEnvironmentalImpactCategoryEnum(index);

			string sourceText = entityTokens[position].EntityTokenBuffer;
			string entityTypeName = IFCDataTransformation.GetType(sourceText);
			// The wrapped form needs two tokens, the type name and then a list; the enum text is
			// taken from the list's children.
			if (entityTypeName == "IFCENVIRONMENTALIMPACTCATEGORYENUM")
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
				// A non-negative reference index returns a placeholder whose Value is
				// EMPTY_STRING.
				int refIndex = IFCDataTransformation.GetReferenceIndex(sourceText);
				if (refIndex >= 0)
				{
					position = position + 1;
					return new IfcEnvironmentalImpactCategoryEnum(new IFCObjectReference(refIndex));
				}
				else
				{
					newObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
			}
			return newObject;
		}

		public static IfcEnvironmentalImpactCategoryEnumEnum String2EnumType(string enumTypeName)
		{
			IfcEnvironmentalImpactCategoryEnumEnum enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Normalising first lets " .disposal." match: it trims to ".disposal." and
				// upper-cases to ".DISPOSAL.".
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			// Every case includes the dots, so "DISPOSAL" alone falls through to EMPTY_STRING.
			switch (enumTypeName)
			{
				case ".COMBINEDVALUE.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.COMBINEDVALUE;
					break;
				}
				case ".DISPOSAL.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.DISPOSAL;
					break;
				}
				case ".EXTRACTION.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.EXTRACTION;
					break;
				}
				case ".INSTALLATION.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.INSTALLATION;
					break;
				}
				case ".MANUFACTURE.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.MANUFACTURE;
					break;
				}
				case ".TRANSPORTATION.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.TRANSPORTATION;
					break;
				}
				case ".USERDEFINED.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.USERDEFINED;
					break;
				}
				case ".NOTDEFINED.":
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.NOTDEFINED;
					break;
				}
				default:
				{
					enumTypeConstant = IfcEnvironmentalImpactCategoryEnumEnum.EMPTY_STRING;
					break;
				}
			}
			return enumTypeConstant;
		}

		public static string EnumType2String(IfcEnvironmentalImpactCategoryEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING is checked first so that it becomes "" rather than a dotted name;
			// String2EnumType maps "" back to EMPTY_STRING, which completes the round trip.
			if (enumTypeConstant == IfcEnvironmentalImpactCategoryEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			// Wraps the member name in dots; for example, TRANSPORTATION gives ".TRANSPORTATION.",
			// the same text String2EnumType accepts.
			string enumTypeName = "." + System.Enum.GetName(typeof(Mirilix.IFC.IfcEnvironmentalImpactCategoryEnum.IfcEnvironmentalImpactCategoryEnumEnum), enumTypeConstant) + ".";
			return enumTypeName;
		}
	}
}
