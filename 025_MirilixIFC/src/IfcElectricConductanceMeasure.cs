/*
 * Stores one double read from tokens and renders it as text. The generator skips optional tokens
 * and returns a reference stub for a non-negative reference index. It reads a typed value from the
 * token list after its type name, and otherwise reads the number straight from the outer list at
 * the cursor. The non-reference paths share GenerateMembersFromEntityTokens, which lets the base
 * read first and then takes the double.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcElectricConductanceMeasure : Mirilix.IFC.Base.IFCBasicObject
    {
        public double Value { get; set; }

        public IfcElectricConductanceMeasure(int index = -1) : base(index) { }

        public IfcElectricConductanceMeasure(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static Mirilix.IFC.Base.IFCBasicObject
            GenerateIfcElectricConductanceMeasureFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position; return null; }
            // Built before the token is inspected; only the non-reference paths return it.
            IfcElectricConductanceMeasure outputObject = new IfcElectricConductanceMeasure(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);

            if (typeName == "IFCELECTRICCONDUCTANCEMEASURE")
            {
                ++position;
                var subList = entityTokens[position] as IFCEntityTokenList;
                if (subList == null) { return null; }

                int subPosition = 0;
                outputObject.GenerateMembersFromEntityTokens(subList.Children, ref subPosition);
                ++position;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcElectricConductanceMeasure(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }

                // No type name and no reference: the current token is the number itself and is
                // consumed in place.
                outputObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return outputObject;
        }

        public override string GetValueString()
        {
            // XmlConvert gives a culture-independent form, e.g. 0.25 stays "0.25" under any
            // locale.
            return XmlConvert.ToString(Value);
        }
    }
}
