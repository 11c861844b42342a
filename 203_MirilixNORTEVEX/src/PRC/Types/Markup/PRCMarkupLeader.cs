/*
 * Reads and writes a markup leader record. The record holds a type code, its graphics content, up
 * to two optional references each preceded by a presence flag, a tessellation index and user data.
 * Read and Write walk these fields in the same order. The flags that Write derives from whether
 * FirstReference and SecondReference are null are the same flags Read later uses to decide whether
 * to read each reference. Read returns null without creating an object when the leading type code
 * differs. Otherwise it brackets the remaining fields with a matching Indent and Dedent on the
 * reader.
 */
using System;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using System.Runtime.InteropServices;

namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Markup leader.
    /// </summary>
    public class PRCMarkupLeader : PRCDataType
    {
        #region Properties

        /// <summary>
        /// Filled by Read from the content block that follows the type code. Write dereferences it
        /// directly, so it has to be set before Write is called.
        /// </summary>
        private PRCContentPRCBaseWithGraphics m_oContentPRCBaseWithGraphics;

        /// <summary>
        /// Content.
        /// </summary>
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get { return m_oContentPRCBaseWithGraphics; }
            private set { m_oContentPRCBaseWithGraphics = value; }
        }

        /// <summary>
        /// Null when the stream's presence flag was false. Write turns a null reference back into a
        /// false flag and writes no payload for it.
        /// </summary>
        private PRCReferenceOnPRCBase m_FirstReference;

        /// <summary>
        /// First reference.
        /// </summary>
        public PRCReferenceOnPRCBase FirstReference
        {
            get { return m_FirstReference; }
            private set { m_FirstReference = value; }
        }

        private PRCReferenceOnPRCBase m_SecondReference;

        /// <summary>
        /// Second reference.
        /// </summary>
        public PRCReferenceOnPRCBase SecondReference
        {
            get { return m_SecondReference; }
            private set { m_SecondReference = value; }
        }

        /// <summary>
        /// Holds the raw unsigned value from the stream with no offset applied, unlike the markup
        /// record, which keeps its index shifted by one. A default-constructed leader writes 0.
        /// </summary>
        private uint m_uTessIndex;

        /// <summary>
        /// A tesselation.
        /// </summary>
        public uint TessIndex
        {
            get { return m_uTessIndex; }
            private set { m_uTessIndex = value; }
        }

        private PRCUserData m_oUserData;

        /// <summary>
        /// Optional user data.
        /// </summary>
        public PRCUserData UserData
        {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }

        #endregion Properties

        #region Construction / Destruction

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        public PRCMarkupLeader()
            :
                base((uint)PRC_TYPE_MARKUP_MarkupLeader, true)
        {
            // With these defaults both references are absent, so a new leader would write false
            // for both presence flags. Content and user data stay null until Read fills them.
            ContentPRCBaseWithGraphics = null;
            FirstReference = null;
            SecondReference = null;
            TessIndex = 0;
            UserData = null;
        }
        #endregion Construction / Destruction

        #region Public Methods

        /// <summary>
        /// Reads a PRCMarkupLeader object.
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// <para>null if the type does not match (result of PRCReader::ReadUnsignedInteger).</para>
        /// </returns>
        internal static PRCMarkupLeader Read(PRCReader prcReader)
        {
            // Unsigned Integer     : Type
            // PRCContentPRCBaseWithGraphics    : ContentPRCBaseWithGraphics
            // Boolean : hasfirstmarkup
            // if(hasfirstmarkup==true)
            //      PRCReferenceOnPRCBase: FirstMarkup
            // endif
            // Boolean : hassecondmarkup
            // if(hassecondmarkup==true)
            //      PRCReferenceOnPRCBase: SecondMarkup
            // endif
            // Unsigned integer: iTriangulation
            // PRCUserData          : UserData

            if (prcReader.ReadUnsignedInteger(String.Format("MKPLeaderType({0})", PRC_TYPE_MARKUP_MarkupLeader)) != PRC_TYPE_MARKUP_MarkupLeader)
                return null;
            PRCMarkupLeader tMarkupleader=new PRCMarkupLeader();
            prcReader.Indent("MarkupLeader");
            // The type code has already been consumed by the check above, so the stream is now
            // positioned at the content block.
            tMarkupleader.ContentPRCBaseWithGraphics=PRCContentPRCBaseWithGraphics.Read(prcReader, tMarkupleader.IsReferenceable, tMarkupleader);
            tMarkupleader.FileStructure=prcReader.CurrentFileStructure;
            //Boolean                       : hasfirstmarkup
            if(prcReader.ReadBoolean("hasfirst"))
            {
                //PRCReferenceOnPRCBase     : FirstMarkup
                tMarkupleader.FirstReference = PRCReferenceOnPRCBase.Read(prcReader, true);
            }
            //Boolean                       : hassecondmarkup
            if(prcReader.ReadBoolean("hassecond"))
            {
                //PRCReferenceOnPRCBase     : SecondMarkup
                tMarkupleader.SecondReference = PRCReferenceOnPRCBase.Read(prcReader, true);
            }
            // Read as a plain unsigned value, and Write emits m_uTessIndex unchanged, so a read
            // followed by a write keeps the same number.
            tMarkupleader.TessIndex= prcReader.ReadUnsignedInteger("TessIndex");
            //PRCUserData                   : UserData
            tMarkupleader.UserData = PRCUserData.Read(prcReader);
            
            // Pairs with the Indent above. The early null return happens before Indent, so that
            // path has nothing to undo.
            prcReader.Dedent("MarkupLeader");
            return tMarkupleader;
        }

        /// <summary>
        /// Emits the fields in the order Read consumes them. ContentPRCBaseWithGraphics and
        /// m_oUserData are dereferenced without checks, so both must be non-null, as they are after
        /// Read has filled them.
        /// </summary>
        internal void Write(PRCWriter pPRCWriter)
        {
            // Unsigned Integer     : Type
            pPRCWriter.WriteUnsignedInteger(PRC_TYPE_MARKUP_MarkupLeader);
            // PRCContentPRCBaseWithGraphics    : ContentPRCBaseWithGraphics
            ContentPRCBaseWithGraphics.Write(pPRCWriter, IsReferenceable);
            // Boolean : hasfirstmarkup
            bool hasfirstmarkup = m_FirstReference != null;
            // The flag is computed from the reference instead of being stored, so flag and payload
            // cannot disagree: a null reference writes false and nothing else.
            pPRCWriter.WriteBoolean(hasfirstmarkup);
            // if(hasfirstmarkup==true)
            //      PRCReferenceOnPRCBase: FirstMarkup
            // endif
            if (hasfirstmarkup)
            {
                m_FirstReference.Write(pPRCWriter);
            }
            // Boolean : hassecondmarkup
            bool hassecondmarkup = m_SecondReference != null;
            pPRCWriter.WriteBoolean(hassecondmarkup);
            // if(hassecondmarkup==true)
            //      PRCReferenceOnPRCBase: SecondMarkup
            // endif
            if (hassecondmarkup)
            {
                m_SecondReference.Write(pPRCWriter);
            }
            // Unsigned integer: iTriangulation
            pPRCWriter.WriteUnsignedInteger(m_uTessIndex);
            // PRCUserData          : UserData
            m_oUserData.Write(pPRCWriter);
        }
        #endregion Public Methods
    }
}
