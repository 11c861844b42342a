/*
 * Reads an IfcRelFillsElement relationship, an opening paired with the element that fills it, and
 * resolves both ends. GenerateMembersFromEntityTokens reads the IfcRelConnects attributes, then
 * the opening, then the filling element, each advancing the shared position. ResolveReferences
 * applies the same rule to each of the two members independently, so one can end up null while the
 * other resolves.
 */
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcRelFillsElement : IfcRelConnects
    {
        public IfcRelFillsElement(int index = -1)
            : base(index)
        { }

        public IfcRelFillsElement(Data.IFCObjectReference objectReference)
            : base(objectReference)
        { }

        public IfcOpeningElement RelatingOpeningElement { get; set; }

        public IfcElement RelatedBuildingElement { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The order matches the attribute order, with the opening before the filling element;
            // each call leaves position on the next attribute.
            RelatingOpeningElement = (IfcOpeningElement)IfcOpeningElement.GenerateIfcOpeningElementFromEntityTokenList(entityTokens, ref position);

            RelatedBuildingElement = (IfcElement)IfcElement.GenerateIfcElementFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null if the stream is null or used up, or after skipping an optional token. A
        /// reference token yields a placeholder with that index; a typed entity consumes the type
        /// token and the attribute list.
        /// </summary>
        public static Base.IFCBasicObject GenerateIfcRelFillsElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCRELFILLSELEMENT")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelFillsElement(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelFillsElement entityIfc = new IfcRelFillsElement(index);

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

            if (RelatingOpeningElement != null && RelatingOpeningElement.IsReference())
            {
                referenceIndex = RelatingOpeningElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference takes the dictionary entry, which becomes null when that
                    // entry is not an IfcOpeningElement. A select type gets a new
                    // IfcOpeningElement built with the index, which resolves its own members.
                    if (!RelatingOpeningElement.IsSelectType())
                        RelatingOpeningElement = objectDictionary[referenceIndex] as IfcOpeningElement;
                    else
                    {
                        RelatingOpeningElement = new IfcOpeningElement(referenceIndex);
                        RelatingOpeningElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatingOpeningElement = null;
                }
            }

            // Resolved independently of the opening: an unknown index here clears only
            // RelatedBuildingElement.
            if (RelatedBuildingElement != null && RelatedBuildingElement.IsReference())
            {
                referenceIndex = RelatedBuildingElement.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!RelatedBuildingElement.IsSelectType())
                        RelatedBuildingElement = objectDictionary[referenceIndex] as IfcElement;
                    else
                    {
                        RelatedBuildingElement = new IfcElement(referenceIndex);
                        RelatedBuildingElement.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    RelatedBuildingElement = null;
                }
            }
        }
    }
}
