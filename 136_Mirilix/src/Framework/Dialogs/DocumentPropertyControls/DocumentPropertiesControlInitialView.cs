/*
 * Shows a document's initial-view settings in a WinForms control and writes edits back to the
 * document's catalog. Setting Document copies the catalog's window flags, page layout, page mode,
 * and the open action's page and zoom into the controls. It also enables the editable controls
 * only when the document's security flags allow editing. ApplyChanges maps the control values back
 * in the same index order. ValidateChanges checks that the open-to text names a page, because
 * ApplyChanges leaves the open action unchanged when it does not. The full screen check box drives
 * UpdateDocumentModeComboBoxText, which rebuilds the page mode list, so that list must match the
 * check box before its index is set or read.
 */
namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DradeZa;
	using Mirilix.Core.Graphics;
	using DradeZa.Actions;

	/// <summary>
	/// User control for view settings for a document.
	/// </summary>
	public class DocumentPropertiesControlInitialView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Held so that ApplyChanges and ValidateChanges work on the same document the setter read
		/// its values from.
		/// </summary>
		private Document m_document;
		#region Components
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxUserInterfaceOptions;
		private System.Windows.Forms.CheckBox checkBoxHideToolBars;
		private System.Windows.Forms.CheckBox checkBoxHideWindowControls;
		private System.Windows.Forms.CheckBox checkBoxHideMenuBar;
		private System.Windows.Forms.GroupBox groupBoxWindowOptions;
		private System.Windows.Forms.CheckBox checkBoxCenterWindowOnScreen;
		private System.Windows.Forms.CheckBox checkBoxResizeWindowToInitialPage;
		/// <summary>
		/// Its CheckedChanged event is wired to UpdateDocumentModeComboBoxText, so every change of
		/// Checked rebuilds the document show list.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxOpenInFullScreenMode;
		private System.Windows.Forms.GroupBox groupBoxDocumentOptions;
		private System.Windows.Forms.Label labelWindowShow;
		/// <summary>
		/// Index 0 and index 1 map to DisplayDocTitle false and true, both when loading and when
		/// applying.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxWindowShow;
		private System.Windows.Forms.Label labelMagnification;
		/// <summary>
		/// Its Text can hold a percentage that is not one of its items, since the Document setter
		/// writes a computed zoom text into it.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxMagnification;
		private System.Windows.Forms.Label labelPageLayout;
		private System.Windows.Forms.ComboBox comboBoxPageLayout;
		private System.Windows.Forms.Label labelDocumentShow;
		private System.Windows.Forms.ComboBox comboBoxDocumentShow;
		private System.Windows.Forms.GroupBox groupBoxReadingOptions;
		private System.Windows.Forms.ComboBox comboBoxBinding;
		private System.Windows.Forms.ComboBox comboBoxLanguage;
		private System.Windows.Forms.Label labelLanguage;
		private System.Windows.Forms.Label labelBinding;
		private System.Windows.Forms.Label labelPrintScaling;
		private System.Windows.Forms.TextBox textBoxBaseUrl;
		private System.Windows.Forms.Label labelBaseUrl;
		private System.Windows.Forms.Label labelSearchIndex;
		private System.Windows.Forms.TextBox textBoxSearchIndex;
		private System.Windows.Forms.Label labelTrapped;
		private System.Windows.Forms.Button buttonClear;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.GroupBox groupBoxPDFSettings;
		private System.Windows.Forms.ComboBox comboBoxTrapped;
		private System.Windows.Forms.ComboBox comboBoxPrintScaling;
		/// <summary>
		/// Holds a page label, not an index; ApplyChanges and ValidateChanges both resolve it
		/// through FindPageIndex.
		/// </summary>
		private System.Windows.Forms.TextBox textBoxOpenTo;
		private System.Windows.Forms.Label labelOpenToPage;
		private System.Windows.Forms.Label labelOfPageCount;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public DocumentPropertiesControlInitialView()
		{
			// The designer creates comboBoxMagnification, so items can only be added after this
			// call. Their order fixes indices 0 to 5 as the named zoom modes used by the setter
			// and ApplyChanges, while picking a percentage item such as "25%" gives index 6 and
			// reaches the text parsing in ApplyChanges.
			this.InitializeComponent();

			this.comboBoxMagnification.Items.AddRange(
				new object[]
					{
						Properties.Resources.StrDefault,
						Properties.Resources.StrActualSize,
						Properties.Resources.StrFitPage,
						Properties.Resources.StrFitWidth,
						Properties.Resources.StrFitHeight,
						Properties.Resources.StrFitVisible,
						"25%", "50%", "75%", "100%", "125%", "150%",
						"200%", "400%", "800%", "1600%", "2400%", "3200%", "6400%"
					});
		}

		#region Properties

		/// <summary>
		/// Gets or sets the document.
		/// </summary>
		public Document Document
		{
			get
			{
				return m_document;
			}
			// Setting null only stores it and leaves the controls showing the previous document's
			// values.
			set
			{
				this.m_document = value;

				if (value != null)
				{
					// Now, apply the corresponding values
					this.checkBoxResizeWindowToInitialPage.Enabled =
						this.checkBoxOpenInFullScreenMode.Enabled =
						this.checkBoxHideToolBars.Enabled =
						this.checkBoxCenterWindowOnScreen.Enabled =
						this.checkBoxHideWindowControls.Enabled =
						this.checkBoxHideMenuBar.Enabled =
						this.comboBoxDocumentShow.Enabled =
						this.comboBoxBinding.Enabled =
						this.comboBoxMagnification.Enabled =
						this.comboBoxLanguage.Enabled =
						this.comboBoxPageLayout.Enabled =
						this.comboBoxPrintScaling.Enabled =
						this.comboBoxTrapped.Enabled =
						this.comboBoxWindowShow.Enabled =
						this.textBoxBaseUrl.Enabled =
						this.textBoxOpenTo.Enabled =
						this.labelWindowShow.Enabled =
						this.labelPageLayout.Enabled =
						this.labelMagnification.Enabled =
						this.labelDocumentShow.Enabled =
						this.labelOfPageCount.Enabled =
						this.labelOpenToPage.Enabled =
						this.m_document.DocSecurityFlags.CanEdit;

					// General properties
					this.checkBoxHideMenuBar.Checked = value.DocCatalog.HideMenuBar;
					this.checkBoxHideToolBars.Checked = value.DocCatalog.HideToolbar;
					this.checkBoxHideWindowControls.Checked = value.DocCatalog.HideWindowUI;
					this.checkBoxCenterWindowOnScreen.Checked = value.DocCatalog.CenterWindow;
					this.checkBoxResizeWindowToInitialPage.Checked = value.DocCatalog.FitWindow;
					// Flipping Checked first makes at least one of these two assignments change
					// the value. CheckedChanged therefore fires and the document show list is
					// rebuilt for the final state before its SelectedIndex is set below; for
					// example, false to false passes through true.
					this.checkBoxOpenInFullScreenMode.Checked = !this.checkBoxOpenInFullScreenMode.Checked;
					this.checkBoxOpenInFullScreenMode.Checked = value.DocCatalog.FullScreenMode;

					// Window settings
					this.comboBoxWindowShow.SelectedIndex = value.DocCatalog.DisplayDocTitle ? 1 : 0;
					// Each layout maps to its item index, the reverse of the switch in
					// ApplyChanges; a layout not listed leaves the previous selection.
					switch (value.DocCatalog.PageLayout)
					{
						case PageLayoutEnum.SinglePage:
							this.comboBoxPageLayout.SelectedIndex = 0;
							break;
						case PageLayoutEnum.OneColumn:
							this.comboBoxPageLayout.SelectedIndex = 1;
							break;
						case PageLayoutEnum.TwoColumnLeft:
							this.comboBoxPageLayout.SelectedIndex = 2;
							break;
						case PageLayoutEnum.TwoPageLeft:
							this.comboBoxPageLayout.SelectedIndex = 3;
							break;
						case PageLayoutEnum.TwoPageRight:
							this.comboBoxPageLayout.SelectedIndex = 4;
							break;
					}

					// Document settings
					switch (value.DocCatalog.PageMode)
					{
						case PageModeEnum.UseNone:
							this.comboBoxDocumentShow.SelectedIndex = 0;
							break;
						case PageModeEnum.UseOutlines:
							this.comboBoxDocumentShow.SelectedIndex = 1;
							break;
						case PageModeEnum.UseThumbs:
							this.comboBoxDocumentShow.SelectedIndex = 2;
							break;
						case PageModeEnum.UseOC:
							this.comboBoxDocumentShow.SelectedIndex = 3;
							break;
						case PageModeEnum.UseAttachments:
							this.comboBoxDocumentShow.SelectedIndex = 4;
							break;
						// In full screen the panel comes from NonFullScreenPageMode. Values
						// outside the first four, including UseAttachments, show as index 0,
						// because the full screen list holds only four items.
						case PageModeEnum.FullScreen:
							switch (value.DocCatalog.NonFullScreenPageMode)
							{
								case PageModeEnum.UseNone:
									this.comboBoxDocumentShow.SelectedIndex = 0;
									break;
								case PageModeEnum.UseOutlines:
									this.comboBoxDocumentShow.SelectedIndex = 1;
									break;
								case PageModeEnum.UseThumbs:
									this.comboBoxDocumentShow.SelectedIndex = 2;
									break;
								case PageModeEnum.UseOC:
									this.comboBoxDocumentShow.SelectedIndex = 3;
									break;
								default:
									this.comboBoxDocumentShow.SelectedIndex = 0;
									break;
							}
							break;
					}

					// A missing open action, or one that is not a go-to action, leaves the label
					// null and the magnification on Default.
					ActionGoTo action = value.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;

					string label = null;
					if (action != null)
					{
						// Open to page
						Destination destination = action.Destination;
						Page page = destination.Page;
						if (page != null)
							label = page.PageLabel(true);

						// Set when the destination matches one of the recognised zoom forms;
						// otherwise the magnification falls back to Default below.
						bool splca = false;
						switch (destination.DesintationType)
						{
							case Destination.DestinationTypeEnu.XYZ:
								// Only an XYZ destination with exactly three parameters, whose
								// first two are both -32768f, is read as a zoom; a zoom equal to
								// 1.0 selects Actual Size.
								if (destination.Params.Length == 3 &&
									destination.Params[0] == -32768f &&
									destination.Params[1] == -32768f)
								{
									splca = true;
									float zoom = destination.Params[2];
									if (BBMath.Equals(zoom, 1.0f))
									{
										this.comboBoxMagnification.SelectedIndex = 1;
									}
									else
									{
										zoom *= 100.0f;
										string zoomText;
										// A whole percentage prints without decimals and any other
										// prints with two, e.g. 1.5 gives "150%" and 1.234 gives
										// "123.40%".
										if (BBMath.IsZero(zoom - (float)Math.Round(zoom)))
											zoomText = zoom.ToString("0") + "%";
										else
											zoomText = zoom.ToString("0.00") + "%";
										this.comboBoxMagnification.Text = zoomText;
									}
								}
								break;
							case Destination.DestinationTypeEnu.Fit:
								splca = true;
								this.comboBoxMagnification.SelectedIndex = 2;
								break;
							case Destination.DestinationTypeEnu.FitH:
								// FitH, FitV and FitBV count only when their single parameter is
								// -32768f; any other value leaves splca false.
								if (destination != null && destination.Params != null &&
									destination.Params.Length == 1 &&
									destination.Params[0] == -32768f)
								{
									splca = true;
									this.comboBoxMagnification.SelectedIndex = 3;
								}
								break;
							case Destination.DestinationTypeEnu.FitV:
								if (destination.Params.Length == 1 && destination.Params[0] == -32768f)
								{
									splca = true;
									this.comboBoxMagnification.SelectedIndex = 4;
								}
								break;
							case Destination.DestinationTypeEnu.FitBV:
								if (destination.Params.Length == 1 && destination.Params[0] == -32768f)
								{
									splca = true;
									this.comboBoxMagnification.SelectedIndex = 5;
								}
								break;
						}

						if (!splca)
						{
							this.comboBoxMagnification.SelectedIndex = 0;
						}
					}
					else
					{
						this.comboBoxMagnification.SelectedIndex = 0;
					}

					// If the initial page was set successfully, display it in the OpenTo text box.
					// Otherwise, display the first page in the document.
					if (label == null)
					{
						// With no usable destination page the box falls back to the first page's
						// label.
						label = value.DocCatalog.Pages[0].PageLabel(true);
					}
					this.textBoxOpenTo.Text = label;

					// Shown beside the open-to box as the resource text, a space and the page
					// count; a 12-page document gives StrOf followed by " 12".
					this.labelOfPageCount.Text = Properties.Resources.StrOf +
						" " + value.DocCatalog.Pages.Count;
				}
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Applies changes made to this document.
		/// </summary>
		public void ApplyChanges()
		{
			// Apply the needed visual document settings
			this.m_document.DocCatalog.HideMenuBar = this.checkBoxHideMenuBar.Checked;
			this.m_document.DocCatalog.HideToolbar = this.checkBoxHideToolBars.Checked;
			this.m_document.DocCatalog.HideWindowUI = this.checkBoxHideWindowControls.Checked;
			this.m_document.DocCatalog.CenterWindow = this.checkBoxCenterWindowOnScreen.Checked;
			this.m_document.DocCatalog.FitWindow = this.checkBoxResizeWindowToInitialPage.Checked;

			// Window tab
			this.m_document.DocCatalog.DisplayDocTitle = this.comboBoxWindowShow.SelectedIndex == 1;
			// Indices map to layouts in the same order the setter uses; an index outside 0 to 4,
			// such as -1, leaves PageLayout unchanged.
			switch (this.comboBoxPageLayout.SelectedIndex)
			{
				case 0:
					this.m_document.DocCatalog.PageLayout = PageLayoutEnum.SinglePage;
					break;
				case 1:
					this.m_document.DocCatalog.PageLayout = PageLayoutEnum.OneColumn;
					break;
				case 2:
					this.m_document.DocCatalog.PageLayout = PageLayoutEnum.TwoColumnLeft;
					break;
				case 3:
					this.m_document.DocCatalog.PageLayout = PageLayoutEnum.TwoPageLeft;
					break;
				case 4:
					this.m_document.DocCatalog.PageLayout = PageLayoutEnum.TwoPageRight;
					break;
			}

			// Document tab
			if (this.checkBoxOpenInFullScreenMode.Checked)
			{
				// With full screen checked the list holds four items, so only indices 0 to 3 are
				// mapped and any other index leaves PageMode as it was.
				this.m_document.DocCatalog.FullScreenMode = this.checkBoxOpenInFullScreenMode.Checked;
				switch (this.comboBoxDocumentShow.SelectedIndex)
				{
					case 0:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseNone;
						break;
					case 1:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseOutlines;
						break;
					case 2:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseThumbs;
						break;
					case 3:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseOC;
						break;
					default:
						break;
				}
			}
			else
			{
				// Clearing full screen removes the catalog's page mode entry whatever it holds, so it
				// is cleared only while it is set.
				if (this.m_document.DocCatalog.FullScreenMode)
				{
					this.m_document.DocCatalog.FullScreenMode = false;
				}
				// The five-item list applies here, so index 4 reaches UseAttachments.
				switch (this.comboBoxDocumentShow.SelectedIndex)
				{
					case 0:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseNone;
						break;
					case 1:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseOutlines;
						break;
					case 2:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseThumbs;
						break;
					case 3:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseOC;
						break;
					case 4:
						this.m_document.DocCatalog.PageMode = PageModeEnum.UseAttachments;
						break;
				}
			}

			// Open to page
			int pageIndex = this.m_document.DocCatalog.Pages.FindPageIndex(this.textBoxOpenTo.Text);

			// A label that matches no page leaves the open action as it was; ValidateChanges is
			// what reports that case to the user.
			if (pageIndex != -1)
			{
				// The first page with Default magnification removes the open action instead of
				// storing one. Any other page or zoom stores an action aimed at that page.
				if (pageIndex == 0 && this.comboBoxMagnification.SelectedIndex == 0)
				{
					m_document.DocCatalog.DeleteOpenAction(true);
				}
				else
				{
					Page page = this.m_document.DocCatalog.Pages[pageIndex];

					// Magnification
					int mindex = this.comboBoxMagnification.SelectedIndex;
					// Indices 0 to 5 follow the named items added in the constructor. The default
					// case covers the percentage items and a SelectedIndex of -1, reading the zoom
					// from the combo box text.
					switch (mindex)
					{
						case 0:
							this.m_document.DocCatalog.SetOpenActionDefault(page);
							break;
						case 1:
							this.m_document.DocCatalog.SetOpenActionXYZ(page, 1);
							break;
						case 2:
							this.m_document.DocCatalog.SetOpenActionFitPage(page);
							break;
						case 3:
							this.m_document.DocCatalog.SetOpenActionFitWidth(page);
							break;
						case 4:
							this.m_document.DocCatalog.SetOpenActionFitHeight(page);
							break;
						case 5:
							this.m_document.DocCatalog.SetOpenActionFitVisible(page);
							break;

						default:
							// A trailing percent sign is stripped, the number is parsed in the
							// current culture's format, divided by 100 and clamped to 0.25 through
							// 64. For example, "150%" gives 1.5, "10%" gives 0.25 and "9000" gives
							// 64.
							string origMag = this.comboBoxMagnification.Text;
							bool font = false;
							if (origMag.Length > 0)
							{
								if (origMag.EndsWith("%"))
									origMag = origMag.Substring(0, origMag.Length - 1);

								float mag = 100.0f;
								if (Single.TryParse(origMag, out mag))
								{
									mag /= 100.0f;
									if (mag < 0.25f)
										mag = 0.25f;
									if (mag > 64.0f)
										mag = 64.0f;

									this.m_document.DocCatalog.SetOpenActionXYZ(page, mag);
									font = true;
								}
							}

							// Empty or unparsable text still stores a default open action for the
							// chosen page.
							if (!font)
								this.m_document.DocCatalog.SetOpenActionDefault(page);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Validates the changes.
		/// </summary>
		/// <returns>True of the changes are valid.</returns>
		public bool ValidateChanges()
		{
			// Uses the same lookup as ApplyChanges, so a true result means ApplyChanges will find
			// the page; the error message quotes the entered text.
			int pageIndex = this.m_document.DocCatalog.Pages.FindPageIndex(this.textBoxOpenTo.Text);
			if (pageIndex == -1)
			{
				Redline.Core.DoErrorMessage(
					String.Format(Properties.Resources.ErrStrCannotFindPageInDocument, this.textBoxOpenTo.Text));

				return false;
			}
			return true;
		}
		#endregion Methods

		/// <summary>
		/// Refills the document show combo box to match the full screen setting.
		/// </summary>
		private void UpdateDocumentModeComboBoxText(object sender, System.EventArgs e)
		{
			// Saves the selection before Items.Clear resets it, then restores it into the rebuilt
			// list. The list has five items including attachments when full screen is off, and
			// four when it is on, where a saved index above 3 becomes 0. The six items from
			// InitializeComponent are replaced the first time Checked changes.
			if (!this.checkBoxOpenInFullScreenMode.Checked)
			{
				int mode = this.comboBoxDocumentShow.SelectedIndex;

				this.comboBoxDocumentShow.Items.Clear();
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrPageOnly);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrBookmarksPlusPage);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrPagesPanelPlusPage);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrLayersPlusPage);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrAttachmentsPlusPage);

				this.comboBoxDocumentShow.SelectedIndex = mode;
			}
			else
			{
				// Fullscreen modes; no attachments
				int mode = this.comboBoxDocumentShow.SelectedIndex;

				this.comboBoxDocumentShow.Items.Clear();
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrPageOnly);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrBookmarksPlusPage);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrPagesPanelPlusPage);
				this.comboBoxDocumentShow.Items.Add(Properties.Resources.StrLayersPlusPage);

				if (mode > 3)
				{
					this.comboBoxDocumentShow.SelectedIndex = 0;
				}
				else
				{
					this.comboBoxDocumentShow.SelectedIndex = mode;
				}
			}
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases the component container only on explicit disposal, before the base control
			// releases its own resources.
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentPropertiesControlInitialView));
			this.groupBoxUserInterfaceOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxHideToolBars = new System.Windows.Forms.CheckBox();
			this.checkBoxHideWindowControls = new System.Windows.Forms.CheckBox();
			this.checkBoxHideMenuBar = new System.Windows.Forms.CheckBox();
			this.groupBoxWindowOptions = new System.Windows.Forms.GroupBox();
			this.labelWindowShow = new System.Windows.Forms.Label();
			this.comboBoxWindowShow = new System.Windows.Forms.ComboBox();
			this.checkBoxCenterWindowOnScreen = new System.Windows.Forms.CheckBox();
			this.checkBoxResizeWindowToInitialPage = new System.Windows.Forms.CheckBox();
			this.checkBoxOpenInFullScreenMode = new System.Windows.Forms.CheckBox();
			this.groupBoxDocumentOptions = new System.Windows.Forms.GroupBox();
			this.labelOfPageCount = new System.Windows.Forms.Label();
			this.labelOpenToPage = new System.Windows.Forms.Label();
			this.textBoxOpenTo = new System.Windows.Forms.TextBox();
			this.labelMagnification = new System.Windows.Forms.Label();
			this.comboBoxMagnification = new System.Windows.Forms.ComboBox();
			this.labelPageLayout = new System.Windows.Forms.Label();
			this.comboBoxPageLayout = new System.Windows.Forms.ComboBox();
			this.labelDocumentShow = new System.Windows.Forms.Label();
			this.comboBoxDocumentShow = new System.Windows.Forms.ComboBox();
			this.groupBoxReadingOptions = new System.Windows.Forms.GroupBox();
			this.labelLanguage = new System.Windows.Forms.Label();
			this.labelBinding = new System.Windows.Forms.Label();
			this.comboBoxBinding = new System.Windows.Forms.ComboBox();
			this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
			this.labelPrintScaling = new System.Windows.Forms.Label();
			this.textBoxBaseUrl = new System.Windows.Forms.TextBox();
			this.labelBaseUrl = new System.Windows.Forms.Label();
			this.labelSearchIndex = new System.Windows.Forms.Label();
			this.textBoxSearchIndex = new System.Windows.Forms.TextBox();
			this.labelTrapped = new System.Windows.Forms.Label();
			this.buttonClear = new System.Windows.Forms.Button();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.groupBoxPDFSettings = new System.Windows.Forms.GroupBox();
			this.comboBoxTrapped = new System.Windows.Forms.ComboBox();
			this.comboBoxPrintScaling = new System.Windows.Forms.ComboBox();
			this.groupBoxUserInterfaceOptions.SuspendLayout();
			this.groupBoxWindowOptions.SuspendLayout();
			this.groupBoxDocumentOptions.SuspendLayout();
			this.groupBoxReadingOptions.SuspendLayout();
			this.groupBoxPDFSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxUserInterfaceOptions
			// 
			this.groupBoxUserInterfaceOptions.Controls.Add(this.checkBoxHideToolBars);
			this.groupBoxUserInterfaceOptions.Controls.Add(this.checkBoxHideWindowControls);
			this.groupBoxUserInterfaceOptions.Controls.Add(this.checkBoxHideMenuBar);
			resources.ApplyResources(this.groupBoxUserInterfaceOptions, "groupBoxUserInterfaceOptions");
			this.groupBoxUserInterfaceOptions.Name = "groupBoxUserInterfaceOptions";
			this.groupBoxUserInterfaceOptions.TabStop = false;
			// 
			// checkBoxHideToolBars
			// 
			resources.ApplyResources(this.checkBoxHideToolBars, "checkBoxHideToolBars");
			this.checkBoxHideToolBars.Name = "checkBoxHideToolBars";
			this.checkBoxHideToolBars.UseVisualStyleBackColor = true;
			// 
			// checkBoxHideWindowControls
			// 
			resources.ApplyResources(this.checkBoxHideWindowControls, "checkBoxHideWindowControls");
			this.checkBoxHideWindowControls.Name = "checkBoxHideWindowControls";
			this.checkBoxHideWindowControls.UseVisualStyleBackColor = true;
			// 
			// checkBoxHideMenuBar
			// 
			resources.ApplyResources(this.checkBoxHideMenuBar, "checkBoxHideMenuBar");
			this.checkBoxHideMenuBar.Name = "checkBoxHideMenuBar";
			this.checkBoxHideMenuBar.UseVisualStyleBackColor = true;
			// 
			// groupBoxWindowOptions
			// 
			this.groupBoxWindowOptions.Controls.Add(this.labelWindowShow);
			this.groupBoxWindowOptions.Controls.Add(this.comboBoxWindowShow);
			this.groupBoxWindowOptions.Controls.Add(this.checkBoxCenterWindowOnScreen);
			this.groupBoxWindowOptions.Controls.Add(this.checkBoxResizeWindowToInitialPage);
			this.groupBoxWindowOptions.Controls.Add(this.checkBoxOpenInFullScreenMode);
			resources.ApplyResources(this.groupBoxWindowOptions, "groupBoxWindowOptions");
			this.groupBoxWindowOptions.Name = "groupBoxWindowOptions";
			this.groupBoxWindowOptions.TabStop = false;
			// 
			// labelWindowShow
			// 
			resources.ApplyResources(this.labelWindowShow, "labelWindowShow");
			this.labelWindowShow.Name = "labelWindowShow";
			// 
			// comboBoxWindowShow
			// 
			this.comboBoxWindowShow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxWindowShow.FormattingEnabled = true;
			this.comboBoxWindowShow.Items.AddRange(new object[] {
            resources.GetString("comboBoxWindowShow.Items"),
            resources.GetString("comboBoxWindowShow.Items1")});
			resources.ApplyResources(this.comboBoxWindowShow, "comboBoxWindowShow");
			this.comboBoxWindowShow.Name = "comboBoxWindowShow";
			// 
			// checkBoxCenterWindowOnScreen
			// 
			resources.ApplyResources(this.checkBoxCenterWindowOnScreen, "checkBoxCenterWindowOnScreen");
			this.checkBoxCenterWindowOnScreen.Name = "checkBoxCenterWindowOnScreen";
			this.checkBoxCenterWindowOnScreen.UseVisualStyleBackColor = true;
			// 
			// checkBoxResizeWindowToInitialPage
			// 
			resources.ApplyResources(this.checkBoxResizeWindowToInitialPage, "checkBoxResizeWindowToInitialPage");
			this.checkBoxResizeWindowToInitialPage.Name = "checkBoxResizeWindowToInitialPage";
			this.checkBoxResizeWindowToInitialPage.UseVisualStyleBackColor = true;
			// 
			// checkBoxOpenInFullScreenMode
			// 
			resources.ApplyResources(this.checkBoxOpenInFullScreenMode, "checkBoxOpenInFullScreenMode");
			this.checkBoxOpenInFullScreenMode.Name = "checkBoxOpenInFullScreenMode";
			this.checkBoxOpenInFullScreenMode.UseVisualStyleBackColor = true;
			this.checkBoxOpenInFullScreenMode.CheckedChanged += new EventHandler(this.UpdateDocumentModeComboBoxText);
			// 
			// groupBoxDocumentOptions
			// 
			this.groupBoxDocumentOptions.Controls.Add(this.labelOfPageCount);
			this.groupBoxDocumentOptions.Controls.Add(this.labelOpenToPage);
			this.groupBoxDocumentOptions.Controls.Add(this.textBoxOpenTo);
			this.groupBoxDocumentOptions.Controls.Add(this.labelMagnification);
			this.groupBoxDocumentOptions.Controls.Add(this.comboBoxMagnification);
			this.groupBoxDocumentOptions.Controls.Add(this.labelPageLayout);
			this.groupBoxDocumentOptions.Controls.Add(this.comboBoxPageLayout);
			this.groupBoxDocumentOptions.Controls.Add(this.labelDocumentShow);
			this.groupBoxDocumentOptions.Controls.Add(this.comboBoxDocumentShow);
			resources.ApplyResources(this.groupBoxDocumentOptions, "groupBoxDocumentOptions");
			this.groupBoxDocumentOptions.Name = "groupBoxDocumentOptions";
			this.groupBoxDocumentOptions.TabStop = false;
			// 
			// labelOfPageCount
			// 
			resources.ApplyResources(this.labelOfPageCount, "labelOfPageCount");
			this.labelOfPageCount.Name = "labelOfPageCount";
			// 
			// labelOpenToPage
			// 
			resources.ApplyResources(this.labelOpenToPage, "labelOpenToPage");
			this.labelOpenToPage.Name = "labelOpenToPage";
			// 
			// textBoxOpenTo
			// 
			resources.ApplyResources(this.textBoxOpenTo, "textBoxOpenTo");
			this.textBoxOpenTo.Name = "textBoxOpenTo";
			// 
			// labelMagnification
			// 
			resources.ApplyResources(this.labelMagnification, "labelMagnification");
			this.labelMagnification.Name = "labelMagnification";
			// 
			// comboBoxMagnification
			// 
			this.comboBoxMagnification.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxMagnification, "comboBoxMagnification");
			this.comboBoxMagnification.Name = "comboBoxMagnification";
			// 
			// labelPageLayout
			// 
			resources.ApplyResources(this.labelPageLayout, "labelPageLayout");
			this.labelPageLayout.Name = "labelPageLayout";
			// 
			// comboBoxPageLayout
			// 
			this.comboBoxPageLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageLayout.FormattingEnabled = true;
			this.comboBoxPageLayout.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageLayout.Items"),
            resources.GetString("comboBoxPageLayout.Items1"),
            resources.GetString("comboBoxPageLayout.Items2"),
            resources.GetString("comboBoxPageLayout.Items3"),
            resources.GetString("comboBoxPageLayout.Items4")});
			resources.ApplyResources(this.comboBoxPageLayout, "comboBoxPageLayout");
			this.comboBoxPageLayout.Name = "comboBoxPageLayout";
			// 
			// labelDocumentShow
			// 
			resources.ApplyResources(this.labelDocumentShow, "labelDocumentShow");
			this.labelDocumentShow.Name = "labelDocumentShow";
			// 
			// comboBoxDocumentShow
			// 
			this.comboBoxDocumentShow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDocumentShow.FormattingEnabled = true;
			this.comboBoxDocumentShow.Items.AddRange(new object[] {
            resources.GetString("comboBoxDocumentShow.Items"),
            resources.GetString("comboBoxDocumentShow.Items1"),
            resources.GetString("comboBoxDocumentShow.Items2"),
            resources.GetString("comboBoxDocumentShow.Items3"),
            resources.GetString("comboBoxDocumentShow.Items4"),
            resources.GetString("comboBoxDocumentShow.Items5")});
			resources.ApplyResources(this.comboBoxDocumentShow, "comboBoxDocumentShow");
			this.comboBoxDocumentShow.Name = "comboBoxDocumentShow";
			// 
			// groupBoxReadingOptions
			// 
			this.groupBoxReadingOptions.Controls.Add(this.labelLanguage);
			this.groupBoxReadingOptions.Controls.Add(this.labelBinding);
			this.groupBoxReadingOptions.Controls.Add(this.comboBoxBinding);
			this.groupBoxReadingOptions.Controls.Add(this.comboBoxLanguage);
			resources.ApplyResources(this.groupBoxReadingOptions, "groupBoxReadingOptions");
			this.groupBoxReadingOptions.Name = "groupBoxReadingOptions";
			this.groupBoxReadingOptions.TabStop = false;
			// 
			// labelLanguage
			// 
			resources.ApplyResources(this.labelLanguage, "labelLanguage");
			this.labelLanguage.Name = "labelLanguage";
			// 
			// labelBinding
			// 
			resources.ApplyResources(this.labelBinding, "labelBinding");
			this.labelBinding.Name = "labelBinding";
			// 
			// comboBoxBinding
			// 
			this.comboBoxBinding.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxBinding, "comboBoxBinding");
			this.comboBoxBinding.Name = "comboBoxBinding";
			// 
			// comboBoxLanguage
			// 
			this.comboBoxLanguage.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
			this.comboBoxLanguage.Name = "comboBoxLanguage";
			// 
			// labelPrintScaling
			// 
			resources.ApplyResources(this.labelPrintScaling, "labelPrintScaling");
			this.labelPrintScaling.Name = "labelPrintScaling";
			// 
			// textBoxBaseUrl
			// 
			resources.ApplyResources(this.textBoxBaseUrl, "textBoxBaseUrl");
			this.textBoxBaseUrl.Name = "textBoxBaseUrl";
			// 
			// labelBaseUrl
			// 
			resources.ApplyResources(this.labelBaseUrl, "labelBaseUrl");
			this.labelBaseUrl.Name = "labelBaseUrl";
			// 
			// labelSearchIndex
			// 
			resources.ApplyResources(this.labelSearchIndex, "labelSearchIndex");
			this.labelSearchIndex.Name = "labelSearchIndex";
			// 
			// textBoxSearchIndex
			// 
			resources.ApplyResources(this.textBoxSearchIndex, "textBoxSearchIndex");
			this.textBoxSearchIndex.Name = "textBoxSearchIndex";
			// 
			// labelTrapped
			// 
			resources.ApplyResources(this.labelTrapped, "labelTrapped");
			this.labelTrapped.Name = "labelTrapped";
			// 
			// buttonClear
			// 
			resources.ApplyResources(this.buttonClear, "buttonClear");
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.UseVisualStyleBackColor = true;
			// 
			// buttonBrowse
			// 
			resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			// 
			// groupBoxPDFSettings
			// 
			this.groupBoxPDFSettings.Controls.Add(this.buttonClear);
			this.groupBoxPDFSettings.Controls.Add(this.buttonBrowse);
			this.groupBoxPDFSettings.Controls.Add(this.comboBoxTrapped);
			this.groupBoxPDFSettings.Controls.Add(this.comboBoxPrintScaling);
			this.groupBoxPDFSettings.Controls.Add(this.labelTrapped);
			this.groupBoxPDFSettings.Controls.Add(this.labelPrintScaling);
			this.groupBoxPDFSettings.Controls.Add(this.textBoxBaseUrl);
			this.groupBoxPDFSettings.Controls.Add(this.labelBaseUrl);
			this.groupBoxPDFSettings.Controls.Add(this.labelSearchIndex);
			this.groupBoxPDFSettings.Controls.Add(this.textBoxSearchIndex);
			resources.ApplyResources(this.groupBoxPDFSettings, "groupBoxPDFSettings");
			this.groupBoxPDFSettings.Name = "groupBoxPDFSettings";
			this.groupBoxPDFSettings.TabStop = false;
			// 
			// comboBoxTrapped
			// 
			this.comboBoxTrapped.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxTrapped, "comboBoxTrapped");
			this.comboBoxTrapped.Name = "comboBoxTrapped";
			// 
			// comboBoxPrintScaling
			// 
			this.comboBoxPrintScaling.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPrintScaling, "comboBoxPrintScaling");
			this.comboBoxPrintScaling.Name = "comboBoxPrintScaling";
			// 
			// DocumentPropertiesControlInitialView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxPDFSettings);
			this.Controls.Add(this.groupBoxReadingOptions);
			this.Controls.Add(this.groupBoxDocumentOptions);
			this.Controls.Add(this.groupBoxWindowOptions);
			this.Controls.Add(this.groupBoxUserInterfaceOptions);
			this.Name = "DocumentPropertiesControlInitialView";
			this.groupBoxUserInterfaceOptions.ResumeLayout(false);
			this.groupBoxUserInterfaceOptions.PerformLayout();
			this.groupBoxWindowOptions.ResumeLayout(false);
			this.groupBoxWindowOptions.PerformLayout();
			this.groupBoxDocumentOptions.ResumeLayout(false);
			this.groupBoxDocumentOptions.PerformLayout();
			this.groupBoxReadingOptions.ResumeLayout(false);
			this.groupBoxReadingOptions.PerformLayout();
			this.groupBoxPDFSettings.ResumeLayout(false);
			this.groupBoxPDFSettings.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code
	}
}
