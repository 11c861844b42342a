/*
 * Shows a document's basic info fields and its file attachments in a side panel. Attachments come
 * from two sources: the document catalog and attachment annotations. LoadItems is the entry point:
 * it stores the document, resets the remembered list position only when the document changes, then
 * rebuilds the attachment list and the read-only info rows. The remembered selected and top
 * indexes survive reloads, including reloads fired by the annotation manager's attachments-loaded
 * event. Selection changes drive RefreshFileAttachments, which enables the save commands and
 * resizes the attachments section. ExtractFileAttachment shows, opens or saves each selected
 * attachment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Media;

using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows;
using Mirilix.Windows.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.Themes;
using Mirilix.Framework.View;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.PDF.Dependencies;
using DradeZa.Dependencies;
using IconIndex = Mirilix.Core.Utilities.IconIndex;

namespace Mirilix.Viewer
{
	using Redline = Mirilix.Framework.Redline;

	public class FilePropertyPanel : PropertyPanel, ICollapsePanelContainer
	{
		/// <summary>
		/// List row for one attachment: the file name, then its location (the document or the page
		/// label of its annotation), plus a multi-line tooltip summarizing its details.
		/// </summary>
		private class FileAttachmentListViewItem : ListViewItem
		{
			private FileAttachment m_oFileAttachment = null;

			public FileAttachmentListViewItem( FileAttachment pFileAttachment )
			{
				try
				{
					m_oFileAttachment = pFileAttachment;

					string strText = m_oFileAttachment.FileName;
					// Document-level attachments show a resource string as location; annotation
					// attachments use the label of the page the annotation sits on.
					string strLocation = m_oFileAttachment.IsDocFileAttachment ? Properties.Resources.StrDocument : m_oFileAttachment.AnnotationFileAttactment.Page.PageLabel();
					string strDescription = m_oFileAttachment.Description;
					int iSize = m_oFileAttachment.FileSize;
					DateTime dtModDate = m_oFileAttachment.ModDate;

					this.Text = strText;
					this.SubItems.Add( strLocation );
					// Icons are set only on 64-bit, matching LoadFileAttachments, which assigns
					// the small image list only in that case, so the index refers to that list.
					if( Win32Util.IsX64 )
					{
						IconIndex SmallIcon = WinPDFFactoryBase.ICONINATOR.GetIconIndex( false, Path.GetExtension( this.Text ) );
						this.ImageIndex = SmallIcon.SmallIcon;
					}

					// Capacity 256 and maximum 1024 characters; appending past the maximum throws,
					// which the catch below turns into a debug report and leaves the tooltip
					// unset.
					StringBuilder sb = new StringBuilder( 256, 1024 );
					sb.Append( strText );
					if( !string.IsNullOrEmpty( strDescription ) )
					{
						sb.Append( "\r\n  " );
						sb.Append( Properties.Resources.StrDescription );
						sb.Append( " : " );
						sb.Append( strDescription );
					}
					if( !string.IsNullOrEmpty( strLocation ) )
					{
						sb.Append( "\r\n  " );
						sb.Append( Properties.Resources.StrLocation );
						sb.Append( " : " );
						sb.Append( strLocation );
					}
					// -1 means the size is unknown, so the size line is omitted.
					if( iSize != -1 )
					{
						sb.Append( "\r\n  " );
						sb.Append( Properties.Resources.StrFileSize );
						sb.Append( " : " );
						// Under one million bytes the size shows as rounded decimal kilobytes,
						// never below 1: 420 bytes rounds to 0 and shows as 1 KB, 15600 shows as
						// 16 KB; otherwise whole megabytes, so 2600000 shows as 3 MB.
						if( iSize < 1000000 )
						{
							iSize = (int)Math.Round( ( iSize / 1000f ) );
							if( iSize == 0 ) { iSize = 1; }
							sb.Append( iSize );
							sb.Append( ' ' );
							sb.Append( Properties.Resources.StrKB );
						}
						else
						{
							sb.Append( (int)Math.Round( ( iSize / 1000000f ) ) );
							sb.Append( ' ' );
							sb.Append( Properties.Resources.StrMB );
						}
					}
					// DateTime.MinValue marks a missing modification date, so that line is
					// omitted.
					if( dtModDate != DateTime.MinValue )
					{
						sb.Append( "\r\n  " );
						sb.Append( Properties.Resources.StrModifyDate );
						sb.Append( " : " );
						sb.Append( dtModDate );
					}
					this.ToolTipText = sb.ToString();
					sb.Clear();
				}
				catch( Exception oException )
				{
					DradeZa.Util.PDFUtil.Report.Debug( "Failed to populate the attachment Tooltip Text", oException.ToString() );
				}
			}

			public FileAttachment FileAttachment { get { return m_oFileAttachment; } }
		}

		/// <summary>
		/// Document currently shown; LoadFileAttachments returns early while it is null.
		/// </summary>
		private Document m_oDocument;

		#region ICollapsePanelContainer Members
		/// <summary>
		/// Fixed layout answers for the hosted collapse panels: background painted in headers only,
		/// and zero offsets.
		/// </summary>
		public bool BackgroundInHeadersOnly
		{
			get { return true; }
		}

		public int GetHeaderOffset( CollapsePanel pCollapsePanel )
		{
			return 0;
		}

		public int TopOffset
		{
			get { return 0; }
		}
		#endregion

		/// <summary>
		/// Subscribes to global document and annotation-manager events; the attachments-loaded
		/// event calls LoadFileAttachments directly, which checks InvokeRequired before its final
		/// refresh.
		/// </summary>
		public FilePropertyPanel()
		{
			InitializeComponent();
			filePropertiesEditor1.EnableDataGridView( false );

			this.BackColor = BBTheme.Theme.UIBackgroundColor;
			collapsePanelFileProperties.BackColor = SystemColors.Control;
			collapsePanelFileAttachmens.BackColor = SystemColors.Control;

			// Zero padding replaces the designer's 8 for these two panels; the file-properties
			// panel keeps 8, which RefreshFileProperties adds twice to its height.
			collapsePanelCustomProperties.HeaderPaddingOffset = 0;
			collapsePanelFileAttachmens.HeaderPaddingOffset = 0;

			Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;
			Redline.Core.Documents.OnAcroFormValidate += Documents_OnAcroFormValidate;
			Redline.Core.Documents.OnAcroFormInvalidate += Documents_OnAcroFormInvalidate;
			Redline.Core.AnnotationManager.OnFileAttachmentsLoaded += LoadFileAttachments;
		}

		public override void OnColorUpdate()
		{
			this.BackColor = BBTheme.Theme.UIBackgroundColor;
		}

		public bool CollapseFileAttachments { get { return collapsePanelFileAttachmens.Collapsed; } set { collapsePanelFileAttachmens.Collapsed = value; } }

		public bool CollapseFileProperties { get { return collapsePanelFileProperties.Collapsed; } set { collapsePanelFileProperties.Collapsed = value; } }

		public bool CollapseCustomProperties { get { return collapsePanelCustomProperties.Collapsed; } set { collapsePanelCustomProperties.Collapsed = value; } }

		/// <summary>
		/// Leaves m_oDocument and the remembered indexes untouched, so a later LoadItems with the
		/// same document restores the previous selection.
		/// </summary>
		public void ClearItems()
		{
			filePropertiesEditor1.Document = null;
			this.listViewFileAttach.Items.Clear();
			this.listViewFileAttach.Visible = false;
		}

		public void LoadItems( Document pDoc )
		{
			// Only a different document resets the remembered selection and scroll position;
			// reloading the same one keeps them.
			if( m_oDocument != pDoc ) 
			{
				m_oDocument = pDoc;
				m_iFileAttachmentSelecedIndex = -1;
				m_iFileAttachmentTopItemIndex = -1;
			}
			// Attachments load before the info rows; RefreshFileProperties reads
			// m_oDocument.DocumentInfo without a null check, so pDoc must be non-null here.
			LoadFileAttachments();
			RefreshFileProperties();
		}

		/// <summary>
		/// Index of the selected attachment row and of the first visible row, captured on selection
		/// change and reapplied after each reload; -1 means none.
		/// </summary>
		private int m_iFileAttachmentSelecedIndex = -1;
		private int m_iFileAttachmentTopItemIndex = -1;

		/// <summary>
		/// Info keys shown as rows, in display order; the same list is also handed to the
		/// custom-properties editor as its filter.
		/// </summary>
		private static List<String> Items = new List<String>( new string[]{ "Title", "Author", "Subject", "Project", "Revisor", "Client" } );
		/// <summary>
		/// Localized label per key; every entry in Items needs a key here or the lookup in
		/// RefreshFileProperties throws.
		/// </summary>
		private static Dictionary<string, string> Items_Translations = new Dictionary<string, string>()
		{
			{ "Title",   Properties.Resources.StrDocPropTitle },
			{ "Author",  Properties.Resources.StrDocPropAuthor },
			{ "Subject", Properties.Resources.StrDocPropSubject },
			{ "Project", Properties.Resources.StrDocPropProject },
			{ "Revisor", Properties.Resources.StrDocPropRevisor },
			{ "Client",  Properties.Resources.StrDocPropClient }
		};

		/// <summary>
		/// Rebuilds panelMain from scratch with one label and one read-only text box per shown key,
		/// stacked top-down, then sizes the collapse panel to fit.
		/// </summary>
		private void RefreshFileProperties()
		{
			// i is the top of the next row and iOffset the margin; both start at 8.
			int i = 8;
			int iOffset = 8;

			this.filePropertiesEditor1.Document = m_oDocument;
			this.filePropertiesEditor1.Filter = Items;

			collapsePanelFileProperties.SuspendLayout();
			// Old controls are copied out before Clear so they can be disposed afterwards; Clear
			// alone would only detach them.
			Control[] oOldControls = new Control[this.panelMain.Controls.Count];
			this.panelMain.Controls.CopyTo( oOldControls, 0 );
			this.panelMain.Controls.Clear();
			foreach( Control oOld in oOldControls ) { oOld.Dispose(); }

			foreach( string sItem in Items )
			{
				// Title, Author and Subject always get a row; the other keys only when
				// DocumentInfo accepts them as custom keys.
				if( m_oDocument.DocumentInfo.IsValidCustomInfoKey( sItem ) || sItem == "Title" || sItem == "Author" || sItem == "Subject" ) //Cheap check to see if we are a valid item.
				{
					string sName = Items_Translations[sItem];
					
					Label l = new Label();
					TextBox t = new TextBox();
					
					l.Text = sName + Properties.Resources.StrColon;

					int iAdj = 0;
					// A localized resource can widen the label column; a non-numeric value means
					// no adjustment, giving the base width of 65.
					if( !int.TryParse( Properties.Resources.PropertyPanelFileOffset, out iAdj ) ) { iAdj = 0; }
					l.Width = 65 + iAdj;

					l.Tag = sItem;
					l.TextAlign = ContentAlignment.MiddleRight;
					l.Location = new System.Drawing.Point( iOffset, i );
					
					// The box starts after the label plus two margins and stretches to the panel
					// edge minus one margin: a 65-wide label in a 300-wide panel puts it at x 81,
					// 211 wide.
					t.Location = new System.Drawing.Point( iOffset * 2 + l.Width, i );
					t.Width = this.Width - t.Location.X - iOffset;
					// The text box's tag holds its label, whose own tag holds the key.
					t.Tag = l;
					t.Leave += t_Leave;
					t.KeyDown += t_KeyDown;
					t.ReadOnly = true;
					t.Anchor = ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right;

					// Each row advances by the label height plus one margin.
					i += l.Height + iOffset;

					// Keys missing from the built-in info show as empty text.
					if( m_oDocument.DocumentInfo.GetBuiltAllInInfo().ContainsKey( sItem ) )
					{
						t.Text = m_oDocument.DocumentInfo.GetBuiltAllInInfo()[sItem];
					}
					else
					{
						t.Text = "";
					}

					panelMain.Controls.Add( l );
					panelMain.Controls.Add( t );
				}
			}

			// Final height is the content bottom plus the header and the padding on both sides.
			int iHeight = i + collapsePanelFileProperties.HeaderHeight + collapsePanelFileProperties.HeaderPaddingOffset * 2;
			collapsePanelFileProperties.SetHeight( iHeight );
			collapsePanelFileProperties.ResumeLayout( false );
		}

		/// <summary>
		/// Enter is routed to the same handler as losing focus.
		/// </summary>
		void t_KeyDown( object sender, KeyEventArgs e )
		{
			if( e.KeyCode == Keys.Return )
			{
				t_Leave( sender, e );
			}
		}

		void t_Leave( object sender, EventArgs e )
		{
		}

		void Documents_OnDocSaved( Document pDocument )
		{
		}

		private void Documents_OnAcroFormValidate( Document pDocument )
		{
		}

		private void Documents_OnAcroFormInvalidate( Document pDocument )
		{
		}

		/// <summary>
		/// When expanded, the custom-properties section takes all space below its top edge; a
		/// non-positive result leaves its height unchanged.
		/// </summary>
		private void FilePropertyPanel_Resize( object sender, EventArgs e )
		{
			if( !collapsePanelCustomProperties.Collapsed )
			{
				int iNewHeight = this.Height - collapsePanelCustomProperties.Top;
				if( iNewHeight > 0 )
				{
					collapsePanelCustomProperties.Height = iNewHeight;
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private CollapsePanel collapsePanelFileProperties;
		private CollapsePanel collapsePanelFileAttachmens;
		private CollapsePanel collapsePanelCustomProperties;
		private FilePropertiesEditor filePropertiesEditor1;
		internal Panel panelMain;
		private ListView listViewFileAttach;
		private NorraReltrip toolStripFileAttachments;
		private ToolStripButton toolStripButtonFileAttachSave;
		private ColumnHeader columnHeaderFileAttachName;
		private ColumnHeader columnHeaderFileAttachLocation;
		private ToolTip toolTip;
		private OpenFileDialog openFileDialogFileAttachment;
		private BBContextMenuStrip contextMenuStripFileAttachment;
		private ToolStripMenuItem toolStripMenuItemSaveFileAttachment;
		/// <summary>
		/// Created on the first extraction and reused for every attachment afterwards.
		/// </summary>
		private DialogFileExtract m_oDialogFileExtract = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FilePropertyPanel ) );
			this.collapsePanelFileProperties = new CollapsePanel();
			this.panelMain = new System.Windows.Forms.Panel();
			this.collapsePanelFileAttachmens = new CollapsePanel();
			this.listViewFileAttach = new System.Windows.Forms.ListView();
			this.columnHeaderFileAttachName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFileAttachLocation = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStripFileAttachment = new BBContextMenuStrip( this.components );
			this.toolStripMenuItemSaveFileAttachment = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripFileAttachments = new NorraReltrip();
			this.toolStripButtonFileAttachSave = new System.Windows.Forms.ToolStripButton();
			this.collapsePanelCustomProperties = new CollapsePanel();
			this.filePropertiesEditor1 = new FilePropertiesEditor();
			this.toolTip = new System.Windows.Forms.ToolTip( this.components );
			this.openFileDialogFileAttachment = new System.Windows.Forms.OpenFileDialog();
			this.collapsePanelFileProperties.SuspendLayout();
			this.collapsePanelFileAttachmens.SuspendLayout();
			this.contextMenuStripFileAttachment.SuspendLayout();
			this.toolStripFileAttachments.SuspendLayout();
			this.collapsePanelCustomProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// collapsePanelFileProperties
			// 
			this.collapsePanelFileProperties.Collapsed = false;
			this.collapsePanelFileProperties.Controls.Add( this.panelMain );
			resources.ApplyResources( this.collapsePanelFileProperties, "collapsePanelFileProperties" );
			this.collapsePanelFileProperties.HeaderPaddingOffset = 8;
			this.collapsePanelFileProperties.Name = "collapsePanelFileProperties";
			// 
			// panelMain
			// 
			resources.ApplyResources( this.panelMain, "panelMain" );
			this.panelMain.Name = "panelMain";
			// 
			// collapsePanelFileAttachmens
			// 
			this.collapsePanelFileAttachmens.AllowDrop = true;
			this.collapsePanelFileAttachmens.Collapsed = false;
			this.collapsePanelFileAttachmens.Controls.Add( this.listViewFileAttach );
			this.collapsePanelFileAttachmens.Controls.Add( this.toolStripFileAttachments );
			resources.ApplyResources( this.collapsePanelFileAttachmens, "collapsePanelFileAttachmens" );
			this.collapsePanelFileAttachmens.HeaderPaddingOffset = 8;
			this.collapsePanelFileAttachmens.MaximumSize = new System.Drawing.Size( 0, 400 );
			this.collapsePanelFileAttachmens.Name = "collapsePanelFileAttachmens";
			// 
			// listViewFileAttach
			// 
			this.listViewFileAttach.AllowDrop = true;
			this.listViewFileAttach.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileAttachName,
            this.columnHeaderFileAttachLocation} );
			this.listViewFileAttach.ContextMenuStrip = this.contextMenuStripFileAttachment;
			resources.ApplyResources( this.listViewFileAttach, "listViewFileAttach" );
			this.listViewFileAttach.FullRowSelect = true;
			this.listViewFileAttach.HideSelection = false;
			this.listViewFileAttach.Name = "listViewFileAttach";
			this.listViewFileAttach.ShowItemToolTips = true;
			this.listViewFileAttach.UseCompatibleStateImageBehavior = false;
			this.listViewFileAttach.View = System.Windows.Forms.View.Details;
			this.listViewFileAttach.SelectedIndexChanged += new System.EventHandler( this.listViewFileAttach_SelectedIndexChanged );
			this.listViewFileAttach.DoubleClick += new System.EventHandler( this.listViewFileAttach_DoubleClick );
			this.listViewFileAttach.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.listViewFileAttach_KeyPress );
			this.listViewFileAttach.KeyUp += new System.Windows.Forms.KeyEventHandler( this.listViewFileAttach_KeyUp );
			this.listViewFileAttach.KeyDown += new System.Windows.Forms.KeyEventHandler( this.listViewFileAttach_KeyDown );
			// 
			// columnHeaderFileAttachName
			// 
			resources.ApplyResources( this.columnHeaderFileAttachName, "columnHeaderFileAttachName" );
			// 
			// columnHeaderFileAttachLocation
			// 
			resources.ApplyResources( this.columnHeaderFileAttachLocation, "columnHeaderFileAttachLocation" );
			// 
			// contextMenuStripFileAttachment
			// 
			this.contextMenuStripFileAttachment.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSaveFileAttachment} );
			this.contextMenuStripFileAttachment.Name = "contextMenuStripFileAttachment";
			resources.ApplyResources( this.contextMenuStripFileAttachment, "contextMenuStripFileAttachment" );
			// 
			// toolStripMenuItemSaveFileAttachment
			// 
			this.toolStripMenuItemSaveFileAttachment.Name = "toolStripMenuItemSaveFileAttachment";
			resources.ApplyResources( this.toolStripMenuItemSaveFileAttachment, "toolStripMenuItemSaveFileAttachment" );
			this.toolStripMenuItemSaveFileAttachment.Click += new System.EventHandler( this.toolStripButtonFileAttachSave_Click );
			// 
			// toolStripFileAttachments
			// 
			this.toolStripFileAttachments.AllowDrop = false;
			this.toolStripFileAttachments.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripFileAttachments.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFileAttachSave} );
			resources.ApplyResources( this.toolStripFileAttachments, "toolStripFileAttachments" );
			this.toolStripFileAttachments.Name = "toolStripFileAttachments";
			// 
			// toolStripButtonFileAttachSave
			// 
			this.toolStripButtonFileAttachSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources( this.toolStripButtonFileAttachSave, "toolStripButtonFileAttachSave" );
			this.toolStripButtonFileAttachSave.Image = global::Mirilix.Viewer.Properties.Resources.save;
			this.toolStripButtonFileAttachSave.Name = "toolStripButtonFileAttachSave";
			this.toolStripButtonFileAttachSave.Click += new System.EventHandler( this.toolStripButtonFileAttachSave_Click );
			// 
			// collapsePanelCustomProperties
			// 
			this.collapsePanelCustomProperties.Collapsed = false;
			this.collapsePanelCustomProperties.Controls.Add( this.filePropertiesEditor1 );
			resources.ApplyResources( this.collapsePanelCustomProperties, "collapsePanelCustomProperties" );
			this.collapsePanelCustomProperties.HeaderPaddingOffset = 8;
			this.collapsePanelCustomProperties.Name = "collapsePanelCustomProperties";
			// 
			// filePropertiesEditor1
			// 
			this.filePropertiesEditor1.ApplyChanges = true;
			resources.ApplyResources( this.filePropertiesEditor1, "filePropertiesEditor1" );
			this.filePropertiesEditor1.Document = null;
			this.filePropertiesEditor1.Filter = null;
			this.filePropertiesEditor1.Name = "filePropertiesEditor1";
			// 
			// openFileDialogFileAttachment
			// 
			this.openFileDialogFileAttachment.Multiselect = true;
			resources.ApplyResources( this.openFileDialogFileAttachment, "openFileDialogFileAttachment" );
			// 
			// FilePropertyPanel
			// 
			resources.ApplyResources( this, "$this" );
			this.Controls.Add( this.collapsePanelCustomProperties );
			this.Controls.Add( this.collapsePanelFileProperties );
			this.Controls.Add( this.collapsePanelFileAttachmens );
			this.Name = "FilePropertyPanel";
			this.Resize += new System.EventHandler( this.FilePropertyPanel_Resize );
			this.collapsePanelFileProperties.ResumeLayout( false );
			this.collapsePanelFileAttachmens.ResumeLayout( false );
			this.collapsePanelFileAttachmens.PerformLayout();
			this.contextMenuStripFileAttachment.ResumeLayout( false );
			this.toolStripFileAttachments.ResumeLayout( false );
			this.toolStripFileAttachments.PerformLayout();
			this.collapsePanelCustomProperties.ResumeLayout( false );
			this.ResumeLayout( false );

		}

		#endregion

		private void LoadFileAttachments()
		{
			// Returns without clearing the list when there is no document or catalog.
			if( m_oDocument == null || m_oDocument.DocCatalog == null )
			{ return; }

			List<AnnotationFileAttachment> AnnFA = Redline.Core.AnnotationManager.GetFileAttachments( m_oDocument );
			List<FileAttachment> DocFA = m_oDocument.DocCatalog.FileAttachments;
			// Packages never show the list; otherwise it shows only when either source has at
			// least one attachment.
			bool bShowPanel = !m_oDocument.IsPackage && ( ( DocFA != null && DocFA.Count > 0 ) || ( AnnFA != null && AnnFA.Count > 0 ) );

			try
			{
				// Keeps selection events raised by Clear and by the reselection below from
				// overwriting the remembered indexes.
				m_bLoadingFileAttachments = true;
				listViewFileAttach.Visible = bShowPanel;
				listViewFileAttach.BeginUpdate();
				listViewFileAttach.Items.Clear();
				if( Win32Util.IsX64 )
				{
					listViewFileAttach.SmallImageList = WinPDFFactoryBase.ICONINATOR.IconImageListSmall;
				}

				if( bShowPanel )
				{
					// Catalog attachments come first, then annotation attachments, added in one
					// batch.
					List<FileAttachmentListViewItem> vList = new List<FileAttachmentListViewItem>();
					if( DocFA != null )
					{
						foreach( FileAttachment oFA in DocFA )
						{
							vList.Add( new FileAttachmentListViewItem( oFA ) );
						}
					}
					if( AnnFA != null )
					{
						foreach( AnnotationFileAttachment oAnnFA in AnnFA )
						{
							vList.Add( new FileAttachmentListViewItem( oAnnFA.FileAttachment ) );
						}
					}
					listViewFileAttach.Items.AddRange( vList.ToArray() );
				}

				int c = listViewFileAttach.Items.Count;
				// If the list shrank so the remembered index equals the count, the last row is
				// selected instead (index 3 with 3 items selects row 2). An index beyond the count
				// selects nothing and is kept.
				if( m_iFileAttachmentSelecedIndex <= c )
				{
					if( m_iFileAttachmentSelecedIndex == c ) { m_iFileAttachmentSelecedIndex--; }
					if( m_iFileAttachmentSelecedIndex != -1 )
					{
						listViewFileAttach.Items[m_iFileAttachmentSelecedIndex].Focused = true;
						listViewFileAttach.Items[m_iFileAttachmentSelecedIndex].Selected = true;
						// The top row is restored only if it still exists.
						if( m_iFileAttachmentTopItemIndex != -1 && m_iFileAttachmentTopItemIndex < c )
						{
							listViewFileAttach.TopItem = listViewFileAttach.Items[m_iFileAttachmentTopItemIndex];
						}
					}
				}
			}
			finally
			{
				listViewFileAttach.EndUpdate();
				// Runs after EndUpdate and before the loading flag clears, marshalled to the UI
				// thread when needed.
				if( InvokeRequired ) { Invoke( (Handler)RefreshFileAttachments ); }
				else { RefreshFileAttachments(); }
				m_bLoadingFileAttachments = false;
			}
		}

		private void RefreshFileAttachments()
		{
			// Save commands and the context menu are enabled only while a row is selected and a
			// document is loaded.
			bool bEnabled = m_oDocument != null;

			var list = listViewFileAttach.SelectedItems;
			if( list != null && list.Count >= 1 )
			{
				listViewFileAttach.ContextMenuStrip = contextMenuStripFileAttachment;

				toolStripButtonFileAttachSave.Enabled = bEnabled;
				toolStripMenuItemSaveFileAttachment.Enabled = bEnabled;
			}
			else
			{
				// With no selection the context menu is removed rather than disabled.
				listViewFileAttach.ContextMenuStrip = null;
				toolStripButtonFileAttachSave.Enabled = false;
			}

			int iPaddingBottom = 1;
			int iHeaderHeight = 22;
			this.collapsePanelFileAttachmens.Visible = !m_oDocument.IsPackage;
			if( !collapsePanelFileAttachmens.Collapsed )
			{
				if( listViewFileAttach.Visible )
				{
					// Fits one row more than the items, each row its height plus 1, plus the list
					// top and a 22-pixel header, minimum 150: top 25, 10 rows of 17 gives 25 +
					// 11*18 + 22 = 245. The designer's maximum height of 400 caps it.
					int iPanelHeight = listViewFileAttach.Top + ( ( listViewFileAttach.Items.Count + 1 ) * ( listViewFileAttach.Items[0].Bounds.Height + iPaddingBottom ) ) + iHeaderHeight;
					if( iPanelHeight < 150 ) { this.collapsePanelFileAttachmens.Height = 150; } else { this.collapsePanelFileAttachmens.Height = iPanelHeight; }
				}
				else
				{
					this.collapsePanelFileAttachmens.Height = 150;
				}
			}
		}

		private bool m_bLoadingFileAttachments = false;

		/// <summary>
		/// Handles every selected attachment in turn: pShow opens the extract dialog modally;
		/// otherwise pSave sends it to the save feature, or else the dialog opens the file.
		/// </summary>
		public void ExtractFileAttachment( bool pShow, bool pSave )
		{
			bool bEnabled = m_oDocument != null;
			if( bEnabled )
			{
				var list = listViewFileAttach.SelectedItems;
				if( list != null && list.Count >= 1 )
				{
					bool bShowNonPDFFileAttachmentWarning = false;
					foreach( FileAttachmentListViewItem lvi in list )
					{
						if( m_oDialogFileExtract == null ) m_oDialogFileExtract = new DialogFileExtract();
						FileAttachment oFileAttachment = lvi.FileAttachment;
						m_oDialogFileExtract.SetFileAttachment( oFileAttachment );
						if( pShow )
						{
							m_oDialogFileExtract.ShowDialog();
						}
						else
						{
							// The first non-PDF attachment in a call asks for confirmation through
							// a suppressible dialog; once confirmed, later ones skip the question,
							// and a refusal stops the loop for all remaining items.
							if( !bShowNonPDFFileAttachmentWarning && string.Compare( Path.GetExtension( oFileAttachment.FileName ), ".pdf", true ) != 0 )
							{
								bShowNonPDFFileAttachmentWarning = ( Redline.Core.DialogShowAgainManager.ShowDialog( DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Warn, Properties.Resources.WarnStartOnlyOpenTrustedSourceFiles, "OpenFileAttachMsg" ) ==  System.Windows.Forms.DialogResult.OK );
								if( !bShowNonPDFFileAttachmentWarning ) break;
							}

							if( pSave )
							{
								SaveAttachmentEventArgs Args = new SaveAttachmentEventArgs();
								Args.AttachmentFile = oFileAttachment;
								Redline.Core.FeatureManager["FileAttachment.Save"].Execute( null, Args );
							}
							else
							{
								m_oDialogFileExtract.OpenFile();
							}

						}
					}
				}
			}
		}

		private void listViewFileAttach_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Ignored during reloads; otherwise records the focused row, or the first selected
			// one, and the top row for the next reload.
			if( !m_bLoadingFileAttachments )
			{
				if( listViewFileAttach.FocusedItem != null )
				{
					m_iFileAttachmentSelecedIndex = listViewFileAttach.FocusedItem.Index;
				}
				else
				{
					ListView.SelectedListViewItemCollection list = listViewFileAttach.SelectedItems;
					if( list.Count >= 1 )
					{
						m_iFileAttachmentSelecedIndex = list[0].Index;
					}
					else
					{
						m_iFileAttachmentSelecedIndex = -1;
					}
				}

				if( listViewFileAttach.TopItem != null )
				{
					m_iFileAttachmentTopItemIndex = listViewFileAttach.TopItem.Index;
				}
				else
				{
					m_iFileAttachmentTopItemIndex = -1;
				}

				RefreshFileAttachments();
			}
		}

		private void toolStripButtonFileAttachOpen_Click( object sender, EventArgs e )
		{
			ExtractFileAttachment( false, false );
		}

		private void toolStripButtonFileAttachSave_Click( object sender, EventArgs e )
		{
			ExtractFileAttachment( false, true );
		}

		/// <summary>
		/// Packages open the attachment directly; other documents show the extract dialog.
		/// </summary>
		private void listViewFileAttach_DoubleClick( object sender, EventArgs e )
		{
			if( m_oDocument.IsPackage )
			{
				ExtractFileAttachment( false, false );
			}
			else
			{
				ExtractFileAttachment( true, false );
			}
		}

		private void listViewFileAttach_KeyDown( object sender, KeyEventArgs e )
		{
			// Delete, Up and Down stay with the list; every other key goes to the global input
			// manager.
			switch( e.KeyCode )
			{
				case Keys.Delete:
				case Keys.Up:case Keys.Down:
					break;
				default:
					{
						Redline.Core.InputManager.KeyDown( e );
					}
					break;
			}
		}

		private void listViewFileAttach_KeyPress( object sender, KeyPressEventArgs e )
		{
			// Every key press is forwarded unchanged.
			Redline.Core.InputManager.KeyPress( e );
		}

		private void listViewFileAttach_KeyUp( object sender, KeyEventArgs e )
		{
			switch( e.KeyCode )
			{
				case Keys.Up:
				case Keys.Down:
					break;
				default:
					{
						Redline.Core.InputManager.KeyUp( e );
					}
					break;
			}
		}
	}
}
