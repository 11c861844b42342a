/*
 * Six named paper sizes, North American and ISO, with implicit values zero through five.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum PageSizeEnum
    {
        Letter,
        Tabloid,
        Legal,
        Executive,
        A4,
        A3
    }
}
