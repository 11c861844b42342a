/*
 * Reads an IfcRelDecomposes relationship, one whole object and a list of its parts, from tokens
 * and resolves its references afterwards. The generator consumes the type token and the attribute
 * list. GenerateMembersFromEntityTokens then reads the base attributes, RelatingObject and the
 * RelatedObjects list in that order. ResolveReferences must run once every entity is in the
 * dictionary, keyed by reference index.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelDecomposes : IfcRelationship
    {
        public IfcRelDecomposes(int index = -1)
            : base(index)
        {
        }

        public IfcRelDecomposes(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcObjectDefinition RelatingObject { get; set; }

        public List<IfcObjectDefinition> RelatedObjects { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads the single whole-object attribute; if it is a reference, it stays a
            // placeholder until ResolveReferences.
            RelatingObject = (IfcObjectDefinition)IfcObjectDefinition.GenerateIfcObjectDefinitionFromEntityTokenList(entityTokens, ref position);

            int term = 0;
            int count = 0;
            int iter = 0;
            IFCEntityTokenList tokenList = null;
            RelatedObjects = new List<IfcObjectDefinition>();
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                term = 0;
                iter = 0;
                count = tokenList.Children.Count();

                while (iter++ < count && term < count)
                {
                    IfcObjectDefinition entityIfc = (IfcObjectDefinition)IfcObjectDefinition.GenerateIfcObjectDefinitionFromEntityTokenList(tokenList.Children, ref term);
                    RelatedObjects.Add(entityIfc);
                }
            }
        }

        public static Base.IFCBasicObject GenerateIfcRelDecomposesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCRELDECOMPOSES")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelDecomposes(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelDecomposes entityIfc = new IfcRelDecomposes(index);

            position++;

            int term = 0;
            entityIfc.GenerateMembersFromEntityTokens(tokenList.Children, ref term);

            return entityIfc;
        }

        /// <summary>
        /// Does nothing when the dictionary is null. The base resolves inherited members before
        /// this class touches its own, and only members marked as references are replaced.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            if (RelatingObject != null && RelatingObject.IsReference())
            {
                referenceIndex = RelatingObject.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference takes the dictionary entry directly, and the as-cast gives
                    // null if that entry is not an IfcObjectDefinition. A select-typed reference
                    // instead gets a new IfcObjectDefinition built with the index, which then
                    // resolves its own members against the same dictionary.
                    if (!RelatingObject.IsSelectType())
                        RelatingObject = objectDictionary[referenceIndex] as IfcObjectDefinition;
                    else
                    {
                        RelatingObject = new IfcObjectDefinition(referenceIndex);
                        RelatingObject.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An index absent from the dictionary clears the member, so no placeholder is
                    // left behind.
                    RelatingObject = null;
                }
            }

            int count = 0;
            int iter = 0;
            if (RelatedObjects != null)
            {
                count = RelatedObjects.Count;
                for(iter = 0; iter < count; ++iter)
                {
                    if (RelatedObjects[iter] != null && RelatedObjects[iter].IsReference())
                    {
                        referenceIndex = RelatedObjects[iter].ObjectReference.ReferenceIndex;
                        IfcObjectDefinition objectIfc = null;
                        // Unlike the single member, a missing index does not drop the entry:
                        // objectIfc stays null and takes the placeholder's slot.
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!RelatedObjects[iter].IsSelectType())
                                objectIfc = objectDictionary[referenceIndex] as IfcObjectDefinition;
                            else
                            {
                                objectIfc = new IfcObjectDefinition(referenceIndex);
                                objectIfc.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and reinserting at iter replaces the element in place, so order
                        // and Count are kept and the count cached before the loop stays correct.
                        // Example: [ref 5, ref 9] with only 5 in the dictionary becomes [object 5,
                        // null].
                        RelatedObjects.RemoveAt(iter);
                        RelatedObjects.Insert(iter, objectIfc);
                    }
                }
            }
        }
    }
}
