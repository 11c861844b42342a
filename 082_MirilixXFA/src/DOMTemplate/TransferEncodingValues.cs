/*
 * Lists three transfer encodings, numbered from zero: none, base64, package.
 */
namespace Mirilix.XFA.DOMTemplate
{
    enum TransferEncodingValues
    {
        none = 0,
        base64 = 1,
        package = 2,
    }
}
