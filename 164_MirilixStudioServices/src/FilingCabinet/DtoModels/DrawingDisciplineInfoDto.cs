// DrawingDisciplineTemplateDto.Disciplines, DrawingDisciplineInfoListDto.Items and
// IFilingCabinetClient.FetchDisciplines name it; 087's FilingCabinetProvider.PopulateDisciplineActiveCounts reads Id,
// Title, Description, Position, Designator, Created and Modified (the arguments of DrawingDisciplineInfo's
// constructor).
using System;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
	/// <summary>
	/// One discipline of a filing cabinet's discipline template, as the service sends it.
	/// </summary>
	public class DrawingDisciplineInfoDto
	{
		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("position")]
		public int Position { get; set; }

		[JsonProperty("designator")]
		public string Designator { get; set; }

		[JsonProperty("created")]
		public DateTimeOffset Created { get; set; }

		[JsonProperty("modified")]
		public DateTimeOffset? Modified { get; set; }
	}
}
