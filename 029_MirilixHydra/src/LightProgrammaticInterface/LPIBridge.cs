namespace Mirilix.Hydra.Edge
{
	/// <summary>
	/// Where the programmatic interface's task controller is published: the server registers it
	/// under objectName on its HTTP channel (port 31425), and clients reach it at objectRemoteUri.
	/// </summary>
	internal static class LPIBridge
	{
		internal const string objectName = "Acrobat/Controller.soap";
		internal const string objectRemoteUri = "http://localhost:31425/" + objectName;
	}
}
