/*
 * Carries the request to share one project item: the public project ID, the item ID, an optional
 * password, an optional expiry time and whether to flatten.
 */
namespace Mirilix.Studio.API.Client.Model.Share
{
    using System;
    using Newtonsoft.Json;

    public class CreateShareLinkDto
    {
        [JsonProperty(PropertyName = "PublicProjectID")]
        public string PublicProjectID { get; set; }

        [JsonProperty(PropertyName = "ProjectItemID")]
        public int ProjectItemID { get; set; }

        [JsonProperty(PropertyName = "PasswordProtected")]
        public bool PasswordProtected { get; set; }

        [JsonProperty(PropertyName = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// Expires may be null, and the attribute sets no null rule for it.
        /// </summary>
        [JsonProperty(PropertyName = "Expires")]
        public Nullable<DateTime> Expires { get; set; }

        [JsonProperty(PropertyName = "Flatten")]
        public bool Flatten { get; set; }
    }
}
