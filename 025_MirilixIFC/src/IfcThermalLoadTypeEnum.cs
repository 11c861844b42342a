using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcThermalLoadTypeEnum', line: 17504, file: 'Ifc2x3.exp'

    public class IfcThermalLoadTypeEnum : IFCBasicObject
    {
        // Enumeration Types defined in this class
        public enum IfcThermalLoadTypeEnumEnum { SENSIBLE, LATENT, RADIANT, NOTDEFINED, EMPTY_STRING }
        // Constructor
        // Default Constructor
        public IfcThermalLoadTypeEnum(int index = -1) : base(index)
        {
            // EMPTY_STRING means "not set"; NOTDEFINED is a real schema value.
            Value = IfcThermalLoadTypeEnumEnum.EMPTY_STRING;
        }

        public IfcThermalLoadTypeEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            // Reference placeholders start unset as well.
            Value = IfcThermalLoadTypeEnumEnum.EMPTY_STRING;
        }

        // Constructor with value
        public IfcThermalLoadTypeEnum(string enumTypeName, int index = -1) : base(index)
        {
            // Names that do not match become EMPTY_STRING rather than throwing.
            Value = String2EnumType(enumTypeName);
        }

        // Implemented the XsdObject
        public IfcThermalLoadTypeEnumEnum Value { get; set; }

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // enumeration:  IfcThermalLoadTypeEnum,         1st (0) attribute - Value
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcThermalLoadTypeEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            // We need to check whether this instance is select type, such as  #123=(#120 #115)
            // Otherwise as the base type, such as #123=IFCTHERMALLOADTYPEENUM('your string!')
            // It maybe a new type as defined in the attribute type, such as #123=IFCTHERMALLOADTYPEENUM(#109)
            IfcThermalLoadTypeEnum instance = new IfcThermalLoadTypeEnum(index);

            // Wrapped type with list, instance reference, or bare enum token are all handled.
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            if (type == "IFCTHERMALLOADTYPEENUM")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int i = 0;
                instance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
                position++;
            }
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcThermalLoadTypeEnum(new IFCObjectReference(objectIndex));
                }
                // Fallback parses the current token directly as the dotted enum value.
                instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return instance;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateString2EnumTypeFunction()
        public static IfcThermalLoadTypeEnumEnum String2EnumType(string enumTypeName)
        {
            // we are going to set it to EMPTY_STRING first
            IfcThermalLoadTypeEnumEnum enumTypeConstant = IfcThermalLoadTypeEnumEnum.EMPTY_STRING;

            // Trim and upper-case make " .latent. " match LATENT; null skips this step and falls
            // to default.
            if (String.IsNullOrEmpty(enumTypeName) == false)
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            switch (enumTypeName)
            {
				case ".SENSIBLE.":
					enumTypeConstant = IfcThermalLoadTypeEnumEnum.SENSIBLE;
					break;
				case ".LATENT.":
					enumTypeConstant = IfcThermalLoadTypeEnumEnum.LATENT;
					break;
				case ".RADIANT.":
					enumTypeConstant = IfcThermalLoadTypeEnumEnum.RADIANT;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcThermalLoadTypeEnumEnum.NOTDEFINED;
					break;
				// Anything unmatched, including names without dots, yields EMPTY_STRING.
				default:
					enumTypeConstant = IfcThermalLoadTypeEnumEnum.EMPTY_STRING;
					break;
            }
            return enumTypeConstant;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateEnumType2StringFunction()
        public static string EnumType2String(IfcThermalLoadTypeEnumEnum enumTypeConstant)
        {
            // if it is EMPTY_STRING, just return empty string instead of eval to ".EMPTY_STING."
            if (enumTypeConstant == IfcThermalLoadTypeEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Writes the member name between dots, for example RADIANT becomes ".RADIANT.", the
            // same form String2EnumType parses.
            string enumTypeName = "." + Enum.GetName(typeof(IfcThermalLoadTypeEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }

    }
}
