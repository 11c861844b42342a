using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcThermalExpansionCoefficientMeasure', line: 16226, file: 'Ifc2x3.exp'

    public class IfcThermalExpansionCoefficientMeasure : IFCBasicObject
    {
        // Constructor
        // Default Constructor
        public IfcThermalExpansionCoefficientMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Holds only the instance number until ResolveReferences replaces it.
        /// </summary>
        public IfcThermalExpansionCoefficientMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // Implemented the XsdObject
        public double Value { get; set; } // IfcThermalExpansionCoefficientMeasure

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // double,         1st (0) attribute - ThermalExpansionCoefficientMeasure
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcThermalExpansionCoefficientMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            // We need to check whether this instance is select type, such as  #123=(#120 #115)
            // Otherwise as the base type, such as #123=IFCTHERMALEXPANSIONCOEFFICIENTMEASURE('your string!')
            // It maybe a new type as defined in the attribute type, such as #123=IFCTHERMALEXPANSIONCOEFFICIENTMEASURE(#109)
            IfcThermalExpansionCoefficientMeasure instance = new IfcThermalExpansionCoefficientMeasure(index);

            // Wrapped form, instance reference, or bare number are all accepted here.
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            if (type == "IFCTHERMALEXPANSIONCOEFFICIENTMEASURE")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int i = 0;
                instance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
                // Skips the list token once its children have been consumed.
                position++;
            }
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcThermalExpansionCoefficientMeasure(new IFCObjectReference(objectIndex));
                }
                // Not wrapped and not a reference, so the token at position is read as the value
                // itself.
                instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return instance;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGetValueStringFunction()
        public override string GetValueString()
        {
            // XmlConvert gives a locale-independent string, for example 1.2E-05 rather than a
            // comma-separated form.
            return XmlConvert.ToString(Value);
        }

    }
}
