/*
 * A long-based flag set whose 18 members each take one distinct bit, so any mix combines with
 * bitwise OR.
 */
using System;

namespace DradeZa.JavaScript {
[Flags]
public enum SetValuesEnum : long
{
	Change			= (1 << 0),
	ChangeEx		= (1 << 1),
	CommitKey		= (1 << 2),
	FieldFull		= (1 << 3),
	KeyDown			= (1 << 4),
	Modifier		= (1 << 5),
	RC				= (1 << 6),
	RichChange		= (1 << 7),
	RichChangeEx	= (1 << 8),
	RichValue		= (1 << 9),
	SelEnd			= (1 << 10),
	SelStart		= (1 << 11),
	Shift			= (1 << 12),
	Source			= (1 << 13),
	Target			= (1 << 14),
	TargetName		= (1 << 15),
	Value			= (1 << 16),
	WillCommit		= (1 << 17)
}
}
