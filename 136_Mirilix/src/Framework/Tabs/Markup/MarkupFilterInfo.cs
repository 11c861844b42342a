/*
 * Keeps the per-column filter state for the markup list: one MarkupFilter per column, a per-column
 * filtered flag, and two switches for whether filtering is on and whether filter-all mode is
 * active. ToggleMarkups flips filter-all, saves and restores the enabled switch, and changes the
 * dim fraction in preferences. OnPreRemoveColumn and OnPreUpdateColumn keep both dictionaries
 * keyed by live column objects as columns are removed or replaced. Clone produces a copy with its
 * own dictionaries.
 */
using System;
using System.Collections.Generic;

using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using Mirilix.Framework.Tabs.Markup.Filter;

namespace Mirilix.Framework.Tabs.Markup
{
    class MarkupFilterInfo : ICloneable
    {
        public MarkupFilterInfo(int pColumnCount)
        {
            m_dictColumnFilterCount = new Dictionary<TLColumn, bool>();
            m_dictColumnFilter = new Dictionary<TLColumn, MarkupFilter>();
            m_bFilteringEnabled = false;
            m_bFilterAll = false;
        }

        /// <summary>
        /// Leaves FilteringEnabled unchanged; only the two dictionaries and the filter-all flag are
        /// reset.
        /// </summary>
        public void Clear()
        {
            m_dictColumnFilterCount.Clear();
            m_dictColumnFilter.Clear();
            m_bFilterAll = false;
        }

        /// <summary>
        /// A column with no entry counts as not filtered.
        /// </summary>
        public bool IsColumnFiltered(TLColumn pColumn)
        {
            bool bFiltered;
            if (m_dictColumnFilterCount.TryGetValue(pColumn, out bFiltered))
            {
                return bFiltered;
            }
            return false;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it affect this
        /// object; no method of this class adds entries to it.
        /// </summary>
        public Dictionary<TLColumn, bool> ColumnsFiltered { get { return m_dictColumnFilterCount; } }

        public bool FilteringEnabled { get { return m_bFilteringEnabled; } set { m_bFilteringEnabled = value; } }
        public bool FilterAll { get { return m_bFilterAll; } }
        /// <summary>
        /// Entering filter-all sets the dim fraction to zero and turns filtering off after saving
        /// its state. Leaving it restores the fraction from the percentage (for example, 40 percent
        /// gives 0.4) and restores the saved switch. Any value written to FilteringEnabled while
        /// filter-all is active is overwritten by the saved value when filter-all is left.
        /// </summary>
        public void ToggleMarkups()
        {
            m_bFilterAll = !m_bFilterAll;
            if (m_bFilterAll)
            {
                APreferences.Keg.MarkupDimFraction = 0f;
                m_enableFilterBackup = m_bFilteringEnabled;
                m_bFilteringEnabled = false;
            }
            else
            {
                APreferences.Keg.MarkupDimFraction = APreferences.Keg.MarkupDimPercent / 100f;
                m_bFilteringEnabled = m_enableFilterBackup;
            }
        }
        /// <summary>
        /// Returns null both when no filter is stored and when a null filter was stored.
        /// </summary>
        public MarkupFilter GetFilter3(TLColumn pColumn)
        {
            MarkupFilter pMarkupFilter=null;
            if (m_dictColumnFilter.TryGetValue(pColumn, out pMarkupFilter))
            {
                return pMarkupFilter;
            }
            return null;
        }

        public void SetFilter3(TLColumn pColumn, MarkupFilter pValue)
        {
            // A null filter removes an existing entry; for a column with no entry, the null is
            // stored as the value instead.
            if (pValue == null && m_dictColumnFilter.ContainsKey(pColumn))
                m_dictColumnFilter.Remove(pColumn);
            else
                m_dictColumnFilter[pColumn] = pValue;

            // Any change to a column filter clears the filter-all flag.
            m_bFilterAll = false;
        }

        /// <summary>
        /// Drops the column's filter and flag so that no entry keeps a removed column as its key.
        /// </summary>
        internal void OnPreRemoveColumn(TLColumn tLColumn)
        {
            if (m_dictColumnFilter.ContainsKey(tLColumn))
                m_dictColumnFilter.Remove(tLColumn);
            if (m_dictColumnFilterCount.ContainsKey(tLColumn))
                m_dictColumnFilterCount.Remove(tLColumn);
        }

        /// <summary>
        /// Moves the filter and flag stored under an older column object to tLColumn when both wrap
        /// column items with the same SerializationKey, so lookups using the new object find them.
        /// Only the first match is moved, and columns that are not TLColumnUserDefined are ignored.
        /// </summary>
        internal void OnPreUpdateColumn(TLColumn tLColumn)
        {
            TLColumnUserDefined thisColumn = tLColumn as TLColumnUserDefined;
            if (thisColumn == null)
                return;

            if (m_dictColumnFilter.Count > 0)
            {
                // The keys are copied first because removing from a Dictionary while enumerating
                // its Keys throws.
                var tlColumns = new List<TLColumn>(m_dictColumnFilter.Keys);
                foreach (var tlColumn in tlColumns) 
                {                    
                    var myCT = tlColumn as TLColumnUserDefined;
                    if (myCT != null)
                    {
                        if (myCT.ColumnItem.SerializationKey == thisColumn.ColumnItem.SerializationKey)
                        {
                            var myValue = m_dictColumnFilter[tlColumn];
                            m_dictColumnFilter.Remove(tlColumn);
                            m_dictColumnFilter[thisColumn] = myValue;
                            // The flag is moved only if one exists, since a column can have a
                            // filter without a flag.
                            if (m_dictColumnFilterCount.ContainsKey(tlColumn))
                            {
                                bool myValue2 = m_dictColumnFilterCount[tlColumn];
                                m_dictColumnFilterCount.Remove(tlColumn);
                                m_dictColumnFilterCount[thisColumn] = myValue2;
                            }                           
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the flags and both dictionaries, so changes to the clone leave the original as it is.
        /// </summary>
        public object Clone()
        {
            // The new dictionaries hold the same MarkupFilter objects, so editing a filter's
            // conditions through the clone also changes the original, while replacing or removing
            // entries does not.
            MarkupFilterInfo copy = (MarkupFilterInfo)MemberwiseClone();
            copy.m_dictColumnFilterCount = new Dictionary<TLColumn, bool>(m_dictColumnFilterCount);
            copy.m_dictColumnFilter = new Dictionary<TLColumn, MarkupFilter>(m_dictColumnFilter);
            return copy;
        }

        private Dictionary<TLColumn, bool> m_dictColumnFilterCount;
        private Dictionary<TLColumn, MarkupFilter> m_dictColumnFilter;
        private bool m_bFilteringEnabled;
        private bool m_bFilterAll;
        private bool m_enableFilterBackup;

    }
}
