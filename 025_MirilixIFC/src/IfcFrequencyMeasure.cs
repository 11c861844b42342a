/*
 * Holds a single real-valued frequency measure and reads it from a parsed IFC token stream through
 * a shared position cursor. The static factory returns null for an optional marker and a
 * placeholder for a reference. It parses the children of a typed IFCFREQUENCYMEASURE(...) form
 * with their own cursor, and reads any other token in place. GenerateMembersFromEntityTokens reads
 * the base members and then Value, and GetValueString formats Value as text.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcFrequencyMeasure
    // ============================

    // ATTRIBUTES
    // - [1] NAME:Value; TYPE:REAL
    // ============================
    public class IfcFrequencyMeasure : IFCBasicObject
    {
        // CONSTRUCTOR

        public IfcFrequencyMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder for a referenced instance; Value keeps its default of 0 because nothing is
        /// parsed into it.
        /// </summary>
        public IfcFrequencyMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ATTRIBUTES

        public double Value { get; set; }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            

            // The cursor is passed by reference, so the double is read at whatever position the
            // base call left behind.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

        // ============================

        public static IFCBasicObject GenerateIfcFrequencyMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // An empty or exhausted input returns null without moving position; an optional marker
            // below is consumed by one step.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            IfcFrequencyMeasure result = new IfcFrequencyMeasure(index);
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // A typed token such as IFCFREQUENCYMEASURE must be followed by an argument list; if
            // the next token is not a list, the method returns null with position already one step
            // past the name.
            if (type == "IFCFREQUENCYMEASURE")
            {
                position++;

                // Copy over values
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int newPosition = 0;
                result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);
                position++;
            }
            else
            {
                // A non-negative index from GetReferenceIndex means the token points at another
                // instance, so only that single token is consumed.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcFrequencyMeasure(new IFCObjectReference(referenceIndex));
                }
                // =====================================
                // Allow the subclasses to control this!
                // =====================================
                result.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return result;
        }

        // ============================
        public override string GetValueString()
        {
            // XmlConvert gives culture-independent text, for example 50 becomes "50" on any
            // locale.
            string result = System.Xml.XmlConvert.ToString(this.Value);
            return result;
        }

    }
}
