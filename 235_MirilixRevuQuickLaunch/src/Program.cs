/*
 * Waits for the process named by an optional /pid:<n> argument to exit, then starts the path
 * returned by QuickLaunchUtil.GetRevuPath with /quicklaunch.
 */
using Mirilix.Utilities.Redline;
using System;
using System.Diagnostics;

namespace Mirilix.Revu.QuickLaunch
{
    class Program
    {
        static void Main(string[] args)
        {

            int pid = -1;
            foreach (var str in args)
            {
                // Splits at the first colon, so the value may itself contain colons; arguments
                // without a colon are ignored.
                int idx = str.IndexOf(':');
                if (idx < 0)
                    continue;
                string key = str.Substring(0, idx);
                string value = str.Substring(idx + 1);
                switch (key.ToLower())
                {
                    case "/pid":
                        // If /pid appears more than once, the last one wins.
                        pid = int.Parse(value);
                        break;
                }
            }


            if (pid >= 0)
            {
                try
                {
                    // This throws if no such process is running; the empty catch swallows it so
                    // the launch still happens.
                    var proc = Process.GetProcessById(pid);
                    if (proc != null)
                        proc.WaitForExit();
                }
                catch { }
            }

            var path = QuickLaunchUtil.GetRevuPath();
            // A null path skips the launch.
            if (path != null)
                Process.Start(path, "/quicklaunch");
        }
    }
}
