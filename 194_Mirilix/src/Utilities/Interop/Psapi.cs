/*
 * Copies the file path of a module in another process into lpFilename, capped at nSize characters;
 * a return of zero signals failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Utilities.Interop
{
  public static class Psapi
  {
    [DllImport("psapi.dll", SetLastError = true)]
    public static extern uint GetModuleFileNameEx(
      IntPtr hProcess,
      IntPtr hModule,
      StringBuilder lpFilename,
      int nSize);
  }
}
