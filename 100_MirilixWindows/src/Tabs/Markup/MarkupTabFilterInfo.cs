using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.Annotations;

namespace Mirilix.Windows.Tabs.Markup
{
	/// <summary>
	/// A document's markup list filters: the per-column filters, the hide-all toggle that overrides them,
	/// and the markups hidden one by one (by NameID). The document canvas listens to the two events to
	/// bring hidden markups back and to update its show-hidden button.
	/// </summary>
	public class MarkupTabFilterInfo
	{
		/// <summary>
		/// Raised when the hide-all toggle switches on or off.
		/// </summary>
		public event EventHandler OnFilterAllChanged;

		/// <summary>
		/// Raised when markups hidden one by one are shown again.
		/// </summary>
		public event EventHandler OnAnnotationHiddenUnhidden;

		/// <summary>
		/// pColumnCount is not used; the dictionaries grow as filters are set.
		/// </summary>
		public MarkupTabFilterInfo(int pColumnCount)
		{
			m_dictColumnFilterCount = new Dictionary<TLColumn, bool>();
			m_dictColumnFilter = new Dictionary<TLColumn, MarkupFilter>();
			m_hiddenNameIDs = new HashSet<string>();
			m_bFilteringEnabled = false;
			m_bFilterAll = false;
		}

		public MarkupTabFilterInfo(MarkupTabType pTabType)
			: this(0)
		{
		}

		/// <summary>
		/// Drops the column filters and the markups hidden one by one. Leaves FilteringEnabled
		/// unchanged so filtering stays switched on or off across a clear.
		/// </summary>
		public void Clear()
		{
			m_dictColumnFilterCount.Clear();
			m_dictColumnFilter.Clear();
			m_bFilterAll = false;

			if (m_hiddenNameIDs.Count > 0)
			{
				m_hiddenNameIDs.Clear();
				OnAnnotationHiddenUnhidden?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool IsColumnFiltered(TLColumn pColumn)
		{
			bool bFiltered;
			if (m_dictColumnFilterCount.TryGetValue(pColumn, out bFiltered))
			{
				return bFiltered;
			}
			return false;
		}

		public Dictionary<TLColumn, bool> ColumnsFiltered { get { return m_dictColumnFilterCount; } }

		/// <summary>
		/// True when at least one column has a filter applied.
		/// </summary>
		public bool HasFilteredColumns { get { return m_dictColumnFilterCount.Values.Any(f => f); } }

		public bool FilteringEnabled { get { return m_bFilteringEnabled; } set { m_bFilteringEnabled = value; } }
		public bool FilterAll { get { return m_bFilterAll; } }

		public bool HasHiddenMarkups { get { return m_hiddenNameIDs.Count > 0; } }

		public bool IsNameIDHidden(string pNameID)
		{
			return pNameID != null && m_hiddenNameIDs.Contains(pNameID);
		}

		public bool IsAnnotationHidden(Annotation pAnnotation)
		{
			return pAnnotation != null && IsNameIDHidden(pAnnotation.NameID);
		}

		/// <summary>
		/// Hiding all markups sets the dim fraction to zero and suspends column filtering; toggling
		/// back restores the preference fraction (e.g. 40 percent gives 0.4) and the saved enabled
		/// flag.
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
			OnFilterAllChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Returns null when the column has no filter.
		/// </summary>
		public MarkupFilter GetFilter3(TLColumn pColumn)
		{
			MarkupFilter pMarkupFilter;
			if (m_dictColumnFilter.TryGetValue(pColumn, out pMarkupFilter))
			{
				return pMarkupFilter;
			}
			return null;
		}

		/// <summary>
		/// A null value removes the filter; setting any filter also ends hide-all mode without
		/// restoring the backed-up enabled flag.
		/// </summary>
		public void SetFilter3(TLColumn pColumn, MarkupFilter pValue)
		{
			if (pValue == null && m_dictColumnFilter.ContainsKey(pColumn))
				m_dictColumnFilter.Remove(pColumn);
			else
				m_dictColumnFilter[pColumn] = pValue;

			if (m_bFilterAll)
			{
				m_bFilterAll = false;
				OnFilterAllChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Drops the filter of a column that is taken out of the list.
		/// </summary>
		internal void Remove(TLColumn pColumn)
		{
			m_dictColumnFilter.Remove(pColumn);
			m_dictColumnFilterCount.Remove(pColumn);
		}

		/// <summary>
		/// A rebuilt column is a new key object; the filter kept under the old column with the same
		/// serialization key is moved to the new one.
		/// </summary>
		internal void Update(TLColumn pColumn)
		{
			// Keys are copied first because the dictionary is changed inside the loop.
			foreach (TLColumn tlColumn in new List<TLColumn>(m_dictColumnFilter.Keys))
			{
				if (tlColumn == pColumn || tlColumn.SerializationKey != pColumn.SerializationKey)
					continue;

				MarkupFilter filter = m_dictColumnFilter[tlColumn];
				m_dictColumnFilter.Remove(tlColumn);
				m_dictColumnFilter[pColumn] = filter;

				bool bFiltered;
				if (m_dictColumnFilterCount.TryGetValue(tlColumn, out bFiltered))
				{
					m_dictColumnFilterCount.Remove(tlColumn);
					m_dictColumnFilterCount[pColumn] = bFiltered;
				}

				// Only the first match is moved, since each serialization key appears once.
				break;
			}
		}

		private readonly Dictionary<TLColumn, bool> m_dictColumnFilterCount;
		private readonly Dictionary<TLColumn, MarkupFilter> m_dictColumnFilter;
		private readonly HashSet<string> m_hiddenNameIDs;
		private bool m_bFilteringEnabled;
		private bool m_bFilterAll;
		private bool m_enableFilterBackup;
	}
}
