using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using DradeZa;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Windows.Helpers
{
    /// <summary>
    /// Tracks the documents the program opens and closes: the kind of file asked for, and per opened document
    /// an ID that ties its opening to its closing, with its size and how long it stayed open.
    /// </summary>
    public static class DocumentAnalyticsHelper
    {
        private class DocumentInfo
        {
            public string Id;
            public DateTime Opened;
        }

        private static readonly ConditionalWeakTable<Document, DocumentInfo> _documents = new ConditionalWeakTable<Document, DocumentInfo>();

        private static IAnalytics Analytics
        {
            get { return UtilitiesFactory.Worker?.GetAnalytics(); }
        }

        /// <summary>
        /// The ID the analytics know the document by; a document gets one the first time it is asked for.
        /// </summary>
        public static string GetDocumentId(Document pDocument)
        {
            if (pDocument == null)
                return null;
            return _documents.GetValue(pDocument, d => new DocumentInfo { Id = Guid.NewGuid().ToString("N"), Opened = DateTime.UtcNow }).Id;
        }

        /// <summary>
        /// Tracks a request to open a file, by the kind of the file (its extension).
        /// </summary>
        public static void EventTrackOpen(string pPath)
        {
            string extension = string.IsNullOrEmpty(pPath) ? string.Empty : Path.GetExtension(pPath).TrimStart('.').ToLowerInvariant();
            Analytics?.EventTrack(AnalyticsCategory.File, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", "Open"),
                new KeyValuePair<string, string>("FileType", extension)
            });
        }

        /// <summary>
        /// Tracks an opened document with its ID and page count; its open time starts here.
        /// </summary>
        public static void EventTrackOpened(Document pDocument)
        {
            if (pDocument == null)
                return;
            string id = GetDocumentId(pDocument);
            if (_documents.TryGetValue(pDocument, out DocumentInfo info))
                info.Opened = DateTime.UtcNow;
            Analytics?.EventTrack(AnalyticsCategory.File, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", "DocumentOpened"),
                new KeyValuePair<string, string>("DocumentId", id),
                new KeyValuePair<string, string>("PageCount", (pDocument.Pages?.Count ?? 0).ToString())
            });
        }

        /// <summary>
        /// Tracks a closed document with its ID, page count and the seconds it was open.
        /// </summary>
        public static void EventTrackClosed(Document pDocument)
        {
            if (pDocument == null)
                return;
            string id = GetDocumentId(pDocument);
            _documents.TryGetValue(pDocument, out DocumentInfo info);
            long seconds = info == null ? 0 : (long)(DateTime.UtcNow - info.Opened).TotalSeconds;
            Analytics?.EventTrack(AnalyticsCategory.File, new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Event", "DocumentClosed"),
                new KeyValuePair<string, string>("DocumentId", id),
                new KeyValuePair<string, string>("PageCount", (pDocument.Pages?.Count ?? 0).ToString()),
                new KeyValuePair<string, string>("OpenSeconds", seconds.ToString())
            });
            _documents.Remove(pDocument);
        }
    }
}
