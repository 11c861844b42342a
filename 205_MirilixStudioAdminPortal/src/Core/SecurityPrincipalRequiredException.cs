/*
 * Exception type whose optional message and inner exception go straight to the base Exception
 * constructors.
 */
using System;

namespace Mirilix.Studio.AdminPortal.Core
{
	public class SecurityPrincipalRequiredException : Exception
	{
		public SecurityPrincipalRequiredException()
		{
		}

		public SecurityPrincipalRequiredException(string message)
			: base(message)
		{
		}

		public SecurityPrincipalRequiredException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
