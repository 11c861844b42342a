/*
 * Sharing flags for opened files; ReadWrite is Read|Write, 3, and it combines with Delete or
 * Inheritable.
 */
using System;

namespace Mirilix.Core.Utilities.IO
{
	[Flags]
	public enum BBFileShare
	{
		None = 0,
		Read = 1,
		Write = 2,
		ReadWrite = 3,
		Delete = 4,
		Inheritable = 16,
	}
}
