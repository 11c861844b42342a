using System;

namespace DradeZa.OptionalContent
{
	[Flags]
	public enum OCIntentEnum
	{
		/// <summary>
		/// These are flags, so View | Design is 3.
		/// </summary>
		None = 0,
		/// <summary>
		/// User is no longer in design mode
		/// </summary>
		View = 1 << 0,
		/// <summary>
		/// User is entering design mode
		/// </summary>
		Design = 1 << 1,
		/// <summary>
		/// Probably never happens. Ignore it.
		/// </summary>
		All = 1 << 2,
	}
}
