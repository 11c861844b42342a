/*
 * Wraps a text-alignment string taken from the entity token stream. The generator either skips an
 * optional marker, or parses a typed form from its child list, or returns a reference placeholder,
 * or reads the string inline from the current token. The protected member reader does the actual
 * reading in the first and last cases.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcTextAlignment : IFCBasicObject
    {
        public string Value { get; set; }

        public IfcTextAlignment(int index = -1) : base(index) { }
        public IfcTextAlignment(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// The base reader runs before the string is read, keeping the token order. Each call moves
        /// the shared cursor past what it consumed.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTextAlignmentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            // Skipping the optional token keeps later fields aligned, even though no object is
            // produced.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcTextAlignment embededObject = new IfcTextAlignment(index);
            string temp = entityTokens[position].EntityTokenBuffer;
            string tempType = IFCDataTransformation.GetType(temp);
            // The typed form needs a list token right after the type token. Its children are read
            // with a fresh cursor from 0, and the outer cursor then passes the list. So two tokens
            // are consumed in total.
            if (tempType == "IFCTEXTALIGNMENT")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // When the list is missing, null is returned after the cursor has moved past the
                // type token.
                if (null == entityTokenList) return null;
                int tempPosition = 0;
                embededObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
            }
            else
            {
                // A reference index of zero or more yields an object that stores only that
                // reference. It stays unlinked until references are resolved.
                int reference = IFCDataTransformation.GetReferenceIndex(temp);
                if (reference >= 0)
                {
                    position++;
                    return new IfcTextAlignment(new IFCObjectReference(reference));
                }
                else
                {
                    // Inline form: the string value sits at the cursor itself and is consumed from
                    // the caller's list.
                    embededObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return embededObject;
        }
    }
}
