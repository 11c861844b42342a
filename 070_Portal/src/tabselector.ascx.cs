/*
 * Switches between a user's tabs (profile, change password, meetings, change email) and remembers
 * the choice in session "usertab". The meetings and change-email tabs are shown only when a "uid"
 * parameter is present. On first load the stored tab is restored, falling back to profile if that
 * tab is hidden. Every load then finds the user, by numeric uid or else by LOGON_USER as an email,
 * and hides the password and email tabs when that user has an Active Directory link. A registered
 * client script turns a clicked table row into navigation to that row's session details.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;
using System.Data.Entity;


    public partial class Controls_tabselector : System.Web.UI.UserControl
    {
        /// <summary>
        /// Ignores clicks on input elements and climbs at most two parents to reach the row, then
        /// reads the row's "mid" attribute; it calls nav and bbSetFrameSize on the parent window,
        /// so it only works inside that framed page.
        /// </summary>
        private readonly string _Script = @"<script type='text/javascript'>
            function itemclicked(param, event)
            {
                event = event || window.event;
                var target = event.srcElement || event.target;
                if (target.tagName == 'INPUT')
                    return;

                var tr = target;
                if (tr.tagName != 'TR')
                    tr = target.parentNode;

                if (tr.tagName != 'TR')
                    tr = target.parentNode.parentNode;

                var mid = tr.getAttribute('mid');
                var url = 'SessionDetails.aspx?mid=' + mid + '&prev=all';
                window.parent.nav('TabbedPanel', 'TabbedPanel_a_3');
                document.location.href = url;
                window.parent.bbSetFrameSize('TabbedPanel');
            }
         </script>";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Used only when uid does not parse as a number.
            string email = Request.Params["LOGON_USER"];
            
            string s = Request.Params["uid"];
            if(!String.IsNullOrEmpty(s))
            {
                divUserMeetings.Visible = true;
                divUserChangeEmail.Visible = false;
            }

            if(!Page.IsPostBack)
            {
                int tab = 0;
                object val = Session["usertab"];
                if(val != null)
                {
                    // A stored value that cannot be converted leaves the tab at 0.
                    try
                    {
                        tab = Convert.ToInt32(val);
                    }
                    catch
                    {
                    }
                }

                // Tabs 2 and 3 belong to divs that appear only with a uid; if the needed div is
                // hidden, both the local and the stored tab are reset to profile.
                if ((tab == 2) && (divUserMeetings.Visible == false))
                {
                    tab = 0;
                    Session["usertab"] = 0;
                }

                if ((tab == 3) && (divUserChangeEmail.Visible == false))
                {
                    tab = 0;
                    Session["usertab"] = 0;
                }

                SelectTab(tab);
            }

            //hide change password, email tab , if user is AD user. 
            using (StudioDbContext studioDb = StudioUtilities.CreateStudioDbContext())
            {
                int id;
                // TryParse fails for a null or non-numeric uid, which makes the lookup go by email
                // instead.
                bool isNumber = Int32.TryParse(s, out id);

                User user = isNumber
                                ? studioDb.Users.FirstOrDefault(u => u.UserID == id)
                                : studioDb.Users.FirstOrDefault(u => u.Email == email);

                // This runs on every request, after the tab restore above.
                if (user != null && user.ActiveDirectoryUser != null)
                {
                    //don't allow these options if AD user. 
                    changePasswordTab.Visible = false;
                    divUserChangePassword.Visible = false;
                    changeEmailTab.Visible = false;
                    divUserChangeEmail.Visible = false;
                }
            }
        }

        /// <summary>
        /// Each link stores its index and then selects it; index 2 is meetings and 3 is change
        /// email, which is not their visual order.
        /// </summary>
        protected void lnkUserData_Click(object sender, EventArgs e)
        {
            Session["usertab"] = 0;
            SelectTab(0);
        }
        protected void lnkUserChangePassword_Click(object sender, EventArgs e)
        {
            Session["usertab"] = 1;
            SelectTab(1);
        }
        protected void lnkUserChangeEmail_Click(object sender, EventArgs e)
        {
            Session["usertab"] = 3;
            SelectTab(3);
        }
        protected void lnkUserMeetings_Click(object sender, EventArgs e)
        {
            Session["usertab"] = 2;
            SelectTab(2);
        }

        /// <summary>
        /// Resets all four tabs to unselected and hides all four panels, then highlights one; an
        /// unknown index shows the profile.
        /// </summary>
        protected void SelectTab(int tabIndex)
        {
            divUserProfile.Attributes["class"] = "usertab_unsel";
            divUserChangePassword.Attributes["class"] = "usertab_unsel";
            divUserChangeEmail.Attributes["class"] = "usertab_unsel";
            divUserMeetings.Attributes["class"] = "usertab_unsel";

            panelUserProfile.Visible = false;
            panelUserChangePassword.Visible = false;
            panelUserChangeEmail.Visible = false;
            panelUserMeetings.Visible = false;

            switch (tabIndex)
            {
                case 0:
                    divUserProfile.Attributes["class"] = "usertab_sel";
                    panelUserProfile.Visible = true;
                    break;
                case 1:
                    divUserChangePassword.Attributes["class"] = "usertab_sel";
                    panelUserChangePassword.Visible = true;
                    break;
                case 3:
                    divUserChangeEmail.Attributes["class"] = "usertab_sel";
                    panelUserChangeEmail.Visible = true;
                    break;
                case 2:
                    divUserMeetings.Attributes["class"] = "usertab_sel";
                    panelUserMeetings.Visible = true;
                    break;
                default:
                    divUserProfile.Attributes["class"] = "usertab_sel";
                    panelUserProfile.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// The script is registered under one fixed key on the Page type, so it is emitted once per
        /// page even if the control appears more than once.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            Page.ClientScript.RegisterClientScriptBlock(typeof(System.Web.UI.Page), "selectItem.js", _Script);
        }
    }
