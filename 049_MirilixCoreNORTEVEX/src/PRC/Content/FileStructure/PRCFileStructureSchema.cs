/*
 * Reads and writes the schema section of a file structure: an unsigned count followed by that many
 * entity schema definitions, each handled by its own Read or Write. A new instance starts with an
 * empty list, and Read replaces it with the list it builds, so a count of zero gives an empty list
 * rather than null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Core.NORTEVEX.PRC.Types;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    [DebuggerDisplay("#EntitySchemaDefinitions = {EntitySchemaDefinitions.Count}")]
    public class PRCFileStructureSchema
    {
        private List<PRCEntitySchemaDefinition> myEntityDefinitons;
        public List<PRCEntitySchemaDefinition> EntitySchemaDefinitions
        {
            get { return myEntityDefinitons; }
            private set { myEntityDefinitons = value; }
        }

        public PRCFileStructureSchema()
        {
            this.EntitySchemaDefinitions = new List<PRCEntitySchemaDefinition>();
        }

        /// <summary>
        /// Reads a block from the passed file.
        /// </summary>
        /// <param name="prcReader">File to read the block from.</param>
        /// <returns>The block read from the file.</returns>
        public static PRCFileStructureSchema Read(PRCReader prcReader)
        {
            // Indent and Dedent bracket the section under its name; definitions are gathered in a
            // local list and assigned only after the loop completes.
            prcReader.Indent("FileStructureSchema");
            PRCFileStructureSchema tempObject = new PRCFileStructureSchema();
            uint numEntityTypeDefinitions = prcReader.ReadUnsignedInteger("EntityTypeCount");
            List<PRCEntitySchemaDefinition> entitySchemaDefinitions = new List<PRCEntitySchemaDefinition>();

            for (uint i = 0; i < numEntityTypeDefinitions; i++)
            {
                PRCEntitySchemaDefinition readDefinition = PRCEntitySchemaDefinition.Read(prcReader);
                entitySchemaDefinitions.Add(readDefinition);
            }
            tempObject.EntitySchemaDefinitions = entitySchemaDefinitions;
            prcReader.Dedent("FileStructureSchema");
            return tempObject;
        }

        public void Write(PRCWriter pWriter)
        {
            // The count is taken from the list's current size, so it always matches the
            // definitions written after it, which Read relies on.
            pWriter.WriteUnsignedInteger((uint) this.EntitySchemaDefinitions.Count);
            foreach (PRCEntitySchemaDefinition schemaDef in this.EntitySchemaDefinitions)
            {
                schemaDef.Write(pWriter);
            }
        }
    }
}
