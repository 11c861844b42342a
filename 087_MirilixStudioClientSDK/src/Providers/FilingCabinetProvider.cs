/*
 * Serves drawing-sheet versions, disciplines and pending-audit data from a local cache, and
 * refreshes that cache from the drawings service. Update raises an initiated event, runs
 * UpdateFilingCabinet, and always raises a completed event with the outcome. The refresh requests
 * version changes since a stored checkpoint, discipline templates, active discipline counts and a
 * completed-batch count, then writes versions, a new checkpoint and rebuilt disciplines to the
 * cache. The read methods query only the cache, and on an exception they log it and return null.
 * Each successful refresh stores the service's UTC time as the checkpoint, and the next refresh
 * asks for changes since ten minutes before it.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Studio;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.ServiceCache;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Providers
{
    public class FilingCabinetProvider : IFilingCabinetProvider, IServiceCache
	{
		private readonly IFilingCabinetCache _filingCabinetCache;
		private readonly IFilingCabinetId _filingCabinetId;
		private readonly IServicesClientFactory _servicesClientFactory;
		/// <summary>
		/// Completed-batch count from the last refresh whose count request succeeded; it stays 0
		/// until then and keeps its previous value when that request is refused as Forbidden.
		/// </summary>
		private int _pendingAuditCount;
		/// <summary>
		/// Holds the subscribers of both events; the key strings "UpdateInitiated" and
		/// "UpdateCompleted" link Subscribe, Unsubscribe and InvokeEvent for each event.
		/// </summary>
		private readonly WeakEventManager _weakEventManager = new WeakEventManager();

		public FilingCabinetProvider(
			IFilingCabinetId filingCabinetId,
			IServicesClientFactory servicesClientFactory,
			IFilingCabinetCache cache,
			IStudioLogger logger)
		{
			_filingCabinetId = filingCabinetId ??
				throw new ArgumentNullException(nameof(filingCabinetId));
			_servicesClientFactory = servicesClientFactory ??
				throw new ArgumentNullException(nameof(servicesClientFactory));
			_filingCabinetCache = cache ??
				throw new ArgumentNullException(nameof(cache));
			_pendingAuditCount = 0;
			// Logger is assigned before LastUpdated is computed because GetUTCVersionCheckpoint
			// logs through it when the cache read fails.
			Logger = logger?.GetSubsystemLogger("FC Provider") ??
				throw new ArgumentNullException(nameof(logger));
            // A new instance starts from the stored sheet-version checkpoint; with no checkpoint
            // or a cache error this is DateTimeOffset.MinValue.
            LastUpdated = GetUTCVersionCheckpoint();
		}

		private IStudioLogger Logger { get; }
		public event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated
        {
			add
            {
				_weakEventManager.Subscribe<UpdateInitiatedEventArgs>("UpdateInitiated", value);
			}
			remove
            {
				_weakEventManager.Unsubscribe<UpdateInitiatedEventArgs>("UpdateInitiated", value);
			}
		}

		public event EventHandler<FilingCabinetUpdateCompleteEventArgs> UpdateCompleted
        {
			add
            {
				_weakEventManager.Subscribe<FilingCabinetUpdateCompleteEventArgs>("UpdateCompleted", value);
			}
			remove
            {
				_weakEventManager.Unsubscribe<FilingCabinetUpdateCompleteEventArgs>("UpdateCompleted", value);
			}
		}

        private void RaiseUpdateInitiated(UpdateInitiatedEventArgs e)
		{
			_weakEventManager.InvokeEvent("UpdateInitiated", this, e);
		}

		private void RaiseUpdateCompleted(FilingCabinetUpdateCompleteEventArgs e)
		{
			_weakEventManager.InvokeEvent("UpdateCompleted", this, e);
		}

        /// <summary>
        /// SheetsCount comes from the active counts merged in PopulateDisciplineActiveCounts, so
        /// disciplines with no active entry get 0 and are left out here.
        /// </summary>
        public IEnumerable<DrawingDisciplineInfo> GetActiveDisciplines()
        {
            try
            {
                return _filingCabinetCache.GetDisciplines().Where(x => x.SheetsCount > 0);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating disciplines in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            // Every cache read in this class returns null rather than an empty sequence after a
            // logged failure, so callers must check for null.
            return null;
        }

        public IEnumerable<DrawingDisciplineInfo> GetDisciplines()
        {
            try
            {
                return _filingCabinetCache.GetDisciplines();
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating disciplines in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }

        public IEnumerable<DrawingSheetVersionInfo> GetSheetVersions(IDrawingSheetId sheetId)
        {
            try
            {
                return _filingCabinetCache.GetSheetVersions(sheetId.Id);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating sheet version for sheet {sheetId.Id} in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }
        public IEnumerable<DrawingSheetVersionInfo> GetLatestPublishedVersions()
		{
            try
            {
                return _filingCabinetCache.GetAllLatestSheetVersions(_filingCabinetId.Id);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating sheets in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }

        public IEnumerable<DrawingSheetVersionInfo> GetAllActivePublishedVersions()
        {
            try
            {
                return _filingCabinetCache.GetAllSheetVersions(_filingCabinetId.Id).Where(s => s.Status == SheetStatus.Published);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating sheets in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }

        public IEnumerable<DrawingSheetVersionInfo> GetLatestVersions(int count)
        {
            try
            {
                return _filingCabinetCache.GetLatestVersions(_filingCabinetId.Id, count);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating sheets in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }
        public IEnumerable<DrawingSheetVersionInfo> GetPendingAudits()
        {
            try
            {
                // These are cached versions with status Completed; GetPendingAuditCount instead
                // returns the service's completed-batch count, so the two can differ.
                return _filingCabinetCache.GetSheetVersionsByStatus(SheetStatus.Completed);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating sheets in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }

        public int GetPendingAuditCount()
        {
            return _pendingAuditCount;
        }


        /// <summary>
        /// The checkpoint is stored as UTC ticks (written from nextCheck.UtcTicks) and rebuilt here
        /// with a zero offset, so it round-trips to the same instant.
        /// </summary>
        private DateTimeOffset GetUTCVersionCheckpoint()
        {
            try
            {
                var checkpoint = _filingCabinetCache.GetCheckpoint(CheckPointTarget.SheetVersions);
                if (checkpoint != null)
                {
                    return new DateTimeOffset(checkpoint.CheckpointUTC, TimeSpan.Zero);
                }
            }
            catch (Exception e)
            {
                Logger?.Error($":Error locating checkpoint in cache {e.Message}");
                Logger?.Error(e.ToString());
            }
            return DateTimeOffset.MinValue;
        }

        private DateTimeOffset GetCheckpointForVersionUpdate()
        {
            var checkpoint = GetUTCVersionCheckpoint();
            // Steps back ten minutes so the next request overlaps the previous window; for
            // example, a checkpoint of 12:30 UTC asks for changes since 12:20. A checkpoint within
            // ten minutes of MinValue yields MinValue instead of underflowing, and so does the
            // MinValue returned when no checkpoint is stored.
            if (checkpoint.Subtract(DateTimeOffset.MinValue) >= TimeSpan.FromMinutes(10))
                return checkpoint.Subtract(new TimeSpan(0, 10, 0));
            else
                return DateTimeOffset.MinValue;
        }

        /// <summary>
        /// Keeps every template discipline and takes its SheetsCount from the active entry with the
        /// same Id, or 0 if there is none; for example, templates 1 and 2 with active {Id 2,
        /// SheetsCount 5} give counts 0 and 5. ToDictionary throws ArgumentException if the active
        /// list repeats an Id.
        /// </summary>
        private List<DrawingDisciplineInfo> PopulateDisciplineActiveCounts(
            IEnumerable<DrawingDisciplineInfoDto> template,
            IEnumerable<ActiveDrawingDisciplineInfoDto> active)
        {
            List<DrawingDisciplineInfo> toReturn = new List<DrawingDisciplineInfo>();
            Dictionary<int, ActiveDrawingDisciplineInfoDto> lookup = active.ToDictionary(x => x.Id, x => x);

            foreach (var disc in template)
            {
                int count = 0;
                if (lookup.TryGetValue(disc.Id, out ActiveDrawingDisciplineInfoDto info))
                    count = info.SheetsCount;
                toReturn.Add(new DrawingDisciplineInfo(disc.Id, disc.Title, disc.Description, count, disc.Position, disc.Designator, disc.Created, disc.Modified));
            }

            return toReturn;
        }

        private async Task<bool> UpdateFilingCabinet(bool fullRefresh = false)
		{
			// A null client counts as offline, so the method returns false without touching the
			// cache or the audit count.
			var servicesClient = _servicesClientFactory.CreateDrawings();
			if (servicesClient == null)
			{
				Logger.Error("Attempting to update FC while offline.");
				return false;
			}
            DateTimeOffset nextCheck = DateTimeOffset.MinValue;
            Task<int> pendingAuditTask = null;
			//Use the max date on a full refresh to bypass ServicesClient's caching of the responses
			var fcCheckpoint = fullRefresh ? DateTimeOffset.MaxValue : GetCheckpointForVersionUpdate();
			Task<IEnumerable<DrawingSheetVersionInfo>> versionTask;
			Task<IEnumerable<DrawingDisciplineInfoDto>> disciplineTask;
			Task<IEnumerable<ActiveDrawingDisciplineInfoDto>> activeDisciplineTask;
			// All four requests are issued here, before the service time is awaited; allRequests
			// is kept only to check which of them faulted.
			var allRequests = new List<Task> 
				{
	                (versionTask = servicesClient.GetVersionUpdatesSinceDate(_filingCabinetId.StudioUserId,
							_filingCabinetId.StudioProjectId, 
							_filingCabinetId.Id, fcCheckpoint)),
					(disciplineTask = servicesClient.FetchDisciplines(_filingCabinetId.Id)),
                    (activeDisciplineTask = servicesClient.FetchActiveDisciplines(_filingCabinetId.Id)),
					(pendingAuditTask = servicesClient.GetCompletedBatchCount(_filingCabinetId.Id))
				};

            // keep hold on the task group, we don't need to chase the exceptions if we can find
            // better information and rethrow.
            Task allTask = null;
            try
			{
                // get the utc checkpoint to use
                nextCheck = await servicesClient.GetUtcDateTime();
                // keep the group for thowing forwards.
                allTask = Task.WhenAll(disciplineTask, activeDisciplineTask, versionTask, pendingAuditTask);
                await allTask;
			}
            catch(Exception eAny)
            {
                // the service time was not obtained, so there is no checkpoint to write.
                if (allTask == null)
                    throw;
                // if any of the tasks faulted with the exception ...
                if (allRequests.Any(x=>x.IsFaulted && (x != pendingAuditTask)))
                {

                    // Any fault other than the audit count aborts before the cache is written. It
                    // rethrows the AggregateException from Task.WhenAll when there is one.
                    throw allTask?.Exception ?? eAny;
                }
                // if the pending audit faulted
                if (pendingAuditTask.IsFaulted)
                {
                    // if it's a permissions error just eat it and continue on, we just don't display
                    // the audit tiles for the user.
                    if (!(pendingAuditTask.Exception?.InnerException is HttpRequestResponseException e &&
                            e.StatusCode == HttpStatusCode.Forbidden))
                        throw allTask?.Exception ?? eAny; // faulted, but not a permissions situation, rethrow.
                }
                else
                    throw allTask?.Exception ?? eAny;
            }

            // Check if we need to update the cache
            if (versionTask.Result?.Count() > 0)
                await _filingCabinetCache.PutOrReplaceSheetVersions(versionTask.Result);

            // Versions are stored before the checkpoint, so a failure while storing them leaves
            // the old checkpoint in place. The checkpoint is written even when no versions came
            // back.
            await _filingCabinetCache.PutOrReplaceDrawingCheckpoint(new DrawingCheckpointInfo() { Target = CheckPointTarget.SheetVersions, CheckpointUTC = nextCheck.UtcTicks });
            // replace everything
            await _filingCabinetCache.ClearDisciplines();
            // Disciplines are rebuilt in full on each refresh, so a discipline whose active count
            // dropped to zero is stored with 0.
            await _filingCabinetCache.PutOrReplaceDisciplines(
                PopulateDisciplineActiveCounts(disciplineTask.Result, activeDisciplineTask.Result));
            //CompletedBatch Count is the same as "To be audited" this is only applicable to users that 
            // have the correct permissions in FC
            if (!pendingAuditTask.IsFaulted) // only on success
                _pendingAuditCount = pendingAuditTask.Result;

            // True only when the service returned at least one changed version; changes to
            // disciplines or the audit count alone give false.
            return versionTask.Result?.Count() > 0;
        }

        /// <summary>
        /// Returns true only when the service answers with at least one version. Being offline, a
        /// service exception, or an empty or null answer gives false. This method does not write
        /// the returned versions to the cache.
        /// </summary>
        public async Task<bool> EditSheetVersionMetaData(IEnumerable<UpdateSheetVersionInfoDto> deltas, bool dateClear)
        {
            var servicesClient = _servicesClientFactory.CreateDrawings();
            if (servicesClient == null)
            {
                Logger.Error("Attempting to update sheet versions metadata while offline");
                return false;
            }
            IEnumerable<DrawingSheetVersionInfo> result = null;

            try
            {
                result = await servicesClient.UpdateSheetVersionInfo(_filingCabinetId.StudioUserId,
                _filingCabinetId.StudioProjectId, _filingCabinetId.Id, deltas, dateClear);
            }
            catch (Exception e)
            {
                Logger.Error($"Unable to retrieve the latest sheet version for the given sheet from the service: {e.Message}");
                Logger.Error(e.ToString());
                return false;
            }

            return result?.Any() == true;
        }

        public DrawingSheetVersionInfo GetLatestSheetVersionForDrawingNumber(string drawingNumber)
        {
            try
            {
                return _filingCabinetCache.GetLatestSheetVersionForDrawingNumber(drawingNumber);
            }
            catch (Exception e)
            {
                Logger.Error($":Error locating sheet version for drawingNumber {drawingNumber} in cache {e.Message}");
                Logger.Error(e.ToString());
            }
            return null;
        }

        public DateTimeOffset LastUpdated { get; private set; }

        /// <summary>
        /// Always runs an incremental refresh. UpdateCompleted is raised from finally, so
        /// subscribers get Ok, Cancel or Error with the exception, and hasUpdates stays false
        /// unless the refresh finished. Cancellation is not rethrown, while other exceptions are
        /// logged and rethrown after the event.
        /// </summary>
        public async Task Update(UpdateOrigin origin)
		{
			RaiseUpdateInitiated(new UpdateInitiatedEventArgs(origin));

			var result = UpdateResult.Ok;
			Exception exception = null;
			var hasUpdates = false;
			try
			{
				hasUpdates = await UpdateFilingCabinet();
				// An offline client makes UpdateFilingCabinet return false without throwing, so
				// that case still ends as Ok and advances LastUpdated.
				LastUpdated = DateTimeOffset.UtcNow;
			}
			catch (OperationCanceledException)
			{
				result = UpdateResult.Cancel;
			}
			catch (Exception e)
			{
				result = UpdateResult.Error;
				exception = e;
				Logger.Error($"Unable to update filing cabinet: {e.Message}");
				throw;
			}
			finally
			{
				RaiseUpdateCompleted(new FilingCabinetUpdateCompleteEventArgs(origin, result, exception, hasUpdates));
			}
		}
    }
}
