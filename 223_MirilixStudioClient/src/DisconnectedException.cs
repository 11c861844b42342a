/*
 * An Exception subclass that adds no members, and its four constructors forward to the base. The
 * protected one restores state from SerializationInfo so the [Serializable] type can round-trip.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client
{
	[Serializable]
	public class DisconnectedException : Exception
	{
		public DisconnectedException() : base() { }
		public DisconnectedException(string message) : base(message) { }

		[System.Security.SecuritySafeCritical]
		protected DisconnectedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		public DisconnectedException(string message, Exception innerException)
			: base(message, innerException) { }
	}
}
