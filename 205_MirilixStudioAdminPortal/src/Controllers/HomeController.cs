/*
 * Runs the admin portal's user-management screens, where directory (domain) users are paired, or
 * mapped, with Studio accounts. Every action calls IsAdmin before it touches user data. IsAdmin
 * reads the Cookie header through AuthorizationManager. A caller who is not an admin gets a
 * session-expired result if the cookie reports expiry and an unauthorized result otherwise,
 * returned as a redirect, a partial view or JSON depending on the action. For authorized requests
 * the actions build a UserGridModel whose PagingModel carries the filter, page and sort.
 * GetUserGrid turns that model into a fresh page from UserAccountManager for the active filter.
 * Edits posted from the grid go through BatchProcessChanges, which creates, maps and remaps users
 * and then redraws either the whole grid or a one-user grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Mvc;
using log4net;
using Mirilix.Studio.AdminPortal.Models;
using Mirilix.Studio.AdminPortal.Core;
using System.Net.Mail;
using System.Globalization;

namespace Mirilix.Studio.AdminPortal.Controllers
{
    public class HomeController : Controller
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// GetUserAgentFromHttpRequest appends this after the browser's own user agent, so the
        /// agent string handed to BatchCreateUsers names both the browser and this portal.
        /// </summary>
        private static readonly string DefaultStudioUserAgent = "Mirilix-Studio/2.0";
        /// <summary>
        /// JSON and autocomplete endpoints return this message in place of data whenever IsAdmin
        /// reports an expired session.
        /// </summary>
        private static readonly string sessionExpiredErrorMessage = "Session has expired. Please log in again to perform this operation.";
        /// <summary>
        /// Used when UserAccountManager.UnmapUser returns false, either as a JSON error field or as
        /// a model error on the grid row of the user who stayed mapped.
        /// </summary>
        private static readonly string adminUserCannotBeUnmappedErrorMessage = "This user is an administrator that cannot be unmapped without causing a system lockout. Please map another administrator account before unmapping this user.";

        /// <summary>
        /// These backing fields stay null until the matching property below is first read, and the
        /// rest of the class reaches the managers only through those properties.
        /// </summary>
        private UserAccountManager m_oUserAccountManager;
        private AuthorizationManager m_oAuthorizationManager;

        /// <summary>
        /// Creates the manager on first read and returns the same instance for the rest of this
        /// controller object's life, so repeated IsAdmin calls within one action share it.
        /// </summary>
        public AuthorizationManager AuthorizationManager
        {
            get
            {
                if (m_oAuthorizationManager == null)
                    m_oAuthorizationManager = new AuthorizationManager();
                return m_oAuthorizationManager;
            }
        }

        /// <summary>
        /// Lazily created the same way as AuthorizationManager; every grid, mapping and search call
        /// in this controller goes through this single instance.
        /// </summary>
        public UserAccountManager UserAccountManager
        {
            get
            {
                if (m_oUserAccountManager == null)
                    m_oUserAccountManager = new UserAccountManager();
                return m_oUserAccountManager;
            }
        }

        /// <summary>
        /// Landing grid of all authorized domain users. Query values default to page index 0,
        /// displayed page 1, 25 rows and display name ascending, so a bare request shows the first
        /// page.
        /// </summary>
        public ActionResult Index(int pageNumber = 0, int displayedPageNumber = 1, int pageSize = 25, string sortKey = "displayName", bool sortAscending = true)
        {
            ViewBag.ControllerName = "Home";
            ViewBag.ActionName = "Index";

            bool expired;
            if (this.IsAdmin(out expired))
            {
                // The user grid needs directory integration, so until it is configured the admin
                // is sent to the Settings controller instead.
                if (UserAccountManager.AdIntegrationConfigured())
                {
                    // The domain query's TotalCount becomes ApproximateTotal, and FilterMode is
                    // fixed to AllUsers for this entry point.
                    var resultPage = GetAllUsersByPage(pageNumber, pageSize, sortKey, sortAscending);
                    var model = new UserGridModel
                    {
                        MappedUsers = resultPage.Items,
                        PageModel = new PagingModel()
                        {
                            ApproximateTotal = resultPage.TotalCount,
                            DisplayedPageNumber = displayedPageNumber,
                            PageNumber = pageNumber,
                            PageSize = pageSize,
                            SortKey = sortKey,
                            SortAscending = sortAscending,
                            FilterMode = UserFilterEnu.AllUsers
                        }
                    };
                    return View("Index", model);
                }
                else
                {
                    return RedirectToAction("Index", "Settings");
                }
            }
            else if (expired)
                return Redirect("/Default.aspx");

            // Reached when the caller is neither an admin nor expired, for example a signed-in
            // non-admin or a request with no Cookie header. Expired sessions were already sent to
            // /Default.aspx above.
            return Redirect("/Main.aspx");
        }

        /// <summary>
        /// Opens the grid on the first page of the filter named by the to value, with 25 rows
        /// sorted by display name. An unrecognized value matches no case, so the empty ResultPage
        /// and the default PagingModel are rendered.
        /// </summary>
        [HttpGet]
        public ActionResult RedirectTo(string to)
        {
            bool expired;
            if (this.IsAdmin(out expired))
            {
                var mappedUserDtos = new ResultPage<MappedUserDto>();
                var pagingModel = new PagingModel();
                switch (to)
                {
                    case "MappedUsers":
                        mappedUserDtos = UserAccountManager.GetMappedUsersByPage(0, 25, true);
                        pagingModel.FilterMode = UserFilterEnu.MappedUsers;
                        break;
                    case "UnmappedStudioUsers":
                        mappedUserDtos = UserAccountManager.GetUnmappedStudioUsersByPage(0, 25, true);
                        pagingModel.FilterMode = UserFilterEnu.UnmappedStudioUsers;
                        break;
                    case "UnmappedDomainUsers":
                        // Unmapped domain users are paged by offset rather than page index, and
                        // the first offset is 1. The next and previous offsets that come back are
                        // stored on an OffsetPagingModel.
                        mappedUserDtos = GetUnmappedDomainUsersByOffset(1, 25);
                        pagingModel = new OffsetPagingModel()
                        {
                            NextPageNumber = mappedUserDtos.NextOffset,
                            PreviousPageNumber = mappedUserDtos.PreviousOffset
                        };
                        // FilterMode must be set on the new object, because reassigning
                        // pagingModel discarded the instance created before the switch.
                        pagingModel.FilterMode = UserFilterEnu.UnmappedDomainUsers;
                        break;
                }
                // These shared settings are applied after the switch so they land on whichever
                // PagingModel the chosen case produced, including the OffsetPagingModel.
                pagingModel.ApproximateTotal = mappedUserDtos.TotalCount;
                pagingModel.DisplayedPageNumber = 1;
                pagingModel.PageNumber = 0;
                pagingModel.PageSize = 25;
                pagingModel.SortAscending = true;
                pagingModel.SortKey = "displayName";
                var model = new UserGridModel { PageModel = pagingModel, MappedUsers = mappedUserDtos.Items };
                return View("Index", model);
            }
            else if (expired)
                return Redirect("/Default.aspx");

            return Redirect("/Main.aspx");
        }

        /// <summary>
        /// Pager endpoint. It builds a skeleton model from query values and lets GetUserGrid fetch
        /// the rows, so the ApproximateTotal of 0 and the null MappedUsers are replaced before
        /// anything is rendered. getNextPage only affects the offset-paged unmapped domain users.
        /// </summary>
        [HttpGet]
        public PartialViewResult ChangePage(int displayedPageNumber, bool getNextPage, int pageNumber, int pageSize, string sortKey, bool sortAscending, string filterMode)
        {
            bool expired;
            if (this.IsAdmin(out expired))
            {
                UserFilterEnu filterValue;
                // The parse ignores case, so "mappedusers" yields MappedUsers. A missing or
                // unknown value falls back to AllUsers, which GetUserGrid serves through its
                // default branch.
                var success = Enum.TryParse<UserFilterEnu>(filterMode, true, out filterValue);
                if (!success)
                    filterValue = UserFilterEnu.AllUsers;
                var pagingModel = new PagingModel()
                {
                    ApproximateTotal = 0,
                    DisplayedPageNumber = displayedPageNumber,
                    FilterMode = filterValue,
                    PageNumber = pageNumber,
                    PageSize = pageSize,
                    SortAscending = sortAscending,
                    SortKey = sortKey
                };
                var model = new UserGridModel
                {
                    MappedUsers = null,
                    PageModel = pagingModel
                };
                return GetUserGrid(model, false, getNextPage);
            }
            else if (expired)
                return PartialView("_SessionTimedOut");

            return PartialView("_UnauthorizedAccess");
        }

        /// <summary>
        /// Single POST target for the grid form. If UpdateFilteringOptions is set, the posted
        /// filter or sort is applied. Otherwise the posted rows are treated as edits and passed to
        /// BatchProcessChanges.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public PartialViewResult UpdateGrid(UserGridModel userGridModel)
        {
            bool expired;
            PartialViewResult result = null;
            if (this.IsAdmin(out expired))
            {
                if (userGridModel.UpdateFilteringOptions)
                {
                    // resetPaging is true here, so any filter or sort change starts again from the
                    // first page: index 0 and displayed page 1, or offset 1 for unmapped domain
                    // users.
                    result = GetUserGrid(userGridModel, true);
                }
                else
                {
                    result = BatchProcessChanges(userGridModel);
                }
            }
            else if (expired)
                return PartialView("_SessionTimedOut");
            else
                return PartialView("_UnauthorizedAccess");

            return result;
        }

        /// <summary>
        /// Form target for the unmapped Studio users view. A filter change is forwarded to
        /// UpdateGrid, which checks IsAdmin again and renders whichever view fits the new filter.
        /// Otherwise the rows the admin paired with a domain user are mapped and the list is
        /// reloaded.
        /// </summary>
        [HttpPost, ValidateAntiForgeryToken]
        public PartialViewResult UpdateUnmappedStudioGrid(UserGridModel userGridModel)
        {
            bool expired;
            if (this.IsAdmin(out expired))
            {
                if (userGridModel.UpdateFilteringOptions)
                {
                    // Clearing ModelState before delegating stops MVC's HTML helpers from showing
                    // posted field values in place of the freshly loaded rows.
                    ModelState.Clear();
                    return UpdateGrid(userGridModel);
                }
                else
                {
                    var model = userGridModel;
                    var pagingModel = userGridModel.PageModel;
                    // A row counts as a mapping only when a domain user with a display name was
                    // chosen for it. Blank rows are ignored, so posting an untouched page maps
                    // nothing.
                    var usersForMapping = userGridModel.MappedUsers
                            .Where(user => user.DomainUser != null && !String.IsNullOrEmpty(user.DomainUser.DisplayName))
                            .ToList();
                    // When nothing was selected, no mapping or reload happens and the posted model
                    // itself is rendered back.
                    if (usersForMapping.Count > 0)
                    {
                        UserAccountManager.BatchMapUsers(usersForMapping);
                        // After mapping, the list is reloaded from page 0, keeping the posted page
                        // size, filter, sort key and direction, and picking up a fresh total.
                        var resultPage = UserAccountManager.GetUnmappedStudioUsersByPage(0, pagingModel.PageSize, pagingModel.SortAscending);
                        model = new UserGridModel
                        {
                            MappedUsers = resultPage.Items,
                            PageModel = new PagingModel()
                            {
                                FilterMode = pagingModel.FilterMode,
                                DisplayedPageNumber = 1,
                                PageSize = pagingModel.PageSize,
                                PageNumber = 0,
                                SortAscending = pagingModel.SortAscending,
                                SortKey = pagingModel.SortKey,
                                ApproximateTotal = resultPage.TotalCount
                            }
                        };
                    }
                    // ModelState is cleared so rendered rows come from the model, not from form
                    // values posted for whatever rows were at the same positions before.
                    ModelState.Clear();
                    return PartialView("_UnmappedStudioUsers", model);
                }
            }
            else if (expired)
                return PartialView("_SessionTimedOut");

            return PartialView("_UnauthorizedAccess");
        }

        /// <summary>
        /// Builds a one-row grid for a single domain user whose identifiers arrive as query values.
        /// BatchProcessChanges also calls it directly to redraw a one-user edit. If
        /// domainGuidString is not a valid GUID, MappedUsers is never assigned and the view gets a
        /// paging model with no rows.
        /// </summary>
        [HttpGet, ActionName("SingleUserGrid")]
        public PartialViewResult GetUserGridSingle(string domainGuidString, string domainEmail, string displayName, string samAccountName, string ntAccountName, string userPrincipalName)
        {
            bool expired;
            if (this.IsAdmin(out expired))
            {
                // manually create a usergridmodel based on just the guid and email
                var model = new UserGridModel
                {
                    PageModel = new PagingModel()
                    {
                        ApproximateTotal = 1,
                        DisplayedPageNumber = 1,
                        PageNumber = 1,
                        PageSize = 25,
                        SortKey = "displayName",
                        SortAscending = true,
                        FilterMode = UserFilterEnu.Unspecified
                    }
                };
                Guid guid;
                bool success = Guid.TryParse(domainGuidString, out guid);
                if (success)
                {
                    var mappedUser = new MappedUserDto{
                        DomainUser = new DomainUserDto
                        {
                            DisplayName = displayName,
                            DomainEmail = domainEmail,
                            UserGuid = guid,
                            NTAccountName = ntAccountName,
                            SamAccountName = samAccountName,
                            UserPrincipalName = userPrincipalName
                        }
                    };
                    var userList = new List<MappedUserDto>();

                    // add a studio entry and mapped login to the user grid model if the user already exists
                    MappedUserDto studioUserDto = null;
                    // GetUserFromGuid fills studioUserDto through ref and returns whether this
                    // domain user already has a Studio mapping. Only then is the Studio user
                    // copied in, the row marked as mapped and CreateNewUser cleared, so a later
                    // batch post does not create the account again.
                    var mapped = UserAccountManager.GetUserFromGuid(guid, ref studioUserDto);
                    if (mapped)
                    {
                        mappedUser.StudioUser = studioUserDto.StudioUser;
                        mappedUser.IsUserMapped = true;
                        mappedUser.CreateNewUser = false;
                    }
                    userList.Add(mappedUser);
                    model.MappedUsers = userList;
                }
                return PartialView("_UserGridPartial", model);
            }
            else if (expired)
                return PartialView("_SessionTimedOut");

            return PartialView("_UnauthorizedAccess");
        }

        /// <summary>
        /// Answers an email check with isValidUserEmail, echoing userGuid and email back alongside
        /// the answer. Expired and unauthorized callers both receive false with the same fields.
        /// </summary>
        [ActionName("IsValidUserEmail")]
        public JsonResult IsValidUserEmail(string email, string userGuid)
        {
            bool expired;
            if (this.IsAdmin(out expired))
            {
                // The string must parse as a mail address first. Because of &&, IsUserMappable is
                // never called for malformed input.
                var isValid = IsValidEmailAddress(email) && UserAccountManager.IsUserMappable(email);
                var result = new {
                    isValidUserEmail = isValid,
                    userGuid = userGuid,
                    email = email
                };
                return Json(result, JsonRequestBehavior.AllowGet);
            } else if (expired)
            {
                var result = new
                {
                    isValidUserEmail = false,
                    userGuid = userGuid,
                    email = email
                };
                return Json(result, JsonRequestBehavior.AllowGet);
            } else {
                var result = new
                {
                    isValidUserEmail = false,
                    userGuid = userGuid,
                    email = email
                };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Email autocomplete for unmapped Studio users, published under the same action name as
        /// GetUnmappedStudioUsersByEmail below. This version has no verb attribute and no minimum
        /// term length.
        /// </summary>
        [ActionName("GetUnmappedUsersByEmail")]
        public ActionResult GetUnmappedStudioUsersByPartialMatch(string term)
        {
            bool expired;
            var suggestedEmails = new List<SuggestedEmailsDto>();
            if (this.IsAdmin(out expired))
            {
                suggestedEmails.AddRange(UserAccountManager.GetUnmappedUsersByEmail(term, true));
            } else if (expired)
            {
                suggestedEmails.Clear();
                // For an expired session, the only suggestion returned carries the expiry message
                // as both its label and its value.
                suggestedEmails.Add(new SuggestedEmailsDto { id = 0, label = sessionExpiredErrorMessage, value = sessionExpiredErrorMessage });
            } else
            {
                suggestedEmails.Clear();
            }
            return Json(suggestedEmails, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The GUID is parsed before the admin check, but the parse result matters only for admins,
        /// for whom a malformed value becomes an HTTP 400. Non-admins get the expiry object or an
        /// empty JSON object whatever they sent.
        /// </summary>
        [ActionName("UnmapUser")]
        public JsonResult UnmapUser(string userGuid)
        {
            Guid guid;
            var success = Guid.TryParse(userGuid, out guid);
            
            bool expired;
            if (this.IsAdmin(out expired))
            {
                if (success)
                {
                    // A false result is answered with the administrator-lockout message in place
                    // of the GUID.
                    var userUnmapped = UserAccountManager.UnmapUser(guid);

                    if (userUnmapped)
                        return Json(new { userGuid = userGuid }, JsonRequestBehavior.AllowGet);
                    else
                        return Json(new { error = adminUserCannotBeUnmappedErrorMessage }, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    throw new HttpException(400, "The url parameter userGuid did not represent a valid guid");
                }
            }
            else if (expired)
            {
                // expired = true lets the caller tell this reply apart from the lockout reply,
                // since both carry an error field.
                return Json(new { userGuid = userGuid, expired = true, error = sessionExpiredErrorMessage }, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(new { }, JsonRequestBehavior.AllowGet)
                ;
            }
        }

        /// <summary>
        /// Published as UnmapUserWithRefresh. It unmaps the user and then returns the first page of
        /// mapped users as the grid partial, sorted by display name ascending, with pageSize
        /// keeping the admin's current page size.
        /// </summary>
        [ActionName("UnmapUserWithRefresh")]
        public PartialViewResult UnmapUser(string userGuid, int pageSize)
        {
            Guid guid;
            var success = Guid.TryParse(userGuid, out guid);
            bool expired;
            if (this.IsAdmin(out expired))
            {
                if (success)
                {
                    var userUnmapped = UserAccountManager.UnmapUser(guid);

                    // The page is reloaded whether or not the unmap succeeded, so the grid shows
                    // the mappings as they stand after the attempt.
                    var resultPage = UserAccountManager.GetMappedUsersByPage(0, pageSize, true);
                    var model = new UserGridModel()
                    {
                        MappedUsers = resultPage.Items,
                        PageModel = new PagingModel()
                        {
                            ApproximateTotal = resultPage.TotalCount,
                            DisplayedPageNumber = 1,
                            FilterMode = UserFilterEnu.MappedUsers,
                            PageNumber = 0,
                            PageSize = pageSize,
                            SortAscending = true,
                            SortKey = "displayName"
                        }
                    };
                    // A refused unmap becomes a model error keyed by the row's field path. For
                    // example, a user at index 3 gets "MappedUsers[3].DomainUser.UserGuid". If the
                    // user is not on the reloaded first page, no error is added.
                    if(!userUnmapped)
                    {
                        string listPath = string.Empty;
                        var foundUser = model.MappedUsers.FirstOrDefault(u => u.DomainUser.UserGuid.ToString() == userGuid);
                        if (foundUser != null)
                        {
                            // model.MappedUsers was assigned resultPage.Items, so IndexOf finds
                            // the same object and gives its position in the rendered grid.
                            var foundUserIndex = resultPage.Items.IndexOf(foundUser);
                            listPath = "MappedUsers[" + foundUserIndex + "].DomainUser.UserGuid";
                            this.ModelState.AddModelError(listPath, adminUserCannotBeUnmappedErrorMessage);
                        }    
                    }
                    return PartialView("_UserGridPartial", model);
                }
                else
                {
                    throw new HttpException(400, "The url parameter userGuid did not represent a valid guid");
                }
            } else if (expired)
                return PartialView("_SessionTimedOut");

            return PartialView("_UnauthorizedAccess");
        }

        /// <summary>
        /// GET variant of the email autocomplete for unmapped Studio users.
        /// </summary>
        [HttpGet, ActionName("GetUnmappedUsersByEmail")]
        public JsonResult GetUnmappedStudioUsersByEmail(string term)
        {
            bool expired;
            var suggestedEmails = new List<SuggestedEmailsDto>();
            if (this.IsAdmin(out expired))
            {
                // Terms shorter than two characters skip the query and return an empty list, so
                // "a" gives [] while "ab" is searched.
                if (!(term.Length < 2))
                    suggestedEmails.AddRange(UserAccountManager.GetUnmappedUsersByEmail(term, true));
            } else if (expired)
            {
                suggestedEmails.Clear();
                suggestedEmails.Add(new SuggestedEmailsDto { id = 0, label = sessionExpiredErrorMessage, value = sessionExpiredErrorMessage });
            } else
            {
                suggestedEmails.Clear();
            }
            
            return Json(suggestedEmails, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Autocomplete over all directory users. Each suggestion carries the same identifiers
        /// GetUserGridSingle takes as parameters, and its label is the display name followed by the
        /// domain email in parentheses.
        /// </summary>
        [HttpGet, ActionName("FindMatchingDomainUsers")]
        public JsonResult FindMatchingDomainUsers(string term)
        {
            bool expired;
            var mightBeEmail = IsValidEmailAddress(term);
            var suggestions = new List<SuggestedDomainUsersDto>();
            
            if (this.IsAdmin(out expired))
            {
                var matchingDomainUsers = UserAccountManager.FindMatchingUsers(term);
                foreach (var user in matchingDomainUsers)
                {
                    var label = user.DisplayName + " (" + user.DomainEmail + ")";
                    suggestions.Add(new SuggestedDomainUsersDto
                    {
                        label = label,
                        DisplayName = user.DisplayName,
                        DomainEmail = user.DomainEmail,
                        Guid = user.UserGuid.ToString(),
                        NTAccountName = user.NTAccountName,
                        SamAccountName = user.SamAccountName,
                        UserPrincipalName = user.UserPrincipalName
                    });
                }
            } 
            // This is checked separately from the admin result. Whenever expired is set, any
            // suggestions are discarded and replaced by one entry holding the expiry message with
            // empty fields. A non-expired non-admin gets an empty list.
            if (expired)
            {
                suggestions.Clear();
                suggestions.Add(new SuggestedDomainUsersDto
                {
                    label = sessionExpiredErrorMessage,
                    DisplayName = String.Empty,
                    DomainEmail = String.Empty,
                    Guid = String.Empty,
                    NTAccountName = String.Empty,
                    SamAccountName = String.Empty,
                    UserPrincipalName = String.Empty
                });
            }

            return Json(suggestions, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same suggestion shape as FindMatchingDomainUsers, but the search goes through
        /// FindMatchingUnmappedUsers instead.
        /// </summary>
        [HttpGet, ActionName("FindMatchingUnmappedDomainUsers")]
        public JsonResult FindMatchingUnmappedDomainUsers(string term)
        {
            bool expired;
            var mightBeEmail = IsValidEmailAddress(term);
            var suggestions = new List<SuggestedDomainUsersDto>();

            if (this.IsAdmin(out expired))
            {
                // Whether the term parses as a mail address is passed to the manager as its second
                // argument.
                var matchingUnmappedUsers = UserAccountManager.FindMatchingUnmappedUsers(term, mightBeEmail);
                foreach (var user in matchingUnmappedUsers)
                {
                    var label = user.DisplayName + " (" + user.DomainEmail + ")";
                    suggestions.Add(new SuggestedDomainUsersDto
                    {
                        label = label,
                        DisplayName = user.DisplayName,
                        DomainEmail = user.DomainEmail,
                        Guid = user.UserGuid.ToString(),
                        NTAccountName = user.NTAccountName,
                        SamAccountName = user.SamAccountName,
                        UserPrincipalName = user.UserPrincipalName
                    });
                }
            } 
            // Same expiry handling as in FindMatchingDomainUsers: any results are replaced by a
            // single message entry.
            if (expired)
            {
                suggestions.Clear();
                suggestions.Add(new SuggestedDomainUsersDto
                {
                    label = sessionExpiredErrorMessage,
                    DisplayName = String.Empty,
                    DomainEmail = String.Empty,
                    Guid = String.Empty,
                    NTAccountName = String.Empty,
                    SamAccountName = String.Empty,
                    UserPrincipalName = String.Empty
                });
            } 

            return Json(suggestions, JsonRequestBehavior.AllowGet);
        }

        #region utility methods

        /// <summary>
        /// Gets a page of authorized domain users, sorted by the given key, and pairs them with their mapped Studio users.
        /// </summary>
        private ResultPage<MappedUserDto> GetAllUsersByPage(int pageNumber = 0, int pageSize = 25, string sortKey = "displayName", bool sortAscending = true, bool excludeUnmappedUsers = false)
        {
            // Paging and sorting happen in the domain-user query. The page's users are then paired
            // with Studio accounts, and the domain TotalCount is copied over because the paired
            // list is built from this page's items alone.
            var mappedDomainUsers = UserAccountManager.GetAuthorizedDomainUsersByPage(pageNumber, pageSize, sortKey, sortAscending);
            var mappedUsers = UserAccountManager.CreateMappedUsersFromDomainUsers(mappedDomainUsers.Items, excludeUnmappedUsers);
            mappedUsers.TotalCount = mappedDomainUsers.TotalCount;
            return mappedUsers;
        }
        
        /// <summary>
        /// Wraps each unmapped domain user in a MappedUserDto with no Studio user and IsUserMapped
        /// false, and copies the offsets and total across. getNextPage is passed to the manager
        /// unchanged.
        /// </summary>
        private ResultPage<MappedUserDto> GetUnmappedDomainUsersByOffset(int offset = 0, int pageSize = 25, string sortKey = "displayName", bool sortAscending = true, bool getNextPage = true)
        {
            var pagedDomainUsers = UserAccountManager.GetUnmappedDomainUsersByOffset(offset, pageSize, sortKey, sortAscending, getNextPage);
            var mappedUsers = new ResultPage<MappedUserDto>(
                pagedDomainUsers.Items.Select(u => new MappedUserDto { DomainUser = u, StudioUser = null, IsUserMapped = false }))
            {
                PreviousOffset = pagedDomainUsers.PreviousOffset,
                NextOffset = pagedDomainUsers.NextOffset,
                TotalCount = pagedDomainUsers.TotalCount
            };
            return mappedUsers;
        }

        private int GetUserIdFromEmail(string email)
        {
            return UserAccountManager.GetUserIdFromEmail(email);
        }

        /// <summary>
        /// Uses only the first entry the browser sends in UserLanguages, drops any quality suffix
        /// and reduces it to an upper-case two-letter code. With no entries the result stays "EN".
        /// </summary>
        private string GetLanguageFromHttpRequest()
        {
            string language = "EN";
            string[] userLanguages = this.HttpContext.Request.UserLanguages;
            if (userLanguages != null && userLanguages.Length > 0)
            {
                try
                {
                    // Worked example: "fr-CA;q=0.8" splits to "fr-CA", which becomes culture
                    // fr-CA, whose two-letter name "fr" is upper-cased to "FR".
                    language = new CultureInfo(userLanguages[0].Split(';')[0].Trim()).TwoLetterISOLanguageName.ToUpper();
                }
                catch (CultureNotFoundException)   // a wildcard or unknown tag keeps the default language
                {
                }
            }
            return language;
        }

        /// <summary>
        /// Takes the user's user agent and adds the website's default user agent back to it, so that it looks
        /// like a web request has been executed by the user's browser and then by the Studio back end.
        /// </summary>
        private string GetUserAgentFromHttpRequest()
        {
            // For a browser agent "Mozilla/5.0" the result is "Mozilla/5.0 Mirilix-Studio/2.0". A
            // request without a user agent gives the suffix with a leading space, because
            // appending a null string adds nothing.
            var userAgentString = new StringBuilder();
            userAgentString.Append(this.HttpContext.Request.UserAgent);
            userAgentString.Append(" ");
            userAgentString.Append(DefaultStudioUserAgent);
            return userAgentString.ToString();
        }

        /// <summary>
        /// Validity rests on MailAddress parsing, so null, empty and malformed strings all land in
        /// the catch and return false.
        /// </summary>
        private bool IsValidEmailAddress(string email)
        {
            var isValidEmailAddress = false;
            try
            {
                var parsedEmail = new MailAddress(email);
                isValidEmailAddress = true;
            }
            catch   // an unparsable address simply means the string is not a valid email
            {
            }
            return isValidEmailAddress;
        }
        #endregion

        #region Business logic operations

        /// <summary>
        /// Applies posted grid edits only when model validation passed. Otherwise the posted model
        /// is rendered back so its validation errors stay visible. Rows are split into three
        /// separate lists (create, map, remap), and one row can appear in more than one. The calls
        /// run in that order, and each is skipped when its list is empty.
        /// </summary>
        private PartialViewResult BatchProcessChanges(UserGridModel userGridModel)
        {
            if (ModelState.IsValid)
            {
                // Language and user agent are read from the admin's request and used only by
                // BatchCreateUsers.
                var language = GetLanguageFromHttpRequest();
                var userAgent = GetUserAgentFromHttpRequest();
                var usersForCreation = userGridModel.MappedUsers.Where(mu => mu.CreateNewUser).ToList();
                var usersForMapping = userGridModel.MappedUsers
                        .Where(mu => !mu.IsUserMapped && !String.IsNullOrEmpty(mu.StudioUser.UserEmail))
                        .ToList();
                var usersForRemapping = userGridModel.MappedUsers.Where(mu => mu.RemapUser).ToList();

                if (usersForCreation.Count > 0)
                    UserAccountManager.BatchCreateUsers(usersForCreation, language, userAgent);
                if (usersForMapping.Count > 0)
                    UserAccountManager.BatchMapUsers(usersForMapping);
                if (usersForRemapping.Count > 0)
                    UserAccountManager.BatchRemapUsers(usersForRemapping);

                if (userGridModel.MappedUsers.Count() != 1)  // this case is for when the admin user passes a temporary user grid model of all users
                {
                    // resetPaging is false, so after saving the admin stays on the same page,
                    // filter and sort.
                    return GetUserGrid(userGridModel, false);
                }
                else                                        // this case is for when the admin user passes a temporary user grid model for just one user
                {
                    // The single row's domain fields go back through GetUserGridSingle, which
                    // checks admin access again and reloads the Studio mapping, so the one-user
                    // grid shows the state after the batch calls.
                    var userDto = userGridModel.MappedUsers.FirstOrDefault();
                    var domainUserGuidString = userDto.DomainUser.UserGuid.ToString();
                    var domainEmail = userDto.DomainUser.DomainEmail;
                    var displayName = userDto.DomainUser.DisplayName;
                    var ntAccount = userDto.DomainUser.NTAccountName;
                    var samAccount = userDto.DomainUser.SamAccountName;
                    var userPrincipalName = userDto.DomainUser.UserPrincipalName;
                    return GetUserGridSingle(domainUserGuidString, domainEmail, displayName, samAccount, ntAccount, userPrincipalName);
                }
            }
            else
            {
                return PartialView("_UserGridPartial", userGridModel);
            }
        }

        /// <summary>
        /// Rebuilds the grid from the posted paging state for the current filter and ignores any
        /// rows in the incoming model. resetPaging forces index 0 and displayed page 1. The
        /// MappedUsers and UnmappedStudioUsers queries take only page, size and direction, so
        /// SortKey is stored on the new model but not used by them.
        /// </summary>
        private PartialViewResult GetUserGrid(UserGridModel userGridModel, bool resetPaging = false, bool getNextPage = true)
        {
            var resultPage = new ResultPage<MappedUserDto>();
            PagingModel pagingModel = null;
            var pageNumber = resetPaging ? 0 : userGridModel.PageModel.PageNumber;
            var displayedPageNumber = resetPaging ? 1 : userGridModel.PageModel.DisplayedPageNumber;
            switch (userGridModel.PageModel.FilterMode)
            {
                case UserFilterEnu.MappedUsers:
                    resultPage = UserAccountManager.GetMappedUsersByPage(pageNumber, userGridModel.PageModel.PageSize, userGridModel.PageModel.SortAscending);
                    pagingModel = new PagingModel()
                    {
                        ApproximateTotal = resultPage.TotalCount,
                        DisplayedPageNumber = displayedPageNumber,
                        FilterMode = userGridModel.PageModel.FilterMode,
                        PageNumber = pageNumber,
                        PageSize = userGridModel.PageModel.PageSize,
                        SortKey = userGridModel.PageModel.SortKey,
                        SortAscending = userGridModel.PageModel.SortAscending
                    };
                    break;
                case UserFilterEnu.UnmappedDomainUsers:
                    // Offsets for this filter start at 1, so a reset uses 1 instead of the 0 set
                    // above. Otherwise the posted PageNumber is used as the offset to resume from.
                    pageNumber = resetPaging ? 1 : pageNumber;
                    resultPage = GetUnmappedDomainUsersByOffset(pageNumber, userGridModel.PageModel.PageSize, userGridModel.PageModel.SortKey, userGridModel.PageModel.SortAscending, getNextPage);
                    // NextPageNumber and PreviousPageNumber hold the offsets returned by the
                    // query, alongside the offset just used in PageNumber.
                    pagingModel = new OffsetPagingModel()
                    {
                        ApproximateTotal = resultPage.TotalCount,
                        DisplayedPageNumber = displayedPageNumber,
                        FilterMode = userGridModel.PageModel.FilterMode,
                        PageNumber = pageNumber,
                        NextPageNumber = resultPage.NextOffset,
                        PreviousPageNumber = resultPage.PreviousOffset,
                        PageSize = userGridModel.PageModel.PageSize,
                        SortKey = userGridModel.PageModel.SortKey,
                        SortAscending = userGridModel.PageModel.SortAscending
                    };
                    break;
                case UserFilterEnu.UnmappedStudioUsers:
                    resultPage = UserAccountManager.GetUnmappedStudioUsersByPage(pageNumber, userGridModel.PageModel.PageSize, userGridModel.PageModel.SortAscending);
                    pagingModel = new PagingModel()
                    {
                        ApproximateTotal = resultPage.TotalCount,
                        DisplayedPageNumber = displayedPageNumber,
                        FilterMode = userGridModel.PageModel.FilterMode,
                        PageNumber = pageNumber,
                        PageSize = userGridModel.PageModel.PageSize,
                        SortKey = userGridModel.PageModel.SortKey,
                        SortAscending = userGridModel.PageModel.SortAscending
                    };
                    break;
                // Any other filter value, including AllUsers and Unspecified, lists every
                // authorized domain user through GetAllUsersByPage.
                default:
                    resultPage = GetAllUsersByPage(pageNumber, userGridModel.PageModel.PageSize, userGridModel.PageModel.SortKey, userGridModel.PageModel.SortAscending);
                    pagingModel = new PagingModel()
                    {
                        ApproximateTotal = resultPage.TotalCount,
                        DisplayedPageNumber = displayedPageNumber,
                        FilterMode = userGridModel.PageModel.FilterMode,
                        PageNumber = pageNumber,
                        PageSize = userGridModel.PageModel.PageSize,
                        SortKey = userGridModel.PageModel.SortKey,
                        SortAscending = userGridModel.PageModel.SortAscending
                    };
                    break;
            }
            var model = new UserGridModel
            {
                MappedUsers = resultPage.Items,
                PageModel = pagingModel
            };
            // Unmapped Studio users have their own view. ModelState is cleared first so the
            // reloaded rows are not overwritten by values posted for the previous rows.
            if (userGridModel.PageModel.FilterMode == UserFilterEnu.UnmappedStudioUsers)
            {
                ModelState.Clear();
                return PartialView("_UnmappedStudioUsers", model);
            }
            else
            {
                return PartialView("_UserGridPartial", model);
            }
        }

        #endregion

        /// <summary>
        /// Verifies that the current user is a legacy Studio Admin
        /// </summary>
        /// <returns>true if the user is an admin, otherwise false.</returns>
        private bool IsAdmin(out bool expired)
        {
            var isAdmin = false;
            expired = false;
            // Without a Cookie header the result is false with expired still false, which every
            // caller treats as unauthorized rather than expired.
            if (this.HttpContext.Request.Headers.AllKeys.Contains("Cookie"))
            {
                var cookieHeader = this.HttpContext.Request.Headers["Cookie"];
                var csrfToken = string.Empty;
                // GetUserFromAuthCookie parses the whole Cookie header, returns the user GUID, and
                // sets the CSRF token and expired through out parameters. An empty GUID skips the
                // admin lookup but leaves expired as the parse reported it. Otherwise the admin
                // check receives both the GUID and the CSRF token from the same cookie.
                string userGuid = AuthorizationManager.GetUserFromAuthCookie(cookieHeader, out csrfToken, out expired);
                if (!string.IsNullOrEmpty(userGuid))
                    isAdmin = AuthorizationManager.IsAdmin(userGuid, csrfToken);
            }
            return isAdmin;
        }
    }
}
