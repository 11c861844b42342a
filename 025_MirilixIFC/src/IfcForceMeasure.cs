/*
 * Holds a single real-valued force measure and reads it from a parsed IFC token stream that is
 * shared through a position cursor. The static factory looks at the token at the cursor and takes
 * one of four paths: it skips an optional marker, returns a reference placeholder, unwraps a typed
 * form such as IFCFORCEMEASURE(...) whose list token holds the value, or reads the bare value in
 * place. GenerateMembersFromEntityTokens lets the base class consume its members first and then
 * reads Value. GetValueString turns Value back into text.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcForceMeasure
    // ============================

    // ATTRIBUTES
    // - [1] NAME:Value; TYPE:REAL
    // ============================
    public class IfcForceMeasure : IFCBasicObject
    {
        // CONSTRUCTOR

        public IfcForceMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Builds a placeholder that carries only a reference; the factory returns one when the
        /// token names another instance, and Value stays at its default of 0 on such an object.
        /// </summary>
        public IfcForceMeasure(IFCObjectReference objectReference) : base(objectReference)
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
            

            // Convert2Double receives position by reference, so it reads the current token and can
            // move the cursor on for whatever the caller parses next.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

        // ============================

        public static IFCBasicObject GenerateIfcForceMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // A null list or a cursor at or past the end yields null and leaves position
            // unchanged.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            IfcForceMeasure result = new IfcForceMeasure(index);
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // In the typed form the name token is followed by a list token whose children hold the
            // value; the children are read with a fresh cursor from 0, and the outer position
            // steps over both tokens, for example from 4 to 6.
            if (type == "IFCFORCEMEASURE")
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
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcForceMeasure(new IFCObjectReference(referenceIndex));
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
            // XmlConvert formats with the invariant culture whatever the machine locale, so 1500.5
            // becomes "1500.5" and never "1500,5".
            string result = System.Xml.XmlConvert.ToString(this.Value);
            return result;
        }

    }
}
