using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    // Defined from:  'IfcThermalAdmittanceMeasure', line: 16233, file: 'Ifc2x3.exp'

    public class IfcThermalAdmittanceMeasure : IFCBasicObject
    {
        // Constructor
        // Default Constructor
        public IfcThermalAdmittanceMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder carrying only the instance number, to be swapped during reference
        /// resolution.
        /// </summary>
        public IfcThermalAdmittanceMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // Implemented the XsdObject
        public double Value { get; set; } // IfcThermalAdmittanceMeasure

        // Generate object from tokens
        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // double,         1st (0) attribute - ThermalAdmittanceMeasure
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

            return;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGenerateEntityTokensFunction()
        public static IFCBasicObject GenerateIfcThermalAdmittanceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((entityTokens == null) || (position >= entityTokens.Count))
                return null;
            if (entityTokens[position].IsOptional() == true)
            {
                position++;
                return null;
            }

            // We need to check whether this instance is select type, such as  #123=(#120 #115)
            // Otherwise as the base type, such as #123=IFCTHERMALADMITTANCEMEASURE('your string!')
            // It maybe a new type as defined in the attribute type, such as #123=IFCTHERMALADMITTANCEMEASURE(#109)
            IfcThermalAdmittanceMeasure instance = new IfcThermalAdmittanceMeasure(index);

            // Three token forms are accepted: the wrapped type name with a list, a bare instance
            // reference, or a plain number read in place.
            string token = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(token);
            if (type == "IFCTHERMALADMITTANCEMEASURE")
            {
                position++;
                // The wrapped form must be followed by a bracketed list; otherwise null is
                // returned and position is left on that token.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int i = 0;
                instance.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
                // Steps past the bracketed list, which was read with its own inner index.
                position++;
            }
            else
            {
                int objectIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (objectIndex >= 0)
                {
                    position++;
                    return new IfcThermalAdmittanceMeasure(new IFCObjectReference(objectIndex));
                }
                // Neither the type name nor a reference, so the current token is read directly as
                // the value and position advances inside the call.
                instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return instance;
        }

        // This is generated using 'Mirilix.IFC/GeneratedFiles/ObjectCodeGenerator/Source/IFCObject_Code_Generator.cs' -> GenerateGetValueStringFunction()
        public override string GetValueString()
        {
            // XmlConvert writes the double culture-independently, so a decimal comma never appears
            // in output.
            return XmlConvert.ToString(Value);
        }

    }
}
