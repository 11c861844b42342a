using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMonetaryMeasure
    /// SUBTYPE OF (IfcSimpleValue);
    /// END_ENTITY; 
    ///
    /// âa monetary amount, measured in a currency unit.â. 
    /// Formal Definition
    /// 
    /// type_declarationâtop
    /// 
    /// EXPRESS specification:
    /// *)
    /// TYPE IfcMonetaryMeasure = REAL;
    /// END_TYPE;
    /// (*
    /// 
    /// Logical equivalent EXPRESS expression:
    ///  IfcMonetaryMeasure = REAL
    /// </summary>
    public class IfcMonetaryMeasure : IFCBasicObject
    {
        /// <summary>
        /// âa monetary amount, measured in a currency unit.â
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMonetaryMeasure" /> class.
        /// </summary>
        /// <param name="index"> (Optional = -1) If the diagram index is greater then 0 then that will be stored as local identifier.</param>
        public IfcMonetaryMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMonetaryMeasure" /> class.
        /// </summary>
        /// <param name="objectReference">the sytep reference</param>
        public IfcMonetaryMeasure(IFCObjectReference objectReference) : base(objectReference)
        {}

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves defaults and does not move position.
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read after base attributes; one REAL token is consumed.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);//REAL
        }

        /// <summary>
        /// Generates a new instance of IfcMonetaryMeasure from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcMonetaryMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null and consumes nothing.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // Optional marker: consumed and returned as null so the next attribute lines up.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcMonetaryMeasure ifcObjectInstance = new IfcMonetaryMeasure(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            // Decides between typed form such as IFCMONETARYMEASURE(100.5), a reference and a bare
            // amount.
            string typeString = IFCDataTransformation.GetType(buffer);

            if (typeString == "IFCMONETARYMEASURE")
            {
                // Typed form: skip the type token; the next token must be the bracketed value
                // list.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                // Children are read with a separate counter starting at 0.
                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                // Step past the list so the outer position lands on the next attribute.
                position++;
            }
            else
            {//reference
                // A negative index marks a bare amount, parsed at the current position.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder holding the reference; the amount stays 0 until resolution.
                    return new IfcMonetaryMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // Carries the parsed amount and the given local index.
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
