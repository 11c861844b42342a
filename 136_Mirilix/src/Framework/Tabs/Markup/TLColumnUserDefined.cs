/*
 * Describes a tree-list column backed by a user-defined BSIColumnItem. Its header text follows the
 * item's name, while its serialization key and display type depend only on the display order fixed
 * at construction.
 */
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Columns;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using Mirilix.Core.Graphics;

namespace Mirilix.Framework.Tabs.Markup
{
    public class TLColumnUserDefined : TLColumn
    {
        public TLColumnUserDefined(int pDisplayOrder,
            BSIColumnItem pColumnItem,
            int pWidth,
            bool pVisible,
            bool pReadOnly)
            : base(pColumnItem.Name, pWidth, pVisible, pReadOnly)
        {
            m_iDisplayOrder = pDisplayOrder;
            m_oColumnItem = pColumnItem;
        }
        
        public int DisplayOrder { get { return m_iDisplayOrder; } }
        public static string GetSerializationKey(int pDisplayOrder)
        {
            // Display order 2 gives the key UserDefined2.
            return "UserDefined" + pDisplayOrder;
        }
        public static string GetDisplayType(int pDisplayOrder)
        {
            // The shown number is one-based, so display order 0 gives the resource text followed
            // by #1.
            return Properties.Resources.StrCustomColumn + " #" + (pDisplayOrder+1);
        }

        public BSIColumnItem ColumnItem
        {
            set
            { 
                m_oColumnItem = value;
                // Replacing the item also updates the header text, so the column header follows
                // the new item's name.
                Text = m_oColumnItem.Name;
            }
            get
            {
                return m_oColumnItem;
            }
        }
        public override string SerializationKey { get { return GetSerializationKey(m_iDisplayOrder); } }
        public override string DisplayType { get { return GetDisplayType(m_iDisplayOrder); } }

        private int m_iDisplayOrder;

        private BSIColumnItem m_oColumnItem;
    }
}
