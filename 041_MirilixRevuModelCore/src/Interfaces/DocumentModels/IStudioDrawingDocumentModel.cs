/*
 * Declares a read-only view of a drawing document on top of the inherited document, keyed and
 * editable members: sheet metadata such as discipline, number, title, revision, size and dates,
 * the owning project, alternate sheet versions with a command to open one, and an update flag with
 * its display text.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Studio.Services.FilingCabinet;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
    public interface IStudioDrawingDocumentModel : IDocumentModel, IKeyed, IEditable
    {
        string Id { get; }

        string Discipline { get; }

        string DrawingNumber { get; }

        string Title { get; }

        string CreatedBy { get; }

        string Revision { get; }

        /// <summary>
        /// Nullable, so a drawing may report no version number; Modified and Issued are likewise
        /// nullable and may be absent.
        /// </summary>
        int? Version { get; }

        long FileSize { get; }

        DateTimeOffset? Modified { get; }

        DateTimeOffset? Issued { get; }

        IEnumerable<DrawingSheetVersionInfo> AlternateVersions { get; }

        RelayCommandAsync<object> OpenDrawingVersionCommand { get; }
        
        bool CanAddLinks { get; }

        string ProjectName { get; }

        string ProjectId { get; }

        bool IsUpdating { get; }
        
        string UpdatingText { get; }
    }
}
