/*
 * Lets a user edit their own profile, and lets an administrator edit any user picked by the uid
 * request value, including access flags, email validation, roles and failed-login resets.
 * Page_Load and btnUpdateData_Click both call GetUser to resolve the target user from the session
 * User object and uid. Page_Load fills the form on the first request only, and btnUpdateData_Click
 * writes it back onto a freshly loaded entity in a new context. The role with ID 1 is guarded so
 * that at least one active holder of it remains. When the edited user is the logged-in one,
 * matched by email, the saved entity replaces the session User.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Core.Utilities;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;

public partial class Controls_usersettings : System.Web.UI.UserControl
{
    /// <summary>
    /// The form is filled only on the first request; on postbacks the controls keep their values
    /// from view state, and adding the dropdown items again would duplicate them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // The login-attempt controls start hidden and are shown below only when an admin views
            // a user with failed attempts.
            btnClearLoginAttempts.Visible = false;
            btnClearLoginAttempts.Enabled = false;
            FailedAttemptsLabel.Visible = false;

            // Profile Setting
            User user = GetUser();
            if (user != null)
            {
                lblEmail.Text = user.Email;
                txtDefaultName.Text = user.DefaultName;
                
                // Create session
                createSessionDropDown.Items.Add(new ListItem("Allowed", "1"));
                createSessionDropDown.Items.Add(new ListItem("Restricted", "0"));
                // In all three dropdowns index 0 is Allowed and index 1 is Restricted;
                // btnUpdateData_Click reads these indexes, not the item values.
                createSessionDropDown.SelectedIndex = user.CreateSession ? 0 : 1;
                
                // Create project
                createProjectDropDown.Items.Add(new ListItem("Allowed", "1"));
                createProjectDropDown.Items.Add(new ListItem("Restricted", "0"));
                createProjectDropDown.SelectedIndex = user.CreateProject ? 0 : 1;
                
                // Server access
                serverAccessDropDown.Items.Add(new ListItem("Allowed", "1"));
                serverAccessDropDown.Items.Add(new ListItem("Restricted", "0"));
                // Only the Active status shows as Allowed; every other status shows as Restricted.
                serverAccessDropDown.SelectedIndex = (user.UserStatus == Mirilix.Studio.Data.UserStatus.Active) ? 0 : 1;
                
                // Email validated?
                validatedCheckBox.Checked = user.EmailValidated == 1 ? true : false;
            }
            
            // Non-admins see only the profile fields; the access dropdowns and the roles panel are
            // hidden from them.
            bool isAdmin = UserSecurity.IsInRole("Administrator");
            if (!isAdmin)
            {
                panelRoles.Visible = false;

                createSessionLabel.Visible = false;
                createProjectLabel.Visible = false;
                serverAccessLabel.Visible = false;
                createSessionDropDown.Visible = false;
                createProjectDropDown.Visible = false;
                serverAccessDropDown.Visible = false;
            }
            
            // This branch needs a resolved user because it reads that user's roles and login
            // attempts.
            if (user != null && isAdmin == true)
            {
                panelRoles.Visible = true;
                createSessionLabel.Visible = true;
                createSessionDropDown.Visible = true;
                createProjectLabel.Visible = true;
                createProjectDropDown.Visible = true;
                serverAccessDropDown.Visible = true;
                serverAccessLabel.Visible = true;

                using (var db = StudioUtilities.CreateStudioDbContext())
                {
                    // These are the role names the user holds, matched by email; each one becomes
                    // a pre-checked item in the list built below.
                    List<string> userRoles = db.UserRoles.Where(userRole => userRole.User.Email == user.Email).Select(userRole => userRole.Role.RoleName).ToList();

                    List<string> allRoles = db.Roles.Select(role => role.RoleName).ToList();
                    // There is one check item for every role in the database, so the list also
                    // offers roles the user lacks; ticking one adds it on save.
                    foreach (string roleName in allRoles)
                    {
                        ListItem checkItem = new ListItem(roleName);
                        foreach (string userRoleName in userRoles)
                        {
                            if (userRoleName == roleName)
                            {
                                checkItem.Selected = true;
                                break;
                            }
                        }
                        checkBoxList.Items.Add(checkItem);
                    }
                }
                
                // Example: a LoginAttempts value of 3 shows "Failed Login Attempts: 3" and the
                // clear button, while null or 0 leaves both hidden.
                if (user.LoginAttempts.HasValue && user.LoginAttempts != 0)
                {
                    btnClearLoginAttempts.Visible = true;
                    btnClearLoginAttempts.Enabled = true;
                    FailedAttemptsLabel.Visible = true;
                    FailedAttemptsLabel.Text = String.Format("Failed Login Attempts: {0}", user.LoginAttempts);
                }
            }
            else if (user != null)
            {
                validatedCheckBox.Enabled = false; // Allow only the person logged in to validate; The accept invitation page will verify email.
            }
        }
    }

    /// <summary>
    /// Resolves the user being edited. It is the session user when uid is absent or equals that
    /// user's own ID; otherwise, for an administrator, it is the user loaded by that ID. A
    /// non-admin who passes another uid still gets their own session user, because neither branch
    /// replaces it. A missing session redirects to the timeout page with endResponse true, which
    /// ends the response, so the code after it never runs with a null session user.
    /// </summary>
    protected User GetUser()
    {
        var user = (User)Session["User"];
        if(user == null)
        {
            Response.Redirect("Admin/Timeout.aspx", true);
        }
        string param = Request.Params["uid"];
        if (string.IsNullOrEmpty(param) || param == user.UserID.ToString()) // Allow self check
        {
            user = (User) Session["User"];
        }
        else if (UserSecurity.IsInRole("Administrator")) // Only admin can have the access
        {
            int uid = -1;
            try
            {
                // A non-numeric or out-of-range uid throws here and is swallowed, which leaves uid
                // at -1 for the lookup below.
                uid = Convert.ToInt32(param);
            }
            catch{}

            using (var db = StudioUtilities.CreateStudioDbContext())
            {
                // FirstOrDefault yields null when no user has this ID; both Page_Load and
                // btnUpdateData_Click check for null before using the result.
                user = db.Users.Where(u => u.UserID == uid).FirstOrDefault();
            }
        }

        return user;
    }

    /// <summary>
    /// Applies the form to a freshly loaded copy of the target user, found by email. Non-admins can
    /// change only the default name; admins can also set the access flags, email validation and
    /// roles. The role ID 1 checks run before SaveChanges, so the last active holder keeps both
    /// that role and Active status.
    /// </summary>
    protected void btnUpdateData_Click(object sender, EventArgs e)
    {        
        User userWithRoles = null;
        User currentUser = GetUser();
        if (currentUser == null) return;
        string email = currentUser.Email;

        using (var db = StudioUtilities.CreateStudioDbContext())
        {
            userWithRoles = db.Users.FirstOrDefault(u => u.Email == email); //get the latest data from DB
            if (userWithRoles != null)
            {
                // Looks for another holder of role 1 whose status is Active. Any such holder means
                // removing or restricting this user still leaves an administrator.
                bool moreThanOneEnabledAdmin = db.UserRoles.Any(ur => ur.Role.RoleID == 1 && ur.User.UserID != userWithRoles.UserID && ur.User.UserStatus == Mirilix.Studio.Data.UserStatus.Active);
                bool isAdmin = UserSecurity.IsInRole("Administrator");
                
                userWithRoles.DefaultName = txtDefaultName.Text;
                userWithRoles.ShowEmail = 1;
                if (isAdmin)
                {
                // The selected index is cast straight to UserStatus, so Allowed stores the status
                // numbered 0 and Restricted stores the one numbered 1.
                userWithRoles.UserStatus = (Mirilix.Studio.Data.UserStatus)serverAccessDropDown.SelectedIndex;
                userWithRoles.EmailValidated = validatedCheckBox.Checked ? 1 : 0;
                userWithRoles.CreateSession = (createSessionDropDown.SelectedIndex == 0);
                userWithRoles.CreateProject = (createProjectDropDown.SelectedIndex == 0);
                userWithRoles.ServerAccess = (serverAccessDropDown.SelectedIndex == 0);
                
                // Example: the only active holder of role 1 restricts their own access, so
                // ServerAccess becomes false; because no other active holder exists, status and
                // access are forced back to Active, and the dropdown and the message show the
                // correction.
                if (userWithRoles.UserRoles.Any(ur => ur.Role.RoleID == 1) && !userWithRoles.ServerAccess && !moreThanOneEnabledAdmin)
                {
                    userWithRoles.UserStatus = Mirilix.Studio.Data.UserStatus.Active;
                    userWithRoles.ServerAccess = true;
                    serverAccessDropDown.SelectedIndex = 0;
                    updateDataErrorMsg.Text = "There must always be at least one active Studio Administrator account.";
                }
                
                for (int i = 0, size = checkBoxList.Items.Count; i < size; i++)
                {
                    string roleName = checkBoxList.Items[i].Text;
                    bool enabled = checkBoxList.Items[i].Selected;
                    // These are the names the user holds when this pass starts; a checked role
                    // that is already among them is not added again.
                    var existingUserRoleNames = userWithRoles.UserRoles.Select(ur => ur.Role.RoleName).ToList();
                
                    if (!enabled)
                    {
                        UserRole userRole = userWithRoles.UserRoles.FirstOrDefault(ur => ur.Role.RoleName == roleName);
                        if (userRole != null)
                        {
                            if (userRole.Role.RoleID == 1)
                            {
                                if (moreThanOneEnabledAdmin)
                                {
                                    db.UserRoles.Remove(userRole); // there is another enabled admin, so we can remove this admin's role.
                                }
                                else
                                {
                                    checkBoxList.Items[i].Selected = true; // there are no other enabled admins, so we need to put back the Admin selection.
                                    updateDataErrorMsg.Text = "There must always be at least one active Studio Administrator account.";
                                }
                            }
                            else
                            {
                                db.UserRoles.Remove(userRole);
                            }
                        }
                    }
                    else
                    {
                        bool inList = RoleInList(roleName, existingUserRoleNames);
                        if (!inList)
                        {
                            // The Role is looked up by the check item's text, which Page_Load
                            // filled from RoleName; if two roles share a name, the first one found
                            // is used.
                            UserRole ur = new UserRole() { User = userWithRoles, 
                                    Role = db.Roles.Where(r => r.RoleName == roleName).FirstOrDefault()
                                };
                            db.UserRoles.Add(ur);
                        }
                    }
                }
                }

                // A failed save shows a message and stops before the notification cleanup below.
                try
                {
                    db.SaveChanges();
                }
                catch
                {
                    updateDataErrorMsg.Text = "The user settings could not be saved.";
                    return;
                }

                // Restricted or Unvalidated users lose their notification subscriptions and rules,
                // which are removed by user ID through controllers that share this context.
                if (userWithRoles.UserStatus == Mirilix.Studio.Data.UserStatus.Restricted || userWithRoles.UserStatus == Mirilix.Studio.Data.UserStatus.Unvalidated)
                {
                    var nSC = new Mirilix.Studio.Notifications.NotificationSubscriptionController(db);
                    nSC.Remove(userWithRoles.UserID);

                    var nRC = new Mirilix.Studio.Notifications.NotificationRuleController(db);
                    nRC.Remove(userWithRoles.UserID);

                }
                // The session copy is replaced only when the edited user is the logged-in one,
                // matched by email, so that later requests see the saved values.
                User originalUser = Session["User"] as User;
                if (originalUser != null)
                {
                    if (originalUser.Email == userWithRoles.Email)
                    {
                        Session["User"] = userWithRoles;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Resets the failed-login count of the user whose email lblEmail shows, as set by Page_Load;
    /// non-admins return before any change is made.
    /// </summary>
    protected void btnClearLoginAttempts_Click(object sender, EventArgs e)
    {
        if (!UserSecurity.IsInRole("Administrator")) return;

        string selectedUserEmail = lblEmail.Text;

        using (var db = StudioUtilities.CreateStudioDbContext())
        {
            User user = db.Users.Where(u => u.Email == selectedUserEmail).FirstOrDefault();
            if (user != null)
            {
                user.LoginAttempts = 0;
            }
            db.SaveChanges();
        }
        // The success message and the hidden button are applied even when no user matched the
        // email.
        FailedAttemptsLabel.Text = "Successfully cleared failed login attempts.";
        btnClearLoginAttempts.Visible = false;
        btnClearLoginAttempts.Enabled = false;
    }

    /// <summary>
    /// Uses an exact, case-sensitive comparison; a null list counts as no match.
    /// </summary>
    protected bool RoleInList(string roleName, List<string> roleList)
    {
        if (roleList == null) return false;
        
        foreach (string role in roleList)
        {
            if (role == roleName) return true;
        }
        return false;
    }
}
