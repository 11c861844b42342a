namespace Mirilix.IFC
{
    using System.Collections.Generic;

    /// <summary>
    /// A distribution flow element is a discrete link in a flow distribution
    /// or network.
    /// It is a distribution element that may possess associated openings for which
    /// voids are created to accommodate this situation.
    /// Instances of IfcDistributionFlowElements may represent physical elements such
    /// as a fitting, coupling or valve or it may be a conceptual unit of flow control
    /// such as an IfcController.
    /// </summary>
    public class IfcDistributionFlowElement : IfcDistributionElement
    {
        /// <summary>
        /// Index defaults to -1 when the record is built without a numbered slot in the model file.
        /// </summary>
        public IfcDistributionFlowElement(int index = -1)
            : base(index)
        {
        }

        public IfcDistributionFlowElement(Data.IFCObjectReference objectReference)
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

            // No own attributes exist; the parent reads all of them and advances position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// generate a instance or instances from the entity tokens list.
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Base.IFCBasicObject GenerateIfcDistributionFlowElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token still consumes one slot so the caller's position stays aligned.
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);
            if (type == "IFCDISTRIBUTIONFLOWELEMENT")
            {
                ++position;
            }
            else
            {
                // A reference yields a placeholder with no members; it is filled in only by
                // ResolveReferences.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    ++position;
                    return new IfcDistributionFlowElement(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // The attribute list must follow the type name, or be the current token when no name
            // is present; otherwise null is returned.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcDistributionFlowElement result = new IfcDistributionFlowElement(index);
            ++position;
            // Children are parsed with their own position starting at 0; the outer position
            // advances by one.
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

            // Only inherited references need resolving at this level.
            base.ResolveReferences(objectDictionary);
        }
    }
}
