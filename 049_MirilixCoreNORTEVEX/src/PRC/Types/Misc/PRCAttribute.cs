/*
 * Models an attribute: a title plus a list of typed key/value entries, built either from a stream
 * or from code. Read consumes the type code, the title, a count and then that many entries, in
 * that order. Write emits the same sequence. GetValue looks up an entry by its string or integer
 * title. The stored count and the list are kept in separate fields, and the two can differ.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCAttribute : PRCDataType
    {
        #region PRC CONSTANTS

        /// <summary>
        /// Type code checked by Read and always written first by Write.
        /// </summary>
        private const UInt32 PRC_TYPE_MISC_RI_ATTRIBUTE = 201;

        #endregion


        #region FIELDS

        protected PRCAttributeEntry m_oTitle;
        /// <summary>
        /// Set from the stream or from the constructor's list size. Write ignores it and uses
        /// KeyValuePairs.Count, so changing this property alone does not change the output.
        /// </summary>
        protected UInt32 m_uiKeyValuePairCount;
        protected List<PRCAttributeKeyValue> m_KeyValuePairs;

        #endregion

        #region PROPERTIES

        public PRCAttributeEntry Title
        {
            get
            {
                return m_oTitle;
            }
            set
            {
                m_oTitle = value;
            }
        }

        public UInt32 KeyValuePairCount
        {
            get
            {
                return m_uiKeyValuePairCount;
            }
            set
            {
                m_uiKeyValuePairCount = value;
            }
        }

        public List<PRCAttributeKeyValue> KeyValuePairs
        {
            get
            {
                return m_KeyValuePairs;
            }
        }
        #endregion


        #region CONSTRUCTORS

        public PRCAttribute() : base(PRC_TYPE_MISC_RI_ATTRIBUTE, false) { }

        /// <summary>
        /// The title always becomes a string-keyed entry. The list is kept by reference, not
        /// copied, and its current size becomes the count; a null list throws at the Count access.
        /// </summary>
        public PRCAttribute(String pTitle, List<PRCAttributeKeyValue> pKeyValues) : base(PRC_TYPE_MISC_RI_ATTRIBUTE, false)
        {
            m_oTitle = new PRCAttributeEntry(pTitle);
            m_KeyValuePairs = pKeyValues;
            m_uiKeyValuePairCount = (UInt32)pKeyValues.Count;
        }

        #endregion


        #region METHODS

        /// <summary>
        /// Returns null right after reading the type code when it is not 201, leaving the stream
        /// positioned after that code.
        /// </summary>
        public static PRCAttribute Read(PRCReader prcReader)
        {
            prcReader.Indent("Attribute");
            PRCAttribute retAttribute = new PRCAttribute();
            retAttribute.Type = prcReader.ReadUnsignedInteger("Type");
            if (retAttribute.Type != PRC_TYPE_MISC_RI_ATTRIBUTE)
            {
                return null;
            }

            retAttribute.Title = PRCAttributeEntry.Read(prcReader);
            retAttribute.m_uiKeyValuePairCount = prcReader.ReadUnsignedInteger("KeyValuePairCount");
            List<PRCAttributeKeyValue> KeyValues = new List<PRCAttributeKeyValue>();
            // The unsigned count is cast to Int32, so a stored count above Int32.MaxValue becomes
            // negative and the loop reads no entries.
            Int32 nKeyValues = (Int32)retAttribute.m_uiKeyValuePairCount;
            for (Int32 i = 0; i < nKeyValues; i++)
            {
                PRCAttributeKeyValue nextKeyValue = PRCAttributeKeyValue.Read(prcReader);
                KeyValues.Add(nextKeyValue);
            }
            retAttribute.m_KeyValuePairs = KeyValues;

            prcReader.Dedent("Attribute");
            return retAttribute;
        }

        /// <summary>
        /// Linear scan that returns the first entry with a string title equal to pKey and skips
        /// integer-titled entries. Returns null when there is no match.
        /// </summary>
        public PRCAttributeKeyValue GetValue(String pKey)
        {
            foreach (PRCAttributeKeyValue nextKeyValue in m_KeyValuePairs)
            {
                if (!nextKeyValue.Title.TitleIsInteger && nextKeyValue.Title.Key == pKey)
                {
                    return nextKeyValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Only integer-titled entries are compared. The uint Value and the int key are both
        /// widened to long, so a negative key never matches and returns null.
        /// </summary>
        public PRCAttributeKeyValue GetValue(Int32 pKey)
        {
            foreach (PRCAttributeKeyValue nextKeyValue in m_KeyValuePairs)
            {
                if (nextKeyValue.Title.TitleIsInteger && nextKeyValue.Title.Value == pKey)
                {
                    return nextKeyValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes in the same order that Read consumes, so one object survives a write/read round
        /// trip.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(PRC_TYPE_MISC_RI_ATTRIBUTE);
            this.Title.Write(pWriter);
            pWriter.WriteUnsignedInteger((UInt32)this.KeyValuePairs.Count);
            foreach (PRCAttributeKeyValue akv in this.KeyValuePairs)
            {
                akv.Write(pWriter);
            }
        }

        #endregion
    }
}
