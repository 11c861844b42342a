using System;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Annotations
{
	/// <summary>
	/// A dummy control class used to pass width and height to the fallback preview generator.
	/// </summary>
	public class Dummy3DControl : IBB3DControl
	{
		private int m_iWidth;
		private int m_iHeight;

		/// <summary>
		/// Holds a fixed size for callers that only read Width and Height; every other member
		/// returns a fixed value or does nothing.
		/// </summary>
		public Dummy3DControl(int pWidth, int pHeight)
		{
			m_iWidth = pWidth;
			m_iHeight = pHeight;
		}

		#region IBB3DControl implementation

		public int Width
		{
			get { return m_iWidth; }
		}

		public int Height
		{
			get { return m_iHeight; }
		}

		public IBBFont Font
		{
			// No font is supplied, so callers must handle a null font.
			get { return null; }
		}

		public bool IsDisposed
		{
			get { return false; }
		}

		public void ProcessLockedImagePreview(Action<IPDFBitmap> pImageProcessor)
		{
			
		}
		
		public void Draw2DPreview(APDFGraphics g, BBRectangleF pRect)
		{
			// Used for spatial locked annotations. When we pass in a dummy for the fallback preview generators,
			// we want draw method to not do anything.
		}

		public void ResetPreview()
		{
		}

		public void Invalidate()
		{
			// Used for spatial locked annotations. When we pass in a dummy for the fallback preview generators,
			// we want invalidate method to not do anything.
		}

		public void CheckPreview()
		{

		}

		/// <summary>
		/// A zero handle means there is no native window behind this control.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return IntPtr.Zero;
			}
		}
		#endregion
	}
}
