/*
 * Declares the capture-session states, two delegates that deliver server configurations, and the
 * contracts for a camera capture session and for the manager that owns the capture viewer. A
 * session handles photo capture, start and stop of recording, muting and reloading for a given
 * state. It raises events for audio level, recording time and mute changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Types of sessions that can be video captured.
    /// </summary>
    public enum CaptureStateEnum
    {
        /// <summary>
        /// Viewer is set to -1, so the values after it count up from zero: AddPhoto is 0, AddVideo
        /// 1, ReviewPhoto 2 and ReviewVideo 3.
        /// </summary>
        Viewer = -1,
        AddPhoto,
        AddVideo,
        ReviewPhoto,
        ReviewVideo,
    }

    public delegate void HandlerActive(ServerConfig pActive);

    public delegate void HandlerServerList(List<ServerConfig> pServerList);

    public interface ICaptureSession : IDisposable
    {
        Task<string> TakePhoto();
        void StartRecording();
        string StopRecording();
        void StartSession();
        bool Recording { get; }
        bool Muted { get; set; }
        bool ReloadSession(CaptureStateEnum pCaptureState);
        bool CanCaptureFromCamera();

        event ReportAudioLevels AudioLevelsChanged;
        event ReportRecordingTime RecordingTimeChanged;
        event EventHandler MutedChanged;
    }

    public interface ICaptureManager
    {
        event CaptureDelegates.CameraMediaCaptured OnImageCaptured;
        event CaptureDelegates.CameraMediaCaptured OnVideoCaptured;

        /// <summary>
        /// User involved closing of the viewer.
        /// </summary>
        System.Action OnViewerClosedByUser { get; set; }

        System.Action OnCaptureSuccess { get; set; }
        CaptureViewModel CaptureViewModel { get; }
        CaptureViewerViewModel CaptureViewerViewModel { get; }

        void ShowViewer();
        void CloseViewer();
    }
}
