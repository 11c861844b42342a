/*
 * Holds a descriptive measure as a plain string read from the token stream. The static generator
 * accepts the typed form, with a type-name token followed by a list holding the value, or the bare
 * form, with the value token at position. A reference token produces a placeholder holding just
 * its index, and an optional token gives null. GetValueString returns the stored text unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcDescriptiveMeasure : IFCBasicObject
    {
        /// <summary>
        /// Null until parsed, since neither constructor sets it.
        /// </summary>
        public string Value { get; set; }

        public IfcDescriptiveMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcDescriptiveMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #region methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) 
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads one token as text and advances position past it.
            this.Value = IFCDataTransformation.Convert2String(entityTokens, ref position);

        }

        public new static IFCBasicObject GenerateIfcDescriptiveMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {

                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            // Built up front with the index argument; the reference branch discards it and returns
            // a placeholder instead.
            IfcDescriptiveMeasure ifcDescriptiveMeasure = new IfcDescriptiveMeasure(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            //the entity's name is tagged in EntityTokenBuffer
            String enityType = IFCDataTransformation.GetType(entityTokenBuffer);
            if (enityType == "IFCDESCRIPTIVEMEASURE")
            {
                position += 1;
                IFCEntityTokenList childEntityPropertyList = entityTokens[position] as IFCEntityTokenList;
                // Without a list after the type name, null is returned with position left on that
                // token.
                if (childEntityPropertyList == null)
                    return null;
                int childposition = 0;
                ifcDescriptiveMeasure.GenerateMembersFromEntityTokens(childEntityPropertyList.Children, ref childposition);
                // The child was read with its own cursor, so the outer position steps past the
                // list here.
                position += 1;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (reference >= 0)
                {
                    position += 1;
                    return new IfcDescriptiveMeasure(new IFCObjectReference(reference));
                }
                // Bare form: the current token is the value itself and is consumed as one token.
                ifcDescriptiveMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcDescriptiveMeasure;
        }

        /// <summary>
        /// Returns Value with no formatting, so a placeholder or unparsed instance gives null.
        /// </summary>
        public override string GetValueString()
        {
            return this.Value;
        }

        #endregion
    }
}
