/*
 * Wraps one drawing sheet version as a studio item and reads its name, creation data and
 * discipline from the version's info on each access. The constructor subscribes to the version's
 * PropertyChanged, so any change raises Info and Name changes on this model. The icon is a fixed
 * path in a completed task. The thumbnail is fetched from the version's drawing sheet on the first
 * read and then cached.
 */
namespace Mirilix.Revu.ViewModel.Core.Studio
{
    using System;
    using System.Threading.Tasks;
    using Mirilix.ComponentModel;
    using Mirilix.Core.Utilities.Studio.FilingCabinet.Info;
    using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
    using Mirilix.Studio.Client.SDK.Drawings;

    public class SheetViewModel :
        StudioItemViewModel,
        ISheetViewModel
    {
        private NotifyTask<string> _icon;

        private NotifyTask<byte[]> _thumb;

        public SheetViewModel(IDrawingSheetVersion drawingSheetVersion)
        {
            // Throws on null because every property reads through the version.
            if (drawingSheetVersion == null)
                throw new ArgumentNullException(nameof(drawingSheetVersion));

            this.DrawingSheetVersion = drawingSheetVersion;
            drawingSheetVersion.PropertyChanged += this.VersionInfoChanged;
        }

        public IDrawingSheetVersion DrawingSheetVersion { get; }

        public IDrawingSheetVersionInfo Info => this.DrawingSheetVersion.Info;

        /// <summary>
        /// Puts the drawing number and the title on separate lines, so "A-101" and "Floor Plan"
        /// become two lines.
        /// </summary>
        public override string Name =>
            this.DrawingSheetVersion.Info.DrawingNumber + Environment.NewLine + this.DrawingSheetVersion.Info.Title;

        /// <summary>
        /// Converts the info's Created offset time to local time.
        /// </summary>
        public override DateTime Created => this.DrawingSheetVersion.Info.Created.LocalDateTime;

        public override string CreatedBy => this.DrawingSheetVersion.Info.CreatedBy;

        public string Discipline => this.DrawingSheetVersion.Info.Discipline;

        public override INotifyTask<string> Icon
        {
            get
            {
                if (this._icon == null)
                    this._icon = NotifyTask.FromResult("Resources/Studio/studio_drawings<theme>.svg");

                return this._icon;
            }
        }

        public virtual INotifyTask<byte[]> Thumbnail
        {
            get
            {
                // Created on the first read; the bytes come from the version's drawing sheet, not
                // from the version itself.
                if (this._thumb == null)
                    this._thumb = NotifyTask.Create(this.GetThumbnail(), (byte[]) null);

                return this._thumb;
            }
        }

        private async Task<byte[]> GetThumbnail() =>
            await this.DrawingSheetVersion.DrawingSheet.GetThumbnail();

        private void ThumbnailChanged(object sender, EventArgs e) => this.RaisePropertyChanged(nameof(this.Thumbnail));

        /// <summary>
        /// Only Info and Name are raised, whichever version property changed, so Created, CreatedBy
        /// and Discipline get no change event from here.
        /// </summary>
        private void VersionInfoChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.Info));
            this.RaisePropertyChanged(nameof(this.Name));
        }
    }
}
