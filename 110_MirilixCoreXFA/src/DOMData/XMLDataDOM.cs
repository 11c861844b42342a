// Written for 110 (session 6): XMLDataDOM stands nowhere. XFARoot declares a property of this type that nothing in
// the tree sets or reads; the class is the smallest form that lets XFARoot compile.
namespace Mirilix.Core.XFA.DOMData
{
    internal class XMLDataDOM
    {
    }
}
