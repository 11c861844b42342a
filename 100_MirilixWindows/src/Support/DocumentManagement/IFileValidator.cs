/*
 * Checks a document and exposes error text describing a failure.
 */
using DradeZa;

namespace Mirilix.Windows.Support.DocumentManagement
{
    public interface IFileValidator
    {
        bool Validate(Document pDoc);
        string ErrorMessage { get; }
    }
}
