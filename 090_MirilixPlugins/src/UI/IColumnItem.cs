/*
 * Exposes a column's display text, its key and whether it is visible.
 */
namespace Mirilix.Plugins.UI
{
    public interface IColumnItem
    {
        string Text
        {
            get;
        }

        string Key
        {
            get;
        }

        bool Visible
        {
            get;
        }
    }
}
