/*
 * Maps a discipline template from JSON: its id, name, integer type and timestamps, the disciplines
 * it holds, and paging fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
	public class DrawingDisciplineTemplateDto
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("type")]
		public int Type { get; set; }

		[JsonProperty("created")]
		public DateTimeOffset Created { get; set; }

		[JsonProperty("modified")]
		public DateTimeOffset? Modified { get; set; }

		[JsonProperty("disciplines")]
		public IEnumerable<DrawingDisciplineInfoDto> Disciplines { get; set; }

		/// <summary>
		/// NextPageLink and Count carry paging details beside the disciplines; NextPageLink stays
		/// null when the JSON omits it.
		/// </summary>
		[JsonProperty("nextPageLink")]
		public string NextPageLink { get; set; }

		[JsonProperty("count")]
		public int Count { get; set; }
    }
}
