/*
 * Config element whose content is typed by RenderContent; all behavior comes from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class Render : DOMConfigContentEnum<RenderContent>
    {
    }
}
