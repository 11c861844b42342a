using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Windows.Support.DocumentManagement
{
    /// <summary>
    /// What a file selection brought: the documents that passed the selector's validator, and the
    /// files that did not, each with the name it is shown by and the reason.
    /// </summary>
    public class SelectedFiles
    {
        public class InvalidFile
        {
            public InvalidFile(string pInvalidFileDisplayName, string pErrorMessage)
            {
                InvalidFileDisplayName = pInvalidFileDisplayName;
                ErrorMessage = pErrorMessage;
            }

            public string InvalidFileDisplayName { get; }

            public string ErrorMessage { get; }
        }

        public SelectedFiles(int pCapacity)
        {
            ValidFiles = new List<Document>(pCapacity);
            InvalidFiles = new List<InvalidFile>();
        }

        public List<Document> ValidFiles { get; }

        public List<InvalidFile> InvalidFiles { get; }
    }
}
