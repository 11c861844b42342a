/*
 * Parses a distribution control element type from tokens and links its references, adding no
 * attributes of its own. The static factory returns null for an optional token, a reference-only
 * placeholder for a reference token, or a new instance whose inherited attributes are read from
 * the following token list. Both the attribute reader and ResolveReferences only forward to
 * IfcDistributionElementType after a null check.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// IfcDistributionControlElementType
    /// </summary>
    public class IfcDistributionControlElementType : IfcDistributionElementType
    {
        /// <summary>
        /// The index is forwarded unchanged; the factory passes its own index argument here.
        /// </summary>
        public IfcDistributionControlElementType(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Reference-only placeholder; its inherited attributes are never read from tokens.
        /// </summary>
        public IfcDistributionControlElementType(Data.IFCObjectReference objectReference)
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

            // No attributes of its own, so position moves only by what the base readers consume.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionControlElementTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // An absent list or a cursor past the end yields null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional marker is skipped as one token.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // The type name sits in its own token, so the attribute list is expected next.
            if (type == "IFCDISTRIBUTIONCONTROLELEMENTTYPE")
            {
                ++position;
            }
            else
            {
                // A non-negative reference index consumes one token and returns a placeholder;
                // otherwise the current token is tried as a list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionControlElementType(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // A non-list token yields null, even after position has moved past a type name.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcDistributionControlElementType result = new IfcDistributionControlElementType(index);
            ++position;
            // A local cursor from zero walks the children while the outer position moves past the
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

            // Nothing of its own to link; inherited references are resolved by the base.
            base.ResolveReferences(objectDictionary);
        }
    }
}
