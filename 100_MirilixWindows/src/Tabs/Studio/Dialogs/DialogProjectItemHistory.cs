/*
 * Shows project item history records in a dialog as a single-select detail list view. The
 * constructor stores the records, builds the controls, then fills the list with one row per
 * record. Column widths are fitted once the form loads, after the rows are present.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Plugins;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Extensions;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Views.Controls;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
    public class DialogProjectItemHistory : Dialog
    {
        private IContainer components;
        private Mirilix.Core.Utilities.UI.ListViewNF m_lv;
        private List<ProjectItemHistoryDTO> _records;

        public List<ProjectItemHistoryDTO> Records
        {
            get { return this._records; }
            private set { this._records = value; }
        }

        public DialogProjectItemHistory( List<ProjectItemHistoryDTO> pRecords )
        {
            // Records is assigned first and InitializeComponent runs before InitControls, because
            // InitControls reads Records and uses m_lv, which InitializeComponent creates. A null
            // list would throw in the foreach.
            this.Records = pRecords;

            this.InitializeComponent();
            this.InitControls();
        }

        void InitControls()
        {
            m_lv.SwitchToProjectItemHistoryRecordContext();

            // Rows are collected first and added with one AddRange call instead of one Add per
            // record. Each row keeps its record in Tag.
            var oItems = new List<ListViewItem>();
            foreach ( var o in this.Records )
            {
                var li = o.ToListViewItem();
                oItems.Add( li );
            }
            this.m_lv.Items.AddRange( oItems.ToArray() );
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing && (this.components != null) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Invoked after the form loads
        /// </summary>
        /// <remarks>Adjust the column widths so content isn't clipped</remarks>
        private void onLoad( object sender, System.EventArgs e )
        {
            this.m_lv.LayoutListViewColumns();
        }

        /// <summary>
        /// Layout values come from the form's resources. m_lv reads its resources under the key
        /// listViewProjectItemHistoryRecords, not under its field name.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogProjectItemHistory ) );
            this.m_lv = new Mirilix.Core.Utilities.UI.ListViewNF();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources( this.buttonOK, "buttonOK" );
            // 
            // buttonCancel
            // 
            resources.ApplyResources( this.buttonCancel, "buttonCancel" );
            // 
            // m_lv
            // 
            resources.ApplyResources( this.m_lv, "listViewProjectItemHistoryRecords" );
            this.m_lv.FullRowSelect = true;
            this.m_lv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_lv.HideSelection = false;
            this.m_lv.MultiSelect = false;
            this.m_lv.Name = "listViewProjectItemHistoryRecords";
            this.m_lv.UseCompatibleStateImageBehavior = false;
            this.m_lv.View = System.Windows.Forms.View.Details;
            // 
            // Dialog
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.m_lv );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogProjectItemHistory";
            this.Load += new System.EventHandler( this.onLoad );
            this.Controls.SetChildIndex( this.m_lv, 0 );
            this.Controls.SetChildIndex( this.buttonOK, 0 );
            this.Controls.SetChildIndex( this.buttonCancel, 0 );
            this.ResumeLayout( false );
        }
    }
}
