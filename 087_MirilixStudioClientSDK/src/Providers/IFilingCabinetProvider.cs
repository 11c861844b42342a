/*
 * Declares a filing cabinet provider that is also a service cache and raises events when an update
 * starts and when it completes. It answers queries for disciplines, all versions of a sheet, the
 * latest or active published versions, pending audits and their count, and the latest version for
 * a drawing number. It submits metadata edits asynchronously and returns whether they succeeded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;

namespace Mirilix.Studio.Client.SDK.Providers
{
	public interface IFilingCabinetProvider : IServiceCache
	{
		event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated;

		event EventHandler<FilingCabinetUpdateCompleteEventArgs> UpdateCompleted;

		IEnumerable<DrawingDisciplineInfo> GetActiveDisciplines();

		IEnumerable<DrawingDisciplineInfo> GetDisciplines();

		IEnumerable<DrawingSheetVersionInfo> GetSheetVersions(IDrawingSheetId sheetId);

		IEnumerable<DrawingSheetVersionInfo> GetLatestPublishedVersions();

		IEnumerable<DrawingSheetVersionInfo> GetAllActivePublishedVersions();

		IEnumerable<DrawingSheetVersionInfo> GetPendingAudits();

		IEnumerable<DrawingSheetVersionInfo> GetLatestVersions(int count);

		/// <summary>
		/// The edits are sent together as one batch, and the date flag is passed along with them.
		/// </summary>
		Task<bool> EditSheetVersionMetaData(IEnumerable<UpdateSheetVersionInfoDto> deltas, bool isDateCleared);

		DrawingSheetVersionInfo GetLatestSheetVersionForDrawingNumber(string drawingNumber);

		int GetPendingAuditCount();
	}
}
