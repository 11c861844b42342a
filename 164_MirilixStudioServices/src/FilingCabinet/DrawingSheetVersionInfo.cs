/*
 * Describes one version of a drawing sheet as a Sqlite row keyed by the version Id, along with its
 * sheet, filing cabinet, project and user ids, image, extraction and PDF links, sizes, version
 * numbers and status. Dates are stored as raw strings. CreatedUtc, ModifiedUtc and IssuedUtc parse
 * them on every read through ParseToUniversal, and like the Thumbnail bytes they are marked
 * Ignore, so they are not stored. Equals and GetHashCode work over the same stored properties, so
 * two instances built separately match when every stored value matches.
 */
using System;
using System.Globalization;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.FilingCabinet
{
    /// <summary>
    /// The information about a particular sheet's version.
    /// </summary>
    public class DrawingSheetVersionInfo
    {
        /// <summary>
        /// Kept beside the all-optional constructor, which does not count as a parameterless one
        /// for code that needs new().
        /// </summary>
        public DrawingSheetVersionInfo() { }
        /// <summary>
        /// Every argument is optional: strings and links default to null, numbers to zero,
        /// PublishVersion to null and Status to SheetStatus.Pending; Thumbnail is never set here.
        /// </summary>
        public DrawingSheetVersionInfo(  string userId = null, string studioProjectId = null, string filingCabinetId = null, string sheetId = null, string id = null,
            Uri thumbnailUrl = null, Uri drawingNameExtractionUrl = null, Uri drawingNumberExtractionUrl = null, int nameThumbnailWidth = 0, int nameThumbnailHeight = 0, string nameThumbnailUnit = null, int drawingNumberThumbnailWidth = 0,
            int drawingNumberThumbnailHeight = 0, string drawingNumberThumbnailUnit = null, int prepublishVersion = 0, int? publishVersion = null, string title = null, string location = null, string checkSum = null, SheetStatus status = SheetStatus.Pending,
            string created = null, string modified = null, string revision = null, int worldSizeWidth = 0, int worldSizeHeight = 0, string worldSizeUnit = null, string tileFileNameTemplate = null, string createdBy = null, string issued = null,
            string drawingNumber = null, string discipline = null, int disciplineId = 0, Uri pdfUrl = null, long pdfFileSizeInBytes = 0)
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
            Title = title;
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

        /// <summary>
        /// SheetId names the sheet this version belongs to, while Id below keys the version itself.
        /// </summary>
        public string SheetId { get; set; }

        public string FilingCabinetId { get; set; }

        public string StudioProjectId { get; set; }

        public string UserId { get; set; }

        [PrimaryKey]
        public string Id { get; set; }

        public Uri ThumbnailUrl { get; set; }

        /// <summary>
        /// Held in memory only; Equals and GetHashCode leave it out, so versions that differ only
        /// in loaded image bytes are equal.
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

        public int PrepublishVersion { get; set; }

        /// <summary>
        /// Nullable, unlike PrepublishVersion; Equals treats two nulls as equal and a null as
        /// unequal to any number.
        /// </summary>
        public int? PublishVersion { get; set; }

        public string Title { get; set; }

        public string Location { get; set; }

        public string CheckSum { get; set; }

        public SheetStatus Status { get; set; }

        /// <summary>
        /// Kept as the raw text; CreatedUtc parses it on each read.
        /// </summary>
        public string Created { get; set; }

        /// <summary>
        /// Reads .Value, unlike ModifiedUtc and IssuedUtc, so a null, empty or unparsable Created
        /// string makes this getter throw InvalidOperationException.
        /// </summary>
        [Ignore]
        public DateTimeOffset CreatedUtc => ParseToUniversal(Created).Value;

        public string Modified { get; set; }

        /// <summary>
        /// Null when Modified is null or does not parse.
        /// </summary>
        [Ignore]
        public DateTimeOffset? ModifiedUtc => ParseToUniversal(Modified);

        public string Revision { get; set; }

        public int WorldSizeWidth { get; set; }

        public int WorldSizeHeight { get; set; }

        public string WorldSizeUnit { get; set; }

        public string TileFileNameTemplate { get; set; }

        public string CreatedBy { get; set; }

        public string Issued { get; set; }

        [Ignore]
        public DateTimeOffset? IssuedUtc => ParseToUniversal(Issued);

        public string DrawingNumber { get; set; }

        /// <summary>
        /// Discipline holds text and DisciplineId the integer id; Equals checks both.
        /// </summary>
        public string Discipline { get; set; }

        public int DisciplineId { get; set; }

        public Uri PdfUrl { get; set; }

        public long PdfFileSizeInBytes { get; set; }

        /// <summary>
        /// Parses with the current culture, since the provider is null; AssumeUniversal treats a
        /// string without an offset as UTC, and AdjustToUniversal shifts the result to offset zero.
        /// A time of 10:00 with offset +02:00 comes back as 08:00 at offset zero, while 10:00 with
        /// no offset stays 10:00 at offset zero.
        /// </summary>
        private DateTimeOffset? ParseToUniversal(string date)
        {
            if (DateTimeOffset.TryParse(date, null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var result))
            {
                return result;
            }

            // Null, empty or unparsable input returns null instead of throwing.
            return null;
        }

        /// <summary>
        /// Compares every stored property with ==: strings by ordinal value, links through Uri's
        /// own equality operator, and nullable ints by their lifted comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool isEqual = false;
            // Null or any other type yields false.
            if (obj is DrawingSheetVersionInfo control)
            {
                isEqual =  UserId == control.UserId &&
                    StudioProjectId == control.StudioProjectId &&
                    FilingCabinetId == control.FilingCabinetId &&
                    SheetId == control.SheetId &&
                    Id == control.Id &&
                    ThumbnailUrl == control.ThumbnailUrl &&
                    DrawingNameExtractionUrl == control.DrawingNameExtractionUrl &&
                    DrawingNumberExtractionUrl == control.DrawingNumberExtractionUrl &&
                    NameThumbnailWidth == control.NameThumbnailWidth &&
                    NameThumbnailHeight == control.NameThumbnailHeight &&
                    NameThumbnailUnit == control.NameThumbnailUnit &&
                    DrawingNumberThumbnailWidth == control.DrawingNumberThumbnailWidth &&
                    DrawingNumberThumbnailHeight == control.DrawingNumberThumbnailHeight &&
                    DrawingNumberThumbnailUnit == control.DrawingNumberThumbnailUnit &&
                    PrepublishVersion == control.PrepublishVersion &&
                    PublishVersion == control.PublishVersion &&
                    Title == control.Title &&
                    Location == control.Location &&
                    CheckSum == control.CheckSum &&
                    Status == control.Status &&
                    Created == control.Created &&
                    Modified == control.Modified &&
                    Revision == control.Revision &&
                    WorldSizeWidth == control.WorldSizeWidth &&
                    WorldSizeHeight == control.WorldSizeHeight &&
                    WorldSizeUnit == control.WorldSizeUnit &&
                    TileFileNameTemplate == control.TileFileNameTemplate &&
                    CreatedBy == control.CreatedBy &&
                    Issued == control.Issued &&
                    DrawingNumber == control.DrawingNumber &&
                    Discipline == control.Discipline &&
                    DisciplineId == control.DisciplineId &&
                    PdfUrl == control.PdfUrl &&
                    PdfFileSizeInBytes == control.PdfFileSizeInBytes;
            }

            return isEqual;
        }

/// <summary>
/// Hashes the same properties Equals compares, packed into one value tuple, so equal instances hash
/// alike; all of them are settable, and changing one while the instance is a dictionary key or set
/// member leaves it under its old hash.
/// </summary>
public override int GetHashCode() {
            return (UserId, StudioProjectId, FilingCabinetId, SheetId, Id, ThumbnailUrl, DrawingNameExtractionUrl, DrawingNumberExtractionUrl, NameThumbnailWidth, NameThumbnailHeight, NameThumbnailUnit, DrawingNumberThumbnailWidth,
                DrawingNumberThumbnailHeight, DrawingNumberThumbnailUnit, PrepublishVersion, PublishVersion, Title, Location, CheckSum, Status, Created, Modified, Revision, WorldSizeWidth, WorldSizeHeight, WorldSizeUnit, TileFileNameTemplate,
                CreatedBy, Issued, DrawingNumber, Discipline, DisciplineId, PdfUrl, PdfFileSizeInBytes).GetHashCode();
        }
    }
}
