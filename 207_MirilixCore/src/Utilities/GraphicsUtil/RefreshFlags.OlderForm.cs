/*
 * Flags for what to refresh; PageContent is 3, so it always includes the Annotations bit.
 */
using System;

namespace Mirilix.Core.Utilities.GraphicsUtil
{
	[Flags]
	public enum RefreshFlags
	{
		None = 0,
		Annotations = 1,
		PageContent = 2 | Annotations
	}
}
