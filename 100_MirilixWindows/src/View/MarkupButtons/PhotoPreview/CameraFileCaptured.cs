using System;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
	/// <summary>
	/// Method to be called when a file is captured from a camera.
	/// </summary>
	public delegate void CameraFileCaptured(String pPath);
}
