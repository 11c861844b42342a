using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
	/// <summary>
	/// IfcSequenceEnum, defined in IFC 4.3.
	/// </summary>
	public class IfcSequenceEnum : IFCBasicObject
	{
		/// <summary>
		/// The enumeration values for IfcSequenceEnum.
		/// </summary>
		public enum IfcSequenceEnumEnum
		{
			/// <summary>
			/// Member names must match the dotted text exactly, since EnumType2String derives the
			/// text from the name.
			/// </summary>
			START_START,
			START_FINISH,
			FINISH_START,
			FINISH_FINISH,
			NOTDEFINED,
			/// <summary>
			/// Sentinel for no or unrecognised value; it has no dotted text form.
			/// </summary>
			EMPTY_STRING
		};

		/// <summary>
		/// The enum for IfcSequenceEnum.
		/// </summary>
		public IfcSequenceEnumEnum Value { get; set; }

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		public IfcSequenceEnum(int index = -1)
			: base(index)
		{
			Value = IfcSequenceEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="objectReference">The IFC object reference for the definition.</param>
		/// <remarks>Note that this will be null for any instances that are not as a defined reference type, 
		/// e.g. <c>#26=(IFCSEQUENCEENUM('.MYENUMTYPE.'))</c> rather than <c>#25=IFCSEQUENCEENUM('.MYENUMTYPE.');</c>.</remarks>
		public IfcSequenceEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcSequenceEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="enumTypeName">Enum, e.g. .IfcSequenceEnum-ENUM.</param>
		/// <param name="index">Associated index, defaults to non-indexed definitions.</param>
		public IfcSequenceEnum(string enumTypeName, int index = -1)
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

			// Reads one token as the enum text and moves position past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// A static factory method based upon a list of IFCEntityTokens.
		/// </summary>
		/// <param name="entityTokens">The associated IFCEntityTokens (parsed from the part21 file).</param>
		/// <param name="position">Current position in the entity token list.</param>
		/// <param name="index">Associated index, defaults to -1 for non-indexed definitions.</param>
		/// <returns>An IFC object.</returns>
		public static IFCBasicObject GenerateIfcSequenceEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position,
			int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcSequenceEnum newObject = new IfcSequenceEnum(index);
			// The first token is either a type name, a "#n" reference, or the bare dotted value
			// itself.
			string objectDef = entityTokens[position].EntityTokenBuffer;
			string objectDefType = IFCDataTransformation.GetType(objectDef);
			if (objectDefType == "IFCSEQUENCEENUM")
			{
				position++;
				IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (entityList == null)
					return null;
				int listPosition = 0;
				newObject.GenerateMembersFromEntityTokens(entityList.Children, ref listPosition);
				// Moves past the parenthesised list so the caller resumes after this value.
				position++;
			}
			else
			{
				int objectRefIndex = IFCDataTransformation.GetReferenceIndex(objectDef);
				if (objectRefIndex >= 0)
				{
					// A reference is returned unresolved; its Value stays EMPTY_STRING until
					// resolution replaces the object.
					position++;
					return new IfcSequenceEnum(new IFCObjectReference(objectRefIndex));
				}
				newObject.GenerateMembersFromEntityTokens(entityTokens, ref position); // Not prefixed with IFCSEQUENCEENUM, so we can't check for '(', i.e. might be IFCUSERINFORMATION('(VALUE OF ENUM)').
			}
			return newObject;
		}

		#region String to enum helpers

		public static IfcSequenceEnumEnum String2EnumType(string enumTypeName)
		{
			IfcSequenceEnumEnum ifcSequenceEnum;
			// Null and empty strings fall to the default case without normalising.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
				// Case and whitespace are ignored, e.g. " .finish_start. " gives FINISH_START.
				case ".START_START.":
					ifcSequenceEnum = IfcSequenceEnumEnum.START_START;
					break;
				case ".START_FINISH.":
					ifcSequenceEnum = IfcSequenceEnumEnum.START_FINISH;
					break;
				case ".FINISH_START.":
					ifcSequenceEnum = IfcSequenceEnumEnum.FINISH_START;
					break;
				case ".FINISH_FINISH.":
					ifcSequenceEnum = IfcSequenceEnumEnum.FINISH_FINISH;
					break;
				case ".NOTDEFINED.":
					ifcSequenceEnum = IfcSequenceEnumEnum.NOTDEFINED;
					break;
				default:
					ifcSequenceEnum = IfcSequenceEnumEnum.EMPTY_STRING;
					break;
			}
			return ifcSequenceEnum;
		}

		public static string EnumType2String(IfcSequenceEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcSequenceEnumEnum.EMPTY_STRING)
				return string.Empty;
			// EMPTY_STRING is excluded above, so this always yields a dotted member name such as
			// ".START_FINISH.".
			string convertString = "." + System.Enum.GetName(typeof(IfcSequenceEnumEnum), enumTypeConstant) + ".";
			return convertString;
		}

		#endregion
	}
}
