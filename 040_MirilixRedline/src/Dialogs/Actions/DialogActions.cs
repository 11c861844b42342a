/*
 * Shows a modal dialog that creates or edits a link action of a PDF document: open a hyperlink,
 * launch a file, jump to a page at a chosen scale, or show a rectangle of a page. GetAction builds
 * the dialog, which SetDocument prefills from an existing action, and shows it in a loop. The
 * select-destination button closes it with Retry so the user can draw a rectangle in the main
 * window; SetGetRectangle then stores the page and rectangle, and the same dialog is shown again.
 * On OK, OnOKClick edits the existing action in place when its kind still matches the checked
 * option, or else creates a new one in the original document and deletes the old one. The target
 * document field decides between local, remote and embedded go-to actions.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using Mirilix.Utilities;

namespace Mirilix.Redline.Dialogs.Actions
{
	public class DialogActions : Dialog
	{
		/// <summary>
		/// For a new action, no page or rectangle is chosen yet, so the status label shows the
		/// prompt to select a destination.
		/// </summary>
		public DialogActions(Redline pRedline, DradeZa.Document pDoc)
		{
			//
			// Required for Windows Form Designer support
			//
			m_oRedline = pRedline;
			// InitializeComponent hooks the change handlers, so the controls must exist before the
			// combo boxes below are filled and their change events fire.
			InitializeComponent();

			m_oOriginalDoc = pDoc;
			m_oDocument = null;
			m_oAction = null;
			m_oRectangle = RectangleF.Empty;
			m_nPageIndex = cn_nNoPageSelected;
			m_bIsUserPlace = true;
			m_bWithinSelectedItemsChanged = false;
			m_sErrorMessage = null;

			// m_bWithinSelectedItemsChanged is still false here, so selecting the first scale
			// fires OnJumpToPageChanged and checks the jump-to-page option; a new action therefore
			// starts as a jump to a page at Fit Page.
			FillPageScaleComboBox();
			FillDocumentComboBox();
			// Sets the page spinner range from the original document's page count before any page
			// number is assigned to it.
			SetGetRectangleStatusLabel();
		}

		/// <summary>
		/// For an existing action, m_oRectangle and m_nPageIndex keep their default field values
		/// unless SetDocument reads a rectangle destination from the action.
		/// </summary>
		public DialogActions(Redline pRedline, DradeZa.Document pDoc, DradeZa.Actions.AAction pAction)
		{
			//
			// Required for Windows Form Designer support
			//
			m_oRedline = pRedline;
			InitializeComponent();

			m_oOriginalDoc = pDoc;
			m_oDocument = null;
			m_oAction = pAction;
			m_bIsUserPlace = true;
			m_bWithinSelectedItemsChanged = false;
			m_sErrorMessage = null;

			FillPageScaleComboBox();
			FillDocumentComboBox();
			SetGetRectangleStatusLabel();
			// Runs last, so the combo boxes it selects from are already filled and the page
			// spinner already has a range.
			SetDocument();
		}

		/// <summary>
		/// Fills the page scale combo box.
		/// </summary>
		private void FillPageScaleComboBox()
		{
			m_oPageScaleComboBox.Items.Clear();
			m_oPageScaleComboBox.Items.Add(new ScaleItem(ScaleItemEnum.FitPage));
			m_oPageScaleComboBox.Items.Add(new ScaleItem(ScaleItemEnum.ActualSize));
			m_oPageScaleComboBox.Items.Add(new ScaleItem(ScaleItemEnum.FitWidth));
			m_oPageScaleComboBox.Items.Add(new ScaleItem(ScaleItemEnum.InheritZoom));
			// Index 0 is FitPage, the first item added above, so the default scale fits the whole
			// page.
			m_oPageScaleComboBox.SelectedIndex = cn_nFitPageScaleIndex;
		}

		/// <summary>
		/// Fills the document combo box.
		/// </summary>
		private void FillDocumentComboBox()
		{
			m_oDocComboBox.Items.Clear();

			DocumentItem oActiveDocItem = null;
			// Adds one item per document open in the application and preselects the one wrapping
			// the original document; if none matches, SelectedItem is set to null.
			foreach (DradeZa.Document doc in m_oRedline.Documents)
			{
				DocumentItem oDocItem = new DocumentItem(doc);
				m_oDocComboBox.Items.Add(oDocItem);
				if (doc == m_oOriginalDoc)
					oActiveDocItem = oDocItem;
			}
			m_oDocComboBox.SelectedItem = oActiveDocItem;
		}

		/// <summary>
		/// Selects the combo item whose Scale equals pScale; if no item matches, the current
		/// selection is left as it was.
		/// </summary>
		private void SelectPageScaleItem(ScaleItemEnum pScale)
		{
			foreach (ScaleItem scaleItem in m_oPageScaleComboBox.Items)
			{
				if (scaleItem.Scale == pScale)
				{
					m_oPageScaleComboBox.SelectedItem = scaleItem;
					break;
				}
			}
		}

		/// <summary>
		/// Inits the dialog with the current action if there is one.
		/// </summary>
		private void SetDocument()
		{
			try
			{
				// The flag stays raised for the whole method so OnJumpToPageChanged and
				// OnDocumentChanged ignore the selections made here; the finally block lowers it
				// even if reading the action throws.
				m_bWithinSelectedItemsChanged = true;
				bool bGoodActionSet = false;

				if (m_oAction != null)
				{
					// Each recognised action kind checks one option and fills its controls;
					// bGoodActionSet records whether the action could be shown at all.
					if (m_oAction is DradeZa.Actions.ActionURI)
					{			
						m_oHyperlinkRadioButton.Checked = true;
						m_oHyperlinkTextBox.Text = (m_oAction as DradeZa.Actions.ActionURI).URI;
						bGoodActionSet = true;
					}
					else if (m_oAction is DradeZa.Actions.ActionLaunch)
					{
						m_oOpenFileRadioButton.Checked = true;
						string sShortPath, sExtendedPath;
						(m_oAction as DradeZa.Actions.ActionLaunch).GetPath(out sShortPath, out sExtendedPath);
						m_oFilePathTextBox.Text = sShortPath;
						// Examples: "..\a.pdf" checks the box and "C:\a.pdf" clears it. The box is
						// set after the text, so when its state changes OnFilePathChanged rewrites
						// the text through GetPath.
						m_oRelativePathCheckBox.Checked = IsPathRelative(sShortPath);
						bGoodActionSet = true;
					}
					else if (m_oAction is DradeZa.Actions.ActionGoTo)
					{
						DradeZa.Actions.ActionGoTo oGoToAction = m_oAction as DradeZa.Actions.ActionGoTo;
						DradeZa.Actions.Destination oDest = oGoToAction.Destination;
						if (oDest != null)
						{
							// The mapping mirrors SetPageDestination: FIT is Fit Page, FITH and
							// FITBH are Fit Width, XYZ is Actual Size or Inherit Zoom, and FITR is
							// a snapshot rectangle.
							switch (oDest.DesintationType)
							{
								case DradeZa.Actions.Destination.DestinationTypeEnu.FIT:
									m_oJumpToPageRadioButton.Checked = true;

									// Get page number
									m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);

									// Get page scale
									SelectPageScaleItem(ScaleItemEnum.FitPage);
									
									bGoodActionSet = true;
									break;

								case DradeZa.Actions.Destination.DestinationTypeEnu.FITR:
									m_oSnapshotViewRadioButton.Checked = true;

									// A destination without a page falls back to the first page,
									// index 0.
									if (oDest.Page != null)
										m_nPageIndex = oDest.Page.Index;
									else
										m_nPageIndex = 0;

									float[] pfParams = oGoToAction.Destination.Params;
									// Only a four-value parameter list gives a rectangle;
									// otherwise m_oRectangle keeps its earlier value.
									if (pfParams.Length == 4)
									{
										float fLeft = pfParams[0];
										float fTop = pfParams[1];
										float fRight = pfParams[2];
										float fBottom = pfParams[3];
										m_oRectangle = RectangleF.FromLTRB(fLeft, fBottom, fRight, fTop);
									}
									// Refreshes the status text and spinner range now that a page
									// and rectangle may be known.
									SetGetRectangleStatusLabel();
									bGoodActionSet = true;
									break;

								case DradeZa.Actions.Destination.DestinationTypeEnu.FITH:
								case DradeZa.Actions.Destination.DestinationTypeEnu.FITBH:
									m_oJumpToPageRadioButton.Checked = true;
									m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);
									SelectPageScaleItem(ScaleItemEnum.FitWidth);
									bGoodActionSet = true;
									break;

								case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
								{
									float[] pfArray = oDest.Params;
									float fLeft = pfArray[0];
									float fBottom = pfArray[1];
									float gfZoom = pfArray[2];

									// An XYZ destination matches a scale this dialog can produce
									// only when its point equals the crop box's left-bottom corner
									// (compared with PDFUtil.CompareFloat). Zoom 1 maps to Actual
									// Size and zoom 0 to Inherit Zoom; any other point or zoom
									// leaves bGoodActionSet false.
									if (oDest.Page != null)
									{
										RectangleF destPageRect = oDest.Page.CropBox;
										if (PDF.Util.PDFUtil.CompareFloat(fLeft, destPageRect.Left) &&
											PDF.Util.PDFUtil.CompareFloat(fBottom, destPageRect.Bottom))
										{
											if (PDF.Util.PDFUtil.CompareFloat(gfZoom, 1.0f))
											{
												m_oJumpToPageRadioButton.Checked = true;
												m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);
												SelectPageScaleItem(ScaleItemEnum.ActualSize);
												bGoodActionSet = true;
											}
											else if (PDF.Util.PDFUtil.CompareFloat(gfZoom, 0.0f))
											{
												m_oJumpToPageRadioButton.Checked = true;
												m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);
												SelectPageScaleItem(ScaleItemEnum.InheritZoom);
												bGoodActionSet = true;
											}
										}
									}
									break;
								}
							}
						}
					}
					else if (m_oAction is DradeZa.Actions.ActionGoToR)
					{
						DradeZa.Actions.ActionGoToR oGoToRAction = m_oAction as DradeZa.Actions.ActionGoToR;

						// For a remote go-to, the stored file path sets the relative-path box, and
						// the target file is loaded into m_oDocument.
						string sFilePath = oGoToRAction.RemoteFileName;
						m_oRelativePathCheckBox.Checked = IsPathRelative(sFilePath);

						if (oGoToRAction.TryLoadRemoteDocument(out m_oDocument))
						{
							DocumentItem openDoc = null;
							// The loaded document is used only if it is one of the documents
							// listed in the combo box, compared by reference.
							foreach (DocumentItem item in m_oDocComboBox.Items)
							{
								if (item.Document == m_oDocument)
								{
									openDoc = item;
									break;
								}
							}

							if (openDoc != null)
							{
								DradeZa.Actions.Destination oDest = oGoToRAction.RemoteDestination;
								if (oDest != null)
								{
									m_oDocument = openDoc.Document;
									m_oDocComboBox.SelectedItem = openDoc;

									switch (oDest.DesintationType)
									{
										case DradeZa.Actions.Destination.DestinationTypeEnu.FIT:
											// The constructor set the spinner maximum from the
											// original document, so it is raised to the remote
											// document's page count before Value is assigned.
											// NumericUpDown throws when Value exceeds Maximum.
											m_oPageNumUpDown.Maximum = m_oDocument.DocCatalog.Pages.Count;
											m_oJumpToPageRadioButton.Checked = true;
											m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);

											SelectPageScaleItem(ScaleItemEnum.FitPage);
									
											bGoodActionSet = true;
											break;

										case DradeZa.Actions.Destination.DestinationTypeEnu.FITR:							
											m_oSnapshotViewRadioButton.Checked = true;

											if (oDest.Page != null)
												m_nPageIndex = oDest.Page.Index;
											else
												m_nPageIndex = 0;

											float[] fValues = oDest.Params;
											if (fValues.Length == 4)
											{
												float fLeft = fValues[0];
												float fBottom = fValues[1];
												float fRight = fValues[2];
												float fTop = fValues[3];
												m_oRectangle = RectangleF.FromLTRB(fLeft, fTop, fRight, fBottom);
											}

											SetGetRectangleStatusLabel();

											bGoodActionSet = true;
											break;

										case DradeZa.Actions.Destination.DestinationTypeEnu.FITH:
										case DradeZa.Actions.Destination.DestinationTypeEnu.FITBH:
											m_oPageNumUpDown.Maximum = m_oDocument.DocCatalog.Pages.Count;
											m_oJumpToPageRadioButton.Checked = true;
											m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);

											SelectPageScaleItem(ScaleItemEnum.FitWidth);
									
											bGoodActionSet = true;
											break;

										case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
										{
											float[] pfArray = oDest.Params;
											float fLeft = pfArray[0];
											float fBottom = pfArray[1];
											float gfZoom = pfArray[2];

											if (oDest.Page != null)
											{
												RectangleF destPageRect = oDest.Page.CropBox;
												if (PDF.Util.PDFUtil.CompareFloat(fLeft, destPageRect.Left) &&
													PDF.Util.PDFUtil.CompareFloat(fBottom, destPageRect.Bottom))
												{
													if (PDF.Util.PDFUtil.CompareFloat(gfZoom, 1.0f))
													{
														m_oPageNumUpDown.Maximum = m_oDocument.DocCatalog.Pages.Count;
														m_oJumpToPageRadioButton.Checked = true;
														m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);

														SelectPageScaleItem(ScaleItemEnum.ActualSize);
									
														bGoodActionSet = true;
													}
													else if (PDF.Util.PDFUtil.CompareFloat(gfZoom, 0.0f))
													{
														m_oPageNumUpDown.Maximum = m_oDocument.DocCatalog.Pages.Count;
														m_oJumpToPageRadioButton.Checked = true;
														m_oPageNumUpDown.Value = GetPageNumberFromDest(oDest);

														SelectPageScaleItem(ScaleItemEnum.InheritZoom);
									
														bGoodActionSet = true;
													}
												}
											}
											break;
										}
									}
								}
							}
						}
					}
				}

				// An action this dialog cannot represent leaves no option checked. This also
				// undoes the jump-to-page choice made while the scale combo box was filled, so OK
				// reports that no action is selected until the user picks one.
				if (!bGoodActionSet)
				{
					m_oSnapshotViewRadioButton.Checked = false;
					m_oOpenFileRadioButton.Checked = false;
					m_oHyperlinkRadioButton.Checked = false;
					m_oJumpToPageRadioButton.Checked = false;
				}
			}
			finally
			{
				m_bWithinSelectedItemsChanged = false;
			}
		}

		/// <summary>
		/// Determins if a file path is relative to some directory.
		/// </summary>
		/// <param name="sPath">Path to test.</param>
		/// <returns>True if it is a relative path, False if it is a full path.</returns>
		private bool IsPathRelative(string sPath)
		{
			// Null, empty and rooted paths count as absolute. Only a path starting with '.', or
			// with a drive letter and colon not followed by a backslash, counts as relative:
			// "..\doc.pdf" gives true but "doc.pdf" gives false.
			if (string.IsNullOrEmpty(sPath))
				return false;

			// Path is rooted = full path
			if (Path.IsPathRooted(sPath))
				return false;

			// Path starting with '.' or with a drive letter followed by ':' but no '\'
			if (sPath.StartsWith(".") || ((sPath.Length > 2) && (sPath[1] == ':') && !(sPath[2] == '\\')))
				return true;
			
			return false;
		}

		/// <summary>
		/// Gets the page number of the given destination.
		/// </summary>
		/// <param name="pDest">Destination to get the page number from.</param>
		/// <returns>The destinations page number, 1 based.</returns>
		private decimal GetPageNumberFromDest(DradeZa.Actions.Destination pDest)
		{
			// Page.Index is zero-based, so index 4 becomes page 5; a destination without a page
			// maps to page 1.
			if (pDest.Page != null)
				return new decimal(pDest.Page.Index + 1);
			else
				return new decimal(1);
		}

		/// <summary>
		/// Sets the page spinner range to the target document's page count and writes the status
		/// label. The label shows the chosen rectangle's page, position, size and file name; a
		/// prompt when nothing is chosen; or a notice when the last pick reported no placement.
		/// </summary>
		private void SetGetRectangleStatusLabel()
		{
			// A null m_oDocument stands for the original document, as it does everywhere in this
			// class.
			PDF.Document docPages = (m_oDocument != null ? m_oDocument : m_oOriginalDoc);
			
			m_oPageNumUpDown.Minimum = decimal.One;
			m_oPageNumUpDown.Maximum = (decimal)docPages.DocCatalog.Pages.Count;
			if (m_bIsUserPlace)
			{
				// With m_nPageIndex 2, the label reads like "P:3 X:10.0 Y:20.0 W:100.0 H:50.0
				// D:file.pdf", with the rectangle first converted by ActiveView.GetPDFToUnits and
				// each number rounded to one decimal.
				if (m_nPageIndex >= 0 && m_oRectangle != RectangleF.Empty)
				{
					PDF.Page targetPage = docPages.DocCatalog.Pages[m_nPageIndex];
					RectangleF destinationRect = m_oRedline.ActiveView.GetPDFToUnits(targetPage, m_oRectangle);

					StringBuilder sbStatus = new StringBuilder();
					sbStatus.Append("P:");
					sbStatus.Append(m_nPageIndex+1);
					sbStatus.Append(" X:");
					sbStatus.Append(destinationRect.X.ToString("0.0"));
					sbStatus.Append(" Y:");
					sbStatus.Append(destinationRect.Y.ToString("0.0"));
					sbStatus.Append(" W:");
					sbStatus.Append(destinationRect.Width.ToString("0.0"));
					sbStatus.Append(" H:");
					sbStatus.Append(destinationRect.Height.ToString("0.0"));
					sbStatus.Append(" D:");
					sbStatus.Append(Path.GetFileName(docPages.FileName));
					m_oGetRectangleStatusLabel.Text = sbStatus.ToString();
				}
				else
				{
					m_oGetRectangleStatusLabel.Text = Properties.Resources.ENABLE_THIS_BY_SELECTING;
				}
			}
			else
			{
				m_oGetRectangleStatusLabel.Text = Properties.Resources.NO_DESTINATION_TO_SET;
			}
		}

		#region Public
		/// <summary>
		/// Shows the dialog until the user accepts or cancels it, letting the user select destinations in between.
		/// </summary>
		/// <returns>The resulting action, or null if the dialog was cancelled.</returns>
		public static DradeZa.Actions.AAction GetAction(Redline pRedline, DradeZa.Document pDoc, DradeZa.Actions.AAction pAction)
		{
			// The dialog is created once and reused across Retry rounds, so the checked option,
			// texts and chosen destination survive each time it is shown again.
			DialogActions oDialog = null;
			if (pAction == null)
				oDialog = new DialogActions(pRedline, pDoc);
			else
				oDialog = new DialogActions(pRedline, pDoc, pAction);

			DialogResult eResult = DialogResult.None;
			do
			{
				// OK and Cancel leave the loop by returning; Retry comes from the
				// select-destination button.
				eResult = oDialog.ShowDialog(pRedline);
				switch (eResult)
				{
					case DialogResult.OK:
						oDialog.Dispose();
						// Disposing the form does not clear m_oAction, so the created or edited
						// action can still be read after Dispose.
						return oDialog.Action;

					case DialogResult.Retry:
						PDF.Page oPage;
						RectangleF oRectangle;
						// Lets the user pick a page rectangle in the main window; the result, or
						// the lack of a placement, is passed to the dialog before it is shown
						// again.
						bool bUserPlace = pRedline.GetRectangle(true, out oPage, out oRectangle);
						oDialog.SetGetRectangle(bUserPlace, oPage, oRectangle);
						// If another document became active, the document being edited is
						// activated again before the dialog is reshown.
						if (pDoc != pRedline.ActiveDocument)
							pRedline.DockContainer.DocumentManager.ActivateDocument(pDoc);
						break;

					case DialogResult.Cancel:
						oDialog.Dispose();
						return null;
				}
			}
			while (eResult != DialogResult.OK);

			return null;
		}

		public DradeZa.Actions.AAction Action
		{
			get { return m_oAction; }
		}

		/// <summary>
		/// Stores the picked page index and rectangle. A page in another document makes that
		/// document the target, so OK builds a remote or embedded go-to; a page in the original
		/// document resets the target to null. With no placement, only the page and rectangle are
		/// cleared, and the target document is kept.
		/// </summary>
		internal void SetGetRectangle(bool bUserPlace, PDF.Page oPDFPage, RectangleF oRectangle)
		{
			m_bIsUserPlace = bUserPlace;
			if (m_bIsUserPlace)
			{
				m_nPageIndex = oPDFPage.Index;
				m_oRectangle = oRectangle;
				if (oPDFPage.Doc != m_oOriginalDoc)
					m_oDocument = oPDFPage.Doc;
				else
					m_oDocument = null;
			}
			else
			{
				m_nPageIndex = cn_nNoPageSelected;
				m_oRectangle = RectangleF.Empty;
			}
			SetGetRectangleStatusLabel();
		}
		#endregion Public

		#region Private
		/// <summary>
		/// Marks m_nPageIndex as having no page chosen; the status label and the snapshot methods
		/// test for a negative index.
		/// </summary>
		private const int cn_nNoPageSelected = -1;
		/// <summary>
		/// Must match the position of FitPage in FillPageScaleComboBox.
		/// </summary>
		private const int cn_nFitPageScaleIndex = 0;
		//Enum for the scale item combo box
		private enum ScaleItemEnum
		{
			FitPage = 0,
			ActualSize,
			FitWidth,
			InheritZoom
		}

		/// <summary>
		/// The combo box displays each item through ToString, so every scale shows its localized
		/// resource text, and an unlisted value shows the unknown text.
		/// </summary>
		private class ScaleItem
		{
			public ScaleItem(ScaleItemEnum pScale)
			{
				m_eScale = pScale;
			}

			public ScaleItemEnum Scale
			{
				get { return m_eScale; }
			}

			public override string ToString()
			{
				switch (m_eScale)
				{
					case ScaleItemEnum.FitPage:
						return Properties.Resources.FIT_PAGE;
					case ScaleItemEnum.ActualSize:
						return Properties.Resources.ACTUAL_SIZE;
					case ScaleItemEnum.FitWidth:
						return Properties.Resources.FIT_WIDTH;
					case ScaleItemEnum.InheritZoom:
						return Properties.Resources.INHERIT_ZOOM;
				}

				return Properties.Resources.UNKNOWN;
			}

			ScaleItemEnum m_eScale;
		}

		//Item for the document combo box
		private class DocumentItem
		{
			/// <summary>
			/// Shows only the file name, so two open documents with the same file name look alike
			/// in the list.
			/// </summary>
			public DocumentItem(DradeZa.Document pDoc)
			{
				m_oDoc = pDoc;
			}

			public DradeZa.Document Document
			{
				get { return m_oDoc; }
			}

			public override string ToString()
			{
				return Path.GetFileName(m_oDoc.FileName);
			}

			DradeZa.Document m_oDoc;
		}

		/// <summary>
		/// Fires when the user selects the OK button. Edits the current action or creates a new one.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnOKClick(object sender, System.EventArgs e)
		{
			// Holds an action that is deleted only once its replacement exists, and that is put
			// back if creating the replacement fails.
			DradeZa.Actions.AAction oOldAction = null;
			bool bSuccess = false;

			if (m_oAction != null)
			{
				// Only an action with HasPointer is edited in place, and only when the checked
				// option matches its kind. Jump-to-page and snapshot both accept an action that is
				// an ActionGoTo.
				if (m_oAction.HasPointer)
				{
					if (m_oAction is DradeZa.Actions.ActionURI && m_oHyperlinkRadioButton.Checked)
						bSuccess = EditHyperlinkAction();
					else if (m_oAction is DradeZa.Actions.ActionLaunch && m_oOpenFileRadioButton.Checked)
						bSuccess = EditOpenFileAction();
					else if (m_oAction is DradeZa.Actions.ActionGoTo && m_oJumpToPageRadioButton.Checked)
						bSuccess = EditJumpToPageAction();
					else if (m_oAction is DradeZa.Actions.ActionGoTo && m_oSnapshotViewRadioButton.Checked)
						bSuccess = EditSnapshotViewAction();

					// Could not reuse the existing action, replace it with a new one
					if (!bSuccess)
					{
						oOldAction = m_oAction;
						m_oAction = null;
					}
				}
				else
				{
					// An action without HasPointer is dropped without Delete, and a new one is
					// created below.
					m_oAction = null;
				}
			}

			if (m_oAction == null)
			{
				if (m_oHyperlinkRadioButton.Checked)
					bSuccess = CreateHyperlinkAction();
				else if (m_oOpenFileRadioButton.Checked)
					bSuccess = CreateOpenFileAction();
				else if (m_oJumpToPageRadioButton.Checked)
					bSuccess = CreateJumpToPageAction();
				else if (m_oSnapshotViewRadioButton.Checked)
					bSuccess = CreateSnapshotViewAction();
				else
					m_sErrorMessage = Properties.Resources.NO_ACTION_SELECTED;
			}

			// On any failure, m_sErrorMessage is shown, the previous action is restored, and
			// DialogResult is reset to None so the modal dialog stays open for correction.
			if (!bSuccess)
			{
				m_oRedline.DoErrorMessage(m_sErrorMessage);
				m_oAction = oOldAction;
				this.DialogResult = DialogResult.None;
				return;
			}

			// Deleted last, after the new action is in m_oAction, so a failed replacement returns
			// before the old action is touched.
			if (oOldAction != null)
				oOldAction.Delete();
		}

		#region Action creation
		private bool CreateHyperlinkAction()
		{
			// An empty text is rejected with an error message; otherwise a new URI action is
			// created in the original document and given the text.
			string sURI = m_oHyperlinkTextBox.Text;
			if (string.IsNullOrEmpty(sURI))
			{
				m_sErrorMessage = Properties.Resources.NO_HYPERLINK_ENTERED;
				return false;
			}

			DradeZa.Actions.ActionURI oURIAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.URI) as DradeZa.Actions.ActionURI;
			oURIAction.Edit(sURI);
			m_oAction = oURIAction;
			return true;
		}

		private bool EditHyperlinkAction()
		{
			string sURI = m_oHyperlinkTextBox.Text;
			if (string.IsNullOrEmpty(sURI))
			{
				m_sErrorMessage = Properties.Resources.NO_HYPERLINK_ENTERED;
				return false;
			}

			// Returns false without a message when the stored action is not a URI action;
			// OnOKClick then creates a new one.
			DradeZa.Actions.ActionURI oURIAction = m_oAction as DradeZa.Actions.ActionURI;
			if (oURIAction == null)
				return false;

			oURIAction.Edit(sURI);
			return true;
		}

		/// <summary>
		/// Checks that the file in the file path text box exists, either as given or relative to the original document.
		/// </summary>
		private bool CheckFilePathExists()
		{
			string sFullPath = m_oFilePathTextBox.Text;
			if (File.Exists(sFullPath))
				return true;

			try
			{
				// A relative path is resolved against the folder of the original document; if
				// GetFullPath throws, sFullPath keeps the text and is tested again unchanged.
				sFullPath = Win32Util.GetFullPath(Path.GetDirectoryName(m_oOriginalDoc.FileName), sFullPath);
			}
			catch
			{
			}

			if (File.Exists(sFullPath))
				return true;

			m_sErrorMessage = Properties.Resources.FILE_DOES_NOT_EXIST;
			return false;
		}

		private bool CreateOpenFileAction()
		{
			if (!CheckFilePathExists())
				return false;

			DradeZa.Actions.ActionLaunch oLaunchAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.Launch) as DradeZa.Actions.ActionLaunch;
			// The text as shown, relative or absolute, is stored in the action, not the resolved
			// path that CheckFilePathExists tested.
			oLaunchAction.Edit(m_oFilePathTextBox.Text);
			m_oAction = oLaunchAction;
			return true;
		}

		private bool EditOpenFileAction()
		{
			if (!CheckFilePathExists())
				return false;

			DradeZa.Actions.ActionLaunch oLaunchAction = m_oAction as DradeZa.Actions.ActionLaunch;
			if (oLaunchAction == null)
				return false;

			oLaunchAction.Edit(m_oFilePathTextBox.Text);
			return true;
		}

		private bool CreateJumpToPageAction()
		{
			PDF.Document docPages = (m_oDocument != null ? m_oDocument : m_oOriginalDoc);
			// The spinner is one-based, so the value 3 selects index 2 of the target document's
			// pages.
			PDF.Page oPage = docPages.DocCatalog.Pages[decimal.ToInt32(m_oPageNumUpDown.Value) - 1];

			// The target decides the kind: the original document gets a GoTo, another document a
			// GoToR, and a document embedded in a package a GoToE built from its attachment in the
			// parent package.
			if (m_oDocument != null)
			{
				if (m_oDocument.IsPackageAttachment)
				{
					PDF.FileAttachment oAttachment = m_oDocument.ParentPackageDocument.FindAttachment(m_oDocument);
					if (oAttachment != null)
					{
						DradeZa.Actions.ActionGoToE oGoToEAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoToE) as DradeZa.Actions.ActionGoToE;
						SetPageDestination(oPage, oGoToEAction);
						m_oAction = oGoToEAction;
					}
				}
				else
				{
					DradeZa.Actions.ActionGoToR oGoToRAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoToR) as DradeZa.Actions.ActionGoToR;
					SetPageDestination(oPage, oGoToRAction);
					m_oAction = oGoToRAction;
				}
			}
			else
			{
				DradeZa.Actions.ActionGoTo oGoToAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoTo) as DradeZa.Actions.ActionGoTo;
				SetPageDestination(oPage, oGoToAction);
				m_oAction = oGoToAction;
			}
			return true;
		}

		private bool EditJumpToPageAction()
		{
			int nPageIndex = decimal.ToInt32(m_oPageNumUpDown.Value) - 1;

			// The existing action is rewritten only if its kind fits the current target; any
			// mismatch returns false so OnOKClick replaces it.
			if (m_oDocument == null && m_oAction is DradeZa.Actions.ActionGoTo)
			{
				SetPageDestination(m_oOriginalDoc.DocCatalog.Pages[nPageIndex], m_oAction as DradeZa.Actions.ActionGoTo);
				return true;
			}

			if (m_oDocument != null && !m_oDocument.IsPackageAttachment && m_oAction is DradeZa.Actions.ActionGoToR)
			{
				SetPageDestination(m_oDocument.DocCatalog.Pages[nPageIndex], m_oAction as DradeZa.Actions.ActionGoToR);
				return true;
			}

			if (m_oDocument != null && m_oDocument.IsPackageAttachment && m_oAction is DradeZa.Actions.ActionGoToE)
			{
				SetPageDestination(m_oDocument.DocCatalog.Pages[nPageIndex], m_oAction as DradeZa.Actions.ActionGoToE);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets the destination of a go to action to the given page, using the selected page scale.
		/// </summary>
		private void SetPageDestination(PDF.Page pPage, DradeZa.Actions.ActionGoTo pAction)
		{
			// Actual Size and Inherit Zoom both place the page's crop-box left-bottom corner, with
			// zoom 1 and zoom 0; SetDocument recognises exactly these values when it reads the
			// action back.
			ScaleItem oScaleItem = m_oPageScaleComboBox.SelectedItem as ScaleItem;
			RectangleF oCropBox = pPage.CropBox;
			switch (oScaleItem.Scale)
			{
				case ScaleItemEnum.FitPage:
					pAction.EditFit(pPage);
					break;
				case ScaleItemEnum.ActualSize:
					pAction.EditXYZ(pPage, new PointF(oCropBox.Left, oCropBox.Bottom), 1.0f);
					break;
				case ScaleItemEnum.FitWidth:
					pAction.EditFitH(pPage, pPage.Width);
					break;
				case ScaleItemEnum.InheritZoom:
					pAction.EditXYZ(pPage, new PointF(oCropBox.Left, oCropBox.Bottom), 0.0f);
					break;
			}
		}

		/// <summary>
		/// Sets the destination of a remote go to action to the given page, using the selected page scale.
		/// </summary>
		private void SetPageDestination(PDF.Page pPage, DradeZa.Actions.ActionGoToR pAction)
		{
			ScaleItem oScaleItem = m_oPageScaleComboBox.SelectedItem as ScaleItem;
			RectangleF oCropBox = pPage.CropBox;
			// The remote variant also passes the relative-path box state to every Edit call.
			bool bRelativePath = m_oRelativePathCheckBox.Checked;
			switch (oScaleItem.Scale)
			{
				case ScaleItemEnum.FitPage:
					pAction.EditFit(pPage, bRelativePath);
					break;
				case ScaleItemEnum.ActualSize:
					pAction.EditXYZ(pPage, new PointF(oCropBox.Left, oCropBox.Bottom), 1.0f, bRelativePath);
					break;
				case ScaleItemEnum.FitWidth:
					pAction.EditFitH(pPage, pPage.Width, bRelativePath);
					break;
				case ScaleItemEnum.InheritZoom:
					pAction.EditXYZ(pPage, new PointF(oCropBox.Left, oCropBox.Bottom), 0.0f, bRelativePath);
					break;
			}
		}

		/// <summary>
		/// Sets the destination of an embedded go to action to the given page, using the selected page scale.
		/// </summary>
		private void SetPageDestination(PDF.Page pPage, DradeZa.Actions.ActionGoToE pAction)
		{
			// Looks up the attachment entry of the embedded target in its parent package; each
			// edit gets the original document, that attachment and the page.
			PDF.FileAttachment oAttachment = m_oDocument.ParentPackageDocument.FindAttachment(m_oDocument);
			ScaleItem oScaleItem = m_oPageScaleComboBox.SelectedItem as ScaleItem;
			RectangleF oCropBox = pPage.CropBox;
			bool bRelativePath = m_oRelativePathCheckBox.Checked;
			switch (oScaleItem.Scale)
			{
				case ScaleItemEnum.FitPage:
					pAction.EditFit(m_oOriginalDoc, oAttachment, pPage, bRelativePath);
					break;
				case ScaleItemEnum.ActualSize:
					pAction.EditXYZ(m_oOriginalDoc, oAttachment, pPage, new PointF(oCropBox.Left, oCropBox.Bottom), 1.0f, bRelativePath);
					break;
				case ScaleItemEnum.FitWidth:
					pAction.EditFitH(m_oOriginalDoc, oAttachment, pPage, pPage.Width, bRelativePath);
					break;
				case ScaleItemEnum.InheritZoom:
					pAction.EditXYZ(m_oOriginalDoc, oAttachment, pPage, new PointF(oCropBox.Left, oCropBox.Bottom), 0.0f, bRelativePath);
					break;
			}
		}

		private bool CreateSnapshotViewAction()
		{
			// A snapshot needs both a page and a rectangle from a select-destination round; an
			// index of -1 or an empty rectangle fails with an error message.
			if (m_nPageIndex < 0 || m_oRectangle.IsEmpty)
			{
				m_sErrorMessage = Properties.Resources.NO_DESTINATION_SELECTED;
				return false;
			}

			// Uses the same three-way choice of action kind as CreateJumpToPageAction, but edits
			// with EditFitR and the stored rectangle instead of a scale.
			if (m_oDocument != null)
			{
				PDF.Page oPage = m_oDocument.DocCatalog.Pages[m_nPageIndex];
				if (m_oDocument.IsPackageAttachment)
				{
					PDF.FileAttachment oAttachment = m_oDocument.ParentPackageDocument.FindAttachment(m_oDocument);
					if (oAttachment != null)
					{
						DradeZa.Actions.ActionGoToE oGoToEAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoToE) as DradeZa.Actions.ActionGoToE;
						oGoToEAction.EditFitR(m_oOriginalDoc, oAttachment, oPage, m_oRectangle, m_oRelativePathCheckBox.Checked);
						m_oAction = oGoToEAction;
					}
				}
				else
				{
					DradeZa.Actions.ActionGoToR oGoToRAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoToR) as DradeZa.Actions.ActionGoToR;
					oGoToRAction.EditFitR(oPage, m_oRectangle, m_oRelativePathCheckBox.Checked);
					m_oAction = oGoToRAction;
				}
			}
			else
			{
				PDF.Page oPage = m_oOriginalDoc.DocCatalog.Pages[m_nPageIndex];
				DradeZa.Actions.ActionGoTo oGoToAction = DradeZa.Actions.AAction.CreateAction(m_oOriginalDoc, DradeZa.Actions.AAction.ActionTypeEnu.GoTo) as DradeZa.Actions.ActionGoTo;
				oGoToAction.EditFitR(oPage, m_oRectangle);
				m_oAction = oGoToAction;
			}
			return true;
		}

		private bool EditSnapshotViewAction()
		{
			if (m_nPageIndex < 0 || m_oRectangle.IsEmpty)
			{
				m_sErrorMessage = Properties.Resources.NO_DESTINATION_SELECTED;
				return false;
			}

			// As in EditJumpToPageAction, the stored action is rewritten only when its kind fits
			// the current target.
			if (m_oDocument == null && m_oAction is DradeZa.Actions.ActionGoTo)
			{
				DradeZa.Actions.ActionGoTo oGoToAction = m_oAction as DradeZa.Actions.ActionGoTo;
				oGoToAction.EditFitR(m_oOriginalDoc.DocCatalog.Pages[m_nPageIndex], m_oRectangle);
				return true;
			}

			if (m_oDocument != null && !m_oDocument.IsPackageAttachment && m_oAction is DradeZa.Actions.ActionGoToR)
			{
				DradeZa.Actions.ActionGoToR oGoToRAction = m_oAction as DradeZa.Actions.ActionGoToR;
				oGoToRAction.EditFitR(m_oDocument.DocCatalog.Pages[m_nPageIndex], m_oRectangle, m_oRelativePathCheckBox.Checked);
				return true;
			}

			if (m_oDocument != null && m_oDocument.IsPackageAttachment && m_oAction is DradeZa.Actions.ActionGoToE)
			{
				DradeZa.Actions.ActionGoToE oGoToEAction = m_oAction as DradeZa.Actions.ActionGoToE;
				PDF.Page oPage = m_oDocument.DocCatalog.Pages[m_nPageIndex];
				PDF.FileAttachment oAttachment = m_oDocument.ParentPackageDocument.FindAttachment(m_oDocument);
				if (oAttachment != null)
					oGoToEAction.EditFitR(m_oOriginalDoc, oAttachment, oPage, m_oRectangle, m_oRelativePathCheckBox.Checked);
				return true;
			}

			return false;
		}
		#endregion Action creation

		/// <summary>
		/// Fires when the user selects the "Select destination" button
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnSelectDestinationButtonClick(object sender, System.EventArgs e)
		{
			// The snapshot option is checked first so it is already selected when the dialog
			// returns; setting DialogResult to Retry closes the modal dialog so GetAction can run
			// the rectangle pick.
			m_oSnapshotViewRadioButton.Checked = true;
			this.DialogResult = DialogResult.Retry;
		}

		/// <summary>
		/// Fires when the user selects a option in the what to do area.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnJumpToPageCheckedChanged(object sender, System.EventArgs e)
		{
			// The scale and document choices apply only to jump-to-page, so they are enabled only
			// while it is checked; the relative-path box is disabled only for hyperlinks.
			m_oPageScaleComboBox.Enabled = m_oJumpToPageRadioButton.Checked;
			m_oPageScaleLabel.Enabled = m_oJumpToPageRadioButton.Checked;
			m_oDocLabel.Enabled = m_oJumpToPageRadioButton.Checked;
			m_oDocComboBox.Enabled = m_oJumpToPageRadioButton.Checked;
			m_oRelativePathCheckBox.Enabled = !m_oHyperlinkRadioButton.Checked;
		}

		#region Hyperlink related
		/// <summary>
		/// Fires when the user types something in the hyperlink text box
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnHyperlinkTextChanged(object sender, System.EventArgs e)
		{
			// Typing a link selects the hyperlink option; SetDocument also reaches this handler
			// when it writes the URI text.
			if (!m_oHyperlinkRadioButton.Checked)
				m_oHyperlinkRadioButton.Checked = true;
		}

		/// <summary>
		/// Fires when the user selects a option in the what to do area.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnHyperlinkCheckedChanged(object sender, System.EventArgs e)
		{
			// Paths do not apply to hyperlinks, so every option handler applies this same rule to
			// the relative-path box.
			m_oRelativePathCheckBox.Enabled = !m_oHyperlinkRadioButton.Checked;
		}
		#endregion Hyperlink related
		#region Open file related
		/// <summary>
		/// Fires when the user selects a option in the what to do area.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnOpenFileCheckedChanged(object sender, System.EventArgs e)
		{
			m_oRelativePathCheckBox.Enabled = !m_oHyperlinkRadioButton.Checked;
		}
		#endregion Open file related

		/// <summary>
		/// Fires when the user selects the file browse button.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnFileBrowseButtonClick(object sender, System.EventArgs e)
		{
			//If the user hits OK, grab the file the OpenFileDialog returns
			if (m_oOpenFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				//return the file name
				//Get relative path
				m_oFilePathTextBox.Text = GetPath(m_oOpenFileDialog.FileName);
				// The path text box is read-only, so browsing is how a path gets entered; choosing
				// a file also selects the open-file option.
				m_oOpenFileRadioButton.Checked = true;
			}
		}

		/// <summary>
		/// Fires when the user selects a option in the what to do area.
		/// </summary>
		/// <param name="sender">Unused.</param>
		/// <param name="e">Unused.</param>
		private void OnSnapshotViewCheckedChanged(object sender, System.EventArgs e)
		{
			m_oRelativePathCheckBox.Enabled = !m_oHyperlinkRadioButton.Checked;
		}

		/// <summary>
		/// Wired to the relative-path check box: toggling it rewrites the path text as relative or
		/// absolute through GetPath, and an empty path is left alone.
		/// </summary>
		private void OnFilePathChanged(object sender, EventArgs e)
		{
			//When the relative path option changes, convert the file path accordingly
			if (m_oFilePathTextBox.Text.Length > 0)
			{
				m_oFilePathTextBox.Text = GetPath(m_oFilePathTextBox.Text);
			}
		}

		private string GetPath(string pPath)
		{
			//Determine which directory to start in:  Either originating pdf file (if exists) or application directory
			string msDirToStartIn = null;
			try
			{
				// Paths are made relative to the folder of the original document, or to the
				// current directory when that folder is empty or cannot be read.
				msDirToStartIn = Path.GetDirectoryName(m_oOriginalDoc.FileName);
				if (msDirToStartIn == null || msDirToStartIn.Length == 0)
				{
					msDirToStartIn = Directory.GetCurrentDirectory();
				}
			}
			catch (Exception)
			{
				msDirToStartIn = Directory.GetCurrentDirectory();
			}

			//Get the appropriate path extension depending on checkbox (relative path/abs path)
			string sPath;
			if (m_oRelativePathCheckBox.Checked)
			{
				try
				{
					sPath = Win32Util.GetRelativePath(msDirToStartIn, pPath);
				}
				catch (Exception pe)
				{
					// On failure, the box is unchecked, which fires OnFilePathChanged again and
					// rewrites the text as a full path; the full path is also computed here as the
					// return value.
					m_oRedline.DoErrorMessage(Properties.Resources.ERROR_GETTING_RELATIVE_PATH);
					PDF.Util.PDFUtil.Report.Err(pe);
					m_oRelativePathCheckBox.Checked = false;
					sPath = Win32Util.GetFullPath(msDirToStartIn, pPath);
				}
			}
			else
				sPath = Win32Util.GetFullPath(msDirToStartIn, pPath);

			return sPath;
		}

		private void OnJumpToPageChanged(object sender, EventArgs e)
		{
			// Ignored while SetDocument fills the controls; otherwise any scale change selects the
			// jump-to-page option.
			if (m_bWithinSelectedItemsChanged)
				return;

			m_oJumpToPageRadioButton.Checked = true;
		}

		private void OnDocumentChanged(object sender, EventArgs e)
		{
			if (m_bWithinSelectedItemsChanged)
				return;

			m_oJumpToPageRadioButton.Checked = true;
			DocumentItem item = m_oDocComboBox.SelectedItem as DocumentItem;
			// Choosing the original document, or nothing, sets m_oDocument to null, which the
			// action builders read as a local go-to.
			if (item == null)
				m_oDocument = null;
			else if (item.Document == m_oOriginalDoc)
				m_oDocument = null;
			else
				m_oDocument = item.Document;

			// A rectangle picked earlier belongs to the previous document's pages, so it is
			// cleared, and the spinner range and status label are refreshed for the new target.
			m_oRectangle = RectangleF.Empty;
			m_nPageIndex = cn_nNoPageSelected;

			SetGetRectangleStatusLabel();
		}
		#endregion Private

		#region WinForms Controls
		private System.ComponentModel.IContainer components = null;
		private TextBox m_oFilePathTextBox;
		private GroupBox m_oActionGroupBox;
		private Button m_oSelectDestinationButton;
		private NumericUpDown m_oPageNumUpDown;
		private TextBox m_oHyperlinkTextBox;
		private RadioButton m_oJumpToPageRadioButton;
		private RadioButton m_oHyperlinkRadioButton;
		private RadioButton m_oOpenFileRadioButton;
		private RadioButton m_oSnapshotViewRadioButton;
		private Button m_oFileBrowseButton;
		private OpenFileDialog m_oOpenFileDialog;
		private Label m_oGetRectangleStatusLabel;
		private CheckBox m_oRelativePathCheckBox;
		private ComboBox m_oPageScaleComboBox;
		private Label m_oPageScaleLabel;
		private ComboBox m_oDocComboBox;
		private Label m_oDocLabel;
		#endregion WinForms Controls

		/// <summary>
		/// Document that owns the action: new actions are created in it, and relative paths start
		/// from its folder.
		/// </summary>
		private DradeZa.Document m_oOriginalDoc = null;
		/// <summary>
		/// Target document when it differs from m_oOriginalDoc; otherwise null.
		/// </summary>
		private PDF.Document m_oDocument;
		/// <summary>
		/// The action being edited, or the one built on OK; GetAction reads it through Action.
		/// </summary>
		private DradeZa.Actions.AAction m_oAction = null;
		private RectangleF m_oRectangle;
		/// <summary>
		/// Zero-based page index of m_oRectangle, or cn_nNoPageSelected.
		/// </summary>
		private int m_nPageIndex;
		/// <summary>
		/// False when the last rectangle pick reported no placement; the status label then shows
		/// the no-destination text.
		/// </summary>
		private bool m_bIsUserPlace;
		/// <summary>
		/// Suppresses the change handlers of the scale and document combo boxes while SetDocument
		/// runs.
		/// </summary>
		private bool m_bWithinSelectedItemsChanged;
		/// <summary>
		/// Set by the create, edit and path-check methods before they return false, and shown by
		/// OnOKClick.
		/// </summary>
		private string m_sErrorMessage;

		protected override void Dispose( bool disposing )
		{
			// The designer container's components are released only on an explicit Dispose, not
			// from a finalizer; the base form then releases the rest.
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
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogActions));
			this.m_oFilePathTextBox = new System.Windows.Forms.TextBox();
			this.m_oActionGroupBox = new System.Windows.Forms.GroupBox();
			this.m_oDocLabel = new System.Windows.Forms.Label();
			this.m_oDocComboBox = new System.Windows.Forms.ComboBox();
			this.m_oPageScaleLabel = new System.Windows.Forms.Label();
			this.m_oPageScaleComboBox = new System.Windows.Forms.ComboBox();
			this.m_oGetRectangleStatusLabel = new System.Windows.Forms.Label();
			this.m_oFileBrowseButton = new System.Windows.Forms.Button();
			this.m_oSelectDestinationButton = new System.Windows.Forms.Button();
			this.m_oPageNumUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_oHyperlinkTextBox = new System.Windows.Forms.TextBox();
			this.m_oJumpToPageRadioButton = new System.Windows.Forms.RadioButton();
			this.m_oHyperlinkRadioButton = new System.Windows.Forms.RadioButton();
			this.m_oOpenFileRadioButton = new System.Windows.Forms.RadioButton();
			this.m_oSnapshotViewRadioButton = new System.Windows.Forms.RadioButton();
			this.m_oRelativePathCheckBox = new System.Windows.Forms.CheckBox();
			this.m_oOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.m_oActionGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oPageNumUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.OnOKClick);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// m_oFilePathTextBox
			// 
			resources.ApplyResources(this.m_oFilePathTextBox, "textBoxFilePath");
			this.m_oFilePathTextBox.Name = "textBoxFilePath";
			this.m_oFilePathTextBox.ReadOnly = true;
			// 
			// m_oActionGroupBox
			// 
			resources.ApplyResources(this.m_oActionGroupBox, "groupBoxAction");
			this.m_oActionGroupBox.Controls.Add(this.m_oDocLabel);
			this.m_oActionGroupBox.Controls.Add(this.m_oDocComboBox);
			this.m_oActionGroupBox.Controls.Add(this.m_oPageScaleLabel);
			this.m_oActionGroupBox.Controls.Add(this.m_oPageScaleComboBox);
			this.m_oActionGroupBox.Controls.Add(this.m_oGetRectangleStatusLabel);
			this.m_oActionGroupBox.Controls.Add(this.m_oFileBrowseButton);
			this.m_oActionGroupBox.Controls.Add(this.m_oSelectDestinationButton);
			this.m_oActionGroupBox.Controls.Add(this.m_oPageNumUpDown);
			this.m_oActionGroupBox.Controls.Add(this.m_oHyperlinkTextBox);
			this.m_oActionGroupBox.Controls.Add(this.m_oJumpToPageRadioButton);
			this.m_oActionGroupBox.Controls.Add(this.m_oHyperlinkRadioButton);
			this.m_oActionGroupBox.Controls.Add(this.m_oOpenFileRadioButton);
			this.m_oActionGroupBox.Controls.Add(this.m_oSnapshotViewRadioButton);
			this.m_oActionGroupBox.Controls.Add(this.m_oFilePathTextBox);
			this.m_oActionGroupBox.Name = "groupBoxAction";
			this.m_oActionGroupBox.TabStop = false;
			// 
			// m_oDocLabel
			// 
			resources.ApplyResources(this.m_oDocLabel, "labelDocument");
			this.m_oDocLabel.Name = "labelDocument";
			// 
			// m_oDocComboBox
			// 
			this.m_oDocComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oDocComboBox.DropDownWidth = 400;
			this.m_oDocComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.m_oDocComboBox, "comboBoxDocument");
			this.m_oDocComboBox.Name = "comboBoxDocument";
			this.m_oDocComboBox.SelectedIndexChanged += new System.EventHandler(this.OnDocumentChanged);
			// 
			// m_oPageScaleLabel
			// 
			resources.ApplyResources(this.m_oPageScaleLabel, "labelScale");
			this.m_oPageScaleLabel.Name = "labelScale";
			// 
			// m_oPageScaleComboBox
			// 
			this.m_oPageScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.m_oPageScaleComboBox, "comboBoxPageScale");
			this.m_oPageScaleComboBox.FormattingEnabled = true;
			this.m_oPageScaleComboBox.Name = "comboBoxPageScale";
			this.m_oPageScaleComboBox.SelectedIndexChanged += new System.EventHandler(this.OnJumpToPageChanged);
			// 
			// m_oGetRectangleStatusLabel
			// 
			resources.ApplyResources(this.m_oGetRectangleStatusLabel, "labelGetRectangleStatus");
			this.m_oGetRectangleStatusLabel.AutoEllipsis = true;
			this.m_oGetRectangleStatusLabel.Name = "labelGetRectangleStatus";
			// 
			// m_oFileBrowseButton
			// 
			resources.ApplyResources(this.m_oFileBrowseButton, "buttonFileBrowse");
			this.m_oFileBrowseButton.Name = "buttonFileBrowse";
			this.m_oFileBrowseButton.UseVisualStyleBackColor = true;
			this.m_oFileBrowseButton.Click += new System.EventHandler(this.OnFileBrowseButtonClick);
			// 
			// m_oSelectDestinationButton
			// 
			resources.ApplyResources(this.m_oSelectDestinationButton, "buttonSnapshotView");
			this.m_oSelectDestinationButton.Name = "buttonSnapshotView";
			this.m_oSelectDestinationButton.UseVisualStyleBackColor = true;
			this.m_oSelectDestinationButton.Click += new System.EventHandler(this.OnSelectDestinationButtonClick);
			// 
			// m_oPageNumUpDown
			// 
			resources.ApplyResources(this.m_oPageNumUpDown, "numericUpDownPage");
			this.m_oPageNumUpDown.Name = "numericUpDownPage";
			// 
			// m_oHyperlinkTextBox
			// 
			resources.ApplyResources(this.m_oHyperlinkTextBox, "textBoxHyperlink");
			this.m_oHyperlinkTextBox.Name = "textBoxHyperlink";
			this.m_oHyperlinkTextBox.TextChanged += new System.EventHandler(this.OnHyperlinkTextChanged);
			// 
			// m_oJumpToPageRadioButton
			// 
			resources.ApplyResources(this.m_oJumpToPageRadioButton, "radioButtonJumpToPage");
			this.m_oJumpToPageRadioButton.Name = "radioButtonJumpToPage";
			this.m_oJumpToPageRadioButton.TabStop = true;
			this.m_oJumpToPageRadioButton.UseVisualStyleBackColor = true;
			this.m_oJumpToPageRadioButton.CheckedChanged += new System.EventHandler(this.OnJumpToPageCheckedChanged);
			// 
			// m_oHyperlinkRadioButton
			// 
			resources.ApplyResources(this.m_oHyperlinkRadioButton, "radioButtonHyperlink");
			this.m_oHyperlinkRadioButton.Name = "radioButtonHyperlink";
			this.m_oHyperlinkRadioButton.TabStop = true;
			this.m_oHyperlinkRadioButton.UseVisualStyleBackColor = true;
			this.m_oHyperlinkRadioButton.CheckedChanged += new System.EventHandler(this.OnHyperlinkCheckedChanged);
			// 
			// m_oOpenFileRadioButton
			// 
			resources.ApplyResources(this.m_oOpenFileRadioButton, "radioButtonOpenFile");
			this.m_oOpenFileRadioButton.Name = "radioButtonOpenFile";
			this.m_oOpenFileRadioButton.TabStop = true;
			this.m_oOpenFileRadioButton.UseVisualStyleBackColor = true;
			this.m_oOpenFileRadioButton.CheckedChanged += new System.EventHandler(this.OnOpenFileCheckedChanged);
			// 
			// m_oSnapshotViewRadioButton
			// 
			resources.ApplyResources(this.m_oSnapshotViewRadioButton, "radioButtonSnapshotView");
			this.m_oSnapshotViewRadioButton.Name = "radioButtonSnapshotView";
			this.m_oSnapshotViewRadioButton.TabStop = true;
			this.m_oSnapshotViewRadioButton.UseVisualStyleBackColor = true;
			this.m_oSnapshotViewRadioButton.CheckedChanged += new System.EventHandler(this.OnSnapshotViewCheckedChanged);
			// 
			// m_oRelativePathCheckBox
			// 
			resources.ApplyResources(this.m_oRelativePathCheckBox, "checkBoxRelativePath");
			this.m_oRelativePathCheckBox.Name = "checkBoxRelativePath";
			this.m_oRelativePathCheckBox.UseVisualStyleBackColor = true;
			this.m_oRelativePathCheckBox.CheckedChanged += new System.EventHandler(this.OnFilePathChanged);
			// 
			// m_oOpenFileDialog
			// 
			resources.ApplyResources(this.m_oOpenFileDialog, "openFileDialog");
			// 
			// DialogActions
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_oActionGroupBox);
			this.Controls.Add(this.m_oRelativePathCheckBox);
			this.Name = "DialogActions";
			this.Controls.SetChildIndex(this.m_oRelativePathCheckBox, 0);
			this.Controls.SetChildIndex(this.m_oActionGroupBox, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.m_oActionGroupBox.ResumeLayout(false);
			this.m_oActionGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oPageNumUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
