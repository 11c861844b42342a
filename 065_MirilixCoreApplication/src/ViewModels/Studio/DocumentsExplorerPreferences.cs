/*
 * Maps the documents explorer's display settings onto values held in PDF.APreferences.Keg, so each
 * property read goes straight to that store and each write replaces the stored value at once.
 * Column lists are kept as comma-joined enum names and rebuilt by parsing, and single enum values
 * fall back to a default when the stored text does not parse. StudioSettings lets a caller send
 * the default show-details write to another IStudioSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Core.Application.ViewModels.Studio {
	using PDF = DradeZa;
	public class DocumentsExplorerPreferences : ExplorerPreferences, IDocumentsExplorerPreferences {
		public override bool ShowDetails {
			get { return PDF.APreferences.Keg.StudioDocumentsExplorerShowDetails; }
			set { PDF.APreferences.Keg.StudioDocumentsExplorerShowDetails = value; }
		}

		public override IReadOnlyList<ColumnKeys> VisibleColumns {
			get {
				// Names that Enum.TryParse rejects are dropped instead of throwing, so a stored
				// "Name,Bogus" yields only Name; an empty stored string splits into one empty
				// token, which fails to parse, so the list comes back empty.
				return PDF.APreferences.Keg.StudioDocumentsExplorerVisibleColumns
					.Split(',')
					.Where(keyName => Enum.TryParse(keyName, out ColumnKeys _))
					.Select(keyName => (ColumnKeys)Enum.Parse(typeof(ColumnKeys), keyName))
					.ToList();
			}
			// string.Join writes each enum's ToString name, which is the same form the getter
			// parses back.
			set { PDF.APreferences.Keg.StudioDocumentsExplorerVisibleColumns = string.Join(",", value); }
		}

		public override ColumnKeys SortedColumn
		{
			get
			{
				// Unparseable or missing text falls back to sorting by Name.
				return Enum.TryParse<ColumnKeys>(PDF.APreferences.Keg.StudioDocumentsExplorerSortedColumn, out var column)
					? column
					: ColumnKeys.Name;
			}
			set { PDF.APreferences.Keg.StudioDocumentsExplorerSortedColumn = value.ToString(); }
		}

		public override SortDirections SortDirection {
			get {
				// Falls back to Ascending when the stored text names no direction.
				return Enum.TryParse<SortDirections>(PDF.APreferences.Keg.StudioDocumentsExplorerSortDirection, out var direction)
					? direction
					: SortDirections.Ascending;
			}
			set { PDF.APreferences.Keg.StudioDocumentsExplorerSortDirection = value.ToString(); }
		}

		public override List<ColumnKeys> GetColumnOrder() {
			// Parsed like VisibleColumns, so unknown names in the stored order are skipped without
			// error.
			return PDF.APreferences.Keg.StudioDocumentsExplorerColumnOrder
								  .Split(',')
								  .Where(keyName => Enum.TryParse(keyName, out ColumnKeys _))
								  .Select(keyName => (ColumnKeys)Enum.Parse(typeof(ColumnKeys), keyName))
								  .ToList();
		}

		public override void SetColumnOrder(List<ColumnKeys> pColumnOrder) {
			PDF.APreferences.Keg.StudioDocumentsExplorerColumnOrder = string.Join(",", pColumnOrder);
		}

		/// <summary>
		/// Null until a caller assigns it; while null, the getter below falls back to
		/// PDF.APreferences.Keg.
		/// </summary>
		private IStudioSettings _studioSettings;

		/// <summary>
		/// The studio-wide settings the default show-details flag is written to; the engine's preferences unless set.
		/// </summary>
		public IStudioSettings StudioSettings {
			get { return _studioSettings ?? PDF.APreferences.Keg; }
			set { _studioSettings = value; }
		}

		public void SetDefaultDocumentsShowDetails(bool pShowDetails) {
			// Assigning null to StudioSettings brings back the Keg fallback, so this check only
			// skips the write when that fallback is null too.
			if (StudioSettings != null)
				StudioSettings.StudioDocumentsExplorerShowDetails = pShowDetails;
		}
	}
}
