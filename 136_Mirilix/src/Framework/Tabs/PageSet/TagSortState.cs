using Mirilix.Windows.Tabs.PageSet;

namespace Mirilix.Windows.Dialogs.Tags
{
    /// <summary>
    /// The sort of a page set's tags grid, kept in the serialized form the set stores it in: the tag
    /// field manager writes it back as it was read, and an unsorted grid (an empty state) is not
    /// written at all.
    /// </summary>
    public class TagSortState
    {
        private readonly string _serialized;

        public TagSortState(TagFieldManager pTagFieldManager, string pSerialized)
        {
            _serialized = pSerialized;
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_serialized);
        }

        public override string ToString()
        {
            return _serialized ?? string.Empty;
        }
    }
}
