/*
 * Reply to a PDF export: whether an email was sent, and a download link read from the
 * "downloadUrl" key.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    public class ExportDrawingPDFResponseDto
    {
        [JsonProperty("emailSent")]
        public bool EmailSent { get; set; }

        [JsonProperty("downloadUrl")]
        public string DownloadLink { get; set; }
    }
}
