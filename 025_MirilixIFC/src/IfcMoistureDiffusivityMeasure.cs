using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMoistureDiffusivityMeasure
    /// SUBTYPE OF (IfcMaterialProperties);
    /// MaterialName : IfcLabel;
    /// MaterialProperty : IfcMoistureDiffusivityMeasure;
    /// END_ENTITY; 
    ///
    /// âthe ISO 13788 defined moisture diffusivity measureâ. 
    /// Formal Definition
    /// 
    /// type_declarationâtop
    /// ISO 13788 45
    /// 
    /// EXPRESS specification:
    /// *)
    /// TYPE IfcMoistureDiffusivityMeasure = REAL;
    /// END_TYPE;
    /// (*
    /// 
    /// Logical equivalent EXPRESS expression:
    ///  IfcMoistureDiffusivityMeasure = REAL
    ///  
    /// Where rule (reference):
    /// IfcMoistureDiffusivityMeasure shall be greater than 0.
    ///</summary>
    public class IfcMoistureDiffusivityMeasure : IFCBasicObject
    {
        /// <summary>
        /// the ISO 13788 defined moisture diffusivity measureâ.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMoistureDiffusivityMeasure" /> class.
        /// </summary>
        /// <param name="index"> (Optional = -1) If the diagram index is greater then 0 then that will be stored as local identifier.</param>
        public IfcMoistureDiffusivityMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMoistureDiffusivityMeasure" /> class.
        /// </summary>
        /// <param name="objectReference">the sytep reference</param>
        public IfcMoistureDiffusivityMeasure(IFCObjectReference objectReference) : base(objectReference)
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

            // Read after the base attributes so that the position already points past anything the
            // base consumed; the REAL is one token, so position ends one further on.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);//REAL
        }

        /// <summary>
        /// Generates a new instance of IfcMoistureDiffusivityMeasure from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcMoistureDiffusivityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or a position at or past the end returns null without moving position, so
            // the caller cannot tell this apart from an absent value except by position.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional marker stands for an absent attribute: it is consumed so the caller's
            // next attribute lines up, and null is returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcMoistureDiffusivityMeasure ifcObjectInstance = new IfcMoistureDiffusivityMeasure(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            // The type prefix decides between the typed form, such as
            // IFCMOISTUREDIFFUSIVITYMEASURE(0.25), a reference like #12, and a bare value.
            string typeString = IFCDataTransformation.GetType(buffer);

            if (typeString == "IFCMOISTUREDIFFUSIVITYMEASURE")
            {
                // Typed form: skip the type token, then the following token must be the bracketed
                // list holding the value.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                // The children are read with their own counter from 0, so the outer position is
                // untouched until the whole list is skipped below.
                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                // Step past the bracketed list; the typed form consumes two tokens in all.
                position++;
            }
            else
            {//reference
                // A reference yields an index of 0 or more; anything else gives a negative index
                // and is read as a bare value in place.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Returns a placeholder holding only the reference; its Value stays 0 until
                    // references are resolved.
                    return new IfcMoistureDiffusivityMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // Holds the typed or bare value; the index passed in is kept as the local identifier.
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
