/*
 * Starts a program on a named Win32 desktop through the Kernel32 CreateProcess wrapper and returns
 * it as a managed Process, or null when creation fails. It also defines a window record that pairs
 * a handle with its title, and a typed list of such records.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Mirilix.Utilities.Interop;

namespace Mirilix.Server.Service
{
  public class Desktop
  {
    public struct Window
    {
      internal IntPtr hWnd;
      internal string title;
      public IntPtr Handle { get { return hWnd; } }
      public string Text { get { return title; } }
      public Window(IntPtr handle, string text) { hWnd = handle; title = text; }
    }
    public class WindowCollection : CollectionBase
    {
      public Window this[int index]
      {
        get
        {
          return (Window)List[index];
        }
      }
      public void Add(Window wnd)
      {
        List.Add(wnd);
      }
    }
    public const int MaxWindowNameLength = 100;

    public static Process CreateProcess(string path, string startDirectory, string desktop)
    {
      Kernel32.STARTUPINFO si = new Kernel32.STARTUPINFO();
      // cb must hold the marshalled size of the structure, because the API reads it to know which
      // STARTUPINFO layout it was given.
      si.cb = Marshal.SizeOf(si);
      si.lpDesktop = desktop;
      Kernel32.PROCESS_INFORMATION processInfo = new Kernel32.PROCESS_INFORMATION();
      // The application name is null, so the system takes the executable from the start of path.
      bool flag = Kernel32.CreateProcess(null, path, IntPtr.Zero, IntPtr.Zero, true, Kernel32.ProcessCreationFlagEnum.NORMAL_PRIORITY_CLASS, IntPtr.Zero, startDirectory, ref si, ref processInfo);
      if (!flag)
      {
        return null;
      }
      // Only the process id is used here, and GetProcessById throws if the process has already
      // exited.
      return Process.GetProcessById(processInfo.dwProcessId);
    }
  }
}
