/*
 * Holds one flow instrument type value as a token-parsed IFC object and converts it to and from
 * its dotted text form. The static factory reads the value at the caller's position in one of
 * three shapes: a typed wrapper (a name token followed by a token list), a reference token that
 * gives a placeholder, or a bare dotted literal parsed in place. GenerateMembersFromEntityTokens
 * lets the base read first and then reads one token through String2EnumType, which EnumType2String
 * inverts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
namespace Mirilix.IFC
{
    public class IfcFlowInstrumentTypeEnum : IFCBasicObject
    {
		public IfcFlowInstrumentTypeEnumEnum Value { get; set; }
		
		/// <summary>
		/// Value is set explicitly because the enum's default, zero, is PRESSUREGAUGE, which would
		/// otherwise mark an unparsed object as a real gauge.
		/// </summary>
		public IfcFlowInstrumentTypeEnum(int index = -1) : base(index)
        {
			Value = IfcFlowInstrumentTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFlowInstrumentTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
			Value = IfcFlowInstrumentTypeEnumEnum.EMPTY_STRING;
		}

		public IfcFlowInstrumentTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
			Value = String2EnumType(enumTypeName);
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Position moves on by one after the read, so the caller continues at the next
			// attribute.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcFlowInstrumentTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count) return null;
			// The optional marker is consumed, so the caller's position still moves past this
			// attribute.
			if (entityTokens[position].IsOptional())
            {
				position++;
				return null;
			}

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);

            if (type == "IFCFLOWINSTRUMENTTYPEENUM")
            {
				// Skips the type name token. The wrapped value sits in the following token list
				// and is read from that list's own index 0. The list itself is then skipped.
				position++;
				if (!(entityTokens[position] is IFCEntityTokenList entityTokenListSelect)) return null;
				int posSelect = 0;
				IfcFlowInstrumentTypeEnum ifcFlowInstrumentTypeEnum = new IfcFlowInstrumentTypeEnum(index);
				ifcFlowInstrumentTypeEnum.GenerateMembersFromEntityTokens(entityTokenListSelect.Children, ref posSelect);
				position++;
				return ifcFlowInstrumentTypeEnum;
			}

			int idx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
			if (idx >= 0)
            {
				position++;
				// The placeholder holds only the reference index, and its Value stays
				// EMPTY_STRING.
				return new IfcFlowInstrumentTypeEnum(new IFCObjectReference(idx));
			}

			// Here the current token is taken as the literal itself, and
			// GenerateMembersFromEntityTokens advances position.
			IfcFlowInstrumentTypeEnum n_ = new IfcFlowInstrumentTypeEnum(index);
			n_.GenerateMembersFromEntityTokens(entityTokens, ref position);
			return n_;
		}

		public static IfcFlowInstrumentTypeEnumEnum String2EnumType(string enumTypeName)
        {
			IfcFlowInstrumentTypeEnumEnum enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.EMPTY_STRING;
			// Example: " .thermometer. " becomes ".THERMOMETER." and maps to THERMOMETER. Text
			// without the surrounding dots, or null, falls to default.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch(enumTypeName)
            {
				case ".PRESSUREGAUGE.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.PRESSUREGAUGE;
					break;
				case ".THERMOMETER.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.THERMOMETER;
					break;
				case ".AMMETER.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.AMMETER;
					break;
				case ".FREQUENCYMETER.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.FREQUENCYMETER;
					break;
				case ".POWERFACTORMETER.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.POWERFACTORMETER;
					break;
				case ".PHASEANGLEMETER.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.PHASEANGLEMETER;
					break;
				case ".VOLTMETER_PEAK.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.VOLTMETER_PEAK;
					break;
				case ".VOLTMETER_RMS.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.VOLTMETER_RMS;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumTypeConstant = IfcFlowInstrumentTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumTypeConstant;
		}

		public static string EnumType2String(IfcFlowInstrumentTypeEnumEnum enumTypeConstant)
        {
			if (enumTypeConstant == IfcFlowInstrumentTypeEnumEnum.EMPTY_STRING) return string.Empty;
			// Example: VOLTMETER_RMS yields ".VOLTMETER_RMS.", which String2EnumType maps back to
			// VOLTMETER_RMS.
			string s = "." + Enum.GetName(typeof(IfcFlowInstrumentTypeEnumEnum), enumTypeConstant) + ".";
			return s;
		}

		public enum IfcFlowInstrumentTypeEnumEnum
        {
			PRESSUREGAUGE,
			THERMOMETER,
			AMMETER,
			FREQUENCYMETER,
			POWERFACTORMETER,
			PHASEANGLEMETER,
			VOLTMETER_PEAK,
			VOLTMETER_RMS,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Sentinel for an unset or unrecognized value. EnumType2String turns it into an empty
			/// string.
			/// </summary>
			EMPTY_STRING
		}
	}
}
