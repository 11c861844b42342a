using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	/// <summary>
	/// IfcServiceLifeFactorTypeEnum, defined in IFC 4.3.
	/// </summary>
	public class IfcServiceLifeFactorTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// The enumeration values for IfcServiceLifeFactorTypeEnum.
		/// </summary>
		public enum IfcServiceLifeFactorTypeEnumEnum
		{
			/// <summary>
			/// Member names are the dotted text without dots, e.g. B_DESIGNLEVEL is written
			/// ".B_DESIGNLEVEL.".
			/// </summary>
			A_QUALITYOFCOMPONENTS,
			B_DESIGNLEVEL,
			C_WORKEXECUTIONLEVEL,
			D_INDOORENVIRONMENT,
			E_OUTDOORENVIRONMENT,
			F_INUSECONDITIONS,
			G_MAINTENANCELEVEL,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Sentinel for a missing or unrecognised value; EnumType2String returns an empty
			/// string for it.
			/// </summary>
			EMPTY_STRING
		};

		/// <summary>
		/// The enum for IfcServiceLifeFactorTypeEnum.
		/// </summary>
		public IfcServiceLifeFactorTypeEnumEnum Value { get; set; }

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		public IfcServiceLifeFactorTypeEnum(int index = -1)
			: base(index)
		{
			// Default stays EMPTY_STRING until a token is parsed.
			Value = IfcServiceLifeFactorTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="objectReference">The IFC object reference for the definition.</param>
		/// <remarks>Note that this will be null for any instances that are not as a defined reference type, 
		/// e.g. <c>#26=(IFCSERVICELIFEFACTORTYPEENUM('.MYENUMTYPE.'))</c> rather than <c>#25=IFCSERVICELIFEFACTORTYPEENUM('.MYENUMTYPE.');</c>.</remarks>
		public IfcServiceLifeFactorTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcServiceLifeFactorTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="enumTypeName">Enum, e.g. .IfcServiceLifeFactorTypeEnum-ENUM.</param>
		/// <param name="index">Associated index, defaults to non-indexed definitions.</param>
		public IfcServiceLifeFactorTypeEnum(string enumTypeName, int index = -1)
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

			// Consumes exactly one token holding the dotted enum text.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// A static factory method based upon a list of IFCEntityTokens.
		/// </summary>
		/// <param name="entityTokens">The associated IFCEntityTokens (parsed from the part21 file).</param>
		/// <param name="position">Current position in the entity token list.</param>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		/// <returns>An IFC object.</returns>
		public static IFCBasicObject GenerateIfcServiceLifeFactorTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position,
			int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcServiceLifeFactorTypeEnum newObject = new IfcServiceLifeFactorTypeEnum(index);
			string objectDef = entityTokens[position].EntityTokenBuffer;
			string objectDefType = IFCDataTransformation.GetType(objectDef);
			if (objectDefType == "IFCSERVICELIFEFACTORTYPEENUM")
			{
				position++;
				// The typed form requires a parenthesised list next; otherwise null is returned
				// with position already moved past the type name.
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (entityList == null)
					return null;
				int listPosition = 0;
				newObject.GenerateMembersFromEntityTokens(entityList.Children, ref listPosition);
				position++;
			}
			else
			{
				int objectRefIndex = IFCDataTransformation.GetReferenceIndex(objectDef);
				// A "#n" token becomes an unresolved reference with Value left at EMPTY_STRING.
				if (objectRefIndex >= 0)
				{
					position++;
					return new IfcServiceLifeFactorTypeEnum(new IFCObjectReference(objectRefIndex));
				}
				newObject.GenerateMembersFromEntityTokens(entityTokens, ref position); // Not prefixed with IFCSERVICELIFEFACTORTYPEENUM, so we can't check for '(', i.e. might be IFCUSERINFORMATION('(VALUE OF ENUM)').
			}
			return newObject;
		}

		#region String to enum helpers

		public static IfcServiceLifeFactorTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcServiceLifeFactorTypeEnumEnum ifcServicelifefactortypeEnum;
			// Null and empty input go straight to the default case.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
				// Comparison is on trimmed upper-case text, so ".a_qualityofcomponents." also
				// matches.
				case ".A_QUALITYOFCOMPONENTS.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.A_QUALITYOFCOMPONENTS;
					break;
				case ".B_DESIGNLEVEL.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.B_DESIGNLEVEL;
					break;
				case ".C_WORKEXECUTIONLEVEL.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.C_WORKEXECUTIONLEVEL;
					break;
				case ".D_INDOORENVIRONMENT.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.D_INDOORENVIRONMENT;
					break;
				case ".E_OUTDOORENVIRONMENT.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.E_OUTDOORENVIRONMENT;
					break;
				case ".F_INUSECONDITIONS.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.F_INUSECONDITIONS;
					break;
				case ".G_MAINTENANCELEVEL.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.G_MAINTENANCELEVEL;
					break;
				case ".USERDEFINED.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.NOTDEFINED;
					break;
				// Unknown text never throws; it becomes EMPTY_STRING.
				default:
					ifcServicelifefactortypeEnum = IfcServiceLifeFactorTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return ifcServicelifefactortypeEnum;
		}

		public static string EnumType2String(IfcServiceLifeFactorTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcServiceLifeFactorTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			// Reverses String2EnumType, e.g. G_MAINTENANCELEVEL gives ".G_MAINTENANCELEVEL.".
			string convertString = "." + System.Enum.GetName(typeof(IfcServiceLifeFactorTypeEnumEnum), enumTypeConstant) + ".";
			return convertString;
		}

		#endregion
	}
}
