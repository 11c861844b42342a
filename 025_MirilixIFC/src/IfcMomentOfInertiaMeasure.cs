using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMomentOfInertiaMeasure
    /// SUBTYPE OF (IfcSizeValue);
    /// END_ENTITY; 
    ///
    /// âMeasure that specifies the moment of inertia.â. 
    /// Formal Definition
    /// 
    /// type_declarationâtop
    /// ISO 10303-41:1994 4.2.2.19
    /// 
    /// EXPRESS specification:
    /// *)
    /// TYPE IfcMomentOfInertiaMeasure = REAL;
    /// END_TYPE;
    /// (*
    /// 
    /// Logical equivalent EXPRESS expression:
    ///  IfcMomentOfInertiaMeasure = REAL
    /// </summary>
    public class IfcMomentOfInertiaMeasure : IFCBasicObject
    {
        /// <summary>
        /// âMeasure that specifies the moment of inertia.â
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMomentOfInertiaMeasure" /> class.
        /// </summary>
        /// <param name="index"> (Optional = -1) If the diagram index is greater then 0 then that will be stored as local identifier.</param>
        public IfcMomentOfInertiaMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMomentOfInertiaMeasure" /> class.
        /// </summary>
        /// <param name="objectReference">the sytep reference</param>
        public IfcMomentOfInertiaMeasure(IFCObjectReference objectReference) : base(objectReference)
        {}

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves defaults in place and position unchanged.
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Parsed after the base attributes so the REAL token is the one following them.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);//REAL
        }

        /// <summary>
        /// Generates a new instance of IfcMomentOfInertiaMeasure from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcMomentOfInertiaMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or a position past the end returns null without consuming anything.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional marker is consumed and reported as an absent value (null) so following
            // attributes stay aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcMomentOfInertiaMeasure ifcObjectInstance = new IfcMomentOfInertiaMeasure(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            // The type prefix separates the typed form, a reference and a bare value.
            string typeString = IFCDataTransformation.GetType(buffer);

            if (typeString == "IFCMOMENTOFINERTIAMEASURE")
            {
                // Typed form: skip the type token; the value sits in the bracketed list that
                // follows.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                // A fresh counter from 0 walks the children; the outer position is advanced
                // separately.
                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                // Step past the bracketed list, two tokens consumed in total.
                position++;
            }
            else
            {//reference
                // Non-reference tokens give a negative index and fall through to bare-value
                // parsing.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder with only the reference index, filled in when references are
                    // resolved.
                    return new IfcMomentOfInertiaMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // Returned with the local index given by the caller.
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
