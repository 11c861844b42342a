using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Mirilix.IFC
{
    /// <summary>
    /// IFC4x1 IFC Kinematic Viscosity Measure
    /// </summary>
    /// <remarks>TYPE IfcKinematicViscosityMeasure = REAL; NO WHERE RULES FOR IfcKinematicViscosityMeasure</remarks>
    public class IfcKinematicViscosityMeasure : IFCBasicObject
    {

        /// <summary>
        /// get/set for IfcKinematicViscosityMeasure
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public IfcKinematicViscosityMeasure(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectReference">The object reference.</param>
        public IfcKinematicViscosityMeasure(IFCObjectReference objectReference)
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

            // Convert2Double consumes the numeric token and advances position.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

        /// <summary>
        /// Generates IfcKinematicViscosityMeasure from as a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">List of entities.</param>
        /// <param name="position">The position.</param>
        /// <param name="index">index.</param>
        /// <returns>IFCBasicObject.</returns>
        public static IFCBasicObject GenerateIfcKinematicViscosityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            { return null; }
            // An optional marker is skipped and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcKinematicViscosityMeasure obj = new IfcKinematicViscosityMeasure(index);
            string s = entityTokens[position].EntityTokenBuffer;
            string dataType = IFCDataTransformation.GetType(s);

            // A typed form is read from the nested list after the type name, and both tokens are
            // consumed.
            if (dataType == "IFCKINEMATICVISCOSITYMEASURE")
            {
                position++;

                IFCEntityTokenList children = entityTokens[position] as IFCEntityTokenList;
                // Returns null without consuming the list slot when no nested list follows the
                // type name.
                if (children == null)
                { return null; }

                int i = 0;
                obj.GenerateMembersFromEntityTokens(children.Children, ref i);

                position++;
            }
            else
            {
                // A reference yields a placeholder resolved later from the object dictionary.
                int reference = IFCDataTransformation.GetReferenceIndex(s);
                if (reference >= 0)
                {
                    position++;
                    return new IfcKinematicViscosityMeasure(new IFCObjectReference(reference));
                }

                // Otherwise the current token is parsed as a bare number.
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
            // XmlConvert gives a culture-independent string with a point as the decimal separator.
            return (XmlConvert.ToString(this.Value));
        }
    }
}
