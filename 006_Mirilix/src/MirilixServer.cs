// The conversion server's remoting contract that the service's OnStop asks for over IPC
// (ipc://MirilixServerServer/MirilixServer) and stops. The object itself lives in the server process, and the
// call goes through the remoting proxy.
using System;

namespace Mirilix.Hydra.Server
{
	public abstract class MirilixServer : MarshalByRefObject
	{
		public abstract void Stop();
	}
}
