/*
 * Exposes a package name, a splash image and a read-only map from feature keys to flags.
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
