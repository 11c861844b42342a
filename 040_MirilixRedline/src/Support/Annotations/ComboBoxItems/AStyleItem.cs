/*
 * Abstract base for entries of an owner-drawn combo box: each subclass paints itself from the
 * draw-item event args and may report itself as not selectable.
 */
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

        public abstract void DrawItem(DrawItemEventArgs e);

        public virtual bool Selectable
        {
            get { return true; }
        }
    }
}
