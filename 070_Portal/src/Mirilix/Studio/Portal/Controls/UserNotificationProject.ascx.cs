/*
 * Saves one project-notification subscription. Apply reads the project ID from a hidden field and
 * the flag from a checkbox. UpdateNotification then opens a new database context, resolves the
 * target user and stores the flag under the ProjectID property.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Portal.Controls
{
  public class usernotificationproject : System.Web.UI.UserControl
  {
    #region declaration

    public string ProjectPublicID { get; set; }

    private const string PROJECT_ID_PROPERTY = "ProjectID";

    protected Label selectedProjectName;
    protected Label selectedProjectPublicID;
    protected HiddenField selectedProjectID;
    protected CheckBox selectedProjectNotificationCheckbox;
    #endregion declaration

    #region control methods

    public void Apply()
    {
      // int.Parse throws if the hidden field is empty or not a number.
      int id = int.Parse(selectedProjectID.Value);
      bool isEnabled = selectedProjectNotificationCheckbox.Checked;
      UpdateNotification(id, isEnabled);
    }

    #endregion control methods

    #region data methods

    /// <summary>
    /// Returns the session user unless uid names a different user and the caller is an
    /// Administrator; in that case the user is loaded from the context. A non-admin sending another
    /// uid keeps the session user. An unparseable uid stays -1 and matches nobody, so the result is
    /// null and nothing is saved.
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


    private void UpdateNotification(int id , bool isEnabled)
    {
      using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
      {
        NotificationSubscriptionController controller = new NotificationSubscriptionController(context);
        var user = GetUser(context);
        if (user == null) return;
        controller.Set(user.UserID, PROJECT_ID_PROPERTY, id, isEnabled);
      }
    }

    #endregion

  }
}
