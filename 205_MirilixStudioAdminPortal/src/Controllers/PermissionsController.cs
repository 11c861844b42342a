/*
 * Serves the admin portal's permission screen, where each row grants a domain and user type studio
 * access, project creation and session creation. Every action first calls IsAdmin, which reads the
 * request's auth cookie through a lazily created AuthorizationManager, and answers non-admins with
 * a redirect, partial view or JSON reply that tells an expired session apart from a plain refusal.
 * Grid edits go through ValidatePermissions, which writes per-row errors into ModelState before
 * SettingsManager stores anything. Single-cell updates and removals reply with JSON objects of
 * result, expired and message.
 */
using Mirilix.Studio.AdminPortal.Core;
using Mirilix.Studio.AdminPortal.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using log4net;

namespace Mirilix.Studio.AdminPortal.Controllers
{
    public class PermissionsController : Controller
    {
        /// <summary>
        /// Backing field for the lazy property below; it stays null until an action first checks
        /// the caller's rights.
        /// </summary>
        private AuthorizationManager m_oAuthorizationManager;
        /// <summary>
        /// Creates the manager on first use and reuses that same object for the rest of this
        /// controller instance's life.
        /// </summary>
        public AuthorizationManager AuthorizationManager
        {
            get
            {
                return m_oAuthorizationManager ?? (m_oAuthorizationManager = new AuthorizationManager());
            }
        }
        /// <summary>
        /// Shows the full permission grid to admins only; a caller whose session has expired goes
        /// to /Default.aspx, and any other non-admin goes to /Main.aspx.
        /// </summary>
        public ActionResult Index()
        {
            bool bExpired;
            if (IsAdmin(out bExpired))
            {
                SettingsManager oSettingsManager = new SettingsManager();
                PermissionModel oModel = oSettingsManager.GetPermissions();
                return View(oModel);
            }
            else
            {
                // bExpired is set only when a Cookie header was present, so a request with no
                // cookie at all is sent to /Main.aspx, not /Default.aspx.
                if (bExpired)
                {
                    return Redirect("/Default.aspx");
                }
                else
                {
                    return Redirect("/Main.aspx");
                }
            }
        }

        /// <summary>
        /// Takes the whole grid as posted; MVC model binding fills model.Permissions from fields
        /// named like Permissions[0].Domain, the same names ValidatePermissions uses for its
        /// errors.
        /// </summary>
        [ValidateAntiForgeryToken]
        [HttpPost]
        public PartialViewResult AddPermissions(PermissionModel model)
        {
            bool bExpired = false;
            if (IsAdmin(out bExpired))
            {
                SettingsManager oSettingsManager = new SettingsManager();

                // Runs before the IsValid check because it is the step that adds the duplicate and
                // empty-domain errors to ModelState.
                ValidatePermissions(model);

                if (ModelState.IsValid)
                {
                    oSettingsManager.UpdateDefaultPermissions(model);
                    // After saving, the model is read back so the grid shows what was stored; on
                    // invalid input the posted model is returned unchanged so each error appears
                    // beside its row.
                    model = oSettingsManager.GetPermissions();
                }
                return PartialView("_PermissionGridPartial", model);
            }
            else
            {
                // The partial view is chosen from the flag set by IsAdmin: an expired session gets
                // the timed-out view, any other refusal gets the unauthorized view.
                return bExpired
                    ? PartialView("_SessionTimedOut")
                    : PartialView("_UnauthorizedAccess");
            }
        }

        /// <summary>
        /// Adds one row: it is appended to a freshly loaded grid so the new row is checked against
        /// every stored row before anything is saved.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public PartialViewResult AddPermission(string domain, string userType, bool studioAccess, bool createProject, bool createSession)
        {
            bool bExpired = false;
            if (IsAdmin(out bExpired))
            {
                SettingsManager oSettingsManager = new SettingsManager();
                PermissionModel oModel = oSettingsManager.GetPermissions();
                // The studioAccess argument is stored in the ServerAccess property.
                oModel.Permissions.Add(new Permission
                {
                    Domain = domain,
                    UserType = userType,
                    ServerAccess = studioAccess,
                    CreateProject = createProject,
                    CreateSession = createSession
                });

                ValidatePermissions(oModel);

                if (ModelState.IsValid)
                {
                    // Only this single row is persisted; the rest of oModel was just read from
                    // storage.
                    oSettingsManager.AddPermission(domain, userType, studioAccess, createProject, createSession);
                }
                // The grid that is returned includes the new row even when validation failed, so
                // its error message can be shown against it.
                return PartialView("_PermissionGridPartial", oModel);

            }
            else
            {
                return bExpired ? PartialView("_SessionTimedOut") : PartialView("_UnauthorizedAccess");
            }
        }

        /// <summary>
        /// Changes one flag of an existing row; permissionType must be a name of
        /// Models.PermissionType, and the reply is JSON with result, expired and message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult UpdatePermission(string domain, string userType, string permissionType, bool permissionValue)
        {
            bool bExpired = false;
            if (IsAdmin(out bExpired))
            {
                SettingsManager oSettingsManager = new SettingsManager();
                Models.PermissionType e;
                // Enum.TryParse here is case-sensitive, so "createproject" fails where a name in
                // the enum's own casing parses. An empty domain or user type fails too and falls
                // through to the generic failure reply.
                if (Enum.TryParse(permissionType, out e) && !string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(userType))
                {
                    try
                    {
                        oSettingsManager.UpdatePermission(domain, userType, e, permissionValue);
                        return Json(new
                        {
                            result = true,
                            expired = false,
                            message = "Permission updated successfully."
                        });


                    }
                    catch (Exception caught)
                    {
                        log.Error(caught);

                        // This reply has result false; the message reports the error.
                        return Json(new
                        {
                            result = false,
                            expired = false,
                            message = "Permission failed to update. An error was encountered, please check the error log."
                        });
                    }
                }
                // Reached when the type name does not parse or domain or userType is empty;
                // nothing is stored in that case.
                return Json(new
                {
                    result = false,
                    expired = false,
                    message = "Permission failed to update. Please try again."
                });
            }
            else
            {
                // The client can read expired to tell a timed-out session, whose message holds a
                // re-login link, from a refusal with an empty message.
                return bExpired ? Json(new {
                    expired = true,
                    result = false,
                    message = "<p><span class='glyphicon glyphicon-exclamation-sign' style='color: indianred;' title='Session Expired'></span> Your session has expired. Click <a href='javascript:if (self != top) { window.parent.__doPostBack(\"lnkLogout\",\"\"); }'>here</a> to log in.</p>"
                }) : Json(new {
                    expired = false,
                    result = false,
                    message = ""
                });
            }
        }

        /// <summary>
        /// Deletes the row for this domain and user type and replies with the same JSON shape as
        /// UpdatePermission.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult RemovePermission(string domain, string userType)
        {
            bool bExpired = false;
            if (IsAdmin(out bExpired))
            {
                try
                {
                    SettingsManager oSettingsManager = new SettingsManager();
                    oSettingsManager.RemovePermission(domain, userType);

                    PermissionModel oModel = oSettingsManager.GetPermissions(); 
                    return Json(new
                    {
                        result = true,
                        expired = false,
                        message = "Permission updated successfully."
                    });

                }
                catch(Exception caught)
                {
                    log.Error(caught);

                    // As in UpdatePermission, a failure returns result false with an error
                    // message.
                    return Json(new
                    {
                        result = false,
                        expired = false,
                        message = "Permission failed to update. An error was encountered, please check the Admin Portal error log."
                    });
                }
            }
            // As in UpdatePermission, the expired reply sets expired true and result false.
            return bExpired ? Json(new {
                expired = true,
                result = false,
                message = "<p><span class='glyphicon glyphicon-exclamation-sign' style='color: indianred;' title='Session Expired'></span> Your session has expired. Click <a href='javascript:if (self != top) { window.parent.__doPostBack(\"lnkLogout\",\"\"); }'>here</a> to log in.</p>"
            }) : Json(new {
                expired = false,
                result = false,
                message = ""
            });
        }

        /// <summary>
        /// Walks the rows in order, adding each new domain and user type key to a dictionary so a
        /// later row with the same key gets an error. For example, with rows 0 and 2 both "corp"
        /// plus "Admin", only row 2 is flagged, under Permissions[2].Domain.
        /// </summary>
        private void ValidatePermissions(PermissionModel model)
        {
            List<Permission> oPermissions = model.Permissions;
            Dictionary<string, Permission> oHashtable = new Dictionary<string, Permission>();
            for (int i = 0; i < oPermissions.Count; i++)
            {
                // The key is the plain concatenation of domain and user type, so the same domain
                // may appear once for each user type.
                string sUserKey = oPermissions[i].Domain + oPermissions[i].UserType;
                // The error key names the row's Domain field, which ties the message to that row's
                // domain input in the grid.
                string sKey = "Permissions[" + i + "].Domain";

                //check that there is no entry which already exists for this domain.
                if (oHashtable.ContainsKey(sUserKey))
                {
                    string sError = "An entry with this domain name already exists. There can only be one set of permissions for each domain.";
                    ModelState.AddModelError(sKey, sError);
                }
                else if (string.IsNullOrEmpty(oPermissions[i].Domain))
                {
                    string sError = "The domain field cannot be empty.";
                    ModelState.AddModelError(sKey, sError);
                }
                else
                {
                    // A row marked for deletion is not recorded, so a later row with the same key
                    // is not flagged as a duplicate of it. The marked row itself is still checked
                    // against earlier rows.
                    if (!oPermissions[i].MarkForDeletion)
                    {
                        oHashtable.Add(sUserKey, oPermissions[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the Cookie header yields a user name that AuthorizationManager
        /// accepts as an admin; expired reports the expiry that the cookie check found.
        /// </summary>
        private bool IsAdmin(out bool expired)
        {
            var isAdmin = false;
            expired = false;
            // With no Cookie header, both isAdmin and expired stay false.
            if (HttpContext.Request.Headers.AllKeys.Contains("Cookie"))
            {
                var cookie = HttpContext.Request.Headers["Cookie"];
                var userId = string.Empty;
                // The whole raw Cookie header string is passed, not a single named cookie; userId
                // and expired come back through out parameters.
                var userName = AuthorizationManager.GetUserFromAuthCookie(cookie, out userId, out expired);
                if (!string.IsNullOrEmpty(userName))
                {
                    isAdmin = AuthorizationManager.IsAdmin(userName, userId);
                }
            }
            return isAdmin;
        }

        /// <summary>
        /// A single logger shared by all instances, named after this controller's type, used by the
        /// catch blocks in UpdatePermission and RemovePermission.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
