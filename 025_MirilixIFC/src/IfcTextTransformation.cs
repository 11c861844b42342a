using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// Holds one text value read either from a typed wrapper with its own attribute list or
    /// straight from a bare token.
    /// </summary>
    public class IfcTextTransformation : IFCBasicObject
    {
        public string Value { set; get; }

        /// <summary>
        /// Constructor for the IfcTextTransformation class
        /// </summary>
        public IfcTextTransformation(int index = -1) : base(index) { }

        /// <summary>
        /// Constructor for the IfcTextTransformation class
        /// </summary>
        public IfcTextTransformation(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Generate members from Entity Tokens
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {

            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2String is expected to advance position past the token it reads.
            Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
        }

        /// <summary>
        /// Generate Ifc Text Transformation From Entity Token List
        /// </summary>
        public static IFCBasicObject GenerateIfcTextTransformationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;//default the value to $
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcTextTransformation container = new IfcTextTransformation(index);

            //if the entity token is a reference to a new object
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCTEXTTRANSFORMATION")
            {
                // The wrapped form is a type name followed by an attribute list. Both tokens are
                // used, so position moves on by two in total.
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // A type name with no attribute list after it returns null, with position already
                // moved past the name.
                if (entityTokenList == null)
                { return null; }
                int subposition = 0;
                container.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subposition);
                // Moving past the list here, after the children have been parsed, lets the next
                // field start at the following token.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTextTransformation(new IFCObjectReference(referenceIndex));
                }

                //if it it doesn't have a wrapper, then it should be a enumeration type
                container.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // The unwrapped value is read directly from the outer token list, so position is
            // advanced by the member parser rather than here.
            return container;
        }
    }
}
