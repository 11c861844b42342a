/*
 * Maps one sheet version as it arrives in JSON, with a PrimaryKey on Id so the same shape can also
 * be kept as a Sqlite row. Its fields run parallel to DrawingSheetVersionInfo but differ in form:
 * the sheet name comes as "name", status as an int, discipline as a nested DisciplineDto and dates
 * as raw strings, and it adds a batch tag.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Newtonsoft.Json;
using System;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class DrawingSheetVersionInfoDto
    {
        [JsonProperty("thumbnailUrl")]
        public Uri ThumbnailUrl { get; set; }

        /// <summary>
        /// Json.NET binds these links by the attribute text, not the property name, so the key
        /// strings must stay exactly as the payload spells them.
        /// </summary>
        [JsonProperty("drawingNameExtractiondUrl")]
        public Uri DrawingNameExtractionUrl { get; set; }

        [JsonProperty("drawingNumberExtractiondUrl")]
        public Uri DrawingNumberExtractionUrl { get; set; }

        [JsonProperty("nameThumbnailWidth")]
        public int NameThumbnailWidth { get; set; }

        [JsonProperty("nameThumbnailHeight")]
        public int NameThumbnailHeight { get; set; }

        [JsonProperty("nameThumbnailUnit")]
        public string NameThumbnailUnit { get; set; }

        [JsonProperty("drawingNumberThumbnailWidth")]
        public int DrawingNumberThumbnailWidth { get; set; }

        [JsonProperty("drawingNumberThumbnailHeight")]
        public int DrawingNumberThumbnailHeight { get; set; }

        [JsonProperty("drawingNumberThumbnailUnit")]
        public string DrawingNumberThumbnailUnit { get; set; }

        [PrimaryKey]
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("prePublishVersion")]
        public int PrepublishVersion { get; set; }

        [JsonProperty("publishVersion")]
        public int? PublishVersion { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("checkSum")]
        public string CheckSum { get; set; }

        /// <summary>
        /// Created, Modified and Issued stay strings here; nothing in this type parses them.
        /// </summary>
        [JsonProperty("created")]
        public string Created { get; set; }

        [JsonProperty("modified")]
        public string Modified { get; set; }

        /// <summary>
        /// Status is the raw int from JSON, not a SheetStatus value.
        /// </summary>
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("batchTag")]
        public string BatchTag { get; set; }

        [JsonProperty("worldSizeWidth")]
        public int WorldSizeWidth { get; set; }

        [JsonProperty("worldSizeHeight")]
        public int WorldSizeHeight { get; set; }

        [JsonProperty("worldSizeUnit")]
        public string WorldSizeUnit { get; set; }

        [JsonProperty("tileFileNameTemplate")]
        public string TileFileNameTemplate { get; set; }

        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("issued")]
        public string Issued { get; set; }

        [JsonProperty("drawingNumber")]
        public string DrawingNumber { get; set; }

        [JsonProperty("sheetId")]
        public string SheetId { get; set; }

        /// <summary>
        /// Discipline is a nested DisciplineDto object here rather than text or an id.
        /// </summary>
        [JsonProperty("discipline")]
        public DisciplineDto Discipline { get; set; }

        /// <summary>
        /// The JSON key "filingCabinetId" lands in a property named ProjectId.
        /// </summary>
        [JsonProperty("filingCabinetId")]
        public string ProjectId { get; set; }

        /// <summary>
        /// Bound by the "pdfUrl" key whatever the property's capitalisation.
        /// </summary>
        [JsonProperty("pdfUrl")]
        public Uri PDFUrl { get; set; }

        [JsonProperty("pdfFileSizeInBytes")]
        public long PdfFileSizeInBytes { get; set; }
    }
}
