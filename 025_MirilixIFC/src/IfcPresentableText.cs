/*
 * Wraps a single string value read with Convert2String. Like the power measure, its factory
 * accepts three forms. A typed form keeps the value in a parenthesised list. A reference returns a
 * placeholder. A bare value is read straight from the current token.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPresentableText : IFCBasicObject
    {
        public string Value { get; set; }

        public IfcPresentableText(int index = -1) : base(index)
        {
        }

        public IfcPresentableText(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2String(entityTokens, ref position);
        }

        /// <summary>
        /// An optional token is skipped and gives null. On the typed path both the type token and
        /// its list are consumed, while the string itself is read with a separate cursor. If no
        /// list follows the type name, null is returned with position left on that token.
        /// </summary>
        public static IFCBasicObject GenerateIfcPresentableTextFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcPresentableText result = new IfcPresentableText(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if (typeName == "IFCPRESENTABLETEXT")
            {
                ++position;
                if (!(entityTokens[position] is IFCEntityTokenList tokenList))
                    return null;
                int pos = 0;
                result.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);
                ++position;
            }
            else
            {
                // A non-negative index means a reference, and the result built above is dropped in
                // favour of a placeholder.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (-1 < referenceIndex)
                {
                    ++position;
                    return new IfcPresentableText(new Data.IFCObjectReference(referenceIndex));
                }
                else
                    result.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return result;
        }
    }
}
