/*
 * Config element whose content is typed by SubmitFormatContent; all behavior comes from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class SubmitFormat : DOMConfigContentEnum<SubmitFormatContent>
    {
    }
}
