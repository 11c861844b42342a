// The type of XFARoot's XMLDataDOM property, which nothing sets or reads.
namespace Mirilix.Core.XFA.DOMData
{
    internal class XMLDataDOM
    {
    }
}
