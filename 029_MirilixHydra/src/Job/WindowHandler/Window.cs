using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Hydra.Job.WindowHandler
{
	/// <summary>
	/// Enumerator of top windows.
	/// </summary>
	public class WindowEnumerator : IEnumerable<Window>, IEnumerator<Window>, IDisposable
	{
		/// <summary>
		/// The max length of a windows title.
		/// </summary>
		public const int MAXSTRINGLENGTH = 4096;
		#region Fields
		private bool m_invisible;
		private bool m_notitle;
		private List<Window> wndArray = new List<Window>();
		/// <summary>
		/// Static and shared by all instances, so enumerating windows from two threads at once can
		/// mix titles.
		/// </summary>
		private static StringBuilder title = new StringBuilder(MAXSTRINGLENGTH);

		private int m_Position = -1;
		#endregion Fields

		#region Constructors & Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="WindowEnumerator"/> class.
		/// </summary>
		/// <param name="Invisible">if set to <c>true</c> invisible windows will be returned.</param>
		/// <param name="Untitled">if set to <c>true</c> untitled windows will be returned.</param>
		public WindowEnumerator(Boolean Invisible, Boolean Untitled)
		{
			m_invisible = Invisible;
			m_notitle = Untitled;
			User32.EnumWindowsProc ewp = new User32.EnumWindowsProc(EvalWindow);
			IntPtr lParam = IntPtr.Zero;
			User32.EnumWindows(ewp, ref lParam);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="WindowEnumerator"/> class.  Only visible windows with titles will 
		/// be returned.
		/// </summary>
		public WindowEnumerator()
		{
			User32.EnumWindowsProc ewp = new User32.EnumWindowsProc(EvalWindow);
			IntPtr lParam = IntPtr.Zero;
			User32.EnumWindows(ewp, ref lParam);
		}
		#endregion Constructors & Destructor

		/// <summary>
		/// Returning true keeps EnumWindows going; skipped windows return true as well so the walk
		/// never stops early.
		/// </summary>
		private bool EvalWindow(IntPtr hWnd, ref IntPtr lParam)
		{
			if (!m_invisible && !User32.IsWindowVisible(hWnd))
				return true;
			// Overwrites the shared buffer, so the title must be copied with ToString before the
			// next callback.
			User32.GetWindowText(hWnd, title, MAXSTRINGLENGTH);
			if (!m_notitle && title.Length == 0)
				return true;
			wndArray.Add(new Window(title.ToString(), hWnd));
			return true;
		}

		#region IEnumerable<Window> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<Window> GetEnumerator()
		{
			// Returns a separate cursor over the collected windows, so each foreach, nested or
			// repeated, starts from the beginning.
			return wndArray.GetEnumerator();
		}

		#endregion

		#region IEnumerator<Window> Members

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
		/// </returns>
		public bool MoveNext()
		{
			m_Position++;
			return (m_Position < wndArray.Count);
		}

		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		public void Reset()
		{
			m_Position = -1;
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		/// <returns>
		/// The current element in the collection.
		/// </returns>
		public Window Current
		{
			get
			{
				// Before the first MoveNext or after the end the index is out of range and List
				// throws.
				return wndArray[m_Position];
			}
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return Current; }
		}
		#endregion
	}

	/// <summary>
	/// Lists visible windows whose direct parent is the given handle. EnumChildWindows also visits
	/// deeper descendants, so the GetParent check drops those. Titles are cut to 256 characters.
	/// </summary>
	internal class WindowChildEnumerator : IEnumerable<Window>, IEnumerator<Window>, IDisposable
	{
		private List<Window> wndArray = new List<Window>();
		private StringBuilder title = new StringBuilder(256);
		IntPtr parentHwnd;

		private int m_Position = -1;
		public WindowChildEnumerator(IntPtr hwnd)
		{
			parentHwnd = hwnd;
			User32.EnumWindowsProc ewp = new User32.EnumWindowsProc(EvalWindow);
			IntPtr lParam = IntPtr.Zero;
			User32.EnumChildWindows(hwnd, ewp, ref lParam);
		}

		private bool EvalWindow(IntPtr hWnd, ref IntPtr lParam)
		{
			if (!User32.IsWindowVisible(hWnd))
				return true;
			if (User32.GetParent( hWnd ) != parentHwnd )
				return true;
			User32.GetWindowText(hWnd, title, 256);
			wndArray.Add(new Window(title.ToString(), hWnd));
			return true;
		}

		#region IEnumerable<Window> Members

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<Window> GetEnumerator()
		{
			return wndArray.GetEnumerator();
		}

		#endregion

		#region IEnumerator<Window> Members

		/// <summary>
		/// Advances the enumerator to the next element of the collection.
		/// </summary>
		/// <returns>
		/// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
		/// </returns>
		public bool MoveNext()
		{
			m_Position++;
			return (m_Position < wndArray.Count);
		}

		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first element in the collection.
		/// </summary>
		public void Reset()
		{
			m_Position = -1;
		}

		/// <summary>
		/// Gets the current element in the collection.
		/// </summary>
		/// <returns>
		/// The current element in the collection.
		/// </returns>
		public Window Current
		{
			get
			{
				return wndArray[m_Position];
			}
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return Current; }
		}
		#endregion
	}
}
