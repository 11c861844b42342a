/*
 * Lists a user's notification rules in a grid and saves each rule's email setting. On the first
 * load it fetches the rule models for the resolved user and filters them by notification type
 * name. With the notifications feature on, four types are shown; otherwise only the daily combined
 * report is shown. Apply walks the grid rows, uses each row's data key as the notification name
 * and saves its checkbox state through UpdateNotification. UpdateNotification opens a new context
 * for each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;


public class Controls_usernotificationpreferenceslist : System.Web.UI.UserControl
{
    protected GridView userNotificationPreferencesGridView;

    #region System.Web.UI.UserControl methods

    protected void Page_Load(object sender, EventArgs e)
    {
        // Binds only on the first request, so postbacks keep the grid rows and checkbox states
        // from view state for Apply to read.
        if (IsPostBack)
        {
            return;
        }

        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            NotificationRuleController controller = new NotificationRuleController(context);
            User user = GetUser(context);
            if (user == null)
            {
                return;
            }

            List<NotificationModel> notificationModels = controller.Get(user.UserID);

            if (GlobalSettings.FeatureSettings.NotificationsEnabled)
            {
                // Matches on class names: typeof(DailyCombinedReport).Name is
                // "DailyCombinedReport", so NotificationName must hold the bare type name for a
                // rule to be shown.
                notificationModels = notificationModels.Where(r => r.NotificationName == typeof(DailyCombinedReport).Name 
                    || r.NotificationName == typeof(SessionChangeNotification).Name
                    || r.NotificationName == typeof(ProjectChangeNotification).Name
                    || r.NotificationName == typeof(SessionMarkupAlertNotification).Name).ToList();
            }
            else
            { 
            notificationModels = notificationModels.Where( r=> r.NotificationName == typeof(DailyCombinedReport).Name).ToList();
            }

            userNotificationPreferencesGridView.DataSource = notificationModels;
            userNotificationPreferencesGridView.DataBind();
        }
    }

    #endregion

    #region control methods

    public void Apply()
    {
        foreach (GridViewRow row in userNotificationPreferencesGridView.Rows)
        {
            DataKey key = userNotificationPreferencesGridView.DataKeys[row.RowIndex];
            if (key != null)
            {
                var checkBox = (CheckBox)row.FindControl("notificationCheckBox");
                string notificationName = key.Value.ToString();
                UpdateNotification(notificationName, checkBox.Checked);
            }
        }
    }

    #endregion

    #region data methods

    /// <summary>
    /// Returns the session user by default and another user only when an Administrator passes a
    /// different uid. An unparseable uid or an unknown ID yields null, and then both Page_Load and
    /// UpdateNotification return without doing anything.
    /// </summary>
    protected User GetUser(StudioDbContext context)
    {
        User user = (User)Session["User"];

        if (user == null)
        {
            Response.Redirect("Admin/Timeout.aspx", true);
        }

        var userIdString = Request.Params["uid"];
        if (string.IsNullOrEmpty(userIdString) || userIdString == user.UserID.ToString())
        {
            user = (User)Session["User"];
        }
        else if (UserSecurity.IsInRole("Administrator"))
        {
            int uid = -1;
            try
            {
                uid = Convert.ToInt32(userIdString);
            }
            catch (Exception)
            {
            }
            user = context.Users.FirstOrDefault(u => u.UserID == uid);
        }

        return user;
    }


    private void UpdateNotification(string notificationName, bool isEnabled)
    {
        using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
        {
            NotificationRuleController controller = new NotificationRuleController(context);
            var user = GetUser(context);
            if (user == null) return;
            // Writes the setting for the "email" channel only.
            controller.Set(user.UserID, notificationName, "email", isEnabled);
        }
    }

    #endregion
}
