/*
 * Model behind the finalize-session view. It holds the session identity, its folder and attendee
 * user IDs, plus the save, report, subfolder and close-files settings, and builds
 * FinalizeSessionConfig and SessionReportOptions objects. Most settable values have a matching
 * changed event, and attendee loading reports through AttendeesLoadedEvent.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using Mirilix.Windows.Tabs.Studio.Sessions.ReportGeneration;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public interface IFinalizeSessionViewModel : IModel
    {
        string SessionIdentity { get; }
        string SessionFolder { get; }
        /// <summary>
        /// User IDs are kept in an ISet, so adding an ID that is already present still leaves a
        /// single entry.
        /// </summary>
        ISet<string> UserIds { get; }

        SaveOption SaveOption { get; set; }
        string SpecifiedFolderPath { get; set; }

        bool SessionSubfolderEnabled { get; set; }
        bool ReportEnabled { get; set; }
        bool OverwriteExistingEnabled { get; }
        string ReportPath { get; set; }
        bool CloseFiles { get; set; }

        IStudioSession Session { get; }

        bool RefreshAttendeesList();
        bool AttendeesLoaded();

        FinalizeSessionConfig CreateFinalizeOptions();
        SessionReportOptions CreateReportOptions();

        event EventHandler<AttendeesLoadedEventArgs> AttendeesLoadedEvent;
        event EventHandler<EventArgs> SaveOptionChangedEvent;
        event EventHandler<EventArgs> SessionSubfolderEnabledChangedEvent;
        event EventHandler<EventArgs> ReportEnabledChangedEvent;
        event EventHandler<EventArgs> ReportPathChangedEvent;
        event EventHandler<EventArgs> SpecifiedFolderPathChangedEvent;
    }
}
