/*
 * One downloadable version of a drawing sheet. It carries its info, owning sheet, thumbnail and
 * logger, and offers UpdateInfo to replace the info and INotifyPropertyChanged for observers.
 */
using System.ComponentModel;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;

namespace Mirilix.Studio.Client.SDK.Drawings
{

    public interface IDrawingSheetVersion : INotifyPropertyChanged, IDrawingDownloadable
    {
        IDrawingSheetVersionInfo Info { get; }
        IDrawingSheet DrawingSheet { get; }
        DrawingThumbnail Thumbnail { get; }
        IStudioLogger Logger { get; }

        void UpdateInfo(IDrawingSheetVersionInfo newInfo);
    }
}
