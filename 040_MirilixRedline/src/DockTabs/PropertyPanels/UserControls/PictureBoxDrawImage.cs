using System.Drawing;
using System.Windows.Forms;

using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Redline.DockTabs.PropertyPanels.UserControls
{
	/// <summary>
	/// Shows an image markup's picture, scaled to fit and keeping its aspect ratio.
	/// </summary>
	public class PictureBoxDrawImage : PictureBox
	{
		private PDFBitmap m_oDrawImage;

		public PictureBoxDrawImage()
		{
			SizeMode = PictureBoxSizeMode.Zoom;
		}

		/// <summary>
		/// The picture shown, or null for none. The box shows a GDI+ copy of it, so a later
		/// change to the bitmap shows only when it is set again.
		/// </summary>
		public PDFBitmap DrawImage
		{
			get
			{
				return m_oDrawImage;
			}
			set
			{
				m_oDrawImage = value;

				Image oOldImage = Image;
				Image = (value != null) ? value.CopyToBitmap() : null;
				if (oOldImage != null)
				{
					oOldImage.Dispose();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Image != null)
			{
				Image.Dispose();
				Image = null;
			}

			base.Dispose(disposing);
		}
	}
}
