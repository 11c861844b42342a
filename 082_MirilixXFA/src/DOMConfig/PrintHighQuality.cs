/*
 * Config element with BinaryValue enumeration content; no members beyond what DOMConfigContentEnum
 * provides.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class PrintHighQuality : DOMConfigContentEnum<BinaryValue>
    {
    }
}
