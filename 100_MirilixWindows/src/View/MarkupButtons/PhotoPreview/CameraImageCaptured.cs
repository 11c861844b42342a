using System.Drawing;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview {
	/// <summary>
	/// Method to be called when image is captured from a camera.
	/// </summary>
	public delegate void CameraImageCaptured(Image pImage);

}
