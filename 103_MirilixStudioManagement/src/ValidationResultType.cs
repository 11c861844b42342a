namespace Mirilix.Studio.Management
{
    /// <summary>
    /// Outcome of one check in a ValidationResult.
    /// </summary>
    public enum ValidationResultType
    {
        Pass,
        Fail,
        Error
    }
}
