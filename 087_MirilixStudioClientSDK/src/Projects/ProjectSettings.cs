/*
 * Keeps one project's settings: download and cache-cleanup options, last-update ticks, the
 * starting tab, feature flags and the layout preferences for each explorer. It persists them as
 * indented XML with DataContractSerializer, at the path the project's SettingsPathProvider gives.
 * Load copies values from a freshly deserialized instance onto this one, and Save overwrites the
 * file with this object. Both hold the same lock, and both log failures instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Studio.Client.SDK.Projects
{
    [DataContract]
    [KnownType(typeof(DocumentsExplorerPreferences))]
    [KnownType(typeof(DrawingsExplorerPreferences))]
    [KnownType(typeof(IssuesExplorerPreferences))]
    [KnownType(typeof(NavigationPreferences))]
    public class ProjectSettings : IProjectSettings
    {
        private readonly IStudioLogger _logger;
        private readonly object _lockObj = new object();
        private readonly string _settingsPath;
        private readonly IStudioSettings _studioSettings;

        [DataMember]
        public DownloadVersionsOptions DownloadVersionsOption { get; set; } = DownloadVersionsOptions.LatestTwo;

        [DataMember] public int CacheCleanupIntervalMinutes { get; set; } = 20160; // 2 Weeks
        [DataMember] public int FileDeleteGracePeriodMinutes { get; set; } = 10080; // 1 Week
        [DataMember] public IDrawingsExplorerPreferences DrawingsExplorerPreferences { get; private set; } = new DrawingsExplorerPreferences();
        [DataMember] public IIssuesExplorerPreferences IssuesExplorerPreferences { get; private set; } = new IssuesExplorerPreferences();
        [DataMember] public INavigationPreferences NavigationPreferences { get; private set; } = new NavigationPreferences();

        public ProjectSettings(IStudioProject pProject, IStudioSettings pStudioSettings)
        {
            _logger = pProject.Logger.GetSubsystemLogger("Project Settings");
            // The path is resolved once and kept as a string, so a later change to the paths
            // provider does not move this file.
            _settingsPath = pProject.PathsProvider.SettingsPathProvider.GetPath(pProject.Id);
            _studioSettings = pStudioSettings;
            // Built with the studio settings because that link is not serialized; it can only come
            // from here or from Load.
            DocumentsExplorerPreferences = new DocumentsExplorerPreferences(_studioSettings);
        }
        private ProjectSettings() { }

        [DataMember] public long LastUpdateTimeUtcTicks { get; set; }
        [DataMember] public long LastDrawingCacheCleanupTimeUtcTicks { get; set; }
        [DataMember] public TabItemKeys StartingTabKey { get; set; }
        [DataMember] public IDocumentsExplorerPreferences DocumentsExplorerPreferences { get; private set; }
        [DataMember] public bool IsDrawingsEnabled { get; set; }
        [DataMember] public bool IsIssuesEnabled { get; set; }
        [DataMember] public bool IsMarkupsEnabled { get; set; }

        #region Serialization

        public void Load()
        {
            try
            {
                lock (_lockObj)
                {
                    // A missing file is the first-run case. Only the documents explorer's
                    // ShowDetails is seeded, from the studio-wide setting, and every other value
                    // keeps its initializer.
                    if (!File.Exists(_settingsPath))
                    {
                        SetDefaults();
                        return;
                    }

                    // DataContractSerializer runs no constructors or field initializers, so the
                    // instance it reads has no logger, path, lock or studio settings. That is why
                    // its values are copied onto this object instead of replacing it.
                    var serializer = new DataContractSerializer(typeof(ProjectSettings));

                    using (var fileStream = File.Open(_settingsPath, FileMode.Open))
                    {
                        var settings = (ProjectSettings)serializer.ReadObject(fileStream);

                        DownloadVersionsOption = settings.DownloadVersionsOption;
                        LastUpdateTimeUtcTicks = settings.LastUpdateTimeUtcTicks;
                        LastDrawingCacheCleanupTimeUtcTicks = settings.LastDrawingCacheCleanupTimeUtcTicks;
                        // Members absent from the file read as 0, so only positive values replace
                        // the 20160 and 10080 minute defaults; a stored 0 keeps the default.
                        if(settings.CacheCleanupIntervalMinutes > 0) CacheCleanupIntervalMinutes = settings.CacheCleanupIntervalMinutes;
                        if(settings.FileDeleteGracePeriodMinutes > 0) FileDeleteGracePeriodMinutes = settings.FileDeleteGracePeriodMinutes;
                        StartingTabKey = settings.StartingTabKey;
                        IsDrawingsEnabled = settings.IsDrawingsEnabled;
                        IsIssuesEnabled = settings.IsIssuesEnabled;
                        IsMarkupsEnabled = settings.IsMarkupsEnabled;

                        // StudioSettings is not serialized, so it is reattached before the loaded
                        // preferences replace the constructor's. Otherwise
                        // SetDefaultDocumentsShowDetails on them would do nothing.
                        settings.DocumentsExplorerPreferences.StudioSettings = _studioSettings;
                        DocumentsExplorerPreferences = settings.DocumentsExplorerPreferences;
                        DrawingsExplorerPreferences = settings.DrawingsExplorerPreferences;
                        IssuesExplorerPreferences = settings.IssuesExplorerPreferences;
                        NavigationPreferences = settings.NavigationPreferences;
                    }
                }
            }
            catch (Exception e)
            {
                // A read or parse failure is logged rather than thrown. Values copied before the
                // failure stay in place.
                _logger.ErrorException("Failed to load project settings.", e);
            }
        }

        private void SetDefaults()
        {
            // Relies on the studio settings passed to the constructor.
            DocumentsExplorerPreferences.ShowDetails = _studioSettings.StudioDocumentsExplorerShowDetails;
        }

        public void Save()
        {
            try
            {
                lock (_lockObj)
                {
                    var serializer = new DataContractSerializer(typeof(ProjectSettings));

                    // FileMode.CreateNew throws if the file already exists, so the old file is
                    // deleted first. The lock keeps a Load or Save on this object from running in
                    // between.
                    if (File.Exists(_settingsPath))
                    {
                        File.Delete(_settingsPath);
                    }
                    
                    using (var fileStream = File.Open(_settingsPath, FileMode.CreateNew))
                    using (var writer = XmlWriter.Create(fileStream, new XmlWriterSettings { Indent = true }))
                    {
                        // Writes this whole object, including the preference objects. The using
                        // blocks close the writer before the stream, which flushes the XML.
                        serializer.WriteObject(writer, this);    
                    }
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException("Failed to save project settings.", e);
            }
        }

        #endregion Serialization

    }
}
