/*
 * Holds a thermal resistance value as a double, parses it from a token stream and formats it back
 * to text. The generator accepts three forms: the value wrapped in its named type, a reference to
 * another object, or a bare value at the current position. It moves the shared position past
 * whatever it consumed.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcThermalResistanceMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcThermalResistanceMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcThermalResistanceMeasure(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The double is read through the shared cursor after the base class has taken its
            // attributes.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcThermalResistanceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count))
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // The object is created up front with the caller's index, but it is discarded when the
            // token turns out to be a reference.
            IfcThermalResistanceMeasure obj = new IfcThermalResistanceMeasure(index);
            string line = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(line);
            // In the typed form, the name token is followed by a list whose children hold the
            // value. That list is parsed with its own cursor, and position then steps over it,
            // ending two past where it began.
            if ("IFCTHERMALRESISTANCEMEASURE" == entityName)
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                {
                    return null;
                }
                int tempPosition = 0;
                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
                return obj;
            }
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcThermalResistanceMeasure(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
            }
            // When the token is neither typed nor a reference, the value is read straight from the
            // outer list at the current position.
            obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            return obj;
        }

        public override string GetValueString()
        {
            // XmlConvert formats the double without regard to the current culture. For example,
            // 0.25 becomes "0.25" even where the comma is the decimal separator, and positive
            // infinity becomes "INF".
            return XmlConvert.ToString(this.Value);
        }
    } // end class IfcThermalResistanceMeasure
} // end namespace Mirilix.IFC
