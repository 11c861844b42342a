using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// IFC2x3 IfcJunctionBoxTypeEnum
	/// </summary>
	/// <remarks>NEW SELECT DEFINITION: IfcJunctionBoxTypeEnum ENUM USERDEFINED |  NOTDEFINED</remarks>
	public class IfcJunctionBoxTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// IfcJunctionBoxTypeEnum ENUM
		/// </summary>
		public enum IfcJunctionBoxTypeEnumEnum
		{		
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Default for unset or unrecognised text, so parsing never fails on an unknown
			/// literal.
			/// </summary>
			EMPTY_STRING
		};

		/// <summary>
		/// get/set for IfcJunctionBoxTypeEnum
		/// </summary>
		public IfcJunctionBoxTypeEnumEnum Value { get; set; }

		/// <summary>
        /// Constructor
        /// </summary>
#line hidden
		public IfcJunctionBoxTypeEnum(int index = -1)
			: base(index)
		{
			// Stays EMPTY_STRING until tokens or a string give a value.
			Value = IfcJunctionBoxTypeEnumEnum.EMPTY_STRING;
		}
#line default

		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
#line hidden
		public IfcJunctionBoxTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcJunctionBoxTypeEnumEnum.EMPTY_STRING;
		}
#line default

		/// <summary>
		/// Builds a pre-defined IfcJunctionBoxTypeEnum from a string
		/// </summary>
		/// <param name="enumTypeName">The name of the enum type</param>
		/// <param name="index">The index of the item in the original file</param>
		public IfcJunctionBoxTypeEnum(string enumTypeName, int index = -1)
			: base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		/// <summary>
		/// Builder from entity tokens.
		/// </summary>
		/// <param name="entityTokens">The entity tokens.</param>
		/// <param name="position">The position.</param>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{ return; }

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Reads a single token and advances past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// Generates IfcJunctionBoxTypeEnum from as a list of entity tokens.
		/// </summary>
		/// <param name="entityTokens">List of entities.</param>
		/// <param name="position">The position.</param>
		/// <param name="index">index.</param>
		/// <returns>IFCBasicObject.</returns>
		public static IFCBasicObject GenerateIfcJunctionBoxTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{ return null; }
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			IfcJunctionBoxTypeEnum obj = new IfcJunctionBoxTypeEnum(index);
			string s = entityTokens[position].EntityTokenBuffer;
			string dataType = IFCDataTransformation.GetType(s);

			// A typed value is read from the nested list after the type name, and the type name
			// and list are both consumed.
			if (dataType == "IFCJUNCTIONBOXTYPEENUM")
			{
				position++;

				IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
				// Returns null with position on the list slot when no nested list follows.
				if (children == null)
				{ return null; }

				int i = 0;
				obj.GenerateMembersFromEntityTokens(children.Children, ref i);

				position++;
			}
			else
			{
				// A reference becomes a placeholder resolved later from the object dictionary.
				int reference = IFCDataTransformation.GetReferenceIndex(s);
				if (reference >= 0)
				{
					position++;
					return new IfcJunctionBoxTypeEnum(new IFCObjectReference(reference));
				}

				// Otherwise the current token is parsed as a bare enum literal.
				obj.GenerateMembersFromEntityTokens(entityTokens, ref position);

			}

			return obj;
		}

		/// <summary>
		/// Converts the string to an appropriate enum type
		/// </summary>
		/// <param name="enumTypeName">The refereence name of the desired enum</param>
		/// <returns>The requested type</returns>
		public static IfcJunctionBoxTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcJunctionBoxTypeEnumEnum enumType = IfcJunctionBoxTypeEnumEnum.EMPTY_STRING;

			// Matching ignores case and surrounding whitespace, and null or empty input gives
			// EMPTY_STRING.
			if (!string.IsNullOrEmpty(enumTypeName))
			{ enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }

			switch (enumTypeName)
			{
				case ".USERDEFINED.":
					enumType = IfcJunctionBoxTypeEnumEnum.USERDEFINED;
					break;

				case ".NOTDEFINED.":
					enumType = IfcJunctionBoxTypeEnumEnum.NOTDEFINED;
					break;

				default:
					enumType = IfcJunctionBoxTypeEnumEnum.EMPTY_STRING;
					break;
			}

			return enumType;
		}

		/// <summary>
		/// Converts the type to its string value
		/// </summary>
		/// <param name="enumTypeConstant">The value of the desired enum</param>
		/// <returns>The name that is equivalent</returns>
		public static string EnumType2String(IfcJunctionBoxTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcJunctionBoxTypeEnumEnum.EMPTY_STRING)
			{ return string.Empty; }

			// For example USERDEFINED becomes ".USERDEFINED.", the form String2EnumType reads
			// back.
			string retVal = "." + Enum.GetName(typeof(IfcJunctionBoxTypeEnumEnum), enumTypeConstant) + ".";

			return retVal;
		}
	}
}
