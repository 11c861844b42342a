/*
 * Reads an IfcRelCoversSpaces relationship from parsed tokens and later links it to the objects it
 * names. The static generator steps over the type token and passes the children of the attribute
 * list to GenerateMembersFromEntityTokens. That method lets the base class take its attributes
 * first, then reads RelatedSpace and the RelatedCoverings list in that positional order. Tokens
 * written as references become placeholder objects until ResolveReferences swaps them for
 * dictionary entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelCoversSpaces : IfcRelConnects
    {
        public IfcRelCoversSpaces(int index = -1)
            : base(index)
        {
        }

        public IfcRelCoversSpaces(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcSpace RelatedSpace { get; set; }

        public List<IfcCovering> RelatedCoverings { get; set; }

        /// <summary>
        /// Attributes are positional, so the base call must come first: it moves position past the
        /// inherited attributes and onto the space token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            RelatedSpace = (IfcSpace)IfcSpace.GenerateIfcSpaceFromEntityTokenList(entityTokens, ref position);

            int term = 0;
            int count = 0;
            int iter = 0;
            IFCEntityTokenList tokenList = null;
            RelatedCoverings = new List<IfcCovering>();
            // position moves past this token even when it is not a list, which keeps any later
            // attribute aligned; a non-list leaves RelatedCoverings empty, not null.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                term = 0;
                iter = 0;
                count = tokenList.Children.Count();

                // term is a cursor inside the child list, and each generator advances it by what
                // it consumes. iter caps the loop at count passes, so a parse that leaves term
                // unchanged cannot loop forever. Example: three reference children of one token
                // each move term through 0, 1, 2, 3 and yield three items.
                while (iter++ < count && term < count)
                {
                    IfcCovering entityIfc = (IfcCovering)IfcCovering.GenerateIfcCoveringFromEntityTokenList(tokenList.Children, ref term);
                    RelatedCoverings.Add(entityIfc);
                }
            }
        }

        /// <summary>
        /// Returns null on a null or exhausted stream, and on an optional token after stepping over
        /// it. A bare reference consumes one token and yields a placeholder. Otherwise the
        /// attribute list is parsed with its own cursor starting at 0, and position ends just past
        /// that list.
        /// </summary>
        public static Base.IFCBasicObject GenerateIfcRelCoversSpacesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // If the type differs and no reference index is found, position stays where it is and
            // the same token is tried as an attribute list below.
            if (type == "IFCRELCOVERSSPACES")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelCoversSpaces(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelCoversSpaces entityIfc = new IfcRelCoversSpaces(index);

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

            if (RelatedSpace != null && RelatedSpace.IsReference())
            {
                referenceIndex = RelatedSpace.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatedSpace.IsSelectType())
                        RelatedSpace = objectDictionary[referenceIndex] as IfcSpace;
                    else
                    {
                        RelatedSpace = new IfcSpace(referenceIndex);
                        RelatedSpace.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedSpace = null;
                }
            }

            int count = 0;
            int iter = 0;
            if (RelatedCoverings != null)
            {
                count = RelatedCoverings.Count;
                for(iter = 0; iter < count; ++iter)
                {
                    if (RelatedCoverings[iter] != null && RelatedCoverings[iter].IsReference())
                    {
                        referenceIndex = RelatedCoverings[iter].ObjectReference.ReferenceIndex;
                        IfcCovering objectIfc = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!RelatedCoverings[iter].IsSelectType())
                                objectIfc = objectDictionary[referenceIndex] as IfcCovering;
                            else
                            {
                                objectIfc = new IfcCovering(referenceIndex);
                                objectIfc.ResolveReferences(objectDictionary);
                            }
                        }
                        RelatedCoverings.RemoveAt(iter);
                        RelatedCoverings.Insert(iter, objectIfc);
                    }
                }
            }
        }
    }
}
