/*
 * Common header of PRC entities: attribute data, a name and, for entities that can be referenced,
 * three identifiers. Read takes them in the order attributes, name, CADIdentifier,
 * CADPersistentIdentifier, PRCUniqueIdentifier, and Write emits the same order. The referenceable
 * flag is not stored, so callers must pass the same value to Read and Write or the stream gets out
 * of step.
 */
namespace Mirilix.PRC.Types
{
    public class PRCContentPRCBase
    {
        private PRCAttributeData attributeData;

        private string name;

        private uint cadIdentifier;

        private uint cadPersistentIdentifier;

        private uint prcUniqueIdentifier;

        public PRCAttributeData AttributeData
        {
            get
            {
                return this.attributeData;
            }
            set
            {
                this.attributeData = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public uint CADIdentifier
        {
            get
            {
                return this.cadIdentifier;
            }
            set
            {
                this.cadIdentifier = value;
            }
        }

        public uint CADPersistentIdentifier
        {
            get
            {
                return this.cadPersistentIdentifier;
            }
            set
            {
                this.cadPersistentIdentifier = value;
            }
        }

        public uint PRCUniqueIdentifier
        {
            get
            {
                return this.prcUniqueIdentifier;
            }
            set
            {
                this.prcUniqueIdentifier = value;
            }
        }

        /// <summary>
        /// Leaves AttributeData null. Write calls AttributeData.Write first, so an instance built
        /// here needs AttributeData set before it is written, as Read does.
        /// </summary>
        public PRCContentPRCBase()
        {
            this.AttributeData = null;
            this.Name = null;
            this.CADIdentifier = 0U;
            this.CADPersistentIdentifier = 0U;
            this.PRCUniqueIdentifier = 0U;
        }

        /// <summary>
        /// A referenceable entity gets a fresh identifier from pFile and reuses it as
        /// CADIdentifier, with the persistent identifier 0. Otherwise all three stay 0 and pFile is
        /// not asked for an identifier.
        /// </summary>
        public PRCContentPRCBase(PRCFile pFile, bool pIsReferenceable, string pName = null)
        {
            this.AttributeData = new PRCAttributeData();
            this.Name = pName;
            if (pIsReferenceable)
            {
                this.PRCUniqueIdentifier = pFile.GetNewUniqueIdentifier();
                this.CADPersistentIdentifier = 0U;
                this.CADIdentifier = this.PRCUniqueIdentifier;
            }
        }

        public static PRCContentPRCBase Read(PRCReader prcReader, bool pIsReferenceable, PRCDataType pEntity)
        {
            prcReader.Indent("ContentPRCBase");
            PRCContentPRCBase prccontentPRCBase = new PRCContentPRCBase();
            prccontentPRCBase.AttributeData = PRCAttributeData.Read(prcReader);
            prccontentPRCBase.Name = prcReader.ReadName();
            if (pIsReferenceable)
            {
                prccontentPRCBase.CADIdentifier = prcReader.ReadUnsignedInteger("CADIdentifier");
                prccontentPRCBase.CADPersistentIdentifier = prcReader.ReadUnsignedInteger("CADPersistentIdentifier");
                prccontentPRCBase.PRCUniqueIdentifier = prcReader.ReadUnsignedInteger("PRCUniqueIdentifier");
                // Maps the unique identifier to pEntity in the reader's current file structure;
                // only referenceable entities are registered.
                prcReader.CurrentFileStructure.RegisterReference(prccontentPRCBase.PRCUniqueIdentifier, pEntity);
            }
            prcReader.Dedent("ContentPRCBase");
            return prccontentPRCBase;
        }

        internal void Write(PRCWriter pWriter, bool pIsReferenceable)
        {
            this.AttributeData.Write(pWriter);
            pWriter.WriteName(this.Name);
            if (pIsReferenceable)
            {
                pWriter.WriteUnsignedInteger(this.CADIdentifier);
                pWriter.WriteUnsignedInteger(this.CADPersistentIdentifier);
                pWriter.WriteUnsignedInteger(this.PRCUniqueIdentifier);
            }
        }
    }
}
