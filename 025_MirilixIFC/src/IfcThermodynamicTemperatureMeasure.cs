/*
 * Holds a thermodynamic temperature as a double, parsed from a token stream and written out as
 * text. Three token shapes are handled in turn: a wrapper carrying this type's name and a list
 * with the value, a reference index, and finally a bare value. Only the reference path leaves the
 * object without a value, keeping an object reference instead.
 */
using Mirilix.IFC.Base;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcThermodynamicTemperatureMeasure : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcThermodynamicTemperatureMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcThermodynamicTemperatureMeasure(Mirilix.IFC.Data.IFCObjectReference objectReference)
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

            // Reads the number from the token at the shared position after the base class has
            // taken its part.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcThermodynamicTemperatureMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // The caller's index is attached here, so a parsed value and its dictionary key stay
            // in step.
            IfcThermodynamicTemperatureMeasure obj = new IfcThermodynamicTemperatureMeasure(index);
            string line = entityTokens[position].EntityTokenBuffer;
            string entityName = IFCDataTransformation.GetType(line);
            // For the named wrapper, the token after the name must be a list. If it is not, null
            // is returned with position left one past the name.
            if ("IFCTHERMODYNAMICTEMPERATUREMEASURE" == entityName)
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                {
                    return null;
                }
                int tempPosition = 0;
                // The children are read from index 0 of the list, independent of the outer
                // position, which then moves past the list.
                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
                return obj;
            }
            // Only a non-negative index is treated as a reference; any other result falls through
            // to direct parsing.
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(line);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcThermodynamicTemperatureMeasure(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
            }
            // A bare value such as 273.15 is read directly from the outer list at the current
            // position.
            obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            return obj;
        }

        public override string GetValueString()
        {
            // XmlConvert writes the double with invariant formatting, so 273.15 always appears as
            // "273.15".
            return XmlConvert.ToString(this.Value);
        }
    } // end class IfcThermodynamicTemperatureMeasure
} // end namespace Mirilix.IFC
