/*
 * Root type that holds a global id, owner history, name and description, read from attribute
 * positions 0 to 3. GenerateMembersFromEntityTokens picks a token by position and uses null for
 * positions beyond the list. It then calls one helper per field. Each helper sets its own field
 * and also returns it, and a null token clears that field. Owner history is stored as a
 * reference-only placeholder that carries the parsed index.
 */
namespace Mirilix.IFC.Data
{
    public class IFCRoot : Mirilix.IFC.Base.IFCBasicObject
    {
        protected Mirilix.IFC.Data.Common.IFCGloballyUniqueId m_oGlobalID;
        public Mirilix.IFC.Data.Common.IFCGloballyUniqueId GlobalID { get { return m_oGlobalID; } set { m_oGlobalID = value; } }

        protected Mirilix.IFC.Data.Common.IFCOwnerHistory m_oOwnerHistory;
        public Mirilix.IFC.Data.Common.IFCOwnerHistory OwnerHistory { get { return m_oOwnerHistory; } set { m_oOwnerHistory = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCLabel m_oName;
        public Mirilix.IFC.Data.Common.Value.IFCLabel Name { get { return m_oName; } set { m_oName = value; } }

        protected Mirilix.IFC.Data.Common.Value.IFCText m_oDescription;
        public Mirilix.IFC.Data.Common.Value.IFCText Description { get { return m_oDescription; } set { m_oDescription = value; } }

        public IFCRoot(int index = -1) : base(index)
        {
        }
        public IFCRoot(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        /// <summary>
        /// The buffer is wrapped as it is, with no missing-identifier check, unlike the name and
        /// description helpers.
        /// </summary>
        protected Mirilix.IFC.Data.Common.IFCGloballyUniqueId GenerateGlobalIDFromEntityToken(IFCEntityToken entityToken)
        {
            if (entityToken == null)
            {
                m_oGlobalID = null;
                return null;
            }
            string buffer = entityToken.EntityTokenBuffer;
            m_oGlobalID = new Mirilix.IFC.Data.Common.IFCGloballyUniqueId(buffer);
            return m_oGlobalID;
        }
        protected Mirilix.IFC.Data.Common.IFCOwnerHistory GenerateOwnerHistoryFromEntityToken(IFCEntityToken entityToken)
        {
            if (entityToken == null)
            {
                m_oOwnerHistory = null;
                return null;
            }
            string buffer = entityToken.EntityTokenBuffer;
            // A buffer that gives -1 is not a reference, so the owner history is cleared instead
            // of becoming a placeholder.
            int index = Base.IFCUtil.GetReferenceIndex(buffer);
            if (index == -1)
            {
                m_oOwnerHistory = null;
            }
            else
            {
                m_oOwnerHistory = new Common.IFCOwnerHistory(new IFCObjectReference(index));
            }

            return m_oOwnerHistory;
        }

        protected Mirilix.IFC.Data.Common.Value.IFCLabel GenerateNameFromEntityToken(IFCEntityToken entityToken)
        {
            if (entityToken == null)
            {
                m_oName = null;
                return null;
            }
            string buffer = entityToken.EntityTokenBuffer;
            // A missing-identifier marker clears the name rather than storing the marker text as a
            // label.
            if (Mirilix.IFC.Base.IFCUtil.IsMissingIdentifier(buffer))
            {
                m_oName = null;
            }
            else
            {
                m_oName = new Common.Value.IFCLabel(buffer);
            }

            return m_oName;
        }

        protected Mirilix.IFC.Data.Common.Value.IFCText GenerateDescriptionFromEntityToken(IFCEntityToken entityToken)
        {
            if (entityToken == null)
            {
                m_oDescription = null;
                return null;
            }
            string buffer = entityToken.EntityTokenBuffer;
            // Same rule as the name: a missing marker gives null, and any other text becomes an
            // IFCText.
            if (Mirilix.IFC.Base.IFCUtil.IsMissingIdentifier(buffer))
            {
                m_oDescription = null;
            }
            else
            {
                m_oDescription = new Common.Value.IFCText(buffer);
            }

            return m_oDescription;
        }

        /// <summary>
        /// Generate members in this IFCBasicObject from IFC Entity Tokens
        /// </summary>
        /// <param name="entityTokens">IFC Entity Tokens</param>
        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens)
        {
            IFCEntityToken guidEntityToken = null;
            IFCEntityToken ownerHistoryEntityToken = null;
            IFCEntityToken nameEntityToken = null;
            IFCEntityToken descriptionEntityToken = null;


            // A null list leaves all four tokens null, so each helper below clears its field.
            if (entityTokens != null)
            {
                int count = entityTokens.Count;
                if (count > 0)
                {
                    guidEntityToken = entityTokens[0];
                }
                if (count > 1)
                {
                    ownerHistoryEntityToken = entityTokens[1];
                }
                if (count > 2)
                {
                    nameEntityToken = entityTokens[2];
                }
                if (count > 3)
                {
                    descriptionEntityToken = entityTokens[3];

                }
            }

            // Every helper writes a different field, so their order does not matter. With three
            // tokens, for example, the description token is null and the description is cleared.
            this.GenerateGlobalIDFromEntityToken(guidEntityToken);
            this.GenerateOwnerHistoryFromEntityToken(ownerHistoryEntityToken);
            this.GenerateNameFromEntityToken(nameEntityToken);
            this.GenerateDescriptionFromEntityToken(descriptionEntityToken);

        }

    }
}
