/*
 * Maps an issue linked from another issue, with the same JSON keys and types as IssueDto's own
 * fields. It has no nested lists, so a linked issue carries no tags, sheets, attachments or
 * further links.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class LinkedIssueDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("created")]
        public string Created { get; set; }

        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("modified")]
        public string Modified { get; set; }

        [JsonProperty("modifiedBy")]
        public string ModifiedBy { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Number is text and NumberInt an integer, each from its own key.
        /// </summary>
        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("numberInt")]
        public int NumberInt { get; set; }

        [JsonProperty("priority")]
        public PriorityDto Priority { get; set; }

        [JsonProperty("status")]
        public StatusDto Status { get; set; }

        /// <summary>
        /// DueOn stays a string; nothing here parses it.
        /// </summary>
        [JsonProperty("dueOn")]
        public string DueOn { get; set; }

        /// <summary>
        /// "user" is a plain string, while "creator" is a CreatorDto object.
        /// </summary>
        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty("creator")]
        public CreatorDto Creator { get; set; }

        /// <summary>
        /// "assignedTo" is a plain string, while "assignee" is an AssigneeDto object.
        /// </summary>
        [JsonProperty("assignedTo")]
        public string AssignedTo { get; set; }

        [JsonProperty("assignee")]
        public AssigneeDto Assignee { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        [JsonProperty("rowVersion")]
        public string RowVersion { get; set; }

        [JsonProperty("project")]
        public ProjectDto Project { get; set; }

        [JsonProperty("checkpoint")]
        public string Checkpoint { get; set; }
    }
}
