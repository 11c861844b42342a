/*
 * Holds an index paired with a checked flag, both set by the constructor and writable afterwards.
 */
namespace DradeZa
{
    public class MeltMarkupPopupPropertiyItem
    {
        public MeltMarkupPopupPropertiyItem(int pIndex, bool pChecked)
        {
            Index = pIndex;
            Checked = pChecked;
        }

        public int Index { get; set; }

        public bool Checked { get; set; }
    }
}
