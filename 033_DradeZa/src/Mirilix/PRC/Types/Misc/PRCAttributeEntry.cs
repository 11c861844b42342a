using Mirilix.IO;

namespace Mirilix.PRC.Types.Misc
{
    /// <summary>
    /// PRCAttributeEntry (PRC error, warning or other message). Group number identifies
    /// the specific error or warning message. The group number for errors is 1000, and for
    /// warning is 2000. The value of this attribute always will match one of the tag description
    /// null strings. If the group number does not match one these numbers, it means that
    /// it is a custom error or warning for internal usage.
    /// </summary>
    public class PRCAttributeEntry
    {

        #region Variables
        /// <summary>
        /// Does the title contain an integer or text string?
        /// </summary>
        protected bool m_bTitleIsInteger;

        /// <summary>
        /// Key of the value pairing.
        /// </summary>
        protected string m_sKey;

        /// <summary>
        /// Value of the key-value pairing.
        /// </summary>
        protected uint m_uiValue;

        #endregion

        #region Properties

        /// <summary>
        /// Does the title contain an integer or text string?
        /// </summary>
        public bool TitleIsInteger
        {
            get { return m_bTitleIsInteger; }
            set { m_bTitleIsInteger = value; }
        }

        /// <summary>
        /// Key of the value pairing.
        /// </summary>
        public string Key
        {
            get { return m_sKey; }
            set { m_sKey = value; }
        }

        /// <summary>
        /// Value of the key-value pairing.
        /// </summary>
        public uint Value
        {
            get { return m_uiValue; }
            set { m_uiValue = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiate new empty PRCAttributeEntry object.
        /// </summary>
        public PRCAttributeEntry()
        { }

        /// <summary>
        /// Instantiate new PRCAttributeEntry object.
        /// </summary>
        /// <param name="pKey">Key of the value pairing.</param>
        public PRCAttributeEntry(string pKey)
        {
            TitleIsInteger = false;
            Key = pKey;
        }

        #endregion

        #region Private Methods

        public static PRCAttributeEntry Read(PRCReader prcReader)
        {
            prcReader.Indent("AttributeEntry");

            PRCAttributeEntry pPRCAttributeEntry = new PRCAttributeEntry();

            pPRCAttributeEntry.TitleIsInteger = prcReader.ReadBoolean("TitleIsInteger");

            if(pPRCAttributeEntry.TitleIsInteger)
            {
                pPRCAttributeEntry.m_uiValue = prcReader.ReadUnsignedInteger("Value");
            }
            else
                pPRCAttributeEntry.m_sKey = prcReader.ReadString("Key");

            prcReader.Dedent("AttributeEntry");

            return pPRCAttributeEntry;
        }

        internal void Write(PRCWriter prcWriter)
        {
            prcWriter.Write(TitleIsInteger);
            if(TitleIsInteger)
            {
                prcWriter.WriteUnsignedInteger(m_uiValue);
            }
            else
                prcWriter.WriteString(Key);
        }

        #endregion
    }
}
