/*
 * Exposes the wrapped SafeRegistryHandle so registry key handles can pass as interfaces.
 */
using Microsoft.Win32.SafeHandles;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface ISafeRegistryHandle
	{
		SafeRegistryHandle SafeRegistryHandleInstance { get; }
	}
#pragma warning restore CS1591
}
