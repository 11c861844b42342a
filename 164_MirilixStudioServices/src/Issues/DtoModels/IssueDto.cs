/*
 * Maps one issue from JSON, with its linked issues, tags, sheets and attachments as lists beside
 * its own fields. Timestamps, due date and row version stay strings, while priority, status,
 * creator, assignee and project arrive as nested objects. Its own fields repeat those of
 * LinkedIssueDto key for key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mirilix.Studio.Services.Issues.DtoModels
{
    public class IssueDto
    {
        /// <summary>
        /// A missing JSON list leaves its property null rather than empty.
        /// </summary>
        [JsonProperty("linkedIssues")]
        public List<LinkedIssueDto> LinkedIssues { get; set; }

        [JsonProperty("tags")]
        public List<TagDto> Tags { get; set; }

        [JsonProperty("issueSheets")]
        public List<IssueSheetDto> IssueSheets { get; set; }

        [JsonProperty("issueAttachments")]
        public List<IssueAttachmentDto> IssueAttachments { get; set; }
        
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
        /// Number is text and NumberInt an integer, each read from its own JSON key.
        /// </summary>
        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("numberInt")]
        public int NumberInt { get; set; }

        [JsonProperty("priority")]
        public PriorityDto Priority { get; set; }

        [JsonProperty("status")]
        public StatusDto Status { get; set; }

        [JsonProperty("dueOn")]
        public string DueOn { get; set; }

        /// <summary>
        /// "user" is a plain string, while "creator" below is a CreatorDto object; "assignedTo" and
        /// "assignee" split the same way.
        /// </summary>
        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty("creator")]
        public CreatorDto Creator { get; set; }

        [JsonProperty("assignedTo")]
        public string AssignedTo { get; set; }

        [JsonProperty("assignee")]
        public AssigneeDto Assignee { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        /// <summary>
        /// RowVersion is kept as the string the server sends.
        /// </summary>
        [JsonProperty("rowVersion")]
        public string RowVersion { get; set; }

        [JsonProperty("project")]
        public ProjectDto Project { get; set; }

        [JsonProperty("checkpoint")]
        public string Checkpoint { get; set; }
    }
}
