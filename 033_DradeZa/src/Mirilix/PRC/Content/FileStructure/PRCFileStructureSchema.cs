/*
 * Holds a file structure's schema as a list of entity schema definitions. Read parses a count and
 * then that many definitions through PRCEntitySchemaDefinition.Read, adding them in stream order.
 * Write emits the list's count and then each definition in list order, with no type id in front.
 */
#region

using System.Collections.Generic;
using Mirilix.PRC.Exceptions;

#endregion

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    ///   PDF 32000-2008 Specification Section 13.6.2.1 Table 344 (entEFileStructureSchema)
    /// </summary>
    public class PRCFileStructureSchema
    {
        #region Properties

        public List<PRCEntitySchemaDefinition> EntitySchemaDefinitions { get; private set; }

        #endregion

        #region Public Constructors

        public PRCFileStructureSchema()
        {
            // The list is created here, so it is never null, and Read adds to it directly.
            this.EntitySchemaDefinitions = new List<PRCEntitySchemaDefinition>();
        }

        #endregion

        #region Public Methods and Operators

        public static PRCFileStructureSchema Read(PRCReader prcReader)
        {
            prcReader.Indent("FileStructureSchema");

            PRCFileStructureSchema retr = new PRCFileStructureSchema();

            // A count of zero leaves the list empty, and the section then holds only this integer.
            uint esdCount = prcReader.ReadUnsignedInteger("EntityTypeCount");

            List<PRCEntitySchemaDefinition> al = retr.EntitySchemaDefinitions;

            for (uint i = 0; i < esdCount; i++)
            {
                PRCEntitySchemaDefinition esd = PRCEntitySchemaDefinition.Read(prcReader);
                al.Add(esd);
            }

            prcReader.Dedent("FileStructureSchema");

            return retr;
        }

        /// <summary>
        /// The count is taken from the list, so it always matches the number of definitions written
        /// after it.
        /// </summary>
        public void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)this.EntitySchemaDefinitions.Count);
            foreach (PRCEntitySchemaDefinition esd in this.EntitySchemaDefinitions)
            {
                esd.Write(pWriter);
            }
        }

        #endregion
    }
}
