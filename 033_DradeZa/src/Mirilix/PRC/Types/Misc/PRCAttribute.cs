using System;
using System.Collections.Generic;
using Mirilix.IO;

namespace Mirilix.PRC.Types.Misc
{
    /// <summary>
    /// PRCAttribute (Macro definition, a list of errors) is derived from the PRC class PRCBase and describes a single
    /// object attribute.
    /// </summary>
    public class PRCAttribute
        : PRCDataType
    {

        #region Variables

        /// <summary>
        /// Attribute title.
        /// </summary>
        protected PRCAttributeEntry m_oTitle;

        /// <summary>
        /// Number of pairs of key-value attributes.
        /// </summary>
        protected uint m_uiKeyValuePairCount;

        /// <summary>
        /// List of key-value attributes.
        /// </summary>
        protected List<PRCAttributeKeyValue> m_KeyValuePairs;

        #endregion

        #region Properties

        /// <summary>
        /// Attribute title.
        /// </summary>
        public PRCAttributeEntry Title
        {
            get { return m_oTitle; }
            set { m_oTitle = value; }
        }

        /// <summary>
        /// Number of pairs of key-value attributes.
        /// </summary>
        public uint KeyValuePairCount
        {
            get { return m_uiKeyValuePairCount; }
            set { m_uiKeyValuePairCount = value; }
        }

        /// <summary>
        /// List of key-value attributes.
        /// </summary>
        public List<PRCAttributeKeyValue> KeyValuePairs
        {
            get { return m_KeyValuePairs; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiate new empty PRCAttribute object.
        /// </summary>
        public PRCAttribute()
            : base(201, false)
        {
        }

        /// <summary>
        /// Instantiate new PRCAttribute object.
        /// </summary>
        /// <param name="pTitle">Title</param>
        /// <param name="pKeyValues">Key-Value pairs</param>
        public PRCAttribute(string pTitle, List<PRCAttributeKeyValue> pKeyValues)
            : base(201, false)
        {
            m_oTitle = new PRCAttributeEntry(pTitle);
            m_KeyValuePairs = pKeyValues;
            KeyValuePairCount = (uint)pKeyValues.Count;
        }

        #endregion

        #region Private Methods

        public static PRCAttribute Read(PRCReader prcReader)
        {
            prcReader.Indent("Attribute");

            PRCAttribute pPRCAttribute = new PRCAttribute();

            pPRCAttribute.Type = prcReader.ReadUnsignedInteger("Type");

            if(pPRCAttribute.Type != 201)
                return null;

            pPRCAttribute.Title = PRCAttributeEntry.Read(prcReader);

            pPRCAttribute.m_uiKeyValuePairCount = prcReader.ReadUnsignedInteger("KeyValuePairCount");

            List<PRCAttributeKeyValue> pList = null;

            int nSize = (int)pPRCAttribute.m_uiKeyValuePairCount;

            if(nSize > 0)
            {
                pList = new List<PRCAttributeKeyValue>();
                for(int i = 0; i < nSize; i++)
                {
                    PRCAttributeKeyValue Value = PRCAttributeKeyValue.Read(prcReader);
                    pList.Add(Value);
                }
            }

            pPRCAttribute.m_KeyValuePairs = pList;

            prcReader.Dedent("Attribute");
            return pPRCAttribute;
        }

        /// <summary>
        /// Get the value for the given key
        /// </summary>
        /// <param name="pKey">Key for the Object attribute.</param>
        /// <returns>PRCAttributeKeyValue.</returns>       
        public PRCAttributeKeyValue GetValue(string pKey)
        {
            if(m_KeyValuePairs == null)
                return null;

            foreach(PRCAttributeKeyValue oCurrTest in m_KeyValuePairs)
                if(oCurrTest.Title.TitleIsInteger == false)
                    if(oCurrTest.Title.Key == pKey)
                        return oCurrTest;

            return null;
        }

        /// <summary>
        /// Get the value for the given key.
        /// </summary>
        /// <param name="pKey">Integer key, used to return a specific type of Object attribute.</param>
        /// <returns>PRCAttributeKeyValue.</returns>     
        public PRCAttributeKeyValue GetValue(int pKey)
        {
            if(m_KeyValuePairs == null)
                return null;

            foreach(PRCAttributeKeyValue oCurrTest in m_KeyValuePairs)
                if(oCurrTest.Title.TitleIsInteger == true)
                    if(oCurrTest.Title.Value == pKey)
                        return oCurrTest;

            return null;
        }

        #endregion

        #region Private Methods

        internal void Write(PRCWriter prcWriter)
        {
            prcWriter.WriteUnsignedInteger(201);
            Title.Write(prcWriter);
            prcWriter.WriteUnsignedInteger(KeyValuePairs == null ? m_uiKeyValuePairCount : (uint)KeyValuePairs.Count);
            if(KeyValuePairs == null)
                return;
            foreach(PRCAttributeKeyValue currentItem in KeyValuePairs)
            {
                currentItem.Write(prcWriter);
            }
        }

        #endregion
    }
}
