/*
 * Reads and writes a markup record. The record holds a type code, graphics content, a markup type
 * and subtype, two counted lists of references (linked items, then leaders), a tessellation index
 * stored offset by one, and user data. Read checks the type code first and returns null before any
 * Indent if it differs; otherwise it fills a new object and brackets the fields with Indent and
 * Dedent. Write emits the same fields in the same order. It relies on each count property matching
 * its array length, because the reader uses each count to decide how many references to read back.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Markup.
    /// </summary>
    public class PRCMarkupMarkup : PRCDataType
    {
        #region Properties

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
        /// Cast directly from the stored unsigned value, so a number with no named enum member is
        /// kept as it is and written back unchanged.
        /// </summary>
        private KEPRCMarkupTypeEnum m_eMarkupType;
        
        /// <summary>
        /// Markup type.
        /// </summary>
        public KEPRCMarkupTypeEnum MarkupType
        {
            get { return m_eMarkupType; }
            private set { m_eMarkupType = value; }
        }

        /// <summary>
        /// The constructor sets this to the enum's zero value. Read casts whatever unsigned value
        /// the stream holds.
        /// </summary>
        private KEPRCMarkupSubTypeEnum m_eMarkupSubType;

        /// <summary>
        /// Markup sub type.
        /// </summary>
        public KEPRCMarkupSubTypeEnum MarkupSubType
        {
            get { return m_eMarkupSubType; }
            private set { m_eMarkupSubType = value; }
        }

        /// <summary>
        /// Write takes the count from this property, not from LinkedItems.Length. After Read the
        /// two agree: a stored count of 3 yields a three-element array.
        /// </summary>
        private uint m_uiLinkedItemCount;
        
        /// <summary>
        /// Number of items (read only).
        /// </summary>
        public uint LinkedItemCount
        {
            get { return m_uiLinkedItemCount; }
            private set { m_uiLinkedItemCount= value; }
        }

        /// <summary>
        /// After Read this is never null, since a count of 0 produces an empty array. A
        /// default-constructed object keeps null here, and Write's foreach cannot iterate null.
        /// </summary>
        private PRCReferenceOnPRCBase[] m_LinkedItems;
        
        /// <summary>
        /// Linked items.
        /// </summary>
        public PRCReferenceOnPRCBase[] LinkedItems
        {
            get { return m_LinkedItems; }
            private set { m_LinkedItems= value; }
        }

        private uint m_uiLeaderCount;
        
        /// <summary>
        /// Number of leaders (read only).
        /// </summary>
        public uint LeaderCount
        {
            get { return m_uiLeaderCount; }
            private set { m_uiLeaderCount= value; }
        }

        private PRCReferenceOnPRCBase[] m_Leaders;
        
        /// <summary>
        /// Leaders.
        /// </summary>
        public PRCReferenceOnPRCBase[] Leaders
        {
            get { return m_Leaders; }
            private set { m_Leaders= value; }
        }

        /// <summary>
        /// Holds the stored value minus one, so a stored 5 gives 4 and a stored 0 gives -1. The
        /// signed type lets a stored 0 map to -1.
        /// </summary>
        private int m_iTessIndex;

        /// <summary>
        /// A tesselation index.
        /// </summary>
        public int TessIndex
        {
            get { return m_iTessIndex; }
            private set { m_iTessIndex = value; }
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
        /// Optional constructor.
        /// </summary>
        public PRCMarkupMarkup()
            :
                base((uint)PRC_TYPE_MARKUP_MarkupMarkup, true)
        {
            ContentPRCBaseWithGraphics = null;
            MarkupType = KEPRCMarkupTypeEnum.Unknown;
            // TessIndex 0 set here means a freshly constructed object would write a stored value
            // of 1.
            MarkupSubType = 0;
            LinkedItemCount = 0;
            LinkedItems = null;
            LeaderCount = 0;
            Leaders = null;
            TessIndex = 0;
            UserData = null;
        }

        #endregion Construction / Destruction

        #region Public Methods

        /// <summary>
        /// Reads a PRCMarkupMarkup object.
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// <para>null if the type does not match (result of PRCReader::ReadUnsignedInteger).</para>
        /// </returns>
        internal static PRCMarkupMarkup Read(PRCReader prcReader)
        {
            // Unsigned Integer     : Type
            // PRCContentPRCBaseWithGraphics    : ContentPRCBaseWithGraphics
            // Unsigned Integer     : MarkupType
            // Unsigned Integer     : MarkupSubType
            // Unsigned Integer     : LinkedItemCount
            // PRCReferenceOnPRCBase  : LinkedItems[LinkedItemCount]
            // Unsigned Integer     : LeaderCount
            // PRCReferenceOnPRCBase  : Leaders[LeaderCount]
            // Unsigned integer     : TessIndex+1 (optional)
            // PRCUserData          : UserData

            if (prcReader.ReadUnsignedInteger(String.Format("MKPMarkupType({0})", PRC_TYPE_MARKUP_MarkupMarkup)) != PRC_TYPE_MARKUP_MarkupMarkup)
                return null;
            PRCMarkupMarkup tMarkupMarkup=new PRCMarkupMarkup();
            prcReader.Indent("MarkupMarkup");
            tMarkupMarkup.FileStructure = prcReader.CurrentFileStructure;
            tMarkupMarkup.ContentPRCBaseWithGraphics=PRCContentPRCBaseWithGraphics.Read(prcReader, tMarkupMarkup.IsReferenceable, tMarkupMarkup);
            //Unsigned Integer     : MarkupType
            tMarkupMarkup.MarkupType = (KEPRCMarkupTypeEnum)prcReader.ReadUnsignedInteger("MarkupType");
            //Unsigned Integer     : MarkupSubType
            tMarkupMarkup.MarkupSubType = (KEPRCMarkupSubTypeEnum)prcReader.ReadUnsignedInteger("MarkupSubType");
            //Unsigned Integer     : LinkedItemCount
            tMarkupMarkup.LinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            //PRCReferenceOnPRCBase  : LinkedItems[LinkedItemCount]
            List<PRCReferenceOnPRCBase> tLinkedItems = new List<PRCReferenceOnPRCBase>();
            // The loop index is int while the count is uint, so C# compares them as long and the
            // loop runs exactly LinkedItemCount times.
            for (int i = 0; i < tMarkupMarkup.LinkedItemCount; i++)
            {
                tLinkedItems.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            tMarkupMarkup.LinkedItems = tLinkedItems.ToArray();
            //Unsigned Integer     : LeaderCount
            tMarkupMarkup.LeaderCount = prcReader.ReadUnsignedInteger("LeaderCount");
            //PRCReferenceOnPRCBase  : Leaders[LeaderCount]
            List<PRCReferenceOnPRCBase> tLeaders = new List<PRCReferenceOnPRCBase>();
            // Leaders follow the linked items directly in the stream. The linked-item count must
            // therefore be right for LeaderCount to have been read from the correct position.
            for (int i = 0; i < tMarkupMarkup.LeaderCount; i++)
            {
                tLeaders.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            // ToArray gives an empty array when LeaderCount is 0, which keeps Write's foreach over
            // Leaders valid.
            tMarkupMarkup.Leaders = tLeaders.ToArray();
            //Unsigned integer     : TessIndex+1 (optional)
            tMarkupMarkup.TessIndex= (int)prcReader.ReadUnsignedInteger("TessIndex+1")-1;
            //PRCUserData          : UserData
            tMarkupMarkup.UserData = PRCUserData.Read(prcReader);
            
            prcReader.Dedent("MarkupMarkup");
            return tMarkupMarkup;
        }

        /// <summary>
        /// Emits the fields in Read's order. TessIndex is written as TessIndex+1 cast to uint, so
        /// -1 round-trips to 0 and 4 to 5. ContentPRCBaseWithGraphics, LinkedItems, Leaders and
        /// UserData are dereferenced without checks and must all be set.
        /// </summary>
        internal void Write(PRCWriter pPRCWriter)
        {
            // Unsigned Integer     : Type
            pPRCWriter.WriteUnsignedInteger(PRC_TYPE_MARKUP_MarkupMarkup);
            // PRCContentPRCBaseWithGraphics    : ContentPRCBaseWithGraphics
            ContentPRCBaseWithGraphics.Write(pPRCWriter, IsReferenceable);
            // Unsigned Integer     : MarkupType
            pPRCWriter.WriteUnsignedInteger((uint)MarkupType);
            // Unsigned Integer     : MarkupSubType
            pPRCWriter.WriteUnsignedInteger((uint)MarkupSubType);
            // Unsigned Integer     : LinkedItemCount
            pPRCWriter.WriteUnsignedInteger(LinkedItemCount);
            // PRCReferenceOnPRCBase  : LinkedItems[LinkedItemCount]
            foreach (var lReferenceOnPRCBase in LinkedItems)
            {
                // Each element writes its own bytes. The count written just above must equal the
                // number of elements written here, or a later Read goes out of step.
                lReferenceOnPRCBase.Write(pPRCWriter);
            }
            // Unsigned Integer     : LeaderCount
            pPRCWriter.WriteUnsignedInteger(LeaderCount);
            // PRCReferenceOnPRCBase  : Leaders[LeaderCount]
            foreach (var lReferenceOnPRCBase in Leaders)
            {
                lReferenceOnPRCBase.Write(pPRCWriter);
            }
            // Unsigned integer     : TessIndex+1 (optional)
            pPRCWriter.WriteUnsignedInteger((uint)(TessIndex+1));
            // PRCUserData          : UserData
            UserData.Write(pPRCWriter);
        }
        #endregion Public Methods
    }
}
