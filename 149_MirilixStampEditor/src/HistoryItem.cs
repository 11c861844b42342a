/*
 * List view row that shows one TSObject in three columns: its Index as the row text, then its
 * TSType and Description as subitems.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities.Stamp;
using Mirilix;
using Mirilix.Utilities;

namespace Mirilix.StampEditor
{
    public class HistoryItem : ListViewItem
	{
		#region Variables Declaration

        private TSObject pInternalObject;

		#endregion

		#region Constructor/Destructor

        public HistoryItem(TSObject pObject)
        {
            this.pInternalObject = pObject;

            this.Text = this.pInternalObject.Index.ToString();
            base.SubItems.Add(this.pInternalObject.TSType);
            base.SubItems.Add(this.pInternalObject.Description);     
        }
        #endregion

        #region Functions / Events handling

        public TSObject InternalObject
        {
            get
            {
                return pInternalObject;
            }
        }

        /// <summary>
        /// Refreshes all three columns from the wrapped object; subitems 1 and 2 exist because the
        /// constructor added them after the row text, which is subitem 0.
        /// </summary>
        public void UpdateItem()
        {
            this.Text = this.pInternalObject.Index.ToString();
            base.SubItems[1].Text = this.pInternalObject.TSType;
            base.SubItems[2].Text = this.pInternalObject.Description;  
        }

        #endregion

    }
}
