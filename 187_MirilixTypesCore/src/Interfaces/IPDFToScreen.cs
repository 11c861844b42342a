using Mirilix.Core.Graphics;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>
	/// Represents an interface for converting between coordinate spaces of a PDF document and a screen display.
	/// </summary>
	public interface IPDFToScreen
	{
		/// <summary>
		/// Transforms a point from PDF coordinate space to screen coordinate space.
		/// </summary>
		/// <param name="pdfPoint">The point in PDF coordinate space to be transformed.</param>
		/// <returns>The transformed point in screen coordinate space.</returns>
		BBPointF PDFToScreen(BBPointF pdfPoint);

		/// <summary>
		/// Converts a rectangle from the PDF coordinate space to the screen coordinate space.
		/// </summary>
		/// <param name="pdfRect">The rectangle in the PDF coordinate space.</param>
		/// <returns>The rectangle in the screen coordinate space.</returns>
		BBRectangleF PDFToScreen(BBRectangleF pdfRect);

		/// <summary>
		/// Represents the rotation in degrees of the object.
		/// </summary>
		int Rotation
		{
			// Read-only here; callers cannot change the rotation through this interface, so the
			// view owning the transform decides the value.
			get;
		}

		/// <summary>
		/// Represents the current scale factor in the PDFToScreen interface.
		/// </summary>
		float CurrentScale
		{
			// Read-only scale used together with Rotation by both PDFToScreen overloads, so a
			// cached scale goes stale when the view zooms.
			get;
		}
	}
}
