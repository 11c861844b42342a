/*
 * Something downloadable: display name, file name, owning sheet version id and source URL.
 */
using System;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public interface IDrawingDownloadable
    {
        string Name { get; }
        string FileName { get; }
        IDrawingSheetVersionId DrawingSheetVersionId { get; }
        Uri URL { get; }
    }
}
