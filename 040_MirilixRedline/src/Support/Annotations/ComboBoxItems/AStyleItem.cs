using System.Windows.Forms;
using DradeZa.Annotations;

namespace Mirilix.Redline.Support.Annotations.ComboBoxItems
{
    public abstract class AStyleItem
    {
        public delegate void StyleItemHandler(AStyleItem pItem);

        public AStyleItem()
        {
        }

        /// <summary>
        /// Whether the item can be picked; items that cannot (headers, disabled entries) say so.
        /// </summary>
        public virtual bool Selectable
        {
            get { return true; }
        }

        public abstract void DrawItem(DrawItemEventArgs e);
    }
}
