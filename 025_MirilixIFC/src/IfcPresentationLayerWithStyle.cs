using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// From STEP Part 42:
    /// This entity specifies an item as a member of a layer and defines how it will presented.
    /// </summary>
    /// <remarks>
    /// The layer in which the item is a member is defined by the Name attribute. The layer provides defaults for other representation items that are of the IfcPreDefinedItem sub type, but which do not contain any presentation style assignment relationship.
    /// <para>Informal Propositions:</para>
    /// <para>1. The layer will only use:</para>
    /// <para>¡ê A single IfcCurveStyle as the style assignment and no other curve style representation, or</para>
    /// <para>¡ê Any number of text style and symbol style representations as layer style assignment.</para>
    /// </remarks>
    public class IfcPresentationLayerWithStyle : IfcPresentationLayerAssignment
    {
        public IfcPresentationLayerWithStyle(int index = -1)
            : base(index)
        {

        }
        public IfcPresentationLayerWithStyle(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Flag that defines whether the layer is On or Off. If it is Off, then all elements associated with this layer are ignored during final rendering or display.
        /// </summary>
        public bool LayerOn { get; set; }
        /// <summary>
        /// Flag that defines whether the layer is Frozen. If it is Frozen, then all elements associated with this layer are not selectable, but may still be displayed.
        /// </summary>
        public bool LayerFrozen { get; set; }
        /// <summary>
        /// Flag that defines whether the layer is Blocked. If it is Blocked, then all elements associated with this layer are not selectable, and may not be visible or included in any final rendering or display.
        /// </summary>
        public bool LayerBlocked { get; set; }
        /// <summary>
        /// The layer specific presentation styles assigned to items in the layer.
        /// </summary>
        public List<IfcPresentationStyleSelect> LayerStyles { get; set; }

        /// <summary>
        /// Reads the inherited layer attributes first, then the three flags and the style list in
        /// file order.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // The base call consumes Name, Description, AssignedItems and Identifier, leaving
            // position at LayerOn.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Each flag consumes one token; the three must be read in this order to stay aligned
            // with LayerStyles.
            LayerOn = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            LayerFrozen = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
            LayerBlocked = IFCDataTransformation.Convert2Bool(entityTokens, ref position);

            int i = 0, iCount = 0, iTotalCount = 0;
            IFCEntityTokenList ifcEntityTokenList = null;

            LayerStyles = new List<IfcPresentationStyleSelect>();

            // The slot is consumed even when it holds no list, leaving LayerStyles empty but not
            // null.
            ifcEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (ifcEntityTokenList != null && ifcEntityTokenList.Children != null)
            {
                i = 0;
                iTotalCount = 0;
                iCount = ifcEntityTokenList.Children.Count();

                // Bounded by the child count so a child that does not advance i still ends the
                // loop.
                while (iTotalCount++ < iCount && i < iCount)
                {
                    IfcPresentationStyleSelect entity = (IfcPresentationStyleSelect)IfcPresentationStyleSelect.GenerateIfcPresentationStyleSelectFromEntityTokenList(ifcEntityTokenList.Children, ref i);
                    LayerStyles.Add(entity);
                }
            }
        }

        /// <summary>
        /// Same shape as the base generator, but only the type name IFCPRESENTATIONLAYERWITHSTYLE
        /// counts as a match.
        /// </summary>
        public static IFCBasicObject GenerateIfcPresentationLayerWithStyleFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string data = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(data);
            if (type == "IFCPRESENTATIONLAYERWITHSTYLE")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(data);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcPresentationLayerWithStyle(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
                return null;

            IfcPresentationLayerWithStyle entity = new IfcPresentationLayerWithStyle(index);
            position++;
            int i = 0;
            entity.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref i);
            return entity;
        }
        /// <summary>
        /// The base call resolves the four inherited attributes; only the style list is handled
        /// here.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

            int index = 0;
            if (LayerStyles != null)
            {
                // The count is read once; each slot is replaced in place, so the length never
                // changes during the loop.
                int cnt = LayerStyles.Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (LayerStyles[i] != null && LayerStyles[i].IsReference())
                    {
                        index = LayerStyles[i].ObjectReference.ReferenceIndex;
                        IfcPresentationStyleSelect ifcPresentationStyleSelect = null;
                        if (objectDictionary.ContainsKey(index))
                        {
                            if (!LayerStyles[i].IsSelectType())
                                ifcPresentationStyleSelect = objectDictionary[index] as IfcPresentationStyleSelect;
                            else
                            {
                                ifcPresentationStyleSelect = new IfcPresentationStyleSelect(index);
                                ifcPresentationStyleSelect.ResolveReferences(objectDictionary);
                            }
                        }
                        // An unknown reference becomes a null entry, so later indices still line
                        // up with the file's list.
                        LayerStyles.RemoveAt(i);
                        LayerStyles.Insert(i, ifcPresentationStyleSelect);
                    }
                }
            }
        }
    }
}
