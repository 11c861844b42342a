/*
 * Names the DPI measure passed by value to the native monitor DPI query in Shcore.
 */
namespace Mirilix.Core.Utilities.Extensions
{
	public enum DpiType
	{
		Effective = 0,
		Angular = 1,
		Raw = 2,
	};
}
