/*
 * Pairs a format GUID with an integer property id in sequential layout so it can be passed to
 * native sensor calls.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct PropertyKey
{
	public Guid FormatId;
	public int Pid;

	public PropertyKey(Guid guid, int id)
	{
		this.FormatId = guid;
		Pid = id;
	}
}
