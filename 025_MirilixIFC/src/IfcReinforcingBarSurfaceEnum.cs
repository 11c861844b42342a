/*
 * Holds one bar-surface value parsed from entity tokens and maps it to and from dotted token text
 * such as ".PLAIN.". The static generator consumes one token for an optional marker or a
 * reference, two tokens for the typed wrapper with its child list, and otherwise reads a bare
 * value at the current position. Unrecognised or null text maps to EMPTY_STRING, which
 * EnumType2String writes out as an empty string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
	/// <summary>
	///	TYPE IfcReinforcingBarSurfaceEnum = ENUMERATION OF
	///		PLAIN, TEXTURED;
	///	END_TYPE;
	/// Enumeration distinguishing reinforcing bars with a textured or a plain surface.
	/// </summary>
	public class IfcReinforcingBarSurfaceEnum : IFCBasicObject
	{
		/// <summary>
		/// C'tor
		/// </summary>
		public IfcReinforcingBarSurfaceEnum(int index = -1) : base(index)
		{
			// Set before parsing, so that an object built without a value token reports
			// EMPTY_STRING rather than PLAIN, the enum's zero value.
			this.Value = IfcReinforcingBarSurfaceEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// c'tor by IFCObjectReference
		/// </summary>
		public IfcReinforcingBarSurfaceEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			this.Value = IfcReinforcingBarSurfaceEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// c'tor with enum type name
		/// </summary>
		/// <param name="enumTypeName">The specified enum type name</param>
		/// <param name="index">The index for this object</param>
		public IfcReinforcingBarSurfaceEnum(String enumTypeName, int index = -1) : base(index)
		{
			this.Value = String2EnumType(enumTypeName);
		}

		public enum IfcReinforcingBarSurfaceEnumEnum
		{
			PLAIN, TEXTURED,
			EMPTY_STRING
		}

		public IfcReinforcingBarSurfaceEnumEnum Value { get; set; }



		/// <summary>
		/// Generate class members from EntityTokens
		/// Derived classes are obligated to call the base class method GenerateMembersFromEntityTokens 
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// process base class
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Position moves past the value token, so the caller's next attribute starts at the
			// following token.
			this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcReinforcingBarSurfaceEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcReinforcingBarSurfaceEnum _IfcReinforcingBarSurfaceEnum = new IfcReinforcingBarSurfaceEnum(index);

			String raw = entityTokens[position].EntityTokenBuffer;
			String type = IFCDataTransformation.GetType(raw);
			// The type-name comparison is exact and case-sensitive, unlike the value matching in
			// String2EnumType.
			if (type == "IFCREINFORCINGBARSURFACEENUM")
			{
				position++;
				IFCEntityTokenList child = (entityTokens[position] as IFCEntityTokenList);
				if (child == null)
				{
					return null;
				}
				int start = 0;
				_IfcReinforcingBarSurfaceEnum.GenerateMembersFromEntityTokens(child.Children, ref start);
				position++;
			}
			else
			{
				int reference = IFCDataTransformation.GetReferenceIndex(raw);
				if (reference >= 0)
				{
					position++;
					// The reference path returns before the prebuilt instance is used, so that
					// instance is discarded.
					return new IfcReinforcingBarSurfaceEnum(new IFCObjectReference(reference));
				}

				_IfcReinforcingBarSurfaceEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return _IfcReinforcingBarSurfaceEnum;
		}

		public static IfcReinforcingBarSurfaceEnumEnum String2EnumType(String enumTypeName)
		{
			IfcReinforcingBarSurfaceEnumEnum _enumType = IfcReinforcingBarSurfaceEnumEnum.EMPTY_STRING;

			if (!String.IsNullOrEmpty(enumTypeName))
			{
				// For example, " .textured." becomes ".TEXTURED." and maps to TEXTURED.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".PLAIN.":
					_enumType = IfcReinforcingBarSurfaceEnumEnum.PLAIN;
					break;
				case ".TEXTURED.":
					_enumType = IfcReinforcingBarSurfaceEnumEnum.TEXTURED;
					break;

				default:
					_enumType = IfcReinforcingBarSurfaceEnumEnum.EMPTY_STRING;
					break;
			}

			return _enumType;
		}

		public static String EnumType2String(IfcReinforcingBarSurfaceEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING has no token form, so it alone is written as an empty string instead of
			// ".EMPTY_STRING.".
			if (enumTypeConstant == IfcReinforcingBarSurfaceEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}

			String _enumName = ".";
			_enumName += Enum.GetName(typeof(IfcReinforcingBarSurfaceEnumEnum), enumTypeConstant);
			_enumName += ".";

			return _enumName;
		}
	}
}
