/*
 * Converts between the dotted enumeration tokens of an IFC time-series schedule type and a C# enum
 * value stored in Value. The static factory reads a bare enumeration token straight from the
 * stream, or a typed wrapper whose single child is the token, or returns a reference placeholder
 * when the token carries an instance reference. String2EnumType and EnumType2String map the two
 * forms, and EMPTY_STRING marks any text that does not match a member.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcTimeSeriesScheduleTypeEnum : IFCBasicObject
    {

        #region Enum defined data types
			/// <summary><para>This enum type is used to define the names of the different type definitions of enum features in the IFC.  Types are: ANNUAL, MONTHLY, WEEKLY, DAILY, USERDEFINED, NOTDEFINED</para></summary>
			public enum IfcTimeSeriesScheduleTypeEnumEnum{ANNUAL, MONTHLY, WEEKLY, DAILY, USERDEFINED, NOTDEFINED, EMPTY_STRING};

			/// <summary>
			/// Defaults to EMPTY_STRING in the index and reference constructors, so an unparsed
			/// instance reads as no value.
			/// </summary>
			public IfcTimeSeriesScheduleTypeEnumEnum Value { get; set; }


		#endregion


        #region Constructors
			public IfcTimeSeriesScheduleTypeEnum (int index = -1) : base (index) { Value  = IfcTimeSeriesScheduleTypeEnumEnum.EMPTY_STRING; }
			public IfcTimeSeriesScheduleTypeEnum (IFCObjectReference objectReference) : base(objectReference) { Value = IfcTimeSeriesScheduleTypeEnumEnum.EMPTY_STRING; }
            /// <summary>
            /// The text goes through String2EnumType, so an unknown or empty name yields
            /// EMPTY_STRING.
            /// </summary>
            public IfcTimeSeriesScheduleTypeEnum (string enumTypeName, int index = -1) : base (index) { Value = String2EnumType(enumTypeName); }
		
		#endregion


		#region Wrapper methods from the base class
           	protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
			{
				if (entityTokens == null) { return; }
				base.GenerateMembersFromEntityTokens(entityTokens, ref position);
				
				// Reads exactly one token after the base attributes and advances position past it.
				string enumTypeName = entityTokens[position++].EntityTokenBuffer;
                Value = String2EnumType(enumTypeName);
			}
			
			public static IFCBasicObject GenerateIfcTimeSeriesScheduleTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
			{
				if (entityTokens == null || position >= entityTokens.Count) { return null; }
				if (entityTokens[position].IsOptional())
				{
					position++;
					return null;
				} 
				IfcTimeSeriesScheduleTypeEnum retStruct = new IfcTimeSeriesScheduleTypeEnum(index);
				string firstToken = entityTokens[position].EntityTokenBuffer;
				string typeStr = IFCDataTransformation.GetType(firstToken);
				// For the typed form, the parenthesised list after the type name holds the enum
				// token, which is parsed from child index 0, and position then skips past the
				// list.
				if(typeStr == "IFCTIMESERIESSCHEDULETYPEENUM")
				{
					position++;
					IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
					if (list == null) { return null; }
					int count = 0;
					retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
					position++;
				}
				else
				{
					int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
					if(referenceIndex >= 0)
					{
						position++;
						return new IfcTimeSeriesScheduleTypeEnum(new IFCObjectReference(referenceIndex));
					}
					// When the token is neither the type name nor a reference, it is taken as the
					// enum text itself and consumed through the member parser.
					retStruct.GenerateMembersFromEntityTokens(entityTokens, ref position);
				}
				return retStruct;
			}

        #endregion

        #region Internal methods
        /// <summary><para>This method translates a string into an enumerated type value.</para></summary>
        public static IfcTimeSeriesScheduleTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcTimeSeriesScheduleTypeEnumEnum enumTypeConstant;
			// Trimming and upper-casing only apply to non-empty text; e.g. " .weekly. " becomes
			// ".WEEKLY." and maps to WEEKLY, while null falls through to the default branch.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
			    case ".ANNUAL.":
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.ANNUAL;
					break;
				case ".MONTHLY.":
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.MONTHLY;
					break;
				case ".WEEKLY.":
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.WEEKLY;
					break;
				case ".DAILY.":
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.DAILY;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.NOTDEFINED;
					break;
				// Any text without the surrounding dots, or not a listed member, maps to
				// EMPTY_STRING.
				default:
					enumTypeConstant = IfcTimeSeriesScheduleTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumTypeConstant;
		}

		/// <summary><para>This method translates an enumerated type value into a string.</para></summary>
		public static string EnumType2String(IfcTimeSeriesScheduleTypeEnumEnum enumTypeConstant)
		{
			// EMPTY_STRING gives an empty string, while every other member is wrapped in dots,
			// e.g. DAILY gives ".DAILY.", which String2EnumType maps back to DAILY.
			if (enumTypeConstant == IfcTimeSeriesScheduleTypeEnumEnum.EMPTY_STRING) { return string.Empty; }
			string enumTypeName = "." + System.Enum.GetName(typeof(IfcTimeSeriesScheduleTypeEnumEnum), enumTypeConstant)+ ".";
			return enumTypeName;
		}
		#endregion
	}
}
