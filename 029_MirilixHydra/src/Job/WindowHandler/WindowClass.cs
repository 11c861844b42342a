using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Hydra.Job.WindowHandler
{
	/// <summary>
	/// A window on the desktop, by its handle: its title (as read when it was listed), class name,
	/// program and placement (window info, region); its visible child windows; and the actions the window handler's
	/// macros take on it (clicks, key entry, close, hide, show, minimize, maximize).
	/// </summary>
	public class Window : IEnumerable<Window>
	{
		private const int WM_CLOSE = 0x0010;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_LBUTTONUP = 0x0202;
		private const int WM_LBUTTONDBLCLK = 0x0203;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_RBUTTONUP = 0x0205;
		private const int WM_RBUTTONDBLCLK = 0x0206;
		private const int SW_HIDE = 0;
		private const int SW_SHOW = 5;
		private const int SW_MINIMIZE = 6;
		private const int SW_MAXIMIZE = 3;

		private string m_sTitle;
		private IntPtr m_hWnd;

		public Window(string title, IntPtr hWnd)
		{
			m_sTitle = title;
			m_hWnd = hWnd;
		}

		public string Title
		{
			get { return m_sTitle; }
		}

		public IntPtr Hwnd
		{
			get { return m_hWnd; }
		}

		public string ClassName
		{
			get
			{
				StringBuilder name = new StringBuilder(256);
				User32.GetClassName(m_hWnd, name, name.Capacity);
				return name.ToString();
			}
		}

		/// <summary>
		/// The full path of the program that owns the window, or null when its process can't be read.
		/// </summary>
		public string ExecutableName
		{
			get
			{
				int pid = 0;
				User32.GetWindowThreadProcessId(m_hWnd, ref pid);
				try
				{
					return Process.GetProcessById(pid).MainModule.FileName;
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		public User32.WINDOWINFO Info
		{
			get
			{
				User32.WINDOWINFO info = new User32.WINDOWINFO();
				info.cbSize = Marshal.SizeOf(typeof(User32.WINDOWINFO));
				User32.GetWindowInfo(m_hWnd, ref info);
				return info;
			}
		}

		/// <summary>
		/// The window's rectangle on the screen.
		/// </summary>
		public System.Drawing.Rectangle WindowRegion
		{
			get
			{
				User32.RECT r = Info.rcWindow;
				return System.Drawing.Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
			}
		}

		/// <summary>
		/// The top-level windows, visible or not, titled or not.
		/// </summary>
		public static IEnumerator<Window> DesktopWindows
		{
			get { return new WindowEnumerator(true, true); }
		}

		public IEnumerator<Window> ChildWindows
		{
			get { return new WindowChildEnumerator(m_hWnd); }
		}

		public IEnumerator<Window> GetEnumerator()
		{
			return ChildWindows;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void LeftClick()
		{
			Post(WM_LBUTTONDOWN, (IntPtr)1);
			Post(WM_LBUTTONUP, IntPtr.Zero);
		}

		public void RightClick()
		{
			Post(WM_RBUTTONDOWN, (IntPtr)2);
			Post(WM_RBUTTONUP, IntPtr.Zero);
		}

		public void DoubleLeftClick()
		{
			LeftClick();
			Post(WM_LBUTTONDBLCLK, (IntPtr)1);
			Post(WM_LBUTTONUP, IntPtr.Zero);
		}

		public void DoubleRightClick()
		{
			RightClick();
			Post(WM_RBUTTONDBLCLK, (IntPtr)2);
			Post(WM_RBUTTONUP, IntPtr.Zero);
		}

		/// <summary>
		/// Brings the window to the front and types the keys, in SendKeys notation.
		/// </summary>
		public void keyEntry(string keyStrokes)
		{
			User32.SetForegroundWindow(m_hWnd);
			SendKeys.SendWait(keyStrokes);
		}

		public void Close()
		{
			Post(WM_CLOSE, IntPtr.Zero);
		}

		public void Hide()
		{
			User32.ShowWindow(m_hWnd, SW_HIDE);
		}

		public void Show()
		{
			User32.ShowWindow(m_hWnd, SW_SHOW);
		}

		public void Minimize()
		{
			User32.ShowWindow(m_hWnd, SW_MINIMIZE);
		}

		public void Maximize()
		{
			User32.ShowWindow(m_hWnd, SW_MAXIMIZE);
		}

		private void Post(int message, IntPtr wParam)
		{
			User32.PostMessageW(m_hWnd, message, wParam, IntPtr.Zero);
		}

		/// <summary>
		/// Visits this window and its descendants depth first: Start on the way down, End on the
		/// way back up, between the visitor's BeginVisiting and EndVisiting.
		/// </summary>
		public void DepthFirstSearch(IWindowVisitor visitor)
		{
			visitor.BeginVisiting();
			Visit(visitor);
			visitor.EndVisiting();
		}

		private void Visit(IWindowVisitor visitor)
		{
			visitor.Start(this);
			foreach (Window child in this)
			{
				child.Visit(visitor);
			}
			visitor.End(this);
		}

		public interface IWindowVisitor
		{
			void BeginVisiting();
			void Start(Window w);
			void End(Window w);
			void EndVisiting();
		}

		/// <summary>
		/// A visitor that overrides only the steps it needs.
		/// </summary>
		public abstract class AWindowVisitor : IWindowVisitor
		{
			public virtual void BeginVisiting() { }
			public virtual void Start(Window w) { }
			public virtual void End(Window w) { }
			public virtual void EndVisiting() { }
		}

		/// <summary>
		/// Hands every step to each of its visitors in turn, so one walk serves them all.
		/// </summary>
		public class MultiWindowVisitor : IWindowVisitor
		{
			private IWindowVisitor[] m_oVisitors;

			public MultiWindowVisitor(IWindowVisitor[] visitors)
			{
				m_oVisitors = visitors;
			}

			public void BeginVisiting()
			{
				foreach (IWindowVisitor v in m_oVisitors) v.BeginVisiting();
			}

			public void Start(Window w)
			{
				foreach (IWindowVisitor v in m_oVisitors) v.Start(w);
			}

			public void End(Window w)
			{
				foreach (IWindowVisitor v in m_oVisitors) v.End(w);
			}

			public void EndVisiting()
			{
				foreach (IWindowVisitor v in m_oVisitors) v.EndVisiting();
			}
		}
	}
}
