namespace Mirilix.Studio.Services.Markups.Interfaces
{
    /// <summary>
    /// Filing Cabinet file e.g. *.pdf, not a drawing in Filing Cabinet
    /// </summary>
    public interface IDocumentLink : IMarkupLink
    {
        string Path { get; }
    }
}
