using System.Collections.Generic;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;

namespace DradeZa.Annotations
{
    /// <summary>
    /// Manages a dictionary of PDF contents from an annotation's appearance (AP) dictionary.
    /// </summary>
    internal class PDFContentManager
    {
        /// <summary>
        /// Initializes a new instance with no contents and an empty AS key name.
        /// </summary>
        public PDFContentManager()
        {
            // Outer key is the appearance group ("N", "D" or "R"), inner key is the state name
            // within that group.
            m_oPDFContentDict = new Dictionary<string, Dictionary<string, PDFContent>>();
            m_sASKeyName = string.Empty;
        }

        #region Public Props

        /// <summary>
        /// Gets the name of the appearance state, as specified in the Annotation's AP dictionary AS key.
        /// </summary>
        /// <remarks>Use the <see cref="SetASKeyName">PDFContentManager.SetASKeyName</see> method to set the value of the AS key.</remarks>
        public string ASKey
        {
            get { return m_sASKeyName; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the AS key name; The name that represents the appearance state
        /// within the /AP dictionary.
        /// </summary>
        public void SetASKeyName(PDFName pASKeyName)
        {
            // A null name leaves the previous state name in place rather than clearing it.
            if(pASKeyName != null)
            {
                m_sASKeyName = pASKeyName.Value;
            }
        }

        #endregion

        #region Internal Methods

        internal void Set(string pKeyGroup, string pKeyName, PDFContent pValue)
        {
            if(!m_oPDFContentDict.ContainsKey(pKeyGroup))
            {
                // Groups are created on first use, and setting a state that already exists
                // replaces its content.
                m_oPDFContentDict.Add(pKeyGroup, new Dictionary<string, PDFContent>());
            }

            var dict = m_oPDFContentDict[pKeyGroup];

            dict[pKeyName] = pValue;
        }

        internal void Remove(string pKeyGroup, string pKeyName)
        {
            if(!m_oPDFContentDict.ContainsKey(pKeyGroup))
            {
                return;
            }

            var dict = m_oPDFContentDict[pKeyGroup];

            dict.Remove(pKeyName);

            // Emptied groups are dropped so the Has...Group properties report only groups that
            // still hold a state.
            if(dict.Count == 0)
            {
                m_oPDFContentDict.Remove(pKeyGroup);
            }
        }

        internal void Remove(string pKeyGroup)
        {
            // Removes only the entry for the current AS state name in this group.
            Remove(pKeyGroup, m_sASKeyName);
        }

        internal void RemoveAll()
        {
            m_oPDFContentDict.Clear();
        }

        /// <summary>
        /// Gets the PDF Content for the key group, with the given key name,
        /// as specified in the Annotation's AS key.
        /// </summary>
        internal PDFContent Get(string pKeyGroup, string pKeyName)
        {
            if(!m_oPDFContentDict.ContainsKey(pKeyGroup))
            {
                // A missing D or R group falls back to the normal group for the same state name; a
                // missing N group gives null, which stops the recursion.
                if(pKeyGroup != "N")
                {
                    return Get("N", pKeyName);
                }
                return null;
            }

            var dict = m_oPDFContentDict[pKeyGroup];

            // A null state name returns null instead of throwing from the dictionary lookup.
            if(pKeyName != null &&
                dict.ContainsKey(pKeyName))
            {
                return dict[pKeyName];
            }

            return null;            
        }

        internal PDFContent Normal
        {
            get { return Get("N", m_sASKeyName); }
        }

        internal PDFContent Down
        {
            get { return Get("D", m_sASKeyName); }
        }

        internal PDFContent Rollover
        {
            get { return Get("R", m_sASKeyName); }
        }

        internal bool HasNormalGroup { get { return m_oPDFContentDict.ContainsKey("N"); } }
        internal bool HasRolloverGroup { get { return m_oPDFContentDict.ContainsKey("R"); } }
        internal bool HasDownGroup { get { return m_oPDFContentDict.ContainsKey("D"); } }

        /// <summary>
        /// Returns null, not an empty list, when there is no normal group; the list is a copy of
        /// the state names.
        /// </summary>
        internal List<string> GetNormalGroup()
        {
            if (!m_oPDFContentDict.ContainsKey("N"))
                return null;

            var dict = m_oPDFContentDict["N"];

            return new List<string>(dict.Keys);
        }

        #endregion

        #region Private

        private string m_sASKeyName;

        private Dictionary<string, Dictionary<string, PDFContent>> m_oPDFContentDict;

        #endregion
    }
}
