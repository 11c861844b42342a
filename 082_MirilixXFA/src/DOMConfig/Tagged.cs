/*
 * Config element with BinaryValue enumeration content, relying wholly on DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class Tagged : DOMConfigContentEnum<BinaryValue>
    {
    }
}
