/*
 * Config element whose content is typed by RunScriptsContent; all behavior comes from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class RunScripts : DOMConfigContentEnum<RunScriptsContent>
    {
    }
}
