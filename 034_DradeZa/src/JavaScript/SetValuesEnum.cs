/*
 * Bit flags that name event values.
 */
using System;

namespace DradeZa.JavaScript
{
	/// <summary>
	/// Each member is a distinct power of two in a long, so members can be combined; for example
	/// Change | Value is 1 + 65536 = 65537.
	/// </summary>
	[Flags]
	public enum SetValuesEnum : long
	{
		Change      = 1,
		ChangeEx    = 2,
		CommitKey   = 4,
		FieldFull   = 8,


		KeyDown     = 16,
		Modifier    = 32,
		RC          = 64,
		RichChange  = 128,


		RichChangeEx= 256,
		RichValue   = 512,
		SelEnd      = 1024,
		SelStart    = 2048,


		Shift       = 4096,
		Source      = 8192,
		Target      = 16384,
		TargetName  = 32768,


		Value       = 65536,
		WillCommit  = 131072
	}
}
