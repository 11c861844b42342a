using System;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>The title of an attribute or of a key - value pair.</summary>
    public class PRCAttributeEntry
    {
        #region Properties

        /// <summary>
        /// Only one of Key and Value is meaningful, and this flag decides which one Read and Write
        /// use.
        /// </summary>
        protected bool m_bTitleIsInteger;
        /// <summary>True if the title is an integer (see <see cref="PRCAttributeEntry.Value"/>), false otherwise.</summary>
        public bool TitleIsInteger
        {
            get { return m_bTitleIsInteger; }
            set { m_bTitleIsInteger = value; }
        }

        protected String m_sKey;
        /// <summary>Variable <see cref="PRCAttributeEntry.Key"/>.</summary>
        /// <reference section="5.17/Is Integer Field" />
        public String Key
        {
            get { return m_sKey; }
            set { m_sKey = value; }
        }

        protected uint m_uiValue;
        /// <summary>Variable <see cref="PRCAttributeEntry.Value"/>.</summary>
        /// <reference section="5.17/Is Integer Field" />
        public uint Value
        {
            get { return m_uiValue; }
            set { m_uiValue = value; }
        }
        #endregion Properties

        #region Construction / Destruction

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        public PRCAttributeEntry()
        {
        }

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        /// <param name="pKey"></param>
        public PRCAttributeEntry(String pKey)
        {
            // This constructor always makes a string title; integer titles come only from Read or
            // the setters.
            this.TitleIsInteger = false;
            this.Key = pKey;
        }
        #endregion Construction / Destruction

        #region Public Static Methods
        /// <summary>
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// </returns>
        public static PRCAttributeEntry Read(PRCReader prcReader)
        {
            //Boolean              : TitleIsInteger
            //if (TitleIsInteger==true)
            //      UnsignedInteger    : Value
            //else
            //      String             : Key
            prcReader.Indent("AttributeEntry");
            PRCAttributeEntry tAttributeEntry= new PRCAttributeEntry();
            tAttributeEntry.TitleIsInteger = prcReader.ReadBoolean("TitleIsInteger");
            // Exactly one of Value and Key is read, so the other keeps its default, null or zero.
            if (tAttributeEntry.TitleIsInteger)
            {
                tAttributeEntry.m_uiValue = prcReader.ReadUnsignedInteger("Value");
            }
            else
            {
                tAttributeEntry.m_sKey = prcReader.ReadString("Key");
            }
            prcReader.Dedent("AttributeEntry");
            return tAttributeEntry;
        }
        #endregion Public Static Methods

        #region Public methods

        /// <summary>
        /// Writes the entry.
        /// </summary>
        /// <param name="pPRCWriter"></param>
        internal void Write(PRCWriter pPRCWriter)
        {
            //Boolean              : TitleIsInteger
            pPRCWriter.WriteBoolean(TitleIsInteger);
            //if (TitleIsInteger==true)
            if (TitleIsInteger)
            //      UnsignedInteger    : Value
            {
                // Write mirrors Read, so the flag must match the field that was set, or the wrong
                // default is written.
                pPRCWriter.WriteUnsignedInteger(m_uiValue);
            }
            //else
            else
            //      String             : Key
            {
                pPRCWriter.WriteString(m_sKey);
            }
        }


        #endregion Public methods

    }
}
