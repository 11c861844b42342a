using System;
using System.Diagnostics;

/// <summary>
/// The running program's argument server: a second launch reaches it through the IPC channel
/// "RevuArgumentServer_{user}" (object "RevuRemoteArguments") and hands over its command line.
/// </summary>
public class RemoteArguments : MarshalByRefObject
{
	public delegate void RemoteArgumentHandler(string[] pArgs);

	private RemoteArgumentHandler m_oCallback;

	/// <summary>
	/// The handler that receives the arguments of every later launch.
	/// </summary>
	public void SetCallback(RemoteArgumentHandler pCallback)
	{
		m_oCallback = pCallback;
	}

	/// <summary>
	/// Called by a second launch with its command line; runs in the running program's process.
	/// </summary>
	public void PassArguments(string[] pArgs)
	{
		RemoteArgumentHandler lCallback = m_oCallback;
		if (lCallback != null)
			lCallback(pArgs);
	}

	/// <summary>
	/// The running program's main window, which the second launch brings to the front.
	/// </summary>
	public IntPtr GetHwnd()
	{
		using (Process lProcess = Process.GetCurrentProcess())
		{
			return lProcess.MainWindowHandle;
		}
	}

	/// <summary>
	/// The server object lives as long as the program: no lease ends it.
	/// </summary>
	public override object InitializeLifetimeService()
	{
		return null;
	}
}
