/*
 * Runs a mouse drag of a data object over drop targets that are registered per type. DoDragDrop
 * hooks the source control's MouseMove and MouseUp, and ProcessMove finds the target under the
 * pointer, raising exit, enter and move calls as the hovered target changes. When the pointer
 * leaves the starting bounds and floating is allowed, a DragPreview window takes over. From then
 * on, moves come from the preview, and its complete and cancel events end the drag. Reset tears
 * down all per-drag state, disposes the preview and the floater image, and runs the completion
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.Windows.View;

internal class DragManager
{
	public delegate void DragFloatHandler(Rectangle pRectangle, FormWindowState pWindowState);

	/// <summary>
	/// Stop type for the base-type walk in ProcessMove; because the loop ends when it reaches
	/// object, targets registered under typeof(object) are never consulted.
	/// </summary>
	private static readonly Type ROOT_TYPE;

	/// <summary>
	/// Targets are keyed by exact type; one target may appear under several types.
	/// </summary>
	private Dictionary<Type, HashSet<IDragTarget>> m_oTargets;

	private Control m_oActiveControl;

	private object m_oActiveData;

	private Rectangle m_rStartingBounds;

	private Cursor m_oDefaultCursor;

	/// <summary>
	/// True while the drag is driven by the source control's mouse events; set false once the
	/// preview window takes over, so floating starts at most once per drag.
	/// </summary>
	private bool m_bMouseMoveDragging;

	private bool m_bAlwaysShowPreview;

	private IDragTarget m_oActiveTarget;

	private bool m_bCanDrop;

	private bool m_bCanFloat;

	private Bitmap m_oFloaterImage;

	private Point m_oFloatOffset;

	private DragPreview m_oActivePreview;

	private DragFloatHandler m_oDragFloatHandler;

	private DradeZa.Handler m_oCompleteHandler;

	[DllImport("user32.dll", CharSet = CharSet.Ansi)]
	public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

	[DllImport("user32.dll")]
	public static extern bool ReleaseCapture();

	public DragManager()
	{
		m_oTargets = new Dictionary<Type, HashSet<IDragTarget>>();
		m_oActiveControl = null;
		m_oActiveData = null;
		m_rStartingBounds = Rectangle.Empty;
		m_oDefaultCursor = Cursors.Arrow;
		m_bMouseMoveDragging = false;
		m_bAlwaysShowPreview = false;
		m_oActiveTarget = null;
		m_bCanDrop = false;
		m_bCanFloat = false;
		m_oFloaterImage = null;
		m_oFloatOffset = Point.Empty;
		m_oActivePreview = null;
		m_oDragFloatHandler = null;
		m_oCompleteHandler = null;
	}

	/// <summary>
	/// The hash set makes repeated registration of the same target under the same type a no-op.
	/// </summary>
	public void RegisterDragTarget(Type pType, IDragTarget pDragTarget)
	{
		if (!m_oTargets.TryGetValue(pType, out var value))
		{
			value = new HashSet<IDragTarget>();
			m_oTargets[pType] = value;
		}
		if (!value.Contains(pDragTarget))
		{
			value.Add(pDragTarget);
		}
	}

	/// <summary>
	/// Removes the target from every type's set; types left with an empty set stay as keys.
	/// </summary>
	public void UnregisterTarget(IDragTarget pDragTarget)
	{
		foreach (Type key in m_oTargets.Keys)
		{
			HashSet<IDragTarget> hashSet = m_oTargets[key];
			if (hashSet.Contains(pDragTarget))
			{
				hashSet.Remove(pDragTarget);
			}
		}
	}

	/// <summary>
	/// Only stores state and subscribes to the control's mouse events; nothing visible happens
	/// until the first move. Reset later disposes pFloaterImage and invokes pCompleteHandler.
	/// </summary>
	public void DoDragDrop(Rectangle pStartingBounds, Control pControl, object pData, bool pCanFloat, Bitmap pFloaterImage, Point pFloatOffset, DragFloatHandler pFloaterHandler, DradeZa.Handler pCompleteHandler, bool pAlwaysShowPreview = false)
	{
		m_rStartingBounds = pStartingBounds;
		m_oActiveControl = pControl;
		m_oActiveData = pData;
		// Saved so Reset can restore the control's cursor.
		m_oDefaultCursor = m_oActiveControl.Cursor;
		m_bMouseMoveDragging = true;
		m_bAlwaysShowPreview = pAlwaysShowPreview;
		m_bCanFloat = pCanFloat;
		m_oFloaterImage = pFloaterImage;
		m_oFloatOffset = pFloatOffset;
		m_oDragFloatHandler = pFloaterHandler;
		m_oCompleteHandler = pCompleteHandler;
		m_oActiveControl.MouseMove += pControl_MouseMove;
		m_oActiveControl.MouseUp += pControl_MouseUp;
	}

	private void pControl_MouseMove(object sender, MouseEventArgs e)
	{
		if (sender is Control control)
		{
			Point pScreenPoint = control.PointToScreen(e.Location);
			ProcessMove(pScreenPoint);
		}
	}

	/// <summary>
	/// Walks from the data's runtime type up through its base types and picks the first target
	/// whose screen bounds contain the point. For data of type D : B, D's targets are checked
	/// before B's; the order within one set is not defined.
	/// </summary>
	private void ProcessMove(Point pScreenPoint)
	{
		if (m_oActiveData == null)
		{
			return;
		}
		for (Type type = m_oActiveData.GetType(); type != ROOT_TYPE; type = type.BaseType)
		{
			if (!m_oTargets.TryGetValue(type, out var value))
			{
				continue;
			}
			foreach (IDragTarget item in value)
			{
				if (!item.DragScreenBounds.Contains(pScreenPoint))
				{
					continue;
				}
				// OnDragEnter runs only when the hovered target changes, and its result decides
				// both the cursor and whether moves and drops are forwarded.
				if (m_oActiveTarget != item)
				{
					if (m_oActiveTarget != null)
					{
						m_oActiveTarget.OnDragExit();
					}
					m_oActiveTarget = item;
					m_bCanDrop = m_oActiveTarget.OnDragEnter(m_oActiveData);
					m_oActiveControl.Cursor = (m_bCanDrop ? Cursors.Hand : Cursors.No);
					if (m_oActivePreview != null)
					{
						m_oActivePreview.Cursor = (m_bCanDrop ? Cursors.Hand : Cursors.No);
					}
				}
				// While floating over a target, the preview is blanked unless pAlwaysShowPreview
				// was given.
				if (!m_bMouseMoveDragging && m_oActivePreview != null && !m_bAlwaysShowPreview)
				{
					m_oActivePreview.HideWindow();
				}
				if (m_bCanDrop)
				{
					m_oActiveTarget.OnDragMove(m_oActiveData, pScreenPoint);
				}
				return;
			}
		}
		// No target contains the point: leave the previous one and restore the preview image.
		if (m_oActiveTarget != null)
		{
			m_oActiveTarget.OnDragExit();
		}
		m_oActiveTarget = null;
		m_bCanDrop = false;
		if (!m_bMouseMoveDragging || m_bAlwaysShowPreview)
		{
			if (m_oActivePreview != null)
			{
				m_oActivePreview.ShowWindow();
				m_oActivePreview.Cursor = Cursors.Hand;
			}
		}
		// Floating begins once the pointer leaves the starting bounds, or on the first move with
		// no target under it when the preview is always shown.
		if (m_bMouseMoveDragging && (!m_rStartingBounds.Contains(pScreenPoint) || m_bAlwaysShowPreview))
		{
			if (m_bCanFloat)
			{
				m_bMouseMoveDragging = false;
				// Places the preview so the float offset lies under the cursor: cursor (500,300)
				// with offset (20,10) gives (480,290).
				Point point = new Point(pScreenPoint.X - m_oFloatOffset.X, pScreenPoint.Y - m_oFloatOffset.Y);
				m_oActivePreview = new DragPreview(m_oFloaterImage, point, m_oFloatOffset);
				m_oActivePreview.OnDragComplete += dragPreview_OnDragComplete;
				m_oActivePreview.OnDragCancel += dragPreview_OnDragCancel;
				m_oActivePreview.OnDragMove += m_oActivePreview_DragMove;
				m_oActiveControl.Cursor = Cursors.Hand;
				m_oActivePreview.Show(Mirilix.Framework.Redline.Core.ParentWindow);
				// Packs X in the low 16 bits and Y in the high 16 bits; X is masked to 16 bits so
				// a negative X leaves Y intact.
				int lParam = point.X & 0xFFFF;
				lParam += (short)point.Y << 16;
				// Mouse capture is released before message 161 is sent to the preview with the
				// packed point.
				ReleaseCapture();
				SendMessage(m_oActivePreview.Handle, 161, 2, lParam);
			}
			else
			{
				// Floating is not allowed, so outside a target the cursor shows that no drop is
				// possible.
				m_oActiveControl.Cursor = Cursors.No;
			}
		}
	}

	/// <summary>
	/// Adds the float offset back to the preview position, the inverse of the step in ProcessMove,
	/// to recover the cursor point.
	/// </summary>
	private void m_oActivePreview_DragMove(object sender, EventArgs e)
	{
		if (m_oActivePreview != null)
		{
			Point dragLocation = m_oActivePreview.DragLocation;
			ProcessMove(new Point(dragLocation.X + m_oFloatOffset.X, dragLocation.Y + m_oFloatOffset.Y));
		}
	}

	/// <summary>
	/// Drops on the hovered target if it accepted the data; with no target, reports the floating
	/// rectangle instead. A target that refused the drop gets neither call.
	/// </summary>
	private void dragPreview_OnDragComplete(object sender, EventArgs e)
	{
		if (m_oActiveTarget != null)
		{
			if (m_bCanDrop)
			{
				m_oActiveTarget.OnDragDrop(m_oActiveData, new Point(m_oActivePreview.Location.X + m_oFloatOffset.X, m_oActivePreview.Location.Y + m_oFloatOffset.Y));
			}
		}
		else if (m_oDragFloatHandler != null)
		{
			Rectangle pRectangle = new Rectangle(new Point(m_oActivePreview.Location.X, m_oActivePreview.Location.Y), m_oActivePreview.Size);
			if (m_oActivePreview.WindowState == FormWindowState.Maximized)
			{
				// A maximized preview is shrunk to the image size and centred: a 1920x1080 window
				// with a 400x300 image gives 400x300 shifted by (760,390).
				int width = Math.Min(pRectangle.Width, m_oFloaterImage.Width);
				int height = Math.Min(pRectangle.Height, m_oFloaterImage.Height);
				pRectangle = new Rectangle(pRectangle.X + (pRectangle.Width - width) / 2, pRectangle.Y + (pRectangle.Height - height) / 2, width, height);
			}
			m_oDragFloatHandler(pRectangle, m_oActivePreview.WindowState);
		}
		Reset();
	}

	private void dragPreview_OnDragCancel(object sender, EventArgs e)
	{
		Reset();
	}

	/// <summary>
	/// Once the drag is floating, m_bMouseMoveDragging is false, so the preview's events, not this
	/// handler, end the drag.
	/// </summary>
	private void pControl_MouseUp(object sender, MouseEventArgs e)
	{
		Point pScreenPoint = (sender as Control).PointToScreen(e.Location);
		if (m_oActiveTarget != null && m_bCanDrop)
		{
			m_oActiveTarget.OnDragDrop(m_oActiveData, pScreenPoint);
		}
		if (m_bMouseMoveDragging)
		{
			Reset();
		}
	}

	/// <summary>
	/// OnDragExit is called even right after a drop. Because the floater bitmap is disposed here, a
	/// caller must not use it after passing it to DoDragDrop.
	/// </summary>
	private void Reset()
	{
		if (m_oActiveTarget != null)
		{
			m_oActiveTarget.OnDragExit();
		}
		m_oActiveData = null;
		m_oActiveTarget = null;
		if (m_oActiveControl != null)
		{
			m_oActiveControl.MouseMove -= pControl_MouseMove;
			m_oActiveControl.MouseUp -= pControl_MouseUp;
			m_oActiveControl.Cursor = m_oDefaultCursor;
			m_oActiveControl = null;
		}
		m_bMouseMoveDragging = false;
		m_bAlwaysShowPreview = false;
		if (m_oActivePreview != null)
		{
			m_oActivePreview.Close();
			m_oActivePreview.Dispose();
			m_oActivePreview = null;
		}
		if (m_oFloaterImage != null)
		{
			m_oFloaterImage.Dispose();
			m_oFloaterImage = null;
		}
		m_oDragFloatHandler = null;
		// The completion callback runs last, after all state is cleared, and is then dropped.
		m_oCompleteHandler?.Invoke();
		m_oCompleteHandler = null;
	}

	static DragManager()
	{
		ROOT_TYPE = typeof(object);
	}
}
