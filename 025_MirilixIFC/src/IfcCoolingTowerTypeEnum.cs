/*
 * Represents one cooling tower type value and maps dotted enumeration text to the nested enum and
 * back. Values are parsed from a typed entity with an argument list, from a reference token that
 * yields a placeholder, or from a bare enumeration token read where it stands; an optional marker
 * yields null. Any text outside the five known spellings becomes EMPTY_STRING, which prints as an
 * empty string.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcCoolingTowerTypeEnum : Mirilix.IFC.Base.IFCBasicObject
	{
        /// <summary>
        /// Both the index and reference constructors leave this at EMPTY_STRING, so a placeholder
        /// carries no value until resolved.
        /// </summary>
        public IfcCoolingTowerTypeEnum.IfcCoolingTowerTypeEnumEnum Value { get; set; }
		public IfcCoolingTowerTypeEnum(int index = -1)
			: base(index)
		{
            Value = IfcCoolingTowerTypeEnumEnum.EMPTY_STRING;
		}

		public IfcCoolingTowerTypeEnum(IFCObjectReference objectReference)
			: base(objectReference)
		{
            Value = IfcCoolingTowerTypeEnumEnum.EMPTY_STRING;
		}

        public IfcCoolingTowerTypeEnum(string enumTypeName, int index = -1)
            : base(index)
        {
            Value = String2EnumType(enumTypeName);
        }
        
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (null == entityTokens)
				return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The post-increment consumes one token, which the bare-token path relies on to move
            // the caller's position.
            this.Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);
		}

		public static Mirilix.IFC.Base.IFCBasicObject GenerateIfcCoolingTowerTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
		{
			if ((null == entityTokens) || (position >= entityTokens.Count))
				return null;
			if (entityTokens[position].IsOptional())
			{
				position += 1;
				return null;
			}
			IfcCoolingTowerTypeEnum newObject = new IfcCoolingTowerTypeEnum(index);
			string entityName = entityTokens[position].EntityTokenBuffer;
			string entityType = IFCDataTransformation.GetType(entityName);
			// Typed form: skip the name, parse members from the list's children with a separate
			// cursor, then skip the list itself, two tokens in all.
			if ("IFCCOOLINGTOWERTYPEENUM" == entityType)
			{
				position += 1;
                IFCEntityTokenList entityList = entityTokens[position] as IFCEntityTokenList;
				if (null == entityList)
					return null;
				
				int Position = 0;
				newObject.GenerateMembersFromEntityTokens(entityList.Children, ref Position);
				position += 1;
			}
			else
			{
				int referenceNumber = IFCDataTransformation.GetReferenceIndex(entityName);
				if (referenceNumber >= 0)
				{
					position += 1;
					// Reference-only placeholder; the real object is looked up later by the
					// owner's ResolveReferences.
					return new IfcCoolingTowerTypeEnum(new IFCObjectReference(referenceNumber));
				}
				newObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
			}
			return newObject;
		}

        public enum IfcCoolingTowerTypeEnumEnum	{
			NATURALDRAFT,
			MECHANICALINDUCEDDRAFT,
			MECHANICALFORCEDDRAFT,
			USERDEFINED,
			NOTDEFINED,
			EMPTY_STRING
		}

		public static IfcCoolingTowerTypeEnumEnum String2EnumType(string enumTypeName)
		{
			var enumType = IfcCoolingTowerTypeEnumEnum.EMPTY_STRING;
			if (!string.IsNullOrEmpty(enumTypeName))
				enumTypeName = enumTypeName.Trim().ToUpperInvariant();
			// Example: "  .mechanicalforceddraft." trims and upper-cases to
			// ".MECHANICALFORCEDDRAFT." and maps to MECHANICALFORCEDDRAFT.
			switch (enumTypeName)
			{
				case ".NATURALDRAFT.":
					enumType = IfcCoolingTowerTypeEnumEnum.NATURALDRAFT;
					break;
				case ".MECHANICALINDUCEDDRAFT.":
					enumType = IfcCoolingTowerTypeEnumEnum.MECHANICALINDUCEDDRAFT;
					break;
				case ".MECHANICALFORCEDDRAFT.":
					enumType = IfcCoolingTowerTypeEnumEnum.MECHANICALFORCEDDRAFT;
					break;
				case ".USERDEFINED.":
					enumType = IfcCoolingTowerTypeEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumType = IfcCoolingTowerTypeEnumEnum.NOTDEFINED;
					break;
				default:
					enumType = IfcCoolingTowerTypeEnumEnum.EMPTY_STRING;
					break;
			}
			return enumType;
		}

        public static string EnumType2String(IfcCoolingTowerTypeEnumEnum enumTypeConstant)
		{
			if (enumTypeConstant == IfcCoolingTowerTypeEnumEnum.EMPTY_STRING)
				return string.Empty;
			// Enum.GetName gives the member name, so NATURALDRAFT becomes ".NATURALDRAFT.", the
			// same text String2EnumType accepts.
			string value = "." + IfcCoolingTowerTypeEnumEnum.GetName(typeof(IfcCoolingTowerTypeEnumEnum), enumTypeConstant) + ".";
			return value;
		}

	}
}
