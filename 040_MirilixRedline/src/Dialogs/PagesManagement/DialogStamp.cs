/*
 * Runs a dialog that picks a .brx stamp file from a stamp folder, previews it, collects anchor,
 * offset, rotation, scale, opacity, blend mode and lock settings, and applies the stamp to the
 * chosen pages of one or more documents. Init builds the progress dialog and wires its events. The
 * Load event restores the last-used settings. OK validates the input, copies control values into
 * fields and preferences, then shows the progress dialog, whose ProgressProcess handler stamps
 * each page inside a ProcessManager Begin/End or Cancel bracket. A FileSystemWatcher and a 500 ms
 * timer keep the stamp list in step with the folder, and m_oIgnoreWatcherEvents stops preview
 * reloads while the list is being rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Stamp;
using Mirilix.Stamp;
using Mirilix.Utilities.GUI;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	/// <summary>
	/// Relies on DialogPageManBase for the document list (DocItemList, m_oCurrentDocItem,
	/// TmpDocuments), its navigation and m_oRedline; this class adds the stamp selection, the
	/// positioning controls and the apply loop.
	/// </summary>
	public class DialogStamp : DialogPageManBase
	{
		/// <summary>
		/// Static, so one lock is shared by every instance; it guards m_oDeletedFiles between the
		/// watcher's Deleted branch and the timer tick.
		/// </summary>
		private static Object m_oLock = new Object();
		private static int m_oComponentIndex = UniqueID.Get();
		/// <summary>
		/// Static cancel flag shared by all instances: ProgressCancel sets it, buttonOK_Click
		/// clears it before each run, and the apply loop checks it before every page.
		/// </summary>
		private static bool m_oKillThread;

		/// <summary>
		/// Created in Init and disposed in CleanUp.
		/// </summary>
		private DialogProgress m_oProgressDialog;
		/// <summary>
		/// Per-document success flag in ProgressProcess; it decides whether the document's process
		/// is ended or cancelled and whether later documents are processed.
		/// </summary>
		private bool m_oApplied;
		/// <summary>
		/// Progress fraction for one page, 1/n over all selected pages.
		/// </summary>
		private float m_oIncPerPage;
		/// <summary>
		/// ProgressCancel aborts drawing on this page when it is non-null; ProgressProcess resets
		/// it to null at the start of each run.
		/// </summary>
		private Page m_oCurPage;

		/// <summary>
		/// Full path of the selected stamp, or null when nothing is selected; buttonOK_Click
		/// refuses to run while it is null.
		/// </summary>
		private string m_oStampFileName;
		/// <summary>
		/// Paths reported deleted by the watcher, queued until the next timer tick.
		/// </summary>
		private List<string> m_oDeletedFiles;
		/// <summary>
		/// True while the stamp combo is being repopulated, so SelectedIndexChanged does not reload
		/// the preview part-way through.
		/// </summary>
		private bool m_oIgnoreWatcherEvents;

		/// <summary>
		/// Current stamp folder; RefreshStampPath repopulates the list only when StampUtil reports
		/// a different folder.
		/// </summary>
		private string m_oStampPath;
		/// <summary>
		/// Taken from the previewer's WidthInPixels/HeightInPixels, passed unchanged to ApplyStamp,
		/// and converted with ConvertPointsToUnits for the size label.
		/// </summary>
		private SizeF m_oStampSize;
		private AnnotationBRXStamp.StampOriginEnum m_oStampOrigin;
		/// <summary>
		/// Offsets are held in points; the X/Y text boxes show them converted to application units.
		/// </summary>
		private float m_oXPosition;
		private float m_oYPosition;
		/// <summary>
		/// Rotation, scale, opacity, blend mode and lock are copied from the controls only when OK
		/// is pressed, and are then read by ProgressProcess.
		/// </summary>
		private float m_oRotation;
		private float m_oScale;
		private float m_oOpacity;
		private BlendModeEnum m_oBlendMode;
		private bool m_oLockStamp;

		#region constructor

		public DialogStamp()
		{
			InitializeComponent();
			m_oStampPath = null;
			m_oDeletedFiles = new List<string>();
			m_oIgnoreWatcherEvents = false;

			// The blend combo must be filled before the Load handler runs, because that handler
			// selects an item by index.
			InitBlendModeCombo();

			toolStripNavigation.BackColor = SystemColors.Control;
			toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();

			// Removed again in Dispose, so that StampUtil stops holding a reference to a disposed
			// dialog.
			StampUtil.OnStampDirectoryChange += m_StampUtil_OnStampDirectoryChange;

			string szUnits = PreferenceKeg.ApplicationUnits == PreferenceKeg.UnitsEnu.In ?
											 Resources.strl_units_lb_Units_in :
											 Resources.strl_units_lb_Units_cm;
			m_oXUnitsLabel.Text = szUnits;
			m_oYUnitsLabel.Text = szUnits;
		}

		/// <summary>
		/// Item order is a rule: ProcessLastUsedStampFile sets SelectedIndex to (int)BlendMode, so
		/// this list must follow the enum's integer order.
		/// </summary>
		private void InitBlendModeCombo()
		{
			m_oComboBoxBlendMode.Items.Clear();

			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Normal));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Multiply));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Screen));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Overlay));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.SoftLight));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.HardLight));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.ColorDodge));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.ColorBurn));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Darken));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Lighten));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Difference));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Exclusion));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Hue));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Saturation));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Color));
			m_oComboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Luminosity));
		}

		/// <summary>
		/// Linear search by enum value; it returns null when no item matches, and assigning null to
		/// SelectedItem clears the selection.
		/// </summary>
		private BlendModeItem GetBlendModeItem(BlendModeEnum pBlendMode)
		{
			foreach (BlendModeItem item in m_oComboBoxBlendMode.Items)
			{
				if (item.BlendMode == pBlendMode)
					return item;
			}
			return null;
		}
		#endregion constructor

		/// <summary>
		/// Override the base class initialization to set up our own custom initialization.
		/// </summary>
		/// <param name="pRedline"></param>
		/// <param name="pActiveDocument"></param>
		/// <param name="pActivePage"></param>
		/// <param name="pSelectedPages"></param>
		/// <returns></returns>
		internal override bool Init(Redline pRedline, Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			// On base failure the progress dialog has not been created yet, so CleanUp only
			// reaches the base cleanup.
			if (!base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages))
			{
				CleanUp();
				return false;
			}

			// Get a thread ready to be run on the progress dialog, and setup the event handler
			m_oProgressDialog = new DialogProgress();
			m_oProgressDialog.Abortable = false;
			// ProgressProcess does the stamping, ProgressCancel raises the kill flag, and
			// ProgressClose detaches all three handlers.
			m_oProgressDialog.OnProgressProcess += new DialogProgress.ProgressProcess(ProgressProcess);
			m_oProgressDialog.OnProgressCancel += new DialogProgress.ProgressProcess(ProgressCancel);
			m_oProgressDialog.OnProgressClose += new DialogProgress.ProgressProcess(ProgressClose);

			RefreshDisplay();

			return true;
		}

		/// <summary>
		/// Stops any page drawing in progress and flags the loop to skip the remaining pages;
		/// m_oApplied is cleared so the current document is cancelled.
		/// </summary>
		void ProgressCancel()
		{
			if (m_oCurPage != null) m_oCurPage.AbortDrawing(true);
			m_oKillThread = true;
			m_oApplied = false;
		}

		/// <summary>
		/// Removing freshly built delegates works because delegate equality compares target and
		/// method, so each handler added in Init is detached.
		/// </summary>
		void ProgressClose()
		{
			m_oProgressDialog.OnProgressProcess -= new DialogProgress.ProgressProcess(ProgressProcess);
			m_oProgressDialog.OnProgressCancel -= new DialogProgress.ProgressProcess(ProgressCancel);
			m_oProgressDialog.OnProgressClose -= new DialogProgress.ProgressProcess(ProgressClose);
		}

		/// <summary>
		/// Called after the progress dialog returns in buttonOK_Click and when Init fails.
		/// </summary>
		protected override void CleanUp()
		{
			if (m_oProgressDialog != null)
				m_oProgressDialog.Dispose();

			base.CleanUp();
		}

		/// <summary>
		/// Builds a header such as "FileName [ 2 of 5 ] :  report.pdf"; DocItemIndex is zero-based,
		/// hence the +1. The full path goes into the tooltip, and the navigation buttons follow the
		/// base class's can-go flags.
		/// </summary>
		protected override void RefreshDisplay()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Resources.strl_FileName);
			sb.Append(" [ ");
			sb.Append(DocItemIndex + 1);
			sb.Append(' ');
			sb.Append(Resources.strl_of);
			sb.Append(' ');
			sb.Append(DocItemListCount);
			sb.Append(" ] :  ");
			sb.Append(Path.GetFileName(m_oCurrentDocItem.FileName));
            m_oLabelPreviewRange.Text = FormsUtil.ParsePageListToRanges(m_oCurrentDocItem.Pages, Resources.strl_pageIndicators, ")");
			m_oLabelPreviewFileName.Text = sb.ToString();
			m_oToolTip.SetToolTip(m_oLabelPreviewFileName, m_oCurrentDocItem.FileName);

			m_oToolStripButtonFirst.Enabled = DocItemListCanGoPrevious;
			m_oToolStripButtonLast.Enabled = DocItemListCanGoNext;

			base.RefreshDisplay();
		}

		/// <summary>
		/// A document can be stamped only when its security flags allow commenting.
		/// </summary>
		protected override bool SecurityCheck(Document pDoc)
		{
			return pDoc.DocSecurityFlags.CanComment;
		}

		/// <summary>
		/// Despite its name, this is wired to the form's Load event.
		/// </summary>
		void comboBoxStamp_VisibleChanged(object sender, EventArgs e)
		{
			ProcessLastUsedStampFile();
		}

		/// <summary>
		/// Restores the last-used stamp only when the saved path's directory equals m_oStampPath as
		/// a string and its file name is listed in the combo; otherwise every control is reset.
		/// </summary>
		private void ProcessLastUsedStampFile()
		{
			RefreshStampPath();
			bool exists = false;
			string lastUsedFilename = PreferenceKeg.ApplyStampFileName;
			if (!string.IsNullOrEmpty(lastUsedFilename))
			{
				string dir = Path.GetDirectoryName(lastUsedFilename);
				if (dir == m_oStampPath)
				{
					string file = Path.GetFileName(lastUsedFilename);
					if (m_oStampCombo.Items.Contains(file))
					{
						exists = true;
					}
				}
			}
			if (exists)
			{
				m_oStampFileName = lastUsedFilename;
				// Selecting the item fires SelectedIndexChanged, and RefreshStampPreview resets
				// rotation, opacity, blend mode and scale from the stamp file. The saved values
				// must therefore be applied after this line to win.
				m_oStampCombo.SelectedItem = Path.GetFileName(m_oStampFileName);
				m_oStampOrigin = PreferenceKeg.ApplyStampAnchor;
				SetAlignment();

				m_oXPosition = PreferenceKeg.ApplyStampX;
				PopulatePosition(m_oTextBoxX, m_oXPosition);

				m_oYPosition = PreferenceKeg.ApplyStampY;
				PopulatePosition(m_oTextBoxY, m_oYPosition);

				m_oNumericUpDownRotation.Value = (decimal)PreferenceKeg.ApplyStampRotation;
				// Preferences hold scale and opacity as fractions, while the spinners show
				// percent; for example 0.5 is shown as 50.
				m_oNumericUpDownScale.Value = (decimal)(PreferenceKeg.ApplyStampScale * 100f);
				m_oNumericUpDownOpacity.Value = (decimal)(PreferenceKeg.ApplyStampOpacity * 100f);
				m_oComboBoxBlendMode.SelectedIndex = (int)PreferenceKeg.ApplyStampBlendMode;
				m_oLockCheckBox.Checked = PreferenceKeg.ApplyStampLock;
			}
			else
			{
				ClearControls();
			}
		}

		/// <summary>
		/// The flag is cleared in finally even if GetStampFolder or the repopulation throws.
		/// PopulateStampFiles refreshes the preview directly, so suppressing the event does not
		/// leave the preview stale.
		/// </summary>
		private void RefreshStampPath()
		{
			try
			{
				m_oIgnoreWatcherEvents = true;
				string path = StampUtil.GetStampFolder();
				if (path != m_oStampPath)
				{
					m_oStampPath = path;
					m_oLabelFolder.Text = m_oStampPath;
					m_oStampWatcher.Path = m_oStampPath;
					m_oToolTip.SetToolTip(m_oLabelFolder, m_oStampPath);
					PopulateStampFiles();
				}
			}
			finally
			{
				m_oIgnoreWatcherEvents = false;
			}
		}

		/// <summary>
		/// Populate the stamps dropdown with the stamps in the selected folder.
		/// </summary>
		private void PopulateStampFiles()
		{
			// Lists only *.brx files and stores bare file names; other code rebuilds the full path
			// by joining m_oStampPath and "\\".
			m_oStampCombo.Items.Clear();

			string[] files = Directory.GetFiles(m_oStampPath, "*.brx");
			foreach (string file in files)
			{
				string name = Path.GetFileName(file);
				m_oStampCombo.Items.Add(name);
			}

			// The list starts with nothing selected, so the following preview refresh runs with a
			// null file name.
			m_oStampCombo.SelectedItem = null;
			RefreshStampPreview();
		}

		#region Control Events
		/// <summary>
		/// On a successful load the stamp's own blend mode, opacity and rotation replace the
		/// control values and scale returns to 100 percent; on failure all controls are cleared.
		/// Exceptions are reported, not rethrown.
		/// </summary>
		private void RefreshStampPreview()
		{
			try
			{
				this.m_oStampFileName = null;
				if (m_oStampCombo.SelectedItem != null)
				{
					this.m_oStampFileName = m_oStampPath + "\\" + (string)m_oStampCombo.SelectedItem;
				}

				if (m_oStampPreviewer.LoadStamp(this.m_oStampFileName))
				{
					m_oComboBoxBlendMode.SelectedItem = GetBlendModeItem(m_oStampPreviewer.StampProperties.BlendMode);
					m_oNumericUpDownOpacity.Value = (decimal)(m_oStampPreviewer.StampProperties.Opacity * 100.0);
					m_oNumericUpDownScale.Value = 100;
					m_oNumericUpDownRotation.Value = (decimal)m_oStampPreviewer.StampProperties.Rotation;

					m_oStampSize = new SizeF((float)m_oStampPreviewer.StampProperties.WidthInPixels, (float)m_oStampPreviewer.StampProperties.HeightInPixels);
					DateTime creationTime = File.GetCreationTime(this.m_oStampFileName);

					m_oStampName.Text = m_oStampPreviewer.StampProperties.Name;
					m_oStampAuthor.Text = m_oStampPreviewer.StampProperties.Author;

					// Width and height are converted and shown with two decimals, for example
					// "1.50 in x 0.75 in"; the unit text here is a literal, not the resource used
					// for the X/Y labels.
					float width = m_oRedline.Units.ConvertPointsToUnits(m_oStampSize.Width);
					float height = m_oRedline.Units.ConvertPointsToUnits(m_oStampSize.Height);
					string szUnits = PreferenceKeg.ApplicationUnits == PreferenceKeg.UnitsEnu.In ? "in" : "cm";
					m_oStampSizeValue.Text = width.ToString("0.00") + " " + szUnits + " x " + height.ToString("0.00") + " " + szUnits;

					m_oStampDateValue.Text = creationTime.ToShortDateString() + "  " + creationTime.ToShortTimeString();
				}
				else
				{
					ClearControls();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Clear all stamp properties,
		/// </summary>
		private void ClearControls()
		{
			// Restores the defaults: first blend mode, 100% opacity and scale, 0° rotation,
			// upper-left anchor, zero offsets, and no stamp in the previewer.
			m_oComboBoxBlendMode.SelectedIndex = 0;
			m_oNumericUpDownOpacity.Value = 100;
			m_oNumericUpDownScale.Value = 100;
			m_oNumericUpDownRotation.Value = 0;
			m_oStampName.Text = "";
			m_oStampAuthor.Text = "";
			m_oStampSizeValue.Text = "";
			m_oStampDateValue.Text = "";

			m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.UpperLeft;
			SetAlignment();

			m_oXPosition = 0.0f;
			m_oYPosition = 0.0f;
			PopulatePosition(m_oTextBoxX, m_oXPosition);
			PopulatePosition(m_oTextBoxY, m_oYPosition);
			m_oStampCombo.Text = "";
			m_oStampPreviewer.CloseStamp();
		}
		#endregion control events

		#region OK/Cancel Button Actions
		/// <summary>
		/// Event handler for Ok button. Start the processing of the selected pages.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Total pages over all documents; it feeds the empty-selection check and the per-page
			// progress step.
			int n = 0;
			foreach (PageRangeDocItem item in DocItemList)
			{
				n += item.Pages.Count;
			}

			// The stamp check comes before the page check; DialogResult.None keeps the dialog open
			// after the message.
			if (m_oStampFileName == null)
			{
				DialogMessage message = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg){Statement = Resources.strl_Msg_NeedValidStampSelection};
				message.ShowDialog(this);

				DialogResult = DialogResult.None;
				return;
			}
			if (n == 0)
			{
				DialogMessage message = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg) { Statement = Resources.strl_Msg_NeedValidPageSelection };
				message.ShowDialog(this);

				DialogResult = DialogResult.None;
				return;
			}
			

			// When TmpDocuments is non-empty the user must confirm through the message handler,
			// and any answer other than OK keeps the dialog open.
			if (TmpDocuments.Count > 0)
			{
			    if (m_oRedline.MessageHandler.ShowDialog(DialogMessage.DialogMessageEnum.Msg, Resources.strl_Msg_StampMulti, "StampMuiltiModMsg", true) != DialogResult.OK)
			    {
			        DialogResult = DialogResult.None;
			        return;
			    }
			}

			m_oRotation = (float) m_oNumericUpDownRotation.Value;
			// Spinner percent becomes a fraction: 150 becomes 1.5.
			m_oScale = (float) m_oNumericUpDownScale.Value/100f;
			m_oOpacity = (float)m_oNumericUpDownOpacity.Value/100f;

			// Assumes a blend item is selected, which ClearControls (index 0) and the preview load
			// normally provide.
			m_oBlendMode = ((BlendModeItem) m_oComboBoxBlendMode.SelectedItem).BlendMode;

			m_oLockStamp = m_oLockCheckBox.Checked;

			// Save off settings in the uset prefs
			PreferenceKeg.ApplyStampFileName = m_oStampFileName;
			// Preferences are written before stamping starts, so they persist even if the run is
			// cancelled.
			PreferenceKeg.ApplyStampAnchor = m_oStampOrigin;
			PreferenceKeg.ApplyStampX = m_oXPosition;
			PreferenceKeg.ApplyStampY = m_oYPosition;

			PreferenceKeg.ApplyStampRotation = m_oRotation;
			PreferenceKeg.ApplyStampScale = m_oScale;
			PreferenceKeg.ApplyStampOpacity = m_oOpacity;
			PreferenceKeg.ApplyStampBlendMode = m_oBlendMode;
			PreferenceKeg.ApplyStampLock = m_oLockStamp;

			// Set up the ProgressDialog...
			m_oProgressDialog.Message = Resources.strl_Msg_AddingStamps;
			m_oApplied = false;
			// n is at least 1 here because of the earlier check; with 4 pages each step is 0.25.
			m_oIncPerPage = 1.0f/n;
            // Reset because the static flag may still be set from an earlier cancelled run.
            m_oKillThread = false;
			// The thread will run, so display the progress window...
			m_oProgressDialog.ShowDialog(this);

			// Reached after the modal progress dialog closes, whether the run finished or was
			// cancelled.
			CleanUp();
		}

		/// <summary>
		/// Event handler for thumbnailContainer first button, goes to the previous document
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonFirst_Click(object sender, EventArgs e)
		{
			DocItemPrevious();
			RefreshDisplay();
		}

		/// <summary>
		/// Event handler for thumbnailContainer last button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonLast_Click(object sender, EventArgs e)
		{
			DocItemNext();
			RefreshDisplay();
		}

		/// <summary>
		/// Event handler for the add files button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonAddFiles_Click(object sender, EventArgs e)
		{
			// Rebuilds the header and range text afterwards, because the document list may have
			// changed.
			ShowPageRange(this, true, false);
			RefreshDisplay();
		}

		/// <summary>
		/// Event handler for label link clicked refresh..
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void linkLabelPreviewPageRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowPageRange(this, false, false);
			RefreshDisplay();
		}

		#region Handle Origin
		/// <summary>
		/// Each origin button stores its anchor and repaints the grid so only that button is
		/// highlighted.
		/// </summary>
		private void m_UpperLeft_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.UpperLeft;
			SetAlignment();
		}

		private void UpperMiddle_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.UpperCenter;
			SetAlignment();
		}
		private void m_UpperRight_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.UpperRight;
			SetAlignment();
		}

		private void loweright_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.LowerRight;
			SetAlignment();
		}

		private void LowerCenter_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.LowerCenter;
			SetAlignment();
		}
		private void LowerLeft_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.LowerLeft;
			SetAlignment();
		}

		private void MiddleRight_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.MiddleRight;
			SetAlignment();
		}

		private void MiddleCenter_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.MiddleCenter;
			SetAlignment();
		}

		private void MiddleLeft_Click(object sender, EventArgs e)
		{
			this.m_oStampOrigin = AnnotationBRXStamp.StampOriginEnum.MiddleLeft;
			SetAlignment();
		}

		/// <summary>
		/// Paints the button that matches m_oStampOrigin black and the other eight in the control
		/// colour.
		/// </summary>
		void SetAlignment()
		{
			m_oUpperLeft.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.UpperLeft ? Color.Black : SystemColors.Control;
			m_oUpperMiddle.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.UpperCenter ? Color.Black : SystemColors.Control;
			m_oUpperRight.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.UpperRight ? Color.Black : SystemColors.Control;
			m_oMiddleCenter.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.MiddleCenter ? Color.Black : SystemColors.Control;
			m_oLowerLeft.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.LowerLeft ? Color.Black : SystemColors.Control;
			m_oLowerCenter.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.LowerCenter ? Color.Black : SystemColors.Control;
			m_oLowerRight.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.LowerRight ? Color.Black : SystemColors.Control;
			m_oMiddleLeft.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.MiddleLeft ? Color.Black : SystemColors.Control;
			m_oMiddleRight.BackColor = m_oStampOrigin == AnnotationBRXStamp.StampOriginEnum.MiddleRight ? Color.Black : SystemColors.Control;
		}
		#endregion
		#endregion OK/Cancel Button Actions


		#region Stamp Positioning
		/// <summary>
		/// Converts a stored point value into display units with four decimals, for example 1.5
		/// becomes "1.5000".
		/// </summary>
		private void PopulatePosition(TextBox pTextBox, float pValue)
		{
			float val = m_oRedline.Units.ConvertPointsToUnits(pValue);
			pTextBox.Text = val.ToString("0.0000");
		}

		/// <summary>
		/// Commits the typed value when the box loses focus.
		/// </summary>
		private void HandlePositionText(object sender, EventArgs e)
		{
			HandlePositionText(sender as TextBox);
		}

		/// <summary>
		/// Filters keystrokes through CentralCommand so the box takes numeric keypad input.
		/// </summary>
		private void HandlePosText(object sender, KeyPressEventArgs e)
		{
			m_oRedline.CentralCommand.FilterKeystrokesNumericKeypad((sender as TextBox).Text, true, e);
		}
		private void HandlePositionEnterKey(TextBoxEnterKey pNumTextBox)
		{
			HandlePositionText(pNumTextBox);
		}

		/// <summary>
		/// A parsed value is converted from display units to points and stored; unparsable text
		/// keeps the old value. In both cases the box is rewritten from the stored value, so typing
		/// "abc" reverts to the previous number. Parsing uses the current culture.
		/// </summary>
		private void HandlePositionText(TextBox pNumTextBox)
		{
			float number;
			if (float.TryParse(pNumTextBox.Text, out number))
			{
				number = m_oRedline.Units.ConvertUnitsToPoints(number);

				if (pNumTextBox == m_oTextBoxX)
				{
					m_oXPosition = number;
				}
				else
				{
					m_oYPosition = number;
				}
			}

			if (pNumTextBox == m_oTextBoxX)
			{
				PopulatePosition(m_oTextBoxX, m_oXPosition);
			}
			else
			{
				PopulatePosition(m_oTextBoxY, m_oYPosition);
			}
		}
		#endregion stamp positioning

		/// <summary>
		/// Skipped during repopulation so the preview loads once the list is consistent again.
		/// </summary>
		private void comboBoxStamp_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_oIgnoreWatcherEvents)
				return;
			RefreshStampPreview();
		}

		/// <summary>
		/// Also fires when ClearControls or RefreshStampPreview set the spinner, which keeps the
		/// previewer's rotation in step with the control.
		/// </summary>
		private void numericUpDownRotation_ValueChanged(object sender, EventArgs e)
		{
			m_oStampPreviewer.StampProperties.Rotation = (double)this.m_oNumericUpDownRotation.Value;
			m_oStampPreviewer.Rotation = m_oStampPreviewer.StampProperties.Rotation;
		}

		private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
		{
			// Percent to fraction: 40 becomes 0.4 in the previewer.
			m_oStampPreviewer.Opacity = ((float)this.m_oNumericUpDownOpacity.Value) / 100.0f;
		}

		/// <summary>
		/// This only stores the new folder; the dialog picks it up in
		/// m_StampUtil_OnStampDirectoryChange when StampUtil raises that event.
		/// </summary>
		private void m_oButtonBrowse_Click(object sender, EventArgs e)
		{
			m_oFolderBrowserDialog.SelectedPath = m_oStampPath;
			if (m_oFolderBrowserDialog.ShowDialog(this.m_oRedline) == DialogResult.OK)
			{
				StampUtil.SetStampFolder(m_oFolderBrowserDialog.SelectedPath);
			}
		}

		/// <summary>
		/// Opens the selected stamp file through Process.Start with its full path; any failure is
		/// reported silently.
		/// </summary>
		private void m_oButtonEdit_Click(object sender, EventArgs e)
		{
			try
			{
				if (m_oStampCombo.SelectedIndex >= 0)
				{
					ProcessStartInfo info = new ProcessStartInfo();
					info.FileName = m_oStampPath + "\\" + (string)m_oStampCombo.SelectedItem;
					Process.Start(info);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}
		}

		/// <summary>
		/// Opens the stamp folder; any failure is ignored.
		/// </summary>
		private void toolStripMenuItemExplore_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(this.m_oStampPath);
			}
			catch
			{
			}
		}

		void m_StampUtil_OnStampDirectoryChange(string pFolderPath)
		{
			RefreshStampPath();
		}

		/// <summary>
		/// Handles Created, Changed and Deleted; SynchronizingObject is the form, so these run on
		/// the UI thread. Deletions are batched: restarting the timer on each one delays processing
		/// until 500 ms pass without another deletion.
		/// </summary>
		private void m_oStampWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			try
			{
				switch (e.ChangeType)
				{
					case WatcherChangeTypes.Deleted:
						// this is a dumb race condition workaround because apparently windows doesn't care about the events it fires :(
						m_oProgressWatch.Stop();
						lock (m_oLock)
						{
							m_oDeletedFiles.Add(e.FullPath);
						}
						m_oProgressWatch.Start();
						break;
					default:
						string filename = Path.GetFileName(e.FullPath);
						string prev = m_oStampCombo.Text;
						// True when the changed file is the selected stamp; only then is there a
						// short wait before it is read again.
						bool changed = (prev == filename);
						try
						{
							m_oIgnoreWatcherEvents = true;
							PopulateStampFiles();

							// Re-selects the entry that was selected before the list was rebuilt,
							// matching by its text.
							m_oStampCombo.Text = prev;
						}
						finally
						{
							m_oIgnoreWatcherEvents = false;
						}
						if (changed)
						{
							System.Threading.Thread.Sleep(100); // pseudo hack for windows locking the file we just tried to read sometimes.
						}
						RefreshStampPreview();
						break;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// If the selected stamp was renamed, the selection follows it to the new name; otherwise
		/// the current selection is kept. The flag is cleared in the outer finally even when an
		/// error is reported.
		/// </summary>
		private void m_oStampWatcher_Renamed(object sender, RenamedEventArgs e)
		{
			try
			{
				try
				{
					bool changed = this.m_oStampCombo.Text == e.OldName;
					string followup = changed ? Path.GetFileName(e.FullPath) : this.m_oStampCombo.Text;

					m_oIgnoreWatcherEvents = true;
					PopulateStampFiles();
					m_oStampCombo.SelectedItem = followup;
					RefreshStampPreview();
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}
			}
			finally
			{
				m_oIgnoreWatcherEvents = false;
			}
		}

		/// <summary>
		/// The timer is one-shot and is restarted by the next deletion. Each queued path is checked
		/// again with File.Exists, so a file deleted and recreated in the meantime stays listed.
		/// </summary>
		private void m_oProgressWatch_Tick(object sender, EventArgs e)
		{
			try
			{
				m_oProgressWatch.Stop();

				lock (m_oLock)
				{
					foreach (string file in m_oDeletedFiles)
					{
						if (!File.Exists(file))
						{
							string filename = Path.GetFileName(file);
							if (m_oStampCombo.Items.Contains(filename))
							{
								int idx = m_oStampCombo.Items.IndexOf(filename);
								bool test = (idx == m_oStampCombo.SelectedIndex);
								m_oStampCombo.Items.RemoveAt(idx);
								// When the selected item is removed, the item now at the same
								// index is selected, or the first one if the removed item was
								// last. With [a,b,c], deleting selected b selects c, and deleting
								// selected c selects a. An empty list falls back to
								// RefreshStampPath.
								if (test)
								{
									if (idx < m_oStampCombo.Items.Count)
									{
										m_oStampCombo.SelectedIndex = idx;
									}
									else if (m_oStampCombo.Items.Count > 0)
									{
										m_oStampCombo.SelectedIndex = 0;
									}
									else
									{
										RefreshStampPath();
									}
								}
							}
						}
					}
					m_oDeletedFiles.Clear();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Applies the stamp to all selected pages.
		/// </summary>
		private void ProgressProcess()
		{
            m_oCurPage = null;

			int n = 0;
			foreach (PageRangeDocItem item in DocItemList)
			{
				if (item.Pages.Count == 0)
					continue;

				Document doc = (Document) item.Document;
				List<int> pageRange = item.Pages;

				m_oApplied = false;
				m_oRedline.ProcessManager.Begin(doc, Resources.strl_stampAlertText, true, null);

				try
				{
                    for (int i = 0; i < pageRange.Count; i++)
                    {
	                    if (!m_oKillThread)
	                    {
		                    Page page = (Page) doc.DocCatalog.Pages[pageRange[i]];
		                    page.LoadAnnotations(false);
		                    AnnotationBRXStamp.ApplyStamp(page, m_oStampFileName, m_oStampSize, m_oStampOrigin, m_oXPosition, m_oYPosition, m_oRotation, m_oScale, m_oOpacity, m_oBlendMode, m_oLockStamp);
	                    }

                        // Progress is set before n is incremented, so with 4 pages it reports 0,
                        // 0.25, 0.5 and 0.75.
                        m_oProgressDialog.Progress = n*m_oIncPerPage;
                        n++;
                    }

					m_oApplied = !m_oKillThread;
				}
				finally
				{
					if (m_oApplied)
					{
						m_oRedline.ProcessManager.End(doc);
					}
					else
					{
						m_oRedline.ProcessManager.Cancel(doc);
					}
				}

				if (!m_oApplied)
					return;
			}

			// Reload the file...
			m_oRedline.Invoke(new Redline.RedlineHandler(m_oRedline.RefreshTabs));
			// Both refreshes go through m_oRedline.Invoke, so they run on the control's thread
			// after stamping.
			m_oRedline.Invoke(new Redline.RedlineHandler(RefreshOverviewTab));
		}

		/// <summary>
		/// Updates the Markups Overview
		/// </summary>
		private void RefreshOverviewTab()
		{
			PDFDocumentTab tab = m_oRedline.ActiveViewManager.DocumentView.DocumentTab as PDFDocumentTab;
			if (tab != null)
			{
				DockTabMarkup markup = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
				// The next meth needs to be invoked, or we can't change a control from another thread..
				markup.RebuildMarkupList(tab);
			}
		}

		/// <summary>
		/// Disposes of the resources (other than memory) used by the Control.
		/// </summary>
		/// <param name="disposing">Set this to true to dispose managed resources, false to not.</param>
		protected override void Dispose( bool disposing )
		{
			// Detaches the static StampUtil event and disposes the watcher explicitly before the
			// designer components.
			if( disposing )
			{
				StampUtil.OnStampDirectoryChange -= m_StampUtil_OnStampDirectoryChange;
				if (m_oStampWatcher != null) m_oStampWatcher.Dispose();
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Intialization of the rest of the control state
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogStamp));
			this.m_oGroupBoxPageRange = new System.Windows.Forms.GroupBox();
			this.m_oLabelPreviewFileName = new System.Windows.Forms.Label();
			this.m_oLabelPreviewRange = new System.Windows.Forms.LinkLabel();
			this.m_oToolStripPanel = new System.Windows.Forms.Panel();
			this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
			this.m_oToolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
			this.m_oToolStripButtonLast = new System.Windows.Forms.ToolStripButton();
			this.agroupBoxStampSelection = new System.Windows.Forms.GroupBox();
			this.m_oStampPreviewer = new StampPreviewer();
			this.m_oStampFolderBrowseButton = new System.Windows.Forms.Button();
			this.m_oLabelFolder = new System.Windows.Forms.Label();
			this.m_oContextMenuStripStampPath = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_oToolStripExplore = new System.Windows.Forms.ToolStripMenuItem();
			this.m_oNumericUpDownScale = new System.Windows.Forms.NumericUpDown();
			this.m_oNumericUpDownRotation = new System.Windows.Forms.NumericUpDown();
			this.m_oNumericUpDownOpacity = new System.Windows.Forms.NumericUpDown();
			this.m_oScaleUnitsLabel = new System.Windows.Forms.Label();
			this.m_oRotationUnitLabel = new System.Windows.Forms.Label();
			this.m_oScaleLabel = new System.Windows.Forms.Label();
			this.m_oRotationLabel = new System.Windows.Forms.Label();
			this.m_oOpacityUnitsLabel = new System.Windows.Forms.Label();
			this.m_oOpacityLabel = new System.Windows.Forms.Label();
			this.m_oComboBoxBlendMode = new System.Windows.Forms.ComboBox();
			this.m_oBlendModeLabel = new System.Windows.Forms.Label();
			this.m_oStampDateValue = new System.Windows.Forms.Label();
			this.m_oStampDateLabel = new System.Windows.Forms.Label();
			this.m_oStampSizeValue = new System.Windows.Forms.Label();
			this.m_oStampSizeLabel = new System.Windows.Forms.Label();
			this.m_oStampAuthor = new System.Windows.Forms.Label();
			this.m_oStampAuthorLabel = new System.Windows.Forms.Label();
			this.m_oStampName = new System.Windows.Forms.Label();
			this.m_oStampNameLabel = new System.Windows.Forms.Label();
			this.m_oStampCombo = new System.Windows.Forms.ComboBox();
			this.agroupBoxStampPosition = new System.Windows.Forms.GroupBox();
			this.m_oMiddleRight = new System.Windows.Forms.Button();
			this.m_oMiddleLeft = new System.Windows.Forms.Button();
			this.m_oLockCheckBox = new System.Windows.Forms.CheckBox();
			this.m_oTextBoxY = new TextBoxEnterKey();
			this.m_oTextBoxX = new TextBoxEnterKey();
			this.m_oAlignmentLabel = new System.Windows.Forms.Label();
			this.m_oYUnitsLabel = new System.Windows.Forms.Label();
			this.m_oYLabel = new System.Windows.Forms.Label();
			this.m_oXUnitsLabel = new System.Windows.Forms.Label();
			this.m_oXLabel = new System.Windows.Forms.Label();
			this.m_oLowerRight = new System.Windows.Forms.Button();
			this.m_oLowerCenter = new System.Windows.Forms.Button();
			this.m_oLowerLeft = new System.Windows.Forms.Button();
			this.m_oMiddleCenter = new System.Windows.Forms.Button();
			this.m_oUpperRight = new System.Windows.Forms.Button();
			this.m_oUpperMiddle = new System.Windows.Forms.Button();
			this.m_oUpperLeft = new System.Windows.Forms.Button();
			this.m_oButtonAddFile = new System.Windows.Forms.Button();
			this.m_oToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.m_oButtonEdit = new System.Windows.Forms.Button();
			this.m_oStampWatcher = new System.IO.FileSystemWatcher();
			this.m_oFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.m_oProgressWatch = new System.Windows.Forms.Timer(this.components);
			this.m_oGroupBoxPageRange.SuspendLayout();
			this.m_oToolStripPanel.SuspendLayout();
			this.toolStripNavigation.SuspendLayout();
			this.agroupBoxStampSelection.SuspendLayout();
			this.m_oContextMenuStripStampPath.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oNumericUpDownScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oNumericUpDownRotation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oNumericUpDownOpacity)).BeginInit();
			this.agroupBoxStampPosition.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oStampWatcher)).BeginInit();
			this.SuspendLayout();
			// 
			// labelPagesOf
			// 
			resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
			// 
			// textBoxEndPage
			// 
			resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
			// 
			// labelPageTo
			// 
			resources.ApplyResources(this.labelPageTo, "labelPageTo");
			// 
			// textBoxStartPage
			// 
			resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
			// 
			// radioButtonPages
			// 
			resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
			// 
			// radioButtonSelectedPages
			// 
			resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
			// 
			// radioButtonAllPages2
			// 
			resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// m_oGroupBoxPageRange
			//
			resources.ApplyResources(this.m_oGroupBoxPageRange, "groupBoxPageRange");
			this.m_oGroupBoxPageRange.Controls.Add(this.m_oLabelPreviewFileName);
			this.m_oGroupBoxPageRange.Controls.Add(this.m_oLabelPreviewRange);
			this.m_oGroupBoxPageRange.Controls.Add(this.m_oToolStripPanel);
			this.m_oGroupBoxPageRange.Controls.Add(this.radioButtonAllPages2);
			this.m_oGroupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
			this.m_oGroupBoxPageRange.Controls.Add(this.radioButtonPages);
			this.m_oGroupBoxPageRange.Controls.Add(this.labelPagesOf);
			this.m_oGroupBoxPageRange.Controls.Add(this.textBoxEndPage);
			this.m_oGroupBoxPageRange.Controls.Add(this.labelPageTo);
			this.m_oGroupBoxPageRange.Controls.Add(this.textBoxStartPage);
			this.m_oGroupBoxPageRange.Name = "groupBoxPageRange";
			this.m_oGroupBoxPageRange.TabStop = false;
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.textBoxStartPage, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.labelPageTo, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.textBoxEndPage, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.labelPagesOf, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.radioButtonPages, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.m_oToolStripPanel, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.m_oLabelPreviewRange, 0);
			this.m_oGroupBoxPageRange.Controls.SetChildIndex(this.m_oLabelPreviewFileName, 0);
			// 
			// m_oLabelPreviewFileName
			//
			resources.ApplyResources(this.m_oLabelPreviewFileName, "labelPreviewFileName");
			this.m_oLabelPreviewFileName.AutoEllipsis = true;
			this.m_oLabelPreviewFileName.Name = "labelPreviewFileName";
			// 
			// m_oLabelPreviewRange
			//
			resources.ApplyResources(this.m_oLabelPreviewRange, "linkLabelPreviewPageRange");
			this.m_oLabelPreviewRange.Name = "linkLabelPreviewPageRange";
			this.m_oLabelPreviewRange.TabStop = true;
			this.m_oLabelPreviewRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPreviewPageRange_LinkClicked);
			// 
			// m_oToolStripPanel
			// 
			this.m_oToolStripPanel.Controls.Add(this.toolStripNavigation);
			resources.ApplyResources(this.m_oToolStripPanel, "panelNavigation");
			this.m_oToolStripPanel.Name = "panelNavigation";
			// 
			// toolStripNavigation
			//
			resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
			this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
			this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_oToolStripButtonFirst,
            this.m_oToolStripButtonLast});
			this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStripNavigation.Name = "toolStripNavigation";
			this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// m_oToolStripButtonFirst
			// 
			this.m_oToolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_oToolStripButtonFirst.Image = global::Mirilix.Redline.Properties.Resources.arrow_first;
			resources.ApplyResources(this.m_oToolStripButtonFirst, "toolStripButtonFirst");
			this.m_oToolStripButtonFirst.Name = "toolStripButtonFirst";
			this.m_oToolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
			// 
			// m_oToolStripButtonLast
			// 
			this.m_oToolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_oToolStripButtonLast.Image = global::Mirilix.Redline.Properties.Resources.arrow_last;
			resources.ApplyResources(this.m_oToolStripButtonLast, "toolStripButtonLast");
			this.m_oToolStripButtonLast.Name = "toolStripButtonLast";
			this.m_oToolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
			// 
			// m_oGroupBoxStampSelection
			// 
			resources.ApplyResources(this.agroupBoxStampSelection, "groupBoxStampSelection");
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampPreviewer);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampFolderBrowseButton);
			this.agroupBoxStampSelection.Controls.Add(this.m_oLabelFolder);
			this.agroupBoxStampSelection.Controls.Add(this.m_oNumericUpDownScale);
			this.agroupBoxStampSelection.Controls.Add(this.m_oNumericUpDownRotation);
			this.agroupBoxStampSelection.Controls.Add(this.m_oNumericUpDownOpacity);
			this.agroupBoxStampSelection.Controls.Add(this.m_oScaleUnitsLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oRotationUnitLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oScaleLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oRotationLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oOpacityUnitsLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oOpacityLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oComboBoxBlendMode);
			this.agroupBoxStampSelection.Controls.Add(this.m_oBlendModeLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampDateValue);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampDateLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampSizeValue);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampSizeLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampAuthor);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampAuthorLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampName);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampNameLabel);
			this.agroupBoxStampSelection.Controls.Add(this.m_oStampCombo);
			this.agroupBoxStampSelection.Name = "groupBoxStampSelection";
			this.agroupBoxStampSelection.TabStop = false;
			// 
			// m_oStampPreviewer
			//
			this.m_oStampPreviewer.BackColor = System.Drawing.Color.White;
			this.m_oStampPreviewer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oStampPreviewer.KeepAnnotAlive = false;
			resources.ApplyResources(this.m_oStampPreviewer, "stampPreviewer");
			this.m_oStampPreviewer.Name = "stampPreviewer";
			this.m_oStampPreviewer.Opacity = 1D;
			this.m_oStampPreviewer.Rotation = 0D;
			this.m_oStampPreviewer.ToolTip = "";
			// 
			// m_oButtonBrowse
			//
			resources.ApplyResources(this.m_oStampFolderBrowseButton, "buttonBrowse");
			this.m_oStampFolderBrowseButton.Name = "buttonBrowse";
			this.m_oStampFolderBrowseButton.UseVisualStyleBackColor = true;
			this.m_oStampFolderBrowseButton.Click += new System.EventHandler(this.m_oButtonBrowse_Click);
			// 
			// m_oLabelFolder
			//
			this.m_oLabelFolder.AutoEllipsis = true;
			this.m_oLabelFolder.ContextMenuStrip = this.m_oContextMenuStripStampPath;
			resources.ApplyResources(this.m_oLabelFolder, "labelFolder");
			this.m_oLabelFolder.Name = "labelFolder";
			// 
			// m_oContextMenuStripStampPath
			//
			this.m_oContextMenuStripStampPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_oToolStripExplore});
			this.m_oContextMenuStripStampPath.Name = "contextMenuStripStampPath";
			resources.ApplyResources(this.m_oContextMenuStripStampPath, "contextMenuStripStampPath");
			// 
			// m_oToolStripExplore
			//
			this.m_oToolStripExplore.Name = "toolStripMenuItemExplore";
			resources.ApplyResources(this.m_oToolStripExplore, "toolStripMenuItemExplore");
			this.m_oToolStripExplore.Click += new System.EventHandler(this.toolStripMenuItemExplore_Click);
			// 
			// m_oNumericUpDownScale
			//
			this.m_oNumericUpDownScale.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			resources.ApplyResources(this.m_oNumericUpDownScale, "numericUpDownScale");
			this.m_oNumericUpDownScale.Maximum = new decimal(new int[] {
            800,
            0,
            0,
            0});
			this.m_oNumericUpDownScale.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.m_oNumericUpDownScale.Name = "numericUpDownScale";
			this.m_oNumericUpDownScale.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// m_oNumericUpDownRotation
			//
			this.m_oNumericUpDownRotation.Increment = new decimal(new int[] {
            15,
            0,
            0,
            0});
			resources.ApplyResources(this.m_oNumericUpDownRotation, "numericUpDownRotation");
			this.m_oNumericUpDownRotation.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this.m_oNumericUpDownRotation.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
			this.m_oNumericUpDownRotation.Name = "numericUpDownRotation";
			this.m_oNumericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownRotation_ValueChanged);
			// 
			// m_oNumericUpDownOpacity
			//
			this.m_oNumericUpDownOpacity.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			resources.ApplyResources(this.m_oNumericUpDownOpacity, "numericUpDownOpacity");
			this.m_oNumericUpDownOpacity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_oNumericUpDownOpacity.Name = "numericUpDownOpacity";
			this.m_oNumericUpDownOpacity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_oNumericUpDownOpacity.ValueChanged += new System.EventHandler(this.numericUpDownOpacity_ValueChanged);
			// 
			// m_oScaleUnitsLabel
			//
			resources.ApplyResources(this.m_oScaleUnitsLabel, "labelScalePercent");
			this.m_oScaleUnitsLabel.Name = "labelScalePercent";
			// 
			// m_oRotationUnitLabel
			//
			resources.ApplyResources(this.m_oRotationUnitLabel, "labelRotationDegrees");
			this.m_oRotationUnitLabel.Name = "labelRotationDegrees";
			// 
			// m_oScaleLabel
			//
			resources.ApplyResources(this.m_oScaleLabel, "labelScale");
			this.m_oScaleLabel.Name = "labelScale";
			// 
			// m_oRotationLabel
			//
			resources.ApplyResources(this.m_oRotationLabel, "labelRotation");
			this.m_oRotationLabel.Name = "labelRotation";
			// 
			// m_oOpacityUnitsLabel
			//
			resources.ApplyResources(this.m_oOpacityUnitsLabel, "labelOpacityPercent");
			this.m_oOpacityUnitsLabel.Name = "labelOpacityPercent";
			// 
			// m_oOpacityLabel
			//
			resources.ApplyResources(this.m_oOpacityLabel, "labelOpacity");
			this.m_oOpacityLabel.Name = "labelOpacity";
			// 
			// m_oComboBoxBlendMode
			//
			this.m_oComboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oComboBoxBlendMode.FormattingEnabled = true;
			resources.ApplyResources(this.m_oComboBoxBlendMode, "comboBoxBlendMode");
			this.m_oComboBoxBlendMode.Name = "comboBoxBlendMode";
			// 
			// m_oBlendModeLabel
			//
			resources.ApplyResources(this.m_oBlendModeLabel, "labelBlendMode");
			this.m_oBlendModeLabel.Name = "labelBlendMode";
			// 
			// m_oStampDateValue
			//
			resources.ApplyResources(this.m_oStampDateValue, "labelDateValue");
			this.m_oStampDateValue.Name = "labelDateValue";
			// 
			// m_oStampDateLabel
			//
			resources.ApplyResources(this.m_oStampDateLabel, "labelDate");
			this.m_oStampDateLabel.Name = "labelDate";
			// 
			// m_oStampSizeValue
			//
			resources.ApplyResources(this.m_oStampSizeValue, "labelSizeValue");
			this.m_oStampSizeValue.Name = "labelSizeValue";
			// 
			// m_oStampSizeLabel
			//
			resources.ApplyResources(this.m_oStampSizeLabel, "labelSize");
			this.m_oStampSizeLabel.Name = "labelSize";
			// 
			// m_oStampAuthor
			//
			resources.ApplyResources(this.m_oStampAuthor, "labelAuthorValue");
			this.m_oStampAuthor.Name = "labelAuthorValue";
			// 
			// m_oStampAuthorLabel
			//
			resources.ApplyResources(this.m_oStampAuthorLabel, "labelAuthor");
			this.m_oStampAuthorLabel.Name = "labelAuthor";
			// 
			// m_oStampName
			//
			resources.ApplyResources(this.m_oStampName, "labelNameValue");
			this.m_oStampName.Name = "labelNameValue";
			// 
			// m_oStampNameLabel
			//
			resources.ApplyResources(this.m_oStampNameLabel, "labelName");
			this.m_oStampNameLabel.Name = "labelName";
			// 
			// m_oStampCombo
			//
			this.m_oStampCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oStampCombo.FormattingEnabled = true;
			resources.ApplyResources(this.m_oStampCombo, "comboBoxStamp");
			this.m_oStampCombo.Name = "comboBoxStamp";
			this.m_oStampCombo.SelectedIndexChanged += new System.EventHandler(this.comboBoxStamp_SelectedIndexChanged);
			// 
			// m_oGroupBoxStampPosition
			// 
			resources.ApplyResources(this.agroupBoxStampPosition, "groupBoxStampPosition");
			this.agroupBoxStampPosition.Controls.Add(this.m_oMiddleRight);
			this.agroupBoxStampPosition.Controls.Add(this.m_oMiddleLeft);
			this.agroupBoxStampPosition.Controls.Add(this.m_oLockCheckBox);
			this.agroupBoxStampPosition.Controls.Add(this.m_oTextBoxY);
			this.agroupBoxStampPosition.Controls.Add(this.m_oTextBoxX);
			this.agroupBoxStampPosition.Controls.Add(this.m_oAlignmentLabel);
			this.agroupBoxStampPosition.Controls.Add(this.m_oYUnitsLabel);
			this.agroupBoxStampPosition.Controls.Add(this.m_oYLabel);
			this.agroupBoxStampPosition.Controls.Add(this.m_oXUnitsLabel);
			this.agroupBoxStampPosition.Controls.Add(this.m_oXLabel);
			this.agroupBoxStampPosition.Controls.Add(this.m_oLowerRight);
			this.agroupBoxStampPosition.Controls.Add(this.m_oLowerCenter);
			this.agroupBoxStampPosition.Controls.Add(this.m_oLowerLeft);
			this.agroupBoxStampPosition.Controls.Add(this.m_oMiddleCenter);
			this.agroupBoxStampPosition.Controls.Add(this.m_oUpperRight);
			this.agroupBoxStampPosition.Controls.Add(this.m_oUpperMiddle);
			this.agroupBoxStampPosition.Controls.Add(this.m_oUpperLeft);
			this.agroupBoxStampPosition.Name = "groupBoxStampPosition";
			this.agroupBoxStampPosition.TabStop = false;
			// 
			// m_oMiddleRight
			//
			resources.ApplyResources(this.m_oMiddleRight, "buttonAlignmentRightCenter");
			this.m_oMiddleRight.Name = "buttonAlignmentRightCenter";
			this.m_oMiddleRight.UseVisualStyleBackColor = true;
			this.m_oMiddleRight.Click += new System.EventHandler(this.MiddleRight_Click);
			// 
			// m_oMiddleLeft
			//
			resources.ApplyResources(this.m_oMiddleLeft, "buttonAlignmentLeftCenter");
			this.m_oMiddleLeft.Name = "buttonAlignmentLeftCenter";
			this.m_oMiddleLeft.UseVisualStyleBackColor = true;
			this.m_oMiddleLeft.Click += new System.EventHandler(this.MiddleLeft_Click);
			// 
			// m_oLockCheckBox
			//
			resources.ApplyResources(this.m_oLockCheckBox, "checkBoxLock");
			this.m_oLockCheckBox.Name = "checkBoxLock";
			this.m_oLockCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_oTextBoxY
			//
			resources.ApplyResources(this.m_oTextBoxY, "textBoxY");
			this.m_oTextBoxY.Name = "textBoxY";
			this.m_oTextBoxY.Leave += new System.EventHandler(this.HandlePositionText);
			this.m_oTextBoxY.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandlePosText);
			this.m_oTextBoxY.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.HandlePositionEnterKey);
			// 
			// m_oTextBoxX
			//
			resources.ApplyResources(this.m_oTextBoxX, "textBoxX");
			this.m_oTextBoxX.Name = "textBoxX";
			this.m_oTextBoxX.Leave += new System.EventHandler(this.HandlePositionText);
			this.m_oTextBoxX.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HandlePosText);
			this.m_oTextBoxX.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.HandlePositionEnterKey);
			// 
			// m_oAlignmentLabel
			//
			resources.ApplyResources(this.m_oAlignmentLabel, "labelAlignment");
			this.m_oAlignmentLabel.Name = "labelAlignment";
			// 
			// m_oYUnitsLabel
			//
			resources.ApplyResources(this.m_oYUnitsLabel, "labelYUnits");
			this.m_oYUnitsLabel.Name = "labelYUnits";
			// 
			// m_oYLabel
			//
			resources.ApplyResources(this.m_oYLabel, "labelY");
			this.m_oYLabel.Name = "labelY";
			// 
			// m_oXUnitsLabel
			//
			resources.ApplyResources(this.m_oXUnitsLabel, "labelXUnits");
			this.m_oXUnitsLabel.Name = "labelXUnits";
			// 
			// m_oXLabel
			//
			resources.ApplyResources(this.m_oXLabel, "labelX");
			this.m_oXLabel.Name = "labelX";
			// 
			// m_oLowerRight
			//
			resources.ApplyResources(this.m_oLowerRight, "buttonAlignmentLowerRight");
			this.m_oLowerRight.Name = "buttonAlignmentLowerRight";
			this.m_oLowerRight.UseVisualStyleBackColor = true;
			this.m_oLowerRight.Click += new System.EventHandler(this.loweright_Click);
			// 
			// m_oLowerCenter
			//
			resources.ApplyResources(this.m_oLowerCenter, "buttonAlignmentLowerCenter");
			this.m_oLowerCenter.Name = "buttonAlignmentLowerCenter";
			this.m_oLowerCenter.UseVisualStyleBackColor = true;
			this.m_oLowerCenter.Click += new System.EventHandler(this.LowerCenter_Click);
			// 
			// m_oLowerLeft
			//
			resources.ApplyResources(this.m_oLowerLeft, "buttonAlignmentLowerLeft");
			this.m_oLowerLeft.Name = "buttonAlignmentLowerLeft";
			this.m_oLowerLeft.UseVisualStyleBackColor = true;
			this.m_oLowerLeft.Click += new System.EventHandler(this.LowerLeft_Click);
			// 
			// m_oMiddleCenter
			//
			resources.ApplyResources(this.m_oMiddleCenter, "buttonAlignmentCenter");
			this.m_oMiddleCenter.Name = "buttonAlignmentCenter";
			this.m_oMiddleCenter.UseVisualStyleBackColor = true;
			this.m_oMiddleCenter.Click += new System.EventHandler(this.MiddleCenter_Click);
			// 
			// m_oUpperRight
			//
			resources.ApplyResources(this.m_oUpperRight, "buttonAlignmentUpperRight");
			this.m_oUpperRight.Name = "buttonAlignmentUpperRight";
			this.m_oUpperRight.UseVisualStyleBackColor = true;
			this.m_oUpperRight.Click += new System.EventHandler(this.m_UpperRight_Click);
			// 
			// m_oUpperMiddle
			//
			resources.ApplyResources(this.m_oUpperMiddle, "buttonAlignmentUpperCenter");
			this.m_oUpperMiddle.Name = "buttonAlignmentUpperCenter";
			this.m_oUpperMiddle.UseVisualStyleBackColor = true;
			this.m_oUpperMiddle.Click += new System.EventHandler(this.UpperMiddle_Click);
			// 
			// m_oUpperLeft
			//
			resources.ApplyResources(this.m_oUpperLeft, "buttonAlignmentUpperLeft");
			this.m_oUpperLeft.Name = "buttonAlignmentUpperLeft";
			this.m_oUpperLeft.UseVisualStyleBackColor = true;
			this.m_oUpperLeft.Click += new System.EventHandler(this.m_UpperLeft_Click);
			// 
			// m_oButtonAddFile
			//
			resources.ApplyResources(this.m_oButtonAddFile, "buttonAddFiles");
			this.m_oButtonAddFile.Name = "buttonAddFiles";
			this.m_oButtonAddFile.UseVisualStyleBackColor = true;
			this.m_oButtonAddFile.Click += new System.EventHandler(this.buttonAddFiles_Click);
			// 
			// m_oButtonEdit
			//
			resources.ApplyResources(this.m_oButtonEdit, "buttonEditStamp");
			this.m_oButtonEdit.Name = "buttonEditStamp";
			this.m_oButtonEdit.UseVisualStyleBackColor = true;
			this.m_oButtonEdit.Click += new System.EventHandler(this.m_oButtonEdit_Click);
			// 
			// m_oStampWatcher
			//
			this.m_oStampWatcher.EnableRaisingEvents = true;
			this.m_oStampWatcher.SynchronizingObject = this;
			this.m_oStampWatcher.Renamed += new System.IO.RenamedEventHandler(this.m_oStampWatcher_Renamed);
			this.m_oStampWatcher.Deleted += new System.IO.FileSystemEventHandler(this.m_oStampWatcher_Changed);
			this.m_oStampWatcher.Created += new System.IO.FileSystemEventHandler(this.m_oStampWatcher_Changed);
			this.m_oStampWatcher.Changed += new System.IO.FileSystemEventHandler(this.m_oStampWatcher_Changed);
			// 
			// m_oProgressWatch
			//
			this.m_oProgressWatch.Interval = 500;
			this.m_oProgressWatch.Tick += new System.EventHandler(this.m_oProgressWatch_Tick);
			// 
			// DialogStamp
			//
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_oButtonEdit);
			this.Controls.Add(this.m_oButtonAddFile);
			this.Controls.Add(this.agroupBoxStampPosition);
			this.Controls.Add(this.agroupBoxStampSelection);
			this.Controls.Add(this.m_oGroupBoxPageRange);
			this.Name = "DialogStamp";
			this.Load += new System.EventHandler(this.comboBoxStamp_VisibleChanged);
			this.Controls.SetChildIndex(this.m_oGroupBoxPageRange, 0);
			this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
			this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.agroupBoxStampSelection, 0);
			this.Controls.SetChildIndex(this.agroupBoxStampPosition, 0);
			this.Controls.SetChildIndex(this.m_oButtonAddFile, 0);
			this.Controls.SetChildIndex(this.m_oButtonEdit, 0);
			this.m_oGroupBoxPageRange.ResumeLayout(false);
			this.m_oGroupBoxPageRange.PerformLayout();
			this.m_oToolStripPanel.ResumeLayout(false);
			this.m_oToolStripPanel.PerformLayout();
			this.toolStripNavigation.ResumeLayout(false);
			this.toolStripNavigation.PerformLayout();
			this.agroupBoxStampSelection.ResumeLayout(false);
			this.agroupBoxStampSelection.PerformLayout();
			this.m_oContextMenuStripStampPath.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_oNumericUpDownScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oNumericUpDownRotation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_oNumericUpDownOpacity)).EndInit();
			this.agroupBoxStampPosition.ResumeLayout(false);
			this.agroupBoxStampPosition.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oStampWatcher)).EndInit();
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private GroupBox m_oGroupBoxPageRange;
		private Label m_oLabelPreviewFileName;
		private LinkLabel m_oLabelPreviewRange;
		private Panel m_oToolStripPanel;
		private ToolStrip toolStripNavigation;
		private ToolStripButton m_oToolStripButtonFirst;
		private ToolStripButton m_oToolStripButtonLast;
		private GroupBox agroupBoxStampSelection;
		private Label m_oScaleUnitsLabel;
		private Label m_oRotationUnitLabel;
		private Label m_oScaleLabel;
		private Label m_oRotationLabel;
		private Label m_oOpacityUnitsLabel;
		private Label m_oOpacityLabel;
		private ComboBox m_oComboBoxBlendMode;
		private Label m_oBlendModeLabel;
		private Label m_oStampDateValue;
		private Label m_oStampDateLabel;
		private Label m_oStampSizeValue;
		private Label m_oStampSizeLabel;
		private Label m_oStampAuthor;
		private Label m_oStampAuthorLabel;
		private Label m_oStampName;
		private Label m_oStampNameLabel;
		private ComboBox m_oStampCombo;
		private GroupBox agroupBoxStampPosition;
		private TextBoxEnterKey m_oTextBoxY;
		private TextBoxEnterKey m_oTextBoxX;
		private Label m_oAlignmentLabel;
		private Label m_oYUnitsLabel;
		private Label m_oYLabel;
		private Label m_oXUnitsLabel;
		private Label m_oXLabel;
		private Button m_oLowerRight;
		private Button m_oLowerCenter;
		private Button m_oLowerLeft;
		private Button m_oUpperRight;
		private Button m_oUpperMiddle;
		private Button m_oUpperLeft;
		private Button m_oStampFolderBrowseButton;
		private Label m_oLabelFolder;
		private Button m_oButtonAddFile;
		private ToolTip m_oToolTip;
		private Button m_oButtonEdit;
		private CheckBox m_oLockCheckBox;
		/// <summary>
		/// Its Path is set only by RefreshStampPath; the designer enables raising events and routes
		/// all four event kinds to this form.
		/// </summary>
		private FileSystemWatcher m_oStampWatcher;
		private FolderBrowserDialog m_oFolderBrowserDialog;
		private NumericUpDown m_oNumericUpDownScale;
		private NumericUpDown m_oNumericUpDownRotation;
		private NumericUpDown m_oNumericUpDownOpacity;
		private ContextMenuStrip m_oContextMenuStripStampPath;
		private ToolStripMenuItem m_oToolStripExplore;
		/// <summary>
		/// Despite its name, this 500 ms timer only processes the queued deletions.
		/// </summary>
		private System.Windows.Forms.Timer m_oProgressWatch;
		/// <summary>
		/// Holds the loaded stamp; its StampProperties supply the defaults and the size used when
		/// stamping.
		/// </summary>
		private StampPreviewer m_oStampPreviewer;
		private Button m_oMiddleLeft;
		private Button m_oMiddleCenter;
        private Button m_oMiddleRight;
	}
}
