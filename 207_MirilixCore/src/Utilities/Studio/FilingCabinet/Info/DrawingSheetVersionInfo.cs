/*
 * Mutable record for one version of a drawing sheet. It holds the owning user, project, cabinet
 * and sheet ids, and URLs for the thumbnail, the name and number extraction images and the PDF. It
 * also holds sizes with their units, version counters, status, dates and descriptive text. The
 * full constructor copies its arguments into the properties one by one, while the parameterless
 * constructor leaves everything at defaults to be filled through the setters.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Core.Utilities.Studio.FilingCabinet.Info
{
    public class DrawingSheetVersionInfo : IDrawingSheetVersionInfo
    {
        public DrawingSheetVersionInfo()
        {
        }

        /// <summary>
        /// The 34 parameters map one to one onto 34 of the 35 properties, all except Thumbnail. The
        /// parameter order differs from the property order: userId comes first here, while SheetId
        /// is declared first below. Because of this, positional callers must follow the parameter
        /// list and not the property list.
        /// </summary>
        public DrawingSheetVersionInfo(string userId, string studioProjectId, string filingCabinetId, string sheetId, string id, Uri thumbnailUrl, Uri drawingNameExtractionUrl, Uri drawingNumberExtractionUrl, int nameThumbnailWidth, int nameThumbnailHeight, string nameThumbnailUnit, int drawingNumberThumbnailWidth, int drawingNumberThumbnailHeight, string drawingNumberThumbnailUnit, int prepublishVersion, int? publishVersion, string name, string location, string checkSum, int status, DateTimeOffset created, DateTimeOffset? modified, string revision, int worldSizeWidth, int worldSizeHeight, string worldSizeUnit, string tileFileNameTemplate, string createdBy, DateTimeOffset? issued, string drawingNumber, string discipline, int disciplineId, Uri pdfUrl, long pdfFileSizeInBytes)
        {
            UserId = userId;
            StudioProjectId = studioProjectId;
            FilingCabinetId = filingCabinetId;
            SheetId = sheetId;
            Id = id;
            ThumbnailUrl = thumbnailUrl;
            DrawingNameExtractionUrl = drawingNameExtractionUrl;
            DrawingNumberExtractionUrl = drawingNumberExtractionUrl;
            NameThumbnailWidth = nameThumbnailWidth;
            NameThumbnailHeight = nameThumbnailHeight;
            NameThumbnailUnit = nameThumbnailUnit;
            DrawingNumberThumbnailWidth = drawingNumberThumbnailWidth;
            DrawingNumberThumbnailHeight = drawingNumberThumbnailHeight;
            DrawingNumberThumbnailUnit = drawingNumberThumbnailUnit;
            PrepublishVersion = prepublishVersion;
            PublishVersion = publishVersion;
            // The name argument is stored in Title; the class has no Name property.
            Title = name;
            Location = location;
            CheckSum = checkSum;
            Status = status;
            Created = created;
            Modified = modified;
            Revision = revision;
            WorldSizeWidth = worldSizeWidth;
            WorldSizeHeight = worldSizeHeight;
            WorldSizeUnit = worldSizeUnit;
            TileFileNameTemplate = tileFileNameTemplate;
            CreatedBy = createdBy;
            Issued = issued;
            DrawingNumber = drawingNumber;
            Discipline = discipline;
            DisciplineId = disciplineId;
            PdfUrl = pdfUrl;
            PdfFileSizeInBytes = pdfFileSizeInBytes;
        }

        public string SheetId { get; set; }
        public string FilingCabinetId { get; set; }
        public string StudioProjectId { get; set; }
        public string UserId { get; set; }

        [PrimaryKey]
        public string Id { get; set; }
        public Uri ThumbnailUrl { get; set; }
        /// <summary>
        /// Thumbnail has no constructor parameter, so it stays null until something assigns it
        /// through its setter. It carries the Ignore attribute, unlike ThumbnailUrl next to it.
        /// </summary>
        [Ignore]
        public byte[] Thumbnail { get; set; }

        public Uri DrawingNameExtractionUrl { get; set; }
        public Uri DrawingNumberExtractionUrl { get; set; }
        public int NameThumbnailWidth { get; set; }
        public int NameThumbnailHeight { get; set; }
        public string NameThumbnailUnit { get; set; }
        public int DrawingNumberThumbnailWidth { get; set; }
        public int DrawingNumberThumbnailHeight { get; set; }
        public string DrawingNumberThumbnailUnit { get; set; }
        /// <summary>
        /// PrepublishVersion always holds an int, while PublishVersion below is nullable and can be
        /// absent.
        /// </summary>
        public int PrepublishVersion { get; set; }
        public int? PublishVersion { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
        public string CheckSum { get; set; }
        public int Status { get; set; }
        public DateTimeOffset Created { get; set; }
        /// <summary>
        /// Created is required, while Modified and, further down, Issued are nullable.
        /// </summary>
        public DateTimeOffset? Modified { get; set; }
        public string Revision { get; set; }
        public int WorldSizeWidth { get; set; }
        public int WorldSizeHeight { get; set; }
        public string WorldSizeUnit { get; set; }
        public string TileFileNameTemplate { get; set; }
        public string CreatedBy { get; set; }
        public DateTimeOffset? Issued { get; set; }
        public string DrawingNumber { get; set; }
        public string Discipline { get; set; }
        /// <summary>
        /// DisciplineId has the same int type as DrawingDisciplineInfo.Id and sits alongside the
        /// Discipline text.
        /// </summary>
        public int DisciplineId { get; set; }
        public Uri PdfUrl { get; set; }
        /// <summary>
        /// The size is a long, so values beyond the int range still fit.
        /// </summary>
        public long PdfFileSizeInBytes { get; set; }
    }
}
