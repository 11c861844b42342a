// DrawingSheetVersionInfoDto.Discipline names it; 087's FilingCabinetService reads its Title and Id
// (DrawingSheetVersionInfo's discipline and disciplineId).
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
    /// <summary>
    /// The discipline a drawing sheet version is filed under, as the service sends it.
    /// </summary>
    public class DisciplineDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
