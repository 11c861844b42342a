/*
 * A title that is either an unsigned integer or a string. A leading boolean in the stream says
 * which form follows, and Read and Write use that same layout.
 */
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCAttributeEntry
    {
        /// <summary>
        /// Decides which of Key or Value holds the data. The other field is neither read nor
        /// written.
        /// </summary>
        protected bool m_bTitleIsInteger;
        protected String m_sKey;
        protected UInt32 m_uiValue;

        public bool TitleIsInteger
        {
            get
            {
                return m_bTitleIsInteger;
            }
            set
            {
                m_bTitleIsInteger = value;
            }
        }

        public String Key
        {
            get
            {
                return m_sKey;
            }
            set
            {
                m_sKey = value;
            }
        }

        public UInt32 Value
        {
            get
            {
                return m_uiValue;
            }
            set
            {
                m_uiValue = value;
            }
        }


        public PRCAttributeEntry()
        {
        }

        /// <summary>
        /// Builds the string form. Value stays 0 and is never serialized for this form.
        /// </summary>
        public PRCAttributeEntry(String pKey)
        {
            this.TitleIsInteger = false;
            this.Key = pKey;
        }



        /// <summary>
        /// Reads the boolean first, then exactly one payload. For example, true followed by 7 gives
        /// an integer title of 7, and Key stays null.
        /// </summary>
        public static PRCAttributeEntry Read(PRCReader prcReader)
        {
            prcReader.Indent("AttributeEntry");
            PRCAttributeEntry retAE = new PRCAttributeEntry();
            retAE.TitleIsInteger = prcReader.ReadBoolean("TitleIsInteger");
            if (retAE.TitleIsInteger)
            {
                retAE.m_uiValue = prcReader.ReadUnsignedInteger("Value");
            }
            else
            {
                retAE.m_sKey = prcReader.ReadString("Key");
            }
            prcReader.Dedent("AttributeEntry");
            return retAE;
        }

        /// <summary>
        /// Mirrors Read. When TitleIsInteger is false, whatever Key holds, including null, is
        /// passed to WriteString.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(this.TitleIsInteger);
            if (this.TitleIsInteger)
            {
                pWriter.WriteUnsignedInteger(this.m_uiValue);
            }
            else
            {
                pWriter.WriteString(this.m_sKey);
            }
        }
    }
}
