/*
 * Converts issues from the service DTO to the SQLite row, and from the row back to the in-memory
 * MutableIssue. Dates travel as UTC ticks, status and priority shrink to their ids, and tags and
 * sheets shrink to JSON arrays of names and ids. Going back fills only the scalar fields and the
 * tags; the caller sets Status, Priority and Assignee from their own tables.
 */
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Studio.Services.MarkupCache.StringConverters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters
{
    public class IssueDtoConverter
    {
        /// <summary>
        /// Status and Priority must be non-null because their Id is read directly, while a null
        /// Project leaves ProjectId null. Each date goes through DateTimeOffsetStringConverter and
        /// is kept as UtcTicks, so 12:00+02:00 and 10:00Z store the same number; a null result
        /// stores null ticks.
        /// </summary>
        public static IssueCacheObject ToIssueCacheObject(IssueDto issue)
        {
            var issueCacheObject = new IssueCacheObject
            {
                Id = issue.Id,
                CreatedUtcTicks = DateTimeOffsetStringConverter.FromString(issue.Created)?.UtcTicks,
                CreatedBy = issue.CreatedBy,
                Description = issue.Description,
                ModifiedUtcTicks = DateTimeOffsetStringConverter.FromString(issue.Modified)?.UtcTicks,
                ModifiedBy = issue.ModifiedBy,
                Title = issue.Title,
                Number = issue.Number,
                NumberInt = issue.NumberInt,
                DueOnUtcTicks = DateTimeOffsetStringConverter.FromString(issue.DueOn)?.UtcTicks,
                User = issue.User,
                AssignedTo = issue.AssignedTo,
                Location = issue.Location,
                Checkpoint = issue.Checkpoint,
                ProjectId = issue.Project?.Id,
                StatusId = issue.Status.Id,
                PriorityId = issue.Priority.Id,
                Tags = SerializeTags(issue.Tags),
                SheetIds = SerializeSheetIds(issue.IssueSheets),
            };
            return issueCacheObject;
        }

        /// <summary>
        /// Each tick count is wrapped as a UTC DateTime and converted to a DateTimeOffset with
        /// offset zero, so the instant survives but the service's original offset does not.
        /// ProjectId and SheetIds are not copied back.
        /// </summary>
        public static MutableIssue ToIssue(IssueCacheObject issueCacheObject)
        {
            var issue = new MutableIssue
            {
                Id = issueCacheObject.Id,
                Created = issueCacheObject.CreatedUtcTicks == null ? null : (DateTimeOffset?)new DateTime(issueCacheObject.CreatedUtcTicks.Value, DateTimeKind.Utc),
                CreatedBy = issueCacheObject.CreatedBy,
                Description = issueCacheObject.Description,
                Modified = issueCacheObject.ModifiedUtcTicks == null ? null : (DateTimeOffset?)new DateTime(issueCacheObject.ModifiedUtcTicks.Value, DateTimeKind.Utc),
                ModifiedBy = issueCacheObject.ModifiedBy,
                Title = issueCacheObject.Title,
                Number = issueCacheObject.Number,
                NumberInt = issueCacheObject.NumberInt,
                DueOn = issueCacheObject.DueOnUtcTicks == null ? null : (DateTimeOffset?)new DateTime(issueCacheObject.DueOnUtcTicks.Value, DateTimeKind.Utc),
                User = issueCacheObject.User,
                AssignedTo = issueCacheObject.AssignedTo,
                Location = issueCacheObject.Location,
                Checkpoint = issueCacheObject.Checkpoint,
                Tags = JsonConvert.DeserializeObject<IEnumerable<string>>(issueCacheObject.Tags),
            };

            return issue;
        }

        /// <summary>
        /// Keeps only each tag's Name in list order, so tags A and B become ["A","B"] and an empty
        /// list becomes "[]"; a null list is stored as an empty string instead.
        /// </summary>
        private static string SerializeTags(List<TagDto> tagDtos)
        {
            if (tagDtos == null)
            {
                return string.Empty;
            }
            else
            {
                var tags = new List<string>();
                foreach (var tagDto in tagDtos)
                {
                    tags.Add(tagDto.Name);
                }

                return JsonConvert.SerializeObject(tags);
            }
        }

        /// <summary>
        /// Keeps only the sheet ids, as the tags are kept; a null list is stored as an empty string.
        /// </summary>
        private static string SerializeSheetIds(List<IssueSheetDto> issueSheetDtos)
        {
            if (issueSheetDtos == null)
            {
                return string.Empty;
            }

            // Ids keep list order, so sheets s1 then s2 store ["s1","s2"], the form that
            // GetIssues(string) parses and searches.
            var sheetIds = new List<string>();
            foreach (var issueSheetDto in issueSheetDtos)
            {
                sheetIds.Add(issueSheetDto.SheetId);
            }

            return JsonConvert.SerializeObject(sheetIds);
        }
    }
}
