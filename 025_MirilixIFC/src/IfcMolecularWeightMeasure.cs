using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMolecularWeightMeasure
    /// SUBTYPE OF (IfcMaterialProperties);
    /// MaterialName : IfcLabel;
    /// MaterialProperty : IfcMolecularWeightMeasure;
    /// END_ENTITY; 
    ///
    /// âthe ISO 13788 defined molecular weight of the moisture (term definition under investigationâ. 
    /// Formal Definition
    /// 
    /// type_declarationâtop
    /// ISO 13788 45
    /// 
    /// EXPRESS specification:
    /// *)
    /// TYPE IfcMolecularWeightMeasure = REAL;
    /// END_TYPE;
    /// (*
    /// 
    /// Logical equivalent EXPRESS expression:
    ///  IfcMolecularWeightMeasure = REAL
    ///  
    /// Where rule (reference):
    /// IfcMolecularWeightMeasure shall be greater than 0.
    ///</summary>
    public class IfcMolecularWeightMeasure : IFCBasicObject
    {
        /// <summary>
        /// the ISO 13788 defined molecular weight of the moisture (term definition under investigation
        ///â.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMolecularWeightMeasure" /> class.
        /// </summary>
        /// <param name="index"> (Optional = -1) If the diagram index is greater then 0 then that will be stored as local identifier.</param>
        public IfcMolecularWeightMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMolecularWeightMeasure" /> class.
        /// </summary>
        /// <param name="objectReference">the sytep reference</param>
        public IfcMolecularWeightMeasure(IFCObjectReference objectReference) : base(objectReference)
        {}

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves the object with its defaults and does not move position.
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Read after the base attributes so position already points past what the base
            // consumed; the REAL takes one token.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);//REAL
        }

        /// <summary>
        /// Generates a new instance of IfcMolecularWeightMeasure from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcMolecularWeightMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or a position at or past the end returns null and leaves position
            // unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional marker means the attribute is absent; it is consumed so the next
            // attribute stays aligned, and null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcMolecularWeightMeasure ifcObjectInstance = new IfcMolecularWeightMeasure(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            // The type prefix picks between the typed form, such as
            // IFCMOLECULARWEIGHTMEASURE(18.0), a reference and a bare value.
            string typeString = IFCDataTransformation.GetType(buffer);

            if (typeString == "IFCMOLECULARWEIGHTMEASURE")
            {
                // Typed form: skip the type token; the next token must be the bracketed list with
                // the value.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                // Children are parsed with a local counter from 0, independent of the outer
                // position.
                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                // Step past the bracketed list, so the typed form consumes two tokens.
                position++;
            }
            else
            {//reference
                // A negative index means the token is not a reference, so it is parsed as a bare
                // value at the current position.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder carrying only the reference index; Value stays 0 until
                    // references are resolved.
                    return new IfcMolecularWeightMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // Result of the typed or bare form, tagged with the given local index.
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
