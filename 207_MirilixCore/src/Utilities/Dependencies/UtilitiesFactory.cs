namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Holds the program's utilities factory: the program sets Worker at start (its platform
    /// factory, e.g. a WinUtilitiesFactory) and the rest of the code reads it.
    /// </summary>
    public static class UtilitiesFactory
    {
        public static IUtilitiesFactory Worker { get; set; }
    }
}
