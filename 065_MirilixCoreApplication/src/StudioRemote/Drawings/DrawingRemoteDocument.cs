/*
 * Wraps one published drawing sheet version from a project as a read-only remote PDF document: it
 * loads the sheet from cache or downloads it, opens it in the document collection, and keeps it in
 * step with project updates. The constructor subscribes to the project's online, markup cache,
 * filing cabinet and service updater events, and Close removes those same subscriptions, so an
 * instance keeps receiving them until it is closed. OpenDocument fetches the PDF through the
 * project's drawing provider while holding OpenLock, then hands the file to the private overload,
 * which activates the document and pulls markups from the cache. The published alternate versions
 * of the same sheet drive the out-of-date banner and the version-open command, and they decide
 * whether sheet navigation and hyperlink editing are offered, since those need the newest
 * published version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Core.Graphics;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Application.StudioRemote.Drawings
{
    using PDF = DradeZa;
    public class DrawingRemoteDocument : ARemoteDocument, IStudioDrawingRemoteDocument
    {
        /// <summary>
        /// Holds one slot and serializes OpenDocument against Close, so an instance's open and
        /// close steps do not interleave; OpenDocument keeps it for the whole download-and-activate
        /// sequence.
        /// </summary>
        private readonly SemaphoreSlim OpenLock = new SemaphoreSlim(1);
        private readonly Documents _documents;
        private readonly Regex _whitespaceChars;
        private readonly Regex _invalidFileNameChars;
        public event EventHandler OnVersionInfoUpdate;
        public event EventHandler OnOnlineChanged;
        public bool TriggeredNavigation;

        private WeakEventManager _weakEventManager = new WeakEventManager();
        /// <summary>
        /// Subscriptions go through a WeakEventManager rather than a delegate field, and
        /// OnFilingCabinetUpdate raises the event by this name when the published version set
        /// changes.
        /// </summary>
        public event EventHandler OnAlternateVersionsUpdate
        {
            add { _weakEventManager.Subscribe<EventArgs>(nameof(OnAlternateVersionsUpdate), value); }
            remove { _weakEventManager.Unsubscribe<EventArgs>(nameof(OnAlternateVersionsUpdate), value); }
        }

        public OpenStatusEnum OpenStatus { get; set; }
        public DrawingSheetVersionInfo Sheet { get; private set; }
        public IEnumerable<DrawingSheetVersionInfo> AlternateVersions { get; private set; }
        /// <summary>
        /// True only between the start of OpenDocument and its outcome; Close reads it to decide
        /// whether it may wait on OpenLock.
        /// </summary>
        private bool IsOpening => OpenStatus == OpenStatusEnum.Opening;

        public override string UserName => Sheet.UserId;
        public override string RemoteID => Sheet.Id.ToString();
        /// <summary>
        /// Each whitespace character is replaced by one space on its own, without merging runs; for
        /// example drawing number "A-101" and title "Floor\tPlan" give "A-101 - Floor Plan", and an
        /// empty title gives just "A-101".
        /// </summary>
        public string RemoteDisplayName => _whitespaceChars.Replace(Sheet.DrawingNumber + ((string.IsNullOrEmpty(Sheet.Title)) ? "" : " - " + Sheet.Title), " ");
        /// <summary>
        /// Every character that Path.GetInvalidFileNameChars reports is turned into "-", so a
        /// display name such as "A/101 - Plan" becomes "A-101 - Plan".
        /// </summary>
        public override string RemoteFileName => _invalidFileNameChars.Replace(RemoteDisplayName, "-");
        public override string SourceName => ProjectViewModel.Project.Info.Name;
        public override string SourceId => Sheet.StudioProjectId;
        public override bool IgnoreOnDocDirty => true;
        public string ProjectDisplayId => ProjectViewModel.Project.Info.Id.Value;

        public RelayCommandAsync<object> OpenDrawingVersionCommand { get; }
        public StudioProjectViewModel ProjectViewModel { get; }
        public IFilingCabinetProvider FilingCabinetProvider => ProjectViewModel.Project.FilingCabinetProvider;
        public IDrawingNavigationManager NavigationManager { get; }

        public DrawingSheetVersionInfo NextSheet
        {
            // The navigation getters below share one rule: on a sheet that is not the newest
            // published version they return null (or 0 and 1 for the index and count), and a
            // missing NavigationManager gives the same result.
            get
            {
                
                if (!CanNavigate())
                {
                    return null;
                }
                return NavigationManager?.GetNextSheet(Sheet);
            }
        }

        public DrawingSheetVersionInfo PreviousSheet
        {
            get
            {
                
                if (!CanNavigate())
                {
                    return null;
                }
                return NavigationManager?.GetPreviousSheet(Sheet);
            }
        }

        public DrawingSheetVersionInfo FirstSheet
        {
            get
            {
                
                if (!CanNavigate())
                {
                    return null;
                }
                return NavigationManager?.GetFirstSheet(Sheet);
            }
        }

        public DrawingSheetVersionInfo LastSheet
        {
            get
            {
                
                if (!CanNavigate())
                {
                    return null;
                }
                return NavigationManager?.GetLastSheet(Sheet);
            }
        }

        public int SheetIndex
        {
            get
            {
                
                // The index falls back to 0 when navigation is blocked or there is no navigation
                // manager.
                if (!CanNavigate())
                {
                    return 0;
                }
                return NavigationManager?.GetSheetIndex(Sheet) ?? 0;
            }
        }

        public int SheetCollectionCount
        {
            get
            {
                
                // The count falls back to 1, so a sheet without navigation shows as a collection
                // of one.
                if (!CanNavigate())
                {
                    return 1;
                }
                return NavigationManager?.GetSheetCount(Sheet) ?? 1;
            }
        }

        public IDrawingSheetId CreateDrawingSheetId() => new DrawingSheetId(Sheet.UserId, Sheet.StudioProjectId, Sheet.FilingCabinetId, Sheet.SheetId);

        public DrawingRemoteDocument(
            Documents pDocuments,
            DrawingSheetVersionInfo pSheet,
            StudioProjectViewModel pViewModel,
            IDrawingNavigationManager pNavManager
            ) : base(pDocuments)
        {
            m_fProgress = 0;
            OpenStatus = OpenStatusEnum.Closed;
            _documents = pDocuments;

            // Both patterns are built once per instance and used by RemoteDisplayName and
            // RemoteFileName on each read.
            _whitespaceChars = new Regex("[\\s]");
            _invalidFileNameChars = new Regex("[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + "]");

            Sheet = pSheet;
            ProjectViewModel = pViewModel;
            // ProjectViewModel must be assigned before this call, because
            // GetPublishedAlternateVersions reaches the filing cabinet through ProjectViewModel
            // and builds the sheet id from Sheet.
            AlternateVersions = GetPublishedAlternateVersions();

            OpenDrawingVersionCommand = new RelayCommandAsync<object>(OpenDrawingVersionCommandExecute, OpenDrawingVersionCommandCanExecute);

            NavigationManager = pNavManager;

            // Each of these five subscriptions is removed in Close; adding a subscription here
            // without a matching removal there keeps this instance reachable from the project
            // after it closes.
            ProjectViewModel.Project.OnlineChanged += OnProjectOnlineChanged;
            ProjectViewModel.Project.MarkupCache.UpdateCompleted += OnMarkupCacheUpdate;
            ProjectViewModel.Project.FilingCabinetProvider.UpdateCompleted += OnFilingCabinetUpdate;
            ProjectViewModel.Project.ServicesUpdater.UpdateInitiated += OnServiceUpdateInitiated;
            ProjectViewModel.Project.ServicesUpdater.UpdateCompleted += OnServiceUpdateCompleted;
        }

        public override InfoBannerDescriptor GetInfoBanner()
        {
            // A sheet without a publish version never gets a banner.
            if (Sheet.PublishVersion == null) {
                return null;
            }

            var versions = GetSortedVersions();
            // GetSortedVersions returns null when there are fewer than two published versions;
            // newestVersion is then null and the lifted comparison below is false, so no banner is
            // shown.
            var newestVersion = versions?.First();

            // Example: published versions 3 and 2 with this sheet at 2 gives 3 > 2, so the banner
            // marks the sheet as not current.
            if (newestVersion > Sheet.PublishVersion)
            {
                // The banner text is the localized "not current" string in upper case, drawn with
                // the RGB colour and height given here.
                return new InfoBannerDescriptor()
                {
                    Text = CoreLoc.Translated.StrNotCurrent.ToUpper(),
                    Red = 253,
                    Green = 127,
                    Blue = 117,
                    Height = 38
                };
            }

            return null;
        }

        private List<int> GetSortedVersions()
        {
            var versions = AlternateVersions.ToList();
            if (versions == null)
            {
                return null;
            }

            // A missing publish version is counted as 0, and the list is sorted newest first; for
            // example versions 2, null and 5 become [5, 2, 0].
            var sortedVersions = versions
                .Select((a) => (a.PublishVersion == null) ? 0 : (int)a.PublishVersion)
                .OrderByDescending((x) => x)
                .ToList();

            // With zero or one published version there is nothing to compare, so null is returned;
            // callers treat null as "this is the latest version".
            return sortedVersions.Count <= 1
                ? null
                : sortedVersions;
        }

        private bool CanNavigate()
        {
            // Navigation is only offered on the newest published version, so from an older version
            // the sheet getters above return their fallbacks.
            return IsLatestVersion();
        }

        private bool IsLatestVersion()
        {
            var versions = GetSortedVersions();
            // Example: sorted versions [3, 2, 1] with this sheet at 2 gives false; a sheet at 3,
            // or any sheet when only one version is published, gives true.
            return versions == null || Sheet.PublishVersion == versions[0];
        }

        protected override void Close()
        {
            // When an open is in progress, the lock is already held by OpenDocument, and waiting
            // on it here would block until that open finished. The result of the IsOpening test is
            // kept, so the finally block releases only a lock that was taken here.
            var tookLock = !IsOpening;
            if (tookLock)
            {
                OpenLock.Wait();
            }
            
            try
            {
                // Marking the status Closed before the unsubscribes means a later OpenDocument
                // call will go through a full open again.
                OpenStatus = OpenStatusEnum.Closed;
                ProjectViewModel.Project.OnlineChanged -= OnProjectOnlineChanged;
                ProjectViewModel.Project.MarkupCache.UpdateCompleted -= OnMarkupCacheUpdate;
                ProjectViewModel.Project.FilingCabinetProvider.UpdateCompleted -= OnFilingCabinetUpdate;
                ProjectViewModel.Project.ServicesUpdater.UpdateInitiated -= OnServiceUpdateInitiated;
                ProjectViewModel.Project.ServicesUpdater.UpdateCompleted -= OnServiceUpdateCompleted;
            }
            finally
            {
                if (tookLock)
                {
                    OpenLock.Release();
                }
            }
        }

        public override Boolean Post()
        {
            return true;
        }

        public async Task OpenDocument(bool pShowProgress = false)
        {
            // The lock is taken before the status check, so two concurrent calls cannot both see a
            // closed document and start two downloads.
            await OpenLock.WaitAsync();

            // A document that is already open just releases the lock and returns without
            // downloading again.
            if (OpenStatus == OpenStatusEnum.Open) {
                OpenLock.Release();
                return;
            }

            OpenStatus = OpenStatusEnum.Opening;
            // Only the analytics event differs between cached and uncached opens; the provider
            // call below is the same either way.
            if (GetIsCached()) {
                ProjectViewModel.AnalyticsData.TrackEvent(AnalyticsCategory.Sheets, "OpenCached");
            } else {
                ProjectViewModel.AnalyticsData.TrackEvent(AnalyticsCategory.Sheets, "OpenNonCached");
            }

            // The progress view model is created up front because its CancellationToken is passed
            // to the download before anyone knows whether the dialog will be shown.
            var progressVM = new ProgressViewModel(CoreLoc.Translated.StrDownloading, false, false);

            try
            {
                var progress = new Progress<TransferEventArgs>();
                var dProvider = ProjectViewModel.Project.DrawingProvider;
                // The download runs on the thread pool with the dialog's cancellation token and a
                // progress reporter that has no handler attached yet.
                var getSheetTask = Task.Run(async () => await dProvider.GetPDFSheet(Sheet, progressVM.CancellationToken, progress));

                // This waits up to 200 ms for the download; when it finishes within that time, or
                // when pShowProgress is false, no dialog is shown and the task is simply awaited
                // below.
                var completedTask = Task.WhenAny(getSheetTask, Task.Delay(200)).Result;
                if (completedTask != getSheetTask && pShowProgress)
                {
                    // The handler is attached only when the dialog is shown, and each report's
                    // Percent() is scaled by 100 before it is put on the view model.
                    progress.ProgressChanged += (sender, e) => { progressVM.Progress = (e.Percent()* 100.0); };
                    var dialogTask = progressVM.DialogService.ShowModalAsync(progressVM);
                    var tmpFirstCompleted = await Task.WhenAny(getSheetTask, dialogTask);
                    // The dialog finished before the download, so the open is abandoned and the
                    // download is left running without being awaited.
                    if (tmpFirstCompleted == dialogTask)
                    {
                        AbandonOpen(getSheetTask);
                        return;
                    }
                    // The download finished first; the dialog is closed and the token is checked
                    // in case cancellation was requested before the download returned.
                    progressVM.CloseProgress();
                    // When the user cancels, the open is abandoned in the same way.
                    if (progressVM.CancellationToken.IsCancellationRequested)
                    {
                        AbandonOpen(getSheetTask);
                        return;
                    }
                }

                // A null file source leaves the document unopened; otherwise the private overload
                // opens it with remote open actions enabled.
                var sourceFile = await getSheetTask;
                if (sourceFile != null)
                {
                    OpenDocument(sourceFile, true);
                }
            }
            finally
            {
                // Every path out of the try, including the abandon returns, gives the lock back
                // here.
                OpenLock.Release();
            }
        }

        private void AbandonOpen(Task pSheetTask)
        {
            // Resetting the status lets a later OpenDocument call try again.
            OpenStatus = OpenStatusEnum.Closed;
            // The download task is handed to Ignore with an empty handler and is not awaited, so
            // the open can return while the download is still running.
            pSheetTask.Ignore(_ => { });
        }

        private void OnProjectOnlineChanged(object sender, EventArgs e) {
            // The version command's CanExecute depends on whether the project is online, so it is
            // asked to re-evaluate here before the interaction reset and the public event.
            OpenDrawingVersionCommand.RaiseCanExecuteChanged();
            ProjectViewModel.StudioViewModel.Descriptor?.SetDefaultInteraction?.Invoke();
            OnOnlineChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Variable that gets initialized to the sheet markup checkpoint upon creation of the remote document
        /// or markup update from the server. Used to detect new markups.
        /// </summary>
        private long? MarkupCheckpoint { get; set; } = null;

        /// <summary>
        /// Get the sheet updates if they exist, including the filingCabinetId
        /// </summary>
        /// <returns>
        /// NULL if there are no updates, otherwise returns the updated DrawingSheetVersionInfo
        /// </returns>
        private DrawingSheetVersionInfo GetSheetUpdates()
        {
            // This looks for the same version id in a fresh read of the published versions, so it
            // picks up changed metadata for this exact version and not a newer version of the
            // sheet.
            var latestSheetVersion = this.GetPublishedAlternateVersions().FirstOrDefault(s => s.Id == Sheet.Id);

            if (latestSheetVersion == null)
            {
                return null;
            }

            // A missing timestamp on the fresh entry counts as the latest possible time and a
            // missing one on the current sheet as the earliest; for example, if Sheet.ModifiedUtc
            // is null, any fresh entry counts as an update.
            if ((latestSheetVersion.ModifiedUtc ?? DateTimeOffset.MaxValue) <= (Sheet.ModifiedUtc ?? DateTimeOffset.MinValue))
            {
                return null;
            }

            return latestSheetVersion;
        }

        private void OnFilingCabinetUpdate(object sender, FilingCabinetUpdateCompleteEventArgs e)
        {
            // Updates without changes are skipped, so neither event below fires for them.
            if (!e.HasUpdates)
            {
                return;
            }

            var updatedSheet = GetSheetUpdates();

            if (updatedSheet != null)
            {
                // Replacing Sheet changes the values that RemoteID, RemoteDisplayName and the
                // navigation getters derive from it, which is why OnVersionInfoUpdate is raised
                // right after.
                Sheet = updatedSheet;
                OnVersionInfoUpdate?.Invoke(this, EventArgs.Empty);
            }

            var latestAlternateVersions = this.GetPublishedAlternateVersions();

            //Make sure the alternate version collection didn't change
            if (!latestAlternateVersions.OrderBy(v => v.Id).SequenceEqual(AlternateVersions.OrderBy(v => v.Id)))
            {
                AlternateVersions = latestAlternateVersions;
                _weakEventManager.InvokeEvent<EventArgs>(nameof(OnAlternateVersionsUpdate), this, EventArgs.Empty);
            }
        }

        private void OnMarkupCacheUpdate(object sender, UpdateCompletedEventArgs e)
        {
            ProcessMarkups();
        }

        public bool IsUpdating { get; private set; }
        public event EventHandler OnUpdateStatusChanged;

        private void OnServiceUpdateInitiated(object sender, UpdateInitiatedEventArgs e) {
            // IsUpdating is set before the event is raised, so handlers read the new value.
            IsUpdating = true;
            // Invoked only when a handler is subscribed to OnUpdateStatusChanged.
            OnUpdateStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnServiceUpdateCompleted(object sender, UpdateCompletedEventArgs e) {
            IsUpdating = false;
            OnUpdateStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<DrawingSheetVersionInfo> GetPublishedAlternateVersions()
        {
            // A provider that returns null yields an empty list, so callers can enumerate the
            // result without a null check; only entries with Published status are kept.
            return this.FilingCabinetProvider.GetSheetVersions(this.CreateDrawingSheetId())
                ?.Where((x) => x.Status == SheetStatus.Published) ?? new List<DrawingSheetVersionInfo>();
        }

        /// <summary>
        /// New Markups from the DrawingMarkupCache and get added to the document.
        /// </summary>
        public void ProcessMarkups()
        {
            var cache = ProjectViewModel.Project.MarkupCache;
            // The batch manager is read from Descriptor without a null check, so this method needs
            // the studio view model's descriptor to be set.
            var batchAnnotManager = ProjectViewModel.StudioViewModel.Descriptor.BatchAnnotationManager;

            // MarkupCheckpoint starts as null and afterwards holds the cache's checkpoint from the
            // previous call, so each call asks for markups relative to the last sync.
            var markups = cache.GetMarkups(RemoteID, MarkupCheckpoint);
            // The checkpoint moves forward even when no markups are returned.
            MarkupCheckpoint = cache.GetMarkupCheckpoint();

            if (markups.Count > 0)
            {
                // The document is synced and the load-complete notification sent only when there
                // is at least one markup.
                DrawingDocumentController.SyncUpDrawingMarkups(markups, m_oDocument, batchAnnotManager);
                DoRemoteDocumentMarkupLoadComplete(m_oDocuments);
            }
        }

        public Boolean CanDeleteLinks(List<Annotation> annots)
        {
            // Deleting requires the latest version, an online project and DeleteMarkup permission,
            // through CanDeleteLink.
            if (!CanDeleteLink) {
                return false;
            }

            // An empty list returns false, and one non-hyperlink annotation in the list makes the
            // whole list ineligible.
            if (annots.Count > 0)
            {
                foreach (Annotation annot in annots)
                {
                    if (!(annot is AnnotationHyperlink))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public async Task DeleteLinks(List<Annotation> annots, Action completionAction)
        {
            if (!CanDeleteLink){
                return;
            }

            var sheetMarkups = ProjectViewModel.Project.MarkupCache.GetMarkups(Sheet.Id);
            var markupClient = this.ProjectViewModel.Project.ServicesClientFactory.CreateMarkups();
            var needsServerRefresh = false;
            var deleteMarkupTasks = new List<Task<bool>>();

            // Non-hyperlink annotations are skipped without a message; hyperlinks are matched to
            // server markups by comparing the markup Guid with the annotation's NameID.
            foreach (Annotation annot in annots)
            {
                if (annot is AnnotationHyperlink)
                {
                    var currentMarkup = sheetMarkups.FirstOrDefault(x => x.Guid == annot.NameID);

                    // A hyperlink with no matching markup is logged and skipped while the others
                    // are still deleted.
                    if (currentMarkup == null)
                    {
                        this.ProjectViewModel.Project.Logger.Error("Could not find markup for sheet: " + this.Sheet.DrawingNumber);
                        continue;
                    }

                    // One server delete is started per matched markup, and they all run at the
                    // same time before being awaited together below.
                    deleteMarkupTasks.Add(markupClient.DeleteMarkupForProject(ProjectViewModel.Project.Info.ShortGuid, Sheet.Id, currentMarkup.Id));
                }
            }

            try
            {
                // With no matched markups the task list is empty and the results are empty, so
                // neither check below fires and only completionAction runs.
                var results = await Task.WhenAll(deleteMarkupTasks);
                // A single successful delete is enough to request a server refresh, even if others
                // failed.
                if (results.Any((value) => value))
                {
                    needsServerRefresh = true;
                }

                // Any failed delete shows the unresponsive-server message once, whatever the
                // number of failures.
                if (results.Any((value) => !value))
                {
                    var vm = new MessageBoxViewModel(CoreLoc.Translated.StrEditLink,
                        null,
                        CoreLoc.Translated.StrServerUnresponsive, AlertIcons.Warning,
                        false,
                        new BBDialogResult[] { BBDialogResult.OK },
                        null,
                        BBDialogResult.OK);
                    vm.DialogService.ShowModal(vm);
                    this.ProjectViewModel.Project.Logger.Error("Could not delete markups for sheet: " + this.Sheet.DrawingNumber);
                }
            }
            catch (Exception e)
            {
                this.ProjectViewModel.Project.Logger.Error("Cannot delete markup: " + e.Message);
                this.ProjectViewModel.Project.Logger.Error(e.ToString());
                var vm = new MessageBoxViewModel(CoreLoc.Translated.StrEditLink,
                    null,
                    CoreLoc.Translated.StrServerUnresponsive, AlertIcons.Warning,
                    false,
                    new BBDialogResult[] { BBDialogResult.OK },
                    null,
                    BBDialogResult.OK);
                vm.DialogService.ShowModal(vm);
                // After an exception neither the refresh nor completionAction runs.
                return;
            }

            if (needsServerRefresh)
            {
                // The refresh is requested through the services updater, whose update events come
                // back to OnServiceUpdateInitiated and OnServiceUpdateCompleted.
                ProjectViewModel.Project.ServicesUpdater.RequestUpdate(this);
            }

            if (completionAction != null)
            {
                completionAction();
            }
        }

        public async Task EditLinkRectangle(Annotation annot, BBRectangleF plinkRect, Action completionAction)
        {
            //This should never happen, but is here just in case.
            if (!SupportsEditHyperlinkActions) {
                return;
            }

            var sheetMarkups = ProjectViewModel.Project.MarkupCache.GetMarkups(Sheet.Id);
            var markupClient = this.ProjectViewModel.Project.ServicesClientFactory.CreateMarkups();
            var needsServerRefresh = false;

            try
            {
                // A non-hyperlink annotation makes no change here, but completionAction still runs
                // at the end.
                if (annot is AnnotationHyperlink)
                {
                    var currentMarkup = sheetMarkups.FirstOrDefault(x => x.Guid == annot.NameID);

                    if (currentMarkup == null)
                    {
                        this.ProjectViewModel.Project.Logger.Error("Could not find markup for sheet: " + this.Sheet.DrawingNumber);
                        // A missing markup returns right away, so completionAction is not called
                        // for it.
                        return;
                    }

                    // The rectangle is passed as X, Y, Width, Height in PDF space and converted to
                    // screen space against the first page before it goes to the markup cache.
                    var rectangleList = new List<float> { plinkRect.X, plinkRect.Y, plinkRect.Width, plinkRect.Height };
                    var updatedRectangle = PdfScreenSpaceTranslationService.PDFToScreen(base.Document.Pages[0], rectangleList);

                    // A true result asks for a server refresh; a false result shows the message
                    // box and logs, and completionAction still runs afterwards.
                    if (await this.ProjectViewModel.Project.MarkupCache.EditMarkupLinkLocation(Sheet.Id, currentMarkup.Id, updatedRectangle)) {
                        needsServerRefresh = true;
                    } else {
                        var vm = new MessageBoxViewModel(CoreLoc.Translated.StrEditLink,
                            null,
                            CoreLoc.Translated.StrServerUnresponsive, AlertIcons.Warning,
                            false,
                            new BBDialogResult[] { BBDialogResult.OK },
                            null,
                            BBDialogResult.OK);
                        vm.DialogService.ShowModal(vm);
                        this.ProjectViewModel.Project.Logger.Error("Could not edit markup for sheet: " + this.Sheet.DrawingNumber);
                    }
                }
            }
            catch (Exception e)
            {
                this.ProjectViewModel.Project.Logger.Error("Cannot edit markup: " + e.Message);
                this.ProjectViewModel.Project.Logger.Error(e.ToString());
                // After an exception neither the refresh nor completionAction runs.
                return;
            }

            if (needsServerRefresh)
            {
                ProjectViewModel.Project.ServicesUpdater.RequestUpdate(this);
            }

            if (completionAction != null)
            {
                completionAction();
            }
        }

        /// <summary>
        /// Whether or not a document was previously opened and cached to the user's PC
        /// </summary>
        /// <returns>whether or not the sheet version is cached on the user's pc</returns>
        public bool GetIsCached()
        {
            return ProjectViewModel.Project.DrawingProvider.GetIsSheetVersionCached(Sheet);
        }

        /// <summary>
        /// Given a file source, will open the provided drawing sheet
        /// </summary>
        /// <param name="pFileSource">The cached or downloaded file representing the DMS Document to load</param>
        /// <param name="pProcessOpenActions">Whether to process remote open actions</param>
        /// <returns>true if the document was opened successfully, false otherwise</returns>
        private bool OpenDocument(IFileSource pFileSource, bool pProcessOpenActions)
        {
            // The PDF document object is created once and reused, so opening again replaces the
            // file inside the same document.
            if (m_oDocument == null)
            {
                m_oDocument = new PDF.Document(m_oDocuments, this);
            }
            // The file is opened through a stream over the file source, and the document's
            // resulting names are copied onto the sheet source attached to the document.
            m_oDocument.Open(new FileStreamThreadSafe(pFileSource, false, null), pFileSource.FilePath);
            var source = new DrawingSheetSource(Sheet);
            source.RemoteFilePath = this.m_oDocument.FullFileName;
            source.LocalFileName = this.m_oDocument.FileName;
            m_oDocument.SetDMSDocument(source);

            // The outcome of activation sets OpenStatus; only Success returns true, and any result
            // without a case here returns false.
            switch (m_oDocuments.ActivateRemoteDocument(this, noSetActive: false, pProcessOpenActions))
            {
                case Documents.DocumentOpenResultEnu.AlreadyOpen:
                    OpenStatus = OpenStatusEnum.AlreadyOpen;
                    return false;

                case Documents.DocumentOpenResultEnu.FileNotFound:
                    OpenStatus = OpenStatusEnum.Failed;
                    DradeZa.Util.PDFUtil.Report.Err("Failed: File Not Found");
                    return false;

                case Documents.DocumentOpenResultEnu.Success:
                    OpenStatus = OpenStatusEnum.Open;
                    var proj = ProjectViewModel.Project;
                    // Markups are pulled from the cache only when the user may view them, which
                    // also sets MarkupCheckpoint for the first time.
                    if (proj.ProjectModulePermissionsProvider.MarkupPermissions.ViewMarkup)
                    {
                        ProcessMarkups();
                    }
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a drawing version can be opened
        /// </summary>
        /// <param name="pObject">Integer version of published drawing</param>
        /// <returns>True iff the drawing sheet can be opened</returns>
        private bool OpenDrawingVersionCommandCanExecute(object pObject)
        {
            bool result = false;
            // A null argument, or a version missing from AlternateVersions, disables the command.
            if (pObject != null)
            {
                // Example: "3" or 3 converts to 3 and selects the published version whose
                // PublishVersion is 3.
                var version = Convert.ToInt32(pObject);
                var drawing = this.GetVersion(version);
                if (drawing != null)
                {
                    if (m_oDocuments.LookupRemoteDocument(drawing.Id) == null)
                    {
                        var isCached = ProjectViewModel.Project.DrawingProvider.GetIsSheetVersionCached(drawing);
                        //if cached always allow to open
                        //if not cached make sure we are online
                        result = isCached | ProjectViewModel.Project.Online();
                    }
                    else if ((Sheet.PublishVersion ?? -1) != version)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        private async Task OpenDrawingVersionCommandExecute(object pObject)
        {
            var version = Convert.ToInt32(pObject);
            var drawing = GetVersion(version);
            if (drawing != null)
            {
                var latestVersions = GetSortedVersions();
                // Example: sorted versions [5, 4, 3] and a request for 3 give diff 2 and the event
                // "Open2VerBack"; with only one published version the request itself is used,
                // giving "Open0VerBack".
                var latestVersion = latestVersions?.FirstOrDefault() ?? version;

                var diff = latestVersion - version;

                ProjectViewModel.AnalyticsData.TrackEvent(AnalyticsCategory.Sheets, $"Open{diff}VerBack");
                var remoteDrawingToOpen = m_oDocuments.LookupRemoteDocument(drawing.Id);
                if (remoteDrawingToOpen == null)
                {
                    // A version that is not open yet gets its own remote document, which opens
                    // with the progress dialog enabled after the split view is shown.
                    var newDrawingVersion = new DrawingRemoteDocument(_documents, drawing, ProjectViewModel, NavigationManager);
                    ProjectViewModel.DialogService.PresentOpenProjectsInSplitView();
                    await newDrawingVersion.OpenDocument(true);
                }
                else
                {
                    // A version that is already open is just brought forward instead of being
                    // opened a second time.
                    m_oDocuments.Activate(remoteDrawingToOpen);
                }
            }
        }

        private DrawingSheetVersionInfo GetVersion(int requestedVersion)
        {
            // Versions without a publish version are compared as -1, so they are never found for a
            // requested version of 0 or more.
            return AlternateVersions.FirstOrDefault(x => (x.PublishVersion ?? -1) == requestedVersion);
        }

        public override void CommitMarkups(Document pDocument, List<int> pPages)
        {
            CommitingMarkups = true;

            try
            {

            }
            finally
            {
                CommitingMarkups = false;
            }
        }

        public override string GetLocalPath()
        {
            // The local path is built from the full version id, so each published version of a
            // sheet gets its own folder, and the file is named "<version Id>.pdf".
            var versionId = new DrawingSheetVersionId(
                this.Sheet.UserId,
                this.Sheet.StudioProjectId,
                this.Sheet.FilingCabinetId,
                this.Sheet.SheetId,
                this.Sheet.Id);

            var localPath = Path.Combine(ProjectViewModel.Project.PathsProvider.DrawingsPath.GetPath(versionId), Sheet.Id + ".pdf");
            return localPath;
        }

        public override void ExecuteLink(String pLinkPath)
        {
            var destinationSheetNumber = pLinkPath.Remove(0, "SheetLink://".Length);
            var destinationSheetVersion = this.ProjectViewModel.Project.FilingCabinetProvider.GetLatestSheetVersionForDrawingNumber(destinationSheetNumber);

            // Only a published latest version of the target drawing is opened, sharing this
            // sheet's navigation manager; a missing or unpublished one shows the "deleted or
            // moved" message with the number.
            if (destinationSheetVersion != null && destinationSheetVersion.Status == SheetStatus.Published) {
                ProjectViewModel.OpenSheet(destinationSheetVersion, NavigationManager);
            } else {
                ProjectViewModel.DialogService.PresentMessage(string.Format(CoreLoc.Translated.StrSheetNumberDeletedOrMoved, destinationSheetNumber), DialogMessageEnum.Err);
            }
        }

        public override void Detach()
        {
            base.Detach();
            // The status goes back to Closed after the base detach, so the next OpenDocument call
            // opens the document again.
            OpenStatus = OpenStatusEnum.Closed;
        }

        #region Permissions

        /// <summary>
        /// The permission flags make the sheet read-only: no saving, modifying, commenting, form
        /// filling or assembling, while printing and copying are allowed.
        /// </summary>
        protected override Boolean CanSave => false;

        protected override Boolean CanSaveAs => false;

        protected override Boolean FlagPrintDoc => true;

        protected override Boolean FlagPrintDocHigh => false;

        protected override Boolean FlagModifyDoc => false;

        protected override Boolean FlagCopyFrom => true;

        protected override Boolean FlagCommenting => false;

        protected override Boolean FlagFillFormFields => false;

        protected override Boolean FlagCopyFromWAccess => false;

        protected override Boolean FlagAssembleDoc => false;

        #endregion

        #region Overrides

        public override bool SupportsStudio3DFunctionality() => false;

        /// <summary>
        /// The markup size limit comes from the server configuration of the project's view model.
        /// </summary>
        public override long? MarkupSizeLimit => ProjectViewModel.ServerConfiguration.MaxMarkupSize;

        //Only the latest version of the sheet can have its hyperlinks edited.
        public override bool SupportsEditHyperlinkActions => IsLatestVersion() && ProjectViewModel?.Project?.Online() == true && ProjectViewModel?.Project?.ProjectModulePermissionsProvider?.MarkupPermissions?.EditMarkup == true;

        public override bool SupportsCheckmarkOthersMarkups => false;
        public override bool SupportsCalibration => false;
        public override bool SupportsMeasurements => false;

        public override bool SupportsSaveDocument => false;
        public override bool SupportsFlagMarkups => false;
        public override bool SupportsToggleMarkupLock => false;
        public override bool SupportsMarkupAlerts => false;
        public override bool SupportsEmail => false;
        public override bool SupportsSerializingCustomStateModels => false;
        public override bool SupportsImplicitMarkupColorByStatus => false;

        public override bool Enable3DMarkupViews => false;
        public override PhantomDocument TempDocument => null;

        /// <summary>
        /// Adding links uses the same rule as editing but with the CreateMarkup permission; like
        /// deleting, it is limited to the latest version while the project is online.
        /// </summary>
        public bool CanAddLinks => IsLatestVersion() && ProjectViewModel?.Project?.Online() == true && ProjectViewModel?.Project?.ProjectModulePermissionsProvider?.MarkupPermissions?.CreateMarkup == true;
        public bool CanDeleteLink => IsLatestVersion() && ProjectViewModel?.Project?.Online() == true && ProjectViewModel?.Project?.ProjectModulePermissionsProvider?.MarkupPermissions?.DeleteMarkup == true;
        #endregion
    }
}
