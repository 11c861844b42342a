/*
 * Adds a CreateSubKey variant that throws InvalidOperationException naming the subkey instead of
 * returning null.
 */
using Microsoft.Win32;
using System;

namespace Mirilix.Admin.Library
{
	public static class RegistryKeyExtensions
	{
		public static RegistryKey CreateSubKeyThrow ( this RegistryKey key, string subkey )
		{
			return key.CreateSubKey ( subkey )
				?? throw new InvalidOperationException ( "CreateSubKey(\"" + subkey + "\") returned null." );
		}
	}
}
