// The argument guards that the server's collections and workers call (Exceptions.ThrowIfNull, ThrowIfOutOfRange,
// ThrowIfOutOfRangeIncludeMin, ThrowIfDifferentType). Each throws the framework's argument exception when the
// check named by the caller fails, and does nothing otherwise.
using System;

namespace Mirilix.Hydra
{
	internal static class Exceptions
	{
		internal static void ThrowIfNull(object value)
		{
			if (value == null)
				throw new ArgumentNullException();
		}

		internal static void ThrowIfNull(object value, string name)
		{
			if (value == null)
				throw new ArgumentNullException(name);
		}

		// min and max both allowed
		internal static void ThrowIfOutOfRange(int value, int min, int max)
		{
			if (value < min || value > max)
				throw new ArgumentOutOfRangeException();
		}

		internal static void ThrowIfOutOfRange(int value, string name, int min, int max)
		{
			if (value < min || value > max)
				throw new ArgumentOutOfRangeException(name, value, null);
		}

		// min allowed, max not
		internal static void ThrowIfOutOfRangeIncludeMin(int value, string name, int min, int max)
		{
			if (value < min || value >= max)
				throw new ArgumentOutOfRangeException(name, value, null);
		}

		internal static void ThrowIfDifferentType(object value, string name, Type type)
		{
			if (value == null || !type.IsInstanceOfType(value))
				throw new ArgumentException(name);
		}
	}
}
