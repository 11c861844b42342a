/*
 * Config element whose content is typed by ScriptModelContent; all behavior comes from
 * DOMConfigContentEnum.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class ScriptModel : DOMConfigContentEnum<ScriptModelContent>
    {
    }
}
