/*
 * An entity reference extended with optional reference data. A boolean in the stream marks whether
 * that reference data is present.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCContentExtendedEntityReference
    {
        public PRCContentEntityReference RemoteProductOccurenceReference { get; private set; }
        public PRCReferenceData EntityReferenceData { get; private set; }

        public PRCContentExtendedEntityReference ()
        {
            RemoteProductOccurenceReference = null;
            EntityReferenceData = null;
        }

        internal static PRCContentExtendedEntityReference Read (PRCReader prcReader)
        {
            prcReader.Indent("ContentExtendedEntityReference");
            PRCContentExtendedEntityReference retRef = new PRCContentExtendedEntityReference();
            // The nested reference is always read as referenceable, and Write passes true to
            // match.
            retRef.RemoteProductOccurenceReference = PRCContentEntityReference.Read(prcReader, true);
            bool hasEntityRef = prcReader.ReadBoolean("hasentityreference");
            if(hasEntityRef)
            {
                retRef.EntityReferenceData = PRCReferenceData.Read(prcReader);
            }
            prcReader.Dedent("ContentExtendedEntityReference");
            return retRef;
        }

        internal void Write(PRCWriter pWriter)
        {
            this.RemoteProductOccurenceReference.Write(pWriter, true);
            // The presence flag is derived from whether EntityReferenceData is null, not stored
            // separately. Setting the data is enough to have it written.
            pWriter.WriteBoolean(this.EntityReferenceData != null);
            if(this.EntityReferenceData != null)
            {
                this.EntityReferenceData.Write(pWriter);
            }
        }
    }
}
