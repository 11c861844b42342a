/*
 * Coordinates messaging between running processes named Revu or Revu32 through a named-pipe server
 * identified by this process's ID. The constructor creates the server, and Initialize attaches a
 * handler that closes the server when Redline's closing event fires. Command registration, Send
 * and SendWaitForResponse pass straight through to the server. Broadcast enumerates every matching
 * process and sends the command to each one except this process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Support
{
    using Redline = Mirilix.Framework.Redline;

    public class MultiRevuManager
    {
        public const int MAX_REVUS = 10;
        private const string PIPE_PREFIX = "RevuIPCPipe.";

        private Mirilix.Core.Utilities.PipeServer m_oPipeServer;

        internal static int GetRunningRevuCount()
        {
            // Sums both process names, but only processes with a main window are counted, so two
            // windowed Revu processes plus one windowless Revu32 process give 2.
            return GetProcessCount("Revu") + GetProcessCount("Revu32");
        }

        private static int GetProcessCount(string pProcessName)
        {
            int count = 0;
            System.Diagnostics.Process[] processes =
                System.Diagnostics.Process.GetProcessesByName(pProcessName);
            if (processes != null)
            {
                foreach (Process p in processes)
                {
                    try
                    {
                        // Reading MainWindowHandle can throw for a process that has exited or
                        // cannot be accessed; the empty catch leaves such a process uncounted.
                        if (p.MainWindowHandle != IntPtr.Zero)
                            count++;
                    }
                    catch { }
                }
            }
            return count;
        }

        internal MultiRevuManager(Control pInvokingControl)
        {
            // This ID string is the address other instances pass to Send, and Broadcast compares
            // targets against the server's Id to skip itself.
            string id = Process.GetCurrentProcess().Id.ToString();
            m_oPipeServer = new Mirilix.Core.Utilities.PipeServer(id, PIPE_PREFIX, MAX_REVUS, pInvokingControl);
        }

        public void Initialize()
        {
            if (Redline.Core != null)
            {
                // When Core is null, no handler is attached and this class never closes the pipe
                // server.
                Redline.Core.OnRedlineClosing += new DradeZa.Handler(Core_OnRedlineClosing);
            }
        }

        private void Core_OnRedlineClosing()
        {
            m_oPipeServer.Close();
        }

        public void RegisterCommand(string pCommand, Mirilix.Core.Utilities.PipeUtil.PipeCommand pHandler)
        {
            m_oPipeServer.RegisterCommand(pCommand, pHandler);
        }

        public void UnregisterCommand(string pCommand)
        {
            m_oPipeServer.UnregisterCommand(pCommand);
        }

        public Dictionary<string, string> SendWaitForResponse(
            string pID, string pCommand, string pResponseCommand,
            Dictionary<string, string> pData)
        {
            return m_oPipeServer.SendWaitForResponse(pID, pCommand, pResponseCommand, pData);
        }

        public void Send(string pID, string pCommand, Dictionary<string, string> pData)
        {
            m_oPipeServer.Send(pID, pCommand, pData);
        }

        private List<string> GetAllRevuProcessIDs()
        {
            // Unlike GetProcessCount, this includes processes without a main window, and IDs are
            // kept as strings to match the server's addressing.
            List<string> revus = new List<string>();
            Process[] revu64 = Process.GetProcessesByName("Revu");
            if (revu64 != null)
            {
                foreach (Process p in revu64)
                {
                    try
                    {
                        revus.Add(p.Id.ToString());
                    }
                    catch { }
                }
            }

            Process[] revu32 = Process.GetProcessesByName("Revu32");
            if (revu32 != null)
            {
                foreach (Process p in revu32)
                {
                    try
                    {
                        revus.Add(p.Id.ToString());
                    }
                    catch { }
                }
            }

            return revus;
        }

        public void Broadcast(string pCommand, Dictionary<string, string> pData)
        {
            // Distinct drops repeated IDs so that no process is sent the command twice.
            foreach (string id in GetAllRevuProcessIDs().Distinct())
            {
                if (id != m_oPipeServer.Id)
                    Send(id, pCommand, pData);
            }
        }
    }
}
