using DradeZa.Remote;
using System.Collections.Generic;

namespace Mirilix.Windows.Tabs.Studio.Sessions.Finalization
{
    /// <summary>
    /// Describes a contract for a class that constructs a PDF <see cref="DradeZa.Document"/> containing properly formatted Data from the Studio Session system.
    /// </summary>
    public interface IDocumentBuilder
    {
        /// <summary>
        /// Each Apply method adds one piece of session data to the document and returns false if it
        /// could not be applied.
        /// </summary>
        bool ApplyView(StudioRemoteView value);

        bool ApplySequence(StudioRemoteSequences value);

        bool ApplyMarkupResource(StudioRemoteMarkupResource value);

        bool ApplyMarkup(StudioRemoteMarkup value);

        /// <summary>
        /// Writes the finished document to the path; the user set holds the names of the users
        /// whose data is included.
        /// </summary>
        bool SaveDocumentTo(string pFilePath, ISet<string> pUserSet);
    }
}
