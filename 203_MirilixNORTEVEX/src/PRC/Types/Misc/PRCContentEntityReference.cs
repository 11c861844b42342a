using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// Container for the PRC Content Entity Reference
    /// </summary>
    public class PRCContentEntityReference
    {
        private PRCContentPRCBaseWithGraphics contentPRCBaseWithGraphics;
        private uint localCoordSystemIndex;
        private bool entityExists;
        private PRCReferenceData referenceData;

        /// <summary>
        /// Gets the inner data
        /// </summary>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get { return contentPRCBaseWithGraphics; }
            private set { contentPRCBaseWithGraphics = value; }
        }

        /// <summary>
        /// Gets the coordinate system of this reference
        /// </summary>
        public uint LocalCoordSystemIndex
        {
            get { return localCoordSystemIndex; }
            private set { localCoordSystemIndex = value; }
        }

        /// <summary>
        /// Gets a flag indicating whether or not the entity the reference is referring to exists
        /// </summary>
        public bool EntityExists
        {
            get { return entityExists; }
            private set { entityExists = value; }
        }

        /// <summary>
        /// Gets the reference data
        /// </summary>
        public PRCReferenceData ReferenceData
        {
            get { return referenceData; }
            private set { referenceData = value; }
        }

        /// <summary>
        /// Initializes the PRC Content entity reference with null values.
        /// </summary>
        public PRCContentEntityReference()
        {
            this.ContentPRCBaseWithGraphics = null;
            this.LocalCoordSystemIndex = 0;
            this.EntityExists = false;
            this.ReferenceData = null;
        }

        /// <summary>
        /// Reads the PRC Content entity reference from the given file
        /// </summary>
        /// <param name="file">the file from which to read</param>
        /// <returns>returns a newly initialized PRCContentEntityReference</returns>
        internal static PRCContentEntityReference Read(PRCReader file, bool referencable)
        {
            file.Indent("ContentEntityReference");

            // The field order here must match Write exactly: base content with graphics,
            // coordinate system index, existence flag, then the optional reference data.
            PRCContentEntityReference ref_entity = new PRCContentEntityReference();
            // The referencable flag comes from the caller and is passed straight on; Write must be
            // given the same value for the output to match.
            ref_entity.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(file, referencable, null);
            ref_entity.LocalCoordSystemIndex = file.ReadUnsignedInteger("LocalCoordSystemIndex");
            // The flag decides whether reference data follows. When it is false nothing more is
            // read and ReferenceData stays null.
            ref_entity.EntityExists = file.ReadBoolean("EntityExists");

            if (ref_entity.EntityExists)
            {
                ref_entity.ReferenceData = PRCReferenceData.Read(file);
            }

            file.Dedent("ContentEntityReference");

            return ref_entity;
        }

        /// <summary>
        /// Writes the PRC Content entity reference to a file
        /// </summary>
        /// <param name="file">the file to write to</param>
        internal void Write(PRCWriter file, bool referencable)
        {
            // ContentPRCBaseWithGraphics must not be null here. An object built with the public
            // constructor fails at this call.
            this.ContentPRCBaseWithGraphics.Write(file, referencable);
            file.WriteUnsignedInteger(this.LocalCoordSystemIndex);
            // The flag is written from EntityExists rather than from a null check on
            // ReferenceData, so the two must agree. If EntityExists is true while ReferenceData is
            // null, the write throws.
            file.WriteBoolean(this.EntityExists);

            if (this.EntityExists) 
            {
                this.ReferenceData.Write(file);
            }
        }
    }
}
