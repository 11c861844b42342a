/*
 * Config element whose content is typed by the BinaryValue enumeration, inheriting everything from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class Print : DOMConfigContentEnum<BinaryValue>
    {
    }
}
