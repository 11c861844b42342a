using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IFC4x1 IFC Ion Concentration Measure
    /// </summary>
    /// <remarks>TYPE IfcIonConcentrationMeasure = REAL; NO WHERE RULES FOR IfcIonConcentrationMeasure</remarks>
    public class IfcIonConcentrationMeasure : IFCBasicObject
    {

        /// <summary>
        /// get/set for IfcIonConcentrationMeasure
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public IfcIonConcentrationMeasure(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcIonConcentrationMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
 
        /// <summary>
        /// Builder from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            { return; }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double reads the numeric token and moves position on by itself.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

        /// <summary>
        /// Generates IfcIonConcentrationMeasure from as a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">List of entities.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">index.</param>
        /// <returns>IFCBasicObject.</returns>
        public static IFCBasicObject GenerateIfcIonConcentrationMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            { return null; }
            // An optional marker is skipped and yields null, leaving the caller's position on the
            // next attribute.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcIonConcentrationMeasure obj = new IfcIonConcentrationMeasure(index);
            string s = entityTokens[position].EntityTokenBuffer;
            string dataType = IFCDataTransformation.GetType(s);

            // A typed form such as IFCIONCONCENTRATIONMEASURE followed by a nested list is read
            // from that list, and both tokens are consumed.
            if (dataType == "IFCIONCONCENTRATIONMEASURE")
            {
                position++;

                IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
                // Returns null with position left on the list slot when no nested list follows the
                // type name.
                if (children == null)
                { return null; }

                int i = 0;
                obj.GenerateMembersFromEntityTokens(children.Children, ref i);

                position++;
            }
            else
            {
                // A reference token becomes a placeholder carrying only the index, to be replaced
                // during reference resolution.
                int reference = IFCDataTransformation.GetReferenceIndex(s);
                if (reference >= 0)
                {
                    position++;
                    return new IfcIonConcentrationMeasure(new IFCObjectReference(reference));
                }

                // Anything else is taken as a bare number and parsed from the current token.
                obj.GenerateMembersFromEntityTokens(entityTokens, ref position);

            }

            return obj;
        }

        /// <summary>
        /// Gets the value as string.
        /// </summary>
        /// <returns>String version of the value.</returns>
        public override string GetValueString()
        {
            // XmlConvert writes the double culture-independently, so the decimal separator is
            // always a point.
            return (XmlConvert.ToString(this.Value));
        }
    }
}
