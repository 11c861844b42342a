/*
 * Wraps one value from a fixed set of thermal load source names. The value is read from tokens
 * written as a name between dots and turned back into that form for output. The static factory
 * turns an optional marker into null and a reference into a placeholder. A type name followed by a
 * list is read from the list's children, and any other token is read directly as the enum text.
 * String2EnumType and EnumType2String convert between the dotted text and the nested enum.
 * EMPTY_STRING marks an absent or unrecognised value and converts to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcThermalLoadSourceEnum', line: 17491, file: 'Ifc2x3.exp'

    public class IfcThermalLoadSourceEnum : IFCBasicObject
    {
        // Enumeration Types defined in this class
        public enum IfcThermalLoadSourceEnumEnum { PEOPLE, LIGHTING, EQUIPMENT, VENTILATIONINDOORAIR, VENTILATIONOUTSIDEAIR, RECIRCULATEDAIR, EXHAUSTAIR, AIREXCHANGERATE, DRYBULBTEMPERATURE, RELATIVEHUMIDITY, INFILTRATION, USERDEFINED, NOTDEFINED, EMPTY_STRING }
        // Constructor
        // Default Constructor
        public IfcThermalLoadSourceEnum(int index = -1) : base(index)
        {
            // A new instance starts at EMPTY_STRING, meaning no value until one is parsed.
            Value = IfcThermalLoadSourceEnumEnum.EMPTY_STRING;
        }

        /// <summary>
        /// A placeholder for an instance number also starts at EMPTY_STRING, since its real value
        /// lives in the referenced instance.
        /// </summary>
        public IfcThermalLoadSourceEnum(IFCObjectReference objectReference) : base(objectReference)
        {
            Value = IfcThermalLoadSourceEnumEnum.EMPTY_STRING;
        }

        // Constructor with value
        public IfcThermalLoadSourceEnum(string enumTypeName, int index = -1) : base(index)
        {
            // The text goes through String2EnumType, so ".NOTDEFINED." gives NOTDEFINED and text
            // not in the table gives EMPTY_STRING.
            Value = String2EnumType(enumTypeName);
        }

        // Implemented the XsdObject
        public IfcThermalLoadSourceEnumEnum Value { get; set; }

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes are read first, leaving position at the enum token.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // enumeration:  IfcThermalLoadSourceEnum,         1st (0) attribute - Value
            Value = String2EnumType(entityTokens[position++].EntityTokenBuffer);

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcThermalLoadSourceEnumFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;
            // An optional marker is consumed and gives null instead of an instance.
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            // We need to check whether this instance is select type, such as  #123=(#120 #115)
            // Otherwise as the base type, such as #123=IFCTHERMALLOADSOURCEENUM('your string!')
            // It maybe a new type as defined in the attribute type, such as #123=IFCTHERMALLOADSOURCEENUM(#109)
            IfcThermalLoadSourceEnum instance = new IfcThermalLoadSourceEnum(index);

            // The instance is already created, so each branch below either fills it or returns
            // something else.
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            // A matching type name means the value sits inside the list that follows.
            if (type == "IFCTHERMALLOADSOURCEENUM")
            {
                position++;
                // If the token after the type name is not a list, null is returned.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int i = 0;
                instance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
                // The list is stepped over as one token after its children have been read.
                position++;
            }
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                // A reference token, e.g. for instance 20, returns a placeholder for 20 and
                // consumes one token.
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcThermalLoadSourceEnum(new IFCObjectReference(objectIndex));
                }
                // Any other token is read as the bare value; a token ".LIGHTING." gives LIGHTING
                // and moves position by one.
                instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return instance;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateString2EnumTypeFunction()
        public static IfcThermalLoadSourceEnumEnum String2EnumType(string enumTypeName)
        {
            // we are going to set it to EMPTY_STRING first
            IfcThermalLoadSourceEnumEnum enumTypeConstant = IfcThermalLoadSourceEnumEnum.EMPTY_STRING;

            // Null or empty text skips normalising; a null string matches no case label in the
            // switch and so falls to the default.
            if (String.IsNullOrEmpty(enumTypeName) == false)
                enumTypeName = enumTypeName.Trim().ToUpperInvariant();

            // Matching is exact after trimming and uppercasing, and the dots are required: "
            // .people. " becomes ".PEOPLE." and gives PEOPLE, while "PEOPLE" without dots gives
            // EMPTY_STRING.
            switch (enumTypeName)
            {
				case ".PEOPLE.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.PEOPLE;
					break;
				case ".LIGHTING.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.LIGHTING;
					break;
				case ".EQUIPMENT.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.EQUIPMENT;
					break;
				case ".VENTILATIONINDOORAIR.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.VENTILATIONINDOORAIR;
					break;
				case ".VENTILATIONOUTSIDEAIR.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.VENTILATIONOUTSIDEAIR;
					break;
				case ".RECIRCULATEDAIR.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.RECIRCULATEDAIR;
					break;
				case ".EXHAUSTAIR.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.EXHAUSTAIR;
					break;
				case ".AIREXCHANGERATE.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.AIREXCHANGERATE;
					break;
				case ".DRYBULBTEMPERATURE.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.DRYBULBTEMPERATURE;
					break;
				case ".RELATIVEHUMIDITY.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.RELATIVEHUMIDITY;
					break;
				case ".INFILTRATION.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.INFILTRATION;
					break;
				case ".USERDEFINED.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.USERDEFINED;
					break;
				case ".NOTDEFINED.":
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.NOTDEFINED;
					break;
				// Unrecognised text maps to EMPTY_STRING instead of raising an error.
				default:
					enumTypeConstant = IfcThermalLoadSourceEnumEnum.EMPTY_STRING;
					break;
            }
            return enumTypeConstant;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateEnumType2StringFunction()
        public static string EnumType2String(IfcThermalLoadSourceEnumEnum enumTypeConstant)
        {
            // if it is EMPTY_STRING, just return empty string instead of eval to ".EMPTY_STING."
            if (enumTypeConstant == IfcThermalLoadSourceEnumEnum.EMPTY_STRING)
                return string.Empty;

            // Wrapping the member name in dots gives the same form that String2EnumType accepts,
            // so ".EXHAUSTAIR." converts to EXHAUSTAIR and back to ".EXHAUSTAIR.".
            string enumTypeName = "." + Enum.GetName(typeof(IfcThermalLoadSourceEnumEnum), enumTypeConstant) + ".";
            return enumTypeName;
        }

    }
}
