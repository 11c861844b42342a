/*
 * Holds per-column filter state for the markup list in two dictionaries keyed by column
 * definition: one maps a column to a bool flag and the other maps it to a MarkupFilter. Two more
 * flags, filtering enabled and filter-all, sit beside them. ToggleMarkups flips filter-all and
 * writes a dim fraction to the shared preferences, and setting any filter turns filter-all off
 * again. Keys compare by reference, so Update moves entries when a user-defined column is replaced
 * by a new instance. Clone gives the copy its own dictionaries.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Application.MarkupList.Filter;

namespace Mirilix.Core.Application.MarkupList
{
    /// <summary>
    /// Defines the state of the markup manager.
    /// </summary>
    public class MarkupFilterInfo : ICloneable
    {
        #region Constructor / Destructor
        /// <summary>
        /// Starts with no entries, filtering enabled and filter-all off; Clear returns to this same
        /// state.
        /// </summary>
        public MarkupFilterInfo(int pColumnCount)
        {
            m_oColumnsFiltered = new Dictionary<MarkupListColumnDefinition, bool>();
            m_oFilter3Dict = new Dictionary<MarkupListColumnDefinition, MarkupFilter>();
            m_bFilteringEnabled = true;
            m_bFilterAll = false;
        }

        public void Clear()
        {
            m_oColumnsFiltered.Clear();
            m_oFilter3Dict.Clear();

            m_bFilterAll = false;
            m_bFilteringEnabled = true;
        }
        #endregion Constructor / Destructor

        #region Public Functions
        public bool IsColumnFiltered(MarkupListColumnDefinition pColumn)
        {
            // A column with no entry counts as not filtered.
            if (m_oColumnsFiltered.TryGetValue(pColumn, out bool ret))
                return ret;

            return false;
        }
        #endregion Public Functions

        #region Properties
        /// <summary>
        /// Callers get the live dictionary; this class only reads, moves or removes its entries, so
        /// new flags are added from outside.
        /// </summary>
        public Dictionary<MarkupListColumnDefinition, bool> ColumnsFiltered => m_oColumnsFiltered;

        public bool FilteringEnabled
        {
            get => m_bFilteringEnabled;
            set => m_bFilteringEnabled = value;
        }

        public bool FilterAll => m_bFilterAll;
        #endregion Properties

        public void ToggleMarkups()
        {
            // Turning filter-all on sets the dim fraction to zero and disables filtering; turning
            // it off rebuilds the fraction from the percent preference (40 gives 0.4) and
            // re-enables filtering.
            m_bFilterAll = !m_bFilterAll;

            if (m_bFilterAll)
            {
                DradeZa.APreferences.Keg.MarkupDimFraction = 0.0f;
                m_bFilteringEnabled = false;
            }
            else
            {
                DradeZa.APreferences.Keg.MarkupDimFraction = DradeZa.APreferences.Keg.MarkupDimPercent / 100.0f;
                m_bFilteringEnabled = true;
            }
        }

        #region Filter 3.0

        public MarkupFilter GetFilter3(MarkupListColumnDefinition pColumn)
        {
            if (m_oFilter3Dict.TryGetValue(pColumn, out MarkupFilter ret))
                return ret;

            return null;
        }

        public void SetFilter3(MarkupListColumnDefinition pColumn, MarkupFilter pValue)
        {
            // Null removes an existing entry; if there is no entry, null is stored, and GetFilter3
            // returns null in both cases.
            if (pValue == null && m_oFilter3Dict.ContainsKey(pColumn))
                m_oFilter3Dict.Remove(pColumn);
            else
                m_oFilter3Dict[pColumn] = pValue;
            // Any change, removal included, clears filter-all but leaves FilteringEnabled as it
            // was.
            m_bFilterAll = false;
        }

        internal void Remove(MarkupListColumnDefinition pColumn)
        {
            if (m_oFilter3Dict.ContainsKey(pColumn))
                m_oFilter3Dict.Remove(pColumn);

            if (m_oColumnsFiltered.ContainsKey(pColumn))
                m_oColumnsFiltered.Remove(pColumn);
        }

        /// <summary>
        /// Only a user-defined column is handled; the old instance with the same serialization key
        /// is found and its filter, plus its flag if any, are moved to the new instance. A column
        /// with a flag but no filter entry is not moved.
        /// </summary>
        internal void Update(MarkupListColumnDefinition pColumn)
        {
            if (!(pColumn is MarkupListUserDefinedColumnDefinition updatedColumn))
                return;

            if (m_oFilter3Dict.Count > 0)
            {
                // The keys are copied first because the dictionary is changed inside the loop, and
                // the loop stops at the first match.
                foreach (MarkupListColumnDefinition col in new List<MarkupListColumnDefinition>(m_oFilter3Dict.Keys))
                {
                    if (col is MarkupListUserDefinedColumnDefinition def &&
                        def.SerializationKey == updatedColumn.SerializationKey)
                    {
                        MarkupFilter filter = m_oFilter3Dict[col];
                        m_oFilter3Dict.Remove(col);
                        m_oFilter3Dict[updatedColumn] = filter;

                        if (m_oColumnsFiltered.ContainsKey(col))
                        {
                            bool visibility = m_oColumnsFiltered[col];
                            m_oColumnsFiltered.Remove(col);
                            m_oColumnsFiltered[updatedColumn] = visibility;
                        }

                        break;
                    }
                }
            }
        }
        #endregion Filter 3.0

        #region Members
        private Dictionary<MarkupListColumnDefinition, bool> m_oColumnsFiltered;
        private Dictionary<MarkupListColumnDefinition, MarkupFilter> m_oFilter3Dict;
        private bool m_bFilteringEnabled;
        private bool m_bFilterAll;
        #endregion Members

        #region ICloneable Members

        public object Clone()
        {
            // The flags come over with MemberwiseClone, and the new dictionaries mean adds or
            // removals in the copy leave this instance alone, while column and filter objects stay
            // shared.
            MarkupFilterInfo copy = (MarkupFilterInfo)MemberwiseClone();
            copy.m_oColumnsFiltered = new Dictionary<MarkupListColumnDefinition, bool>(m_oColumnsFiltered);
            copy.m_oFilter3Dict = new Dictionary<MarkupListColumnDefinition, MarkupFilter>(m_oFilter3Dict);
            return copy;
        }
        #endregion ICloneable Members
    }
}
