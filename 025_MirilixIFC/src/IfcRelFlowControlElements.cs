/*
 * Reads an IfcRelFlowControlElements relationship, a list of control elements attached to one flow
 * element, and resolves their references. GenerateMembersFromEntityTokens reads the IfcRelConnects
 * attributes, then the RelatedControlElements list, then RelatingFlowElement from the token after
 * the list. ResolveReferences follows the same order. It replaces list placeholders in place and
 * replaces the single member by assignment.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelFlowControlElements : IfcRelConnects
    {
        public IfcRelFlowControlElements(int index = -1)
            : base(index)
        { }

        public IfcRelFlowControlElements(Data.IFCObjectReference objectReference)
            : base(objectReference)
        { }

        public List<IfcDistributionControlElement> RelatedControlElements { get; set; }

        public IfcDistributionFlowElement RelatingFlowElement { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int term = 0;
            int count = 0;
            int iter = 0;
            IFCEntityTokenList tokenList = null;
            RelatedControlElements = new List<IfcDistributionControlElement>();
            // Consumes the list token even when it is not a list, so position moves on to the flow
            // element token. A non-list leaves the list empty.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                term = 0;
                iter = 0;
                count = tokenList.Children.Count();

                // Parses the children with a private cursor, term, while iter limits the passes to
                // the child count. Example: two reference children move term through 0, 1, 2, and
                // the loop ends with two elements.
                while (iter++ < count && term < count)
                {
                    IfcDistributionControlElement entityIfc = (IfcDistributionControlElement)IfcDistributionControlElement.GenerateIfcDistributionControlElementFromEntityTokenList(tokenList.Children, ref term);
                    RelatedControlElements.Add(entityIfc);
                }
            }

            // Read from the outer token list at position, not from tokenList, because it is the
            // attribute that follows the control element list.
            RelatingFlowElement = (IfcDistributionFlowElement)IfcDistributionFlowElement.GenerateIfcDistributionFlowElementFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null for a null or exhausted stream, and for an optional token, which it skips.
        /// A bare reference produces a placeholder and advances one token.
        /// </summary>
        public static Base.IFCBasicObject GenerateIfcRelFlowControlElementsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(entityTokenBuffer);
            if (type == "IFCRELFLOWCONTROLELEMENTS")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelFlowControlElements(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelFlowControlElements entityIfc = new IfcRelFlowControlElements(index);

            position++;

            int term = 0;
            entityIfc.GenerateMembersFromEntityTokens(tokenList.Children, ref term);

            return entityIfc;
        }

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            int count = 0;
            int iter = 0;
            if (RelatedControlElements != null)
            {
                count = RelatedControlElements.Count;
                for(iter = 0; iter < count; ++iter)
                {
                    if (RelatedControlElements[iter] != null && RelatedControlElements[iter].IsReference())
                    {
                        referenceIndex = RelatedControlElements[iter].ObjectReference.ReferenceIndex;
                        IfcDistributionControlElement objectIfc = null;
                        // An unknown index leaves objectIfc null, so the slot becomes null rather
                        // than being removed; element order and count are unchanged.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!RelatedControlElements[iter].IsSelectType())
                                objectIfc = objectDictionary[referenceIndex] as IfcDistributionControlElement;
                            else
                            {
                                objectIfc = new IfcDistributionControlElement(referenceIndex);
                                objectIfc.ResolveReferences(objectDictionary);
                            }
                        }
                        // Remove-then-insert at iter replaces the element in place, which keeps
                        // the count cached before the loop valid.
                        RelatedControlElements.RemoveAt(iter);
                        RelatedControlElements.Insert(iter, objectIfc);
                    }
                }
            }

            // Unlike the list slots, the single flow element is set to null on an unknown index. A
            // select-typed reference gets a new IfcDistributionFlowElement that resolves itself.
            if (RelatingFlowElement != null && RelatingFlowElement.IsReference())
            {
                referenceIndex = RelatingFlowElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatingFlowElement.IsSelectType())
                        RelatingFlowElement = objectDictionary[referenceIndex] as IfcDistributionFlowElement;
                    else
                    {
                        RelatingFlowElement = new IfcDistributionFlowElement(referenceIndex);
                        RelatingFlowElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingFlowElement = null;
                }
            }
        }
    }
}
