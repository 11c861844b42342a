namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// Default (-1) is a third choice next to Deny and Allow.
    /// </summary>
    public enum RESTPermissionSetting
    {
        Default = -1,
        Deny = 0,
        Allow = 1,
        // A permission switched off: the same wire value as Deny
        Off = 0,
    }
}
