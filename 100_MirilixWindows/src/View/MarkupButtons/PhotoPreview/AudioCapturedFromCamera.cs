using System;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
	/// <summary>
	/// Method to be called when audio is captured from a camera.
	/// </summary>
	public delegate void AudioCapturedFromCamera(String pFilepath);
}
