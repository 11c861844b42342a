/*
 * Stores the drawings explorer's display settings in PDF.APreferences.Keg with the same
 * parse-on-read, join-on-write scheme as the documents explorer: column lists are comma-joined
 * enum names, unknown names are skipped, and single enum values fall back to a default. It also
 * exposes the mode for downloading old versions, which the store keeps as an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;
using DownloadOldVersionMode = Mirilix.Studio.Client.SDK.Projects.DownloadVersionsOptions;

namespace Mirilix.Core.Application.ViewModels.Studio {
	using PDF = DradeZa;
	public class DrawingsExplorerPreferences : ExplorerPreferences, IDrawingsExplorerPreferences {
		public override bool ShowDetails {
			get { return PDF.APreferences.Keg.StudioDrawingsExplorerShowDetails; }
			set { PDF.APreferences.Keg.StudioDrawingsExplorerShowDetails = value; }
		}

		public override IReadOnlyList<ColumnKeys> VisibleColumns {
			get {
				// Filtering with TryParse first keeps Enum.Parse from throwing on names that no
				// longer exist in ColumnKeys.
				return PDF.APreferences.Keg.StudioDrawingsExplorerVisibleColumns
					.Split(',')
					.Where(keyName => Enum.TryParse(keyName, out ColumnKeys _))
					.Select(keyName => (ColumnKeys)Enum.Parse(typeof(ColumnKeys), keyName))
					.ToList();
			}
			set { PDF.APreferences.Keg.StudioDrawingsExplorerVisibleColumns = string.Join(",", value); }
		}

		public override ColumnKeys SortedColumn {
			get {
				// Falls back to Name when the stored text is empty or names no column.
				return Enum.TryParse<ColumnKeys>(PDF.APreferences.Keg.StudioDrawingsExplorerSortedColumn, out var column)
					? column
					: ColumnKeys.Name;
			}
			set { PDF.APreferences.Keg.StudioDrawingsExplorerSortedColumn = value.ToString(); }
		}

		public override SortDirections SortDirection {
			get {
				return Enum.TryParse<SortDirections>(PDF.APreferences.Keg.StudioDocumentsExplorerSortDirection, out var direction)
					? direction
					: SortDirections.Ascending;
			}
			set { PDF.APreferences.Keg.StudioDocumentsExplorerSortDirection = value.ToString(); }
		}

		public override List<ColumnKeys> GetColumnOrder() {
			// The stored order is parsed like VisibleColumns, and SetColumnOrder writes it back in
			// the same comma-joined form.
			return PDF.APreferences.Keg.StudioDrawingsExplorerColumnOrder
								  .Split(',')
								  .Where(keyName => Enum.TryParse(keyName, out ColumnKeys _))
								  .Select(keyName => (ColumnKeys)Enum.Parse(typeof(ColumnKeys), keyName))
								  .ToList();
		}

		public override void SetColumnOrder(List<ColumnKeys> pColumnOrder) {
			PDF.APreferences.Keg.StudioDrawingsExplorerColumnOrder = string.Join(",", pColumnOrder);
		}

		public DownloadOldVersionMode DownloadOldVersionsMode
		{
			// Plain casts in both directions never throw, so a stored int that matches no
			// DownloadVersionsOptions member still comes back as that numeric value.
			get { return (DownloadOldVersionMode) PDF.APreferences.Keg.StudioDrawingsDownloadOldVersionsMode; }
			set { PDF.APreferences.Keg.StudioDrawingsDownloadOldVersionsMode = (int) value; }
		}
	}
}
