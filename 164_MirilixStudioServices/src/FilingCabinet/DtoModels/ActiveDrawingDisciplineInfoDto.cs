/*
 * Carries one active discipline with its sheet count, integer type and timestamps. With no
 * JsonProperty names, Json.NET matches it to JSON by property name.
 */
using System;
using Mirilix.Core.Utilities.DB.Sqlite;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
	public class ActiveDrawingDisciplineInfoDto
	{
		[PrimaryKey]
		public int Id { get; set; }
		public int SheetsCount { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public int Type { get; set; }
		public DateTimeOffset Created { get; set; }
		public DateTimeOffset? Modified { get; set; }
		public string Designator { get; set; }
	}
}
