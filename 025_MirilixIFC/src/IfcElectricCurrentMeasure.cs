/*
 * Holds a floating-point electric current measure read from the entity token stream. The static
 * factory handles the same four shapes as the enumeration wrappers: an optional token, a list
 * after a type name, a reference placeholder and an inline value. It advances the shared position
 * past whatever it consumes, and GetValueString writes the number back out as text.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcElectricCurrentMeasure : IFCBasicObject
    {
        /// <summary>
        /// Stays 0 until parsing assigns it, so a reference placeholder reports 0.
        /// </summary>
        public double Value { get; set; }

        public IfcElectricCurrentMeasure(int index = -1) : base(index)
        {
        }

        public IfcElectricCurrentMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double receives position by reference, so it decides how far the cursor
            // moves for the number.
            Value = IFCDataTransformation.Convert2Double(entityTokens,
                                                          ref position);
        }

        public static IFCBasicObject GenerateIfcElectricCurrentMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcElectricCurrentMeasure elem = new IfcElectricCurrentMeasure(index);

            string nextToken = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(nextToken);

            if (typeName == "IFCELECTRICCURRENTMEASURE")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                // If no list follows the type name, null is returned with position already moved
                // past the type name.
                if (tokenList == null) return null;
                int tmpPos = 0;
                elem.GenerateMembersFromEntityTokens(tokenList.Children, ref tmpPos);
                ++position;
            }
            else
            {
                //check if it is a reference
                int reference = IFCDataTransformation.GetReferenceIndex(nextToken);
                if (reference >= 0)
                {
                    ++position;
                    return new IfcElectricCurrentMeasure(new IFCObjectReference(reference));
                }

                elem.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return elem;
        }

        public override string GetValueString()
        {
            // XmlConvert formats independently of the current culture, so 2.5 is written as "2.5"
            // even where the local decimal separator is a comma.
            return XmlConvert.ToString(Value);
        }
    }
}
