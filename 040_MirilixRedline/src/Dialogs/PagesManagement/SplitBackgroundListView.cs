/*
 * Owner-painted list view that, on each paint, fills a band as wide as the first three columns and
 * then redraws every subitem through OnDrawSubItem itself. Initialize must be called once the
 * columns exist to set that band width; until then it stays zero and no band shows.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    public class SplitBackgroundListView : ListView
    {
        private SolidBrush bottomBackgroundBrush;

        int backgroundWidth;

        internal Color BottomBackgroundColor = Color.FromArgb(243, 243, 243);
        internal Color HeaderBackgroundColor = SystemColors.Highlight;
        internal Color HeaderFontColor = SystemColors.GradientInactiveCaption;
        internal Color SelectedBackgroundColor = Color.LightGray;

        internal Color _selectionColor = SystemColors.Highlight;
        internal Color _itemUnselectedBackColor = SystemColors.GradientInactiveCaption;


        public SplitBackgroundListView()
            : base()
        {
            // The brush takes BottomBackgroundColor once, here, so assigning that field later does
            // not change the band colour.
            bottomBackgroundBrush = new SolidBrush( BottomBackgroundColor );

            SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true );
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint( e );
            // Drawn after base.OnPaint and before the subitems, so the band spans the full height
            // beneath the redrawn cells.
            e.Graphics.FillRectangle( bottomBackgroundBrush, 0, 0, backgroundWidth, Height );

            foreach( ListViewItem item in this.Items )
            {
                // Manually draw the subitems because of issues with
                // the DrawColumnHeader event not being called properly.
                foreach( ListViewItem.ListViewSubItem subItem in item.SubItems )
                {
                    int index = item.SubItems.IndexOf( subItem );

                    ListViewItemStates drawState = ListViewItemStates.Default;
                    if( item.Selected )
                    {
                        drawState = ListViewItemStates.Selected;
                    }

                    DrawListViewSubItemEventArgs args = new DrawListViewSubItemEventArgs(
                        e.Graphics,
                        subItem.Bounds,
                        item,
                        subItem,
                        item.Index,
                        index,
                        this.Columns[ index ],
                        drawState );

                    OnDrawSubItem( args );
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && bottomBackgroundBrush != null )
            {
                bottomBackgroundBrush.Dispose();
                bottomBackgroundBrush = null;
            }
            base.Dispose( disposing );
        }

        internal void Initialize()
        {
            // Set the width of the background.
            try
            {
                // For example, widths 100, 80 and 120 give a 300 pixel band; with fewer than three
                // columns the indexer throws, the empty catch swallows it and the previous width
                // stays.
                backgroundWidth = this.Columns[ 0 ].Width +
                    this.Columns[ 1 ].Width +
                    this.Columns[ 2 ].Width;
            }
            catch
            {
            }
        }

    }
}
