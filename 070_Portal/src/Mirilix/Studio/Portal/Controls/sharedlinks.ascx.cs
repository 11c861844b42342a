/*
 * A user control lists share links grouped by project, for the signed-in user or, for
 * administrators, for the user named in the uid query value. Page_Load reads the filter and
 * expired flags from the request, then binds the repeater on first load only. Each row pairs a
 * project from GetFilteredProjects with the share links fetched for it. The expire and hide button
 * handlers update one link, set Message and rebind in the same context. The link properties build
 * query strings that keep every current parameter and overwrite only filter or expired.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Entity;

namespace Mirilix.Studio.Portal.Controls
{
    public partial class sharedlinks : System.Web.UI.UserControl
    {
        public ProjectLinkFilter Filter { get; private set; }
        public bool ShowExpired { get; set; }


        /// <summary>
        /// Copies the current query string and overwrites only filter, so other parameters survive;
        /// for example ?uid=5&amp;filter=owned becomes ?uid=5&amp;filter=all.
        /// </summary>
        public string AllLink
        {
            get
            {
                var values = new NameValueCollection(HttpContext.Current.Request.QueryString);
                values["filter"] = "all";
                return ToQueryString(values);
            }
        }
        public string OwnedLink
        {
            get
            {
                var values = new NameValueCollection(HttpContext.Current.Request.QueryString);
                values["filter"] = "owned";
                return ToQueryString(values);
            }
        }
        public string AttendedLink
        {
            get
            {
                var values = new NameValueCollection(HttpContext.Current.Request.QueryString);
                // The value must match the "attendeed" case in SetFilter, or the link falls back
                // to the All filter.
                values["filter"] = "attendeed";
                return ToQueryString(values);
            }
        }
        /// <summary>
        /// Overwrites only expired, so the chosen filter is kept; SetFilter treats anything other
        /// than "true" as active.
        /// </summary>
        public string ActiveLink
        {
            get
            {
                var values = new NameValueCollection(HttpContext.Current.Request.QueryString);
                values["expired"] = "false";
                return ToQueryString(values);
            }
        }
        public string ExpiredLink
        {
            get
            {
                var values = new NameValueCollection(HttpContext.Current.Request.QueryString);
                values["expired"] = "true";
                return ToQueryString(values);
            }
        }

        public string Message { get; private set; }

        /// <summary>
        /// SetFilter runs on every request, postbacks included, because the button handlers call
        /// UpdateData, which depends on Filter and ShowExpired.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            SetFilter();
            // On postback the button handlers do the binding after their update, so binding here
            // would be repeated work against data that is about to change.
            if (Page.IsPostBack)
            {
                return;
            }
            using (var context = StudioUtilities.CreateStudioDbContext())
            {
               
                UpdateData(context);
            }
        }

        private void SetFilter()
        {

            // Request.Params also searches form, cookie and server values; a missing or unknown
            // filter selects All.
            switch (Request.Params["filter"])
            {
                case "owned":
                    Filter = ProjectLinkFilter.Owned;
                    break;
                case "attendeed":
                    Filter = ProjectLinkFilter.Attended;
                    break;
                default:
                    Filter = ProjectLinkFilter.All;
                    break;
            }

            // Only the exact string "true" shows expired links; "True" or "1" do not.
            ShowExpired = Request.Params["expired"] == "true";
        }

        private void UpdateData(StudioDbContext context)
        {
            // The user is loaded again from this context so the entity passed to the queries
            // belongs to this context rather than being the object stored in session.
            User userRecord = GetUser(context);
            userRecord = context.Users.FirstOrDefault(u => u.UserID == userRecord.UserID);
            // The result may be a deferred Where over a list, whose permission checks run during
            // the foreach below, so the context must still be open.
            IEnumerable<Project> projects = GetFilteredProjects(context, userRecord);

            var linksContainers = new List<ProjectLinkContainer>();
            foreach (var p in projects)
            {
                var container = new ProjectLinkContainer
                {
                    Project = p,
                    Links = StudioOperationGetShareLinks.ShareLinkResponses(context, userRecord, p.PublicID, ShowExpired, false)
                };
                linksContainers.Add(container);
            }

            repeater.DataSource = linksContainers;
            repeater.DataBind();
        }

        /// <summary>
        /// All returns active projects the user is a member of and holds CreateContent or Review
        /// permission on; Owned returns active projects whose UserID is the user, with no
        /// permission check; the remaining case returns member projects minus owned ones, with the
        /// same permission check.
        /// </summary>
        private IEnumerable<Project> GetFilteredProjects(StudioDbContext context, User user)
        {
            IEnumerable<Project> projects;
            if (Filter == ProjectLinkFilter.All)
            {
                var memberOfProjects = context.ProjectMembers.Where(u => u.UserID == user.UserID).Select(u => u.Project).Where(p => p.Status == (int)ProjectStatus.Active).ToList();
                projects = memberOfProjects.Where(p => StudioUtilities.UserMeetsAnyProjectPermissions(context, user,p,ProjectPermissionType.CreateContent, ProjectPermissionType.Review));
            }
            else if (Filter == ProjectLinkFilter.Owned)
            {
                projects = context.Projects.Where(u => u.UserID == user.UserID).Where(p => p.Status == (int)ProjectStatus.Active).ToList();
            }
            else
            {
                // Left as an unexecuted query so that the Contains below is composed into the
                // attended-projects query instead of loading owned projects first.
                var ownedProjects = context.Projects.Where(u => u.UserID == user.UserID).Where(p => p.Status == (int)ProjectStatus.Active);
                var attendedProjects = context.ProjectMembers.Where(u => u.UserID == user.UserID).Select(u => u.Project).Where(p => p.Status == (int)ProjectStatus.Active).Where(p => !ownedProjects.Contains(p)).ToList();
                projects = attendedProjects.Where(p => StudioUtilities.UserMeetsAnyProjectPermissions(context, user, p, ProjectPermissionType.CreateContent, ProjectPermissionType.Review));
            }
            return projects;
        }

        /// <summary>
        /// Returns the session user, or for an Administrator the user whose ID is in uid; a
        /// non-administrator passing another uid still gets their own session user.
        /// </summary>
        private User GetUser(StudioDbContext context)
        {
            var userObj = (User)Session["User"];
            if (userObj == null)
            {
                // Passing true ends the response, so the code below does not run with a null
                // session user.
                Response.Redirect("Admin/Timeout.aspx", true);
            }

            string uid = Request.Params["uid"];
            if (string.IsNullOrEmpty(uid) || uid == userObj.UserID.ToString())
            {
                userObj = (User)Session["User"];
            }
            else if (global::UserSecurity.IsInRole("Administrator"))
            {
                // A non-numeric uid leaves id at -1 for the lookup, which ends in a 404 if no such
                // user exists.
                int id = -1;
                try
                {
                    id = Convert.ToInt32(uid);
                }
                catch { }

                userObj = context.Users.FirstOrDefault(u => u.UserID == id);
                if (userObj == null)
                {
                    throw new HttpException(404, "User not found");
                }
            }

            return userObj;
        }

        /// <summary>
        /// The button's CommandArgument must hold the numeric link ID; int.Parse throws otherwise.
        /// This handler and HideLink differ only in the fourth argument passed to UpdateLink and in
        /// the message text.
        /// </summary>
        public void ExpireLink(object sender, EventArgs e)
        {
            var button = (Button)sender;

            int id = int.Parse(button.CommandArgument);
            ShareLinkResponse link;

            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                var userRecord = GetUser(context);
                userRecord = context.Users.FirstOrDefault(u => u.UserID == userRecord.UserID);
                link = StudioOperationUpdateShareLink.UpdateLink(context, userRecord, id, false, false, 0);
                Message = string.Format("{0} has been expired", link.ShareLink);
                // Rebinds so the list reflects the change, since Page_Load skipped binding on this
                // postback.
                UpdateData(context);
            }
        }

        protected void HideLink(object sender, EventArgs e)
        {
            var button = (Button)sender;

            int id = int.Parse(button.CommandArgument);
            ShareLinkResponse link;

            using (var context = StudioUtilities.CreateStudioDbContext())
            {
                var userRecord = GetUser(context);
                userRecord = context.Users.FirstOrDefault(u => u.UserID == userRecord.UserID);
                link = StudioOperationUpdateShareLink.UpdateLink(context, userRecord, id, false, true, 0);
                Message = string.Format("{0} has been hidden", link.ShareLink);
                UpdateData(context);
            }
        }

        /// <summary>
        /// Emits one key=value pair per value, so a key with several values repeats; keys and
        /// values are URL-encoded, and an empty collection yields just "?".
        /// </summary>
        public static string ToQueryString(NameValueCollection collection)
        {
            var items = from key in collection.AllKeys
                        from value in collection.GetValues(key)
                        select String.Format("{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(value));

            return "?" + String.Join("&", items.ToArray());
        }
    }
}
