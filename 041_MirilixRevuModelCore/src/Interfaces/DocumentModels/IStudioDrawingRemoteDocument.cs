/*
 * Declares a remote drawing document on top of IStudioRemoteDocument, exposing its source name,
 * current sheet version, alternate versions, an open-version command, link permission and update
 * state.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
    public interface IStudioDrawingRemoteDocument : IStudioRemoteDocument
    {
        string SourceName { get; }

        DrawingSheetVersionInfo Sheet { get; }
        /// <summary>
        /// These are plain EventHandler events, so handlers should read Sheet, AlternateVersions or
        /// IsUpdating again after they fire.
        /// </summary>
        event EventHandler OnVersionInfoUpdate;

        IEnumerable<DrawingSheetVersionInfo> AlternateVersions { get; }
        event EventHandler OnAlternateVersionsUpdate;

        RelayCommandAsync<object> OpenDrawingVersionCommand { get; }

        bool CanAddLinks { get; }

        event EventHandler OnOnlineChanged;

        bool IsUpdating { get; }

        event EventHandler OnUpdateStatusChanged;
    }
}
