/*
 * Wraps one predefined humidifier kind as an enum value and converts it to and from dotted tokens
 * such as ".STEAMINJECTION.". The static generator accepts three forms: the typed form (type name
 * followed by a list holding the value), a reference token, or a bare dotted token. The typed and
 * bare forms both call GenerateMembersFromEntityTokens, which maps a single token through
 * String2EnumType. EMPTY_STRING marks unset or unrecognised text, and EnumType2String writes it as
 * an empty string, so all fifteen named constants round-trip between the two converters.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHumidifierTypeEnum : IFCBasicObject
	{
	    /// <summary>
	    /// Each named constant matches one case in String2EnumType. A constant added here without a
	    /// matching case would be written by EnumType2String but read back as EMPTY_STRING.
	    /// </summary>
	    public enum IfcHumidifierTypeEnumEnum
        {
            STEAMINJECTION,
            ADIABATICAIRWASHER,
            ADIABATICPAN,
            ADIABATICWETTEDELEMENT,
            ADIABATICATOMIZING,
            ADIABATICULTRASONIC,
            ADIABATICRIGIDMEDIA,
            ADIABATICCOMPRESSEDAIRNOZZLE,
            ASSISTEDELECTRIC,
            ASSISTEDNATURALGAS,
            ASSISTEDPROPANE,
            ASSISTEDBUTANE,
            ASSISTEDSTEAM,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING // the EMPTY_STRING must be at the end of enum item list
        }

        /// <summary>
        /// Starts as EMPTY_STRING in the index and reference constructors, so a reference-only
        /// object reads as unset.
        /// </summary>
        public IfcHumidifierTypeEnumEnum Value { get; set; }

        public IfcHumidifierTypeEnum(Int32 index = -1) : base(index)
		{
		    Value = IfcHumidifierTypeEnumEnum.EMPTY_STRING;
		}
		public IfcHumidifierTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
		    Value = IfcHumidifierTypeEnumEnum.EMPTY_STRING;
		}
        /// <summary>
        /// Parses dotted text directly; for example, ".assistedsteam." gives ASSISTEDSTEAM.
        /// </summary>
        public IfcHumidifierTypeEnum(String enumTypeName, Int32 index = -1) : base(index) 
		{
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Reads exactly one token after the inherited members. Text outside the known set
			// becomes EMPTY_STRING and is still consumed.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		/// <summary>
		/// Reads one humidifier enum at position and returns a new object, a reference-only object,
		/// or null. Null comes for an optional marker, an exhausted list, or a type name without a
		/// following list.
		/// </summary>
		public static IFCBasicObject GenerateIfcHumidifierTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

		    var oIfcHumidifierTypeEnum = new IfcHumidifierTypeEnum(index);
			String sToken = entityTokens[position].EntityTokenBuffer;
			String type = IFCDataTransformation.GetType(sToken);
			// Typed form: the name token is skipped, the value comes from the children of the
			// following list, and the list is then skipped.
			if (type == "IFCHUMIDIFIERTYPEENUM")
			{
				position++;

				IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
				// No list after the type name gives null, with position one past the name.
				if (oIFCEntityTokenList == null)
					return null;

				int iInternalPosition = 0;
				oIfcHumidifierTypeEnum.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);

				position++;
			}
			else
			{
				// A non-negative index marks a reference; the returned object keeps Value at
				// EMPTY_STRING.
				Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
				if (iReferenceIndex >= 0)
				{
					position++;
					return new IfcHumidifierTypeEnum(new IFCObjectReference(iReferenceIndex));
				}

				// Bare form: the current token itself is the dotted value, so ".ADIABATICPAN."
				// gives ADIABATICPAN.
				oIfcHumidifierTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}

			return oIfcHumidifierTypeEnum;
		}

        /// <summary>
        /// Trims and upper-cases with the invariant culture before matching. For example, "
        /// .adiabaticcompressedairnozzle. " becomes ".ADIABATICCOMPRESSEDAIRNOZZLE." and maps to
        /// ADIABATICCOMPRESSEDAIRNOZZLE.
        /// </summary>
        public static IfcHumidifierTypeEnumEnum String2EnumType(String enumTypeName)
        {
            var enumTypeConstant = IfcHumidifierTypeEnumEnum.EMPTY_STRING;
            // Null or empty input skips normalisation; the switch then falls to the default case
            // and returns EMPTY_STRING.
            if (!String.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // Every case includes the surrounding dots, so "STEAMINJECTION" without them maps to
            // EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".STEAMINJECTION.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.STEAMINJECTION;
                    break;
                case ".ADIABATICAIRWASHER.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICAIRWASHER;
                    break;
                case ".ADIABATICPAN.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICPAN;
                    break;
                case ".ADIABATICWETTEDELEMENT.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICWETTEDELEMENT;
                    break;
                case ".ADIABATICATOMIZING.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICATOMIZING;
                    break;
                case ".ADIABATICULTRASONIC.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICULTRASONIC;
                    break;
                case ".ADIABATICRIGIDMEDIA.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICRIGIDMEDIA;
                    break;
                case ".ADIABATICCOMPRESSEDAIRNOZZLE.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ADIABATICCOMPRESSEDAIRNOZZLE;
                    break;
                case ".ASSISTEDELECTRIC.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ASSISTEDELECTRIC;
                    break;
                case ".ASSISTEDNATURALGAS.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ASSISTEDNATURALGAS;
                    break;
                case ".ASSISTEDPROPANE.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ASSISTEDPROPANE;
                    break;
                case ".ASSISTEDBUTANE.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ASSISTEDBUTANE;
                    break;
                case ".ASSISTEDSTEAM.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.ASSISTEDSTEAM;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.NOTDEFINED;
                    break;
                // The default case covers misspellings, names missing their dots, and null, all
                // giving EMPTY_STRING.
                default:
                    enumTypeConstant = IfcHumidifierTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// Inverse of String2EnumType for the named constants; EMPTY_STRING yields String.Empty
        /// instead of ".EMPTY_STRING.".
        /// </summary>
        public static String EnumType2String(IfcHumidifierTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcHumidifierTypeEnumEnum.EMPTY_STRING)
                return String.Empty;

            // Enum.GetName gives the identifier, so ASSISTEDNATURALGAS is written as
            // ".ASSISTEDNATURALGAS.", which String2EnumType maps back to the same constant.
            String str = '.' + Enum.GetName(typeof(IfcHumidifierTypeEnumEnum), enumTypeConstant) + '.';
            return str;
        }
    }
}
