/*
 * Declares a local store of sheet versions, disciplines and checkpoints. Writes are asynchronous
 * put-or-replace operations. Reads are synchronous and find versions by version id, sheet id,
 * filing cabinet, status or drawing number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Studio.Client.SDK.ServiceCache
{
	public interface IFilingCabinetCache
	{
		Task PutOrReplaceSheetVersions(IEnumerable<DrawingSheetVersionInfo> drawingSheetVersions);

		Task PutOrReplaceSheetVersion(DrawingSheetVersionInfo drawingSheetVersion);

		DrawingSheetVersionInfo GetSheetVersion(string drawingSheetVersionId);

		IEnumerable<DrawingSheetVersionInfo> GetSheetVersions(string drawingSheetId);

		IEnumerable<DrawingSheetVersionInfo> GetAllSheetVersions(string filingCabinetId);

		IEnumerable<DrawingSheetVersionInfo> GetAllLatestSheetVersions(string filingCabinetId);

		IEnumerable<DrawingSheetVersionInfo> GetSheetVersionsByStatus(SheetStatus pStatus);

		/// <summary>
		/// The count limits how many recent versions come back for the given cabinet.
		/// </summary>
		IEnumerable<DrawingSheetVersionInfo> GetLatestVersions(string filingCabinetId, int count);

		IEnumerable<DrawingDisciplineInfo> GetDisciplines();

		Task PutOrReplaceDisciplines(IEnumerable<DrawingDisciplineInfo> drawingDisciplines);

		/// <summary>
		/// This removes only the stored disciplines and leaves sheet versions and checkpoints in
		/// place.
		/// </summary>
		Task ClearDisciplines();

		DrawingSheetVersionInfo GetLatestSheetVersionForDrawingNumber(string pDrawingNumber);

		/// <summary>
		/// Checkpoints are keyed by target, and each put replaces the one stored for the same
		/// target.
		/// </summary>
		DrawingCheckpointInfo GetCheckpoint(CheckPointTarget target);

		Task PutOrReplaceDrawingCheckpoint(DrawingCheckpointInfo checkpoint);
	}
}
