/*
 * Holds an entity type code and its list of schema tokens, read as the type, a token count and
 * then each token, and written back in the same order. The count is never stored, since Write
 * takes it from the list's current size.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Content.FileStructure
{
    public class PRCEntitySchemaDefinition
    {
        public uint EntityType { get; set; }
        protected List<uint> m_SchemaTokens = new List<uint>();
        /// <summary>
        /// Returns the live list, so tokens a caller adds or removes are what Write later emits.
        /// </summary>
        public List<uint> SchemaTokens
        {
            get
            {
                return m_SchemaTokens;
            }
        }

        public PRCEntitySchemaDefinition()
        {
        }

        public static PRCEntitySchemaDefinition Read(PRCReader prcReader)
        {
            PRCEntitySchemaDefinition result = new PRCEntitySchemaDefinition();
            prcReader.Indent("EntitySchemaDefinition");

            result.EntityType = prcReader.ReadUnsignedInteger("EntityType");

            // A count of zero leaves an empty list, not null.
            uint schemaTokensSize = prcReader.ReadUnsignedInteger("TokenCount");
            List<uint> schemaTokens = new List<uint>();

            for (uint i = 0; i < schemaTokensSize; ++i)
            {
                uint schemaToken = prcReader.ReadUnsignedInteger("Token[" + i + "]");
                schemaTokens.Add(schemaToken);
            }
            // The new list replaces the one created with the instance.
            result.m_SchemaTokens = schemaTokens;

            prcReader.Dedent("EntitySchemaDefinition");
            return result;
        }

        /// <summary>
        /// Emits no Indent or Dedent; the layout matches Read: type, count, then tokens.
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(EntityType);
            pWriter.WriteUnsignedInteger((uint)SchemaTokens.Count);
            foreach (uint iToken in SchemaTokens)
            {
                pWriter.WriteUnsignedInteger(iToken);
            }
        }
    }
}
