/*
 * Config element whose content is typed by TypeContent; all behavior comes from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class Type : DOMConfigContentEnum<TypeContent>
    {
    }
}
