using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Mirilix.Framework.Printing
{
	/// <summary>
	/// Shows the preview image of the page being printed, scaled to fit and centred. The control
	/// owns the bitmap it is given: the previous one is disposed when a new one (or null) is set.
	/// </summary>
	public class PrintPreview : UserControl
	{
		private Bitmap mBitmap;

		public PrintPreview()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = SystemColors.AppWorkspace;
		}

		/// <summary>
		/// Shows pBitmap (null clears the preview). May be called from any thread.
		/// </summary>
		public void SetPreviewBitmap(Bitmap pBitmap)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<Bitmap>(SetPreviewBitmap), pBitmap);
				return;
			}
			Bitmap old = mBitmap;
			mBitmap = pBitmap;
			if (old != null && old != pBitmap)
				old.Dispose();
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (mBitmap == null || mBitmap.Width == 0 || mBitmap.Height == 0)
				return;
			float scale = Math.Min((float)ClientSize.Width / mBitmap.Width, (float)ClientSize.Height / mBitmap.Height);
			float width = mBitmap.Width * scale;
			float height = mBitmap.Height * scale;
			e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			e.Graphics.DrawImage(mBitmap, (ClientSize.Width - width) / 2, (ClientSize.Height - height) / 2, width, height);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && mBitmap != null)
			{
				mBitmap.Dispose();
				mBitmap = null;
			}
			base.Dispose(disposing);
		}
	}
}
