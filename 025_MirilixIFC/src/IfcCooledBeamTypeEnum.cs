/*
 * Holds one cooled beam type value and converts between dotted enumeration text such as ".ACTIVE."
 * and the nested enum. The static generator handles four token forms in turn: an optional marker,
 * a named entity followed by its argument list, a reference number, and a bare enumeration token
 * read in place. EMPTY_STRING stands for both an unset value and any text the switch does not
 * recognise, and EnumType2String turns it back into an empty string.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCooledBeamTypeEnum : Mirilix.IFC.Base.IFCBasicObject
	{
        public IfcCooledBeamTypeEnum.IfcCooledBeamTypeEnumEnum Value { get; set; }
		public IfcCooledBeamTypeEnum(int index = -1)
			: base(index)
		{
            Value = IfcCooledBeamTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCooledBeamTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
            Value = IfcCooledBeamTypeEnumEnum.EMPTY_STRING;
		}

        public IfcCooledBeamTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Consumes exactly one token after the base members; unrecognised text yields
            // EMPTY_STRING instead of an error.
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCooledBeamTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if ((null == entityTokens) || (position >= entityTokens.Count))
				return null;
			if (entityTokens[position].IsOptional())
			{
				position += 1;
				return null;
			}
			// Created before the type check so the bare-token branch below can fill it in place.
			IfcCooledBeamTypeEnum newObject = new IfcCooledBeamTypeEnum(index);
			string entityName = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityName);
			if ("IFCCOOLEDBEAMTYPEENUM" == entityType)
			{
				position += 1;
                IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (null == entityList)
					return null;
				
				int Position = 0;
				newObject.GenerateMembersFromEntityTokens(entityList.Children, ref Position);
				// The list was parsed with its own cursor, so the outer position moves past it as
				// a single token.
				position += 1;
			}
			else
			{
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					return new IfcCooledBeamTypeEnum(new IFCObjectReference(referenceNumber));
				}
				// Bare-token case: the current token, for example ".PASSIVE.", is read directly
				// from the outer list and position advances by one.
				newObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return newObject;
		}

        public enum IfcCooledBeamTypeEnumEnum	{
			ACTIVE,
			PASSIVE,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
		}

		public static IfcCooledBeamTypeEnumEnum String2EnumType(string enumTypeName)
		{
			var enumType = IfcCooledBeamTypeEnumEnum.EMPTY_STRING;
			// Trimming and upper-casing make " .active. " match ".ACTIVE."; a null or empty
			// argument skips this step and falls to the default case.
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			switch (enumTypeName)
			{
				case ".ACTIVE.":
					enumType = IfcCooledBeamTypeEnumEnum.ACTIVE;
					break;
				case ".PASSIVE.":
					enumType = IfcCooledBeamTypeEnumEnum.PASSIVE;
					break;
				case ".USERDEFINED.":
					enumType = IfcCooledBeamTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumType = IfcCooledBeamTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumType = IfcCooledBeamTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumType;
		}

        public static string EnumType2String(IfcCooledBeamTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcCooledBeamTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			string value = "." + IfcCooledBeamTypeEnumEnum.GetName(typeof(IfcCooledBeamTypeEnumEnum), enumTypeConstant) + ".";
			return value;
		}

	}
}
