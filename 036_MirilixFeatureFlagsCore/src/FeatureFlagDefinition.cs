/*
 * Known feature flags; the file reader matches each Name attribute against these member names.
 */
namespace Mirilix.FeatureFlags.Core
{
    public enum FeatureFlagDefinition
    {
        Testing,
        Testing2,
        CustomColumns2,
        Spaces,
        Analytics,
        RegistrationRefactor,
        Issues,
        QTOPageScale
    }
}
