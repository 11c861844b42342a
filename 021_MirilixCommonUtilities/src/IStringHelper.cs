namespace Mirilix.Common.Utilities
{
    /// <summary>
    /// Written here because it stands nowhere in the tree: the string service that StringHelper
    /// implements. Only the member StringHelper offers.
    /// </summary>
    public interface IStringHelper
    {
        string Intern(string pString);
    }
}
