namespace Mirilix.Core.XFA.DOMRoots
{
    /// <summary>
    /// The PDF engine's page factory for XFA forms, as the XFA side sees it. It declares no members;
    /// the engine's PDFXFAFormPageFactory is its one implementation.
    /// </summary>
    public interface IPDFXFAFormPageFactory
    {
    }
}
