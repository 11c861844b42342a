// Stand-in for the office suite's add-in host API (Extensibility.dll): the interface a COM
// add-in implements and the host calls. Only the members the project's add-ins use.
using System;

namespace Extensibility
{
	public enum ext_ConnectMode
	{
		ext_cm_AfterStartup = 0,
		ext_cm_Startup = 1,
		ext_cm_External = 2,
		ext_cm_CommandLine = 3
	}

	public enum ext_DisconnectMode
	{
		ext_dm_HostShutdown = 0,
		ext_dm_UserClosed = 1
	}

	public interface IDTExtensibility2
	{
		void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom);
		void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom);
		void OnAddInsUpdate(ref Array custom);
		void OnStartupComplete(ref Array custom);
		void OnBeginShutdown(ref Array custom);
	}
}
