/*
 * Holds one analysis-model-type enumeration value read from an entity token stream and converts it
 * to and from its dotted text form. The static factory looks at the token at the current position
 * and either skips an optional marker, builds a reference placeholder, or parses a value;
 * GenerateMembersFromEntityTokens lets the base class consume its tokens first and then reads the
 * single enumeration token. String2EnumType and EnumType2String are the two directions of the text
 * mapping, with EMPTY_STRING standing for an unset or unrecognized value.
 */
using System;
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	/// <summary>
	/// The IfcAnalysisModelType enumeration is used to define the general process of representing the load paths through the structural system and to determine how the loads and actions are transprted through the model. For structrul analysis models which are compristed of 1D, 2D or 3D elements, the analysis model type defines how the load is transferred through the model.
	/// </summary>
	public class IfcAnalysisModelTypeEnum : IFCBasicObject
	{
		#region Variables

		public enum IfcAnalysisModelTypeEnumEnum
		{
			IN_PLANE_LOADING_2D,
			OUT_PLANE_LOADING_2D,
			LOADING_3D,
			USERDEFINED,
			NOTDEFINED,
			/// <summary>
			/// Sentinel for no value: every constructor without a name starts here, unmatched text
			/// maps here, and EnumType2String turns it into an empty string.
			/// </summary>
			EMPTY_STRING
		}
		/// <summary>
		/// The enumeration value
		/// </summary>
		/// <value>
		/// IfcAnalysisModelTypeEnumEnum
		/// </value>
		public IfcAnalysisModelTypeEnumEnum Value { get; set; }
		#endregion

		#region Constructors

		public IfcAnalysisModelTypeEnum(int index = INVALID_INDEX)
			: base(index)
		{
			Value = IfcAnalysisModelTypeEnumEnum.EMPTY_STRING;
		}

		public IfcAnalysisModelTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
			Value = IfcAnalysisModelTypeEnumEnum.EMPTY_STRING;
		}
		
		// for default value from schema
		public IfcAnalysisModelTypeEnum(string enumTypeName, int index = INVALID_INDEX)
			: base(index)
		{
			// The name must be in dotted form to match, so ".NOTDEFINED." gives NOTDEFINED while a
			// bare "NOTDEFINED" gives EMPTY_STRING.
			Value = String2EnumType(enumTypeName);
		}

		#endregion

		#region Private IFC Stream Parsing Codes

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null) { return; }
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Exactly one token is read after the base members, and position is advanced past it.
			Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static IFCBasicObject GenerateIfcAnalysisModelTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
		{
			if (entityTokens == null || position >= entityTokens.Count) { return null; }
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
			IfcAnalysisModelTypeEnum ifcEntity = new IfcAnalysisModelTypeEnum(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityTokenBuffer);
			// Typed form: the type token is followed by a token list whose children are parsed
			// with a counter starting at zero, and position ends past both; if the next token is
			// not a list, null is returned with position moved only past the type token.
			if (entityType == "IFCANALYSISMODELTYPEENUM")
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
                if (refIdx >= 0)
                {
                    position++;
                    return new IfcAnalysisModelTypeEnum(new IFCObjectReference(refIdx));
                }
				// Neither typed nor a reference: the value is read from the outer list at the
				// current position, and that parse advances position itself.
				ifcEntity.GenerateMembersFromEntityTokens(entityTokens, ref position);
				return ifcEntity;
			}
		}
        #endregion

        #region utility functions

        public static IfcAnalysisModelTypeEnumEnum String2EnumType(string enumTypeName)
		{
			IfcAnalysisModelTypeEnumEnum enumTypeConstant = IfcAnalysisModelTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
			{
				// Normalizing lets " .loading_3d. " match ".LOADING_3D."; null or empty text skips
				// this step and falls through the switch to the default.
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			}
			switch (enumTypeName)
			{
				case ".IN_PLANE_LOADING_2D.": enumTypeConstant = IfcAnalysisModelTypeEnumEnum.IN_PLANE_LOADING_2D; break;
				case ".OUT_PLANE_LOADING_2D.": enumTypeConstant = IfcAnalysisModelTypeEnumEnum.OUT_PLANE_LOADING_2D; break;
				case ".LOADING_3D.": enumTypeConstant = IfcAnalysisModelTypeEnumEnum.LOADING_3D; break;
				case ".USERDEFINED.": enumTypeConstant = IfcAnalysisModelTypeEnumEnum.USERDEFINED; break;
				case ".NOTDEFINED.": enumTypeConstant = IfcAnalysisModelTypeEnumEnum.NOTDEFINED; break;
				default: enumTypeConstant = IfcAnalysisModelTypeEnumEnum.EMPTY_STRING; break;
			}
			return enumTypeConstant;
		}

		public static string EnumType2String(IfcAnalysisModelTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcAnalysisModelTypeEnumEnum.EMPTY_STRING)
			{
				return string.Empty;
			}
			// Inverse of String2EnumType for each named member except EMPTY_STRING, e.g.
			// LOADING_3D becomes ".LOADING_3D.".
			string enumTypeName = "." + Enum.GetName(typeof(IfcAnalysisModelTypeEnumEnum), enumTypeConstant) + ".";
			return enumTypeName;
		}

		#endregion
	}
}
