namespace Mirilix.FeatureFlags.Core
{
    /// <summary>
    /// The release environment whose LaunchDarkly mobile key the cloud flags use.
    /// </summary>
    public enum ReleaseEnvironmentEnum
    {
        Development,
        Test,
        Staging,
        Production
    }
}
