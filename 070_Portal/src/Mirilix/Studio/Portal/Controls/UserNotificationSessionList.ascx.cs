/*
 * Saves session-notification subscriptions for every row of two grids, covering the user's own
 * sessions and attended sessions. Each row's data key supplies the session ID and its
 * sessionCheckBox supplies the flag. Each row is written through UpdateNotification, which creates
 * a fresh context and resolves the user for every row.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.Portal.Controls
{
  public class usernotificationsessionlist : System.Web.UI.UserControl
  {
    #region declaration

    private const string SESSION_ID_PROPERTY = "SessionID";

    protected GridView userNotificationMySessionGridView;
    protected GridView userNotificationAttendedSessionGridView;
    #endregion declaration

    #region control methods

    public void Apply()
    {
      Apply(userNotificationMySessionGridView);
      Apply(userNotificationAttendedSessionGridView);
    }

    private void Apply(GridView gridView)
    {
      foreach (GridViewRow row in gridView.Rows)
      {
        // Rows with no data key are skipped. A key that is not an integer makes int.Parse throw,
        // and the remaining rows are not saved.
        DataKey key = gridView.DataKeys[row.RowIndex];
        if (key != null)
        {
          int id = int.Parse(key.Value.ToString());
          var checkBox = (CheckBox)row.FindControl("sessionCheckBox");
          bool isEnabled = checkBox.Checked;
          UpdateNotification(id, isEnabled);
        }
      }
    }

    #endregion control methods

    #region data methods

    /// <summary>
    /// With no session user, the response is redirected to the timeout page and ended. Only an
    /// Administrator can target another user through uid. A uid that cannot be parsed becomes -1,
    /// which finds no one and returns null.
    /// </summary>
    private User GetUser(StudioDbContext context)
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


    private void UpdateNotification(int id, bool isEnabled)
    {
      using (StudioDbContext context = StudioUtilities.CreateStudioDbContext())
      {
        NotificationSubscriptionController controller = new NotificationSubscriptionController(context);
        var user = GetUser(context);
        if (user == null) return;
        controller.Set(user.UserID, SESSION_ID_PROPERTY, id, isEnabled);
      }
    }
    #endregion

  }
}
