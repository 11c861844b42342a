/*
 * Builds a flat set of per-project permission flags from a list of action entries and compares two
 * such sets. The main constructor walks the list once and, for each entry whose action string it
 * recognises, sets the matching flag to the inverse of that entry's Denied value; the shorter
 * constructors pass an empty list, so they leave every flag false. Id is marked as the primary key
 * for the SQLite mapping, and Equals checks Id together with each flag, so a new flag needs a
 * property, a switch case and an Equals term to stay consistent.
 */
using Mirilix.Core.Utilities.DB.Sqlite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.Services.Permissions
{
    /// <summary>
    /// Each of the 39 flags starts false and changes only when the constructor's list holds a
    /// matching action, so a flag reads true only if some entry for it was explicitly not denied.
    /// </summary>
    public class ProjectModulePermissions : IProjectModulePermissions
    {
        [PrimaryKey]
        public string Id { get; set; } // primary key

        /// <summary>
        /// The first six flags come from actions ending in "SheetVersion", for example
        /// "auditSheetVersion" sets AuditDrawings and "uploadSheetVersion" sets Upload, so their
        /// property names do not match their action strings.
        /// </summary>
        public bool AuditDrawings { get; set; }
        public bool ViewDrawings { get; set; }
        public bool Update { get; set; }
        public bool Upload { get; set; }
        public bool Delete { get; set; }
        public bool Export { get; set; }
        /// <summary>
        /// From here on each flag's action string is its property name with a lowercase first
        /// letter, such as "viewDrawingLog" for ViewDrawingLog.
        /// </summary>
        public bool ViewDrawingLog { get; set; }
        public bool ExportDrawingLog { get; set; }
        public bool PublishSheetVersion { get; set; }
        public bool DocumentsToDrawings { get; set; }
        public bool ViewDiscipline { get; set; }
        /// <summary>
        /// The "Own" variants are separate entries from the general delete flags, so granting
        /// DeleteOwnIssueComment leaves DeleteIssueComment untouched and the reverse.
        /// </summary>
        public bool DeleteIssueComment { get; set; }
        public bool DeleteOwnIssueComment { get; set; }
        public bool AddIssueComment { get; set; }
        public bool DeleteIssuePhoto { get; set; }
        public bool DeleteOwnIssuePhoto { get; set; }
        public bool UploadIssuePhoto { get; set; }
        public bool RemoveDrawingIssueLink { get; set; }
        public bool AddDrawingIssueLink { get; set; }
        public bool RemoveIssueLink { get; set; }
        public bool AddIssueLink { get; set; }
        public bool RemoveIssueTag { get; set; }
        public bool AddIssueTag { get; set; }
        public bool EditIssueDescription { get; set; }
        /// <summary>
        /// Both the property and the action string "editIssueAssigneee" have three e's at the end;
        /// an entry spelled "editIssueAssignee" matches no case and leaves this flag false.
        /// </summary>
        public bool EditIssueAssigneee { get; set; }
        public bool EditIssueDueDate { get; set; }
        public bool EditIssuePriority { get; set; }
        public bool CloseIssue { get; set; }
        public bool EditIssueStatus { get; set; }
        public bool EditIssueTitle { get; set; }
        public bool CreateIssue { get; set; }
        public bool ViewIssues { get; set; }
        /// <summary>
        /// The four markup flags are set independently, so for example ViewMarkup false with
        /// EditMarkup true is a state this class can hold; nothing here enforces a dependency
        /// between flags.
        /// </summary>
        public bool ViewMarkup { get; set; }
        public bool DeleteMarkup { get; set; }
        public bool EditMarkup { get; set; }
        public bool CreateMarkup { get; set; }
        public bool ViewProject { get; set; }
        public bool ViewFiles { get; set; }
        public bool DownloadPackages { get; set; }

        public ProjectModulePermissions() : this(null, new List<ProjectModulePermissionsDto>())
        {
        }

        public ProjectModulePermissions(string id) : this(id, new List<ProjectModulePermissionsDto>())
        {
        }

        /// <summary>
        /// permissionsList must not be null and must not contain null entries, since foreach over
        /// null or reading Action on a null entry throws NullReferenceException. Entries are
        /// applied in list order, so when an action appears twice the last entry wins: [viewMarkup
        /// with Effect false, then viewMarkup with Effect true] ends with ViewMarkup false.
        /// </summary>
        public ProjectModulePermissions(string id, List<ProjectModulePermissionsDto> permissionsList)
        {
            Id = id;
            foreach (ProjectModulePermissionsDto permissionProps in permissionsList)
            {
                // Matching is ordinal and case-sensitive and there is no default case, so an
                // unknown or differently cased action, or a null Action, is skipped silently and
                // the flag keeps its previous value.
                switch (permissionProps.Action)
                {
                    // Each case stores !Denied, and Denied returns the entry's Effect, so an entry
                    // with Action "auditSheetVersion" and Effect false sets AuditDrawings to true.
                    case "auditSheetVersion":
                        AuditDrawings = !permissionProps.Denied;
                        break;
                    case "viewSheetVersion":
                        ViewDrawings = !permissionProps.Denied;
                        break;
                    case "updateSheetVersion":
                        Update = !permissionProps.Denied;
                        break;
                    case "uploadSheetVersion":
                        Upload = !permissionProps.Denied;
                        break;
                    case "deleteSheetVersion":
                        Delete = !permissionProps.Denied;
                        break;
                    case "exportSheetVersion":
                        Export = !permissionProps.Denied;
                        break;
                    case "viewDrawingLog":
                        ViewDrawingLog = !permissionProps.Denied;
                        break;
                    case "exportDrawingLog":
                        ExportDrawingLog = !permissionProps.Denied;
                        break;
                    case "publishSheetVersion":
                        PublishSheetVersion = !permissionProps.Denied;
                        break;
                    case "documentsToDrawings":
                        DocumentsToDrawings = !permissionProps.Denied;
                        break;
                    case "viewDiscipline":
                        ViewDiscipline = !permissionProps.Denied;
                        break;
                    case "deleteIssueComment":
                        DeleteIssueComment = !permissionProps.Denied;
                        break;
                    case "deleteOwnIssueComment":
                        DeleteOwnIssueComment = !permissionProps.Denied;
                        break;
                    case "addIssueComment":
                        AddIssueComment = !permissionProps.Denied;
                        break;
                    case "deleteIssuePhoto":
                        DeleteIssuePhoto = !permissionProps.Denied;
                        break;
                    case "deleteOwnIssuePhoto":
                        DeleteOwnIssuePhoto = !permissionProps.Denied;
                        break;
                    case "uploadIssuePhoto":
                        UploadIssuePhoto = !permissionProps.Denied;
                        break;
                    case "removeDrawingIssueLink":
                        RemoveDrawingIssueLink = !permissionProps.Denied;
                        break;
                    case "addDrawingIssueLink":
                        AddDrawingIssueLink = !permissionProps.Denied;
                        break;
                    case "removeIssueLink":
                        RemoveIssueLink = !permissionProps.Denied;
                        break;
                    case "addIssueLink":
                        AddIssueLink = !permissionProps.Denied;
                        break;
                    case "removeIssueTag":
                        RemoveIssueTag = !permissionProps.Denied;
                        break;
                    case "addIssueTag":
                        AddIssueTag = !permissionProps.Denied;
                        break;
                    case "editIssueDescription":
                        EditIssueDescription = !permissionProps.Denied;
                        break;
                    case "editIssueAssigneee":
                        EditIssueAssigneee = !permissionProps.Denied;
                        break;
                    case "editIssueDueDate":
                        EditIssueDueDate = !permissionProps.Denied;
                        break;
                    case "editIssuePriority":
                        EditIssuePriority = !permissionProps.Denied;
                        break;
                    case "closeIssue":
                        CloseIssue = !permissionProps.Denied;
                        break;
                    case "editIssueStatus":
                        EditIssueStatus = !permissionProps.Denied;
                        break;
                    case "editIssueTitle":
                        EditIssueTitle = !permissionProps.Denied;
                        break;
                    case "createIssue":
                        CreateIssue = !permissionProps.Denied;
                        break;
                    case "viewIssues":
                        ViewIssues = !permissionProps.Denied;
                        break;
                    case "viewMarkup":
                        ViewMarkup = !permissionProps.Denied;
                        break;
                    case "deleteMarkup":
                        DeleteMarkup = !permissionProps.Denied;
                        break;
                    case "editMarkup":
                        EditMarkup = !permissionProps.Denied;
                        break;
                    case "createMarkup":
                        CreateMarkup = !permissionProps.Denied;
                        break;
                    case "viewProject":
                        ViewProject = !permissionProps.Denied;
                        break;
                    case "viewFiles":
                        ViewFiles = !permissionProps.Denied;
                        break;
                    // This is the last case; because there is no default branch, a new action is
                    // ignored until a case for it is added here alongside its property.
                    case "downloadPackages":
                        DownloadPackages = !permissionProps.Denied;
                        break;
                }
            }
        }

        /// <summary>
        /// Compares the id and every permission flag.
        /// </summary>
        public bool Equals(IProjectModulePermissions other)
        {
            // A null argument gives false rather than throwing; a non-null one is read through the
            // interface, so any IProjectModulePermissions implementation with the same Id and flag
            // values compares equal.
            if (other == null)
            {
                return false;
            }
            // Id uses string equality, which is ordinal and case-sensitive, so two null ids match
            // but "abc" and "ABC" do not; the && chain stops at the first difference.
            return (Id == other.Id &&
                AuditDrawings == other.AuditDrawings &&
                ViewDrawings == other.ViewDrawings &&
                Update == other.Update &&
                Upload == other.Upload &&
                Delete == other.Delete &&
                Export == other.Export &&
                ViewDrawingLog == other.ViewDrawingLog &&
                ExportDrawingLog == other.ExportDrawingLog &&
                PublishSheetVersion == other.PublishSheetVersion &&
                DocumentsToDrawings == other.DocumentsToDrawings &&
                ViewDiscipline == other.ViewDiscipline &&
                DeleteIssueComment == other.DeleteIssueComment &&
                DeleteOwnIssueComment == other.DeleteOwnIssueComment &&
                AddIssueComment == other.AddIssueComment &&
                DeleteIssuePhoto == other.DeleteIssuePhoto &&
                DeleteOwnIssuePhoto == other.DeleteOwnIssuePhoto &&
                UploadIssuePhoto == other.UploadIssuePhoto &&
                RemoveDrawingIssueLink == other.RemoveDrawingIssueLink &&
                AddDrawingIssueLink == other.AddDrawingIssueLink &&
                RemoveIssueLink == other.RemoveIssueLink &&
                AddIssueLink == other.AddIssueLink &&
                RemoveIssueTag == other.RemoveIssueTag &&
                AddIssueTag == other.AddIssueTag &&
                EditIssueDescription == other.EditIssueDescription &&
                EditIssueAssigneee == other.EditIssueAssigneee &&
                EditIssueDueDate == other.EditIssueDueDate &&
                EditIssuePriority == other.EditIssuePriority &&
                CloseIssue == other.CloseIssue &&
                EditIssueStatus == other.EditIssueStatus &&
                EditIssueTitle == other.EditIssueTitle &&
                CreateIssue == other.CreateIssue &&
                ViewIssues == other.ViewIssues &&
                ViewMarkup == other.ViewMarkup &&
                DeleteMarkup == other.DeleteMarkup &&
                EditMarkup == other.EditMarkup &&
                CreateMarkup == other.CreateMarkup &&
                ViewProject == other.ViewProject &&
                ViewFiles == other.ViewFiles &&
                DownloadPackages == other.DownloadPackages);
        }
    }
}
