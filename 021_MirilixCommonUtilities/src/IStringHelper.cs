namespace Mirilix.Common.Utilities
{
    /// <summary>
    /// The string service that StringHelper implements.
    /// </summary>
    public interface IStringHelper
    {
        string Intern(string pString);
    }
}
