using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcNormalisedRatioMeasure
    /// SUBTYPE OF (IfcRatioMeasure);
    /// END_ENTITY; 
    ///
    /// âMeasure that specifies a value as a ratio of the value range [0,1].â. 
    /// Formal Definition
    /// 
    /// type_declarationâtop
    /// ISO 10303-41:1994 4.2.2.21
    /// 
    /// EXPRESS specification:
    /// *)
    /// TYPE IfcNormalisedRatioMeasure = IfcRatioMeasure;
    /// WHERE
    ///  WR1:{0 &lt;= SELF &lt;= 1};
    /// END_TYPE;
    /// (*
    /// 
    /// Formal Propositions:
    /// 
    /// Rule:WR1
    /// Description:The value of the IfcNormalisedRatioMeasure shall be in the interval [0,1].
    /// </summary>
    public class IfcNormalisedRatioMeasure : IfcRatioMeasure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IfcNormalisedRatioMeasure" /> class.
        /// </summary>
        /// <param name="index"> (Optional = -1) If the diagram index is greater then 0 then that will be stored as local identifier.</param>
        public IfcNormalisedRatioMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcNormalisedRatioMeasure" /> class.
        /// </summary>
        /// <param name="objectReference">the sytep reference</param>
        public IfcNormalisedRatioMeasure(IFCObjectReference objectReference) : base(objectReference)
        {}

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves Value at its default and position unchanged.
            if (entityTokens == null)
                return;

            //IfcRatioMeasure
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //super is a SIMPLE-TYPE, but has no IfcAttributes
        }

        /// <summary>
        /// Generates a new instance of IfcNormalisedRatioMeasure from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcNormalisedRatioMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null and consumes nothing.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // Optional marker consumed and returned as null so the next attribute lines up.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Value is inherited from IfcRatioMeasure and is filled by the base parser.
            IfcNormalisedRatioMeasure ifcObjectInstance = new IfcNormalisedRatioMeasure(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            // Distinguishes typed form such as IFCNORMALISEDRATIOMEASURE(0.75), a reference and a
            // bare value.
            string typeString = IFCDataTransformation.GetType(buffer);

            if (typeString == "IFCNORMALISEDRATIOMEASURE")
            {
                // Typed form: skip the type token; the next token is the bracketed value list.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                // Children are read from 0 with a separate counter.
                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                // Step past the list; two tokens consumed in all.
                position++;
            }
            else
            {//reference
                // A negative index means a bare value read at the current position.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder with only the reference; Value stays at its default until
                    // resolved.
                    return new IfcNormalisedRatioMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // Carries the parsed ratio and the given local index.
            return ifcObjectInstance;
        }

        /// <summary>
		/// Provide a String representation of the value with regard to IFC Specification
		/// Derived from IFC part 21: http://www.steptools.com/library/standard/part21.html#2
		/// </summary>
		/// <returns></returns>
        public override string GetValueString()
        {
            //value attribute
            return XmlConvert.ToString(Value);
        }
    }
}
