using System;
using System.Diagnostics;

namespace Mirilix.Converters
{
    /// <summary>
    /// An internal value type: assigning or passing it copies all five fields, so writes to a copy
    /// do not reach the original.
    /// </summary>
    struct PrintData
    {
        public string title;	// Write the window title here
        public string exename;	// Write the application exe name here
        public string ret;	// this will contains returned window title or exe name
        public IntPtr hwnd;     // return the HWND of the current window
        public Process process; // return the Process of the current window
    };
}
