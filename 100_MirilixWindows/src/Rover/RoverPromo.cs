/*
 * Decides whether to show a promotional announcement dialog, fetches its content from a promo
 * gateway service, shows it, and records the user's answer through GenericRegistryValues and
 * analytics events. GetGatewayUrl resolves the gateway address once and derives the status key
 * from it. Both public entry points call it before anything else, because every status read or
 * write depends on that key. GetShouldShowPromo gates the dialog on entitlement, the enable flag,
 * the stored status and a seven-day reminder interval. TryGetRoverPromoResponse posts the request
 * and, as side effects, caches the promo URL, help-menu text and the ended state.
 */
using System;
using System.Diagnostics;
using System.Text;

using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.Rover;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs.Announcements;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Entitlement;

namespace Mirilix.Windows.Rover
{
    using Redline = Mirilix.Framework.Redline;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

    public class RoverPromo
    {
        #region Private Variables
        /// <summary>
        /// Filled by GetGatewayUrl and reused for every client. While it is empty, the next
        /// GetGatewayUrl call fetches it again.
        /// </summary>
        private string _gatewayUrl;
        /// <summary>
        /// Holds "PromoStatus" followed by the CRC32 of the ASCII gateway URL, so each gateway
        /// keeps its own stored status. An empty URL gives "PromoStatus0".
        /// </summary>
        private string _regStatusKey;

        /// <summary>
        /// Last URL or AltUrl received from the service. It is read through PromoUrl, which falls
        /// back to the default page.
        /// </summary>
        private string _promoUrl;

        /// <summary>
        /// Seconds subtracted from the link lifetime in IsLinkExpired, so a link close to expiry is
        /// treated as already expired.
        /// </summary>
        private const int LINK_EXPIRATION_GRACE_PERIOD = 60;

        public const string DEFAULT_APP_HOME_PAGE = "https://app.promo.example/";

        /// <summary>
        /// Event names sent to analytics under AnalyticsCategory.Announcement, one for each way the
        /// dialog can end.
        /// </summary>
        private const string DONT_SHOW_AGAIN = "dont_show_again";
        private const string LEARN_MORE = "learn_more";
        private const string PREVIOUSLY_CHOSE_REMIND = "learn_more_after_previous_remind";
        private const string REMIND_ME_LATER = "remind_me_later";
        private const string X_ESCAPE = "x_escape";

        private const string REG_STATUS_PREFIX = "PromoStatus";

        // Promo status values stored in the registry
        private const int RESPONSE_TRACK_NONE = 0;
        /// <summary>
        /// Order matters: GetShouldShowPromo treats every value from DONT_SHOW upward, both 2 and
        /// 3, as permanently suppressed.
        /// </summary>
        private const int RESPONSE_TRACK_REMIND = 1;
        private const int RESPONSE_TRACK_DONT_SHOW = 2;
        private const int RESPONSE_TRACK_PROMOTION_ENDED = 3;

        #endregion Private Variables

        #region Instance Variables
        private readonly IAnalytics _analytics;
        private readonly IEntitlementService _entitlementService;
        private readonly RoverPromoClientFactory _clientFactory;

        /// <summary>
        /// Count of one, so concurrent callers of GetGatewayUrl fetch the gateway once and do not
        /// race on the two fields.
        /// </summary>
        private readonly SemaphoreSlim _getGatewaySync;
        #endregion Instance Variables


        /// <summary>
        /// Analytics and entitlement must be non-null; the client factory is stored unchecked.
        /// </summary>
        public RoverPromo(RoverPromoClientFactory pClientFactory, IAnalytics pAnalytics, IEntitlementService pEntitlementService)
        {
            _clientFactory = pClientFactory;
            _analytics = pAnalytics ?? throw new ArgumentNullException(nameof(pAnalytics));
            _entitlementService = pEntitlementService ?? throw new ArgumentNullException(nameof(pEntitlementService));
            _getGatewaySync = new SemaphoreSlim(1, 1);
        }

        private async Task GetGatewayUrl()
        {
            try
            {
                await _getGatewaySync.WaitAsync();
                // Fetches only when no URL is cached, so after a successful fetch the key stays
                // fixed.
                if (_gatewayUrl.IsNullOrEmpty())
                {
                    _gatewayUrl = await _clientFactory.GetPromoGatewayUrl();
                    int hash = 0;
                    if (!_gatewayUrl.IsNullOrEmpty())
                        hash = CRC32.CalculateCRC(Encoding.ASCII.GetBytes(_gatewayUrl));
                    _regStatusKey = $"{REG_STATUS_PREFIX}{hash}";
                }
            }
            finally
            {
                _getGatewaySync.Release();
            }
        }

        private string PromoUrl
        {
            get
            {
                return _promoUrl.IsNullOrEmpty() ? DEFAULT_APP_HOME_PAGE : _promoUrl;
            }
            set
            {
                _promoUrl = value;
            }
        }

        /// <summary>
        /// Pop Modal GUI if requirements are met 
        /// </summary>
        public async Task ShowPromoModal()
        {
            // Must run first: GetShouldShowPromo reads the status under _regStatusKey.
            await GetGatewayUrl();
            if (!GetShouldShowPromo())
            {
                return;
            }

            RoverPromoResponse response = await TryGetRoverPromoResponse();
            // A response that is disabled, inactive or ended shows nothing. An ended response has
            // already been recorded inside TryGetRoverPromoResponse.
            if (response == null || !response.Enabled || !response.PromoActive || response.PromoEnded)
                return;

            // The dialog needs somewhere to send the user, at least a title and button text, and
            // some header, body or HTML content.
            if (response.Url.IsNullOrEmpty() && response.AltUrl.IsNullOrEmpty())
                return;

            if (response.Title.IsNullOrEmpty() || response.ButtonText.IsNullOrEmpty())
                return;

            if (response.Header.IsNullOrEmpty() && response.Body.IsNullOrEmpty() && response.HtmlContent.IsNullOrEmpty())
                return;

            // Taken before the modal opens, so the time the user spends reading counts against the
            // link's expiration.
            DateTime linkStartTime = DateTime.Now;

            AnnouncementViewModel announcementViewModel =
                new AnnouncementViewModel(
                    response.Title,
                    response.Header,
                    response.Body,
                    response.SecondaryText,
                    response.ButtonText,
                    response.Width,
                    response.Height,
                    response.HtmlContent);

            var retval = await announcementViewModel.DialogService.ShowModalAsync(announcementViewModel, Redline.Core.ParentWindow);
            switch (retval)
            {
                // Positive is the "learn more" button. The earlier remind status is checked before
                // it is overwritten below.
                case BBDialogResult.Positive:
                    // if they chose 'Remind Me Later' and then changed their mind again
                    if (GenericRegistryValues.GetPromoStatus(_regStatusKey) == RESPONSE_TRACK_REMIND)
                    {
                        _analytics.EventTrack(AnalyticsCategory.Announcement, PREVIOUSLY_CHOSE_REMIND);
                    }


                    // An expired link is refreshed with a link-only request before browsing;
                    // otherwise the cached PromoUrl is opened directly.
                    if (IsLinkExpired(linkStartTime, response.Expiration))
                    {
                        await BrowsePromoUrl();
                    }
                    else
                    {
                        DoBrowse();
                    }
                    // Runs after BrowsePromoUrl as well, so this path always ends with status
                    // DONT_SHOW.
                    SetDoNotShowAgain();
                    _analytics.EventTrack(AnalyticsCategory.Announcement, LEARN_MORE);
                    break;
                case BBDialogResult.Negative:
                    SetDoNotShowAgain();
                    _analytics.EventTrack(AnalyticsCategory.Announcement, DONT_SHOW_AGAIN);
                    break;
                // Cancel stores a timestamp so that the dialog returns after seven days.
                case BBDialogResult.Cancel:
                    SetRemindMeLater();
                    _analytics.EventTrack(AnalyticsCategory.Announcement, REMIND_ME_LATER);
                    break;
                // Closing the dialog without a button is also treated as remind-later, but
                // reported under its own event name.
                case BBDialogResult.None:
                default:
                    SetRemindMeLater();
                    _analytics.EventTrack(AnalyticsCategory.Announcement, X_ESCAPE);
                    break;
            }
        }

        /// <summary>
        /// Browse to last set Promotional URL
        /// </summary>
        public async Task BrowsePromoUrl()
        {
            await GetGatewayUrl();
            // The response is discarded; the call is made only to refresh PromoUrl. If it fails,
            // the previous or default URL is opened.
            await TryGetRoverPromoResponse(true);
            DoBrowse();
            // Keeps PROMOTION_ENDED instead of downgrading it to DONT_SHOW.
            if (GenericRegistryValues.GetPromoStatus(_regStatusKey) != RESPONSE_TRACK_PROMOTION_ENDED)
            {
                SetDoNotShowAgain();
            }
        }

        /// <summary>
        /// True only when the feature is enabled and the user has already answered the dialog
        /// (remind or don't show), and the promotion has not ended.
        /// </summary>
        public bool ShouldShowPromoInHelp()
        {
            return GenericRegistryValues.IsRoverPromoEnabled
                && GenericRegistryValues.GetPromoStatus(_regStatusKey) != RESPONSE_TRACK_NONE
                && GenericRegistryValues.GetPromoStatus(_regStatusKey) != RESPONSE_TRACK_PROMOTION_ENDED;
        }

        /// <summary>
        /// Returns null when the serial number is not an integer or no client could be created;
        /// callers treat null as nothing to show.
        /// </summary>
        private async Task<RoverPromoResponse> TryGetRoverPromoResponse(bool linkOnly = false)
        {
            // PromoAPI expects this to be an int
            // It won't be anything other than an int in our wild.
            // Lets detect anyway and skip the request.
            if (!int.TryParse(GenericRegistryValues.SerialNumberFromRegistry, out int serialNumber))
                return null;

            // Parse UILanguage from culture code. For example "en" for english or "ja" for japanese.
            // This comes from the Resources (.resx) files.
            string uiLanguage = LocalizationUtil.GetCurrentUiLanguageTag();

            // parse country code. For example "en-US".
            // Assumes there's one configured per culture code in promo service.
            string country = CultureInfo.InstalledUICulture.Name;
            RoverPromoRequest request = new RoverPromoRequest(serialNumber, country, uiLanguage);

            RoverPromoResponse response = null;

            // The client is disposed right after the single post; the response is used after
            // disposal.
            using (RoverPromoClient roverPromoClient = await _clientFactory.CreateClient(_gatewayUrl))
            {
                if (roverPromoClient == null)
                    return null;

                response = await roverPromoClient.PostRequest(request, CancellationToken.None, linkOnly);
            }
            if (response != null)
            {
                if (response.PromoEnded)
                {
                    SetPromotionEnded();
                }
                if (!response.HelpMenuText.IsNullOrEmpty())
                {
                    GenericRegistryValues.RoverPromoHelpMenuText = response.HelpMenuText;
                }
                // Url takes precedence over AltUrl, and an empty response leaves the cached
                // PromoUrl unchanged.
                if (!response.Url.IsNullOrEmpty())
                {
                    PromoUrl = response.Url;
                }
                else if (!response.AltUrl.IsNullOrEmpty())
                {
                    PromoUrl = response.AltUrl;
                }
            }

            return response;
        }

        private bool GetShouldShowPromo()
        {
            // No Markup = No Rover
            if ((!_entitlementService.IsFeatureEnabled("Application.MarkupMode") || !GenericRegistryValues.IsRoverPromoEnabled))
            {
                return false;
            }

            int trackValue = GenericRegistryValues.GetPromoStatus(_regStatusKey);

            // Maiden Modal run
            if (trackValue == RESPONSE_TRACK_NONE)
            {
                return true;
            }
            // Covers both DONT_SHOW and PROMOTION_ENDED.
            if (trackValue >= RESPONSE_TRACK_DONT_SHOW)
            {
                return false;
            }

            // Was marked remind me later, time to remind them again.
            // This doesn't compute time zones, meaning someone could open the app wait 7 hours, close the app. Move to a different time zone and not show promo until another 7 hours pass.
            DateTime previousRoverModalChoice = DateTime.FromBinary(GenericRegistryValues.RoverPromoTimeStamp);
            // Here the status is REMIND, and 7 * 24 = 168 hours. Example: remind chosen 100 hours
            // ago gives false; 170 hours ago gives true.
            return DateTime.Now.Subtract(previousRoverModalChoice).TotalHours >= 7 * 24;
        }

        /// <summary>
        /// Expiration is in seconds, and zero always counts as expired. Example: expiration 300 and
        /// 250 s elapsed gives 250 + 60 = 310 &gt; 300, so expired; 200 s elapsed gives 260, so not
        /// expired.
        /// </summary>
        private bool IsLinkExpired(DateTime startTime, int expiration)
        {
            if (expiration == 0)
            {
                return true;
            }
            return (DateTime.Now.Subtract(startTime).TotalSeconds + LINK_EXPIRATION_GRACE_PERIOD) > expiration;
        }

        private void DoBrowse()
        {
            // Starting a process with a URL opens it in the system's default handler.
            Process.Start(PromoUrl);
        }

        private void SetRemindMeLater()
        {
            // Stored with ToBinary so GetShouldShowPromo can restore the same DateTime with
            // FromBinary.
            GenericRegistryValues.RoverPromoTimeStamp = DateTime.Now.ToBinary();
            GenericRegistryValues.SetPromoStatus(_regStatusKey, RESPONSE_TRACK_REMIND);
        }

        private void SetDoNotShowAgain()
        {
            // Cleared because only REMIND reads the timestamp.
            GenericRegistryValues.RoverPromoTimeStamp = 0;
            GenericRegistryValues.SetPromoStatus(_regStatusKey, RESPONSE_TRACK_DONT_SHOW);
        }

        private void SetPromotionEnded()
        {
            GenericRegistryValues.RoverPromoTimeStamp = 0;
            GenericRegistryValues.SetPromoStatus(_regStatusKey, RESPONSE_TRACK_PROMOTION_ENDED);
        }
    }
}
