using System;

namespace DradeZa;

/// <summary>
/// Each value is one bit, so flags combine with bitwise OR.
/// </summary>
[Flags]
public enum DocTransRebuildEnum
{
	/// <summary>
	/// HasFlag(none) is always true, so test for none by comparing to zero.
	/// </summary>
	none = 0,
	doc = 1,
	info = 2,
	annot = 4,
	outline = 8,
	security = 0x10,
	status = 0x20,
	space = 0x40,
	page = 0x80, // rebuild of the page only (a remote document's font change); compared and passed only
	bsiseq = 0x100 // appended: the sequences (BSISequences) to rebuild; passed to TransactionStart only
}
