/*
 * Links a representation item to a list of presentation style assignments and an optional name.
 * GenerateStyledItemFromEntity hands the second entity token's children to
 * GenerateMembersFromEntityTokens, which stores the item and each style as reference placeholders.
 * ResolveReferences runs once the object dictionary is filled and replaces those placeholders with
 * the objects at the same indices, keeping each style at its position in the list.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data
{
    public class IFCStyledItem : IFCRepresentationItem
    {
        #region parameters

        protected IFCRepresentationItem m_oItem;
        public IFCRepresentationItem Item
        {
            get { return m_oItem; }
            set { m_oItem = value; }
        }

        /// <summary>
        /// Starts as an empty list rather than null, and GenerateMembersFromEntityTokens replaces
        /// it with a new empty list. The setter can still assign null.
        /// </summary>
        protected List<IFCPresentationStyleAssignment> m_oStyles = new List<IFCPresentationStyleAssignment>();
        public List<IFCPresentationStyleAssignment> Styles
        {
            get { return m_oStyles; }
            set { m_oStyles = value; }
        }

        protected IFCLabel m_oName;
        public IFCLabel Name
        {
            get { return m_oName; }
            set { m_oName = value; }
        }

        #endregion

        public IFCStyledItem(int index = -1) : base(index)
        {
        }

        public IFCStyledItem(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
            {
                return;
            }

            int objectIndex = -1;

            // An item index missing from the dictionary leaves the item's placeholder in place. An
            // unmatched style, by contrast, is replaced with null.
            if (Item != null && Item.IsReference())
            {
                objectIndex = Item.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(objectIndex))
                {
                    Item = objectDictionary[objectIndex] as IFCRepresentationItem;
                }
            }

            // The count is read once. Each pass removes and reinserts one element, so the count
            // stays the same throughout the loop.
            for (int i = 0, length = m_oStyles.Count; i < length; i++)
            {
                IFCPresentationStyleAssignment style = m_oStyles[i];
                if (style != null && style.IsReference())
                {
                    objectIndex = style.ObjectReference.ReferenceIndex;
                    IFCPresentationStyleAssignment IfcPresentationStyleAssignment = null;
                    if (objectDictionary.ContainsKey(objectIndex))
                    {
                        IfcPresentationStyleAssignment = objectDictionary[objectIndex] as IFCPresentationStyleAssignment;
                    }
                    // RemoveAt followed by Insert at i replaces the element in place. For example,
                    // with styles [#5, #7] and only #7 in the dictionary, the list becomes [null,
                    // the object found for #7].
                    m_oStyles.RemoveAt(i);
                    m_oStyles.Insert(i, IfcPresentationStyleAssignment);
                }
            }
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            this.m_oItem = null;
            // Every field is reset before parsing, so a short token list leaves the later fields
            // empty instead of stale.
            this.m_oStyles = new List<IFCPresentationStyleAssignment>();
            this.m_oName = null;
            if (entityTokens == null)
            {
                return;
            }

            int count = entityTokens.Count;
            if (count < 1)
            {
                return;
            }

            int objectIndex = -1;
            IFCEntityToken entityToken = null;
            string buffer = string.Empty;

            entityToken = entityTokens[0];

            // A missing-value marker, or a buffer that is not a reference, leaves the item null.
            buffer = entityToken.EntityTokenBuffer;
            if (!IFCUtil.IsMissingIdentifier(buffer))
            {
                objectIndex = IFCUtil.GetReferenceIndex(buffer);
                if (objectIndex != -1)
                {
                    this.m_oItem = new IFCRepresentationItem(new IFCObjectReference(objectIndex));
                }
            }

            if (count < 2)
            {
                return;
            }

            entityToken = entityTokens[1];

            // If token 1 is not a list, no styles are added and parsing goes on to the name.
            IFCEntityTokenList entityTokenList = entityToken as IFCEntityTokenList;
            if (entityTokenList != null && entityTokenList.Children != null)
            {
                foreach (IFCEntityToken token in entityTokenList.Children)
                {
                    if (token == null)
                    {
                        continue;
                    }
                    buffer = token.EntityTokenBuffer;
                    // Children whose buffer is not a reference are dropped, so Styles can be
                    // shorter than the token list.
                    objectIndex = IFCUtil.GetReferenceIndex(buffer);
                    if (objectIndex != -1)
                    {
                        IFCPresentationStyleAssignment oStyle = new IFCPresentationStyleAssignment(new IFCObjectReference(objectIndex));
                        this.m_oStyles.Add(oStyle);
                    }
                }
            }

            if (count < 3)
            {
                return;
            }

            entityToken = entityTokens[2];

            buffer = entityToken.EntityTokenBuffer;
            // The raw buffer is wrapped without the missing-value check that the item gets.
            this.m_oName = new IFCLabel(buffer);
        }

        public static IFCBasicObject GenerateStyledItemFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Returns null unless there are exactly two tokens and the second is a list. A list
            // whose Children is null is still accepted, because GenerateMembersFromEntityTokens
            // returns early on null.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IFCStyledItem oRes = new IFCStyledItem(index);
            oRes.GenerateMembersFromEntityTokens(entityTokenList.Children);
            return oRes;
        }
    }
}
