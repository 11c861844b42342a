using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// Container for the PRC Content Extended Entity Reference
    /// </summary>
    public class PRCContentExtendedEntityReference
    {
        private PRCContentEntityReference remoteProductOccurenceReference;
        private PRCReferenceData entityReferenceData;

        /// <summary>
        /// Gets the remote product occurence reference
        /// </summary>
        public PRCContentEntityReference RemoteProductOccurenceReference
        {
            get { return remoteProductOccurenceReference; }
            private set { remoteProductOccurenceReference = value; }
        }

        /// <summary>
        /// Gets the reference data relative to the above remote data occurence
        /// </summary>
        public PRCReferenceData EntityReferenceData
        {
            get { return entityReferenceData; }
            private set { entityReferenceData = value; }
        }

        /// <summary>
        /// Initializes the PRC Content extended entity reference with null values.
        /// </summary>
        public PRCContentExtendedEntityReference()
        {
            this.RemoteProductOccurenceReference = null;
            this.EntityReferenceData = null;
        }

        /// <summary>
        /// Reads the PRC Content extended entity reference from the given file
        /// </summary>
        /// <param name="file">the file from which to read</param>
        /// <returns>returns a newly initialized PRCContentExtendedEntityReference</returns>
        internal static PRCContentExtendedEntityReference Read(PRCReader file)
        {
            file.Indent("ContentExtendedEntityReference");
            PRCContentExtendedEntityReference extRef = new PRCContentExtendedEntityReference();
            // The nested entity reference is always read as referencable (true). Write passes the
            // same value so the byte layout round-trips.
            extRef.RemoteProductOccurenceReference = PRCContentEntityReference.Read(file, true);
            // A presence flag guards the trailing reference data. When it is false the property
            // stays null.
            bool has_ref = file.ReadBoolean("hasentityreference");

            if (has_ref)
            {
                extRef.EntityReferenceData = PRCReferenceData.Read(file);
            }

            file.Dedent("ContentExtendedEntityReference");
            return extRef;
        }

        /// <summary>
        /// Writes the PRC Content extended entity reference to a file
        /// </summary>
        /// <param name="file">the file to write to</param>
        internal void Write(PRCWriter file)
        {
            // RemoteProductOccurenceReference must be set before writing; the public constructor
            // leaves it null.
            this.RemoteProductOccurenceReference.Write(file, true);
            // Here the presence flag is taken from the null state of EntityReferenceData, so the
            // flag and the payload cannot disagree. This differs from PRCContentEntityReference,
            // which keeps a separate flag.
            file.WriteBoolean(this.EntityReferenceData != null);

            if (this.EntityReferenceData != null)
            {
                this.EntityReferenceData.Write(file);
            }
        }
    }
}
