/*
 * Holds one representation: a context, an identifier label, a type label and a list of items,
 * filled by position from attribute tokens. GenerateMembersFromEntityTokens reads tokens 0 to 3 in
 * order and stops at the first position beyond the list. It stores the context and items as
 * reference-only objects that carry an index. ResolveReferences must run afterwards with a
 * dictionary that maps indices to parsed objects, and it replaces each such placeholder it can
 * find.
 */
namespace Mirilix.IFC.Data
{
    public class IFCRepresentation : Mirilix.IFC.Base.IFCBasicObject
    {
        protected IFCRepresentationContext m_oContextOfItems;
        public IFCRepresentationContext ContextOfItems { get { return m_oContextOfItems; } set { m_oContextOfItems = value; } }
        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oRepresentationIdentifier;
        public Mirilix.IFC.Data.Common.Value.IFCLabel RepresentationIdentifier { get { return m_oRepresentationIdentifier; } set { m_oRepresentationIdentifier = value; } }
        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oRepresentationType;
        public Mirilix.IFC.Data.Common.Value.IFCLabel RepresentationType { get { return m_oRepresentationType; } set { m_oRepresentationType = value; } }
        protected System.Collections.Generic.List<Mirilix.IFC.Data.IFCRepresentationItem> m_oItems = new System.Collections.Generic.List<Mirilix.IFC.Data.IFCRepresentationItem>();
        public System.Collections.Generic.List<Mirilix.IFC.Data.IFCRepresentationItem> Items { get { return m_oItems; } set { m_oItems = value; } }

        public IFCRepresentation(int index = -1)
            : base(index)
        {
        }
        public IFCRepresentation(Mirilix.IFC.Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Generate members in this IFCBasicObject from IFC Entity Tokens
        /// </summary>
        /// <param name="entityTokens">IFC Entity Tokens</param>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // Reset every field before reading, so parsing a shorter token list again does not
            // keep values from an earlier call.
            m_oContextOfItems = null;
            m_oRepresentationIdentifier = null;
            m_oRepresentationType = null;
            m_oItems = new System.Collections.Generic.List<IFCRepresentationItem>();


            int count = entityTokens.Count;
            if (count == 0)
            {
                return;
            }

            IFCEntityToken entityToken = entityTokens[0];
            // When GetReferenceIndex yields -1 the buffer is not treated as a reference and
            // ContextOfItems stays null.
            int index = Mirilix.IFC.Base.IFCUtil.GetReferenceIndex(entityToken.EntityTokenBuffer);
            if (index != -1)
            {
                this.ContextOfItems = new IFCRepresentationContext(new IFCObjectReference(index));
            }

            if (count < 2)
            {
                return;
            }
            entityToken = entityTokens[1];
            string identifier = entityToken.EntityTokenBuffer;
            // Missing-identifier markers leave the label null; otherwise surrounding whitespace is
            // trimmed before the label is built.
            if (!Base.IFCUtil.IsMissingIdentifier(identifier))
            {
                this.RepresentationIdentifier = new Common.Value.IFCLabel(identifier.Trim());
            }

            if (count < 3)
            {
                return;
            }
            entityToken = entityTokens[2];
            identifier = entityToken.EntityTokenBuffer;
            if (!Base.IFCUtil.IsMissingIdentifier(identifier))
            {
                this.RepresentationType = new Common.Value.IFCLabel(identifier.Trim());
            }

            if (count < 4)
            {
                return;
            }
            // Position 3 must be a list token; any other token type, or a list without children,
            // leaves Items empty.
            IFCEntityTokenList entityParentToken = entityTokens[3] as IFCEntityTokenList;
            if (entityParentToken == null || entityParentToken.Children == null)
            {
                return;
            }

            foreach (IFCEntityToken pointToken in entityParentToken.Children)
            {
                // Children that are not references are skipped, so Items can be shorter than the
                // child list; for example, three children with a non-reference in the middle give
                // two items.
                index = Mirilix.IFC.Base.IFCUtil.GetReferenceIndex(pointToken.EntityTokenBuffer);
                if (index != -1)
                {
                    this.Items.Add(new IFCRepresentationItem(new IFCObjectReference(index)));
                }
            }

        }

        /// <summary>
        /// Resolve References in IFCBasic objects according to a supplied dictionary
        /// </summary>
        /// <param name="objectDictionary">A dictionary that map indices to actual objects</param>
        public override void ResolveReferences(System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
            {
                return;
            }

            int index = -1;
            // Only a placeholder is resolved. If its index is absent the placeholder stays, and if
            // the mapped object is not a context the `as` cast stores null.
            if (this.ContextOfItems != null && this.ContextOfItems.IsReference() == true)
            {
                index = this.ContextOfItems.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(index) == true)
                {
                    this.ContextOfItems = objectDictionary[index] as IFCRepresentationContext;
                }

            }

            if (this.Items == null)
            {
                return;
            }

            int count = this.Items.Count;
            for (int i = 0; i < count; i++)
            {
                // Removing and inserting at the same position keeps both order and count, so the
                // precomputed loop bound stays correct. An absent index or an object of the wrong
                // type leaves null in that slot.
                if (this.Items[i].IsReference() == true)
                {
                    index = System.Convert.ToInt32(this.Items[i].ObjectReference.ReferenceIndex);
                    IFCRepresentationItem item = null;
                    if (objectDictionary.ContainsKey(index) == true)
                    {
                        item = objectDictionary[index] as IFCRepresentationItem;
                    }
                    this.Items.RemoveAt(i);
                    this.Items.Insert(i, item);
                }
            }

        }

    }
}
