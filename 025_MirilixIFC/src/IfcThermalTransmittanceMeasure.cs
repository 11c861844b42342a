/*
 * Carries a thermal transmittance value as a double, built from parsed tokens and formatted back
 * to text. A named wrapper is unpacked from the list after its name, and a reference becomes a
 * placeholder for later resolution. Any other token is read as a plain number at the current
 * position through Convert2Double.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcThermalTransmittanceMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcThermalTransmittanceMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcThermalTransmittanceMeasure(Mirilix.IFC.Data.IFCObjectReference objectReference)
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

            // The value is parsed by Convert2Double from the same cursor, so the caller's position
            // reflects what it consumed.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcThermalTransmittanceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // The created object is only returned by the typed and plain-value paths; the
            // reference path builds a separate placeholder.
            IfcThermalTransmittanceMeasure obj = new IfcThermalTransmittanceMeasure(index);
            string line = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(line);
            // The name is matched exactly, so a name in any other case falls through to the
            // reference check.
            if ("IFCTHERMALTRANSMITTANCEMEASURE" == entityName)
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
            // A non-negative index marks a reference. Exactly one token is consumed, and the
            // returned placeholder carries that index for later resolution.
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcThermalTransmittanceMeasure(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
            }
            // The plain-value path is the fallback for anything that is neither named nor a
            // reference.
            obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            return obj;
        }

        public override string GetValueString()
        {
            // The output is culture-independent: 3.5 becomes "3.5", and NaN becomes "NaN".
            return XmlConvert.ToString(this.Value);
        }
    } // end class IfcThermalTransmittanceMeasure
} // end namespace Mirilix.IFC
