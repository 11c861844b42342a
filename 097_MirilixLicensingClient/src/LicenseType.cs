namespace Mirilix.Licensing.Client
{
    /// <summary>
    /// Written here because it stands nowhere in the tree (072's Mirilix.Core.Registration.LicenseType
    /// is another enum). The service sends it as a number in License, Device and Seat; no caller
    /// names a member, so none is declared and the number is kept as sent.
    /// </summary>
    public enum LicenseType
    {
    }
}
