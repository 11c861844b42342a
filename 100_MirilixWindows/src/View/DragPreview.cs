/*
 * Shows the dragged image in a form that never takes activation while a drag floats. Which of two
 * modes it uses depends on the system's full-window-drag setting. In full-window mode the image is
 * painted with UpdateLayeredWindow, and moves are reported from the form's Move event. Otherwise
 * the form is sized to the bitmap, and a 100 ms timer raises OnDragMove whenever the cursor has
 * moved. On message 562 it raises cancel if the form is still at its initial location and complete
 * otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.View;

internal class DragPreview : Form
{
	/// <summary>
	/// Shared 16x16 fully transparent bitmap that HideWindow swaps in to blank the preview.
	/// </summary>
	private static Bitmap TRANSPARENT_IMAGE;

	private Point m_oInitialLocation;

	private Point m_oOffset;

	private Bitmap m_oFloater;

	private Bitmap m_oBitmap;

	private bool m_bFullWindowDrag;

	private Timer m_oTimer;

	private Point m_oLastCursorPos;

	public const int ULW_COLORKEY = 1;

	public const int ULW_ALPHA = 2;

	public const int ULW_OPAQUE = 4;

	public const byte AC_SRC_OVER = 0;

	public const byte AC_SRC_ALPHA = 1;

	/// <summary>
	/// In full-window mode this is the form's own location; otherwise it is the cursor minus the
	/// offset, matching where the form's top-left would be.
	/// </summary>
	public Point DragLocation
	{
		get
		{
			if (m_bFullWindowDrag)
			{
				return base.Location;
			}
			Point position = Cursor.Position;
			return new Point(position.X - m_oOffset.X, position.Y - m_oOffset.Y);
		}
	}

	protected override bool ShowWithoutActivation => true;

	public Bitmap Bitmap => m_oBitmap;

	protected override CreateParams CreateParams
	{
		get
		{
			CreateParams createParams = base.CreateParams;
			createParams.ExStyle |= 524288;
			createParams.ExStyle |= 128;
			return createParams;
		}
	}

	public event EventHandler OnDragComplete;

	public event EventHandler OnDragCancel;

	public event EventHandler OnDragMove;

	static DragPreview()
	{
		TRANSPARENT_IMAGE = new Bitmap(16, 16);
		Graphics graphics = Graphics.FromImage(TRANSPARENT_IMAGE);
		graphics.Clear(Color.Transparent);
		graphics.Dispose();
	}

	public DragPreview(Bitmap pBitmap, Point pLocation, Point pOffset)
	{
		m_oInitialLocation = pLocation;
		m_oOffset = pOffset;
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.Manual;
		// Read once here; the mode holds for the preview's lifetime.
		m_bFullWindowDrag = SystemInformation.DragFullWindows;
		m_oFloater = pBitmap;
		if (m_bFullWindowDrag)
		{
			SetImage(pBitmap, pLocation);
			Move += DragPreview_Move;
			return;
		}
		base.Size = new Size(pBitmap.Width, pBitmap.Height);
		base.Location = pLocation;
		m_oTimer = new Timer();
		m_oTimer.Interval = 100;
		m_oTimer.Tick += m_oTimer_Tick;
		m_oTimer.Start();
	}

	/// <summary>
	/// The first tick compares against the default Point.Empty, so it normally raises OnDragMove
	/// once even without movement.
	/// </summary>
	private void m_oTimer_Tick(object sender, EventArgs e)
	{
		Point position = Cursor.Position;
		if (position != m_oLastCursorPos)
		{
			m_oLastCursorPos = position;
			if (this.OnDragMove != null)
			{
				this.OnDragMove(sender, e);
			}
		}
	}

	private void DragPreview_Move(object sender, EventArgs e)
	{
		if (this.OnDragMove != null)
		{
			this.OnDragMove(sender, e);
		}
	}

	/// <summary>
	/// Only acts in full-window mode, and only when the floater is not already shown, so no
	/// redundant repaint occurs.
	/// </summary>
	public void ShowWindow()
	{
		if (m_bFullWindowDrag && m_oBitmap != m_oFloater)
		{
			SetImage(m_oFloater, base.Location);
		}
	}

	public void HideWindow()
	{
		if (m_bFullWindowDrag && m_oBitmap != TRANSPARENT_IMAGE)
		{
			SetImage(TRANSPARENT_IMAGE, base.Location);
		}
	}

	/// <summary>
	/// Resizes the form to the bitmap, selects its HBITMAP into a screen-compatible memory DC and
	/// pushes it with per-pixel alpha (AC_SRC_ALPHA, ULW_ALPHA, constant alpha 255). The finally
	/// block restores the old selection and frees the HBITMAP and both DCs even if a call throws.
	/// </summary>
	private void SetImage(Bitmap pBitmap, Point pLocation)
	{
		m_oBitmap = pBitmap;
		base.Width = pBitmap.Width;
		base.Height = pBitmap.Height;
		IntPtr dc = User32.GetDC(IntPtr.Zero);
		IntPtr memoryDC = GDI32.CreateCompatibleDC(dc);
		IntPtr hBitmap = IntPtr.Zero;
		IntPtr oldBitmap = IntPtr.Zero;
		try
		{
			// Color.FromArgb(0) is transparent black, used as the background for the alpha
			// conversion.
			hBitmap = pBitmap.GetHbitmap(Color.FromArgb(0));
			oldBitmap = GDI32.SelectObject(memoryDC, hBitmap);
			User32.SIZE size = new User32.SIZE(pBitmap.Width, pBitmap.Height);
			base.Location = pLocation;
			int x = pLocation.X;
			int y = pLocation.Y;
			User32.POINT pptSrc = new User32.POINT(0, 0);
			User32.POINT pptDst = new User32.POINT(x, y);
			User32.BLENDFUNCTION pblend = default(User32.BLENDFUNCTION);
			pblend.BlendOp = 0;
			pblend.BlendFlags = 0;
			pblend.SourceConstantAlpha = byte.MaxValue;
			pblend.AlphaFormat = 1;
			User32.UpdateLayeredWindow(base.Handle, dc, ref pptDst, ref size, memoryDC, ref pptSrc, 0, ref pblend, 2);
		}
		finally
		{
			User32.ReleaseDC(IntPtr.Zero, dc);
			if (hBitmap != IntPtr.Zero)
			{
				GDI32.SelectObject(memoryDC, oldBitmap);
				GDI32.DeleteObject(hBitmap);
			}
			GDI32.DeleteDC(memoryDC);
		}
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
		case 132:
			m.Result = (IntPtr)2;
			break;
		// Stops polling and decides the outcome by position alone: a preview that never left its
		// start cancels the drag. The base handler is not called for this message.
		case 562:
			if (m_oTimer != null)
			{
				m_oTimer.Stop();
			}
			if (m_oInitialLocation == base.Location)
			{
				if (this.OnDragCancel != null)
				{
					this.OnDragCancel(this, new EventArgs());
				}
			}
			else if (this.OnDragComplete != null)
			{
				this.OnDragComplete(this, new EventArgs());
			}
			m.Result = (IntPtr)0;
			break;
		default:
			base.WndProc(ref m);
			break;
		}
	}
}
