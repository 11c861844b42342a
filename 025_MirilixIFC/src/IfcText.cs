/*
 * Holds one string value read from an IFC entity token stream, with a shared cursor moving through
 * the tokens. The static generator looks at the token under the cursor and handles four forms: an
 * optional marker, which gives null; a typed form followed by a parenthesized child list; a
 * reference to another entity; or an inline value. GetValueString returns the stored string
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcText : IFCBasicObject
    {
        public string Value { get; set; }

        public IfcText(int index = -1) : base(index) { }
        public IfcText(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// Base members are read first and then one string, so the cursor ends past both. A null
        /// token list leaves Value unchanged.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            this.Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcTextFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            // The optional token is consumed so that the caller's next field starts at the
            // following token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcText embededObject = new IfcText(index);
            string temp = entityTokens[position].EntityTokenBuffer;
            string tempType = IFCDataTransformation.GetType(temp);
            // In the typed form the cursor steps over the type token onto the list token. The
            // list's children are parsed with their own cursor starting at 0, and then the cursor
            // steps over the list. For example, [IFCTEXT, (...)] at position 5 leaves position at
            // 7.
            if (tempType == "IFCTEXT")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // If the token after the type is not a list, null is returned with position
                // already advanced by one.
                if (null == entityTokenList) return null;
                int tempPosition = 0;
                embededObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref tempPosition);
                position++;
            }
            else
            {
                // A non-negative index yields a placeholder holding only the reference, which
                // reference resolution replaces later.
                int reference = IFCDataTransformation.GetReferenceIndex(temp);
                if (reference >= 0)
                {
                    position++;
                    return new IfcText(new IFCObjectReference(reference));
                }
                else
                {
                    // When the token is neither typed nor a reference, the value is read in place
                    // from the outer list and the caller's cursor advances.
                    embededObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return embededObject;
        }
        public override string GetValueString()
        {
            return Value;
        }
    }
}
