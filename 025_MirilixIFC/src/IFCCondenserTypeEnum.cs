/*
 * Holds one condenser-type enumeration value and maps it to and from the period-delimited text
 * used in the token stream. Parsing moves one shared cursor. An optional token is skipped, a
 * reference token yields an object that records only the reference index, a typed wrapper is
 * unpacked from its child list, and anything else is read as the enumeration text itself. The two
 * static converters round-trip each named constant, with EMPTY_STRING for unmatched text.
 */
namespace Mirilix.IFC
{
	public class IfcCondenserTypeEnum : Mirilix.IFC.Base.IFCBasicObject
	{
		public enum IfcCondenserTypeEnumEnum
		{
			WATERCOOLEDSHELLTUBE,
			WATERCOOLEDSHELLCOIL,
			WATERCOOLEDTUBEINTUBE,
			WATERCOOLEDBRAZEDPLATE,
			AIRCOOLED,
			EVAPORATIVECOOLED,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// This is the fallback for null, empty or unknown text, and EnumType2String writes it
			/// as an empty string.
			/// </summary>
			EMPTY_STRING
		}

		public IfcCondenserTypeEnumEnum Value
		{
			get; set;
		}

		public IfcCondenserTypeEnum(int index = (-1)) : base(index)
		{
			Value = IfcCondenserTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCondenserTypeEnum(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
			// A reference-only object keeps EMPTY_STRING, since the real value is looked up later
			// by its reference index.
			Value = IfcCondenserTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCondenserTypeEnum(string enumTypeName, int index = (-1)) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Consumes one token after the base members; the text must include the surrounding
			// periods to match a constant.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCondenserTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
		{
			Mirilix.IFC.Base.IFCBasicObject result;
			if (entityTokens != null && position < entityTokens.Count)
			{
				if (entityTokens[position].IsOptional())
				{
					position++;
					result = null;
				}
				else
				{
					IfcCondenserTypeEnum ifcCondenserTypeEnum = new IfcCondenserTypeEnum(index);
					string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
					string type = IFCDataTransformation.GetType(entityTokenBuffer);
					// Typed wrapper: step over the type name, read the value from the following
					// list with a local cursor starting at 0, then step over the list. If no list
					// follows, null is returned after consuming only the type token.
					if (type == "IFCCONDENSERTYPEENUM")
					{
						position++;
						IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
						if (iFCEntityTokenList == null)
						{
							return null;
						}
						int position2 = 0;
						ifcCondenserTypeEnum.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcCondenserTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
						}
						// Plain enumeration text at the cursor is read directly, and the cursor
						// ends past it.
						ifcCondenserTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
					}
					result = ifcCondenserTypeEnum;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static IfcCondenserTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcCondenserTypeEnumEnum result = IfcCondenserTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Example: ".aircooled." becomes ".AIRCOOLED." and maps to AIRCOOLED, while
				// "AIRCOOLED" without periods maps to EMPTY_STRING.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			switch (enumTypeName)
			{
			default:
				result = IfcCondenserTypeEnumEnum.EMPTY_STRING;
				break;
			case ".WATERCOOLEDSHELLTUBE.":
				result = IfcCondenserTypeEnumEnum.WATERCOOLEDSHELLTUBE;
				break;
			case ".WATERCOOLEDSHELLCOIL.":
				result = IfcCondenserTypeEnumEnum.WATERCOOLEDSHELLCOIL;
				break;
			case ".WATERCOOLEDTUBEINTUBE.":
				result = IfcCondenserTypeEnumEnum.WATERCOOLEDTUBEINTUBE;
				break;
			case ".WATERCOOLEDBRAZEDPLATE.":
				result = IfcCondenserTypeEnumEnum.WATERCOOLEDBRAZEDPLATE;
				break;
			case ".AIRCOOLED.":
				result = IfcCondenserTypeEnumEnum.AIRCOOLED;
				break;
			case ".EVAPORATIVECOOLED.":
				result = IfcCondenserTypeEnumEnum.EVAPORATIVECOOLED;
				break;
			case ".USERDEFINED.":
				result = IfcCondenserTypeEnumEnum.USERDEFINED;
				break;
			case ".NOTDEFINED.":
				result = IfcCondenserTypeEnumEnum.NOTDEFINED;
				break;
			}
			return result;
		}

		public static string EnumType2String(IfcCondenserTypeEnumEnum enumTypeConstant)
		{
			string result;
			if (enumTypeConstant != IfcCondenserTypeEnumEnum.EMPTY_STRING)
			{
				// Example: NOTDEFINED becomes ".NOTDEFINED.", which String2EnumType maps back to
				// NOTDEFINED.
				result = "." + System.Enum.GetName(typeof(IfcCondenserTypeEnumEnum), enumTypeConstant) + ".";
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
	}
}
