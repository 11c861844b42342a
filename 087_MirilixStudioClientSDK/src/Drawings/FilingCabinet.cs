/*
 * Represents one filing cabinet within a studio project, fetching its disciplines, sheets,
 * published sheet versions, files and thumbnails through injected providers. The disciplines and
 * sheets collections are created on first request, initialized asynchronously, and cached in
 * private fields for later calls. Version queries and updates are not cached; each one goes to the
 * filing-cabinet provider with this cabinet's id. File, download and thumbnail calls go through
 * the drawing provider instead. Permissions are held in a field that raises PermissionsChanged
 * when they change.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Drawings
{
   public class FilingCabinet : IFilingCabinet
   {
      #region Constructor
      /// <summary>
      /// Throws ArgumentNullException for a null project id, filing-cabinet provider, info or id.
      /// The logger is narrowed to a "FilingCabinet" subsystem logger. The drawing provider is
      /// stored as given, and GetSheetVersion and Download check it for null before use.
      /// </summary>
      public FilingCabinet(StudioProjectId studioProjectId, IStudioLogger logger, IFilingCabinetProvider filingCabinetProvider, IDrawingProvider drawingProvider, IFilingCabinetInfo info, IFilingCabinetId id)
      {
         if (studioProjectId == null) throw new ArgumentNullException("studioProjectId");
         if (filingCabinetProvider == null) throw new ArgumentNullException("filingCabinetProvider");
         if (info == null) throw new ArgumentNullException("info");
         if (id == null) throw new ArgumentNullException("id");

         StudioProjectId = studioProjectId;
         Logger = logger.GetSubsystemLogger("FilingCabinet");
         DrawingProvider = drawingProvider;
         FilingCabinetProvider = filingCabinetProvider;
         FilingCabinetId = id;
         FilingCabinetInfo = info;

      }
      #endregion

      #region Internal Members

      /// <summary>
      /// Logger and FilingCabinetProvider are passed, together with this instance, to the
      /// disciplines and sheets collections created on first load.
      /// </summary>
      internal IStudioLogger Logger { get; }
      internal IFilingCabinetProvider FilingCabinetProvider { get; }
      internal IDrawingProvider DrawingProvider { get; }
      #endregion

      #region Public  Properties and Events
      public StudioProjectId StudioProjectId { get; }

      public event EventHandler<IDrawingPermissions> PermissionsChanged;
      public IDrawingPermissions Permissions
      {
         get
         {
            return _permissions;
         }
         set
         {
            // The event fires only when the value changes. The first assignment always fires
            // because nothing is stored yet. Later assignments fire only when Equals reports a
            // difference, so setting equal permissions twice raises the event once.
            if (_permissions == null || !_permissions.Equals(value))
            {
               _permissions = value;
               if (PermissionsChanged != null) PermissionsChanged(this, value);
            }
         }
      }

      public IFilingCabinetInfo FilingCabinetInfo { get; }

      public IFilingCabinetId FilingCabinetId { get; }


      public async Task<DrawingDisciplines> GetDrawingDisciplines()
      {
         // Caches the first successful load for the object's lifetime, so later calls never
         // reload. A failed load returns null and clears the field, so the next call retries.
         if (_drawingDisciplines != null)
         {
            return _drawingDisciplines;
         }
         try
         {

            // The instance is stored before Initialize runs, so the catch below has to reset the
            // field for the next call to retry.
            _drawingDisciplines = new DrawingDisciplines(Logger,this, FilingCabinetProvider);

            await _drawingDisciplines.Initialize();

         }
         catch (Exception ex)
         {
            Logger.Error?.Invoke(
               string.Format(Localizer.LocalizeSubsystem("Unable_to_retrieve_list_of_the_disciplines_in_the_filing_cabinet_0"),
                  ex.Message));
            Logger.Error?.Invoke(ex.ToString());
            _drawingDisciplines = null;
            return null;
         }
         return _drawingDisciplines;
      }

      public async Task<DrawingSheets> GetDrawingSheets()
      {
         // Same caching and failure behavior as the disciplines: loaded once, and a failed load is
         // retried on the next call.
         if (_drawingSheets != null)
         {
            return _drawingSheets;
         }
         try
         {
            // Stored before initialization for the same reason as the disciplines, so the catch
            // must clear it.
            _drawingSheets = new DrawingSheets(Logger, this, FilingCabinetProvider);

            await _drawingSheets.Initialize();

         }
         catch (Exception ex)
         {
            Logger.Error?.Invoke(
               string.Format(Localizer.LocalizeSubsystem("Unable_to_retrieve_list_of_the_sheets_in_the_filing_cabinet_0"),
                  ex.Message));
            Logger.Error?.Invoke(ex.ToString());
            _drawingSheets = null;
            return null;
         }
         return _drawingSheets;
      }

      /// <summary>
      /// Not cached: each call asks the provider for the latest published versions of this cabinet
      /// in this project.
      /// </summary>
      public async Task<IEnumerable<IDrawingSheetVersionInfo>> GetLatesetPublishedSheetVerions()
      {

         IEnumerable<DrawingSheetVersionInfo> versions = await FilingCabinetProvider.GetLatestPublishedSheetVersions(FilingCabinetId, StudioProjectId);

            return versions;
      }

      public async Task<Stream> GetSheetVersion(IDrawingSheetVersion pSheet, CancellationToken pToken, Progress<TransferEventArgs> progress = null)
      {
         // When no drawing provider is set, null is returned.
         return DrawingProvider == null ? null : await DrawingProvider.GetFile(pSheet, pToken, progress);
      }

      public async Task<byte[]> GetThumbnail(IDrawingSheetVersion pSheet, CancellationToken pToken)
      {
         // Declared outside the try so the finally disposes the provider's stream however the
         // method exits. The method returns null when the sheet is null, when no readable stream
         // comes back, or when any step throws, and errors are logged rather than propagated.
         Stream thumb = null;
         try
         {
            if (pSheet != null)
            {
               thumb = await DrawingProvider.GetFile(pSheet.Thumbnail, pToken);
               using (MemoryStream memory = new MemoryStream())
               {
                  if (thumb != null && thumb.CanRead)
                  {
                     // The bytes are copied into memory so they outlive the provider stream
                     // disposed in finally.
                     await thumb.CopyToAsync(memory);
                     return memory.ToArray();
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Logger.Error?.Invoke(
               string.Format(Localizer.LocalizeSubsystem("Unable_to_retrieve_the_thumbnail_0"),
                  ex.Message));
            Logger.Error?.Invoke(ex.ToString());
         }
         finally
         {
            thumb?.Dispose();
         }
         return null;
      }

      public async Task<bool> Download(IDrawingDownloadable fileToRetrieve, CancellationToken token)
      {
         // Only presence is checked. The stream is disposed unread, and true means the provider
         // returned one; a missing drawing provider yields false.
         using (Stream file = DrawingProvider != null ? await DrawingProvider.GetFile(fileToRetrieve, token) : await Task.FromResult<Stream>(null))
         {
            return file != null;
         }
      }

      public async Task<IEnumerable<IDrawingSheetVersionInfo>> UpdateSheetVersionInfo(IEnumerable<UpdateSheetVersionInfo> deltas)
      {
         // The deltas go to the provider unchanged with this cabinet's id, and the provider's
         // returned versions are passed straight back.
         if (deltas == null) throw new ArgumentNullException("deltas");

         IEnumerable<IDrawingSheetVersionInfo> sheetVersions = await FilingCabinetProvider.UpdateSheetVersionInfo(FilingCabinetId, deltas);
         return sheetVersions;
      }

      public async Task RefreshThumbnails()
      {
         DrawingSheets _DrawingSheets = await GetDrawingSheets();

         // Returns without refreshing if the sheets failed to load, because GetDrawingSheets
         // returns null on failure.
         if (_DrawingSheets == null) return;
         foreach (KeyValuePair<string, IDrawingSheet> kvp in _DrawingSheets)
         {
            // Each thumbnail load is started without being awaited, so this method can return
            // before the loads finish. The continuation runs only when a load faults, and it logs
            // that load's exception.
            kvp.Value.GetThumbnail().ContinueWith(
               t => t.Exception.Handle(ex =>
               {
                  Logger.ErrorException(($"Error happened while refreshing sheet thumbnails"), t.Exception);
                  return false;
               }),
               TaskContinuationOptions.OnlyOnFaulted);
         }
      }

      #endregion

      #region Private

      /// <summary>
      /// Null until a load succeeds; the getters above also reset these to null after a failed
      /// load.
      /// </summary>
      private DrawingDisciplines _drawingDisciplines;
      private DrawingSheets _drawingSheets;
      private IDrawingPermissions _permissions;
      #endregion
   }
}
