/*
 * Wraps a RegistrySecurity so key security settings can pass as an interface.
 */
using System.Security.AccessControl;

#pragma warning disable CS1591
namespace SelviDex
{
	public interface IBBRegistrySecurity
	{
		RegistrySecurity RegistrySecurityInstance { get; }
	}
#pragma warning restore CS1591
}
