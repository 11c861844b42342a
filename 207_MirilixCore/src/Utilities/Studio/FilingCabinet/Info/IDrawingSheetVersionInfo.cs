/*
 * Read-only view of one drawing sheet version, with the same members as DrawingSheetVersionInfo
 * but no setters, so consumers cannot change a version through this type. UpdateSheetVersionInfo
 * takes an instance of it and copies only Id and SheetId.
 */
using System;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public interface IDrawingSheetVersionInfo
    {
        string SheetId { get; }
        string FilingCabinetId { get; }
        string StudioProjectId { get; }
        string UserId { get; }
        string Id { get; }
        Uri ThumbnailUrl { get; }
        /// <summary>
        /// Thumbnail holds byte data, unlike ThumbnailUrl. The implementing class sets it only
        /// through its setter, so a reader can find it null.
        /// </summary>
        byte[] Thumbnail { get; }
        Uri DrawingNameExtractionUrl { get; }
        Uri DrawingNumberExtractionUrl { get; }
        int NameThumbnailWidth { get; }
        int NameThumbnailHeight { get; }
        string NameThumbnailUnit { get; }
        int DrawingNumberThumbnailWidth { get; }
        int DrawingNumberThumbnailHeight { get; }
        string DrawingNumberThumbnailUnit { get; }
        int PrepublishVersion { get; }
        int? PublishVersion { get; }
        string Title { get; }
        string Location { get; }
        string CheckSum { get; }
        int Status { get; }
        DateTimeOffset Created { get; }
        DateTimeOffset? Modified { get; }
        string Revision { get; }
        int WorldSizeWidth { get; }
        int WorldSizeHeight { get; }
        string WorldSizeUnit { get; }
        string TileFileNameTemplate { get; }
        string CreatedBy { get; }
        DateTimeOffset? Issued { get; }
        string DrawingNumber { get; }
        string Discipline { get; }
        int DisciplineId { get; }
        Uri PdfUrl { get; }
        long PdfFileSizeInBytes { get; }
    }
}
