using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcThermalConductivityMeasure', line: 16247, file: 'Ifc2x3.exp'

    public class IfcThermalConductivityMeasure : IFCBasicObject
    {
        // Constructor
        // Default Constructor
        public IfcThermalConductivityMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Reference-only placeholder to be replaced when references are resolved.
        /// </summary>
        public IfcThermalConductivityMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // Implemented the XsdObject
        public double Value { get; set; } // IfcThermalConductivityMeasure

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // double,         1st (0) attribute - ThermalConductivityMeasure
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcThermalConductivityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            // We need to check whether this instance is select type, such as  #123=(#120 #115)
            // Otherwise as the base type, such as #123=IFCTHERMALCONDUCTIVITYMEASURE('your string!')
            // It maybe a new type as defined in the attribute type, such as #123=IFCTHERMALCONDUCTIVITYMEASURE(#109)
            IfcThermalConductivityMeasure instance = new IfcThermalConductivityMeasure(index);

            // Accepts the type-name-plus-list form, a bare reference, or an inline number.
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            if (type == "IFCTHERMALCONDUCTIVITYMEASURE")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int i = 0;
                instance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
                // Moves past the bracketed list after its children were read with a separate
                // index.
                position++;
            }
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcThermalConductivityMeasure(new IFCObjectReference(objectIndex));
                }
                // Fallback: the current token itself is parsed as the number.
                instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return instance;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGetValueStringFunction()
        public override string GetValueString()
        {
            // Culture-independent formatting keeps the output readable regardless of the machine's
            // locale.
            return XmlConvert.ToString(Value);
        }

    }
}
