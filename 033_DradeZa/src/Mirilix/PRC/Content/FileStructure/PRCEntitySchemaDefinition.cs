/*
 * Reads and writes one entity schema definition: an entity type code followed by a count-prefixed
 * list of unsigned integer tokens. Write emits these three parts in the same order Read consumes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.PRC.Content.FileStructure
{
    public class PRCEntitySchemaDefinition
    {
        public uint EntityType { get; set; }

        /// <summary>
        /// Exposes the list itself, so tokens added through it are counted and written by Write;
        /// Read replaces the list with a new one.
        /// </summary>
        public List<UInt32> SchemaTokens { get { return m_SchemaTokens; } }
        protected List<UInt32> m_SchemaTokens = new List<UInt32>();

        public PRCEntitySchemaDefinition()
        { 
        }

        public static PRCEntitySchemaDefinition Read(PRCReader prcReader)
        {
            PRCEntitySchemaDefinition prcEntitySchemaDefinition = new PRCEntitySchemaDefinition();

            prcReader.Indent("EntitySchemaDefinition");

            prcEntitySchemaDefinition.EntityType = prcReader.ReadUnsignedInteger("EntityType");
            UInt32 tokenCount = prcReader.ReadUnsignedInteger("TokenCount");

            List<UInt32> tokens = new List<UInt32>();
            // tokenCount comes straight from the stream; a count of zero yields an empty list.
            for (UInt32 iii = 0; iii < tokenCount; ++iii)
            {
                UInt32 token = prcReader.ReadUnsignedInteger("Token[" + iii + "]");
                tokens.Add(token);
            }
            prcEntitySchemaDefinition.m_SchemaTokens = tokens;

            prcReader.Dedent("EntitySchemaDefinition");

            return prcEntitySchemaDefinition;
        }

        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(EntityType);
            pWriter.WriteUnsignedInteger((UInt32)SchemaTokens.Count);
            foreach (UInt32 token in SchemaTokens)
            {
                pWriter.WriteUnsignedInteger(token);
            }
        }
    }

}
