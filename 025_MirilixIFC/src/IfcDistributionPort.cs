/*
 * Parses a distribution port from tokens and links its references, adding a flow direction to the
 * attributes of IfcPort. The static factory returns null for an optional marker, a reference-only
 * placeholder for a reference token, or a new instance filled from the token list that follows.
 * Filling reads the inherited port attributes first and then FlowDirection from the next token.
 * ResolveReferences later replaces a placeholder FlowDirection with the object its index points to
 * in the dictionary.
 */
namespace Mirilix.IFC
{
    using System.Collections.Generic;

    /// <summary>
    /// Used to define discrete distribution ports based on flow element type.
    /// </summary>
    public class IfcDistributionPort : IfcPort
    {
        /// <summary>
        /// The index is forwarded to the base; the factory passes its own index argument here.
        /// </summary>
        public IfcDistributionPort(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Placeholder for a reference token; none of its attributes are read.
        /// </summary>
        public IfcDistributionPort(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Gets or sets FlowDirection
        /// </summary>
        public IfcFlowDirectionEnum FlowDirection { get; set; }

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

            // IfcPort's attributes precede FlowDirection in the token list, so the base reader
            // must run first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The enumeration factory advances position past all tokens it consumes, whether an
            // optional marker, a reference or a literal.
            this.FlowDirection = (IfcFlowDirectionEnum)IfcFlowDirectionEnum.GenerateIfcFlowDirectionEnumFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionPortFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Nothing left to read: null is returned and position is unchanged.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional marker consumes its token and returns null.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            // A type-name token is consumed alone, with the attribute list expected next.
            if (type == "IFCDISTRIBUTIONPORT")
            {
                ++position;
            }
            else
            {
                // A non-negative reference index returns a placeholder after one token; a negative
                // index lets the current token be tried as a list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionPort(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // A non-list token means null, though a type name may already have been consumed.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcDistributionPort result = new IfcDistributionPort(index);
            ++position;
            int localPostion = 0;
            // The children use a local cursor, so the outer position moves past the list by
            // exactly one.
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref localPostion);
            return result;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Only a placeholder holding a reference is linked; inline values and null stay as
            // they are.
            if (this.FlowDirection != null && this.FlowDirection.IsReference())
            {
                referenceIndex = this.FlowDirection.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // For a non-select type the dictionary entry replaces the placeholder; the as
                    // cast gives null if that entry has another type.
                    if (!this.FlowDirection.IsSelectType())
                    {
                        this.FlowDirection = objectDictionary[referenceIndex] as IfcFlowDirectionEnum;
                    }
                    else
                    {
                        // For a select type a new instance with the referenced index is built and
                        // resolves itself against the same dictionary.
                        this.FlowDirection = new IfcFlowDirectionEnum(referenceIndex);
                        this.FlowDirection.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index missing from the dictionary leaves FlowDirection null.
                    this.FlowDirection = null;
                }
            }
        }
    }
}
