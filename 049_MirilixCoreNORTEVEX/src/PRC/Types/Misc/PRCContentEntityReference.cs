/*
 * A reference to content: a graphics base, a local coordinate system index and, optionally,
 * reference data. Read and Write follow the same field order.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCContentEntityReference
    {
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics { get; private set; }
        public uint LocalCoordSystemIndex { get; private set; }
        public bool EntityExists { get; private set; }
        public PRCReferenceData ReferenceData { get; private set; }

        public PRCContentEntityReference()
        {
            ContentPRCBaseWithGraphics = null;
            LocalCoordSystemIndex = 0;
            EntityExists = false;
            ReferenceData = null;
        }

        /// <summary>
        /// pIsReferenceable is passed on to the graphics base reader. Callers pass the value from
        /// their own type.
        /// </summary>
        internal static PRCContentEntityReference Read(PRCReader prcReader, bool pIsReferenceable)
        {
            prcReader.Indent("ContentEntityReference");
            PRCContentEntityReference newRef = new PRCContentEntityReference();
            newRef.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, pIsReferenceable, null);
            newRef.LocalCoordSystemIndex = prcReader.ReadUnsignedInteger("LocalCoordSystemIndex");
            newRef.EntityExists = prcReader.ReadBoolean("EntityExists");
            // Reference data is present in the stream only when the boolean is true. Otherwise
            // ReferenceData stays null.
            if (newRef.EntityExists)
            {
                newRef.ReferenceData = PRCReferenceData.Read(prcReader);
            }
            prcReader.Dedent("ContentEntityReference");
            return newRef;
        }

        /// <summary>
        /// Mirrors Read. It expects ReferenceData to be set whenever EntityExists is true, and
        /// expects ContentPRCBaseWithGraphics to be set.
        /// </summary>
        internal void Write (PRCWriter pWriter, bool pIsReferenceable)
        {
            this.ContentPRCBaseWithGraphics.Write(pWriter, pIsReferenceable);
            pWriter.WriteUnsignedInteger(this.LocalCoordSystemIndex);
            pWriter.WriteBoolean(this.EntityExists);
            if(this.EntityExists)
            {
                this.ReferenceData.Write(pWriter);
            }
        }
    }
}
