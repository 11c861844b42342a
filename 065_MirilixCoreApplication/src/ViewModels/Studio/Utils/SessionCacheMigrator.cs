/*
 * Moves one session's cache folder, found by server and session ID, from one of two older
 * locations into the current session cache root, then rewrites pending-item JSON files so their
 * stored document paths point at the moved pending documents. Migrate builds the three candidate
 * paths from the descriptor's path providers and uses CanMigrate and marker-file checks to pick at
 * most one source. It then calls MoveSessionCacheToNewLocation, which moves the directory and then
 * calls UpdatePendingDocumentLocation. That method pairs pending documents with JSON files in each
 * activity subfolder and hands each pair to ReserializeObject. After a move, a hidden marker file
 * is written into the target folder.
 */
namespace Mirilix.Core.Application.ViewModels.Studio.Utils
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using Mirilix.Core.Utilities.Studio.Log;
    using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
    using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;

    using Newtonsoft.Json;

    public class SessionCacheMigrator
    {
        /// <summary>
        /// Marker file names written hidden into the target session folder after a move from the
        /// legacy location and from the 2018 location respectively; Migrate tests for them before
        /// moving.
        /// </summary>
        private const string MIGRATED_2017 = ".migrated17";
        private const string MIGRATED_2018 = ".migrated18";
        private const string SESSION_FOLDER = "Sessions";

        private const string PENDING_ACTIVITY_FOLDER = "PendingActivity";

        private const string PENDING_DOCUMENTS_FOLDER = "pendingDocuments";

        /// <summary>
        /// Used both to read and to write pending items, so the rewritten JSON keeps the same
        /// format; TypeNameHandling.All embeds full type names so the object comes back as its
        /// concrete type, and the binder is given a mapping from one assembly name to another.
        /// </summary>
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            TypeNameHandling = TypeNameHandling.All,
            ContractResolver = new DictionaryAsArrayResolver(),
            SerializationBinder = new StudioSerializationBinder()
            {
                AssemblyMapping = new Dictionary<string, string>()
                {
                    { "Mirilix.Studio.API.Model", "Mirilix.Studio.API.Client" }
                }
            },
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
        };

        /// <summary>
        /// The session ID and server are only stored here; they become the last two path segments
        /// of every location Migrate builds.
        /// </summary>
        public SessionCacheMigrator(string pSessionID, string pServer, IStudioDescriptor pStudioDescriptor, IStudioLogger pLogger)
        {
            this.StudioDescriptor = pStudioDescriptor;
            this.Logger = pLogger;

            _sessionID = pSessionID;
            _server = pServer;
        }

        public IStudioDescriptor StudioDescriptor { get; }

        public IStudioLogger Logger { get; }

        private string _sessionID;
        private string _server;

        /// <summary>
        /// True only when the source folder exists, the target folder does not yet exist and no
        /// marker named pFileName is in the target; an existing target blocks the move, so a
        /// session folder is never moved onto one that is already there.
        /// </summary>
        private bool CanMigrate(string pPreviousPath, string pTargetPath, string pFileName)
        {
            string migratedFileLocation = Path.Combine(pTargetPath, pFileName);
            return Directory.Exists(pPreviousPath) && !Directory.Exists(pTargetPath) && !File.Exists(migratedFileLocation);
        }

        /// <summary>
        /// Order matters: the pending documents must already sit under the target path before their
        /// JSON references are rewritten to point there.
        /// </summary>
        private void MoveSessionCacheToNewLocation(string pOldSessionPath, string pTargetSessionPath)
        {
            this.Logger.Info($"Moving Session Folder from {pOldSessionPath} to {pTargetSessionPath}");

            MoveDirectory(pOldSessionPath, pTargetSessionPath);

            UpdatePendingDocumentLocation(pTargetSessionPath);
        }

        public void Migrate()
        {
            string previousLegacyPath = this.StudioDescriptor.StudioBehaviors.LegacyCacheRootPathProvider.GetBasePath();
            // Legacy source: <legacy root>/Sessions/<server>/<session>.
            previousLegacyPath = Path.Combine(previousLegacyPath, SESSION_FOLDER, _server, _sessionID);

            string previousCachePath = this.StudioDescriptor.StudioBehaviors.CacheRootPathProvider.GetBasePath();
            // Second source: <cache root>/2018/Sessions/<server>/<session>.
            previousCachePath = Path.Combine(previousCachePath, "2018", SESSION_FOLDER, _server, _sessionID);

            string cachePath = this.StudioDescriptor.StudioBehaviors.SessionCacheRootPathProvider.GetBasePath();
            // Target: <session cache root>/<server>/<session>, with no Sessions segment.
            cachePath = Path.Combine(cachePath, _server, _sessionID);

            // migratedFrom2018ToCurrent looks for the MIGRATED_2017 marker inside the 2018
            // location, and migratedToCurrentPath looks for the same marker inside the target.
            bool migratedFrom2018ToCurrent = File.Exists(Path.Combine(previousCachePath, MIGRATED_2017));
            bool migratedToCurrentPath = File.Exists(Path.Combine(cachePath, MIGRATED_2017));

            // from 2017 to current
            bool migratedFrom2017ToCurrent = CanMigrate(previousLegacyPath, cachePath, MIGRATED_2017);

            // from 2018 to current
            bool migratedToCurrent = File.Exists(Path.Combine(cachePath, MIGRATED_2018));
            bool migratedFrom2018 = CanMigrate(previousCachePath, cachePath, MIGRATED_2018);

            // The legacy source is tried first, and it is skipped when the 2018 location carries
            // MIGRATED_2017 or the target already has MIGRATED_2018. Example: the legacy folder
            // exists, the target is missing and there are no markers, so the legacy folder is
            // moved and MIGRATED_2017 is written. Only one branch runs per call; if both sources
            // exist, a later call finds the target present and CanMigrate returns false for the
            // 2018 source.
            if (migratedFrom2017ToCurrent && !migratedFrom2018ToCurrent && !migratedToCurrent)
            {
                this.Logger.Info($"Starting Session Migration for: {previousLegacyPath}");
                MoveSessionCacheToNewLocation(previousLegacyPath, cachePath);

                string hiddenMigratedFileLocation = Path.Combine(cachePath, MIGRATED_2017);
                // File.Create returns an open stream; disposing it at once releases the handle
                // before the attribute is set.
                using (File.Create(hiddenMigratedFileLocation)) { }
                File.SetAttributes(hiddenMigratedFileLocation, FileAttributes.Hidden);

                this.Logger.Info($"Finished Session Migration: {previousLegacyPath}");
            }
            else if (migratedFrom2018 && !migratedToCurrentPath)
            {
                this.Logger.Info($"Starting Session Migration for: {previousCachePath}");
                MoveSessionCacheToNewLocation(previousCachePath, cachePath);

                string migratedFileLocation = Path.Combine(cachePath, MIGRATED_2018);
                using (File.Create(migratedFileLocation)) {}
                File.SetAttributes(migratedFileLocation, FileAttributes.Hidden);
                this.Logger.Info($"Finished Session Migration: {previousCachePath}");
            }
        }

        /// <summary>
        /// Does nothing unless the source exists and the target does not. It creates the target's
        /// parent folders first, because Directory.Move throws when the destination's parent is
        /// missing.
        /// </summary>
        private void MoveDirectory(string pOldPath, string pTargetPath)
        {
            if (!Directory.Exists(pTargetPath) && Directory.Exists(pOldPath))
            {
                var parentDirectory = Path.GetDirectoryName(pTargetPath);
                if(parentDirectory != null && !Directory.Exists(parentDirectory))
                {
                    Directory.CreateDirectory(parentDirectory);
                }

                Directory.Move(pOldPath, pTargetPath);
            }
        }

        /// <summary>
        /// Acts only when both pendingDocuments and PendingActivity exist under the moved folder
        /// and pendingDocuments holds files. Each immediate subfolder of PendingActivity is
        /// scanned. For every pending document, the first JSON in that subfolder whose name
        /// contains the document's name without extension gets the document's new full path.
        /// </summary>
        private void UpdatePendingDocumentLocation(string pTargetCachePath)
        {
            var pendingFolder = Path.Combine(pTargetCachePath, PENDING_DOCUMENTS_FOLDER);
            var pendingActivityFolder = Path.Combine(pTargetCachePath, PENDING_ACTIVITY_FOLDER);

            var baseInfo = new DirectoryInfo(pendingFolder);
            var activityInfo = new DirectoryInfo(pendingActivityFolder);

            if(!Directory.Exists(pendingFolder) || !Directory.Exists(pendingActivityFolder))
            {
                return;
            }

            var pendingDocuments = baseInfo.EnumerateFiles().ToList();
            if(pendingDocuments.Count == 0)
            {
                return;
            }

            // Example: with documents a.pdf and ab.pdf and a JSON named ab_1.json, the JSON is not
            // taken for "a" because the longer "ab" also matches it, so only ab.pdf claims it.
            var pendingDocNames = pendingDocuments.Select(o => Path.GetFileNameWithoutExtension(o.Name)).ToList();

            foreach (var directory in activityInfo.GetDirectories().ToList())
            {
                // Only files directly inside each activity subfolder are considered; deeper levels
                // are not searched, and empty subfolders are skipped.
                var pendingDocumentJsons = directory.EnumerateFiles().ToList();
                if(pendingDocumentJsons.Count == 0)
                {
                    continue;
                }

                foreach (var pendingDoc in pendingDocuments)
                {
                    var pendingDocName = Path.GetFileNameWithoutExtension(pendingDoc.Name);
                    // This is a substring match; a JSON whose name also contains a longer pending
                    // document name belongs to that longer document and is skipped here.
                    var jsonDoc = pendingDocumentJsons.FirstOrDefault(p => p.Name.Contains(pendingDocName)
                        && !pendingDocNames.Any(n => n.Length > pendingDocName.Length && p.Name.Contains(n)));

                    // A document with no matching JSON in this subfolder is left alone; the same
                    // document can be matched once in each activity subfolder.
                    if (jsonDoc != null)
                    {
                        ReserializeObject(jsonDoc, pendingDoc);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the JSON, deserializes it with the shared settings and casts it to
        /// PendingDocumentData. A null result or any other type is logged and the file is left
        /// unchanged. On success only Path is replaced with the document's full path, and the
        /// object is written back over the same file. Any exception is logged as an error and
        /// swallowed, so one bad file does not stop the loop in UpdatePendingDocumentLocation.
        /// </summary>
        private void ReserializeObject(FileInfo pPendingItemInfo, FileInfo pPendingDocumentInfo)
        {
            if(pPendingItemInfo == null || pPendingDocumentInfo == null)
            {
                return;
            }
            
            try
            {
                var pendingItemJson = File.ReadAllText(pPendingItemInfo.FullName);

                var pendingDocumentData = JsonConvert.DeserializeObject(pendingItemJson, _settings) as PendingDocumentData;

                if (pendingDocumentData == null)
                {
                    this.Logger.Info($"Could not deserialize object {pendingItemJson}");
                    return;
                }

                this.Logger.Info($"Old Path: {pendingDocumentData.Path}");
                pendingDocumentData.Path = pPendingDocumentInfo.FullName;
                this.Logger.Info($"New Path: {pendingDocumentData.Path}");

                File.WriteAllText(pPendingItemInfo.FullName, JsonConvert.SerializeObject(pendingDocumentData, _settings));

            }
            catch (Exception e)
            {
                this.Logger.Error($"{e.Message} failed to convert {pPendingItemInfo.FullName}");
            }
        }
    }
}
