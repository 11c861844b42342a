/*
 * Reassigns a session to a new owner, who is found by email address through a web user control.
 * Clicking Apply resolves the email to a user ID, and then MigrateGroups does the work in one
 * database context. It sets the session owner and adds the new owner as an invited attendee if
 * they are not already one. For each group holding a permission on the session, it creates a
 * renamed copy owned by the new user, with the same members, and moves the group's permissions
 * onto that copy. The counts come back in MigrationInfo and are shown in the result labels;
 * failures are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using log4net;
using System.Reflection;


public partial class Controls_sessionreassignowner : UserControl
{
    private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    string m_sLocalTime = String.Empty;
    private string m_sSessionID;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The session ID comes from the "mid" request parameter on every load and is kept in a
        // field, because btnApply_Click runs later in the same postback and reads it from there.
        m_sSessionID = Request.Params["mid"];
        // Both labels are hidden on each load, so a result from an earlier postback is not shown
        // again.
        GoodResultLabel.Visible = false;
        BadResultLabel.Visible = false;
    }
    /// <summary>
    /// Returns the UserID of the first user whose email matches exactly, or -1 if there is none.
    /// The method opens and disposes its own context.
    /// </summary>
    public static int GetUserIDFromEmail(string email)
    {
        int userid = -1;
        using (StudioDbContext ctx = StudioUtilities.CreateStudioDbContext())
        {
            var foundUser =
                                (from u in ctx.Users
                                 where u.Email == email
                                 select u).FirstOrDefault();
            if (foundUser != null)
                userid = foundUser.UserID;
        }
        return userid;
    }

    /// <summary>
    /// A default instance has UserExists false and all counts zero, and ReplaceSessionOwner returns
    /// it unchanged when the email is unknown.
    /// </summary>
    public struct MigrationInfo
    {
        public bool UserExists;
        public int GroupsMigrated;
        public int MembersCopied;
        public int PermissionsMigrated;
    }

    public static MigrationInfo MigrateGroups(string SessionID, int newOwnerUserID)
    {
        MigrationInfo mi = new MigrationInfo();
        int sessionID = Convert.ToInt32(SessionID);
        List<int> affectedGroupIDs = new List<int>();

        using (StudioDbContext ctx = StudioUtilities.CreateStudioDbContext())
        {
            var sess = (from s in ctx.Sessions
                        where s.SessionID == sessionID
                        select s).FirstOrDefault();

            // get the list of groups that has trust to this session

            foreach (Mirilix.Studio.Data.EntityModel.GroupSessionPermission gsp in sess.GroupSessionPermissions)
            {
                // A group can hold several permission rows on one session, so each GroupID is
                // recorded once.
                if (!affectedGroupIDs.Contains(gsp.GroupID))
                    affectedGroupIDs.Add(gsp.GroupID);
            }
            var newuser = (from u in ctx.Users
                           where u.UserID == newOwnerUserID
                           select u).FirstOrDefault();

            // change the owner of the session
            sess.Owner = newuser; // do not change sess.CreatedBy


            // new session owner is not a member of the session, insert the member
            if (newuser != null)
            {
                // Membership is checked by user reference, not by name.
                if (!(sess.Attendees.Any(ss => ss.User == newuser)))
                {
                    // If another attendee already uses the new user's default name, that attendee
                    // is renamed and saved first, for example "Ann" becomes "Ann.1". The new
                    // attendee then gets the plain name.
                    Attendee a = sess.Attendees.FirstOrDefault(aa => aa.Name == newuser.DefaultName);
                    if (a != null)
                    {
                        a.Name = a.Name + ".1";
                        ctx.SaveChanges();
                    }
                    ctx.Attendees.Add(
                    new Attendee
                    {
                        Forgotten = false,
                        LastConnected = DateTime.UtcNow,
                        Name = newuser.DefaultName,
                        Session = sess,
                        Status = AttendeeStatus.Invited,
                        StatusMessage = String.Empty,
                        User = newuser
                    });
                }
            }

            // Members and permissions are loaded with the groups. ToList below fixes the set
            // before new groups are added to the context.
            var grps = ctx.Groups
                .Include("Members")
                .Include("GroupSessionPermissions")
                .Where(g => affectedGroupIDs.Contains(g.GroupID));

            foreach (Mirilix.Studio.Data.EntityModel.Group g in grps.ToList())
            {
                mi.GroupsMigrated++;                              // count groups migrated
                // The original group is left in place with its members, but every one of its
                // permissions is removed below. This includes permissions on other sessions, not
                // only this one.
                Mirilix.Studio.Data.EntityModel.Group newgrp = new Mirilix.Studio.Data.EntityModel.Group();
                foreach (User u in g.Members)  // copy members
                    newgrp.Members.Add(u);
                mi.MembersCopied += newgrp.Members.Count();   // count members copied

                string migratedname = "";
                int index = 0;
                try
                {
                    // Picks up an earlier migration index, so "Migrated #2 Sales" gives index 2
                    // and base name "Sales". For a name without the prefix the inner match is
                    // empty and Int32.Parse throws, so the catch uses the whole name and index
                    // stays 0.
                    index = Int32.Parse(Regex.Match(Regex.Match(g.Name, "Migrated #\\d+").Value, @"\d+").Value);
                    migratedname = Regex.Match(g.Name, "(?<=Migrated #\\d+ ).*").Value;
                }
                catch
                {
                    migratedname = g.Name;
                }

                string name = g.Name;
                // The loop runs at least once because the original name exists. "Sales" becomes
                // "Migrated #1 Sales", and "Migrated #2 Sales" becomes "Migrated #3 Sales" unless
                // that name is taken.
                while (ctx.Groups.Any(gg => gg.Name == name))
                {
                    index++;
                    name = String.Format("Migrated #{0} {1}", index, migratedname);
                }
                


                newgrp.Name = name;             // new target group name
                newgrp.Owner = newuser;         // change the group owner

                // copy permissions
                foreach (Mirilix.Studio.Data.EntityModel.GroupSessionPermission ogsp in g.GroupSessionPermissions.ToList())
                {
                    // remove from old group
                    ctx.GroupSessionPermissions.Remove(ogsp);
                    // The copy keeps the session, type and allow flag. It is tied to the new group
                    // through the collection rather than a GroupID.
                    Mirilix.Studio.Data.EntityModel.GroupSessionPermission gsp = new Mirilix.Studio.Data.EntityModel.GroupSessionPermission();
                    gsp.SessionID = ogsp.SessionID;
                    gsp.PermissionType = ogsp.PermissionType;
                    gsp.Allow = ogsp.Allow;
                    newgrp.GroupSessionPermissions.Add(gsp);
                }
                mi.PermissionsMigrated += newgrp.GroupSessionPermissions.Count();   // count permissions copied
                ctx.Groups.Add(newgrp);
            }
            // One save commits the owner change, the new attendee, the new groups and the removed
            // permissions together.
            ctx.SaveChanges();
        }
        return mi;
    }

    public static MigrationInfo ReplaceSessionOwner(string SessionID, string newOwnerEmail)
    {
        int newuserID = GetUserIDFromEmail(newOwnerEmail);
        if (newuserID == -1)
        {
            return new MigrationInfo();
        }

        var mi = MigrateGroups(SessionID, newuserID);
        // MigrateGroups never sets UserExists, so it is set here once the user has been found.
        mi.UserExists = true;

        return mi;
    }

    protected void btnApply_Click(object sender, EventArgs e)
    {
        try
        {
            MigrationInfo mi = ReplaceSessionOwner(m_sSessionID, txtNewOwnerEmail.Text);
            if (mi.UserExists)
            {
                GoodResultLabel.Text = String.Format("Successfully changed session owner. Migrated {0} groups containing {1} members and {2} session permissions.", mi.GroupsMigrated, mi.MembersCopied, mi.PermissionsMigrated);
                GoodResultLabel.Visible = true;
                BadResultLabel.Visible = false;
            }
            else
            {
                // The entered email is HTML-encoded before being echoed into the page.
                BadResultLabel.Text = String.Format("Unable to find a user with email address '{0}'.", HttpUtility.HtmlEncode(txtNewOwnerEmail.Text));
                BadResultLabel.Visible = true;
                GoodResultLabel.Visible = false;
            }

        }
        catch (Exception ex)
        {
            BadResultLabel.Text = String.Format("An error occured while trying to change session owner. ");
            BadResultLabel.Visible = true;
            GoodResultLabel.Visible = false;
            // Exception details go only to the log, and the user sees the generic message.
            log.Error("An error occured while trying to change session owner. ", ex);
        }

    }
}
