/*
 * Parses a distribution element type from tokens and links its references, contributing no
 * attributes beyond IfcElementType. The static factory gives null for an optional marker, a
 * placeholder for a reference token, or a new instance filled from the token list that follows.
 * IfcDistributionControlElementType and IfcDistributionFlowElementType derive from it and call its
 * reader and ResolveReferences before their own work.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;

    /// <summary>
    /// Type of distribution element.
    /// </summary>
    public class IfcDistributionElementType : IfcElementType
    {
        /// <summary>
        /// Forwards the index to the base; the factory supplies its own index argument.
        /// </summary>
        public IfcDistributionElementType(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Reference-only placeholder; no attributes are read into it.
        /// </summary>
        public IfcDistributionElementType(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// generate attributes from a list of entity tokens.
        /// </summary>
        /// <param name="entityTokens">0 based list.</param>
        /// <param name="position">postion to start.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Only inherited attributes are read, so derived readers continue from wherever this
            // leaves position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null is returned with position unchanged when no token remains.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional marker takes one token and produces null.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // Matching type name: skip it and expect the attribute list in the next token.
            if (type == "IFCDISTRIBUTIONELEMENTTYPE")
            {
                ++position;
            }
            else
            {
                // Reference tokens become placeholders after one token; a negative index falls
                // through to the list check.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionElementType(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // A non-list token gives null; position may already sit past a type name.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcDistributionElementType result = new IfcDistributionElementType(index);
            ++position;
            // A zero-based local cursor reads the children, and the outer position moves past the
            // list by one.
            int localPostion = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref localPostion);
            return result;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // No reference attributes are declared here, so only the base links anything.
            base.ResolveReferences(objectDictionary);
        }
    }
}
