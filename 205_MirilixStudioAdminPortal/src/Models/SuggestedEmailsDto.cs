/*
 * Holds one email suggestion: an integer id with label and value strings.
 */
using System.Web;

namespace Mirilix.Studio.AdminPortal.Models
{
    public class SuggestedEmailsDto
    {
        public int id { get; set; }

        public string label { get; set; }

        public string value { get; set; }
    }
}
