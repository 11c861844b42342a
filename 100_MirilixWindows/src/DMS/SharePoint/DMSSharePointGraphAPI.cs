/*
 * Connects a SharePoint document store through Microsoft Graph while keeping the inherited CSOM
 * path as a fallback: each overridden operation first checks UseGraphAPI and hands off to the base
 * class when it is false. Initialize copies the connection settings, Login builds an interactive
 * Azure credential and a GraphServiceClient, then resolves the configured site to a site id that
 * every later request is addressed through. Most operations turn a full URL into a library name
 * and relative path and look the library up in a name-to-list-id map, which
 * GetLibraryNamesFromSite must fill first. Asynchronous Graph calls are run on the thread pool and
 * blocked on with Revu.Application.AwaitTask, often inside a progress dialog. Folder listings and
 * single-document lookups share one DataTable schema and row builder, and checkout user names are
 * cached across calls.
 */
using Azure.Core;
using Azure.Identity;
using Mirilix;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.IO;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.View.Input;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.SharePoint.Client;
using OfficeDevPnP.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using DriveItem = Microsoft.Graph.DriveItem;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.SharePoint;

namespace Mirilix.Windows.DMS.SharePoint
{
    using Dependencies = Mirilix.Core.Utilities.Dependencies;
    using DMSDialogs = Mirilix.Framework.DMS.DMSDialogs;

    public class DMSSharepointGraphAPI : DMSSharePointCsom
    {
        /// <summary>
        /// Graph client created by Login; every Graph request below goes through it or through
        /// _site.
        /// </summary>
        GraphServiceClient _client;
        /// <summary>
        /// Request builder for the configured site; Login first addresses it by host and path, then
        /// replaces it with one addressed by the site id.
        /// </summary>
        ISiteRequestBuilder _site;
        /// <summary>
        /// Site metadata fetched during Login, whose Id is what _site is finally built from.
        /// </summary>
        Microsoft.Graph.Site _siteData;
        /// <summary>
        /// Token handed to CSOM by GetAccessToken; it is null until the first successful fetch and
        /// is only ever replaced, never cleared.
        /// </summary>
        AccessToken? _cachedToken;

        /// <summary>
        /// Path of the serialized authentication record; set by initCredential and read by
        /// LogoutInternal, so it is null if no credential was ever built.
        /// </summary>
        private string authRecordPath;
        /// <summary>
        /// Case-insensitive map from library name to list id, null until GetLibraryNamesFromSite
        /// runs; most methods index it directly and throw on an unknown name.
        /// </summary>
        private Dictionary<string, string> _libraryNameToGuid;
        /// <summary>
        /// Cache of SharePoint user lookup ids to user names or emails, filled before rows are
        /// built and never emptied within this class.
        /// </summary>
        private Dictionary<string, string> _userIdToUserName = new Dictionary<string, string>();

        /// <summary>
        /// The authority host. Can be the actual host or a key matching one of the azure hosts.
        /// </summary>
        public String AuthorityHost { get; set; }
        /// <summary>
        /// When false, every override below delegates straight to the CSOM base class.
        /// </summary>
        public Boolean UseGraphAPI { get; set; }
        /// <summary>
        /// Chooses between a Graph check-in with an undo comment and the base CSOM discard-checkout
        /// in UndoCheckOutFromSharePoint.
        /// </summary>
        public Boolean UseRevertChangesForUndoCheckout { get; set; }

        /// <summary>
        /// Client and tenant overrides only take effect when their matching flag is true;
        /// initCredential ignores the override strings otherwise.
        /// </summary>
        public Boolean OverrideClientId { get; set; }
        public String ClientIdOverride { get; set; }
        public Boolean OverrideTenantId { get; set; }
        public String TenantIdOverride { get; set; }
        /// <summary>
        /// Enables the persistent token cache, the on-disk authentication record and the
        /// offline_access scope.
        /// </summary>
        public Boolean RememberMe { get; set; }
        public String LoginHint { get; set; }


        /// <summary>
        /// Display names paired with the Azure authority host URIs; initCredential does not consult
        /// this map, so a bare key such as "Azure China" with no parentheses leaves the public
        /// cloud host in place.
        /// </summary>
        public static Dictionary<string, Uri> AzureHosts = new Dictionary<string, Uri>
        {
            { "Azure Public Cloud", AzureAuthorityHosts.AzurePublicCloud },
            { "Azure China", AzureAuthorityHosts.AzureChina },
            { "Azure Germany", AzureAuthorityHosts.AzureGermany },
            { "Azure Government", AzureAuthorityHosts.AzureGovernment }
        };

        public DMSSharepointGraphAPI(InputManager inputManager, IWinDMSManager dmsManager) : base(inputManager, dmsManager) { }

        private string GetScope() {
            Uri siteUri = new Uri(m_oDMSConfig.Site);
            return $"https://{siteUri.Host}/.default";
        }

        /// <summary>
        /// Supplies a CSOM context authenticated with an Azure AD bearer token; the eager
        /// GetAccessToken call forces a login up front so a failed or cancelled sign-in returns
        /// null instead of a context that cannot authenticate, and any exception falls back to the
        /// base context.
        /// </summary>
        protected override ClientContext GetClientContext()
        {
            try
            {
                AuthenticationManager oAuthenticationManager = new AuthenticationManager();
                GetAccessToken(null);
                if(!_cachedToken.HasValue) { return null; }

                // GetAccessToken is passed as the token callback, so the context can ask for a
                // fresh token on later requests.
                return oAuthenticationManager.GetAzureADWebApplicationAuthenticatedContext(m_oDMSConfig.Site, GetAccessToken);
            } catch(Exception e)
            {
                Analytics.HandledException(e, "GraphAPI GetClientContextException");
                return base.GetClientContext();
            }
        }

        /// <summary>
        /// Returns the cached token, refreshing it first when it is missing or expires within two
        /// minutes; the refresh runs synchronously inside the progress dialog, and the argument is
        /// ignored. After a failed refresh the old, possibly expired, token or null is returned.
        /// </summary>
        string GetAccessToken(string a)
        {
            // The two-minute margin keeps a token from expiring between this check and the request
            // that uses it.
            if (!_cachedToken.HasValue || _cachedToken.Value.ExpiresOn <= (DateTimeOffset.Now + TimeSpan.FromMinutes(2)))
            {
                DMSDialogs.DialogSharePointProgress.RunProgress(new DradeZa.Handler(() =>
                {
                    Revu.Application.AwaitTask(Task.Run(GetNewAccessTokenAsync));
                }));
            }

            return _cachedToken?.Token;
        }

        /// <summary>
        /// Acquires a token for the site scope through the interactive credential and caches it;
        /// failures leave _cachedToken as it was.
        /// </summary>
        async Task GetNewAccessTokenAsync()
        {
            try
            {
                var scope = GetScope();
                var credential = await initCredential(scope);
                var context = new TokenRequestContext(new[] { scope });

                AccessToken token =
                 await credential.GetTokenAsync(context, default); ;

                _cachedToken = token;
            } catch(AuthenticationFailedException e)
            {
                // A user-cancelled browser sign-in is ignored without changing DMSState; every
                // other authentication failure is reported and moves the state to error.
                if (e.InnerException as MsalClientException is MsalClientException { ErrorCode: "authentication_canceled" })
                {
                    //Nothing to report as users are aware of this
                } else
                {
                    PDFUtil.Report.Err(e, "Get access token failed");

                    DMSState = DMSState.error;
                }
            }  catch (Exception e)
            {
                Analytics.HandledException(e, "GetNewAccessTokenAsyncException");
                PDFUtil.Report.Err(e, "Unhandled exception getting access token");
                DMSState = DMSState.error;
            }
        }

        /// <summary>
        /// Convenience overload that derives the same site scope as GetScope and builds the
        /// credential for it.
        /// </summary>
        Task<Azure.Identity.InteractiveBrowserCredential> initCredential()
        {
            Uri siteUri = new Uri(m_oDMSConfig.Site);
            var scope = $"https://{siteUri.Host}/.default";
            return initCredential(scope);
        }

        /// <summary>
        /// Builds the interactive browser credential: picks tenant, client id and authority host,
        /// then, when RememberMe is set, loads or creates an authentication record on disk so later
        /// sign-ins can reuse the persisted token cache silently.
        /// </summary>
        async Task<Azure.Identity.InteractiveBrowserCredential> initCredential(string scope)
        {
            /* common is the official tenant ID allowing multi-tenant auth
            * Due to the fact that SP uses multi-tenant and is behind MS MFA,
            * we can not authenticate against a specific tenant as MS will
            * always send the request to the SP tenant instead of the specified one.
            */
            var tenantId = "common";
            if(OverrideTenantId)
            {
                tenantId = TenantIdOverride;
            }
            var clientId = "YOUR-CLIENT-ID";
            if(OverrideClientId)
            {
                clientId = ClientIdOverride;
            }
            // Authority host resolution: a value starting with "https" is used as the URI, a value
            // containing parentheses uses the text between the first '(' and ')', and anything
            // else keeps the public cloud.
            var authorityHost = AzureAuthorityHosts.AzurePublicCloud;
            if (!string.IsNullOrWhiteSpace(AuthorityHost))
            {
                //Check to see if this is a key into one of our hosts, otherwise assume it is the host and parse accordingly
                if (AuthorityHost.StartsWith("https"))
                {
                    authorityHost = new Uri(AuthorityHost);
                } else if(AuthorityHost.Contains("(") && AuthorityHost.Contains(")"))
                {
                    authorityHost = new Uri(AuthorityHost.Split(new[] { '(', ')' })[1]);
                }
            }
            InteractiveBrowserCredential credential;

            //Hash scope and write to a cache path
            string cacheName = "sp_" + Hash($"{scope}{authorityHost?.ToString()}");
            authRecordPath = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.Session), cacheName);
            AuthenticationRecord authRecord = null;

            // Only a non-blank LoginHint is forwarded to the options.
            var hasUsername = !string.IsNullOrWhiteSpace(LoginHint);

            // Without RememberMe no persistence options are set, so tokens stay in memory for this
            // credential only.
            var persistenceOptions = !RememberMe ? null : new TokenCachePersistenceOptions
            {
                Name = "SpGraphTokenCache"
            };

            if (RememberMe)
            {
                // First run with RememberMe: sign in interactively once and write the resulting
                // record, so the read below always has a file to open.
                if (!System.IO.File.Exists(authRecordPath))
                {
                    authRecord = await authenticateAsync();

                    using (var authRecordStream =
                        new FileStream(authRecordPath, FileMode.Create, FileAccess.Write))
                    {
                        await authRecord.SerializeAsync(authRecordStream);
                    }
                }

                // An unreadable or corrupt record is deleted and the whole method is retried,
                // which leads to a fresh interactive sign-in and a new file.
                try
                {
                    using (var authRecordStream =
                        new FileStream(authRecordPath, FileMode.Open, FileAccess.Read))
                    {
                        authRecord = await AuthenticationRecord.DeserializeAsync(authRecordStream);
                    }
                }
                catch (Exception)
                {
                    // If the delete or the retry throws, the error is reported and execution
                    // continues with a null record, so the credential is still built but will
                    // prompt again.
                    try
                    {
                        if (System.IO.File.Exists(authRecordPath))
                        {
                            System.IO.File.Delete(authRecordPath);
                        }

                        return await initCredential(scope);
                    }
                    catch (Exception e)
                    {
                        Analytics.HandledException(e, "DeleteAuthenticationRecordException");
                        PDFUtil.Report.Err(e, "Error deleting authentication record");
                    }
                }
            }

            // The returned credential is always built from these options, carrying the record when
            // one was loaded; the fixed native-client redirect URI is set only here, not in the
            // authenticateAsync options.
            var options = new InteractiveBrowserCredentialOptions
            {
                TokenCachePersistenceOptions = persistenceOptions,
                AuthenticationRecord = authRecord,
                TenantId = tenantId,
                ClientId = clientId,
                AuthorityHost = authorityHost,
                RedirectUri = new Uri("https://login.microsoftonline.com/common/oauth2/nativeclient")
            };
            if (hasUsername)
            {
                options.LoginHint = LoginHint;
            }

            credential = new InteractiveBrowserCredential(options
               );
            return credential;

            // Note that this assigns to the outer credential and authRecord. The credential it
            // builds uses the same tenant and client id as the options above.
            async Task<AuthenticationRecord> authenticateAsync()
            {
                var authOptions = new InteractiveBrowserCredentialOptions
                {
                    TokenCachePersistenceOptions = persistenceOptions,
                    TenantId = tenantId,
                    ClientId = clientId,
                    AuthorityHost = authorityHost
                };
                if (hasUsername)
                {
                    authOptions.LoginHint = LoginHint;
                }

                credential = new InteractiveBrowserCredential(authOptions);
                authRecord = await credential.AuthenticateAsync();
                return authRecord;
            }
        }

        #region Callback methods

        /// <summary>
        /// Produces the lowercase hex SHA-1 of the ASCII bytes of the input, always 40 characters,
        /// used only to form a stable file name.
        /// </summary>
        private static string Hash(string scope)
        {

            //Use sha1 since this isn't security critical
            var hashAlgorithm = SHA1.Create();

            //Hash the web host+requested scope
            byte[] hashBytes = hashAlgorithm.ComputeHash(Encoding.ASCII.GetBytes(scope));

            //Convert hash bytes to hex string
            var sb = new StringBuilder();
            foreach (var hashByte in hashBytes)
            {
                sb.AppendFormat("{0:x2}", hashByte); //"x2" lowercase 
            }

            //Return the cache name
            return sb.ToString();
        }

        /// <summary>
        /// Deletes the saved authentication record before the base logout, so the next RememberMe
        /// sign-in prompts interactively again.
        /// </summary>
        protected override Task<bool> LogoutInternal()
        {
            if (System.IO.File.Exists(authRecordPath))
            {
                System.IO.File.Delete(authRecordPath);
            }

            return base.LogoutInternal();
        }

        /// <summary>
        /// Copies the SharePoint-specific settings onto this instance before base initialization; a
        /// config that is not a DMSSharePointConfig makes the property copy throw, which is
        /// reported and skips base.Initialize.
        /// </summary>
        public override void Initialize(ADMSConfig pDMSItem)
        {
            try
            {
                var dmsSharePointConfig = pDMSItem as DMSSharePointConfig;
                AuthorityHost = dmsSharePointConfig.AuthorityHost;
                UseGraphAPI = dmsSharePointConfig.UseGraphAPI;
                UseRevertChangesForUndoCheckout = dmsSharePointConfig.UseRevertChangesForUndoCheckout;
                OverrideClientId = dmsSharePointConfig.OverrideClientId;
                ClientIdOverride = dmsSharePointConfig.ClientIdOverride;
                OverrideTenantId = dmsSharePointConfig.OverrideTenantId;
                TenantIdOverride = dmsSharePointConfig.TenantIdOverride;
                RememberMe = dmsSharePointConfig.RememberMe;
                // The configured login name is used only as the sign-in hint.
                LoginHint = dmsSharePointConfig.LoginName;
                base.Initialize(pDMSItem);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Records that the CSOM path authenticated with an Azure AD client context rather than by
        /// password.
        /// </summary>
        protected override void TrackAuthenticationAnalytics()
        {
            Analytics.EventTrack(
                Dependencies.AnalyticsCategory.SharePoint,
                "AuthenticationType",
                "AzureADClientContext");
        }

        /// <summary>
        /// Signs in to Graph and resolves the configured site; returns immediately when already
        /// logged in with a resolved site, otherwise blocks until the background sign-in finishes
        /// and reports success only when DMSState ends as loggedIn.
        /// </summary>
        public override bool Login()
        {

            if (!UseGraphAPI)
            {
                return base.Login();
            }
            if (DMSState == DMSState.loggedIn && _site != null)
            {
                return true;
            }

            // DataSource is set before sign-in so the CSOM fallbacks that call base.Login with
            // DataSource use the same site.
            DataSource = m_oDMSConfig.Site;

            var task = Task.Run(async () =>
            {
                try
                {
                    var interactiveCredential = await initCredential();

                    // Graph scopes needed for reading sites and reading and writing files;
                    // offline_access is added only with RememberMe so refresh tokens are requested
                    // just when they are persisted.
                    var scopes = new List<string>
                    {
                        "https://graph.microsoft.com/Files.ReadWrite.All",
                        "https://graph.microsoft.com/Sites.Read.All",
                        "https://graph.microsoft.com/User.Read",
                    };

                    if (RememberMe)
                    {
                        scopes.Add("offline_access");
                    }

                    _client = new GraphServiceClient(
                            interactiveCredential, scopes);




                    // The user profile call is the first Graph request, so it is where the
                    // interactive sign-in actually happens; the mail address becomes LoginName,
                    // which QueryVersionsAsync compares against checkout owners.
                    var user = await _client.Me.Request().GetAsync();
                    //parse m_oDMSConfig.Site into hostname and path
                    LoginName = user.Mail;
                    var spSite = new Uri(m_oDMSConfig.Site);
                    _site = _client.Sites.GetByPath(spSite.PathAndQuery.TrimEnd('/'), spSite.Host);
                    
                    _siteData = await _site.Request().GetAsync();
                    // Readdressing by site id lets later requests skip the path lookup.
                    _site = _client.Sites[_siteData.Id];


                    Analytics.EventTrack(
                        Dependencies.AnalyticsCategory.SharePoint,
                       "AuthenticationType",
                       "AzureADGraphAPI");
                    Domain = m_oDMSConfig?.Domain;
                    DMSState = DMSState.loggedIn;
                }
                catch (AuthenticationFailedException e)
                {
                    // A cancelled sign-in returns the state to ready rather than error; other
                    // authentication failures are reported as errors. Exceptions of other types
                    // leave the lambda and fault the task, which is handled after the wait.
                    if (e.InnerException as MsalClientException is MsalClientException { ErrorCode: "authentication_canceled" })
                    {
                        // Nothing to report as users are aware of this
                        DMSState = DMSState.ready;
                    }
                    else
                    {
                        PDFUtil.Report.Err(e, "Authentication failed");
                        DMSState = DMSState.error;
                    }
                }
            });

            Revu.Application.AwaitTask(task);

            // A faulted task means an exception other than AuthenticationFailedException escaped
            // the sign-in.
            if (task.IsFaulted && task.Exception != null)
            {
                PDFUtil.Report.Err(task.Exception, "Unhandled exception signing in");
                DMSState = DMSState.error;
                return false;
            }

            return DMSState == DMSState.loggedIn;
        }

        /// <summary>
        /// Under Graph the data source, credentials and flags are ignored; pUserCancelled is always
        /// false here even if the user cancels, since cancellation only shows up as a false return.
        /// </summary>
        protected override bool Login(string pDataSource, string pLoginName, string pDomain, SecureString pPassword, out bool pUserCancelled, bool pSkipErrorPopup, bool pPossiblyNotSharePoint, ref bool pSaveCreds)
        {

            if (!UseGraphAPI)
            {
                return base.Login(pDataSource, pLoginName, pDomain, pPassword, out pUserCancelled, pSkipErrorPopup, pPossiblyNotSharePoint, ref pSaveCreds);
            }
            pUserCancelled = false;
            return Login();
        }

        /// <summary>
        /// Checks the file in through Graph with the given comment; needs a filled library map, and
        /// any Graph error is logged and turned into false.
        /// </summary>
        protected override Boolean CheckInFile(DMSSharePointDocument pSharePointDocument, string pComments)
        {

            if (!UseGraphAPI)
            {
                return base.CheckInFile(pSharePointDocument, pComments);
            }
            (string libraryName, string relativePath) = ParseUrl(pSharePointDocument.RemoteFileName);


            var guid = _libraryNameToGuid[libraryName];
            bool success = false;
            var task = Task.Run(async () => {
                try
                {
                    await _site.Lists[guid].Drive.Root.ItemWithPath(relativePath)
                        .Checkin(null, pComments).Request().PostAsync();
                    success = true;
                } catch(Exception e)
                {
                    Analytics.HandledException(e, "GraphApiCheckInFileException");
                    success = false;
                }});
            Revu.Application.AwaitTask(task);
            return success;
        }

        /// <summary>
        /// Checks the file out through Graph; the lastModified argument is not used on this path,
        /// and any Graph error yields false.
        /// </summary>
        protected override bool CheckOutFile(DMSSharePointDocument pSharePointDocument, string lastModified)
        {
            if (!UseGraphAPI)
            {
                return base.CheckOutFile(pSharePointDocument, lastModified);
            }
            (string libraryName, string relativePath) = ParseUrl(pSharePointDocument.RemoteFileName);

            var guid = _libraryNameToGuid[libraryName];

            bool success = false;
            var task = Task.Run(async () => {
                try { 
                await _site.Lists[guid].Drive.Root.ItemWithPath(relativePath)
                        .Checkout().Request().PostAsync();
                    success = true;
                }
                catch (Exception e)
                {
                    Analytics.HandledException(e, "GraphApiCheckOutFileException");
                    success = false;
                }});
            Revu.Application.AwaitTask(task);
            return success;
        }

        /// <summary>
        /// Copies the file content into the caller's stream; statusMessage is always empty, and any
        /// failure, including a null stream from GetDownloadStream, ends in the catch and returns
        /// false.
        /// </summary>
        protected override bool DownloadFileToStream(string pOnlinePath, Stream receiveFileStream, out string statusMessage)
        {

            if (!UseGraphAPI)
            {
                return base.DownloadFileToStream(pOnlinePath, receiveFileStream, out statusMessage);
            }

            bool success = false;
            var task = Task.Run(async () =>
            {
                try
                {
                    Stream stream = await GetDownloadStream(pOnlinePath);

                    await stream.CopyToAsync(receiveFileStream);
                    success = true;
                }
                catch (Exception e)
                {
                    Analytics.HandledException(e, "DownloadFileToStreamException");
                    success = false;
                }
            });

            Revu.Application.AwaitTask(task);
            statusMessage = "";
            return success;
        }

        /// <summary>
        /// Opens a content stream for a file URL, handling version-history URLs of the form library
        /// "history segment", then version number, real library and path.
        /// </summary>
        private async Task<Stream> GetDownloadStream(string pOnlinePath)
        {
            (string libraryName, string relativePath) = ParseUrl(pOnlinePath);
            
            //Create alternate paths for computed version
            string libraryGuid = null;
            // History example: relative path "1027/Docs/A/b.pdf" yields version 1027, library
            // "Docs", path "A/b.pdf", and version id "2.3" (1027 / 512 = 2, 1027 % 512 = 3).
            var isComputedVersion = libraryName == VTI_HISTORY;
            if (isComputedVersion)
            {
                var urlParts = relativePath.Split('/');
                // Fewer than three segments cannot hold a version, a library and a file, so null
                // is returned.
                if (urlParts.Length < 3)
                {
                    return null;
                }
                var versionStr = urlParts[0];
                libraryName = urlParts[1];
                relativePath = urlParts.Skip(2).Aggregate((s1, s2) => $"{s1}/{s2}");
                libraryGuid = _libraryNameToGuid[libraryName];
                var version = int.Parse(versionStr);
                string version_SP = VersionIntToString(version);
                // Only a version other than the first one Graph lists is fetched from history;
                // when it matches, execution falls through to the current content below, which
                // uses the reassigned library name and path.
                if (
                    (await _site.Lists[libraryGuid].Drive.Root.ItemWithPath(relativePath).Versions.Request().GetAsync()).First().Id !=
                    version_SP)

                    return await _site.Lists[libraryGuid]
                        .Drive.Root.ItemWithPath(relativePath)
                        .Versions[version_SP]
                        .Content.Request()
                        .GetAsync(HttpCompletionOption.ResponseContentRead);
                //Always download if the version corresponds to the most recent since it is incredibly rare that we
                //will be working exclusively from version history. We only need to request version history content if
                //the version does not correspond to the most recent.
            }

            //Get data down here
            {
                // Current content of the file; also reached for history URLs whose version matched
                // the first listed version.
                var guid = _libraryNameToGuid[libraryName];
                return await _site.Lists[guid].Drive.Root
                    .ItemWithPath(relativePath)
                    .Content.Request()
                    .GetAsync(HttpCompletionOption.ResponseContentRead);
            }
        }

        /// <summary>
        /// Checks for a file by library-relative path rather than full URL; an itemNotFound
        /// response means false, and any other error is reported and also returns false.
        /// </summary>
        protected override Boolean FileExists(string pOnlinePath, string pPathSuffix)
        {
            if (!UseGraphAPI)
            {
                return base.FileExists(pOnlinePath, pPathSuffix);
            }

            //The only instances of this call are where it is checked to make sure we are not accidentally
            //trying to overwrite an existing file when we create a new file. No other use of this call
            //require metadata prepended before the site here.
            try
            {
                (string libraryName, string relativePath) = ParsePathSuffix(pPathSuffix);

                var task = Task.Run(async () => await GetDriveItemByRelativePath(libraryName, relativePath));
                Revu.Application.AwaitTask(task);
                return task.Result != null;
            } catch (Exception e)
            {
                PDFUtil.Report.Err(e, "Unhandled error in FileExists");
                Analytics.HandledException(e, "FileExistsException");
            }
            return false;
        }

        /// <summary>
        /// Given a full url, parse it to figure out the library name and relative path within
        /// the library.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private (String, string) ParseUrl(string url)
        {
            // Locates the site URL case-insensitively and keeps everything after it, whose first
            // segment is the library; the result depends on Site ending in '/', since otherwise
            // the first segment is empty.
            var index = url.IndexOf(m_oDMSConfig.Site, StringComparison.CurrentCultureIgnoreCase);
            url = url.Substring(index + m_oDMSConfig.Site.Length);
            var parts = url.Split('/');
            return (parts[0], String.Join("/", parts.Skip(1)));
        }

        /// <summary>
        /// Fetches a drive item by library and path, loading the library map first if needed; a
        /// Graph itemNotFound error returns null, any other failure rethrows when the faulted
        /// request is awaited.
        /// </summary>
        private async Task<Microsoft.Graph.DriveItem> GetDriveItemByRelativePath(string libraryName, string relativePath)
        {
            if(_libraryNameToGuid == null)
            {
                GetLibraryNamesFromSite();
            }
            var guid = _libraryNameToGuid[libraryName];
            var request = _site.Lists[guid]
                .Drive.Root.ItemWithPath(relativePath).Request().GetAsync();

            // The request is waited on first so a missing item can be detected from the fault
            // instead of letting the await throw.
            Revu.Application.AwaitTask(request);

            //The request throws an exception if it doesn't exist instead of returning null
            if (request.IsFaulted)
            {
                if ((request.Exception.InnerException as Microsoft.Graph.ServiceException) is Microsoft.Graph.ServiceException se)
                {
                    if (se.Error.Code == "itemNotFound")
                    {
                        return null;
                    }
                }
            }

            return await request;
        }

        /// <summary>
        /// Given the path suffix, determine the library name and the relative path suffix
        /// </summary>
        /// <param name="pPathSuffix"></param>
        /// <returns></returns>
        private static (String, string) ParsePathSuffix(String pPathSuffix)
        {
            var parts = pPathSuffix.Split('/');

            return (parts[0], String.Join("/", parts.Skip(1)));
        }

        /// <summary>
        /// Blocks on the async lookup; a faulted lookup yields null for both row and list id, while
        /// a not-found item yields the same through the result struct.
        /// </summary>
        protected override DataRow GetDocumentDataRow(String pRemoteFileName, String pLibraryFolder, out String pListId, bool bShowProgressDlg)
        {

            if (!UseGraphAPI)
            {
                return base.GetDocumentDataRow(pRemoteFileName, pLibraryFolder, out pListId, bShowProgressDlg);
            }

            var getDocTask = GetDocumentDataRowAsync(pRemoteFileName, pLibraryFolder);
            Revu.Application.AwaitTask(getDocTask);
            if (getDocTask.IsFaulted)
            {
                pListId = null;
                return null;
            }

            pListId = getDocTask.Result.listId;
            return getDocTask.Result.dataRow;
        }

        /// <summary>
        /// Given the relative file path and path suffix, get the data row for the file
        /// </summary>
        /// <param name="pRemoteFileName">RemoteFileName, including full sharepoint path (path with library and metadata)</param>
        /// <param name="pLibraryFolder"></param>
        /// <returns></returns>
        private async Task<GetDocumentDataRowResult> GetDocumentDataRowAsync(String pRemoteFileName, String pLibraryFolder)
        {
            (string libraryName, string relativePath) = ParseUrl(pRemoteFileName);

            /* Request the metadata of the drive item. The driveitem api getters
             * do not include the listitem, so get it separately.*/
            var guid = _libraryNameToGuid[libraryName];
            // Parent path keeps its trailing slash, e.g. "A/b.pdf" gives "A/".
            var parentPath = RemoveFilenameFromEnd(relativePath);
            var driveItemRequest = _site.Lists[guid].Drive.Root.ItemWithPath(relativePath).Request().Expand("listItem");
            var driveItemTask = driveItemRequest.GetAsync();

            Revu.Application.AwaitTask(driveItemTask);

            // A failed lookup, including a missing file, returns an empty result rather than
            // throwing.
            if (driveItemTask.IsFaulted)
            {
                return new GetDocumentDataRowResult
                {
                    listId = null,
                    dataRow = null
                };
            }
            var driveItem = await driveItemTask;
            // Publication data is requested in a separate call selecting only id and publication;
            // BuildRow reads the latest version and checkout state from this dictionary, keyed by
            // item id.
            var checkoutDriveItem = await driveItemRequest.Select("id,publication").GetAsync();
            //Create a dict for books item publication
            var publicationDict = new Dictionary<string, PublicationFacet>();
            publicationDict[checkoutDriveItem.Id] = checkoutDriveItem.Publication;

            // User names are looked up only for ids not already cached, so each checkout owner
            // costs at most one request across calls.
            if (driveItem.ListItem.Fields.AdditionalData.TryGetValue("CheckoutUserLookupId", out object checkoutUserId)
                    && !_userIdToUserName.ContainsKey(checkoutUserId.ToString()))
            {
                var checkoutUser = await _site.Lists["User Information List"].Items[checkoutUserId.ToString()].Fields.Request().GetAsync();
                // UserName is preferred and EMail is the fallback. The folder listing in
                // ReadFolderIntoTable does the same.
                if (checkoutUser.AdditionalData.TryGetValue("UserName", out object userName) || checkoutUser.AdditionalData.TryGetValue("EMail", out userName))  
                {
                    _userIdToUserName.Add(checkoutUserId.ToString(), userName.ToString());
                }
            }

            var dt = new DataTable();
            InitColumns(dt);

            // The returned listId is the drive item id, and the library folder combines library
            // and parent path with forward slashes, e.g. "Docs/A/".
            return new GetDocumentDataRowResult
            {
                listId = driveItem.Id,
                dataRow = BuildRow(dt, Path.Combine(libraryName, parentPath).Replace('\\', '/'), driveItem, publicationDict)
            };
        }

        /// <summary>
        /// Undoes a checkout either through a Graph check-in carrying the undo comment, or by
        /// signing in through CSOM and calling the base discard; errors are reported and return
        /// false.
        /// </summary>
        protected override bool UndoCheckOutFromSharePoint(String remoteFileName)
        {
            if (!UseGraphAPI)
            {
                return base.UndoCheckOutFromSharePoint(remoteFileName);
            }

            (string libraryName, string relativePath) = ParseUrl(remoteFileName);
            var guid = _libraryNameToGuid[libraryName];
            bool success = false;
            var task = Task.Run(async () =>
            {
                try
                {
                    if (UseRevertChangesForUndoCheckout)
                    {
                        //The Graph API has an API for reverting changes instead of discarding a checkout.
                        //This is useful because the revert will not delete the existing file, however can
                        //cause problems for some customers. Keeping this as an option for now.
                        var drive = await _site.Lists[guid].Drive.Request().GetAsync();
                        var item = await _site.Lists[guid].Drive.Root.ItemWithPath(relativePath).Request().GetAsync();
                        // This variant addresses the item by drive id and item id rather than by
                        // path.
                        await _client.Drives[drive.Id].Items[item.Id].Checkin(null, Mirilix.Windows.Properties.Resources.StrUndoCheckout).Request().PostAsync();

                        success = true;
                    }
                    else
                    {
                        bool initialized = false;
                        bool userCancelled;
                        // The CSOM login runs with empty credentials and its result is not
                        // checked; base.UndoCheckOutFromSharePoint decides success.
                        base.Login(DataSource, string.Empty, string.Empty, new SecureString(), out userCancelled, false, false, ref initialized);
                        success = base.UndoCheckOutFromSharePoint(remoteFileName);
                    }
                } catch (Exception e)
                {
                    Analytics.HandledException(e, "UndoCheckOutFromSharePointException");
                    PDFUtil.Report.Err(e);
                    success = false;
                }
            });

            Revu.Application.AwaitTask(task);

            return success;
        }

        /// <summary>
        /// Strips the last path segment and keeps the separator, e.g. "A/B/c.pdf" gives "A/B/", and
        /// a bare "c.pdf" gives "".
        /// </summary>
        private static string RemoveFilenameFromEnd(string path)
        {
            var filename = Path.GetFileName(path);
            return path.Substring(0, path.Length - filename.Length);
        }

        /// <summary>
        /// Uploads the local file through a Graph upload session in chunks, so size is not limited
        /// to a single request; success mirrors the upload result.
        /// </summary>
        protected override Boolean UploadFileToSharePoint(String pLocalPath, String pOnlinePath)
        {

            if (!UseGraphAPI)
            {
                return base.UploadFileToSharePoint(pLocalPath, pOnlinePath);
            }

            (string libraryName, string relativePath) = ParseUrl(pOnlinePath);
            var guid = _libraryNameToGuid[libraryName];

            bool success = false;
            var task = Task.Run(async () =>
            {
                using var localStream = System.IO.File.OpenRead(pLocalPath);

                //Create an upload sessions
                var uploadSession = await _site.Lists[guid].Drive.Root.ItemWithPath(relativePath)
                    .CreateUploadSession()
                    .Request()
                    .PostAsync();
                //Create the upload task for the large file
                int maxUploadChunkSize = 1024 * 320;
                var largeUploadTask = new LargeFileUploadTask<DriveItem>(uploadSession, localStream, maxUploadChunkSize);

                //Do the upload
                var uploadResult = await largeUploadTask.UploadAsync(null, 3);
                success = uploadResult.UploadSucceeded;
            });

            Revu.Application.AwaitTask(task);

            return success;
        }
        /// <summary>
        /// Example: "/Docs/A/B" gives library "Docs" and subfolders ["A", "B"]; a name with no '/'
        /// gives an empty subfolder list.
        /// </summary>
        private static string SplitIntoLibraryAndSubFolders(string pCurLevelListName, out List<string> subFolderNames)
        {
            pCurLevelListName = pCurLevelListName.TrimStart('/');
            var items = pCurLevelListName.Split('/');


            string library = items[0];
            subFolderNames = items.Skip(1).ToList();

            return library;
        }

        /// <summary>
        /// Lists one library folder into a DataTable through Graph; the XML item list and root
        /// library id are ignored on this path. A null list name gives an empty table with columns,
        /// an unknown library reports an error and gives the empty table, and any exception returns
        /// null.
        /// </summary>
        internal override DataTable BuildDataTableFromItemsList(List<XmlNode> pItemsList, String pCurLevelListName, Guid rootLibraryId)
        {
            if (!UseGraphAPI)
            {
                return base.BuildDataTableFromItemsList(pItemsList, pCurLevelListName, rootLibraryId);
            }

            var dt = new DataTable();
            DMSDialogs.DialogSharePointProgress.RunProgress(new DradeZa.Handler(() =>
            {
                try
                {
                    InitColumns(dt);

                    //if pCurLevelListName provided
                    if (pCurLevelListName != null)
                    {
                        string libraryName = SplitIntoLibraryAndSubFolders(pCurLevelListName, out List<string> subFolderNames);

                        //Run to completion
                        if (_libraryNameToGuid.ContainsKey(libraryName))
                        {

                            // The folder read runs to completion inside the progress dialog
                            // handler so the table is filled before RunProgress returns.
                            var task = Task.Run(async () => await ReadFolderIntoTable(dt, libraryName, subFolderNames));
                            Revu.Application.AwaitTask(task);
                        }
                        else
                        {
                            PDFUtil.Report.Err("libraryName does not exist in dictionary: " + libraryName);
                        }
                    }
                    dt.AcceptChanges();
                }
                catch (Exception e)
                {

                    Analytics.HandledException(e, "BuildDataTableFromItemsListException");
                    PDFUtil.Report.Err(e);
                    dt = null;
                }
            }));

            return dt;
        }

        /// <summary>
        /// Shared schema for folder listings and single-document rows; BuildRow writes these
        /// columns by name, so a column removed here makes BuildRow throw.
        /// </summary>
        private static void InitColumns(DataTable dt)
        {
            dt.Columns.Add(SP_DATA_DOCUMENT_NAME);
            dt.Columns.Add(SP_DATA_DOC_ID);
            dt.Columns.Add(SP_DATA_DOCUMENT_TYPE);
            dt.Columns.Add("created");
            dt.Columns.Add("createdBy");
            dt.Columns.Add(SP_DATA_AUTHOR);
            dt.Columns.Add(SP_DATA_LAST_MODIFIED);
            dt.Columns.Add(SP_DATA_LAST_MODIFIED_BY);
            dt.Columns.Add(SP_DATA_EDITOR);
            dt.Columns.Add(SP_DATA_CHECKED_OUT);
            dt.Columns.Add(SP_DATA_CHECKED_OUT_BY);
            dt.Columns.Add(SP_DATA_CHECKED_OUT_USER_ID);
            dt.Columns.Add(SP_DATA_FILESIZE);
            dt.Columns.Add(SP_DATA_LATEST_VERSION);
            dt.Columns.Add(SP_DATA_IS_SUBFOLDER);
            dt.Columns.Add(SP_DATA_LIBRARY_FOLDER);
            dt.Columns.Add(SP_DATA_CONTENT_TYPE);
            dt.Columns.Add(SP_DATA_CONTENT_TYPE_ID);
            dt.Columns.Add(SP_DATA_DOCUMENT_TITLE);
            dt.Columns.Add(SP_DATA_METADATA_FIELDS);
        }

        /// <summary>
        /// Reads every child of a library folder, all pages, with list items, then a second listing
        /// for publication facets, resolves checkout user names, and adds one row per child.
        /// </summary>
        private async Task ReadFolderIntoTable(DataTable dt, string libraryName, List<string> subFolderNames)
        {
            var guid = _libraryNameToGuid[libraryName];
            var parentPath = String.Join("/", subFolderNames);
            var driveItemRequestBuilder = _site.Lists[guid].Drive.Root;

            // An empty subfolder list means the library root, whose builder is used as is.
            if(parentPath != "")
            {
                driveItemRequestBuilder = driveItemRequestBuilder.ItemWithPath(parentPath);
            }
            var childrenRequest = driveItemRequestBuilder.Children.Request().Expand("listItem");
            var children = await GetAllChildren(childrenRequest);
            var checkoutChildren = await GetAllChildren(childrenRequest.Select("id,publication"));
            //Create a dict for books item publication
            var publicationDict = checkoutChildren.ToDictionary(result => result.Id, result => result.Publication);

            // User names are resolved before any row is built because BuildRow indexes the cache
            // directly for checked-out items; an owner with neither UserName nor EMail is never
            // cached, and its row then throws.
            foreach (var child in children)
            {
                if (child.ListItem.Fields.AdditionalData.TryGetValue("CheckoutUserLookupId", out object checkoutUserId)
                        && !_userIdToUserName.ContainsKey(checkoutUserId.ToString()))
                {
                    var checkoutUser = await _site.Lists["User Information List"].Items[checkoutUserId.ToString()].Fields.Request().GetAsync();
                    if (checkoutUser.AdditionalData.TryGetValue("UserName", out object userName) || checkoutUser.AdditionalData.TryGetValue("EMail", out userName))
                    {
                        _userIdToUserName.Add(checkoutUserId.ToString(), userName.ToString());
                    }                    
                }
            }

            foreach (var child in children)
            {
                var row = BuildRow(dt, Path.Combine(libraryName, parentPath).Replace('\\', '/'), child, publicationDict);
                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// Follows NextPageRequest until none is left, so results are complete regardless of page
        /// size; pages are fetched one after another.
        /// </summary>
        private static async Task<List<DriveItem>> GetAllChildren(IDriveItemChildrenCollectionRequest request)
        {
            var items = new List<DriveItem>();
            var page = await request.GetAsync();
            items.AddRange(page);
            while (page.NextPageRequest != null)
            {
                page = await page.NextPageRequest.GetAsync();
                items.AddRange(page);
            }
            return items;
        }

        /// <summary>
        /// Fills one row from a drive item; folders get no document type, size is converted to KB
        /// when present, and items missing from the publication dictionary are shown with no
        /// version and as not checked out.
        /// </summary>
        private DataRow BuildRow(DataTable dt, string libraryFolder, Microsoft.Graph.DriveItem child, Dictionary<string, PublicationFacet> publicationDict)
        {
            var row = dt.NewRow();
            row[SP_DATA_DOCUMENT_NAME] = child.Name;
            if (child.ListItem.Fields.AdditionalData.ContainsKey("Title"))
            {
                row[SP_DATA_DOCUMENT_TITLE] = child.ListItem.Fields.AdditionalData["Title"].ToString();
            }
            row[SP_DATA_DOC_ID] = child.Id;
            if (child.File != null)
            {
                row[SP_DATA_DOCUMENT_TYPE] = Path.GetExtension(child.Name).TrimStart('.');
            }
            row["created"] = child.CreatedDateTime;
            // CreatedBy, LastModifiedBy and the list item's content type are dereferenced without
            // checks, so items lacking them throw here.
            row["createdBy"] = child.CreatedBy.User.Id;
            row[SP_DATA_AUTHOR] = child.CreatedBy.User.DisplayName;
            row[SP_DATA_LAST_MODIFIED] = child.LastModifiedDateTime;
            row[SP_DATA_LAST_MODIFIED_BY] = child.LastModifiedBy.User.Id;
            row[SP_DATA_EDITOR] = child.LastModifiedBy.User.DisplayName;
            if (child.Size.HasValue)
            {
                row[SP_DATA_FILESIZE] = ConvertLBytesToKB(child.Size.Value);
            }
            row[SP_DATA_IS_SUBFOLDER] = child.Folder != null ? SP_DATA_YES : SP_DATA_NO;
            row[SP_DATA_LIBRARY_FOLDER] = libraryFolder;
            row[SP_DATA_CONTENT_TYPE] = child.ListItem.ContentType.Name;
            row[SP_DATA_CONTENT_TYPE_ID] = child.ListItem.ContentType.Id;
            if (!publicationDict.ContainsKey(child.Id))
            {
                row[SP_DATA_LATEST_VERSION] = "";
                row[SP_DATA_CHECKED_OUT] = SP_DATA_NO;
            }
            else
            {
                var publicationFacet = publicationDict[child.Id];
                row[SP_DATA_LATEST_VERSION] = publicationFacet.VersionId;
                // Checkout state comes only from the presence of the lookup id field, whose user
                // name must already be in the cache.
                var isCheckout = child.ListItem.Fields.AdditionalData.ContainsKey("CheckoutUserLookupId");
                row[SP_DATA_CHECKED_OUT] = isCheckout ? SP_DATA_YES : SP_DATA_NO;
                if (isCheckout)
                {
                    var checkoutUserId = child.ListItem.Fields.AdditionalData["CheckoutUserLookupId"].ToString();
                    row[SP_DATA_CHECKED_OUT_USER_ID] = checkoutUserId;
                    row[SP_DATA_CHECKED_OUT_BY] = _userIdToUserName[checkoutUserId];
                }
            }
            return row;
        }

        /// <summary>
        /// Loads the site's lists into the library map, logging in first when needed; only document
        /// libraries are kept unless pGetAllLists is true, and keys ignore case. On any failure the
        /// error is reported and null is returned while the previous map stays in place.
        /// </summary>
        internal override Dictionary<string, string> GetLibraryNamesFromSite(bool pGetAllLists = false)
        {
            if (!UseGraphAPI)
            {
                return base.GetLibraryNamesFromSite(pGetAllLists);
            }

            try
            {
                if (DMSState != DMSState.loggedIn || _client == null)
                {
                    Login();
                }

                var task = Task.Run(async () =>
                {
                    var request = await _site.Lists.Request().GetAsync();
                    // ToDictionary throws if two kept lists share a name ignoring case, which
                    // lands in the catch below.
                    _libraryNameToGuid = request.Where(a => pGetAllLists || a.ListInfo.Template == "documentLibrary").ToDictionary(
                        a => a.Name,
                        a => a.Id.ToString(), StringComparer.OrdinalIgnoreCase);
                });
                //Just wait for this so we can resume with the data
                Revu.Application.AwaitTask(task);
                return _libraryNameToGuid;
            }
            catch (Exception e)
            {
                Analytics.HandledException(e, "GetLibraryNamesFromSiteException");
                PDFUtil.Report.Err(e);
            }
            return null;
        }

        /// <summary>
        /// Blocks on the async version query; its result is null on any failure.
        /// </summary>
        internal override DataTable QueryVersions(string pFileName, string pXmlQuery)
        {
            if (!UseGraphAPI)
            {
                return base.QueryVersions(pFileName, pXmlQuery);
            }

            var task = Task.Run(async () => await QueryVersionsAsync(pFileName, pXmlQuery));
            Revu.Application.AwaitTask(task);
            return task.Result;
        }

        /// <summary>
        /// Packs "major.minor" into one integer as major × 512 + minor, e.g. "2.3" gives 1027; used
        /// both for sorting versions numerically and for history URLs.
        /// </summary>
        private static int VersionStringToInt(string version)
        {
            var segments = version.Split('.');
            return int.Parse(segments[0]) * 512 + int.Parse(segments[1]);
        }
        /// <summary>
        /// Inverse of VersionStringToInt, e.g. 1027 gives "2.3"; minors of 512 or more would not
        /// survive the round trip.
        /// </summary>
        private static string VersionIntToString(int version)
        {
            int major = version / 512;
            int minor = version % 512;
            return $"{major}.{minor}";
        }

        /// <summary>
        /// Builds the version history table by pairing list item versions, which carry fields and
        /// comments, with drive item versions, which carry sizes, both sorted newest first; any
        /// failure is reported and returns null.
        /// </summary>
        internal async Task<DataTable> QueryVersionsAsync(string pFileName, string xmlQuery)
        {
            try
            {
                string file = pFileName.PercentEncodeSpeacialChars();

                // Rows below are written with literal column names, so they must match the values
                // of these SP_VERSIONDATA constants.
                var _dt = new DataTable();
                _dt.Columns.Add(SP_VERSIONDATA_VERSION);
                _dt.Columns.Add("created");
                _dt.Columns.Add("createdBy");
                _dt.Columns.Add(SP_VERSIONDATA_FILESIZE);
                _dt.Columns.Add(SP_VERSIONDATA_COMMENTS);
                _dt.Columns.Add(SP_VERSIONDATA_URL);
                _dt.Columns.Add(SP_VERSIONDATA_IS_LATEST);

                (string libraryName, string relativePath) = ParseUrl(pFileName);

                if (_libraryNameToGuid == null)
                {
                    GetLibraryNamesFromSite(false);
                }
                var guid = _libraryNameToGuid[libraryName];

                // The drive versions request is started first and awaited last, so it runs
                // alongside the item and list item version requests.
                var getDriveItemVersions = _site.Lists[guid].Drive.Root.ItemWithPath(relativePath).Versions.Request().GetAsync();
                var driveItem = await _site.Lists[guid].Drive.Root.ItemWithPath(relativePath).Request().Expand("listItem").GetAsync();
                //uhh, this seems wasteful, they should allow this to be included in the driveItem without needing to request it twice
                var listItemVerisons = await _site.Lists[guid].Items[driveItem.ListItem.Id].Versions.Request().GetAsync();
                var getVersionInfo = await getDriveItemVersions;

                try
                {
                    bool removeExtraFirst = true;
                    bool first = true;

                    //Zip the two version lists together, order by most recent first
                    var zipped = listItemVerisons.OrderByDescending(version => VersionStringToInt(version.Id))
                                       .Zip(getVersionInfo.OrderByDescending(version => VersionStringToInt(version.Id)),
                        (listVersion, driveVersion) =>
                        {
                            //For the last version removal, we need to remove latest version IF it is a checkout. The simplest way to do this is to
                            //know if the latest version has a CheckoutUserLookupId field associated with it and if it's our username. If the latest version
                            //is our checkout, we don't want to include it in the version history, but need to be carefull
                            if(removeExtraFirst && listVersion.Fields.AdditionalData.TryGetValue("CheckoutUserLookupId", out object checkoutUserId) && _userIdToUserName.TryGetValue(checkoutUserId.ToString(), out string _loginName) && String.Equals(_loginName, LoginName, StringComparison.OrdinalIgnoreCase))
                            {
                                removeExtraFirst = false;
                                return null;
                            }

                            var row = _dt.NewRow();
                            row["isLatest"] = first ? "Yes" : "No";
                            first = false;
                            row["version"] = listVersion.Id;
                            if(DateTime.TryParse(listVersion.Fields.AdditionalData["Modified"].ToString(), out DateTime modified))
                            {
                                row["created"] = modified;
                            }
                            // Modified, email and _CheckinComment fields are indexed directly, so
                            // a version lacking any of them throws into the inner catch.
                            row["createdBy"] = listVersion.LastModifiedBy.User.AdditionalData["email"].ToString();
                            row["versionComments"] = listVersion.Fields.AdditionalData["_CheckinComment"].ToString();
                            row["versionUrl"] = $"{m_oDMSConfig.Site.TrimEnd('/')}/_vti_history/{VersionStringToInt(listVersion.Id)}/{libraryName}/{relativePath}";
                            if (driveVersion.Size != null)
                                row["versionSize"] = ConvertLBytesToKB(driveVersion.Size.Value);
                            return row;
                        });
                    //Sometimes zipping would throw null refs, but that is due to the removal
                    foreach(var row in zipped)
                    {
                        // Null entries are the skipped checkout versions.
                        if(row != null)
                        {
                            _dt.Rows.Add(row);
                        }
                    }

                    _dt.AcceptChanges();
                }
                catch (Exception e)
                {
                    Analytics.HandledException(e, "QueryVersionsAsyncInnerException");
                    PDFUtil.Report.Err(e);
                    return null;
                }

                return _dt;
            }
            catch (Exception e)
            {
                Analytics.HandledException(e, "QueryVersionsAsyncOuterException");
                PDFUtil.Report.Err(e);
                return null;
            }
        }
        /// <summary>
        /// Creates a subfolder through Graph after ensuring a login; reports whether creation
        /// succeeded and whether the folder already existed.
        /// </summary>
        internal override Boolean CreateSubFolderOnline(string pSubFolder, out bool pAlreadyExists)
        {
            if (!UseGraphAPI)
            {
                return base.CreateSubFolderOnline(pSubFolder, out pAlreadyExists);
            }
            pAlreadyExists = false;
            //No checkin since you can't checkin an empty folder
            if (!Login())
            {
                return false;
            }
            bool success = false;
            bool alreadyExists = false;
            DMSDialogs.DialogSharePointProgress.RunProgress(new DradeZa.Handler(() =>
            {
                try
                {
                    var task = Task.Run(async () => await CreateSubFolder(pSubFolder));
                    Revu.Application.AwaitTask(task);
                    success = task.Result.success;
                    alreadyExists = task.Result.alreadyExists;
                }
                catch (Exception e)
                {
                    Analytics.HandledException(e, "CreateSubFolderOnlineException");
                    PDFUtil.Report.Err(e);

                    // A CSOM ServerException carrying this particular server error code is treated
                    // as the folder already existing.
                    if(e is ServerException serv)
                    {
                        alreadyExists = serv.ServerErrorCode == -2130245363;
                    }
                }
            }));
            pAlreadyExists = alreadyExists;
            return success;
        }

        struct CreateSubFolderResult
        {
            public bool success;
            public bool alreadyExists;
        }

        struct GetDocumentDataRowResult
        {
            public DataRow dataRow;
            public string listId;
        }

        /// <summary>
        /// Creates the last path segment as a folder under its parent, e.g. "Docs/A/New" creates
        /// "New" inside "A" of library "Docs", and "Docs/New" creates it at the library root.
        /// </summary>
        private async Task<CreateSubFolderResult> CreateSubFolder(string Path)
        {
            try
            {
                // remove the file name from the end of the path, save the path with no file name so we can manually pass it to the API request
                string[] pathWithoutFilename = Path.Split('/');
                // Drops the library and the new folder name, keeping only the middle segments;
                // "Docs/A/B/New" gives "A/B".
                var pathUrl = String.Join("/", pathWithoutFilename.Skip(1).Take(pathWithoutFilename.Count() - 2).ToArray());

                string libraryName = SplitIntoLibraryAndSubFolders(Path, out List<string> subFolderNames);

                if (!_libraryNameToGuid.TryGetValue(libraryName, out string guid))
                {
                    return new CreateSubFolderResult { success = false, alreadyExists = false };
                }

                guid = _libraryNameToGuid[libraryName];
                // Conflict behavior "fail" makes Graph reject an existing name instead of
                // renaming, which surfaces as nameAlreadyExists below.
                var driveItem = new Microsoft.Graph.DriveItem
                {
                    Name = subFolderNames.Last(),
                    Folder = new Microsoft.Graph.Folder(),
                    AdditionalData = new Dictionary<string, object>()
                        {
                            {"@microsoft.graph.conflictBehavior", "fail"}
                        }
                };

                var driveItemBuilder = _site.Lists[guid].Drive.Root;
                if (pathUrl != "")
                {
                    driveItemBuilder = driveItemBuilder.ItemWithPath(pathUrl);
                }

                await driveItemBuilder.Children
                    .Request()
                    .AddAsync(driveItem);

                return new CreateSubFolderResult { success = true, alreadyExists = false };
            }
            catch(Exception e)
            {
                Analytics.HandledException(e, "CreateSubFolderException");
                PDFUtil.Report.Err(e);
                // alreadyExists is true only for a Graph nameAlreadyExists error; every other
                // error reports plain failure.
                return new CreateSubFolderResult { success = false, alreadyExists = e is Microsoft.Graph.ServiceException serv && serv.Error.Code == "nameAlreadyExists"};

            }
        }

        /// <summary>
        /// Restores the given version id through Graph, filling the library map first if needed;
        /// errors are reported and return false. An unknown library throws before the try block.
        /// </summary>
        private async Task<bool> RestoreOldVersion(String pRemotePath, String pVersionId)
        {
            (string strListName, string strFilePath) = ParseUrl(pRemotePath);

            if (_libraryNameToGuid == null)
            {
                _libraryNameToGuid = GetLibraryNamesFromSite();
            }
            String guid = _libraryNameToGuid[strListName];
            try
            {
                var task = _site.Lists[guid].Drive.Root.ItemWithPath(strFilePath).Versions[pVersionId].RestoreVersion().Request().PostAsync();
                await task;

                return true;
            } catch (Exception e)
            {
                Analytics.HandledException(e, "RestoreOldVersionException");
                PDFUtil.Report.Err(e);
                return false;
            }
            

        }

        /// <summary>
        /// Runs the Graph restore inside the progress dialog; innerXml is always null on this path,
        /// and any exception counts as an error.
        /// </summary>
        protected override Boolean DoRestoreOldVersion(string pCurFileName, string pVersion, out string innerXml)
        {
            if (!UseGraphAPI)
            {
                return base.DoRestoreOldVersion(pCurFileName, pVersion, out innerXml);
            }
            innerXml = null;

            bool error = false;

            DMSDialogs.DialogSharePointProgress.RunProgress(new DradeZa.Handler(() =>
            {
                try
                {
                    //Run the restoration inside the progress dialog handler
                    var task = Task.Run(async () => await RestoreOldVersion(pCurFileName, pVersion));
                    Revu.Application.AwaitTask(task);

                    error = !task.Result;
                }
                catch (Exception e)
                {
                    Analytics.HandledException(e, "DoRestoreOldVersionException");
                    PDFUtil.Report.Err(e);
                    error = true;
                }

            }));

            return !error;
        }

        /// <summary>
        /// Deleting old versions always uses CSOM, even when UseGraphAPI is set, after a base login
        /// with empty credentials whose result is not checked.
        /// </summary>
        protected override Boolean DoDeleteOldVersion(string pCurFileName, string pVersion, out string innerXml)
        {
            bool error_on_login = false;
            bool userCancelled;
            base.Login(DataSource, string.Empty, string.Empty, new SecureString(), out userCancelled, false, false, ref error_on_login);
            return base.DoDeleteOldVersion(pCurFileName, pVersion, out innerXml);
        }
        #endregion
    }

}
