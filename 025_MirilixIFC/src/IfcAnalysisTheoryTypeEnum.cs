/*
 * Holds one analysis-theory-type enumeration value taken from an entity token stream and maps it
 * between the enum and its dotted text. Parsing starts in the static factory, which returns null
 * for a null or exhausted list or an optional marker, a placeholder for a reference token, and
 * otherwise an object filled by GenerateMembersFromEntityTokens. That method runs the base parsing
 * before consuming one token for the value, which String2EnumType converts; EnumType2String
 * produces the text form again, with EMPTY_STRING meaning nothing is set.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// The IfcAnalysisTheoryType defines the general extend and limitation of the underlaying analysis theories. Different analysis types are provided that define for which analysis criterias they are capable.
	/// </summary>
	public class IfcAnalysisTheoryTypeEnum : IFCBasicObject
	{
		#region Variables

		public enum IfcAnalysisTheoryTypeEnumEnum
		{
			FIRST_ORDER_THEORY,
			SECOND_ORDER_THEORY,
			THIRD_ORDER_THEORY,
			FULL_NONLINEAR_THEORY,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Used as the default by the constructors and as the result for any text that matches
			/// no case, including null.
			/// </summary>
			EMPTY_STRING
		}
		/// <summary>
		/// The enumeration value
		/// </summary>
		/// <value>
		/// IfcAnalysisTheoryTypeEnumEnum
		/// </value>
		public IfcAnalysisTheoryTypeEnumEnum Value { get; set; }
		#endregion

		#region Constructors

		public IfcAnalysisTheoryTypeEnum(int index = INVALID_INDEX)
			: base(index)
		{
			Value = IfcAnalysisTheoryTypeEnumEnum.EMPTY_STRING;
		}

		public IfcAnalysisTheoryTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcAnalysisTheoryTypeEnumEnum.EMPTY_STRING;
		}
		
		// for default value from schema
		public IfcAnalysisTheoryTypeEnum(string enumTypeName, int index = INVALID_INDEX)
			: base(index)
		{
			// Only dotted names match here, e.g. ".SECOND_ORDER_THEORY." yields
			// SECOND_ORDER_THEORY and "SECOND_ORDER_THEORY" without dots yields EMPTY_STRING.
			Value = String2EnumType(enumTypeName);
		}

		#endregion

		#region Private IFC Stream Parsing Codes

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The enumeration token follows the tokens the base consumed, and position is left
			// just past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcAnalysisTheoryTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
		{
			// A null list or a position at the end returns null without moving position; an
			// optional marker is stepped over and also yields null.
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcAnalysisTheoryTypeEnum ifcEntity = new IfcAnalysisTheoryTypeEnum(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
			if (entityType == "IFCANALYSISTHEORYTYPEENUM")
			{
				position++;
				IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
				if (entityTokenList == null) { return null; }
				int newPosition = 0;
				ifcEntity.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
				position++;
                return ifcEntity;
            }
            else
			{
                var refIdx = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                // A reference token yields an object carrying only the reference index, for later
                // resolution; the index argument is not applied to it.
                if (refIdx >= 0)
                {
                    position++;
                    return new IfcAnalysisTheoryTypeEnum(new IFCObjectReference(refIdx));
                }
				// Untyped, non-reference content is parsed from the outer list itself starting at
				// the current position.
				ifcEntity.GenerateMembersFromEntityTokens(entityTokens, ref position);
				return ifcEntity;
			}
		}
        #endregion

        #region utility functions

        public static IfcAnalysisTheoryTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcAnalysisTheoryTypeEnumEnum enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Trimming and upper-casing make " .first_order_theory." equal to
				// ".FIRST_ORDER_THEORY."; null or empty input is left as is and reaches the
				// default case.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			switch (enumTypeName)
			{
				case ".FIRST_ORDER_THEORY.": enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.FIRST_ORDER_THEORY; break;
				case ".SECOND_ORDER_THEORY.": enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.SECOND_ORDER_THEORY; break;
				case ".THIRD_ORDER_THEORY.": enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.THIRD_ORDER_THEORY; break;
				case ".FULL_NONLINEAR_THEORY.": enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.FULL_NONLINEAR_THEORY; break;
				case ".USERDEFINED.": enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.USERDEFINED; break;
				case ".NOTDEFINED.": enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.NOTDEFINED; break;
				default: enumTypeConstant = IfcAnalysisTheoryTypeEnumEnum.EMPTY_STRING; break;
			}
			return enumTypeConstant;
		}

		public static string EnumType2String(IfcAnalysisTheoryTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcAnalysisTheoryTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			// The enum name wrapped in dots, e.g. FULL_NONLINEAR_THEORY becomes
			// ".FULL_NONLINEAR_THEORY.", so String2EnumType reads it back to the same member.
			string enumTypeName = "." + Enum.GetName(typeof(IfcAnalysisTheoryTypeEnumEnum), enumTypeConstant) + ".";
			return enumTypeName;
		}

		#endregion
	}
}
