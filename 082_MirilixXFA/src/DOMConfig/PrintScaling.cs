/*
 * Config element whose content is typed by PrintScalingContent; all behavior comes from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class PrintScaling : DOMConfigContentEnum<PrintScalingContent>
    {
    }
}
