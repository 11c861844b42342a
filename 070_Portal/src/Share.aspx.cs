/*
 * Public landing page for a share link. It resolves the link ID from the request, asks
 * StudioOperationGetShareLinkPublic for the link and keeps its enabled, flatten and password state
 * for the page. ValidatePassword checks a typed password through a second operation call, limited
 * by a session-backed exponential backoff checker, and on success marks the link as unlocked in
 * the session under ShareLinkAuth_ plus the ID. DownloadFile reads the link straight from the
 * database and streams the item's stored blob only when the link is enabled and either not
 * protected or unlocked in this session.
 */
using Mirilix.Core.Utilities.Collaboration;
using System;
using System.IO;
using System.Web;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Portal;

public partial class Share : StudioPortalPage
{
    /// <summary>
    /// Raised here when the backoff checker refuses an attempt; 12013 is the code treated as a
    /// wrong password, which counts as a failed attempt.
    /// </summary>
    private const int LoginBackoffRejectedErrorCode = 12012;
    private const int InvalidCredentialsErrorCode = 12013;

    protected bool IsCloud;
    protected bool Disabled { get; set; }
    protected bool FlattenPending { get; set; }
    protected string ErrorMessage { get; set; }
    protected PublicShareLinkResponse PublicLink { get; set; }
     
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request loads the link; on postbacks PublicLink stays unset unless
        // ValidatePassword fills it.
        if (Page.IsPostBack)
        {
            return;
        }

        try
        {
            var id = GetIDFromRequest();

            var operation = GetOperation(id);

            PublicLink = operation.GetLink();

            if (PublicLink != null)
            {
                this.Disabled = !PublicLink.Enabled;
                FlattenPending = PublicLink.Flattened && PublicLink.FlattenPending;
            }
            
        }
        catch (Exception)
        {
            // Any failure, including a null ID or a lookup that throws, shows the link as
            // disabled.
            this.Disabled = true;                
        }
    }

    protected void ValidatePassword(object sender, System.EventArgs e)
    {
        // The checker is built over the ASP.NET session and is consulted before any link lookup or
        // password check.
        IExponentialBackoffChecker sharedLinkLoginChecker = new AspNetSessionExponentialBackoffChecker(Session);
        try
        {
            if (!sharedLinkLoginChecker.LoginAllowed())
            {
                throw new StudioException(LoginBackoffRejectedErrorCode);
            }

            var id = GetIDFromRequest();

            var operation = GetOperation(id);

            PublicLink = operation.GetLink();

            var password = PasswordTextbox.Text;
            if (password == null || string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Invalid Password");
            }

            // Any exception from either GetLink call skips the unlock below and goes to the catch
            // block.
            operation = GetOperation(id, password);

            PublicLink = operation.GetLink();

            // how we check for a valid password
            PublicLink.PasswordProtected = false;

            sharedLinkLoginChecker.SuccessfulLogin();
            Session["ShareLinkAuth_" + id] = true;
        }
        catch (Exception ex)
        {
            // A non-StudioException, such as the empty-password ArgumentException, takes the else
            // branch along with code 12013, shows Invalid Password and records a failed attempt;
            // other StudioException codes show a message and leave the backoff count as it is.
            StudioException se = ex as StudioException;
            if (se != null && se.ErrorCode != InvalidCredentialsErrorCode)
            {
                if (se.ErrorCode == LoginBackoffRejectedErrorCode)
                {
                    ErrorMessage = "Access to this link is temporarily unavailable due to too many attempts with incorrect password.";
                }
                else
                {
                    this.ErrorMessage = CErrorCodes.Lookup(se.ErrorCode);
                }
            }
            else
            {  
                this.ErrorMessage = "Invalid Password";
                sharedLinkLoginChecker.FailedLogin();
            }

        }
    }

    protected void DownloadFile(object sender, System.EventArgs e)
    {
        var shareLinkID = GetIDFromRequest();

        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            // First throws if no shared item has this link ID. The session flag must be the boxed
            // value true; a missing entry fails the check, and the method returns without writing
            // the file.
            SharedItem shareLink = context.SharedItems.First(i => i.ShareLink == shareLinkID);
            if (!shareLink.Enabled || (shareLink.PasswordProtected && !true.Equals(Session["ShareLinkAuth_" + shareLinkID])))
            {
                return;
            }

            ProjectItem projectItem = shareLink.ProjectItem;
            ProjectItemContent content = projectItem.ProjectItemContent;
            var fileContents = content.Blob;

            using (MemoryStream buffer = new MemoryStream(fileContents))
            {
                Response.ClearContent();
                Response.AddHeader("Content-Disposition", "attachment; filename=\"" + projectItem.Name + "\"");
                // The length is taken from the stored Size rather than measured from the blob.
                Response.AddHeader("Content-Length", content.Size.ToString());
                Response.ContentType = System.Web.MimeMapping.GetMimeMapping(projectItem.Name);

                buffer.CopyTo(Response.OutputStream);
                // Response.End stops page processing, so no page markup is appended after the file
                // bytes.
                Response.End();
            }
        }
    }

    private StudioOperationGetShareLinkPublic GetOperation(string id, string password = null)
    {
        GetShareLinkPublicRequest req = new GetShareLinkPublicRequest()
        {
            LinkID = id,
        };

        // Without a password the request carries only the link ID; ValidatePassword calls this
        // both ways, first without and then with the typed password.
        if (password != null)
        {
            req.Password = password;
        }

        StudioOperationParams<GetShareLinkPublicRequest> opParams = new StudioOperationParams<GetShareLinkPublicRequest>
        {
            Request = req,
            UserAgent = this.Request.UserAgent,
            ClientIP = this.Request.UserHostAddress
        };

        StudioOperationGetShareLinkPublic op = new StudioOperationGetShareLinkPublic(opParams);
        return op;
    }

    private string GetIDFromRequest()
    {
        if (!String.IsNullOrEmpty(Request.Params["linkID"]))
        {
            return Request.Params["linkID"];
        }

        // Falls back to the URL path: for /share/abc123 the segments are "/", "share/" and
        // "abc123", so the third one is returned; any other depth gives null.
        if (Request.Url.Segments.Length == 3)
        {
            return Request.Url.Segments[2];
        }

        return null;    
    }
}
