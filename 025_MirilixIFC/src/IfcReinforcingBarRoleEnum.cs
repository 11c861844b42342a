/*
 * Holds one reinforcing-bar role value parsed from entity tokens and converts it between the enum
 * and its dotted token text. The static generator takes one of four paths for the token at the
 * current position: an optional marker yields null, a typed wrapper is read from its child token
 * list, a reference index yields a placeholder that carries only the reference, and any other
 * token is read directly as the value. String2EnumType and EnumType2String are inverse mappings,
 * so a value written by one parses back through the other.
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
	///	TYPE IfcReinforcingBarRoleEnum = ENUMERATION OF
	///		MAIN, SHEAR, LIGATURE, STUD, PUNCHING, EDGE, RING, USERDEFINED, NOTDEFINED;
	///	END_TYPE;
	/// Enumeration defining the role of a reinforcing bar in a structural sense.
	/// </summary>
	public class IfcReinforcingBarRoleEnum : IFCBasicObject
	{
		/// <summary>
		/// C'tor
		/// </summary>
		public IfcReinforcingBarRoleEnum(int index = -1) : base(index)
		{
			// Starts as EMPTY_STRING so that an instance whose value token is never read, or does
			// not match any case, still holds a defined member rather than MAIN, the enum's zero
			// value.
			this.Value = IfcReinforcingBarRoleEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// c'tor by IFCObjectReference
		/// </summary>
		public IfcReinforcingBarRoleEnum(IFCObjectReference objectReference) : base(objectReference)
		{
			this.Value = IfcReinforcingBarRoleEnumEnum.EMPTY_STRING;
		}

		/// <summary>
		/// c'tor with enum type name
		/// </summary>
		/// <param name="enumTypeName">The specified enum type name</param>
		/// <param name="index">The index for this object</param>
		public IfcReinforcingBarRoleEnum(String enumTypeName, int index = -1) : base(index)
		{
			this.Value = String2EnumType(enumTypeName);
		}

		/// <summary>
		/// EMPTY_STRING is an extra member beyond the schema list; String2EnumType returns it for
		/// any unmatched text, and EnumType2String turns it into an empty string.
		/// </summary>
		public enum IfcReinforcingBarRoleEnumEnum
		{
			MAIN, SHEAR, LIGATURE, STUD, PUNCHING, EDGE, RING, USERDEFINED, NOTDEFINED,
			EMPTY_STRING
		}

		public IfcReinforcingBarRoleEnumEnum Value { get; set; }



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

			// Reads exactly one token after whatever the base call consumed, and advances position
			// past it.
			this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcReinforcingBarRoleEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
			IfcReinforcingBarRoleEnum _IfcReinforcingBarRoleEnum = new IfcReinforcingBarRoleEnum(index);

			String raw = entityTokens[position].EntityTokenBuffer;
			String type = IFCDataTransformation.GetType(raw);
			// The typed form consumes two tokens: the type token and the list that follows it,
			// whose children are parsed from index zero.
			if (type == "IFCREINFORCINGBARROLEENUM")
			{
				position++;
				IFCEntityTokenList child = (entityTokens[position] as IFCEntityTokenList);
				if (child == null)
				{
					return null;
				}
				int start = 0;
				_IfcReinforcingBarRoleEnum.GenerateMembersFromEntityTokens(child.Children, ref start);
				position++;
			}
			else
			{
				int reference = IFCDataTransformation.GetReferenceIndex(raw);
				if (reference >= 0)
				{
					position++;
					// The returned placeholder keeps EMPTY_STRING as its value; only its reference
					// index is set.
					return new IfcReinforcingBarRoleEnum(new IFCObjectReference(reference));
				}

				// Any other token is taken as the bare value at the caller's position, which
				// GenerateMembersFromEntityTokens advances.
				_IfcReinforcingBarRoleEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return _IfcReinforcingBarRoleEnum;
		}

		public static IfcReinforcingBarRoleEnumEnum String2EnumType(String enumTypeName)
		{
			IfcReinforcingBarRoleEnumEnum _enumType = IfcReinforcingBarRoleEnumEnum.EMPTY_STRING;

			if (!String.IsNullOrEmpty(enumTypeName))
			{
				// Trimming and upper-casing make matching case-insensitive: " .main. " becomes
				// ".MAIN." and maps to MAIN, but a name without the surrounding dots, such as
				// "MAIN", still falls to the default. Null skips this step and also reaches the
				// default.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}

			switch (enumTypeName)
			{
				case ".MAIN.":
					_enumType = IfcReinforcingBarRoleEnumEnum.MAIN;
					break;
				case ".SHEAR.":
					_enumType = IfcReinforcingBarRoleEnumEnum.SHEAR;
					break;
				case ".LIGATURE.":
					_enumType = IfcReinforcingBarRoleEnumEnum.LIGATURE;
					break;
				case ".STUD.":
					_enumType = IfcReinforcingBarRoleEnumEnum.STUD;
					break;
				case ".PUNCHING.":
					_enumType = IfcReinforcingBarRoleEnumEnum.PUNCHING;
					break;
				case ".EDGE.":
					_enumType = IfcReinforcingBarRoleEnumEnum.EDGE;
					break;
				case ".RING.":
					_enumType = IfcReinforcingBarRoleEnumEnum.RING;
					break;
				case ".USERDEFINED.":
					_enumType = IfcReinforcingBarRoleEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					_enumType = IfcReinforcingBarRoleEnumEnum.NOTDEFINED;
					break;

				default:
					_enumType = IfcReinforcingBarRoleEnumEnum.EMPTY_STRING;
					break;
			}

			return _enumType;
		}

		public static String EnumType2String(IfcReinforcingBarRoleEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcReinforcingBarRoleEnumEnum.EMPTY_STRING)
			{
				return String.Empty;
			}

			String _enumName = ".";
			// Enum.GetName returns the member name, so SHEAR becomes ".SHEAR.", the form that
			// String2EnumType accepts.
			_enumName += Enum.GetName(typeof(IfcReinforcingBarRoleEnumEnum), enumTypeConstant);
			_enumName += ".";

			return _enumName;
		}
	}
}
