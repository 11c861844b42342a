/*
 * Runs a tab that lists text stamps, stores them in the active document's native data and places
 * them on pages as they are added. Add, Modify and OnGetPoint open FormAddTextStamp through
 * ShowAddTextStampForm, which copies the form's stamp and preview values into the tab's fields. A
 * Retry result calls GetPoint, and the picked point comes back through OnGetPoint, which reopens
 * the form and then appends or replaces the row. m_oStamps holds the listed stamps deduplicated by
 * value and is what SaveSettings writes, while OnAddPage reads the list view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using SelviDex;
using SelviDex.GUI;
using Mirilix.Tab.Properties;
using Mirilix.Windows.Utilities;

namespace Mirilix.Tab
{
	public class TextStampExTab : ATabin
	{
		private GroupBox groupBoxTextStamps;
		private Button buttonDelete;
		private Button buttonModify;
		private Button buttonAdd;
		private ListView listView;
		private ColumnHeader columnHeaderName;
		private ColumnHeader columnHeaderPath;
		private ColumnHeader columnHeaderX;
		private ColumnHeader columnHeaderY;
		private ColumnHeader columnHeaderTab;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private Bitmap m_oPreviewBitmap;
		private Point m_oPreviewHotSpot;
		private double m_dPreviewBitmapScale;
		/// <summary>
		/// Stamp returned by the last closed form, whatever its result; Add and OnGetPoint read it
		/// after the dialog closes.
		/// </summary>
		private TextStampItem m_oTempTextStampItem;
		/// <summary>
		/// True while a Modify started the dialog, so OnGetPoint replaces the row at m_iIndex
		/// instead of appending.
		/// </summary>
		private bool m_bModify;
		HashSet<TextStampItem> m_oStamps;
		private ImageList imageList;
		/// <summary>
		/// Row index saved by Modify and used by Replace, also when the edit finishes through
		/// OnGetPoint.
		/// </summary>
		private int m_iIndex;

		/// <summary>
		/// Lets a missing file for an "All" stamp be reported once; OnAddPage clears it and the
		/// save-as callbacks set it again.
		/// </summary>
		private bool m_bShowError;
		/// <summary>
		/// Copy of the form's OldStamp, which OnGetPoint passes to Replace to take the replaced
		/// stamp out of m_oStamps.
		/// </summary>
		private TextStampItem m_oOldTextStampItem;

		/// <summary>
		/// Null when no stamp is being edited or its layout equals the plural "all" descriptor for
		/// the plugin's page descriptor; otherwise the stamp's layout.
		/// </summary>
		public override string LayoutName
		{
			get
			{
				string allLayout = LocalizationUtil.GetPluralAllDescriptor(m_oPlugin.PageDescriptor);
				if (m_oTempTextStampItem == null)
				{
					return null;
				}

				if (m_oTempTextStampItem.Layout == allLayout)
				{
					return null;
				}

				return m_oTempTextStampItem.Layout;
			}
		}

		public override Point PreviewHotSpot { get { return m_oPreviewHotSpot; } }
		public override Bitmap PreviewBitmap { get { return m_oPreviewBitmap; } }
		public override bool ScalePreviewBitmap { get { return true; } }
		public override double PreviewBitmapScale { get { return m_dPreviewBitmapScale; } }	

		public TextStampExTab()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			m_oPreviewHotSpot = new Point(0, 0);
			m_bModify = false;
			HelpContextID = 45;
			m_bShowError = true;

			// With this comparer the set holds one entry per distinct set of stamp values.
			m_oStamps = new HashSet<TextStampItem>(new TextStampItemComparer());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Windows Forms Designer support. Do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextStampExTab));
			this.groupBoxTextStamps = new System.Windows.Forms.GroupBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderX = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderY = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderTab = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBoxTextStamps.SuspendLayout();
			this.SuspendLayout();
            // 
            // groupBoxTextStamps
            // 
            this.groupBoxTextStamps.AccessibleDescription = null;
            this.groupBoxTextStamps.AccessibleName = null;
            resources.ApplyResources(this.groupBoxTextStamps, "groupBoxTextStamps");
            this.groupBoxTextStamps.BackgroundImage = null;
            this.groupBoxTextStamps.Controls.Add(this.buttonDelete);
            this.groupBoxTextStamps.Controls.Add(this.buttonModify);
            this.groupBoxTextStamps.Controls.Add(this.buttonAdd);
            this.groupBoxTextStamps.Controls.Add(this.listView);
            this.groupBoxTextStamps.Font = null;
            this.groupBoxTextStamps.Name = "groupBoxTextStamps";
            this.groupBoxTextStamps.TabStop = false;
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
            this.columnHeaderName,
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
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            // 
            // columnHeaderName
            // 
            resources.ApplyResources(this.columnHeaderName, "columnHeaderName");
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
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList.Images.SetKeyName(0, "");
            // 
            // TextStampExTab
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxTextStamps);
            this.Name = "TextStampExTab";
            this.groupBoxTextStamps.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion

		#region ATabin Overrides

		public override void OnGetPoint(double x, double y)
		{
			if (m_oTempTextStampItem != null)
			{
				try
				{
					// In "m" units the picked point is divided by the same factor OnAddPage
					// multiplies by, so X and Y are stored in the default unit.
					if (m_oPlugin.DefaultUnit() == "m")
					{
						m_oTempTextStampItem.X = x / 2834.6456879999996;
						m_oTempTextStampItem.Y = y / 2834.6456879999996;
					}
					else
					{
						m_oTempTextStampItem.X = x;
						m_oTempTextStampItem.Y = y;
					}

					switch (ShowAddTextStampForm(m_oTempTextStampItem))
					{
						case DialogResult.OK:
							if (m_bModify)
							{
								// m_oOldTextStampItem comes from the form's OldStamp, so the
								// replaced stamp leaves m_oStamps by value.
								Replace(m_oOldTextStampItem,  m_oTempTextStampItem);
							}
							else
							{
								listView.Items.Add(m_oTempTextStampItem);
								m_oStamps.Add(m_oTempTextStampItem);
							}
							ProcessSettings();
							break;
						case DialogResult.Retry:
							// Another pick; the next OnGetPoint reopens the form, so picking can
							// repeat until the form returns something other than Retry.
							GetPoint();
							break;
					}
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err("Tab.TextStampExTab.OnGetPoint()", null, e);
				}
			}
		}

		public override void OnOk(object sender, EventArgs e)
		{
			SaveSettings();
		}

		public override void OnSaveAsBegin(string pFileName)
		{
			m_bShowError = true;
		}

		public override void OnSaveAsEnd(string pFileName)
		{
			m_bShowError = true;
		}

		public override void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets = null)
		{
			try
			{
				foreach (TextStampItem item in listView.Items)
				{
					// Unless prefixSheets is true, the layout is compared without its sheet
					// prefix; stamps whose layout is "All" match every page.
					string sheetName = prefixSheets == true ? item.Layout : RemoveSheetPrefix(item.Layout);
					if (sheetName == pSheetName || sheetName == "All")
					{
						// A stamp whose file is missing is skipped; pSilent only suppresses the
						// message.
						if (!File.Exists(item.Path))
						{
							if (pSilent == false)
							{
								// An "All" stamp's missing file is reported only while
								// m_bShowError is true, and the flag is then cleared, so later
								// pages don't repeat it until a save-as callback sets it again;
								// named-sheet stamps are reported every time.
								if (m_bShowError || item.Layout != "All")
								{
									string strMsg = string.Format(Resources.TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT, item.Path);
									PushbuttonPub.MsgBox(Handle, strMsg);
								}
							}

							if (item.Layout == "All")
							{
								m_bShowError = false;
							}

							continue;
						}

						double x;
						double y;
						if (!pPubDoc.HasDistilleryDoc)
						{
							// Without a distillery document the point is scaled in "m" units and
							// then mapped by the active native document.
							ANativeDoc sdkDoc = m_oPlugin.GetActiveDoc();
							double point_x;
							double point_y;
							if (m_oPlugin.DefaultUnit() == "m")
							{
								point_x = item.X * 2834.6456879999996;
								point_y = item.Y * 2834.6456879999996;
							}
							else
							{
								point_x = item.X;
								point_y = item.Y;
							}

							sdkDoc.TranslateCoordinates(point_x, point_y, out x, out y);
						}
						else
						{
							// Example: X = 0.1 in "m" units gives 0.1 × 72 × 39.370079 ≈ 283.46;
							// in other units X = 2 gives 144.
							x = item.X * 72.0 * (m_oPlugin.DefaultUnit() == "m" ? 39.370079 : 1.0);
							y = item.Y * 72.0 * (m_oPlugin.DefaultUnit() == "m" ? 39.370079 : 1.0);
						}

						if (!pPubDoc.HasDistilleryDoc)
						{
							// Opacity and scale are percentages, so 50 becomes 0.5 and 100 becomes
							// 1.0.
							pPubDoc.AddBrxStamp2(item.Path, 0, (float)x, (float)y, (float)(item.Opacity / 100f), (BlendModeEnum)item.BlendMode, (float)item.Rotation, (float)(item.Scale / 100f));
						}
						else
						{
							// The stamp by sheet name goes to the distillery document (PubDoc.AddBrxStamp2 takes a page
							// number and drops stamps while a distillery document is set).
							pPubDoc.DistilleryDocs.PrimaryDocument.DoAddStamp(item.Path, pSheetName, (float)x, (float)y, (float)(item.Opacity / 100f), (int)(BlendModeEnum)item.BlendMode, (float)item.Rotation, (float)(item.Scale / 100f));
						}
					}
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.TextStampExTab.OnAddPage()", null, e);
			}
		}

		public string RemoveSheetPrefix(string name)
		{
			// Replace removes every occurrence of the prefix, not only a leading one: the prefix
			// followed by "A1" yields "A1".
			string prefix = Resources.vtDrawingSheet + ": ";
			return name.Replace(prefix, "");
		}

		public override void LoadSettings()
		{
			// An empty path makes LoadSettingsFromFile read from the active document rather than
			// from a file.
			LoadSettingsFromFile(string.Empty);
		}

		public override void LoadSettingsFromFile(string pathName)
		{
			// Both collections are cleared first, so a missing document or an unreadable store
			// leaves an empty list.
			m_oStamps.Clear();
			listView.Items.Clear();
			try
			{
				ANativeDoc da = m_oPlugin.GetActiveDoc();
				string[] data;
				if (string.IsNullOrEmpty(pathName))
				{
					data = da == null ? null : da.GetNativeData("StampsEx");
				}
				else
				{
					data = da == null ? null : da.GetNativeDataFromFile("StampsEx", pathName);
				}
				if (data != null)
				{
					// Each stamp is nine strings in the order SaveSettings writes them; X and Y
					// are parsed with PushbuttonPub.NFI, the integers with the current culture.
					for (int i = 0; i < data.Length; i += 9)
					{
						// The row is added before its values are parsed; an exception ends the
						// loop and is logged, and the rows added so far remain.
						TextStampItem oTextStampItem = (TextStampItem)listView.Items.Add(new TextStampItem());
						oTextStampItem.Name = data[i];
						oTextStampItem.Path = data[i + 1];
						oTextStampItem.X = Double.Parse(data[i + 2], PushbuttonPub.NFI);
						oTextStampItem.Y = Double.Parse(data[i + 3], PushbuttonPub.NFI);
						oTextStampItem.Layout = data[i + 4];
						oTextStampItem.Rotation = Int32.Parse(data[i + 5]);
						oTextStampItem.BlendMode = Int32.Parse(data[i + 6]);
						oTextStampItem.Opacity = Int32.Parse(data[i + 7]);
						oTextStampItem.Scale = Int32.Parse(data[i + 8]);
						m_oStamps.Add(oTextStampItem);
					}
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.TextStampExTab.LoadSettings()", null, e);
			}
			// Runs even after a failure so the buttons match the reloaded list.
			ProcessSettings();
		}

		public override void SaveSettings()
		{
			ArrayList alSave = new ArrayList();
			try
			{
				// Iterates the set, so value-equal stamps are written once; a null active document
				// throws and is logged.
				foreach (TextStampItem oTextStampItem in m_oStamps)
				{
					alSave.Add(oTextStampItem.Name);
					alSave.Add(oTextStampItem.Path);
					alSave.Add(oTextStampItem.X.ToString(PushbuttonPub.NFI));
					alSave.Add(oTextStampItem.Y.ToString(PushbuttonPub.NFI));
					alSave.Add(oTextStampItem.Layout);
					alSave.Add(oTextStampItem.Rotation.ToString());
					alSave.Add(oTextStampItem.BlendMode.ToString());
					alSave.Add(oTextStampItem.Opacity.ToString());
					alSave.Add(oTextStampItem.Scale.ToString());
				}

				m_oPlugin.GetActiveDoc().SetNativeData("StampsEx", (string[])alSave.ToArray(typeof(System.String)));
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err("Tab.TextStampExTab.SaveSettings()", null, e);
			}
		}
		#endregion

		#region Local Methods

		public void ProcessSettings()
		{
			// Modify and Delete are enabled only when a row is selected.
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

		/// <summary>
		/// Swaps the row at m_iIndex for pStampItem and removes old from the set by value, so old
		/// may be a copy of the listed stamp. Nothing changes when the form returned no stamp.
		/// </summary>
		private void Replace(TextStampItem old, TextStampItem pStampItem)
		{
			if (pStampItem != null)
			{
				listView.Items.RemoveAt(m_iIndex);
				listView.Items.Insert(m_iIndex, pStampItem);
				if (old != null)
				{
					m_oStamps.Remove(old);
				}
				m_oStamps.Add(pStampItem);
			}
		}

		private void Add()
		{
			m_bModify = false;
			// The new stamp starts with the current sheet as its layout, and m_bModify false makes
			// a later OnGetPoint append it.
			switch (ShowAddTextStampForm(new TextStampItem(m_oPlugin.GetActiveDoc().CurrentSheetName)))
			{
				case DialogResult.OK:
					listView.Items.Add(m_oTempTextStampItem);
					ProcessSettings();
					m_oStamps.Add(m_oTempTextStampItem);
					break;
				case DialogResult.Retry:
					GetPoint();
					break;
				case DialogResult.Cancel:
					break;
				case DialogResult.Abort:
					break;
			}

		}

		private void Modify()
		{
			if (listView.SelectedIndices.Count == 0)
			{
				return;
			}

			m_iIndex = listView.SelectedIndices[0];
			m_bModify = true;
			// The form edits a copy so the listed row is untouched on Cancel; the second copy
			// keeps the values from before editing, which Replace uses to find the old stamp in
			// the set.
			TextStampItem originalTextStampItem = ((TextStampItem)listView.SelectedItems[0]).copy();
			TextStampItem oldTextStampItem = originalTextStampItem.copy();
			switch (ShowAddTextStampForm(originalTextStampItem))
			{
				case DialogResult.OK:
					Replace(oldTextStampItem, m_oTempTextStampItem);
					break;
				case DialogResult.Retry:
					GetPoint();
					break;
				case DialogResult.Cancel:
					break;
				case DialogResult.Abort:
					break;
			}
		}

		private void Delete()
		{
			if (listView.SelectedIndices.Count == 0)
			{
				return;
			}

			// The set entry is removed by value before the row is removed.
			m_oStamps.Remove((TextStampItem)listView.SelectedItems[0]);
			listView.Items.RemoveAt(listView.SelectedIndices[0]);
			ProcessSettings();

		}

		private DialogResult ShowAddTextStampForm(TextStampItem pStampItem)
		{
			DialogResult eResult = DialogResult.None;

			try
			{
				// The form receives the existing stamps along with the stamp to edit.
				FormAddTextStamp fTextStamps = new FormAddTextStamp(pStampItem, m_oPlugin, m_oUnits, m_oStamps);
			fTextStamps.StampPreviewer.KeepAnnotAlive = true;
			
			// Results are read before CloseStamp and Dispose; on any exception the result stays
			// None, which Add and Modify treat as no change.
			eResult = fTextStamps.ShowDialog(this);
			// m_oOldTextStampItem is updated only when the form reports an old stamp; otherwise it
			// keeps its previous value.
			if(fTextStamps.OldStamp != null)
			{
				m_oOldTextStampItem = fTextStamps.OldStamp.copy();
			}
			m_oTempTextStampItem = fTextStamps.Stamp;
			m_oPreviewBitmap = fTextStamps.PreviewBitmap;
			m_oPreviewHotSpot = fTextStamps.HotSpot;
			m_dPreviewBitmapScale = fTextStamps.PreviewBitmapScale;
			fTextStamps.StampPreviewer.CloseStamp();
			fTextStamps.Dispose();
			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("Tab.TextStampExTab.ShowAddTextStampForm()", null, e);
			}

			return eResult;
		}
		#endregion

		#region EventHandler
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			Add();
		}

		private void buttonModify_Click(object sender, EventArgs e)
		{
			Modify();
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			Delete();
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			ProcessSettings();
		}

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			Modify();
		}

		private void listView_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the Delete key triggers an action.
			if (e.KeyCode == Keys.Delete)
			{
				Delete();
			}
		}
		#endregion
	}
}
