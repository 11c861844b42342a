/*
 * Holds a representation context's identifier and type labels, read from the first two child
 * tokens of an entity. GenerateRepresentationContextFromEntity checks that the entity has exactly
 * two tokens, the second being a list. It then parses that list's children with
 * GenerateMembersFromEntityTokens. Each label is set only when its token exists, is non-null and
 * is not a missing-identifier marker. Unlike IFCRepresentation, the label text is stored
 * untrimmed.
 */
namespace Mirilix.IFC.Data
{
    public class IFCRepresentationContext : Mirilix.IFC.Base.IFCBasicObject
    {
        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oContextIdentifier;
        public Mirilix.IFC.Data.Common.Value.IFCLabel ContextIdentifier{ get { return m_oContextIdentifier; } set { m_oContextIdentifier = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oContextType;
        public Mirilix.IFC.Data.Common.Value.IFCLabel ContextType { get { return m_oContextType; } set { m_oContextType = value; } }

        public IFCRepresentationContext(int index = -1)
            : base(index)
        {
        }
        public IFCRepresentationContext(Mirilix.IFC.Data.IFCObjectReference objectReference)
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

            // Clear both labels first, so an empty or short list leaves them null rather than
            // holding values from a previous parse.
            m_oContextIdentifier = null;
            m_oContextType = null;

            if (entityTokens == null || entityTokens.Count == 0)
            {
                return;
            }

            IFCEntityToken entityToken = null;

            string buffer;

            entityToken = entityTokens[0];
            if (entityToken != null)
            {
                buffer = entityToken.EntityTokenBuffer;
                if (!Base.IFCUtil.IsMissingIdentifier(buffer))
                {
                    m_oContextIdentifier = new Common.Value.IFCLabel(buffer);
                }
            }

            if (entityTokens.Count < 2)
            {
                return;
            }
            entityToken = entityTokens[1];
            if (entityToken != null)
            {
                buffer = entityToken.EntityTokenBuffer;
                if (!Base.IFCUtil.IsMissingIdentifier(buffer))
                {
                    m_oContextType = new Common.Value.IFCLabel(buffer);
                }
            }

        }

        public static Mirilix.IFC.Base.IFCBasicObject GenerateRepresentationContextFromEntity(IFCEntity ifcEntity, System.Collections.Generic.Dictionary<int, Mirilix.IFC.Base.IFCBasicObject> objectDictionary, int index = -1)
        {
            // The second entity token holds the attribute list. Any other token count, or a
            // non-list second token, yields null instead of an object.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
            {
                return null;
            }
            IFCEntityTokenList entityParentToken = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityParentToken == null)
            {
                return null;
            }

            IFCRepresentationContext context = new IFCRepresentationContext(index);
            context.GenerateMembersFromEntityTokens(entityParentToken.Children);
            return context;
        }
    }
}
