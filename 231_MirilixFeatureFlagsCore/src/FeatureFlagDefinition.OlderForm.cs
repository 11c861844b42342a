/*
 * Lists the feature flags that the flags file can set and callers can query.
 */
namespace Mirilix.FeatureFlags.Core
{
    public enum FeatureFlagDefinition
    {
        Testing,
        Testing2,
        Analytics,
        CompareDocumentsClassic
    }
}
