/*
 * Holds a drawing thumbnail's fixed name, file name, URL and sheet version id, plus a progress
 * reporter, and lets listeners subscribe to a change event that the owner raises on demand.
 */
using Mirilix.Studio.Client.SDK.Id;
using Mirilix.Core.Utilities.Eventing.Weak;
using System;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingThumbnail : IDrawingDownloadable
    {
        /// <summary>
        /// The accessors forward to _eventManager under the key "ThumbnailChanged", which must
        /// match the key in RaiseThumbnailChanged or handlers never run.
        /// </summary>
        public event EventHandler<EventArgs> ThumbnailChanged
        {
            add { _eventManager.Subscribe<EventArgs>("ThumbnailChanged", value); }
            remove { _eventManager.Unsubscribe<EventArgs>("ThumbnailChanged", value); }
        }
        protected readonly WeakEventManager _eventManager = new WeakEventManager();
        public DrawingThumbnail(string name, string filename, IFilingCabinet filingCabinet, Uri url, IDrawingSheetVersionId versionId)
        {
            Name = name;
            FileName = filename;
            FilingCabinet = filingCabinet;
            URL = url;
            DrawingSheetVersionId = versionId;

            // Progress<float> captures the current SynchronizationContext here, so its
            // ProgressChanged handlers run on the constructing thread's context.
            LoadingProgress = new Progress<float>();
        }

        public string Name { get; }
        public string FileName { get; }
        public Uri URL { get; }
        public IDrawingSheetVersionId DrawingSheetVersionId { get; }

        private IFilingCabinet FilingCabinet { get; set; }

        /// <summary>
        /// Sends this as sender with EventArgs.Empty; callers decide when the thumbnail changed.
        /// </summary>
        public void RaiseThumbnailChanged()
        {
            _eventManager.InvokeEvent<EventArgs>("ThumbnailChanged", this, EventArgs.Empty);
        }
        public Progress<float> LoadingProgress { get; }
    }
}
