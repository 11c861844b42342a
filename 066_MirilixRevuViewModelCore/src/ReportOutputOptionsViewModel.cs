/*
 * Holds the choices a report export dialog binds to: the offered output formats, the chosen one, a
 * report title, an output folder and whether an existing file may be overwritten. The format list
 * is fixed when the view model is built from a flags value. The other four values are settable
 * properties that raise PropertyChanged only when the value actually changes.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core
{
	/// <summary>
	///     A view model that wraps common options for report output.
	/// </summary>
	public class ReportOutputOptionsViewModel : ViewModel
	{
		#region Constructors

		/// <summary>
		/// Only formats whose flag bits are all set in pAllowedFormats are offered, always in the
		/// fixed order CSV, XML, XML to cloud, PDF, Excel, Print. Zero allowed formats gives an empty
		/// list.
		/// </summary>
		public ReportOutputOptionsViewModel(ReportFormat pAllowedFormats)
		{
			_reportFormatOptions = new List<DropDownItem<ReportFormat>>();
			// Each flag is tested by masking and comparing the result with the flag itself; e.g.
			// CSV | PDF yields entries for CSV and then PDF.
			if ((pAllowedFormats & ReportFormat.CSV) == ReportFormat.CSV)
				_reportFormatOptions.Add(new DropDownItem<ReportFormat>(ReportFormat.CSV, CoreLoc.Regional.StrCSV));
			if ((pAllowedFormats & ReportFormat.XML) == ReportFormat.XML)
				_reportFormatOptions.Add(new DropDownItem<ReportFormat>(ReportFormat.XML, CoreLoc.Regional.StrXML));
			if ((pAllowedFormats & ReportFormat.XMLTOBBCLOUD) == ReportFormat.XMLTOBBCLOUD)
				_reportFormatOptions.Add(new DropDownItem<ReportFormat>(ReportFormat.XMLTOBBCLOUD,
					CoreLoc.Regional.StrXMLToBBCloud));
			if ((pAllowedFormats & ReportFormat.PDF) == ReportFormat.PDF)
				_reportFormatOptions.Add(new DropDownItem<ReportFormat>(ReportFormat.PDF, CoreLoc.Regional.StrFeaturePDF));
			if ((pAllowedFormats & ReportFormat.Excel) == ReportFormat.Excel)
				_reportFormatOptions.Add(new DropDownItem<ReportFormat>(ReportFormat.Excel, CoreLoc.Regional.StrExcel));
			if ((pAllowedFormats & ReportFormat.PRINT) == ReportFormat.PRINT)
				_reportFormatOptions.Add(new DropDownItem<ReportFormat>(ReportFormat.PRINT, CoreLoc.Translated.StrFeaturePrint));

			RaisePropertyChanged(nameof(ReportFormatOptions));
		}
		
		#endregion Constructors
		
		#region Private Fields

		/// <summary>
		/// Filled only in the constructor and returned as the same instance by ReportFormatOptions.
		/// </summary>
		private readonly List<DropDownItem<ReportFormat>> _reportFormatOptions;
		/// <summary>
		/// Starts null, so no format is selected until the view sets one, even when only one format
		/// is offered.
		/// </summary>
		private DropDownItem<ReportFormat> _selectedReportFormat;

		private string _reportTitle;
		private string _outputFolder;
		private bool _overwriteExistingFile;

		#endregion

		#region Public Properties

		public List<DropDownItem<ReportFormat>> ReportFormatOptions
		{
			get { return _reportFormatOptions; }
		}
		
		public DropDownItem<ReportFormat> SelectedReportFormat
		{
			get { return _selectedReportFormat; }
			set
			{
				// Compared by reference, so a different DropDownItem instance for the same format
				// still counts as a change.
				if (!ReferenceEquals(_selectedReportFormat, value))
				{
					_selectedReportFormat = value;
					RaisePropertyChanged(nameof(SelectedReportFormat));
				}
			}
		}

		public string ReportTitle
		{
			get { return _reportTitle; }
			set
			{
				// String != compares by value, so assigning an equal string raises nothing.
				if (_reportTitle != value)
				{
					_reportTitle = value;
					RaisePropertyChanged(nameof(ReportTitle));
				}
			}
		}

		public string OutputFolder
		{
			get { return _outputFolder; }
			set
			{
				if (_outputFolder != value)
				{
					_outputFolder = value;
					RaisePropertyChanged(nameof(OutputFolder));
				}
			}
		}

		public bool OverwriteExistingFile
		{
			get { return _overwriteExistingFile; }
			set
			{
				if (_overwriteExistingFile != value)
				{
					_overwriteExistingFile = value;
					RaisePropertyChanged(nameof(OverwriteExistingFile));
				}
			}
		}

		#endregion
	}
}
