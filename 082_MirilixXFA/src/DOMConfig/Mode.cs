/*
 * Declares the "mode" configuration element; all behaviour comes from its generic base typed by
 * ModeContent.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;

    [DOMXFAName("mode")]
    internal class Mode : DOMConfigContentEnum<ModeContent>
    {
    }
}
