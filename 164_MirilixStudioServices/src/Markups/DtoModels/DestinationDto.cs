/*
 * Base JSON shape of a link destination; all four properties are virtual so subtypes can exclude
 * the ones they do not send.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class DestinationDto
    {
        public virtual string type { get; set; }
        public virtual string url { get; set; }
        public virtual string sheetNumber { get; set; }
        public virtual string path { get; set; }
    }
}
