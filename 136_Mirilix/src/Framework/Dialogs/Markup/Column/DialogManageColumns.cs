/*
 * Lets the user edit a document's user-defined columns and the display order and visibility of all
 * markup columns, then writes the edits back to the document. Two lists drive it.
 * listViewUserDefinedColumns holds BSIUserDefinedItemListItem rows edited in memory, with removed
 * rows kept in deletedItems. listViewColumns holds ColumnListItem rows whose order and check state
 * ColumnData hands to the caller. Most handlers end in UpdateFormStateUserDefinedColumns, which
 * refreshes button states and calculation-order warnings and keeps the display-order entries in
 * step with the user-defined list. Edits reach the document only through
 * UpdateDocumentUserDefinedColumns, which runs on OK, on export and when a template is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
	public partial class DialogManageColumns : Dialog
	{
		private GroupBox groupBoxColumns;

		private Button buttonModify;

		private Button buttonUserDefinedDelete;

		private Button buttonUserDefinedDown;

		private Button buttonUserDefinedUp;

		private Button buttonAdd;

		private ListView listViewUserDefinedColumns;

		private ColumnHeader columnHeaderName;

		private ColumnHeader columnHeaderType;

		private Button buttonClearDefaults;

		private Button buttonSetAsDefault;

		private GroupBox groupBoxColumnTemplate;

		private Label labelColumnTemplateHelp;

		private TabControl tabControl;

		private TabPage tabPageDisplayOrder;

		private GroupBox groupBoxManageDisplayOrder;

		private ListView listViewColumns;

		private Button buttonManageDown;

		private Button buttonManageUp;

		private Button buttonManageReset;

		private ColumnHeader columnHeaderManageName;

		private ColumnHeader columnHeaderManageType;

		private TabPage tabPageUserDefined;

		private DockTabMarkup dockTab;

		private Document pdfDoc;

		/// <summary>
		/// Rows removed from the user-defined list since it was last loaded.
		/// UpdateDocumentUserDefinedColumns deletes the Loaded ones from the document, and
		/// InitializeUserDefinedColumns empties the list.
		/// </summary>
		private List<BSIUserDefinedItemListItem> deletedItems;

		/// <summary>
		/// Set when a user-defined row is moved up or down, so IsDirty reports a reorder even
		/// though no row's Dirty flag changes.
		/// </summary>
		private bool isFormulaModified;

		/// <summary>
		/// While true, the selection handler shared by both lists skips its refresh. It is raised
		/// around the item removals in DeleteItem and UpdateFormStateUserDefinedColumns.
		/// </summary>
		private bool isItemRenamed;

		/// <summary>
		/// Every column type the dialog offers, searched by FindBSIColumnItemByType. Each entry's
		/// ToString gives its display label.
		/// </summary>
		internal static List<BSIColumnItemTypeItem> BSIColumnItemTypeList = new List<BSIColumnItemTypeItem>
		{
			new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Checkmark),
			new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Choice),
			new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Date),
			new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Formula),
			new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Number),
			new BSIColumnItemTypeItem(BSIColumnItem.BSIColumnItemType.Text)
		};

		private IContainer components;

		private Button buttonExport;

		private Button buttonImport;

		private ToolTip toolTip;

		/// <summary>
		/// Display-order rows in their current list order. Each row carries its key, built-in flag,
		/// display order and checkbox state.
		/// </summary>
		public List<DockTabMarkup.IColumnItem> ColumnData
		{
			get
			{
				List<DockTabMarkup.IColumnItem> list = new List<DockTabMarkup.IColumnItem>();
				for (int i = 0; i < this.listViewColumns.Items.Count; i++)
				{
					list.Add(this.listViewColumns.Items[i] as ColumnListItem);
				}
				return list;
			}
		}

		/// <summary>
		/// True when a row was deleted, a row was moved, or any remaining row was added or edited.
		/// Export uses it to warn before committing, and it helps gate the set-as-default button.
		/// </summary>
		private bool IsDirty
		{
			get
			{
				bool flag = this.deletedItems.Count > 0 || this.isFormulaModified;
				if (!flag)
				{
					for (int i = 0; i < this.listViewUserDefinedColumns.Items.Count; i++)
					{
						BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
						if (bSIUserDefinedItemListItem.Dirty)
						{
							flag = true;
							break;
						}
					}
				}
				return flag;
			}
		}

		/// <summary>
		/// The display list is loaded before the user-defined list so that the refresh at the end
		/// of InitializeUserDefinedColumns can reconcile the two.
		/// </summary>
		public DialogManageColumns(DockTabMarkup pDockTabMarkup, Document pDoc)
		{
			this.InitializeComponent();
			this.dockTab = pDockTabMarkup;
			this.pdfDoc = pDoc;
			this.deletedItems = new List<BSIUserDefinedItemListItem>();
			this.isItemRenamed = false;
			this.isFormulaModified = false;
			// Remote documents lose the user-defined tab, leaving only the display-order tab.
			if (pDoc.IsRemote)
			{
				this.tabControl.TabPages.Remove(this.tabPageUserDefined);
			}
			// Index 0 of this image list is the warning icon that
			// GetItemsWithWrongCalculationOrder puts on rows with a calculation-order problem.
			ImageList imageList = new ImageList();
			imageList.Images.Add(Resources.warning);
			this.listViewUserDefinedColumns.StateImageList = imageList;
			this.listViewUserDefinedColumns.ShowItemToolTips = true;
			this.LoadColumnSettings();
			this.InitializeUserDefinedColumns();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// At least one column must stay checked. Otherwise DialogResult is reset to None so
			// the dialog does not close with OK.
			bool anyVisible = false;
			foreach (ListViewItem item in this.listViewColumns.Items)
			{
				if (item.Checked)
				{
					anyVisible = true;
					break;
				}
			}
			if (!anyVisible)
			{
				base.DialogResult = System.Windows.Forms.DialogResult.None;
				Redline.Core.DoErrorMessage(Resources.ErrStrAtLeastOneColumnMustBeVisible);
			}
			else
			{
				// If a formula column uses a formula column placed after it, a yes/no warning is
				// shown, and answering No keeps the dialog open so the order can be fixed.
				List<BSIUserDefinedItemListItem> hasWrongRef = this.GetItemsWithWrongCalculationOrder();
				if (hasWrongRef.Count > 0)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrErrorCaptionColumnCalculationOrder, Resources.StrErrorColumnCalculationOrder, DialogQuestion.DialogQuestionEnum.Yes_No);
					dialogQuestion.Image = Dialog.DialogBoxImageEnu.Warning;
					DialogResult dialogResult = dialogQuestion.ShowDialog(this);
					if (dialogResult == System.Windows.Forms.DialogResult.No)
					{
						base.DialogResult = System.Windows.Forms.DialogResult.None;
						return;
					}
				}
				// The in-memory edits are written to the document only after both checks pass.
				this.UpdateDocumentUserDefinedColumns();
			}
		}

		/// <summary>
		/// A right click on a row that has a state image offers a menu entry that runs
		/// ResolveCalculationOrder for the list.
		/// </summary>
		private void listViewUserDefinedColumns_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				ListViewItem itemAt = this.listViewUserDefinedColumns.GetItemAt(e.X, e.Y);
				if (itemAt != null && itemAt.StateImageIndex >= 0)
				{
					ContextMenu contextMenu = new ContextMenu();
					MenuItem menuItem = new MenuItem(Resources.StrResolveCalculationOrder);
					menuItem.Tag = itemAt;
					menuItem.Click += new EventHandler(this.ResolveCalculationOrder);
					contextMenu.MenuItems.Add(menuItem);
					contextMenu.Show(this.listViewUserDefinedColumns, new System.Drawing.Point(e.X, e.Y));
				}
			}
		}

		/// <summary>
		/// Moves each flagged formula row below the latest formula column its expression names. The
		/// pass repeats as many times as there were flagged entries at the start, and the list is
		/// recomputed each time, because one move can change another row's position. Example: A(0)
		/// uses C, then B(1), then C(2), a formula. targetIndex becomes 2, A is removed so that B
		/// and C shift to 0 and 1, and A is inserted at 2, giving B, C, A.
		/// </summary>
		private void ResolveCalculationOrder(object sender, EventArgs e)
		{
			int wrongCount = this.GetItemsWithWrongCalculationOrder().Count;
			for (int i = 0; i < wrongCount; i++)
			{
				List<BSIUserDefinedItemListItem> itemsWithWrongCalculationOrder = this.GetItemsWithWrongCalculationOrder();
				foreach (BSIUserDefinedItemListItem current in itemsWithWrongCalculationOrder)
				{
					BSIColumnItemFormula bSIColumnItemFormula = current.BSIColumnItem as BSIColumnItemFormula;
					if (bSIColumnItemFormula != null)
					{
						int targetIndex = current.Index;
						ExpressionEvaluator expressionEvaluator = new ExpressionEvaluator();
						// Parsing yields the names the expression refers to. Only names that match
						// formula columns can move the target.
						expressionEvaluator.Parse(bSIColumnItemFormula.Expression, false);
						foreach (string current2 in expressionEvaluator.Variables)
						{
							// The loop ends with targetIndex as the highest index of a formula column
							// named by a variable. The item goes right after that column, which
							// moves up one place when the item is removed.
							for (int j = 0; j < this.listViewUserDefinedColumns.Items.Count; j++)
							{
								BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[j] as BSIUserDefinedItemListItem;
								if (bSIUserDefinedItemListItem != null && bSIUserDefinedItemListItem.Type == BSIColumnItem.BSIColumnItemType.Formula && bSIUserDefinedItemListItem.ItemName == current2 && bSIUserDefinedItemListItem.Index > targetIndex)
								{
									targetIndex = bSIUserDefinedItemListItem.Index;
								}
							}
						}
						// Nothing moves when no referenced formula column sits later than the row
						// itself.
						if (targetIndex > current.Index)
						{
							this.listViewUserDefinedColumns.Items.Remove(current);
							this.listViewUserDefinedColumns.Items.Insert(targetIndex, current);
						}
					}
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// A new column starts as an empty Text column. Passing null to
			// PopulateAvailableFormulaColumns offers every eligible user column as a formula
			// variable.
			DialogCustomColumn2 dialogCustomColumn = new DialogCustomColumn2("", BSIColumnItem.BSIColumnItemType.Text, new Dictionary<string, string>(), this.PopulateAvailableFormulaColumns(null));
			dialogCustomColumn.Text = Resources.StrAddColumn;
			if (dialogCustomColumn.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				// The new row is Added and Dirty and has no document item until
				// UpdateDocumentUserDefinedColumns adds it.
				this.listViewUserDefinedColumns.Items.Add(new BSIUserDefinedItemListItem(dialogCustomColumn.ColumnName, dialogCustomColumn.ColumnType, dialogCustomColumn.Data));
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		private void buttonModify_Click(object sender, EventArgs e)
		{
			this.ModifyItem();
		}

		private void listViewUserDefinedColumns_DoubleClick(object sender, EventArgs e)
		{
			this.ModifyItem();
		}

		/// <summary>
		/// Edits the selected row in DialogCustomColumn2, whose variable list leaves out the row's
		/// own name. On OK each setter marks the row Dirty. Any other result leaves the row
		/// unchanged.
		/// </summary>
		private void ModifyItem()
		{
			if (this.UserDefinedItemIsSelected())
			{
				BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.SelectedItems[0] as BSIUserDefinedItemListItem;
				DialogCustomColumn2 dialogCustomColumn = new DialogCustomColumn2(bSIUserDefinedItemListItem.ItemName, bSIUserDefinedItemListItem.Type, bSIUserDefinedItemListItem.Data, this.PopulateAvailableFormulaColumns(bSIUserDefinedItemListItem.ItemName));
				dialogCustomColumn.Text = Resources.StrModifyColumn;
				if (dialogCustomColumn.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					bSIUserDefinedItemListItem.ItemName = dialogCustomColumn.ColumnName;
					bSIUserDefinedItemListItem.Type = dialogCustomColumn.ColumnType;
					bSIUserDefinedItemListItem.Data = dialogCustomColumn.Data;
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		/// <summary>
		/// A move changes the DisplayOrder the row will get when written, so isFormulaModified is
		/// set to count as a pending change. Up does nothing on the first row.
		/// </summary>
		private void buttonUserDefinedUp_Click(object sender, EventArgs e)
		{
			if (this.UserDefinedItemIsSelected())
			{
				int index = this.listViewUserDefinedColumns.SelectedItems[0].Index;
				if (index > 0)
				{
					BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[index] as BSIUserDefinedItemListItem;
					this.listViewUserDefinedColumns.Items.Remove(bSIUserDefinedItemListItem);
					this.listViewUserDefinedColumns.Items.Insert(--index, bSIUserDefinedItemListItem);
					this.isFormulaModified = true;
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		/// <summary>
		/// Down does nothing on the last row. The move removes the row and inserts it again at
		/// index + 1.
		/// </summary>
		private void buttonUserDefinedDown_Click(object sender, EventArgs e)
		{
			if (this.UserDefinedItemIsSelected())
			{
				int index = this.listViewUserDefinedColumns.SelectedItems[0].Index;
				if (index < this.listViewUserDefinedColumns.Items.Count - 1)
				{
					BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[index] as BSIUserDefinedItemListItem;
					this.listViewUserDefinedColumns.Items.Remove(bSIUserDefinedItemListItem);
					this.listViewUserDefinedColumns.Items.Insert(++index, bSIUserDefinedItemListItem);
					this.isFormulaModified = true;
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		private void buttonUserDefinedDelete_Click(object sender, EventArgs e)
		{
			this.DeleteItem();
		}

		private void listViewUserDefinedColumns_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				this.DeleteItem();
			}
		}

		/// <summary>
		/// The row is removed with isItemRenamed raised, so any SelectedIndexChanged raised by the
		/// removal skips the refresh. The finally block resets the flag even if removal throws. The
		/// row is then queued in deletedItems for UpdateDocumentUserDefinedColumns.
		/// </summary>
		private void DeleteItem()
		{
			if (this.UserDefinedItemIsSelected())
			{
				BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.SelectedItems[0] as BSIUserDefinedItemListItem;
				try
				{
					this.isItemRenamed = true;
					this.listViewUserDefinedColumns.Items.Remove(bSIUserDefinedItemListItem);
				}
				finally
				{
					this.isItemRenamed = false;
				}
				this.deletedItems.Add(bSIUserDefinedItemListItem);
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		/// <summary>
		/// The designer attaches this handler to listViewColumns too, so a selection change in
		/// either list refreshes the button states.
		/// </summary>
		private void listViewUserDefinedColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!this.isItemRenamed)
			{
				this.UpdateFormStateUserDefinedColumns();
			}
		}

		private bool UserDefinedItemIsSelected()
		{
			return this.listViewUserDefinedColumns.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Imports column definitions from an XML file straight into the document inside a
		/// transaction, then reloads the list from the document. The reload drops any pending
		/// in-dialog edits and deletions. Any exception is reported rather than passed on.
		/// </summary>
		private void buttonImport_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = Resources.StrFilterXML;
				if (openFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrImportUserDefinedColumns, Resources.StrQuestionImportUserDefinedColumns, DialogQuestion.DialogQuestionEnum.Yes_No);
					if (dialogQuestion.ShowDialog(this) == System.Windows.Forms.DialogResult.Yes)
					{
						XmlDocument xmlDocument = new XmlDocument();
						// A null XmlResolver stops the loader from fetching external resources
						// that the file refers to.
						xmlDocument.XmlResolver = null;
						xmlDocument.PreserveWhitespace = true;
						xmlDocument.Load(openFileDialog.FileName);
						// The root element must be the same one buttonExport_Click writes.
						// Otherwise the file is rejected and the error message names it.
						XmlNode xmlNode = xmlDocument.SelectSingleNode("MirilixUserDefinedColumns");
						if (xmlNode == null)
						{
							Redline.Core.DoErrorMessage(string.Format(Resources.StrErrorInvalidUserDefinedColumns, Path.GetFileName(openFileDialog.FileName)));
						}
						else
						{
							try
							{
								this.pdfDoc.TransactionStart(Resources.StrImportUserDefinedColumns, DocTransRebuildEnum.Redraw, null);
								BSIColumns bSIColumns = this.pdfDoc.DocCatalog.BSIColumns;
								// A document without a column collection gets one created before
								// loading.
								if (bSIColumns == null)
								{
									bSIColumns = this.pdfDoc.DocCatalog.CreateBSIColumns();
								}
								bSIColumns.LoadFromXml(System.Xml.Linq.XElement.Parse(xmlNode.OuterXml));
							}
							finally
							{
								// TransactionEnd runs in finally, so a failed load still closes
								// the transaction.
								this.pdfDoc.TransactionEnd();
							}
							this.InitializeUserDefinedColumns();
						}
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Export writes what is in the document, so pending edits are first committed with
		/// UpdateDocumentUserDefinedColumns and the list is reloaded. When edits are pending the
		/// user is asked first, and declining cancels the export.
		/// </summary>
		private void buttonExport_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.IsDirty)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(Resources.StrExportUserDefinedColumns, Resources.StrQuestionExportUserDefinedColumns, DialogQuestion.DialogQuestionEnum.Yes_No);
					if (dialogQuestion.ShowDialog(this) != System.Windows.Forms.DialogResult.Yes)
					{
						return;
					}
				}
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = Resources.StrFilterXML;
				// The suggested file name is the localized custom-columns string plus .xml.
				saveFileDialog.FileName = Resources.StrCustomColumns + ".xml";
				if (saveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
				{
					this.UpdateDocumentUserDefinedColumns();
					this.InitializeUserDefinedColumns();
					BSIColumns bSIColumns = this.pdfDoc.DocCatalog.BSIColumns;
					FileStream w = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
					using XmlTextWriter xmlTextWriter = new XmlTextWriter(w, Encoding.UTF8);
					xmlTextWriter.Formatting = Formatting.Indented;
					xmlTextWriter.Indentation = 2;
					xmlTextWriter.WriteStartDocument();
					// SaveToXml's output is wrapped in the root element that buttonImport_Click
					// looks for.
					xmlTextWriter.WriteStartElement("MirilixUserDefinedColumns");
					bSIColumns.SaveToXml(xmlTextWriter);
					xmlTextWriter.WriteEndElement();
					xmlTextWriter.WriteEndDocument();
					xmlTextWriter.Close();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				Redline.Core.DoErrorMessage(ex.Message);
			}
		}

		/// <summary>
		/// Commits pending edits and reloads, then copies the document's columns into the
		/// Redline.Core.TempDocument catalog, creating its collection if there is none. The final
		/// refresh recomputes the template buttons.
		/// </summary>
		private void buttonSetAsDefault_Click(object sender, EventArgs e)
		{
			DialogResult dialogResult = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.StrApplyColumnTemplate, Resources.StrClickOKToApplyTheUserDefinedColumns, "BSIColumnsApplyTemplate");
			if (dialogResult == System.Windows.Forms.DialogResult.OK)
			{
				this.UpdateDocumentUserDefinedColumns();
				this.InitializeUserDefinedColumns();
				BSIColumns bSIColumns = this.pdfDoc.DocCatalog.BSIColumns;
				BSIColumns bSIColumns2 = Redline.Core.TempDocument.DocCatalog.BSIColumns;
				if (bSIColumns2 == null)
				{
					bSIColumns2 = Redline.Core.TempDocument.DocCatalog.CreateBSIColumns();
				}
				bSIColumns2.LoadFromExisting(bSIColumns);
				this.UpdateFormStateUserDefinedColumns();
			}
		}

		/// <summary>
		/// After confirmation, the TempDocument columns are cleared and the refresh recomputes the
		/// template buttons from whether that collection still exists.
		/// </summary>
		private void buttonClearDefaults_Click(object sender, EventArgs e)
		{
			DialogResult dialogResult = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Resources.StrClearColumnTemplate, Resources.StrClickOkToRevertBackToUsingOnlyTheStandardColumns, "BSIColumnsClearTemplate");
			if (dialogResult == System.Windows.Forms.DialogResult.OK)
			{
				Redline.Core.TempDocument.DocCatalog.ClearBSIColumns();
				this.UpdateFormStateUserDefinedColumns();
			}
		}

		/// <summary>
		/// Reorders the display list only. The new order reaches the caller through ColumnData, not
		/// through UpdateDocumentUserDefinedColumns.
		/// </summary>
		private void buttonManageUp_Click(object sender, EventArgs e)
		{
			if (this.ManageItemIsSelected())
			{
				int index = this.listViewColumns.SelectedItems[0].Index;
				if (index > 0)
				{
					ListViewItem listViewItem = this.listViewColumns.Items[index];
					this.listViewColumns.Items.Remove(listViewItem);
					this.listViewColumns.Items.Insert(--index, listViewItem);
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		private void buttonManageDown_Click(object sender, EventArgs e)
		{
			if (this.ManageItemIsSelected())
			{
				int index = this.listViewColumns.SelectedItems[0].Index;
				if (index < this.listViewColumns.Items.Count - 1)
				{
					ListViewItem listViewItem = this.listViewColumns.Items[index];
					this.listViewColumns.Items.Remove(listViewItem);
					this.listViewColumns.Items.Insert(++index, listViewItem);
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		/// <summary>
		/// After confirmation, the display list is rebuilt from the tab's default columns plus one
		/// visible entry per user-defined row, so earlier reordering and unchecking are lost.
		/// </summary>
		private void buttonManageReset_Click(object sender, EventArgs e)
		{
			DialogQuestion dialogQuestion = new DialogQuestion();
			dialogQuestion.SetupQuestion(Resources.StrResetColumnDisplayOrder, Resources.WarnStrResetColumnsBackToDefaultOrder, DialogQuestion.DialogQuestionEnum.Yes_No);
			dialogQuestion.Image = Dialog.DialogBoxImageEnu.Warning;
			if (dialogQuestion.ShowDialog(this) == System.Windows.Forms.DialogResult.Yes)
			{
				this.LoadDefaultColumnSettings();
			}
		}

		private void DialogManageColumns_Load(object sender, EventArgs e)
		{
			// Each set of buttons is laid out against its own list.
			FormsUtil.LayoutVerticalButtons(this.listViewUserDefinedColumns, new Button[]
			{
				this.buttonUserDefinedUp,
				this.buttonUserDefinedDown,
				this.buttonUserDefinedDelete
			});
			FormsUtil.LayoutVerticalButtons(this.listViewColumns, new Button[]
			{
				this.buttonManageUp,
				this.buttonManageDown
			});
			FormsUtil.LayoutListViewColumns(this.listViewUserDefinedColumns);
			FormsUtil.LayoutListViewColumns(this.listViewColumns);
		}

		/// <summary>
		/// Rebuilds the user-defined list from the document's columns in collection order, with
		/// each row Loaded and clean. deletedItems is cleared because its rows are no longer part
		/// of the reloaded list.
		/// </summary>
		private void InitializeUserDefinedColumns()
		{
			this.deletedItems.Clear();
			this.listViewUserDefinedColumns.Items.Clear();
			BSIColumns bSIColumns = this.pdfDoc.DocCatalog.BSIColumns;
			if (bSIColumns != null)
			{
				foreach (BSIColumnItem bSIColumnItem in bSIColumns)
				{
					BSIUserDefinedItemListItem value = new BSIUserDefinedItemListItem(bSIColumnItem);
					this.listViewUserDefinedColumns.Items.Add(value);
				}
			}
			this.UpdateFormStateUserDefinedColumns();
		}

		/// <summary>
		/// Fills the display list from the tab's current view columns, keeping their order and
		/// visibility.
		/// </summary>
		private void LoadColumnSettings()
		{
			this.listViewColumns.Items.Clear();
			List<TLColumn> list = this.dockTab.TLView.TLColumns;
			foreach (TLColumn current in list)
			{
				this.AddColumnItemFromTLColumn(current);
			}
		}

		private void LoadDefaultColumnSettings()
		{
			this.listViewColumns.Items.Clear();
			List<TLColumn> list = this.dockTab.DefaultColumns;
			foreach (TLColumn current in list)
			{
				this.AddColumnItemFromTLColumn(current);
			}
			// User-defined entries are appended in the order of the user-defined list, each with
			// DisplayOrder equal to its row index.
			for (int i = 0; i < this.listViewUserDefinedColumns.Items.Count; i++)
			{
				BSIUserDefinedItemListItem pItem = this.listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
				this.AddColumnItemFromBSIColumnItem(pItem, i);
			}
		}

		/// <summary>
		/// Recomputes button states, calculation-order warnings and the user-defined entries of the
		/// display list. Up and down are on only when the selected row can move: with 3 rows and
		/// index 2 selected, down is off. Set-as-default is on when no template exists, or when
		/// there are rows and pending changes.
		/// </summary>
		private void UpdateFormStateUserDefinedColumns()
		{
			bool hasUserDefinedSelection = this.UserDefinedItemIsSelected();
			int selectedIndex = -1;
			if (hasUserDefinedSelection)
			{
				selectedIndex = this.listViewUserDefinedColumns.SelectedItems[0].Index;
			}
			this.buttonUserDefinedDelete.Enabled = hasUserDefinedSelection;
			this.buttonModify.Enabled = hasUserDefinedSelection;
			this.buttonUserDefinedUp.Enabled = (hasUserDefinedSelection && selectedIndex > 0);
			this.buttonUserDefinedDown.Enabled = (hasUserDefinedSelection && selectedIndex < this.listViewUserDefinedColumns.Items.Count - 1);
			this.buttonClearDefaults.Enabled = (Redline.Core.TempDocument.DocCatalog.BSIColumns != null);
			this.buttonSetAsDefault.Enabled = (!this.buttonClearDefaults.Enabled || (this.listViewUserDefinedColumns.Items.Count > 0 && this.IsDirty));
			this.buttonExport.Enabled = (this.listViewUserDefinedColumns.Items.Count > 0);
			// Called for its side effect of refreshing the warning icons and tooltips. The
			// returned list is not needed here.
			this.GetItemsWithWrongCalculationOrder();
			bool hasManageSelection = this.ManageItemIsSelected();
			selectedIndex = -1;
			if (hasManageSelection)
			{
				selectedIndex = this.listViewColumns.SelectedItems[0].Index;
			}
			this.buttonManageUp.Enabled = (hasManageSelection && selectedIndex > 0);
			this.buttonManageDown.Enabled = (hasManageSelection && selectedIndex < this.listViewColumns.Items.Count - 1);
			// Walks the display list backwards so RemoveAt does not shift entries not yet visited.
			// A user-defined entry whose DisplayOrder is past the end of the user-defined list is
			// dropped, and the rest take the name of the row at that index. Example: with 3 rows,
			// deleting one leaves 2, so the entry with DisplayOrder 2 is removed and entries 0 and
			// 1 are renamed from rows 0 and 1.
			List<BSIUserDefinedItemListItem> list = new List<BSIUserDefinedItemListItem>();
			for (int i = this.listViewColumns.Items.Count - 1; i >= 0; i--)
			{
				ColumnListItem columnListItem = this.listViewColumns.Items[i] as ColumnListItem;
				if (!columnListItem.BuiltIn)
				{
					int displayOrder = columnListItem.DisplayOrder;
					if (displayOrder >= this.listViewUserDefinedColumns.Items.Count)
					{
						try
						{
							// isItemRenamed stops the shared selection handler from entering this
							// method again during the removal.
							this.isItemRenamed = true;
							this.listViewColumns.Items.RemoveAt(i);
						}
						finally
						{
							this.isItemRenamed = false;
						}
					}
					else
					{
						BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[displayOrder] as BSIUserDefinedItemListItem;
						columnListItem.Text = bSIUserDefinedItemListItem.Text;
						list.Add(bSIUserDefinedItemListItem);
					}
				}
			}
			// Rows from index list.Count upward get new entries at the end of the display list.
			// Example: adding a fourth row after three matched entries appends one entry with
			// DisplayOrder 3.
			if (list.Count < this.listViewUserDefinedColumns.Items.Count)
			{
				for (int j = list.Count; j < this.listViewUserDefinedColumns.Items.Count; j++)
				{
					BSIUserDefinedItemListItem pItem = this.listViewUserDefinedColumns.Items[j] as BSIUserDefinedItemListItem;
					this.AddColumnItemFromBSIColumnItem(pItem, j);
				}
			}
			// Focus goes to the list on whichever tab is showing.
			if (this.tabControl.SelectedTab == this.tabPageDisplayOrder)
			{
				this.listViewColumns.Focus();
				return;
			}
			this.listViewUserDefinedColumns.Focus();
		}

		/// <summary>
		/// Collects each formula row whose expression names a formula column placed after it. Every
		/// row's warning icon and tooltip are cleared first, so rows that no longer qualify lose
		/// them. A row is added once per matching later column, so it can appear more than once.
		/// </summary>
		private List<BSIUserDefinedItemListItem> GetItemsWithWrongCalculationOrder()
		{
			List<BSIUserDefinedItemListItem> list = new List<BSIUserDefinedItemListItem>();
			for (int i = 0; i < this.listViewUserDefinedColumns.Items.Count; i++)
			{
				BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
				bSIUserDefinedItemListItem.StateImageIndex = -1;
				bSIUserDefinedItemListItem.ToolTipText = "";
				if (bSIUserDefinedItemListItem != null && bSIUserDefinedItemListItem.Type == BSIColumnItem.BSIColumnItemType.Formula)
				{
					BSIColumnItemFormula bSIColumnItemFormula = bSIUserDefinedItemListItem.BSIColumnItem as BSIColumnItemFormula;
					if (bSIColumnItemFormula != null)
					{
						ExpressionEvaluator expressionEvaluator = new ExpressionEvaluator();
						expressionEvaluator.Parse(bSIColumnItemFormula.Expression, false);
						foreach (string current in expressionEvaluator.Variables)
						{
							for (int j = i + 1; j < this.listViewUserDefinedColumns.Items.Count; j++)
							{
								BSIUserDefinedItemListItem bSIUserDefinedItemListItem2 = this.listViewUserDefinedColumns.Items[j] as BSIUserDefinedItemListItem;
								if (bSIUserDefinedItemListItem2 != null && bSIUserDefinedItemListItem2.Type == BSIColumnItem.BSIColumnItemType.Formula && bSIUserDefinedItemListItem2.ItemName == current)
								{
									bSIUserDefinedItemListItem.StateImageIndex = 0;
									bSIUserDefinedItemListItem.ToolTipText = Resources.WarnTooltipColumnCalculationOrder;
									list.Add(bSIUserDefinedItemListItem);
								}
							}
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// View columns that are not TLColumnUserDefined count as built-in and get DisplayOrder -1.
		/// User-defined ones keep their own DisplayOrder.
		/// </summary>
		private void AddColumnItemFromTLColumn(TLColumn pTLColumn)
		{
			bool pBuiltIn = !(pTLColumn is TLColumnUserDefined);
			int pDisplayOrder = -1;
			if (!pBuiltIn)
			{
				pDisplayOrder = (pTLColumn as TLColumnUserDefined).DisplayOrder;
			}
			ColumnListItem columnListItem = new ColumnListItem(pTLColumn.Text, pTLColumn.SerializationKey, pTLColumn.DisplayType, pBuiltIn, pTLColumn.Visible, pDisplayOrder);
			this.listViewColumns.Items.Add(columnListItem);
		}

		/// <summary>
		/// The key and display type are derived from the row index, so they follow the row's
		/// position. The entry starts visible.
		/// </summary>
		private void AddColumnItemFromBSIColumnItem(BSIUserDefinedItemListItem pItem, int pIndex)
		{
			ColumnListItem value = new ColumnListItem(pItem.Text, TLColumnUserDefined.GetSerializationKey(pIndex), TLColumnUserDefined.GetDisplayType(pIndex), false, true, pIndex);
			this.listViewColumns.Items.Add(value);
		}

		/// <summary>
		/// Linear search of BSIColumnItemTypeList. It returns null for a type that is not in the
		/// list.
		/// </summary>
		internal static BSIColumnItemTypeItem FindBSIColumnItemByType(BSIColumnItem.BSIColumnItemType pType)
		{
			BSIColumnItemTypeItem result;
			foreach (BSIColumnItemTypeItem current in DialogManageColumns.BSIColumnItemTypeList)
			{
				if (current.Type == pType)
				{
					result = current;
					return result;
				}
			}
			result = null;
			return result;
		}

		/// <summary>
		/// Builds the names a formula may use: seven fixed measurement names, then every Choice,
		/// Formula or Number column except the one named pColumnName. With pColumnName null, as
		/// when adding a column, no user column is left out.
		/// </summary>
		internal List<string> PopulateAvailableFormulaColumns(string pColumnName)
		{
			List<string> list = new List<string>();
			list.Add("Measurement");
			list.Add("Length");
			list.Add("Area");
			list.Add("Wall Area");
			list.Add("Depth");
			list.Add("Volume");
			list.Add("Count");
			foreach (BSIUserDefinedItemListItem bSIUserDefinedItemListItem in this.listViewUserDefinedColumns.Items)
			{
				switch (bSIUserDefinedItemListItem.Type)
				{
				case BSIColumnItem.BSIColumnItemType.Choice:
				case BSIColumnItem.BSIColumnItemType.Formula:
				case BSIColumnItem.BSIColumnItemType.Number:
					if (bSIUserDefinedItemListItem.ItemName != pColumnName)
					{
						list.Add(bSIUserDefinedItemListItem.ItemName);
					}
					break;
				}
			}
			return list;
		}

		/// <summary>
		/// Commits the dialog's edits inside a batch that rebuilds the document. It deletes rows
		/// that came from the document, writes each row's data with DisplayOrder set to its
		/// position, adds new rows, sorts the collection and rebuilds every markup annotation on
		/// every page. Afterwards the changes are propagated to all documents.
		/// </summary>
		private void UpdateDocumentUserDefinedColumns()
		{
			try
			{
				Redline.Core.BatchAnnotationManager.Begin(this.pdfDoc, Resources.StrChangedCustomColumns, false, BatchAnnotationManager.BatchRebuildType.DocumentRebuild, null);
				BSIColumns bSIColumns = this.pdfDoc.DocCatalog.BSIColumns;
				// Rows that were added and then deleted in the dialog never reached the document,
				// so only Loaded rows are deleted.
				if (this.deletedItems.Count > 0 && bSIColumns != null)
				{
					foreach (BSIUserDefinedItemListItem current in this.deletedItems)
					{
						BSIColumnItemLoadStatus loadStatus = current.LoadStatus;
						if (loadStatus == BSIColumnItemLoadStatus.Loaded)
						{
							bSIColumns.Delete(current.BSIColumnItem);
						}
					}
				}
				int count = this.listViewUserDefinedColumns.Items.Count;
				if (bSIColumns == null)
				{
					// With no collection and no rows there is nothing to write. The early return
					// still ends the batch in finally but skips propagation.
					if (count == 0)
					{
						return;
					}
					bSIColumns = this.pdfDoc.DocCatalog.CreateBSIColumns();
				}
				for (int i = 0; i < this.listViewUserDefinedColumns.Items.Count; i++)
				{
					BSIUserDefinedItemListItem bSIUserDefinedItemListItem = this.listViewUserDefinedColumns.Items[i] as BSIUserDefinedItemListItem;
					Dictionary<string, string> data = bSIUserDefinedItemListItem.Data;
					// DisplayOrder is written into the row's own dictionary. For example, the row
					// at index 2 gets "2".
					data["DisplayOrder"] = i.ToString();
					switch (bSIUserDefinedItemListItem.LoadStatus)
					{
					case BSIColumnItemLoadStatus.Loaded:
						bSIColumns.SetData(bSIUserDefinedItemListItem.BSIColumnItem, data);
						break;
					case BSIColumnItemLoadStatus.Added:
						bSIColumns.Add(data);
						break;
					}
				}
				bSIColumns.SortColumnItems();
				// Each page's annotations are loaded, and every markup annotation is edited and
				// rebuilt so it reflects the new columns.
				foreach (Page page in this.pdfDoc.DocCatalog.Pages)
				{
					page.Annotations.Load(false);
					foreach (Annotation current2 in page.Annotations)
					{
						AnnotationMarkup annotationMarkup = current2 as AnnotationMarkup;
						if (annotationMarkup != null)
						{
							annotationMarkup.Edit();
							annotationMarkup.Rebuild();
						}
					}
				}
			}
			finally
			{
				// End runs in finally, so the batch is closed on error and on the early return.
				Redline.Core.BatchAnnotationManager.End(this.pdfDoc);
			}
			Redline.Core.PropagateColumnChangesToAllDocuments(this.pdfDoc);
		}

		private bool ManageItemIsSelected()
		{
			return this.listViewColumns.SelectedItems.Count > 0;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
