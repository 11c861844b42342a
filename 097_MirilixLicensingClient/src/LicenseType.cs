namespace Mirilix.Licensing.Client
{
    /// <summary>
    /// The service sends it as a number in License, Device and Seat; no caller names a member, so none
    /// is declared and the number is kept as sent.
    /// </summary>
    public enum LicenseType
    {
    }
}
