using System;
using System.Xml;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Wraps a single double pressure value, read from one token.
    /// </summary>
    public  class IfcPressureMeasure : IFCBasicObject
    {
        /// <summary>
        /// The respective value of the measure.
        /// </summary>
        public Double Value { get; set; }

        public IfcPressureMeasure(int index = -1)
            : base(index)
        { }

        /// <summary>
        /// Construct an IFC Wrapper Class that is represented by an external IFC Reference
        /// </summary>
        /// <param name="objectReference">
        /// The Instance Reference related with respect IFC Instance Line
        /// </param>
        public IfcPressureMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        { }

        /// <summary>
        /// Handles the parsed entity tokens in the first step of the post processing. Derived Modifiers that are specific to a class should be implemented here.
        /// </summary>
        /// <param name="entityTokens">
        /// The entity tokens that was parsed from the exchange file. This represents the attributes that are passed into the respective class.
        /// </param>
        /// <param name="position">
        /// The position in the entity tokens to start parsing attributes at. This index is updated to point at the last entity token parsed.
        /// </param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Transform entityTokens into respective values.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Generate the respective instance of this particular class. If Null is passed as the Entity Token List, the instance will be defined by a IFCObjectReference
        /// </summary>
        /// <param name="entityTokens">
        /// List of entities (or properties) pertaining to this particular instance.
        /// </param>
        /// <param name="index">
        /// Unique record number within the file. This is an ID within the file as defined by ISO 10303-21
        /// </param>
        /// <returns>
        /// An IFC Wrapper Class for the respective Base Class
        /// </returns>
        public static IFCBasicObject GenerateIfcPressureMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Created before the type check because both the typed and the bare-value paths fill
            // this same instance.
            IfcPressureMeasure entity = new IfcPressureMeasure(index);

            string data = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(data);
            // Typed form: a type name followed by a list holding the value; position ends just
            // past that list.
            if (type == "IFCPRESSUREMEASURE")
            {
                position++;
                IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (ifcEntityTokenList == null)
                    return null;

                int i = 0;
                entity.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref i);
                // Advances past the list token after its children were read with a separate
                // counter.
                position++;
            }
            else
            {
                // An untyped token is either a numbered reference or the bare value itself.
                int refIndex = IFCDataTransformation.GetReferenceIndex(data);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcPressureMeasure(new IFCObjectReference(refIndex));
                }

                // Bare value: read straight from the outer list, so Convert2Double advances
                // position itself.
                entity.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return entity;
        }

        /// <summary>
        /// Get the Value as a String.
        /// </summary>
        /// <returns>
        /// Returns the Value as a String.
        /// </returns>
        public override string GetValueString()
        {
            // XmlConvert writes the double in a culture-invariant form, so the output does not
            // depend on the machine's locale.
            return XmlConvert.ToString(Value);
        }
    }
}
