/*
 * Represents one version of a drawing sheet as a downloadable PDF with a thumbnail. Its identifier
 * extends the parent sheet's identifier with the version's own id. The name and URL are read from
 * the current Info on each access. UpdateInfo replaces Info only when the new record has the same
 * id, and each replacement raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingSheetVersion : IDrawingSheetVersion, INotifyPropertyChanged, IDrawingDownloadable
    {
        private IDrawingSheetVersionInfo _info;

        public DrawingSheetVersion(IDrawingSheet drawingSheet, IDrawingSheetVersionInfo info, IStudioLogger logger)
        {
            DrawingSheet = drawingSheet;
            Info                    = info;                   
            // The four parent components come from drawingSheet.Id, and info.Id is appended as the
            // version component.
            DrawingSheetVersionId = new DrawingSheetVersionId(drawingSheet.Id.StudioUserId, drawingSheet.Id.StudioProjectId,
                                                             drawingSheet.Id.FilingCabinetId, drawingSheet.Id.Id
                                                           , info.Id);          
            Logger                      = logger.GetSubsystemLogger("Version " + DrawingSheetVersionId.Id);
            // The thumbnail takes its URL and title from the first Info. For a version id of 42
            // the file name is "42_thumb.png", and a later UpdateInfo does not change any of
            // these.
            Thumbnail = new DrawingThumbnail(Info.Title + " Thumbnail", $"{info.Id}_thumb.png"
                                            , DrawingSheet.FilingCabinet, Info.ThumbnailUrl
                                            , DrawingSheetVersionId);
        }

        public string      Name           => Info.Title;
        /// <summary>
        /// This uses the sheet's Id rather than the version's, so every version of a sheet gets the
        /// same file name.
        /// </summary>
        public string      FileName       => DrawingSheet.Id + ".pdf";
        public Uri         URL            => Info.PdfUrl;
        public IDrawingSheetVersionId DrawingSheetVersionId { get; }

        public IDrawingSheetVersionInfo Info
        {
            get { return _info; }
            private set
            {
                _info = value;
                // Only "Info" is announced. Listeners must re-read Name and URL, which are derived
                // from Info.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Info"));
            }
        }

        public IDrawingSheet DrawingSheet { get; }       
        public IStudioLogger Logger { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public DrawingThumbnail Thumbnail { get; }
        public void UpdateInfo(IDrawingSheetVersionInfo newInfo)
        {
            // A record with a different version id is ignored without any notice.
            if(Info.Id == newInfo.Id)
                Info = newInfo;
        }
    }
}
