/*
 * Contracts for the drawing service clients: user upload limits, file uploads into a project, and
 * filing cabinet reads and edits over disciplines, sheet versions, PDFs, thumbnails, exports and
 * linked documents. Upload calls are keyed by a short project id and cabinet calls by a filing
 * cabinet id. IServicesClientFactory returns instances of all three interfaces.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;

namespace Mirilix.Studio.Services.FilingCabinet
{
    public interface IDrawingLimitsClient
    {
        Task<UserLimitsDto> GetUserLimits();
    }

    public interface IDrawingsUploadClient
    {
        Task<string> GetBatchId(string shortProjectId);

        Task<UploadUrlFileResponseDto> PostUploadUrlFile(string shortProjectId, UploadUrlFileRequestDto request);

        Task<UploadsCompleteResponseDto> PostUploadsComplete(string shortProjectId, UploadsCompleteRequestDto request);

        Task<InitiateMultipartUploadFileResponseDto> PostInitiateMultipartUploadFile(string shortProjectId, InitiateMultipartUploadFileRequestDto request);

        Task<bool> PostCompleteMultipartUpload(string shortProjectId, CompleteMultipartUploadRequestDto request);

        /// <summary>
        /// Unlike the other upload calls, this one takes the file guid and upload id as plain
        /// strings rather than a request object, and reports its outcome as a bool.
        /// </summary>
        Task<bool> GetAbortMultipartUpload(string shortProjectId, string fileGuid, string uploadId);

    }



    public enum CheckPointTarget
    {
        /// <summary>
        /// Its single member, SheetVersions, has the value 0.
        /// </summary>
        SheetVersions
    }

    public interface IFilingCabinetClient
    {

        Task<IEnumerable<DrawingDisciplineInfoDto>> FetchDisciplines(string filingCabinetId);

        Task<IEnumerable<ActiveDrawingDisciplineInfoDto>> FetchActiveDisciplines(string filingCabinetId);

        /// <summary>
        /// dateClear is optional and defaults to false; the result is the sheet version info
        /// itself, not a success flag.
        /// </summary>
        Task<IEnumerable<DrawingSheetVersionInfo>> UpdateSheetVersionInfo(string userId, string studioProjectId, string filingCabinetId, IEnumerable<UpdateSheetVersionInfoDto> deltas, bool dateClear = false);

        Task<Uri> GetPDFUrl(string filingCabinetId, string drawingSheetId, string drawingSheetVersionId);

        Task<Uri> GetThumbnailUrl(string filingCabinetId, string drawingSheetId, string drawingSheetVersionId);

        Task<DateTimeOffset> GetUtcDateTime();

        Task<IEnumerable<DrawingSheetVersionInfo>> GetVersionUpdatesSinceDate(string userId, string projectId, string cabinetId, DateTimeOffset dateTimeUtc);

        Task<ExportDrawingPDFResponseDto> ExportVerionsAsPDF(string cabinetId, ExportDrawingPDFDto exportDto);

        Task<string> ExportDrawingLog(string cabinetId, bool bIncludeAllVersions);

        Task<bool> DeleteDrawingVersion(string cabinetId, string sheetId, string drawingSheetVersionId);

        /// <summary>
        /// Returns a bare Task, so a caller learns of failure only through an exception.
        /// </summary>
        Task AddDocumentsToDrawings(string pFilingCabinetId, string pStudioProjectId, IEnumerable<DocumentsToDrawingsDto> pDtos);

        Task<int> GetCompletedBatchCount(string cabinetId);

    }
}
