/*
 * Holds one compressor-type enumeration value and converts between its period-delimited token text
 * and the nested enum. The static parser works on a token list with a shared cursor. It skips an
 * optional token, returns a reference-only object for a reference token, or reads the value from a
 * typed wrapper's child list or directly at the cursor. String2EnumType and EnumType2String
 * round-trip every named constant, and EMPTY_STRING stands for text that matches none.
 */
namespace Mirilix.IFC
{
	public class IfcCompressorTypeEnum : Mirilix.IFC.Base.IFCBasicObject
	{
		/// <summary>
		/// EMPTY_STRING is the fallback for null, empty or unrecognised text, and EnumType2String
		/// writes it back as an empty string rather than a period-wrapped name.
		/// </summary>
		public enum IfcCompressorTypeEnumEnum
		{
			DYNAMIC,
			RECIPROCATING,
			ROTARY,
			SCROLL,
			TROCHOIDAL,
			SINGLESTAGE,
			BOOSTER,
			OPENTYPE,
			HERMETIC,
			SEMIHERMETIC,
			WELDEDSHELLHERMETIC,
			ROLLINGPISTON,
			ROTARYVANE,
			SINGLESCREW,
			TWINSCREW,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
		}

		public IfcCompressorTypeEnumEnum Value
		{
			get; set;
		}

		public IfcCompressorTypeEnum(int index = (-1)) : base(index)
		{
			Value = IfcCompressorTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCompressorTypeEnum(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference)
		{
			// A reference-only object carries no value of its own, so Value stays EMPTY_STRING
			// until the owner swaps the object for the resolved one.
			Value = IfcCompressorTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCompressorTypeEnum(string enumTypeName, int index = (-1)) : base(index)
		{
			Value = String2EnumType(enumTypeName);
		}

		/// <summary>
		/// Reads exactly one token after the base members and moves the cursor past it; the text
		/// must keep its periods, so a bare ROTARY gives EMPTY_STRING.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// Returns null without moving the cursor when the list is null or already used up. An
		/// optional token or a reference token is consumed as one token.
		/// </summary>
		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCompressorTypeEnumFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = (-1))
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
					IfcCompressorTypeEnum ifcCompressorTypeEnum = new IfcCompressorTypeEnum(index);
					string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
					string type = IFCDataTransformation.GetType(entityTokenBuffer);
					// Typed form: the type-name token is followed by a token list whose children
					// hold the value. The children are read with their own cursor from 0, and the
					// outer cursor then steps over the list, moving two tokens in all. If the next
					// token is not a list, null is returned and only the type token has been
					// consumed.
					if (type == "IFCCOMPRESSORTYPEENUM")
					{
						position++;
						IFCEntityTokenList iFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
						if (iFCEntityTokenList == null)
						{
							return null;
						}
						int position2 = 0;
						ifcCompressorTypeEnum.GenerateMembersFromEntityTokens(iFCEntityTokenList.Children, ref position2);
						position++;
					}
					else
					{
						int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
						if (referenceIndex >= 0)
						{
							position++;
							return new IfcCompressorTypeEnum(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
						}
						// Neither typed nor a reference, so the value is read in place and the
						// shared cursor ends past it.
						ifcCompressorTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
					}
					result = ifcCompressorTypeEnum;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		public static IfcCompressorTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcCompressorTypeEnumEnum result = IfcCompressorTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Example: " .rotary. " trims to ".rotary.", uppercases to ".ROTARY." and matches
				// ROTARY. Null or empty text skips this step and falls to the default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			switch (enumTypeName)
			{
			default:
				result = IfcCompressorTypeEnumEnum.EMPTY_STRING;
				break;
			case ".DYNAMIC.":
				result = IfcCompressorTypeEnumEnum.DYNAMIC;
				break;
			case ".RECIPROCATING.":
				result = IfcCompressorTypeEnumEnum.RECIPROCATING;
				break;
			case ".ROTARY.":
				result = IfcCompressorTypeEnumEnum.ROTARY;
				break;
			case ".SCROLL.":
				result = IfcCompressorTypeEnumEnum.SCROLL;
				break;
			case ".TROCHOIDAL.":
				result = IfcCompressorTypeEnumEnum.TROCHOIDAL;
				break;
			case ".SINGLESTAGE.":
				result = IfcCompressorTypeEnumEnum.SINGLESTAGE;
				break;
			case ".BOOSTER.":
				result = IfcCompressorTypeEnumEnum.BOOSTER;
				break;
			case ".OPENTYPE.":
				result = IfcCompressorTypeEnumEnum.OPENTYPE;
				break;
			case ".HERMETIC.":
				result = IfcCompressorTypeEnumEnum.HERMETIC;
				break;
			case ".SEMIHERMETIC.":
				result = IfcCompressorTypeEnumEnum.SEMIHERMETIC;
				break;
			case ".WELDEDSHELLHERMETIC.":
				result = IfcCompressorTypeEnumEnum.WELDEDSHELLHERMETIC;
				break;
			case ".ROLLINGPISTON.":
				result = IfcCompressorTypeEnumEnum.ROLLINGPISTON;
				break;
			case ".ROTARYVANE.":
				result = IfcCompressorTypeEnumEnum.ROTARYVANE;
				break;
			case ".SINGLESCREW.":
				result = IfcCompressorTypeEnumEnum.SINGLESCREW;
				break;
			case ".TWINSCREW.":
				result = IfcCompressorTypeEnumEnum.TWINSCREW;
				break;
			case ".USERDEFINED.":
				result = IfcCompressorTypeEnumEnum.USERDEFINED;
				break;
			case ".NOTDEFINED.":
				result = IfcCompressorTypeEnumEnum.NOTDEFINED;
				break;
			}
			return result;
		}

		public static string EnumType2String(IfcCompressorTypeEnumEnum enumTypeConstant)
		{
			string result;
			if (enumTypeConstant != IfcCompressorTypeEnumEnum.EMPTY_STRING)
			{
				// Example: TWINSCREW gives ".TWINSCREW.", the same text String2EnumType accepts,
				// so the two methods round-trip.
				result = "." + System.Enum.GetName(typeof(IfcCompressorTypeEnumEnum), enumTypeConstant) + ".";
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
	}
}
