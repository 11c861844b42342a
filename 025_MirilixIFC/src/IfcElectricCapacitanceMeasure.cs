/*
 * Wraps one double parsed from tokens and writes it back as culture-independent text. The static
 * generator accepts a typed value (a type-name token followed by a token list), a reference,
 * returned as a stub holding only the index, or a bare number read in place. The two non-reference
 * paths fill Value through GenerateMembersFromEntityTokens.
 */
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcElectricCapacitanceMeasure : Mirilix.IFC.Base.IFCBasicObject
    {
        public double Value { get; set; }

        public IfcElectricCapacitanceMeasure(int index = -1) : base(index) { }

        public IfcElectricCapacitanceMeasure(Mirilix.IFC.Data.IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double gets the cursor by reference, so it decides how far position moves
            // past the number.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static Mirilix.IFC.Base.IFCBasicObject
            GenerateIfcElectricCapacitanceMeasureFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional()) { ++position; return null; }
            IfcElectricCapacitanceMeasure outputObject = new IfcElectricCapacitanceMeasure(index);

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);

            // The typed form moves position past the type name and, after the children are read
            // from 0, past the list.
            if (typeName == "IFCELECTRICCAPACITANCEMEASURE")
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
                    return new IfcElectricCapacitanceMeasure(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
                }

                outputObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return outputObject;
        }

        /// <summary>
        /// XmlConvert ignores the current culture, so 2.5 is written as "2.5" even where a decimal
        /// comma is usual.
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
}
