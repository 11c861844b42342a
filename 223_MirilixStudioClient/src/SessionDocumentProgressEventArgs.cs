/*
 * Event data pairing a session document with a float progress value. Both are set once in the
 * constructor, held in readonly fields and returned unchanged by the properties; nothing here
 * checks or scales the progress value.
 */
using Mirilix.Studio.Client.Cache;
using System;

namespace Mirilix.Studio.Client
{
    public class SessionDocumentProgressEventArgs : EventArgs
    {
        private readonly IStudioSessionDocument _sessionDocument;
        private readonly float _progress;

        public SessionDocumentProgressEventArgs(IStudioSessionDocument sessionDocument, float progress)
        {
            _sessionDocument = sessionDocument;
            _progress = progress;
        }

        public IStudioSessionDocument SessionDocument { get { return _sessionDocument; } }
        public float Progress { get { return _progress; } }
    }
}
