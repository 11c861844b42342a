/*
 * Wraps one predefined heat exchanger kind as an enum value and converts it to and from dotted
 * tokens such as ".PLATE.". The static generator accepts three forms: the typed form (type name
 * followed by a token list holding the value), a reference token, or a bare dotted token. The
 * typed and bare forms go through GenerateMembersFromEntityTokens, which reads one token through
 * String2EnumType. EMPTY_STRING stands for unset or unrecognised text and EnumType2String writes
 * it as an empty string, so every named constant round-trips between the two converters.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHeatExchangerTypeEnum : IFCBasicObject
	{
	    public enum IfcHeatExchangerTypeEnumEnum
        {
            PLATE,
            SHELLANDTUBE,
            USERDEFINED,
            NOTDEFINED,
            EMPTY_STRING // the EMPTY_STRING must be at the end of enum item list
        }

        /// <summary>
        /// The index and reference constructors set this to EMPTY_STRING, so an object created from
        /// a reference reads as unset.
        /// </summary>
        public IfcHeatExchangerTypeEnumEnum Value { get; set; }

        public IfcHeatExchangerTypeEnum(Int32 index = -1) : base(index)
		{
		    Value = IfcHeatExchangerTypeEnumEnum.EMPTY_STRING;
		}
		public IfcHeatExchangerTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
		    Value = IfcHeatExchangerTypeEnumEnum.EMPTY_STRING;
		}
        /// <summary>
        /// Builds the value directly from dotted text; for example, ".shellandtube." gives
        /// SHELLANDTUBE.
        /// </summary>
        public IfcHeatExchangerTypeEnum(String enumTypeName, Int32 index = -1) : base(index) 
		{
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Reads exactly one token after the inherited members. Unknown text becomes
			// EMPTY_STRING instead of raising an error.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcHeatExchangerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

		    var oIfcHeatExchangerTypeEnum = new IfcHeatExchangerTypeEnum(index);
			String sToken = entityTokens[position].EntityTokenBuffer;
			String type = IFCDataTransformation.GetType(sToken);
			// Typed form: the name token is skipped, the value is read from the children of the
			// following list, and then the list itself is skipped.
			if (type == "IFCHEATEXCHANGERTYPEENUM")
			{
				position++;

				// A type name not followed by a list returns null, with position already one past
				// the name.
				IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
				if (oIFCEntityTokenList == null)
					return null;

				int iInternalPosition = 0;
				oIfcHeatExchangerTypeEnum.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);

				position++;
			}
			else
			{
				// A non-negative index means a reference; the returned object holds only the
				// reference and its Value stays EMPTY_STRING.
				Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
				if (iReferenceIndex >= 0)
				{
					position++;
					return new IfcHeatExchangerTypeEnum(new IFCObjectReference(iReferenceIndex));
				}

				// Neither typed nor a reference: the current token itself is read as the dotted
				// value, so ".NOTDEFINED." gives NOTDEFINED.
				oIfcHeatExchangerTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}

			return oIfcHeatExchangerTypeEnum;
		}

        public static IfcHeatExchangerTypeEnumEnum String2EnumType(String enumTypeName)
        {
            var enumTypeConstant = IfcHeatExchangerTypeEnumEnum.EMPTY_STRING;
            // Null or empty text skips normalisation and falls to the default case, giving
            // EMPTY_STRING. Otherwise " .plate. " becomes ".PLATE." and matches PLATE.
            if (!String.IsNullOrEmpty(enumTypeName))
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();
            // Cases include the surrounding dots, so "PLATE" without them maps to EMPTY_STRING.
            switch (enumTypeName)
            {
                case ".PLATE.":
                    enumTypeConstant = IfcHeatExchangerTypeEnumEnum.PLATE;
                    break;
                case ".SHELLANDTUBE.":
                    enumTypeConstant = IfcHeatExchangerTypeEnumEnum.SHELLANDTUBE;
                    break;
                case ".USERDEFINED.":
                    enumTypeConstant = IfcHeatExchangerTypeEnumEnum.USERDEFINED;
                    break;
                case ".NOTDEFINED.":
                    enumTypeConstant = IfcHeatExchangerTypeEnumEnum.NOTDEFINED;
                    break;
                default:
                    enumTypeConstant = IfcHeatExchangerTypeEnumEnum.EMPTY_STRING;
                    break;
            }
            return enumTypeConstant;
        }

        /// <summary>
        /// Inverse of String2EnumType for the named constants; EMPTY_STRING gives an empty string
        /// rather than dotted text.
        /// </summary>
        public static String EnumType2String(IfcHeatExchangerTypeEnumEnum enumTypeConstant)
        {
            if (enumTypeConstant == IfcHeatExchangerTypeEnumEnum.EMPTY_STRING)
                return String.Empty;

            // Enum.GetName returns the constant's identifier, so USERDEFINED is written as
            // ".USERDEFINED.".
            String str = '.' + Enum.GetName(typeof(IfcHeatExchangerTypeEnumEnum), enumTypeConstant) + '.';
            return str;
        }
    }
}
