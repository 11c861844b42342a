namespace Mirilix.Redline.Dialogs.Preferences
{
	partial class DialogPreferences2
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.ColumnHeader columnHeaderCategory;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonExport;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DialogPreferences2 ) );
			this.panelMain = new System.Windows.Forms.Panel();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderCategory = new System.Windows.Forms.ColumnHeader();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonExport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources( this.buttonOK, "buttonOK" );
			this.buttonOK.Click += new System.EventHandler( this.ButtonOK_Click );
			// 
			// buttonCancel
			// 
			resources.ApplyResources( this.buttonCancel, "buttonCancel" );
			this.buttonCancel.Click += new System.EventHandler( this.ButtonCancel_Click );
			// 
			// panelMain
			// 
			resources.ApplyResources( this.panelMain, "panelMain" );
			this.panelMain.Name = "panelMain";
			// 
			// listView
			// 
			resources.ApplyResources( this.listView, "listView" );
			this.listView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderCategory} );
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listView.HideSelection = false;
			this.listView.Name = "listView";
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler( this.ListView1_SelectedIndexChanged );
			// 
			// columnHeaderCategory
			// 
			resources.ApplyResources( this.columnHeaderCategory, "columnHeaderCategory" );
			// 
			// buttonImport
			// 
			resources.ApplyResources( this.buttonImport, "buttonImport" );
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += new System.EventHandler( this.buttonImport_Click );
			// 
			// buttonExport
			// 
			resources.ApplyResources( this.buttonExport, "buttonExport" );
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.UseVisualStyleBackColor = true;
			this.buttonExport.Click += new System.EventHandler( this.buttonExport_Click );
			// 
			// DialogPreferences2
			// 
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.panelMain );
			this.Controls.Add( this.listView );
			this.Controls.Add( this.buttonExport );
			this.Controls.Add( this.buttonImport );
			this.Name = "DialogPreferences2";
			this.Controls.SetChildIndex( this.buttonImport, 0 );
			this.Controls.SetChildIndex( this.buttonExport, 0 );
			this.Controls.SetChildIndex( this.listView, 0 );
			this.Controls.SetChildIndex( this.panelMain, 0 );
			this.Controls.SetChildIndex( this.buttonOK, 0 );
			this.Controls.SetChildIndex( this.buttonCancel, 0 );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
