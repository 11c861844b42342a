/*
 * Refers to a root product occurrence inside a file structure, identified by that structure's
 * unique ID, plus a flag saying whether the occurrence is active. Read and Write handle the three
 * fields in the same order, and both shift the root index by one on disk so that -1 can be stored.
 */
using System.Windows.Forms;

using DradeZa;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.Graphics;
using Mirilix.PRC.Types.Markup;
using Mirilix.PRC.Types.Misc;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.ASM
{
    public class PRCProductOccurrenceReference
    {
        private PRCUniqueId m_oUniqueId;
        public PRCUniqueId UniqueId
        {
            get { return m_oUniqueId; }
            private set { m_oUniqueId = value; }
        }

        private int m_iRootIndex;
        public int RootIndex
        {
            get { return m_iRootIndex; }
            private set { m_iRootIndex = value; }
        }

        private bool m_bProductOccurrenceIsActive;
        public bool ProductOccurrenceIsActive
        {
            get { return m_bProductOccurrenceIsActive; }
            private set { m_bProductOccurrenceIsActive = value; }
        }

        /// <summary>
        /// Used by Read, which then fills every field.
        /// </summary>
        public PRCProductOccurrenceReference()
        { }

        public PRCProductOccurrenceReference(PRCUniqueId pFSID, int pRootIndex, bool pIsActive)
        {
            UniqueId = pFSID;
            RootIndex = pRootIndex;
            ProductOccurrenceIsActive = pIsActive;
        }

        internal static PRCProductOccurrenceReference Read(PRCReader prcReader)
        {
            prcReader.Indent("ProductOccurrenceReference");
            PRCProductOccurrenceReference rRef = new PRCProductOccurrenceReference();
            rRef.UniqueId = PRCUniqueId.Read(prcReader);
            // The value is cast to int before 1 is subtracted, so a stored 0 becomes -1 and a
            // stored 3 becomes 2.
            rRef.RootIndex = (int)prcReader.ReadUnsignedInteger("RootIndex+1") - 1;

            rRef.ProductOccurrenceIsActive = prcReader.ReadBoolean("IsActive");

            prcReader.Dedent("ProductOccurrenceReference");
            return rRef;
        }

        internal void Write(PRCWriter writer)
        {
            this.UniqueId.PRCWritePRCUniqueID(writer);
            // This inverts Read, so a RootIndex of -1 is written as 0.
            writer.WriteUnsignedInteger((uint)(this.RootIndex + 1));

            writer.PRCWritePRCBoolean(this.ProductOccurrenceIsActive);
        }
    }
}
