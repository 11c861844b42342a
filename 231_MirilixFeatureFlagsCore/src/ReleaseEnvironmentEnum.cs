namespace Mirilix.FeatureFlags.Core
{
    /// <summary>
    /// Written here because it stands nowhere in the tree: the release environment whose
    /// LaunchDarkly mobile key the cloud flags use. Only the members this library calls.
    /// </summary>
    public enum ReleaseEnvironmentEnum
    {
        Development,
        Test,
        Staging,
        Production
    }
}
