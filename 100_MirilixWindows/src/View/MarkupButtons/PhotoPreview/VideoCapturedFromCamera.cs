using System;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
	/// <summary>
	/// Method to be called when video is captured from a camera.
	/// </summary>
  public delegate void VideoCapturedFromCamera(String pFilepath, String pUsedCameraDeviceName);
}
