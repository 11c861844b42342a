/*
 * Keeps appearance streams in two levels, first by group name ("N", "D" or "R") and then by state
 * name, and tracks a current state name set through SetASKeyName. Normal, Down and Rollover look
 * up that current state in their group, and a lookup in a missing group falls back to the "N"
 * group. Removing entries disposes them, which raises their Disposed event, and drops any group
 * left empty.
 */
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;

namespace DradeZa.Annotations
{
    internal class AppearanceStreamManager
    {
        /// <summary>
        /// Current state name read by Normal, Down, Rollover and Remove(group); it stays empty
        /// until SetASKeyName gets a non-null name.
        /// </summary>
        private string m_sASKeyName;

        private Dictionary<string, Dictionary<string, AppearanceStream>> m_oPDFContentDict;

        public AppearanceStreamManager()
        {
            m_oPDFContentDict = new Dictionary<string, Dictionary<string, AppearanceStream>>();

            m_sASKeyName = "";
        }
        public string ASKey
        {
            get
            {
                return m_sASKeyName;
            }
        }

        public void SetASKeyName(PDFName pASKeyName)
        {
            // A null name leaves the previous key in place rather than clearing it.
            if (pASKeyName != null)
            {
                m_sASKeyName = pASKeyName.Value;
            }
        }

        internal void Set(string pKeyGroup, string pKeyName, AppearanceStream pValue)
        {
            // Creates the group on first use; an existing entry under the same name is replaced
            // without being disposed.
            if (!m_oPDFContentDict.ContainsKey(pKeyGroup))
            {
                m_oPDFContentDict.Add(pKeyGroup, new Dictionary<string, AppearanceStream>());
            }
            m_oPDFContentDict[pKeyGroup][pKeyName] = pValue;
        }

        internal void Remove(string pKeyGroup, string pKeyName)
        {
            if (!m_oPDFContentDict.ContainsKey(pKeyGroup))
            {
                return;
            }
            var subDict = m_oPDFContentDict[pKeyGroup];
            // The stream is disposed while still stored and only then removed; a group left empty
            // is dropped so the Has...Group checks report false for it.
            if (subDict.TryGetValue(pKeyName, out var value))
            {
                value.Dispose();
            }

            subDict.Remove(pKeyName);
            if (subDict.Count == 0)
            {
                m_oPDFContentDict.Remove(pKeyGroup);
            }
        }

        internal void Remove(string pKeyGroup)
        {
            Remove(pKeyGroup, m_sASKeyName);
        }

        internal void RemoveAll()
        {
            // Null entries are skipped by the ?. call, and the dictionary is cleared only after
            // every stored stream has been disposed.
            foreach (var appearanceStream in m_oPDFContentDict.Values.SelectMany(dict => dict.Values))
            {
                appearanceStream?.Dispose();
            }
            m_oPDFContentDict.Clear();
        }

        internal AppearanceStream Get(string pKeyGroup, string pKeyName)
        {
            if (!m_oPDFContentDict.ContainsKey(pKeyGroup))
            {
                // Only a missing group falls back: Get("D", "On") returns the "N" group's "On"
                // stream when no "D" group exists, but returns null when a "D" group exists
                // without "On".
                if (pKeyGroup != "N")
                {
                    return Get("N", pKeyName);
                }

                return null;
            }

            var subDict = m_oPDFContentDict[pKeyGroup];
            // The null check is needed because Dictionary.ContainsKey throws on a null key.
            if (pKeyName != null && subDict.ContainsKey(pKeyName))
            {
                return subDict[pKeyName];
            }

            return null;
        }

        internal AppearanceStream Normal
        {
            get
            {
                return Get("N", m_sASKeyName);
            }
        }

        internal AppearanceStream Down
        {
            get
            {
                return Get("D", m_sASKeyName);
            }
        }

        internal AppearanceStream Rollover
        {
            get
            {
                return Get("R", m_sASKeyName);
            }
        }

        internal bool HasNormalGroup
        {
            get
            {
                return m_oPDFContentDict.ContainsKey("N");
            }
        }

        internal bool HasRolloverGroup
        {
            get
            {
                return m_oPDFContentDict.ContainsKey("R");
            }
        }

        internal bool HasDownGroup
        {
            get
            {
                return m_oPDFContentDict.ContainsKey("D");
            }
        }

        internal List<string> GetNormalGroup()
        {
            if (m_oPDFContentDict.ContainsKey("N"))
            {
                // Returns a copy of the state names, so callers can change the list freely; the
                // result is null, not empty, when there is no "N" group.
                return new List<string>(m_oPDFContentDict["N"].Keys);
            }

            return null;
        }
    }
}
