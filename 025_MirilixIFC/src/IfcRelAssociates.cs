/*
 * Base relationship for associations; it holds the list of related objects and the logic to read
 * and link them. Parsing is positional: the factory hands the attribute list's children to
 * GenerateMembersFromEntityTokens. That method lets IfcRelationship consume its attributes, then
 * reads the next token as a nested list of IfcRoot entries. The subclasses shown call this
 * override before reading their own relating attribute, so the list sits between the inherited
 * attributes and theirs. ResolveReferences then replaces each reference entry in place from the
 * shared dictionary.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    //! The IfcRelAssociates is the generalization for all associations between objects and any external reference, constraint, classification, library, document, or material information.
    //! NOTE	Associations between objects can be named (inherited from IfcRelationship), it is not required to create further subtypes.
    //! HISTORY	New entity in IFC2X
    public class IfcRelAssociates : IfcRelationship
    {
        public IfcRelAssociates(int index = -1)
            : base(index)
        {

        }

        public IfcRelAssociates(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region RelatedObjects
        //The items that are associated to some external resource through this relationship.
        //! This member is mandatory.
        public List<IfcRoot> RelatedObjects { get; set; }
        #endregion

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The IfcRelationship attributes precede the related objects, so the base must advance
            // position first.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int ctr = 0;
            int count = 0;
            int l = 0;

            IFCEntityTokenList entityTokenList = null;

            // A fresh list is created on every parse, so an absent or non-list token leaves
            // RelatedObjects empty rather than null.
            RelatedObjects = new List<IfcRoot>();
            // Exactly one token is consumed for the whole set, whatever it turns out to be.
            entityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                ctr = 0;
                l = 0;
                count = entityTokenList.Children.Count();

                // ctr is the cursor the element parser advances, while l caps the loop at count
                // passes, so the loop ends even if a child parse does not move ctr. With 3
                // children, at most 3 elements are parsed.
                while (l++ < count && ctr < count)
                {
                    IfcRoot ifcRoot = (IfcRoot)IfcRoot.GenerateIfcRootFromEntityTokenList(entityTokenList.Children, ref ctr, index: -1);
                    // Null results are added as well rather than skipped.
                    RelatedObjects.Add(ifcRoot);
                }
            }
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssociatesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            if (type == "IFCRELASSOCIATES")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssociates(new IFCObjectReference(reference));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssociates ifcRelAssociates = new IfcRelAssociates(index);

            position++;

            int posn = 0;
            ifcRelAssociates.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssociates;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int contentReference = 0;

            if (RelatedObjects != null)
            {
                int ctr = RelatedObjects.Count;

                for (int i = 0; i < ctr; i++)
                {
                    // Only reference placeholders are touched; null slots and inline objects are
                    // left as they are.
                    if (RelatedObjects[i] != null && RelatedObjects[i].IsReference())
                    {
                        contentReference = RelatedObjects[i].ObjectReference.ReferenceIndex;

                        IfcRoot _ifcRoot = null;

                        if (objectDictionary.ContainsKey(contentReference))
                        {
                            if (!RelatedObjects[i].IsSelectType())
                                _ifcRoot = objectDictionary[contentReference] as IfcRoot;
                            else
                            {
                                _ifcRoot = new IfcRoot(contentReference);
                                _ifcRoot.ResolveReferences(objectDictionary);
                            }
                        }

                        // Removing and reinserting at i keeps the list length and the order of the
                        // other entries, so the loop bound ctr stays valid. An index absent from
                        // the dictionary leaves null in that slot.
                        RelatedObjects.RemoveAt(i);
                        RelatedObjects.Insert(i, _ifcRoot);
                    }
                }
            }
        }
        #endregion
    }
}
