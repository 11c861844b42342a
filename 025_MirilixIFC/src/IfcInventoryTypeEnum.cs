using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// IFC2x3 IfcInventoryTypeEnum
	/// </summary>
	/// <remarks>NEW SELECT DEFINITION: IfcInventoryTypeEnum ENUM ASSETINVENTORY | SPACEINVENTORY |  FURNITUREINVENTORY |  USERDEFINED |  NOTDEFINED </remarks>
	public class IfcInventoryTypeEnum : IFCBasicObject
	{
		/// <summary>
		/// IfcInventoryTypeEnum ENUM
		/// </summary>
		public enum IfcInventoryTypeEnumEnum
		{		
			ASSETINVENTORY,
			SPACEINVENTORY,
			FURNITUREINVENTORY,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// EMPTY_STRING is the fallback for any token that matches none of the named values, so
			/// an unknown or missing value never throws.
			/// </summary>
			EMPTY_STRING
		};

		/// <summary>
		/// get/set for IfcInventoryTypeEnum
		/// </summary>
		public IfcInventoryTypeEnumEnum Value { get; set; }

		/// <summary>
        /// Constructor
        /// </summary>
#line hidden
		public IfcInventoryTypeEnum(int index = -1)
			: base(index)
		{
			// A fresh object reads as unset until tokens or a string assign a real value.
			Value = IfcInventoryTypeEnumEnum.EMPTY_STRING;
		}
#line default

		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
#line hidden
		public IfcInventoryTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcInventoryTypeEnumEnum.EMPTY_STRING;
		}
#line default

		/// <summary>
		/// Builds a pre-defined IfcInventoryTypeEnum from a string
		/// </summary>
		/// <param name="enumTypeName">The name of the enum type</param>
		/// <param name="index">The index of the item in the original file</param>
		public IfcInventoryTypeEnum(string enumTypeName, int index = -1)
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

			// Consumes exactly one token, the enum text itself, so the caller's position stays in
			// step with the following attribute.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// Generates IfcInventoryTypeEnum from as a list of entity tokens.
		/// </summary>
		/// <param name="entityTokens">List of entities.</param>
		/// <param name="position">The position.</param>
		/// <param name="index">index.</param>
		/// <returns>IFCBasicObject.</returns>
		public static IFCBasicObject GenerateIfcInventoryTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{ return null; }
			// An optional marker still takes up a token slot, so position advances past it before
			// returning null.
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

			IfcInventoryTypeEnum obj = new IfcInventoryTypeEnum(index);
			string s = entityTokens[position].EntityTokenBuffer;
			string dataType = IFCDataTransformation.GetType(s);

			// A typed form wraps the value in a nested list one token after the type name, which
			// is parsed with its own cursor starting at zero.
			if (dataType == "IFCINVENTORYTYPEENUM")
			{
				position++;

				IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
				// Returns null without moving past the type name when the nested list is absent.
				if (children == null)
				{ return null; }

				int i = 0;
				obj.GenerateMembersFromEntityTokens(children.Children, ref i);

				position++;
			}
			else
			{
				// A reference becomes a placeholder holding only the index, and the real object is
				// linked later when references are resolved.
				int reference = IFCDataTransformation.GetReferenceIndex(s);
				if (reference >= 0)
				{
					position++;
					return new IfcInventoryTypeEnum(new IFCObjectReference(reference));
				}

				// Otherwise the token is a bare enum literal and is read in place.
				obj.GenerateMembersFromEntityTokens(entityTokens, ref position);

			}

			return obj;
		}

		/// <summary>
		/// Converts the string to an appropriate enum type
		/// </summary>
		/// <param name="enumTypeName">The refereence name of the desired enum</param>
		/// <returns>The requested type</returns>
		public static IfcInventoryTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcInventoryTypeEnumEnum enumType = IfcInventoryTypeEnumEnum.EMPTY_STRING;

			// Trimming and upper-casing make " .assetinventory. " match ".ASSETINVENTORY.", while
			// null or empty input falls to the default case.
			if (!string.IsNullOrEmpty(enumTypeName))
			{ enumTypeName = enumTypeName.Trim().ToUpperInvariant(); }

			switch (enumTypeName)
			{
				case ".ASSETINVENTORY.":
					enumType = IfcInventoryTypeEnumEnum.ASSETINVENTORY;
					break;

				case ".SPACEINVENTORY.":
					enumType = IfcInventoryTypeEnumEnum.SPACEINVENTORY;
					break;

				case ".FURNITUREINVENTORY.":
					enumType = IfcInventoryTypeEnumEnum.FURNITUREINVENTORY;
					break;

				case ".USERDEFINED.":
					enumType = IfcInventoryTypeEnumEnum.USERDEFINED;
					break;

				case ".NOTDEFINED.":
					enumType = IfcInventoryTypeEnumEnum.NOTDEFINED;
					break;

				default:
					enumType = IfcInventoryTypeEnumEnum.EMPTY_STRING;
					break;
			}

			return enumType;
		}

		/// <summary>
		/// Converts the type to its string value
		/// </summary>
		/// <param name="enumTypeConstant">The value of the desired enum</param>
		/// <returns>The name that is equivalent</returns>
		public static string EnumType2String(IfcInventoryTypeEnumEnum enumTypeConstant)
		{
			// The unset value becomes an empty string rather than ".EMPTY_STRING.".
			if (enumTypeConstant == IfcInventoryTypeEnumEnum.EMPTY_STRING)
			{ return string.Empty; }

			// Wraps the member name in dots, so ASSETINVENTORY gives ".ASSETINVENTORY.", the same
			// form String2EnumType accepts.
			string retVal = "." + Enum.GetName(typeof(IfcInventoryTypeEnumEnum), enumTypeConstant) + ".";

			return retVal;
		}
	}
}
