/*
 * Backs the dialog that offers a new application version: it shows the release notes as an HTML
 * data URL and handles the install, remind-later and skip-version choices. OK clears any
 * postponement, checks disk space for the installer and closes with OK only when there is room.
 * Cancel records the current time as a postponement, and SkipVersion asks for confirmation,
 * records the version to skip and closes with Cancel. Navigation requests from the embedded frame
 * other than the summary page are cancelled, and whole http or https addresses are passed to
 * Process.Start instead.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Web;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.InAppUpdate;
using Mirilix.Windows.UI.Themes;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Dialogs.InAppUpdates
{
    public class AppUpdateNotesViewModel : WindowViewModel
    {
        private readonly DownloadInfo _info;
        private readonly ILogger _logger;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Built on the first read of SummaryUrl, so theme colours are taken at that moment and not
        /// refreshed afterwards.
        /// </summary>
        private readonly Lazy<string> _summaryUrl;

        /// <summary>
        /// Matches an http or https scheme followed by every character up to the next whitespace;
        /// LinkReplace wraps each match in an anchor that uses it as both target and text.
        /// </summary>
        private const string HttpPattern = @"((?:http|https):\/\/\S+)";
        private const string LinkReplace = @"<a href=""$1"">$1</a>";

        /// <summary>
        /// info is required; logger and analytics may be null and are then skipped.
        /// </summary>
        public AppUpdateNotesViewModel(DownloadInfo info, ILogger logger, IAnalytics analytics)
        {
            _info = info ?? throw new ArgumentNullException(nameof(info));
            _logger = logger;
            _analytics = analytics;
            _summaryUrl = new Lazy<string>(CreateSummaryDataUrl);

            SkipVersionCommand = new RelayCommand<object>(e => SkipVersion());
            FrameRequestCommand = new RelayCommand<object>(OnFrameRequestExecute);

            StrNewRevuVersion = $"{CoreLoc.Regional.StrRevu} {string.Format(CoreLoc.Translated.StrNewRevuVersion, info.Version)}";
        }

        public IBBCommand SkipVersionCommand { get; }

        public IBBCommand FrameRequestCommand { get; }

        public override string Title => CoreLoc.Translated.StrUpdateRevu;

        public string StrNewRevuVersion { get; }

        public string SummaryUrl => _summaryUrl.Value;

        public void SkipVersion()
        {
            var message = new MessageBoxViewModel(
                CoreLoc.Translated.StrUpdateRevu,
                CoreLoc.Translated.StrConfirmSkipUpdateHeader,
                CoreLoc.Translated.StrConfirmSkipUpdateMsg,
                AlertButtons.YesNo,
                AlertIcons.Warning,
                false,
                null,
                BBDialogResult.OK);

            if (DialogService.ShowModal(message) == BBDialogResult.Yes)
            {
                SkipThisVersion();
                RequestClose(BBDialogResult.Cancel);
            }
        }

        /// <summary>
        /// Clears a pending postponement before tracking the download request, then closes with OK
        /// only when the disk-space check reports enough room for the installer.
        /// </summary>
        protected override async void OnOkExecute(object arg)
        {
            if (GenericRegistryValues.PostponedUpdateTimeStamp != 0)
            {
                GenericRegistryValues.PostponedUpdateTimeStamp = 0;
            }

            _analytics?.EventTrack(AnalyticsCategory.InAppUpdate, @"DownloadRequested");

            var hasEnoughSpace = await InAppUpdateProcess.CheckDiskSpaceDisplayMsgAsync(_info.InstallerFilePath, _info.FileSize);
            RequestClose(hasEnoughSpace ? BBDialogResult.OK : BBDialogResult.Cancel);
        }

        protected override void OnCancelExecute(object arg)
        {
            _analytics?.EventTrack(AnalyticsCategory.InAppUpdate, @"RemindMeLater");

            // ToBinary keeps the DateTime kind along with the ticks, so DateTime.FromBinary can
            // restore the same value.
            GenericRegistryValues.PostponedUpdateTimeStamp = DateTime.Now.ToBinary();
            base.OnCancelExecute(arg);
        }

        /// <summary>
        /// Lets the frame load only the generated summary page. Every other request is cancelled in
        /// finally, and only a whole-string http or https address with no whitespace is started as
        /// a process; errors from starting it are logged.
        /// </summary>
        private void OnFrameRequestExecute(object obj)
        {
            if (!(obj is FrameRequestEventArgs e) || e.Url == SummaryUrl) return;

            try
            {
                var isLink = Regex.IsMatch(e.Url, @"^((?:http|https):\/\/\S+)$");
                if (isLink)
                {
                    System.Diagnostics.Process.Start(e.Url);
                }
            }
            catch (Exception ex)
            {
                _logger?.Err(ex);
            }
            finally
            {
                e.Cancel = true;
            }
        }

        private void SkipThisVersion()
        {
            GenericRegistryValues.InAppUpdateVersionToSkip = _info.Version;
            _analytics?.EventTrack(AnalyticsCategory.InAppUpdate, @"UpdateSkipped");
        }

        /// <summary>
        /// Builds the whole page and percent-escapes it into a data: URL, so the frame needs no
        /// file or server.
        /// </summary>
        private string CreateSummaryDataUrl()
        {
            var sb = new StringBuilder();
            sb.AppendLine(@"<html>");
            sb.AppendLine(GetStyle());
            sb.AppendLine(GetBody());
            sb.Append(@"</html>");

            return $"data:text/html,{Uri.EscapeDataString(sb.ToString())}";
        }

        private string GetStyle()
        {
            Color fontColor = BBTheme.Theme.PrimaryTextColor, linkColor = BBTheme.Theme.ItemTintColor;

            // Produces #RRGGBBAA in lowercase hex with alpha last, as CSS expects; e.g. opaque red
            // (255,0,0,255) becomes #ff0000ff.
            string HexConverter(Color c) => $"#{c.R:x2}{c.G:x2}{c.B:x2}{c.A:x2}";
            string fontColorHex = HexConverter(fontColor), linkColorHex = HexConverter(linkColor);

            var sb = new StringBuilder();
            sb.AppendLine(@"<style>");
            sb.AppendLine($"body {{font-family: Roboto, Arial; color: {fontColorHex};}}");
            sb.AppendLine($"a {{color: {linkColorHex};}}");
            sb.AppendLine(@"h4 {margin-top: 20px; margin-bottom: 20px;}");
            sb.AppendLine(@"li {margin-top: 10px; margin-bottom: 20px;}");
            sb.Append(@"</style>");

            return sb.ToString();
        }

        private string GetBody()
        {
            // A note that already starts with <body>, in any case, is used as given, without
            // encoding.
            if (_info.ReleaseNote.StartsWith(@"<body>", StringComparison.OrdinalIgnoreCase)) return _info.ReleaseNote;

            var sb = new StringBuilder();
            // Encoding first keeps note text from adding markup, and running the link replacement
            // afterwards keeps the inserted anchor tags unescaped.
            var releaseNote = Regex.Replace(WebUtility.HtmlEncode(_info.ReleaseNote), HttpPattern, LinkReplace);
            var releaseNoteLabel = WebUtility.HtmlEncode(_info.ProductName + @" " + CoreLoc.Translated.StrReleaseNotes);
            // Each non-empty line becomes one list item; e.g. "Faster load\n\nNew tools" yields
            // two items, with the blank line dropped.
            var notes = releaseNote.Split(new[] { "\n", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();

            sb.AppendLine(@"<body>");
            sb.AppendLine(@"<h4>" + releaseNoteLabel + @"</h4>");
            sb.Append(@"<ul>");

            foreach (var note in notes) sb.AppendLine(@"<li>" + note + @"</li>");

            sb.AppendLine(@"</ul>");
            sb.Append(@"</body>");

            return sb.ToString();
        }
    }
}
