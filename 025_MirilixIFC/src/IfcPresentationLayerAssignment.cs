/*
 * Parses one presentation layer assignment from a list of STEP entity tokens, then replaces its
 * reference placeholders with the parsed objects. The static generator decides whether the token
 * at the cursor is an inline entity, a "#n" reference or an omitted value. For an inline entity it
 * hands the child tokens to GenerateMembersFromEntityTokens, which reads the base attributes and
 * then Name, Description, AssignedItems and Identifier in that order. ResolveReferences must run
 * afterwards, once every instance is in the index-keyed dictionary, because until then referenced
 * attributes hold only IFCObjectReference placeholders.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// From STEP Part 42:
    /// This entity specifies an item as a member of a layer.
    /// </summary>
    /// <remarks>
    /// The layer in which the item is a member is defined by the Name attribute.
    /// <para>Formal Propositions:</para>
    /// <para>NoDanglingPoints: For each of the curves in AssignedItems that is referenced to by a presentation layer, the end points of the curve shall also be referenced to by a presentation layer.</para>
    /// </remarks>
    public class IfcPresentationLayerAssignment : IFCBasicObject
    {
        /// <summary>
        /// The index is the record number of the instance line and defaults to -1 when the caller
        /// supplies none.
        /// </summary>
        public IfcPresentationLayerAssignment(int index = -1)
            : base(index)
        {

        }
        /// <summary>
        /// Creates a placeholder that carries only the reference number; the owning object's
        /// ResolveReferences later swaps it for the real instance.
        /// </summary>
        public IfcPresentationLayerAssignment(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Name of the layer.
        /// </summary>
        public IfcLabel Name { get; set; }
        /// <summary>
        /// Additional descriptive text for this layer.
        /// </summary>
        public IfcText Description { get; set; }
        /// <summary>
        /// The collection of entities that are assigned to the layer.
        /// </summary>
        public List<IfcLayeredItem> AssignedItems { get; set; }
        /// <summary>
        /// Possibly identifier from exchange structure (if the entity is divided among several files).
        /// </summary>
        public IfcIdentifier Identifier { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Base attributes are read first so that position sits on this class's first
            // attribute; each generator call moves position past the tokens it consumed.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);

            int i = 0, iCount = 0, iTotalCount = 0;
            IFCEntityTokenList ifcEntityTokenList = null;

            AssignedItems = new List<IfcLayeredItem>();

            // The slot is consumed with position++ even when the token is not a list, such as an
            // omitted value, so Identifier is still read from the next slot and AssignedItems
            // stays an empty list.
            ifcEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (ifcEntityTokenList != null && ifcEntityTokenList.Children != null)
            {
                i = 0;
                iTotalCount = 0;
                iCount = ifcEntityTokenList.Children.Count();

                // iTotalCount allows at most one pass per child, so a call that leaves i unchanged
                // cannot loop forever; with 3 children at most 3 items are added. Null results are
                // added as well, which keeps list positions in step with the children.
                while (iTotalCount++ < iCount && i < iCount)
                {
                    IfcLayeredItem entity = (IfcLayeredItem)IfcLayeredItem.GenerateIfcLayeredItemFromEntityTokenList(ifcEntityTokenList.Children, ref i);
                    AssignedItems.Add(entity);
                }
            }

            Identifier = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcPresentationLayerAssignmentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Returns null without moving position when the list is missing or exhausted; an
            // optional token is skipped and also yields null.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string data = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(data);
            // A token naming this type is consumed and the attribute list is expected in the next
            // token; otherwise a "#n" token returns a placeholder, and any other token is tried as
            // the attribute list itself.
            if (type == "IFCPRESENTATIONLAYERASSIGNMENT")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(data);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcPresentationLayerAssignment(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
                return null;

            // The caller's record number is stored, and the children are parsed with their own
            // cursor starting at 0, while position moves only past the list token.
            IfcPresentationLayerAssignment entity = new IfcPresentationLayerAssignment(index);
            position++;
            int i = 0;
            entity.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref i);
            return entity;
        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            // Each single-valued attribute follows the same rule. A reference found in the
            // dictionary is replaced by that object, or for a select type by a new wrapper
            // resolved from the same index. A missing reference sets the attribute to null, and
            // the as cast also gives null when the stored object has another type.
            int index = 0;
            if (Name != null && Name.IsReference())
            {
                index = Name.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Name.IsSelectType())
                        Name = objectDictionary[index] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(index);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Name = null;
            }

            if (Description != null && Description.IsReference())
            {
                index = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Description.IsSelectType())
                        Description = objectDictionary[index] as IfcText;
                    else
                    {
                        Description = new IfcText(index);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Description = null;
            }

            if (AssignedItems != null)
            {
                int cnt = AssignedItems.Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (AssignedItems[i] != null && AssignedItems[i].IsReference())
                    {
                        index = AssignedItems[i].ObjectReference.ReferenceIndex;
                        IfcLayeredItem ifcLayeredItem = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            if (!AssignedItems[i].IsSelectType())
                                ifcLayeredItem = objectDictionary[index] as IfcLayeredItem;
                            else
                            {
                                ifcLayeredItem = new IfcLayeredItem(index);
                                ifcLayeredItem.ResolveReferences(objectDictionary);
                            }
                        }
                        // RemoveAt followed by Insert at the same position keeps Count equal to
                        // cnt, so the loop bound stays valid; a reference missing from the
                        // dictionary leaves null in its slot.
                        AssignedItems.RemoveAt(i);
                        AssignedItems.Insert(i, ifcLayeredItem);
                    }
                }
            }

            if (Identifier != null && Identifier.IsReference())
            {
                index = Identifier.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index))
                {
                    if (!Identifier.IsSelectType())
                        Identifier = objectDictionary[index] as IfcIdentifier;
                    else
                    {
                        Identifier = new IfcIdentifier(index);
                        Identifier.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Identifier = null;
            }
        }
    }
}
