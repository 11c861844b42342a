/*
 * Link attached to a markup; destinationType is sent as sheet, url or projectDocument by
 * EditMarkupLinkDestination, and cached destinations are keyed by the link id.
 */
namespace Mirilix.Studio.Services.Markups.DtoModels
{
    public class MarkupLinkDto
    {
        public string id { get; set; }
        public string markupId { get; set; }
        public string created { get; set; }
        public string createdBy { get; set; }
        public string modified { get; set; }
        public string modifiedBy { get; set; }
        public string status { get; set; }
        public DestinationDto destination { get; set; }
        public string destinationType { get; set; }
    }
}
