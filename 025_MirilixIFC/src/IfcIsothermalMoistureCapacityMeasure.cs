using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Mirilix.IFC
{
    /// <summary>
    /// IFC4x1 IFC Isothermal Moisture Capacity Measure
    /// </summary>
    /// <remarks>TYPE IfcIsothermalMoistureCapacityMeasure = REAL; NO WHERE RULES FOR IfcIsothermalMoistureCapacityMeasure</remarks>
    public class IfcIsothermalMoistureCapacityMeasure : IFCBasicObject
    {

        /// <summary>
        /// get/set for IfcIsothermalMoistureCapacityMeasure
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public IfcIsothermalMoistureCapacityMeasure(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcIsothermalMoistureCapacityMeasure(IFCObjectReference objectReference)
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

            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

        /// <summary>
        /// Generates IfcIsothermalMoistureCapacityMeasure from as a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">List of entities.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">index.</param>
        /// <returns>IFCBasicObject.</returns>
        public static IFCBasicObject GenerateIfcIsothermalMoistureCapacityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            { return null; }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcIsothermalMoistureCapacityMeasure obj = new IfcIsothermalMoistureCapacityMeasure(index);
            string s = entityTokens[position].EntityTokenBuffer;
            string dataType = IFCDataTransformation.GetType(s);

            if (dataType == "IFCISOTHERMALMOISTURECAPACITYMEASURE")
            {
                position++;

                IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
                if (children == null)
                { return null; }

                int i = 0;
                obj.GenerateMembersFromEntityTokens(children.Children, ref i);

                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(s);
                if (reference >= 0)
                {
                    position++;
                    return new IfcIsothermalMoistureCapacityMeasure(new IFCObjectReference(reference));
                }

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
            return (XmlConvert.ToString(this.Value));
        }
    }
}
