/*
 * Reads the shared part of the IfcRelDefines relationships, the list of objects being defined, and
 * resolves it. IfcRelDefinesByProperties and IfcRelDefinesByType call this class's
 * GenerateMembersFromEntityTokens and ResolveReferences before their own code. As a result,
 * RelatedObjects is read right after the IfcRelationship attributes and ahead of their relating
 * attribute. The static generator handles the type token, bare references and the attribute list
 * in the same way as the other relationship readers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelDefines : IfcRelationship
    {
        public IfcRelDefines(int index = -1)
            : base(index)
        {
        }

        public IfcRelDefines(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public List<IfcObject> RelatedObjects { get; set; }

        /// <summary>
        /// Leaves position one token past the RelatedObjects list, which is where the subclasses
        /// expect their relating attribute to start.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int term = 0;
            int count = 0;
            int iter = 0;
            IFCEntityTokenList tokenList = null;
            RelatedObjects = new List<IfcObject>();
            // A token that is not a list is still consumed, and RelatedObjects is left as an empty
            // list.
            tokenList = entityTokens[position++] as IFCEntityTokenList;
            if (tokenList != null && tokenList.Children != null)
            {
                term = 0;
                iter = 0;
                count = tokenList.Children.Count();

                // The loop stops when term reaches the child count or after count passes. Example:
                // four child tokens holding two typed entities, each a type token plus its list,
                // move term through 0, 2, 4 and give two items.
                while (iter++ < count && term < count)
                {
                    IfcObject entityIfc = (IfcObject)IfcObject.GenerateIfcObjectFromEntityTokenList(tokenList.Children, ref term);
                    RelatedObjects.Add(entityIfc);
                }
            }
        }

        public static Base.IFCBasicObject GenerateIfcRelDefinesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCRELDEFINES")
                position++;
            else
            {
                int referenceId = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceId >= 0)
                {
                    position++;
                    return new IfcRelDefines(new Data.IFCObjectReference(referenceId));
                }
            }

            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcRelDefines entityIfc = new IfcRelDefines(index);

            position++;

            int term = 0;
            entityIfc.GenerateMembersFromEntityTokens(tokenList.Children, ref term);

            return entityIfc;
        }

        /// <summary>
        /// Each referenced element is replaced in place by its dictionary entry, or by a fresh
        /// self-resolving IfcObject for select types. An unknown index leaves null in that slot, so
        /// the list keeps its length.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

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
                        IfcObject objectIfc = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!RelatedObjects[iter].IsSelectType())
                                objectIfc = objectDictionary[referenceIndex] as IfcObject;
                            else
                            {
                                objectIfc = new IfcObject(referenceIndex);
                                objectIfc.ResolveReferences(objectDictionary);
                            }
                        }
                        RelatedObjects.RemoveAt(iter);
                        RelatedObjects.Insert(iter, objectIfc);
                    }
                }
            }
        }
    }
}
