/*
 * Declares the possible outcomes of an export and an exporter that writes PDFs of sheet versions
 * or a drawing log to a destination from a callback, counting active exports and raising start and
 * completion events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Drawings
{
	public enum DrawingExportResponseType
	{
		Failed,
		Cancelled,
		EmailRequired,
		Success
	}

	public interface IDrawingExporter
	{
		int ActiveExports { get; }

		event EventHandler ExportInitiated;
		event EventHandler ExportCompleted;

		Task<DrawingExportResponse> ExportPDF(IEnumerable<string> versionIds, Func<string> getSaveDest);

		Task<DrawingExportResponse> ExportDrawingLog(bool bShowOnlyLatestVersions, Func<string> getSaveDest);
	}
}
