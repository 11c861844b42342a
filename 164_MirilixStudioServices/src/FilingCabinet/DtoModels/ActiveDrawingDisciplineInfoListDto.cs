/*
 * Wraps the JSON "items" array of active disciplines; Items stays null when the payload lacks that
 * key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.FilingCabinet.DtoModels
{
	public class ActiveDrawingDisciplineInfoListDto
	{
		[JsonProperty("items")]
		public IEnumerable<ActiveDrawingDisciplineInfoDto> Items { get; set; }
	}
}
