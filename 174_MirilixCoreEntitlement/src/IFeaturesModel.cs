/*
 * Exposes a package name, a splash image and a read-only map of feature keys to on/off flags.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Entitlement
{
	public interface IFeaturesModel
	{
		string PackageName { get; }
		string SplashImage { get; }

		IReadOnlyDictionary<string, bool> Features { get; }
	}
}
