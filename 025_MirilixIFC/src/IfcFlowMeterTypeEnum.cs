/*
 * Holds one flow meter type value as a token-parsed IFC object and converts it to and from its
 * dotted text form. The factory accepts a typed wrapper whose value lies in the next token list, a
 * reference token that gives a placeholder, or a bare literal read in place. String2EnumType and
 * EnumType2String are inverses for every member except EMPTY_STRING, which maps to an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
namespace Mirilix.IFC
{
    public class IfcFlowMeterTypeEnum : IFCBasicObject
    {
		public IfcFlowMeterTypeEnumEnum Value { get; set; }
		
		public IfcFlowMeterTypeEnum(int index = -1) : base(index)
        {
			// EMPTY_STRING is set explicitly because the enum's zero value is ELECTRICMETER.
			Value = IfcFlowMeterTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFlowMeterTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
			Value = IfcFlowMeterTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFlowMeterTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Reads exactly one token and moves position past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcFlowMeterTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count) return null;
			// An optional marker gives null but is still consumed, keeping the caller in step.
			if (entityTokens[position].IsOptional())
            {
				position++;
				return null;
			}

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);

            if (type == "IFCFLOWMETERTYPEENUM")
            {
				// Skips the type name token, reads the value from the next list starting at that
				// list's index 0, then skips the list.
				position++;
				if (!(entityTokens[position] is IFCEntityTokenList entityTokenListSelect)) return null;
				int posSelect = 0;
				IfcFlowMeterTypeEnum ifcFlowMeterTypeEnum = new IfcFlowMeterTypeEnum(index);
				ifcFlowMeterTypeEnum.GenerateMembersFromEntityTokens(entityTokenListSelect.Children, ref posSelect);
				position++;
				return ifcFlowMeterTypeEnum;
			}

			int idx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (idx >= 0)
            {
				position++;
				// The placeholder carries only the index, and its Value stays EMPTY_STRING.
				return new IfcFlowMeterTypeEnum(new IFCObjectReference(idx));
			}

			// With no type name and no reference, the current token is the literal and is consumed
			// by GenerateMembersFromEntityTokens.
			IfcFlowMeterTypeEnum n_ = new IfcFlowMeterTypeEnum(index);
			n_.GenerateMembersFromEntityTokens(entityTokens, ref position);
			return n_;
		}

		public static IfcFlowMeterTypeEnumEnum String2EnumType(string enumTypeName)
        {
			IfcFlowMeterTypeEnumEnum enumTypeConstant = IfcFlowMeterTypeEnumEnum.EMPTY_STRING;
			// Example: ".gasmeter. " trims and upper-cases to ".GASMETER." and gives GASMETER.
			// "GASMETER" without dots, or null, gives EMPTY_STRING.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch(enumTypeName)
            {
				case ".ELECTRICMETER.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.ELECTRICMETER;
					break;
				case ".ENERGYMETER.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.ENERGYMETER;
					break;
				case ".FLOWMETER.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.FLOWMETER;
					break;
				case ".GASMETER.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.GASMETER;
					break;
				case ".OILMETER.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.OILMETER;
					break;
				case ".WATERMETER.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.WATERMETER;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumTypeConstant = IfcFlowMeterTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumTypeConstant;
		}

		public static string EnumType2String(IfcFlowMeterTypeEnumEnum enumTypeConstant)
        {
			if (enumTypeConstant == IfcFlowMeterTypeEnumEnum.EMPTY_STRING) return string.Empty;
			// Example: WATERMETER gives ".WATERMETER.", the same form String2EnumType accepts.
			string s = "." + Enum.GetName(typeof(IfcFlowMeterTypeEnumEnum), enumTypeConstant) + ".";
			return s;
		}

		public enum IfcFlowMeterTypeEnumEnum
        {
			ELECTRICMETER,
			ENERGYMETER,
			FLOWMETER,
			GASMETER,
			OILMETER,
			WATERMETER,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
		}
	}
}
