using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	/// <summary>
	/// IfcServiceLifeTypeEnum, defined in IFC 4.3.
	/// </summary>
	public class IfcServiceLifeTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// The enumeration values for IfcServiceLifeTypeEnum.
		/// </summary>
		public enum IfcServiceLifeTypeEnumEnum
		{
			/// <summary>
			/// Unlike the other enums there is no USERDEFINED or NOTDEFINED, so those texts parse
			/// as EMPTY_STRING.
			/// </summary>
			ACTUALSERVICELIFE,
			EXPECTEDSERVICELIFE,
			OPTIMISTICREFERENCESERVICELIFE,
			PESSIMISTICREFERENCESERVICELIFE,
			REFERENCESERVICELIFE,
			/// <summary>
			/// Sentinel for a missing or unrecognised value, written back as an empty string.
			/// </summary>
			EMPTY_STRING
		};

		/// <summary>
		/// The enum for IfcServiceLifeTypeEnum.
		/// </summary>
		public IfcServiceLifeTypeEnumEnum Value { get; set; }

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		public IfcServiceLifeTypeEnum(int index = -1)
			: base(index)
		{
			Value = IfcServiceLifeTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="objectReference">The IFC object reference for the definition.</param>
		/// <remarks>Note that this will be null for any instances that are not as a defined reference type, 
		/// e.g. <c>#26=(IFCSERVICELIFETYPEENUM('.MYENUMTYPE.'))</c> rather than <c>#25=IFCSERVICELIFETYPEENUM('.MYENUMTYPE.');</c>.</remarks>
		public IfcServiceLifeTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcServiceLifeTypeEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="enumTypeName">Enum, e.g. .IfcServiceLifeTypeEnum-ENUM.</param>
		/// <param name="index">Associated index, defaults to non-indexed definitions.</param>
		public IfcServiceLifeTypeEnum(string enumTypeName, int index = -1)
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

			// Reads one token and advances position past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// A static factory method based upon a list of IFCEntityTokens.
		/// </summary>
		/// <param name="entityTokens">The associated IFCEntityTokens (parsed from the part21 file).</param>
		/// <param name="position">Current position in the entity token list.</param>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		/// <returns>An IFC object.</returns>
		public static IFCBasicObject GenerateIfcServiceLifeTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position,
			int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcServiceLifeTypeEnum newObject = new IfcServiceLifeTypeEnum(index);
			string objectDef = entityTokens[position].EntityTokenBuffer;
			string objectDefType = IFCDataTransformation.GetType(objectDef);
			if (objectDefType == "IFCSERVICELIFETYPEENUM")
			{
				position++;
				// After the type name the next token must be the value's list; otherwise null is
				// returned.
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (entityList == null)
					return null;
				int listPosition = 0;
				newObject.GenerateMembersFromEntityTokens(entityList.Children, ref listPosition);
				// Moves past the list so the caller continues with the next attribute.
				position++;
			}
			else
			{
				int objectRefIndex = IFCDataTransformation.GetReferenceIndex(objectDef);
				if (objectRefIndex >= 0)
				{
					// The reference is consumed and returned unresolved for a later pass.
					position++;
					return new IfcServiceLifeTypeEnum(new IFCObjectReference(objectRefIndex));
				}
				newObject.GenerateMembersFromEntityTokens(entityTokens, ref position); // Not prefixed with IFCSERVICELIFETYPEENUM, so we can't check for '(', i.e. might be IFCUSERINFORMATION('(VALUE OF ENUM)').
			}
			return newObject;
		}

		#region String to enum helpers

		public static IfcServiceLifeTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcServiceLifeTypeEnumEnum ifcServicelifetypeEnum;
			// Null or empty text is not normalised and falls to the default case.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
				// Trimmed, case-insensitive match on dotted text, e.g. ".expectedservicelife."
				// gives EXPECTEDSERVICELIFE.
				case ".ACTUALSERVICELIFE.":
					ifcServicelifetypeEnum = IfcServiceLifeTypeEnumEnum.ACTUALSERVICELIFE;
					break;
				case ".EXPECTEDSERVICELIFE.":
					ifcServicelifetypeEnum = IfcServiceLifeTypeEnumEnum.EXPECTEDSERVICELIFE;
					break;
				case ".OPTIMISTICREFERENCESERVICELIFE.":
					ifcServicelifetypeEnum = IfcServiceLifeTypeEnumEnum.OPTIMISTICREFERENCESERVICELIFE;
					break;
				case ".PESSIMISTICREFERENCESERVICELIFE.":
					ifcServicelifetypeEnum = IfcServiceLifeTypeEnumEnum.PESSIMISTICREFERENCESERVICELIFE;
					break;
				case ".REFERENCESERVICELIFE.":
					ifcServicelifetypeEnum = IfcServiceLifeTypeEnumEnum.REFERENCESERVICELIFE;
					break;
				default:
					ifcServicelifetypeEnum = IfcServiceLifeTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return ifcServicelifetypeEnum;
		}

		public static string EnumType2String(IfcServiceLifeTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcServiceLifeTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			// EMPTY_STRING is handled above, so every other member maps to its name in dots.
			string convertString = "." + System.Enum.GetName(typeof(IfcServiceLifeTypeEnumEnum), enumTypeConstant) + ".";
			return convertString;
		}

		#endregion
	}
}
