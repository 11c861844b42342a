using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// An attribute.
    /// </summary>
    public class PRCAttribute : PRCDataType
    {
        #region Properties

        protected PRCAttributeEntry m_oTitle;
        // The title.
        public PRCAttributeEntry Title
        {
            get { return m_oTitle; }
            set { m_oTitle = value; }
        }

        protected uint m_uiKeyValuePairCount;
        // Number of entries in the array below.
        public uint KeyValuePairCount
        {
            get { return m_uiKeyValuePairCount; }
            set { m_uiKeyValuePairCount = value; }
        }

        protected List<PRCAttributeKeyValue> m_KeyValuePairs;
        // <see cref="PRCAttributeKeyValue"/>s.
        public List<PRCAttributeKeyValue> KeyValuePairs
        {
            get { return m_KeyValuePairs; }
        }

        #endregion Properties

        #region Construction / Destruction

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        public PRCAttribute()
            :
                base(201u, false)
        {
        }

        /// <summary>
        /// Optional Constructor.
        /// </summary>
        /// <param name="pTitle"></param>
        /// <param name="pKeyValues"></param>
        public PRCAttribute(String pTitle, List<PRCAttributeKeyValue> pKeyValues)
            :
                base(201u, false)
        {
            // The caller's list is kept, not copied, so later changes to it show in KeyValuePairs
            // while KeyValuePairCount keeps the count from construction.
            this.m_oTitle = new PRCAttributeEntry(pTitle);
            this.m_KeyValuePairs = pKeyValues;
            this.KeyValuePairCount = (uint)pKeyValues.Count;
        }
        #endregion Construction / Destruction

        #region Public Methods - Static

        /// <summary>
        /// </summary>
        /// <param name="prcReader"></param>
        /// <returns>
        /// <para>null if the type does not match (result of PRCReader::ReadUnsignedInteger).</para>
        /// </returns>
        public static PRCAttribute Read(PRCReader prcReader)
        {
            // Unsigned Integer     : Type
            // PRCAttributeEntry    : Title
            // Unsigned Integer     : KeyValuePairCount
            // PRCAttributeKeyValue : KeyValuePairs[KeyValuePairCount]

            prcReader.Indent("Attribute");
            // Indent is called before the type check, so the early null return below also calls
            // the matching Dedent.
            PRCAttribute tAttribute = new PRCAttribute();
            tAttribute.Type = prcReader.ReadUnsignedInteger("Type");
            if (tAttribute.Type != 201u)
            {
                prcReader.Dedent("Attribute");
                return null;
            }
            tAttribute.Title = PRCAttributeEntry.Read(prcReader);
            // The count is cast to int below, so a value above int.MaxValue becomes negative and
            // no pairs are read.
            tAttribute.m_uiKeyValuePairCount = prcReader.ReadUnsignedInteger("KeyValuePairCount");
            List<PRCAttributeKeyValue> tKeyValues = null;
            int tKeyValuePairCount = (int)tAttribute.m_uiKeyValuePairCount;
            // A count of zero leaves KeyValuePairs null rather than an empty list, so callers must
            // check for null.
            if (tKeyValuePairCount > 0)
            {
                tKeyValues = new List<PRCAttributeKeyValue>();

                for (int i = 0; i < tKeyValuePairCount; i++)
                {
                    PRCAttributeKeyValue tKeyValue = PRCAttributeKeyValue.Read(prcReader);
                    tKeyValues.Add(tKeyValue);
                }
            }
            tAttribute.m_KeyValuePairs = tKeyValues;
            prcReader.Dedent("Attribute");
            return tAttribute;
        }
        #endregion Public Methods - Static

        #region Public Methods - Public

        /// <summary>
        /// Return the value for the given key.
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public PRCAttributeKeyValue GetValue(String pKey)
        {
            // KeyValuePairs is null after a read with a zero count, and also after the default
            // constructor.
            if (this.m_KeyValuePairs == null)
                return null;
            foreach (PRCAttributeKeyValue keyPair in this.m_KeyValuePairs)
            {
                // String lookups skip integer-titled entries, whose Key is never set by Read.
                if (keyPair.Title.TitleIsInteger)
                    continue;
                if (keyPair.Title.Key == pKey)
                    return keyPair;
            }

            return null;
        }

        /// <summary>
        /// Return the value for the given key.
        /// </summary>
        /// <param name="pKey"></param>
        /// <returns></returns>
        public PRCAttributeKeyValue GetValue(int pKey)
        {
            if (this.m_KeyValuePairs == null)
                return null;
            foreach (PRCAttributeKeyValue keyPair in this.m_KeyValuePairs)
            {
                // Integer lookups skip string-titled entries; pKey is compared with a uint Value,
                // so a negative key never matches.
                if (keyPair.Title.TitleIsInteger == false)
                    continue;
                if (keyPair.Title.Value == pKey)
                    return keyPair;
            }

            return null;
        }
        /// <summary>
        /// Writes the attribute.
        /// </summary>
        /// <param name="pPRCWriter"></param>
        internal void Write(PRCWriter pPRCWriter)
        {
            // Unsigned Integer     : Type
            pPRCWriter.WriteUnsignedInteger(201u);
            // PRCAttributeEntry    : Title
            this.Title.Write(pPRCWriter);
            // Unsigned Integer     : KeyValuePairCount
            pPRCWriter.WriteUnsignedInteger(KeyValuePairs == null ? m_uiKeyValuePairCount : (uint)KeyValuePairs.Count);
            // PRCAttributeKeyValue : KeyValuePairs[KeyValuePairCount]
            if (KeyValuePairs == null)
                return;
            foreach (var attribute in KeyValuePairs)
            {
                attribute.Write(pPRCWriter);
            }
        } 
        #endregion
    }
}
