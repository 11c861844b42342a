using System;
using System.Runtime.Remoting.Channels;

namespace Mirilix.Hydra.PipedIPC
{
	/// <summary>
	/// Channel-specific data to propagate to the server channel sink. 
	/// </summary>
	[Serializable]
	internal class PipeChannelData
	{
		string m_pipeName;
		/// <summary>
		/// The pipe name is copied once, so the serializable data holds no reference to the
		/// channel. Later changes to the channel's PipeName are not seen.
		/// </summary>
		internal PipeChannelData(PipeServerChannel chan) 
		{
			m_pipeName = chan.PipeName;
		}
		internal string PipeName { get { return m_pipeName; } }
	}
}
