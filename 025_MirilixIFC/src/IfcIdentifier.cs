/*
 * Holds an identifier as a plain string read from entity tokens.
 * GenerateIfcIdentifierFromEntityTokenList accepts three forms: a type name followed by a list
 * whose children hold the value, a reference that yields a placeholder for later resolution, or a
 * bare value read straight from the current list. GetValueString returns the stored string
 * unchanged.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcIdentifier : IFCBasicObject
    {
        #region constructors
        public IfcIdentifier(int index = -1):base(index)
        {}

        public IfcIdentifier(IFCObjectReference objectReference)
        : base(objectReference)
        { }

        #endregion

        #region Attributes
        public string Value
        { get; set; }
        #endregion

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Genertor
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            #region Read Value
            Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
            #endregion
        }

        public static IFCBasicObject GenerateIfcIdentifierFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            // Created before the token is examined; on the reference path it is discarded and a
            // reference-only object is returned instead.
            IfcIdentifier instance = new IfcIdentifier(index);

            string item = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(item);
            if (type == "IFCIDENTIFIER")
            {
                position++;
                IFCEntityTokenList getTypeEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (getTypeEntityTokenList == null)
                {
                    return null;
                }

                int subposition = 0;
                instance.GenerateMembersFromEntityTokens(getTypeEntityTokenList.Children, ref subposition);
                // Steps past the list token, because the value itself was read from the children
                // with a separate counter.
                position++;
            }
            else
            {
                int refNo = IFCDataTransformation.GetReferenceIndex(item);
                if (refNo >= 0)
                {
                    position++;
                    return new IfcIdentifier(new IFCObjectReference(refNo));
                }
                else
                {
                    // Bare form: the value is read from the outer list at the current position, so
                    // position moves by whatever Convert2String consumes there.
                    instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
            return instance;
        }

        public override string GetValueString()
        {
            return Value;
        }

    }
}
