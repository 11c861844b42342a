/*
 * Declares an internal class that implements IPDFXFAFormPageFactory and declares no members
 * itself.
 */
using Mirilix.Core.XFA.DOMRoots;
namespace DradeZa.Forms.XFA
{
    internal class PDFXFAFormPageFactory : IPDFXFAFormPageFactory
    {
    }
}
