namespace Mirilix.Core.Application.StudioRemote.Reporting
{
    /// <summary>
    /// The page size of a session report's summary pages. The preferences keep it as its int value.
    /// </summary>
    public enum PageSizeEnum
    {
        Letter,
        Tabloid,
        Legal,
        Executive,
        A4,
        A3
    }
}
