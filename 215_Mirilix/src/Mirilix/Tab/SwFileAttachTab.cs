using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.ComponentModel ;
using System.Drawing ;
using System.Windows.Forms ;
using BBInterface = Mirilix.AltaTia;
using System.IO ;

using Mirilix.Windows.Utilities ;
using TabSwFileAttach;
using Mirilix.Core.Utilities;
using SDK = SelviDex;

namespace Mirilix.Tab
{
	/// <summary>
	/// Summary description for SwFileAttachTab.
	/// </summary>
	public class SwFileAttachTab : SelviDex.GUI.ATabin
	{		
		#region Enums
		public enum FileAttachmentMode
		{
			/// <summary>
			/// These integers are stored in the document and in the global "FileAttachMode"
			/// setting, so existing values must not be renumbered.
			/// </summary>
			File = 0,
			Model = 1
		}
		#endregion
 
		#region Attributes
		const string PBPLUS_SW_SETTINGS_KEY = @"Software\Mirilix Software\2018\Pushbutton PDF\SolidWorks";

		private System.Windows.Forms.GroupBox groupBoxFileAttach;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonModify;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.ListView listView;
		private System.ComponentModel.IContainer components;
		
		private FileAttachment m_oTempFileAttachment;
		private bool m_bModify;
		private int m_iIndex;
		private Hashtable m_oFileTypes;
		private ImageList imageList;
		public ArrayList m_oDeleteList;

		private System.Windows.Forms.ColumnHeader columnHeaderTitle;
		private System.Windows.Forms.ColumnHeader columnHeaderPath;
		private System.Windows.Forms.ColumnHeader columnHeaderX;
		private System.Windows.Forms.ColumnHeader columnHeaderY;
		private System.Windows.Forms.ColumnHeader columnHeaderTab;
		
		// Preview Bitmap
		private Point m_oHotSpot;
		private double m_dBitmapScale;

		// IconInator (For retrieving system icons)
		static Iconinator ICONINATOR;
		#endregion

		#region Properties
		private Iconinator Iconinator
		{
			get
			{
				// This is created on first use and shared by all instances.
				if (ICONINATOR == null) ICONINATOR = new Iconinator() ;
				return ICONINATOR ;
			}
		}
		#endregion

		#region Constructor/Destructor
		public SwFileAttachTab()
		{
			//
			// Required designer initialization
			//
			InitializeComponent();

			//
			// Initialize parent class variables
			//
		    base.HelpContextID = 48;

			//
			// Initialize local variables
			//
			m_oFileTypes = new Hashtable();
			m_oTempFileAttachment = null;
			m_bModify = false;
			m_oDeleteList = new System.Collections.ArrayList();

			//
			// Build the dropdownlist of allowable file types
			//
		 
			// Attach native data file extenstions
			m_oFileTypes.Add( new FileType( "Lib Feat Part Files (*.sldlfp)", "sldlfp" ), "sldlfp" );

			// Attach translation file extensions
			m_oFileTypes.Add( new FileType( "Parasolid Files (*.x_t)", "x_t" ), "x_t" );
			m_oFileTypes.Add( new FileType( "Parasolid Binary Files (*.x_b)", "x_b" ), "x_b" );
			m_oFileTypes.Add( new FileType( "IGES Files (*.igs)", "igs" ), "igs" );
			m_oFileTypes.Add( new FileType( "STEP AP214 (*.step)", "step" ), "step" );
			m_oFileTypes.Add( new FileType( "ACIS Files (*.sat)", "sat" ), "sat" );
			m_oFileTypes.Add( new FileType( "STL Files (*.stl)", "stl" ), "stl" );
			m_oFileTypes.Add( new FileType( "VDAFS (*.vda)", "vda" ), "vda" );
			m_oFileTypes.Add( new FileType( "VRML (*.wrl)", "wrl" ), "wrl" );

			// Attach drawing  file extensions
			m_oFileTypes.Add( new FileType( "JPEG (*.jpg)", "jpg" ), "jpg" );
			m_oFileTypes.Add( new FileType( "TIFF (*.tif)", "tif" ), "tif" );
			
			// Initialize Bitmap
			m_oHotSpot = new Point(0,0);
			m_dBitmapScale = 1;
		}
		#endregion

		/// <summary>
		/// Returns the Layout of the PDF that this panel is attached to.
		/// </summary>
		public override string LayoutName
		{
			get
			{
				if (m_oTempFileAttachment == null)
				{
					// This is null while no attachment is being edited.
					return null;
				}
				else
				{
					return m_oTempFileAttachment.Layout;
				}
			}
		}
		/// <summary>
		/// The user has clicked somewhere on the PDF, check the X & Y location and
		/// exit.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public override void OnGetPoint( double x, double y )
		{
			if ( m_oTempFileAttachment != null )
			{
				// Clicked points become meters. For example, 283.46 points / 2834.65 = 0.1 m.
				// OnAddPage multiplies by the same factor to turn them back into points.
				try
				{
					// Convert the point from points to meters
					m_oTempFileAttachment.X = x/2834.6456879999996;
					m_oTempFileAttachment.Y = y/2834.6456879999996;
				

					DialogResult dlgResult = ShowFileAttachForm( m_oTempFileAttachment ) ;

					switch (dlgResult)
					{
						case DialogResult.OK:
							// m_bModify was set by Add or Modify before the point was requested.
							// It decides whether the edited item replaces the one at m_iIndex or
							// is appended.
							if (m_bModify)
							{
								Replace(m_oTempFileAttachment);
							}
							else
							{
								listView.Items.Add(m_oTempFileAttachment);
							}
							ProcessSettings();
							break;
						case DialogResult.Retry:
							// User must select another point 
							GetPoint();
							break;
					}
					
				}
				catch(Exception ex)
				{
					SDK.PushbuttonPub.log.Err("Tab.SwFileAttachTab.OnGetPoint()", null, ex);
				}
			}
		}
		
		/// <summary>
		/// Called when the user hits the OK button.
		/// </summary>
		/// <param name="sender">Who called us</param>
		/// <param name="e">Any parameters associated with the call</param>
		public override void OnOk(System.Object sender, System.EventArgs e)
		{
			SaveSettings() ;
		}

		/// <summary>
		/// The Preview Bitmap used when placing a new FileAttachment placement marker
		/// </summary>
		public override Bitmap PreviewBitmap
		{
			get
			{
				// m_oTempFileAttachment must be non-null here. In File mode, null is returned when
				// the path is unset or the file is missing.
				if(m_oTempFileAttachment.Mode == FileAttachmentMode.File)
				{
					if(m_oTempFileAttachment.Path != null && File.Exists(m_oTempFileAttachment.Path)) 
					{
						String ext = System.IO.Path.GetExtension( m_oTempFileAttachment.Path);
						ext = ext.ToLower();		// normalize to lower case
						Bitmap iconBmp = Iconinator.IconImageListLarge.Images[Iconinator.GetIconIndex(false,  Path.GetExtension(ext)).LargeIcon] as Bitmap ;
						// The icon is scaled to 32 pixels wide. For example, a 48-pixel icon gives
						// a scale of 32/48 = 0.667.
						m_dBitmapScale = 32/(double) iconBmp.Width;
						m_oHotSpot.X = iconBmp.Width/2;   // point of attack 
						// The division runs before the addition. For a 48x48 icon, Y = 48 +
						// 26/0.667 = 87, so the hot spot sits below the icon.
						m_oHotSpot.Y = (int)( (double)iconBmp.Height+26/(double) m_dBitmapScale);   // in scaled pixels from top of icon (i.e. cut off some whitespace)
						return  iconBmp;
					}
				}
				else
				{
					// The model bitmap is shown at 1:1, matching ScalePreviewBitmap, which is
					// false in Model mode.
					m_oHotSpot.X = 16;
					m_oHotSpot.Y = 32;
					m_dBitmapScale = 1;
					
					return LoadBitmapFromResource("Mirilix.Tab.model.bmp");
				}
				return null;
			}
		}

		/// <summary>
		/// The scale factor of the PreviewBitmap. 1 means no scale.
		/// </summary>
		public override double PreviewBitmapScale
		{
			get {return m_dBitmapScale;}
		}

		/// <summary>
		/// The Hot Spot is the pixel of the PreviewBitmap which sits on top of
		/// the marker location when the user hit the left button.
		/// </summary>
		public override  Point PreviewHotSpot
		{
			get {return m_oHotSpot;}
		}

		/// <summary>
		/// We want to scale this bitmap when we place it if is an icon,
		/// but if it is the model icon, we want to leave it at 1:1 scale.
		/// </summary>
		public override bool ScalePreviewBitmap
		{
			get {return m_oTempFileAttachment.Mode == FileAttachmentMode.File;}
		}

		public override void LoadSettings()
		{
			// Clearing first keeps a reload from duplicating entries. ProcessSettings still runs
			// after a failed read.
			listView.Items.Clear();
			try 
			{
				string[] sKeys = m_oPlugin.GetActiveDoc().GetNativeData("Attachs");

				if (sKeys != null)
				{
					//
					// Assumption: the count is a multiple of 9
					//
					for (int i = 0; i < sKeys.Length; i+=9)
					{
						// Each record is nine strings in the same order SaveSettings writes them.
						// If the count is not a multiple of nine, the index past the end throws;
						// records read so far stay in the list, and the rest are dropped.
						FileAttachment oFileAttach = (FileAttachment)listView.Items.Add(new FileAttachment());

						// Mode must be set before Path, because the Path setter reads Mode to
						// choose the displayed text.
						oFileAttach.Mode = (FileAttachmentMode)Int32.Parse(sKeys[i]);
						oFileAttach.Title = sKeys[i+1];
						oFileAttach.Path = sKeys[i+2];;
						// Coordinates are parsed with the same NFI format provider that
						// SaveSettings writes with, so the stored values do not depend on the
						// user's culture.
						oFileAttach.X = Double.Parse(sKeys[i+3], SDK.PushbuttonPub.NFI);
						oFileAttach.Y = Double.Parse(sKeys[i+4], SDK.PushbuttonPub.NFI);
						oFileAttach.Layout = sKeys[i+5];   // when sheet (PageName) is renamed, pbPlus calls OnNameChanged(oldName, newName) ;
						oFileAttach.Model = sKeys[i+6];
						oFileAttach.Configuration = sKeys[i+7];
						oFileAttach.Extension = sKeys[i+8];
					}
				}
			}
			catch (Exception ex)
			{
				SDK.PushbuttonPub.log.Err("Tab.SwFileAttachTab.LoadSettings()", null, ex);
			}
			ProcessSettings();
		}
		
		public void SaveSettings()
		{
			ArrayList oSettings = new ArrayList();
			
			try 
			{
				foreach(FileAttachment oFileAttach in listView.Items)
				{
					// The field order here must stay in step with the nine offsets in
					// LoadSettings.
					oSettings.Add(((int)oFileAttach.Mode).ToString());
					oSettings.Add(oFileAttach.Title);
					oSettings.Add(oFileAttach.Path);
					oSettings.Add(oFileAttach.X.ToString(SDK.PushbuttonPub.NFI));
					oSettings.Add(oFileAttach.Y.ToString(SDK.PushbuttonPub.NFI));
					oSettings.Add(oFileAttach.Layout);
					oSettings.Add(oFileAttach.Model);
					oSettings.Add(oFileAttach.Configuration);
					oSettings.Add(oFileAttach.Extension);
				}

				// If building the array fails, the document's stored list is left as it was. An
				// empty list stores an empty array.
				m_oPlugin.GetActiveDoc().SetNativeData("Attachs", (String[])oSettings.ToArray(typeof(string)));
			}
			catch (Exception ex)
			{
				SDK.PushbuttonPub.log.Err("Tab.SwFileAttachTab.SaveSettings()", null, ex);
			}
		}

		public override void OnAddPage(SDK.PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
		{
			try
			{
				string sFilename;
				double x;
				double y;
			
				foreach(FileAttachment oFileAttach in listView.Items)
				{
					// we've got one to print on this sheet		
					if (oFileAttach.Layout == pSheetName)
					{
						// Convert the point from meters to points
						x = oFileAttach.X * 2834.6456879999996;
						y = oFileAttach.Y * 2834.6456879999996;

						// TranslateCoordinates overwrites x and y in place with the page
						// coordinates passed to AddFileAttach.
						m_oPlugin.GetActiveDoc()
							.TranslateCoordinates(x, y, out x, out y);

						switch (oFileAttach.Mode)
						{
							case FileAttachmentMode.File:
								sFilename = oFileAttach.Path;
                                // A file that cannot be opened exclusively is copied to the temp
                                // folder first. The copy is queued in m_oDeleteList and removed in
                                // OnSaveAsEnd.
                                if (IsFileLocked(sFilename))
                                {
                                    sFilename = CopyFile(sFilename);
                                    if (sFilename != "")
                                        m_oDeleteList.Add(sFilename);
                                }

                                // An empty name means CopyFile failed, so this attachment is
                                // skipped on this page.
                                if (sFilename != "") 
									pPubDoc.AddFileAttach(0, x, y, sFilename, false);
								break;
							case FileAttachmentMode.Model:
								// An empty name from the export means nothing is attached for this
								// model.
								sFilename =  ( (BBInterface.SwPlugin) m_oPlugin).SaveAsByConfig(oFileAttach.Path, oFileAttach.Configuration, oFileAttach.Extension);
                                if (sFilename != "")
                                    pPubDoc.AddFileAttach(0, x, y, sFilename, false);
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				SDK.PushbuttonPub.log.Err("Tab.SwFileAttachTab.OnAddPage()", null, ex);
			}
		}
		
		public override void OnSaveAsEnd( string pFileName)
		{
			try
			{
				// A failing delete ends the loop. The finally block still clears the list, so
				// copies left behind are not retried.
				foreach (string sFilename in m_oDeleteList)
				{
					System.IO.File.Delete(sFilename);
				}
			}
			catch
			{
			}
			finally
			{
				if (m_oDeleteList != null)
				{
					m_oDeleteList.Clear();
				}
			}
		}

		public void ProcessSettings()
		{
			// Modify and Delete act on the selection, so they are enabled only while an item is
			// selected.
			if (listView.Items.Count == 0 || listView.SelectedItems.Count == 0)
			{
				buttonModify.Enabled = false;
				buttonDelete.Enabled = false;
			}
			else
			{
				buttonModify.Enabled = true;
				buttonDelete.Enabled = true;
			}
		}

		private void Add()
		{
            
            m_bModify = false;
            //
            // Create a temporary FileAttachment object so we can edit the settings.
            // When done I'll use it to create a new FileAttachment object and save it
            // correctly.
            //
            FileAttachment oFileAttach = new FileAttachment(m_oPlugin.GetActiveDoc().CurrentSheetName);

			// load type of last attachment (file / model)
			oFileAttach.Mode = (FileAttachmentMode)Int32.Parse(	SwFileAttachForm.GetGlobalSetting("FileAttachMode", "0" ) );
			// load file type if last attachment
			oFileAttach.Extension = SwFileAttachForm.GetGlobalSetting("FileAttachType", "");

			DialogResult dlgResult = ShowFileAttachForm( oFileAttach ) ;

			switch (dlgResult)
			{
				case DialogResult.OK:
					// The form's result is added, not oFileAttach.
					listView.Items.Add(m_oTempFileAttachment);
					ProcessSettings();
					break;
				case DialogResult.Retry:
					// User must select another point
					GetPoint();
					break;
			}
		}
		
		private void Replace(FileAttachment pFileAttach)
		{
			if (pFileAttach == null) return;

			//
			// Removing and then inserting *should* preserve any 
			// underlying selections made by the user.
			//
			listView.Items.RemoveAt(m_iIndex);
			listView.Items.Insert(m_iIndex, pFileAttach);
		}

		private void Modify()
		{
			if (listView.SelectedIndices.Count == 0) return ;
			
			// Replace uses this index both after OK here and later from OnGetPoint after a Retry.
			m_iIndex = listView.SelectedIndices[0];

			m_bModify = true ;
			
			// The dialog edits a copy, so a cancelled dialog leaves the listed item unchanged.
			FileAttachment oFileAttach = ((FileAttachment) listView.SelectedItems[0]).copy();
			
			DialogResult dlgResult = ShowFileAttachForm( oFileAttach ) ;
			
			switch (dlgResult)
			{
				case DialogResult.OK:
					Replace(m_oTempFileAttachment);
					break;
				case DialogResult.Retry:
					// User must select another point 
					GetPoint();
					break;
			}
		}

		private void Delete()
		{
			if (listView.SelectedIndices.Count == 0) return ;
			
			// MultiSelect is off, so at most one item is selected.
			listView.Items.RemoveAt(listView.SelectedIndices[0]);
			
			ProcessSettings();
		}

		private DialogResult ShowFileAttachForm( FileAttachment pFileAttach )
		{
			DialogResult dlgResult = DialogResult.None ;
			try
			{
				using SwFileAttachForm oForm = new SwFileAttachForm(pFileAttach, m_oFileTypes, m_oPlugin);
				dlgResult = oForm.ShowDialog( FindForm() ) ;   // modal = true

                // The edited FileAttachment becomes m_oTempFileAttachment; it is used by OnGetPoint and the preview.
                m_oTempFileAttachment = oForm.File;

			}
			catch (Exception ex)
			{
				SDK.PushbuttonPub.log.Err("Tab.SwFileAttachTab.ShowFileAttachForm()", null, ex);
			}

			return dlgResult ;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwFileAttachTab));
			this.groupBoxFileAttach = new System.Windows.Forms.GroupBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderX = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderY = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTab = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBoxFileAttach.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxFileAttach
			// 
			this.groupBoxFileAttach.AccessibleDescription = null;
			this.groupBoxFileAttach.AccessibleName = null;
			resources.ApplyResources(this.groupBoxFileAttach, "groupBoxFileAttach");
			this.groupBoxFileAttach.BackgroundImage = null;
			this.groupBoxFileAttach.Controls.Add(this.buttonDelete);
			this.groupBoxFileAttach.Controls.Add(this.buttonModify);
			this.groupBoxFileAttach.Controls.Add(this.buttonAdd);
			this.groupBoxFileAttach.Controls.Add(this.listView);
			this.groupBoxFileAttach.Font = null;
			this.groupBoxFileAttach.Name = "groupBoxFileAttach";
			this.groupBoxFileAttach.TabStop = false;
			// 
			// buttonDelete
			// 
			this.buttonDelete.AccessibleDescription = null;
			this.buttonDelete.AccessibleName = null;
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.BackgroundImage = null;
			this.buttonDelete.Font = null;
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonModify
			// 
			this.buttonModify.AccessibleDescription = null;
			this.buttonModify.AccessibleName = null;
			resources.ApplyResources(this.buttonModify, "buttonModify");
			this.buttonModify.BackgroundImage = null;
			this.buttonModify.Font = null;
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.AccessibleDescription = null;
			this.buttonAdd.AccessibleName = null;
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.BackgroundImage = null;
			this.buttonAdd.Font = null;
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// listView
			// 
			this.listView.AccessibleDescription = null;
			this.listView.AccessibleName = null;
			resources.ApplyResources(this.listView, "listView");
			this.listView.BackgroundImage = null;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeaderTitle,
																					   this.columnHeaderPath,
																					   this.columnHeaderX,
																					   this.columnHeaderY,
																					   this.columnHeaderTab});
			this.listView.Font = null;
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.StateImageList = this.imageList;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
			// 
			// columnHeaderTitle
			// 
			resources.ApplyResources(this.columnHeaderTitle, "columnHeaderTitle");
			// 
			// columnHeaderPath
			// 
			resources.ApplyResources(this.columnHeaderPath, "columnHeaderPath");
			// 
			// columnHeaderX
			// 
			resources.ApplyResources(this.columnHeaderX, "columnHeaderX");
			// 
			// columnHeaderY
			// 
			resources.ApplyResources(this.columnHeaderY, "columnHeaderY");
			// 
			// columnHeaderTab
			// 
			resources.ApplyResources(this.columnHeaderTab, "columnHeaderTab");
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			// 
			// SwFileAttachTab
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.groupBoxFileAttach);
			this.Name = "SwFileAttachTab";
			this.groupBoxFileAttach.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			Add();
		}

		private void buttonModify_Click(object sender, System.EventArgs e)
		{
			Modify();
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			Delete();
		}

		private void listView_DoubleClick(object sender, System.EventArgs e)
		{
			Modify();
		}

		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ProcessSettings();
		}
		/// <summary>
		/// Copy a file to the temporary folder. Returns the new path, or an empty string on failure.
		/// </summary>
		public static String CopyFile(String pFile)
		{
            try
            {
                // The subfolder is created first when it is missing. Two attachments with the same
                // file name share one temp path, so the later copy overwrites the earlier one.
                string tempFilePath = Path.GetTempPath() + @"Mirilix Software\" + Path.GetFileName(pFile);
                Directory.CreateDirectory(Path.GetDirectoryName(tempFilePath));
                File.Copy(pFile, tempFilePath, true);  // true: overwite file
                return tempFilePath;
            }
            catch (Exception)
            {

            }
            return "" ; 
		}

        /// <summary>
        /// Checks whether the file is locked or not
        /// </summary>
        /// <param name="pFile"></param>
        /// <returns></returns>
        public static bool IsFileLocked(String pFile)
        {
            // A missing file counts as not locked. Any open failure, including denied access,
            // counts as locked.
            if (File.Exists(pFile))
            {
                try
                {
                    FileStream fs = new FileStream(pFile, FileMode.Open, FileAccess.Read, FileShare.None);
                    fs.Close();
                }
                catch (Exception)
                {
                    return true;
                }
            }

            return false;
        }

		private void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				Delete();
			}
		}

        /// <summary>
        /// FileType just holds a caption and an extension for display and saving purposes
        /// </summary>
        internal class FileType
		{
			#region Attrinutes
		private string m_sCaption;
			private string m_sExtension;
			#endregion
 
			#region Constructor/Destructor
		public FileType(string pCaption, string pExtension)
			{
				m_sCaption = pCaption;
				m_sExtension = pExtension;
			}
			#endregion
 
			#region Properties
			/// <summary>
			/// The caption read-only attribute
			/// </summary>
			public string Caption
			{
				get {return m_sCaption;}
			}

			/// <summary>
			/// The extension read-only attribute
			/// </summary>
			public string Extension
			{
				get {return m_sExtension;}
			}
			#endregion
 
			#region Methods
            /// <summary>
            /// The ToString method for generating the caption of the object
            /// </summary>
            public override string ToString() 
			{
				return m_sCaption;
			}
			#endregion
		}

        /// <summary>
        /// The FileAttachment class inherits from ListViewItem and has the properties 
        /// necessary to generate the SolidWorks file attachment. 
        /// </summary>
        public class FileAttachment : ListViewItem
		{
			#region Attributes
		private FileAttachmentMode m_oMode;

			private string m_sTitle;
			private string m_sPath;
			private string m_sModel;
			private string m_sConfiguration;
			private string m_sExtension;
			private double m_dX;
			private double m_dY;
			private string m_sLayout;
			#endregion

			#region Constructor/Destructor
		public FileAttachment()
			{
				Init();
				m_sLayout = "";
				SubItems.Add(m_sLayout);
			}

			public FileAttachment(string pLayout)
			{
				Init();
				m_sLayout = pLayout;
				SubItems.Add(m_sLayout);
			}

			private void Init()
			{
				m_oMode = FileAttachmentMode.File;

				m_sTitle = "";
				m_sPath = "";
				m_sModel = "";
				m_sConfiguration = "";
				m_dX = 0;
				m_dY = 0;
 				m_sExtension = "";

				// The subitem order is Title (the item's own text, index 0), then Path 1, X 2 and
				// Y 3. The constructors add Layout as 4. The property setters index SubItems by
				// these positions, which match the column order.
				SubItems.Add(m_sPath);
				SubItems.Add(m_dX.ToString());
				SubItems.Add(m_dY.ToString());

				StateImageIndex = 0;
			}
			#endregion
 
			#region Properties
		public FileAttachmentMode Mode
			{
				get {return m_oMode;}
				set {m_oMode = value;}
			}

			public string Title
			{
				get {return m_sTitle;}
				set 
				{
					m_sTitle = value;
					SubItems[0].Text = m_sTitle;
				}
			}

			public string Path
			{
				get {return m_sPath;}
				set 
				{
					m_sPath = value;
					if (Mode == FileAttachmentMode.File)
					{
						// GetFullPath resolves a relative path against the current directory for
						// display only; m_sPath keeps the value as given.
						SubItems[1].Text = System.IO.Path.GetFullPath(m_sPath);
					}
					else
					{
						SubItems[1].Text = "(SolidWorks)";
					}
				}
			}

			public string Model
			{
				get {return m_sModel;}
				set {m_sModel = value;}
			}

			public string Configuration
			{
				get {return m_sConfiguration;}
				set {m_sConfiguration = value;}
			}

			public double X
			{
				get {return m_dX;}
				set 
				{
					// The displayed text uses the current culture; only the NFI form is persisted.
					SubItems[2].Text = value.ToString();
					m_dX = value;
				}
			}
				 	
			public double Y
			{
				get {return m_dY;}
				set 
				{
					SubItems[3].Text = value.ToString();
					m_dY = value;
				}
			}

			public string Layout
			{
				get {return m_sLayout;}
				set 
				{
					SubItems[4].Text = value;
					m_sLayout = value;
				}
			}

			public string Extension
			{
				get {return m_sExtension;}
				set {m_sExtension = value;}
			}
			#endregion
 
		 	///<summary>
			/// Return a hard copy of the object. Needed to create TemporaryFileAttachment inside SwFileAttachTab
			///</summary>
			public FileAttachment copy()
			{
				FileAttachment retVal = new FileAttachment(m_sLayout);
				// Mode is copied before Path so that the Path display text matches the copied
				// mode.
				retVal.Mode = m_oMode;
				retVal.Title = m_sTitle;
				retVal.X = m_dX;
				retVal.Y = m_dY;
				retVal.Path = m_sPath;
				retVal.Model = m_sModel;
				retVal.Configuration = m_sConfiguration;
				retVal.Extension = m_sExtension;

				return retVal;
			}
        }
	}
}
