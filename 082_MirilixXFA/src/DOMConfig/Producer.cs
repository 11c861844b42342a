/*
 * Text-content config element; it adds nothing to what DOMConfigContentText supplies.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class Producer : DOMConfigContentText
    {
    }
}
