/*
 * Base preferences with in-memory auto-properties and an empty column order, which the documents
 * and drawings explorers override to read and write the preference store.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio {
	public class ExplorerPreferences : IExplorerPreferences {
		public virtual bool ShowDetails { get; set; }

		public virtual IReadOnlyList<ColumnKeys> VisibleColumns { get; set; }

		public virtual ColumnKeys SortedColumn { get; set; }

		public virtual SortDirections SortDirection { get; set; }

		public virtual List<ColumnKeys> GetColumnOrder() {
			return new List<ColumnKeys>();
		}

		public virtual void SetColumnOrder(List<ColumnKeys> pColumnOrder) {
		}

		/// <summary>
		/// The interface needs a List, so the read-only list is copied with ToList; a null
		/// VisibleColumns stays null.
		/// </summary>
		List<ColumnKeys> IExplorerPreferences.VisibleColumns {
			get { return VisibleColumns?.ToList(); }
			set { VisibleColumns = value; }
		}

		/// <summary>
		/// Routes the interface property through the virtual pair, so overrides in derived classes
		/// back it.
		/// </summary>
		List<ColumnKeys> IExplorerPreferences.ColumnOrder {
			get { return GetColumnOrder(); }
			set { SetColumnOrder(value); }
		}
	}
}
