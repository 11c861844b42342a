/*
 * Config element carrying free text content; all behavior is inherited from DOMConfigContentText.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class PrinterName : DOMConfigContentText
    {
    }
}
