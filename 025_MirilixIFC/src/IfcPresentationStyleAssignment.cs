/*
 * Parses a presentation style assignment, whose only own attribute is the Styles list, from STEP
 * entity tokens and resolves its entries afterwards. The static generator consumes an omitted
 * value, turns a "#n" token into a placeholder, or passes the children of the attribute list to
 * GenerateMembersFromEntityTokens, which builds one IfcPresentationStyleSelect per child.
 * ResolveReferences must follow once all instances are in the dictionary, and it replaces each
 * referencing entry in place.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// From STEP Part 46:
    /// IfcPresentationStyleAssignment assigns one or more presentation styles to a geometric (presentation) representation item.
    /// </summary>
    /// <remarks>
    /// The representation item is either directly included as Item in the Items attribute of the IfcStyledItem, or is referenced from that attribute by being included in any contained attribute of any contained entities, as for example in the Outer attribute of an IfcExtrudedAreaSolid included in the Items list.
    /// </remarks>
    public class IfcPresentationStyleAssignment : IFCBasicObject
    {
        public IfcPresentationStyleAssignment(int index = -1)
            : base(index)
        {
        }

        /// <summary>
        /// Creates a placeholder that holds only the reference number until the owning object
        /// resolves it.
        /// </summary>
        public IfcPresentationStyleAssignment(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// The presentation style to be assigned.
        /// </summary>
        public List<IfcPresentationStyleSelect> Styles { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            int i = 0, iCount = 0, iTotalCount = 0;
            IFCEntityTokenList ifcEntityTokenList = null;

            // Styles is replaced by a fresh list on every parse, so a second call does not append
            // to earlier results.
            Styles = new List<IfcPresentationStyleSelect>();

            // The slot is consumed even when the token is not a list, and Styles then stays empty.
            ifcEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (ifcEntityTokenList != null && ifcEntityTokenList.Children != null)
            {
                i = 0;
                iTotalCount = 0;
                iCount = ifcEntityTokenList.Children.Count();

                // There is at most one pass per child. If the select generator returns null for an
                // unrecognised token without moving i, later passes retry that same token until
                // iTotalCount reaches iCount. For example, with 2 children where the first is
                // unknown, Styles ends up holding two nulls.
                while (iTotalCount++ < iCount && i < iCount)
                {
                    IfcPresentationStyleSelect entity = (IfcPresentationStyleSelect)IfcPresentationStyleSelect.GenerateIfcPresentationStyleSelectFromEntityTokenList(ifcEntityTokenList.Children, ref i);
                    Styles.Add(entity);
                }
            }
        }

        /// <summary>
        /// Returns null without moving position on a missing or exhausted list; an optional token
        /// is skipped and returns null.
        /// </summary>
        public static IFCBasicObject GenerateIfcPresentationStyleAssignmentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // If the token is neither this type name nor a reference, it is treated as the
            // attribute list itself.
            if (type == "IFCPRESENTATIONSTYLEASSIGNMENT")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(data);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcPresentationStyleAssignment(new IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (ifcEntityTokenList == null)
                return null;

            IfcPresentationStyleAssignment entity = new IfcPresentationStyleAssignment(index);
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

            int index = 0;
            if (Styles != null)
            {
                int cnt = Styles.Count;
                for (int i = 0; i < cnt; ++i)
                {
                    if (Styles[i] != null && Styles[i].IsReference())
                    {
                        index = Styles[i].ObjectReference.ReferenceIndex;
                        IfcPresentationStyleSelect ifcPresentationStyleSelect = null;
                        // A reference with no dictionary entry becomes null in the list; a
                        // select-type entry is rebuilt from that index and resolves its own
                        // branches.
                        if (objectDictionary.ContainsKey(index))
                        {
                            if (!Styles[i].IsSelectType())
                                ifcPresentationStyleSelect = objectDictionary[index] as IfcPresentationStyleSelect;
                            else
                            {
                                ifcPresentationStyleSelect = new IfcPresentationStyleSelect(index);
                                ifcPresentationStyleSelect.ResolveReferences(objectDictionary);
                            }
                        }
                        // Replacing at the same index keeps Count at cnt, so the loop bound stays
                        // valid.
                        Styles.RemoveAt(i);
                        Styles.Insert(i, ifcPresentationStyleSelect);
                    }
                }
            }
        }
    }
}
