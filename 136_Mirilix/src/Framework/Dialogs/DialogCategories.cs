/*
 * Provides two modal dialogs built on the shared Dialog base: a drop-down picker that refuses OK
 * until an item is chosen, and a category template editor. The editor loads a template XML file
 * into a DataTable bound to a two-column grid and keeps a snapshot of the original categories. It
 * compares the table against that snapshot to enable Save and to prompt on close. Rows are
 * reordered by the arrow buttons or by drag and drop, and both go through SwapRows, which inserts
 * a copy and removes the original. The isModified flag gates the button-update handlers so they
 * ignore events raised during loading and mid-swap. Save, Save As and closing validate filters and
 * categories through PageSetUtilities before writing.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;

namespace Mirilix.Framework.Dialogs
{
	#region General Dialog

	#region Dialog Drop Down List

	public class DialogDropDownList : Dialog
	{
		#region Field Members

		private string m_sErrorMessage;

		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.Label labelPrompt;
		protected System.Windows.Forms.Label labelStatement;
		private System.Windows.Forms.ComboBox comboBox;

		#endregion // Field Members

		#region Constructor & Destructor

		/// <summary>
		/// Items are added between BeginUpdate and EndUpdate so the list redraws once, and the
		/// finally block ends the update even if enumerating pItems throws. The error message is
		/// kept for the OK handler.
		/// </summary>
		public DialogDropDownList(string pTitle, string pStatement, string pPrompt, string pErrorMessage, IEnumerable<object> pItems)
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();

			this.Text = pTitle;
			this.labelStatement.Text = pStatement;
			this.labelPrompt.Text = pPrompt;
			this.m_sErrorMessage = pErrorMessage;

			try
			{
				this.comboBox.BeginUpdate();
				foreach (var filter in pItems)
				{
					this.comboBox.Items.Add(filter);
				}
			}
			finally
			{
				this.comboBox.EndUpdate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion // Constructor

		#region Service Methods

		/// <summary>
		/// Returns null until the user picks an item, which is the case ButtonOK_GoClick rejects.
		/// </summary>
		public object SelectedItem
		{
			get
			{
				return comboBox.SelectedItem;
			}
		}

		#endregion // Service

		#region Handle Events

		/// <summary>
		/// Prevent closing the dialog with OK when nothing is selected
		/// </summary>
		private void ButtonOK_GoClick(object pSender, EventArgs pEventArgs)
		{
			if (comboBox.SelectedItem == null)
			{
				// Resetting DialogResult to None keeps the form open after this OK click so the
				// user can still choose an item.
				this.DialogResult = DialogResult.None;

				Redline.Core.DoErrorMessage(this.m_sErrorMessage);
			}
		}

		#endregion // Handle Events

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogDropDownList));
			this.labelPrompt = new System.Windows.Forms.Label();
			this.labelStatement = new System.Windows.Forms.Label();
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.ButtonOK_GoClick);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// labelPrompt
			// 
			resources.ApplyResources(this.labelPrompt, "labelPrompt");
			this.labelPrompt.Name = "labelPrompt";
			// 
			// labelStatement
			// 
			resources.ApplyResources(this.labelStatement, "labelStatement");
			this.labelStatement.Name = "labelStatement";
			// 
			// comboBox
			// 
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.FormattingEnabled = true;
			resources.ApplyResources(this.comboBox, "comboBox");
			this.comboBox.Name = "comboBox";
			// 
			// DialogDropDownList
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.comboBox);
			this.Controls.Add(this.labelPrompt);
			this.Controls.Add(this.labelStatement);
			this.Name = "DialogDropDownList";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.labelStatement, 0);
			this.Controls.SetChildIndex(this.labelPrompt, 0);
			this.Controls.SetChildIndex(this.comboBox, 0);
			this.ResumeLayout(false);
		}

		#endregion // Windows Form Designer generated code
	}

	#endregion // Dialog Drop Down List
	#endregion // General Dialog
}

namespace Mirilix.Framework.Tabs.PageSet
{
	#region Page Set Dialogs

	#region Dialog Categories

	public class DialogCategories : Mirilix.Framework.Dialogs.Dialog
	{
		#region Member Variables

		/// <summary>
		/// Drag threshold box centered on the mouse-down point. It is Rectangle.Empty when the
		/// press missed a row, which blocks a drag from starting.
		/// </summary>
		private Rectangle dragBoxFromMouseDown;
		/// <summary>
		/// Row under the mouse at press time, or -1. This is the row that a drag moves.
		/// </summary>
		private int rowIndexFromMouseDown;
		private int rowIndexOfItemUnderMouseToDrop;
		/// <summary>
		/// Grid client height captured at Load. ResizeDataGridView never makes the grid taller than
		/// this.
		/// </summary>
		private int previousHeight;
		/// <summary>
		/// Set when a drag leaves the grid and cleared on the next press. A drop is applied only
		/// while it is false.
		/// </summary>
		private bool isDragging;
		/// <summary>
		/// Gate for UpdateButtons and UpdateSaveButtonEnabled. It stays false until Load finishes
		/// and during the insert and remove inside SwapRows, so handlers fired by those changes
		/// return early.
		/// </summary>
		private bool isModified;
		private string templateFile;
		/// <summary>
		/// Template name used at Load to pick the file and the combo entry. The TemplateName setter
		/// changes it, so it must be set before the dialog loads.
		/// </summary>
		private string defaultTemplate = Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetCategoriesDefaultTemplate_Default;

		/// <summary>
		/// Set by the Cancel button so FormClosing skips validation and the save prompt.
		/// </summary>
		protected bool m_bCancel;
		/// <summary>
		/// Snapshot of the categories as last loaded or written. IsCategoriesModified compares the
		/// table with it.
		/// </summary>
		protected List<string> m_oOriginalCategories;

		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.DataGridView dataGridView;
		protected System.Windows.Forms.Label labelTemplate;
		protected System.Windows.Forms.ComboBox comboBoxTemplate;
		private System.Windows.Forms.Button buttonAddCategory;
		private System.Windows.Forms.Button buttonArrowUp;
		private System.Windows.Forms.Button buttonArrowDown;
		private System.Windows.Forms.Button buttonDeleteCategory;
		protected System.Windows.Forms.Button buttonSave;
		protected System.Windows.Forms.Button buttonSaveAs;
		protected System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Label labelDescription;

		#endregion // Member Variables

		#region Methods

		public DialogCategories()
		{
			this.rowIndexFromMouseDown = -1;
			this.rowIndexOfItemUnderMouseToDrop = -1;
			this.previousHeight = 0;
			this.isDragging = false;
			this.isModified = false;

			this.templateFile = string.Empty;
			this.m_bCancel = false;

			this.m_oOriginalCategories = null;

			this.InitializeComponent();
		}

		void dataGridView_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag begins only with the left button held and once the pointer leaves the
			// DragSize box set on mouse-down, so small movements during a click don't start one.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// If the mouse moves outside the rectangle, start the drag.
				if (dragBoxFromMouseDown != Rectangle.Empty &&
					!dragBoxFromMouseDown.Contains(e.X, e.Y))
				{

					// Proceed with the drag and drop, passing in the list item.
					DragDropEffects dropEffect = dataGridView.DoDragDrop(
					dataGridView.Rows[rowIndexFromMouseDown],
					DragDropEffects.Move);
				}
			}
		}

		void dataGridView_MouseDown(object sender, MouseEventArgs e)
		{
			this.isDragging = false;

			// Get the index of the item the mouse is below.
			rowIndexFromMouseDown = dataGridView.HitTest(e.X, e.Y).RowIndex;
			// With a 4 by 4 DragSize and a press at (100, 50), the box built below spans (98, 48)
			// to (102, 52).
			if (rowIndexFromMouseDown != -1)
			{
				// Remember the point where the mouse down occurred.
				// The DragSize indicates the size that the mouse can move
				// before a drag event should be started.
				Size dragSize = SystemInformation.DragSize;

				// Create a rectangle using the DragSize, with the mouse position being
				// at the center of the rectangle.
				dragBoxFromMouseDown =
					new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
			}
			else
			{
				dragBoxFromMouseDown = Rectangle.Empty;
			}
		}

		void dataGridView_DragOver(object sender, DragEventArgs e)
		{
			DataTable dataSource = (DataTable)this.dataGridView.DataSource;

			// Allows a move while the source index is below the row count; otherwise the effect
			// stays None and DragDrop performs no move.
			if (this.rowIndexFromMouseDown < dataSource.Rows.Count)
			{
				e.Effect = DragDropEffects.Move;
			}
		}

		void dataGridView_DragDrop(object sender, DragEventArgs e)
		{
			// The mouse locations are relative to the screen, so they must be
			// converted to client coordinates.
			Point clientPoint = dataGridView.PointToClient(new Point(e.X, e.Y));

			// Get the row index of the item the mouse is below.
			rowIndexOfItemUnderMouseToDrop =
				dataGridView.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

			// If the drag operation was a move then remove and insert the row.
			if (e.Effect == DragDropEffects.Move && this.isDragging == false)
			{
				DataGridViewRow dataGridViewRow = (DataGridViewRow)e.Data.GetData(
					typeof(DataGridViewRow));

				// Dropping outside any row gives -1, which SwapRows ignores. Because the target
				// index is passed directly, the dragged row lands just above the row under the
				// pointer, whether it moved up or down.
				this.SwapRows(rowIndexFromMouseDown, rowIndexOfItemUnderMouseToDrop);
			}
		}

		protected virtual void XMLToDataGridView()
		{
			// An empty data set gets a table from BuildEmptyDataSet, so Tables[0] exists for
			// binding and for the column setup in Load.
			DataSet lDataSet = PageSetUtilities.XmlFileToDataSet(this.templateFile);
			if (lDataSet.Tables.Count == 0)
			{
				PageSetUtilities.BuildEmptyDataSet(lDataSet);
			}
			this.dataGridView.DataSource = lDataSet.Tables[0];

			// Taken right after binding, so freshly loaded data never counts as modified.
			this.m_oOriginalCategories = PageSetUtilities.CategoriesToList(lDataSet.Tables[0]);
		}

		private void DialogCategories_Load(object pSender, EventArgs pEventArgs)
		{
			Mirilix.Utilities.GUI.Support.FormsUtil.LayoutVerticalButtons(this.dataGridView, new Button[] { this.buttonArrowUp, this.buttonArrowDown, this.buttonDeleteCategory, this.buttonAddCategory });

			// The file must be resolved and loaded before the column settings below, which assume
			// the bound table has at least two columns.
			this.templateFile = PageSetUtilities.GetTemplateFileName(this.defaultTemplate) + ".xml";

			XMLToDataGridView();

			PageSetUtilities.AddTemplatesToComboBox(this.comboBoxTemplate);
			this.comboBoxTemplate.SelectedItem = PageSetUtilities.GetDisplayTemplateName(this.defaultTemplate);

			// Set the sort mode as not sortable
			// If this function is not called, there will be images drawn on the column headers
			// and they will be copied to the customized new headerText

			this.dataGridView.Columns[0].FillWeight = 50;
			this.dataGridView.Columns[1].FillWeight = 50;

			this.dataGridView.Columns[0].HeaderText = Properties.Resources.StrCategory;
			this.dataGridView.Columns[1].HeaderText = Properties.Resources.StrFilter;

			this.dataGridView.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;
			this.dataGridView.Columns[1].SortMode = DataGridViewColumnSortMode.NotSortable;

			// Captured before the first resize, this height becomes the upper bound for every
			// later resize.
			this.previousHeight = this.dataGridView.ClientSize.Height;
			ResizeDataGridView();

			// Up starts disabled until a row is entered. isModified turns on only now, so RowEnter
			// and CellValueChanged raised during the setup above returned early.
			this.buttonArrowUp.Enabled = false;
			this.isModified = true;

			if (Mirilix.Utilities.LocalizationUtil.IsInternational)
			{
				// For localized layouts, Cancel is right-aligned with the grid and OK is placed to
				// its left, separated by the two buttons' facing margins.
				this.buttonCancel.Left = this.dataGridView.Right - this.buttonCancel.Width;
				this.buttonOK.Left = this.buttonCancel.Left - (this.buttonOK.Width + this.buttonOK.Margin.Right + this.buttonCancel.Margin.Left);

				int currentWidth = this.buttonCancel.PreferredSize.Width;
				// If the translated Cancel text needs more width, Cancel widens leftward. For
				// example, a preferred width of 90 against a width of 75 shifts it 15 pixels left,
				// and OK is placed again beside it.
				if (currentWidth > this.buttonCancel.Width)
				{
					var buttonXShift = currentWidth - this.buttonCancel.Width;
					this.buttonCancel.Width = currentWidth;
					this.buttonCancel.Left = this.buttonCancel.Left - buttonXShift;
					this.buttonOK.Left = this.buttonCancel.Left - (this.buttonOK.Width + this.buttonOK.Margin.Right + this.buttonCancel.Margin.Left);
				}

			}
		}

		private void dataGridView_DragLeave(object pSender, System.EventArgs pEventArgs)
		{
			this.isDragging = true;
		}

		private void buttonAdd_Click(object pSender, System.EventArgs pEventArgs)
		{
			// AddCategory reports whether a row was added, and only then are Save and the grid
			// height refreshed.
			bool lOk = PageSetUtilities.AddCategory((DataTable)this.dataGridView.DataSource);
			if (lOk)
			{
				this.UpdateSaveButtonEnabled();
				this.ResizeDataGridView();
			}
		}

		/// <summary>
		/// Moves the row at pRow1 so it sits before the row that was at pRow2, by inserting a copy
		/// at pRow2 and removing the original. A negative target, from a drop outside the rows or
		/// Up on the first row, does nothing.
		/// </summary>
		private void SwapRows(int pRow1, int pRow2)
		{
			if (pRow2 < 0)
			{
				return;
			}

			// isModified is off during the insert and remove so the update handlers skip the
			// intermediate state where the row exists twice.
			this.isModified = false;
			DataTable dataSource = (DataTable)this.dataGridView.DataSource;

			DataRow row1 = dataSource.Rows[pRow1];
			DataRow row2 = dataSource.NewRow();
			row2.ItemArray = row1.ItemArray;

			dataSource.Rows.InsertAt(row2, pRow2);
			dataSource.Rows.Remove(row1);

			// Removing the original shifts later rows up by one, so a downward move ends at pRow2
			// - 1. Moving row 1 with pRow2 = 3 inserts at 3, removes row 1, and leaves the copy at
			// 2.
			int index = (pRow2 <= pRow1) ? pRow2 : pRow2 - 1;
			this.dataGridView.Rows[index].Selected = true;
			this.isModified = true;

			this.UpdateButtons();
			this.UpdateSaveButtonEnabled();
		}

		private void buttonUp_Click(object pSender, System.EventArgs pEventArgs)
		{
			// Target Index - 1 puts the copy before the row above. On the first row the target is
			// -1 and nothing happens.
			SwapRows(this.dataGridView.SelectedRows[0].Index, this.dataGridView.SelectedRows[0].Index - 1);
		}

		private void buttonDown_Click(object pSender, System.EventArgs pEventArgs)
		{
			// Index + 2 is needed because SwapRows places the row before the target and then
			// removes the original. From row 2, inserting at 4 and removing row 2 leaves it at 3.
			// UpdateButtons disables Down on the last row.
			SwapRows(this.dataGridView.SelectedRows[0].Index, this.dataGridView.SelectedRows[0].Index + 2);
		}

		private void buttonDelete_Click(object pSender, System.EventArgs pEventArgs)
		{
			// Nothing to delete on an empty grid; otherwise the code reads the first selected row.
			if (this.dataGridView.Rows.Count < 1)
			{
				return;
			}

			DataTable dataTable = (DataTable)this.dataGridView.DataSource;
			int index = this.dataGridView.SelectedRows[0].Index;
			DataRow row = dataTable.Rows[this.dataGridView.SelectedRows[0].Index];
			dataTable.Rows.Remove(row);

			// When the last row was removed, selection moves to the new last row. Deleting row 4
			// of 5 leaves index 4 equal to the count of 4, so row 3 is selected. Deleting the only
			// row selects nothing.
			if (index == dataTable.Rows.Count)
			{
				if (index > 0)
				{
					this.dataGridView.Rows[index - 1].Selected = true;
				}
			}

			this.UpdateSaveButtonEnabled();
			this.ResizeDataGridView();
		}

		private void dataGridView_RowEnter(object pSender, DataGridViewCellEventArgs pEventArgs)
		{
			this.UpdateButtons();
		}

		/// <summary>
		/// Makes every row as tall as the header and sizes the grid to fit the header, all rows and
		/// 2 pixels. It then drops whole rows until the height fits within previousHeight.
		/// </summary>
		private void ResizeDataGridView()
		{
			Size size = this.dataGridView.ClientSize;

			foreach (DataGridViewRow row in this.dataGridView.Rows)
			{
				row.Height = this.dataGridView.ColumnHeadersHeight;
			}

			int height = this.dataGridView.Rows.Count * this.dataGridView.ColumnHeadersHeight;
			height += this.dataGridView.ColumnHeadersHeight;

			height += +2;

			// With a 21-pixel header, 12 rows and previousHeight 200, the height is 13 × 21 + 2 =
			// 275, reduced by 21 four times to 191.
			while (height > this.previousHeight)
			{
				height -= this.dataGridView.ColumnHeadersHeight;
			}

			size.Height = height;
			this.dataGridView.ClientSize = size;
		}

		private void buttonSave_Click(object pSender, System.EventArgs pEventArgs)
		{
			// Both validations must pass before writing. Save then stays disabled until an edit
			// makes the table differ from the new snapshot.
			if (this.ValidateFilters() == false)
			{
				return;
			}

			if (this.ValidateCategories() == false)
			{
				return;
			}

			this.WriteCategoryTemplate();
			this.buttonSave.Enabled = false;
		}

		private void buttonSaveAs_Click(object pSender, System.EventArgs pEventArgs)
		{
			if (!this.ValidateCategories())
			{
				return;
			}

			if (!this.ValidateFilters())
			{
				return;
			}

			// The dialog opens in the preferences Categories folder. On OK, the chosen file
			// becomes the current template file.
			SaveFileDialog lSaveFileDialog = new SaveFileDialog();
			lSaveFileDialog.Filter = Properties.Resources.StrXmlFilter;
			lSaveFileDialog.InitialDirectory = System.IO.Path.Combine(Mirilix.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "Categories");
			lSaveFileDialog.FilterIndex = 0;
			lSaveFileDialog.RestoreDirectory = true;

			if (lSaveFileDialog.ShowDialog() == DialogResult.OK)
			{
				this.templateFile = lSaveFileDialog.FileName;
				this.WriteCategoryTemplate();

				// The combo is cleared before refilling. The new template is then selected by the
				// display name made from its file name without extension.
				this.comboBoxTemplate.Items.Clear();

				PageSetUtilities.AddTemplatesToComboBox(this.comboBoxTemplate);

				string lNewSelectedFile = System.IO.Path.GetFileNameWithoutExtension(this.templateFile);
				string lTempNewSelectedFile = PageSetUtilities.GetDisplayTemplateName(lNewSelectedFile);

				this.comboBoxTemplate.SelectedItem = lTempNewSelectedFile;

				this.buttonSave.Enabled = false;
			}
		}

		private void WriteCategoryTemplate()
		{
			DataTable dataTable = (DataTable)this.dataGridView.DataSource;

			// Writes an XML declaration, a raw categories processing instruction, then the table's
			// XML. The snapshot is reset afterwards, so IsCategoriesModified reports false right
			// after writing.
			XmlTextWriter writer = new XmlTextWriter(this.templateFile, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;

			writer.WriteStartDocument();
			writer.WriteRaw("\r\n<?categories version=\"1\"?>");
			dataTable.WriteXml(writer);
			writer.Close();

			m_oOriginalCategories = PageSetUtilities.CategoriesToList((DataTable)this.dataGridView.DataSource);
		}

		protected bool IsCategoriesModified()
		{
			return PageSetUtilities.IsCategoriesModified((DataTable)this.dataGridView.DataSource, m_oOriginalCategories);
		}

		private void buttonImport_Click(object pSender, System.EventArgs pEventArgs)
		{
			OpenFileDialog lSaveFileDialog = new OpenFileDialog();
			lSaveFileDialog.Filter = Properties.Resources.StrXmlFilter;
			lSaveFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			lSaveFileDialog.FilterIndex = 0;
			lSaveFileDialog.Multiselect = true;
			lSaveFileDialog.CheckFileExists = true;

			if (lSaveFileDialog.ShowDialog() == DialogResult.OK)
			{
				foreach (string file in lSaveFileDialog.FileNames)
				{
					AddTemplateFile(file);
				}
				PageSetUtilities.AddTemplatesToComboBox(this.comboBoxTemplate);
			}
		}

		private void AddTemplateFile(string pImportFileLocation)
		{
			// Each import is copied into the preferences Categories folder under its own file
			// name. File.Copy without overwrite throws if that name already exists there.
			string lDestinationFolder = Path.Combine(Mirilix.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "Categories");
			string lSourceFile = Path.GetFileName(pImportFileLocation);
			lDestinationFolder = Path.Combine(lDestinationFolder, lSourceFile);

			File.Copy(pImportFileLocation, lDestinationFolder);
		}

		private void comboBoxTemplate_SelectionChangeCommitted(object pSender, EventArgs pEventArgs)
		{
			// The combo holds display names. GetTemplateName maps back to the template name, .xml
			// is appended, and GetTemplateFileName resolves the path before the grid is reloaded.
			string file = (string)this.comboBoxTemplate.SelectedItem;
			file = Mirilix.Framework.Tabs.PageSet.PageSetUtilities.GetTemplateName(file) + ".xml";
			this.templateFile = PageSetUtilities.GetTemplateFileName(file);
			this.XMLToDataGridView();
			this.ResizeDataGridView();
		}

		private void UpdateButtons()
		{
			// Skipped while isModified is off or nothing is selected. Up needs a row above and
			// Down a row below, so with 5 rows, selecting row 4 disables Down.
			if (this.isModified == false || this.dataGridView.SelectedRows.Count < 1)
			{
				return;
			}

			this.buttonArrowUp.Enabled = this.dataGridView.SelectedRows[0].Index > 0;
			this.buttonArrowDown.Enabled = this.dataGridView.SelectedRows[0].Index < this.dataGridView.RowCount - 1;
		}

		private void UpdateSaveButtonEnabled()
		{
			// Save is enabled only when the table differs from the snapshot.
			if (this.isModified == false || this.dataGridView.SelectedRows.Count < 1) return;

			this.buttonSave.Enabled = IsCategoriesModified();
		}

		private void dataGridView_CellValueChanged(object pSender, DataGridViewCellEventArgs pEventArgs)
		{
			UpdateSaveButtonEnabled();
		}

		private void DataGridViewRow_UserDeletedRow(object pSender, DataGridViewRowEventArgs dgve)
		{
			UpdateSaveButtonEnabled();
		}

		private void DataGridViewRow_UserAddedRow(object pSender, DataGridViewRowEventArgs dgve)
		{
			UpdateSaveButtonEnabled();
		}

		private void DialogCategories_FormClosing(object pSender, FormClosingEventArgs pEventArgs)
		{
			// Closing through Cancel or with no changes skips validation. Otherwise a failed
			// category or filter check keeps the dialog open, and the save prompt runs only if
			// neither check failed.
			if (IsCategoriesModified() && !m_bCancel)
			{
				if (ValidateCategories() == false)
				{
					pEventArgs.Cancel = true;
				}
				if (ValidateFilters() == false)
				{
					pEventArgs.Cancel = true;
				}
			}

			if(!pEventArgs.Cancel)
				DoFormClosing(pEventArgs);

		}

		/// <summary>
		/// OK writes the template and lets the form close. Cancel sets Cancel, so the dialog stays
		/// open with its edits.
		/// </summary>
		protected virtual void DoFormClosing(FormClosingEventArgs pEventArgs)
		{
			if (IsCategoriesModified() && !m_bCancel)
			{
				DialogResult result = MessageBox.Show(Mirilix.Properties.Resources.StrSaveCategoryTemplate, Mirilix.Properties.Resources.StrSaveChanges, MessageBoxButtons.OKCancel);

				if (result == DialogResult.OK)
				{
					this.WriteCategoryTemplate();
				}
				else
				{
					pEventArgs.Cancel = true;
				}
			}
		}

		private void buttonCancel_Click(object pSender, EventArgs pEventArgs)
		{
			this.m_bCancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion // Methods

		#region Properties

		/// <summary>
		/// The getter returns the current combo selection, while the setter only changes the
		/// template used at the next Load, so the two can differ.
		/// </summary>
		public string TemplateName
		{
			get
			{
				return (string) this.comboBoxTemplate.SelectedItem;
			}
			set
			{
				this.defaultTemplate = value;
			}
		}

		#endregion // Properties

		#region Validation Methods

		private bool ValidateFilters()
		{
			DataTable dataTable = (DataTable)this.dataGridView.DataSource;
			
			return Mirilix.Framework.Tabs.PageSet.PageSetUtilities.ValidateFilters(dataTable);
		}

		private bool ValidateCategories()
		{
			DataTable dataTable = (DataTable)this.dataGridView.DataSource;

			return Mirilix.Framework.Tabs.PageSet.PageSetUtilities.ValidateCategories(dataTable);
		}

		#endregion // Validation Methods

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCategories));
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.labelTemplate = new System.Windows.Forms.Label();
			this.comboBoxTemplate = new System.Windows.Forms.ComboBox();
			this.buttonAddCategory = new System.Windows.Forms.Button();
			this.buttonArrowUp = new System.Windows.Forms.Button();
			this.buttonArrowDown = new System.Windows.Forms.Button();
			this.buttonDeleteCategory = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonSaveAs = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.labelDescription = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// dataGridView
			// 
			this.dataGridView.AllowDrop = true;
			this.dataGridView.AllowUserToAddRows = false;
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.MultiSelect = false;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowHeadersVisible = false;
			this.dataGridView.RowTemplate.Height = 21;
			this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
			this.dataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_RowEnter);
			this.dataGridView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.DataGridViewRow_UserAddedRow);
			this.dataGridView.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.DataGridViewRow_UserDeletedRow);
			this.dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridView_DragDrop);
			this.dataGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.dataGridView_DragOver);
			this.dataGridView.DragLeave += new System.EventHandler(this.dataGridView_DragLeave);
			this.dataGridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView_MouseDown);
			this.dataGridView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dataGridView_MouseMove);
			// 
			// labelTemplate
			// 
			resources.ApplyResources(this.labelTemplate, "labelTemplate");
			this.labelTemplate.Name = "labelTemplate";
			// 
			// comboBoxTemplate
			// 
			this.comboBoxTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTemplate.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTemplate, "comboBoxTemplate");
			this.comboBoxTemplate.Name = "comboBoxTemplate";
			this.comboBoxTemplate.SelectionChangeCommitted += new System.EventHandler(this.comboBoxTemplate_SelectionChangeCommitted);
			// 
			// buttonAddCategory
			// 
			this.buttonAddCategory.Image = global::Mirilix.Properties.Resources.plus;
			resources.ApplyResources(this.buttonAddCategory, "buttonAddCategory");
			this.buttonAddCategory.Name = "buttonAddCategory";
			this.buttonAddCategory.UseVisualStyleBackColor = true;
			this.buttonAddCategory.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonArrowUp
			// 
			this.buttonArrowUp.Image = global::Mirilix.Properties.Resources.up;
			resources.ApplyResources(this.buttonArrowUp, "buttonUp");
			this.buttonArrowUp.Name = "buttonUp";
			this.buttonArrowUp.UseVisualStyleBackColor = true;
			this.buttonArrowUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonArrowDown
			// 
			this.buttonArrowDown.Image = global::Mirilix.Properties.Resources.down;
			resources.ApplyResources(this.buttonArrowDown, "buttonDown");
			this.buttonArrowDown.Name = "buttonDown";
			this.buttonArrowDown.UseVisualStyleBackColor = true;
			this.buttonArrowDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonDeleteCategory
			// 
			this.buttonDeleteCategory.Image = global::Mirilix.Properties.Resources.delete;
			resources.ApplyResources(this.buttonDeleteCategory, "buttonDelete");
			this.buttonDeleteCategory.Name = "buttonDelete";
			this.buttonDeleteCategory.UseVisualStyleBackColor = true;
			this.buttonDeleteCategory.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonSave
			// 
			resources.ApplyResources(this.buttonSave, "buttonSave");
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonSaveAs
			// 
			resources.ApplyResources(this.buttonSaveAs, "buttonSaveAs");
			this.buttonSaveAs.Name = "buttonSaveAs";
			this.buttonSaveAs.UseVisualStyleBackColor = true;
			this.buttonSaveAs.Click += new System.EventHandler(this.buttonSaveAs_Click);
			// 
			// buttonImport
			// 
			resources.ApplyResources(this.buttonImport, "buttonImport");
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.UseVisualStyleBackColor = true;
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// labelDescription
			// 
			resources.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			// 
			// DialogCategories
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelDescription);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonSaveAs);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonDeleteCategory);
			this.Controls.Add(this.buttonArrowDown);
			this.Controls.Add(this.buttonArrowUp);
			this.Controls.Add(this.buttonAddCategory);
			this.Controls.Add(this.comboBoxTemplate);
			this.Controls.Add(this.labelTemplate);
			this.Controls.Add(this.dataGridView);
			this.Name = "DialogCategories";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogCategories_FormClosing);
			this.Load += new System.EventHandler(this.DialogCategories_Load);
			this.Controls.SetChildIndex(this.dataGridView, 0);
			this.Controls.SetChildIndex(this.labelTemplate, 0);
			this.Controls.SetChildIndex(this.comboBoxTemplate, 0);
			this.Controls.SetChildIndex(this.buttonAddCategory, 0);
			this.Controls.SetChildIndex(this.buttonArrowUp, 0);
			this.Controls.SetChildIndex(this.buttonArrowDown, 0);
			this.Controls.SetChildIndex(this.buttonDeleteCategory, 0);
			this.Controls.SetChildIndex(this.buttonSave, 0);
			this.Controls.SetChildIndex(this.buttonSaveAs, 0);
			this.Controls.SetChildIndex(this.buttonImport, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.labelDescription, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion // Windows Form Designer generated code
	}

	#endregion // Dialog Categories

	#endregion // Page Set Dialogs
}
