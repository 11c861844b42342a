/*
 * Holds a blocked flag that any caller can read or set directly.
 */
namespace Mirilix.Core.Application.Rendering
{
	public class BooleanBlocker : IBlocker
	{
		public bool IsBlocked { get; set; }
	}
}
