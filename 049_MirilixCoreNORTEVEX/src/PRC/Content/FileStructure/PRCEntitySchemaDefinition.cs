using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Schema definition for one entity whos entity type is extended
    /// by another entity schema
    /// </summary>
    public class PRCEntitySchemaDefinition
    {
        #region Members

        /// <summary>
        /// The tokens defining the schema of this entity
        /// </summary>
        protected List<uint> m_SchemaTokens = new List<uint>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the entity type this schema defines
        /// </summary>
        public uint EntityType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the list of defining schema tokens
        /// </summary>
        public List<uint> SchemaTokens
        {
            get
            {
                return m_SchemaTokens;
            }
        }

        #endregion

        /// <summary>
        /// Reads an entity schema definition with the given reader
        /// </summary>
        /// <param name="prcReader">The reader who reads from the data source</param>
        public static PRCEntitySchemaDefinition Read(PRCReader prcReader)
        {
            PRCEntitySchemaDefinition definition = new PRCEntitySchemaDefinition();

            prcReader.Indent("EntitySchemaDefinition");
            definition.EntityType = prcReader.ReadUnsignedInteger("EntityType");

            uint tokenCount = prcReader.ReadUnsignedInteger("TokenCount");

            var tokens = new List<uint>();

            for (uint i = 0; i < tokenCount; i++)
            {
                uint token = prcReader.ReadUnsignedInteger("Token[" + i + "]");
                tokens.Add(token);
            }

            definition.m_SchemaTokens = tokens;

            prcReader.Dedent("EntitySchemaDefinition");

            return definition;
        }

        /// <summary>
        /// Writes an entity schema definition with the given writer
        /// </summary>
        /// <param name="pWriter">The writer who writes to the data source</param>
        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(EntityType);
            pWriter.WriteUnsignedInteger((uint)SchemaTokens.Count);

            foreach (uint token in SchemaTokens)
            {
                pWriter.WriteUnsignedInteger(token);
            }
        }
    }
}
