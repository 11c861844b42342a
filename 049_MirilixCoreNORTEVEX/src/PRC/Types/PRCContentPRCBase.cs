/*
 * Holds the common header of a PRC entity: attribute data, a name and, for referenceable entities,
 * three identifiers. Read and Write use one order: attributes, name, then the CAD identifier, the
 * CAD persistent identifier and the unique identifier. Both take a referenceable flag, which must
 * match on both sides or the stream falls out of step. Reading also registers the entity with the
 * reader's current file structure under its unique identifier.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Markup;

namespace Mirilix.Core.NORTEVEX.PRC.Types
{
	public class PRCContentPRCBase
	{
		public PRCAttributeData AttributeData
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public uint CADIdentifier
		{
			get;
			set;
		}

		public uint CADPersistentIdentifier
		{
			get;
			set;
		}

		public uint PRCUniqueIdentifier
		{
			get;
			set;
		}

		public PRCContentPRCBase()
		{
			AttributeData           = null;
			Name                    = null;
			CADIdentifier           = 0;
			CADPersistentIdentifier = 0;
			PRCUniqueIdentifier     = 0;
		}

		public PRCContentPRCBase(PRCFile pFile, bool pIsReferenceable, string pName = null)
		{
			AttributeData           = new PRCAttributeData();
			Name                    = pName;
			// A referenceable entity gets a fresh unique identifier from the file, reused as its
			// CAD identifier, with persistent identifier 0; otherwise all three stay 0.
			if (pIsReferenceable)
			{
				PRCUniqueIdentifier = pFile.GetNewUniqueID();
				CADPersistentIdentifier = 0;
				CADIdentifier = PRCUniqueIdentifier;
			}
		}

		public static PRCContentPRCBase Read(PRCReader prcReader, bool pIsReferenceable, PRCDataType pEntity)
		{
			prcReader.Indent("ContentPRCBase");
			PRCContentPRCBase contentPrc = new PRCContentPRCBase();
			contentPrc.AttributeData = PRCAttributeData.Read(prcReader);
			contentPrc.Name          = prcReader.ReadName();

			if (pIsReferenceable)
			{
				contentPrc.CADIdentifier           = prcReader.ReadUnsignedInteger("CADIdentifier");
				contentPrc.CADPersistentIdentifier = prcReader.ReadUnsignedInteger("CADPersistentIdentifier");
				contentPrc.PRCUniqueIdentifier     = prcReader.ReadUnsignedInteger("PRCUniqueIdentifier");

				// Without an entity the identifiers are still read, but nothing is registered.
				if (pEntity != null)
				{
					prcReader.CurrentFileStructure.RegisterReference(contentPrc.PRCUniqueIdentifier, pEntity);
				}
			}
			prcReader.Dedent("ContentPRCBase");
			return contentPrc;
		}

		internal void Write(PRCWriter pWriter, bool pIsReferenceable)
		{
			// AttributeData must be set; the parameterless constructor leaves it null.
			AttributeData.Write(pWriter);
			pWriter.WriteName(Name);
			if (pIsReferenceable)
			{
				pWriter.WriteUnsignedInteger(CADIdentifier);
				pWriter.WriteUnsignedInteger(CADPersistentIdentifier);
				pWriter.WriteUnsignedInteger(PRCUniqueIdentifier);
			}
		}
	}
}
