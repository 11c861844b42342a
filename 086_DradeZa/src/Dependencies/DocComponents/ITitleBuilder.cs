/*
 * Declares how a document's short file names, display title, qualified friendly title and unique
 * identifier are built as strings.
 */
namespace DradeZa.Dependencies.DocComponents
{
    public interface ITitleBuilder
    {
        string BuildShortFileName();
        string BuildShortFileNameWithoutExtension();
        string BuildDocumentDisplayTitle(bool pDirty);
        string BuildFullyQualifiedFriendlyTitle();
        string BuildUniqueDocumentIdentifier();
    }
}
