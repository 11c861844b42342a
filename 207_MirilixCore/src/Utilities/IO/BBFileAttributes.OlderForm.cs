/*
 * A flag set of file attributes held in an unsigned 32-bit value, whose members combine with
 * bitwise OR.
 */
using System;

namespace Mirilix.Core.Utilities.IO
{
	[Flags]
	public enum BBFileAttributes :uint
	{
		Readonly = 1,
		Hidden = 2,
		System = 4,
		Directory = 0x10,
		Archive = 0x20,
		Device = 0x40,
		Normal = 0x80,
		Temporary = 0x100,
		SparseFile = 0x200,
		ReparsePoint = 0x400,
		Compressed = 0x800,
		Offline = 0x1000,
		NotContentIndexed = 0x2000,
		Encrypted = 0x4000,
		Virtual = 0x10000,
		/// <summary>
		/// The values skip 0x8 and 0x8000, so ORing every member gives 0x17FF7 rather than a
		/// contiguous mask.
		/// </summary>
		AllFlags = Readonly|Hidden|System|Directory|Archive|Device|Normal|Temporary|SparseFile|ReparsePoint|Compressed|Offline|NotContentIndexed|Encrypted|Virtual,
	}
}
