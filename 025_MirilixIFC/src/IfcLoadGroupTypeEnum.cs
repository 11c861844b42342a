/*
 * Holds one value of the load group type enumeration and converts it to and from the dotted text
 * form used in the token stream. The factory accepts the value bare, wrapped with the type name in
 * a nested list, or as a reference. In each inline case GenerateMembersFromEntityTokens passes the
 * current token text to String2EnumType. EMPTY_STRING stands for no recognised value and is the
 * default of both non-string constructors.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC {
	public class IfcLoadGroupTypeEnum : Mirilix.IFC.Base.IFCBasicObject {
		public IfcLoadGroupTypeEnumEnum Value { get; set; }
		/// <summary>
		/// Member names equal the dotted tokens without their dots, which EnumType2String relies on
		/// through Enum.GetName.
		/// </summary>
		public enum IfcLoadGroupTypeEnumEnum {
			LOAD_GROUP,
			LOAD_CASE,
			LOAD_COMBINATION_GROUP,
			LOAD_COMBINATION,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
		}
		
		public IfcLoadGroupTypeEnum(int index = -1) : base(index) {
			this.Value = IfcLoadGroupTypeEnumEnum.EMPTY_STRING;
		}
		
		public IfcLoadGroupTypeEnum(IFCObjectReference objectReference) : base(objectReference) {
			this.Value = IfcLoadGroupTypeEnumEnum.EMPTY_STRING;
		}
		
		public IfcLoadGroupTypeEnum(string enumTypeName, int index = -1) : base(index) {
			this.Value = String2EnumType(enumTypeName);		
		}
		
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) {
			if (entityTokens == null) return;
			
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// Consumes exactly one token, advancing position by one after reading its text.
			this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}
		
		public static IFCBasicObject GenerateIfcLoadGroupTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) {
			if (entityTokens == null || position >= entityTokens.Count)
				return null;
			
			if (entityTokens[position].IsOptional()) {
				position++;
				return null;
			}
			
			IfcLoadGroupTypeEnum objLoadGroupTypeEnum = new IfcLoadGroupTypeEnum(index);
			string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);
			if (typeStr == "IFCLOADGROUPTYPEENUM") {
				position++;
				IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
				if (children == null)
					return null;
				int innerPosition = 0;
				objLoadGroupTypeEnum.GenerateMembersFromEntityTokens(children.Children, ref innerPosition);
				position++;
			}
			else {
				// A reference returns a placeholder whose Value stays EMPTY_STRING.
				int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
				if (referenceIndex >= 0) {
					position++;
					return new IfcLoadGroupTypeEnum(new IFCObjectReference(referenceIndex));
				}
				else
				objLoadGroupTypeEnum.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return objLoadGroupTypeEnum;
		}
		
		/// <summary>
		/// Matching ignores case and surrounding spaces, so " .load_case. " becomes ".LOAD_CASE."
		/// and maps to LOAD_CASE. Null, empty or unknown text falls to the default branch and gives
		/// EMPTY_STRING.
		/// </summary>
		public static IfcLoadGroupTypeEnumEnum String2EnumType(string enumTypeName) {
			IfcLoadGroupTypeEnumEnum enumTypeConstant = IfcLoadGroupTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName) {
				case ".LOAD_GROUP.":
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.LOAD_GROUP;
					break;
				case ".LOAD_CASE.":
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.LOAD_CASE;
					break;
				case ".LOAD_COMBINATION_GROUP.":
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.LOAD_COMBINATION_GROUP;
					break;
				case ".LOAD_COMBINATION.":
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.LOAD_COMBINATION;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumTypeConstant = IfcLoadGroupTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumTypeConstant;
		}
		
		/// <summary>
		/// The inverse of String2EnumType for every member except EMPTY_STRING, which becomes an
		/// empty string. For example, LOAD_COMBINATION gives ".LOAD_COMBINATION.".
		/// </summary>
		public static string EnumType2String(IfcLoadGroupTypeEnumEnum enumTypeConstant) {
			if (enumTypeConstant == IfcLoadGroupTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			string enumTypeName = "." + Enum.GetName(typeof(IfcLoadGroupTypeEnumEnum), enumTypeConstant) + ".";
			return enumTypeName;
		}
		
	}
}
