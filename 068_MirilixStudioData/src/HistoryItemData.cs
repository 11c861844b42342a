/*
 * Declares an empty data class that has only a default constructor.
 */
namespace Mirilix.Studio.Data
{
    public class HistoryItemData
    {
        public HistoryItemData()
        {

        }
    }
}
