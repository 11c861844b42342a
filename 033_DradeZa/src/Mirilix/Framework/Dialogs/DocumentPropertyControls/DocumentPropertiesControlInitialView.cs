/*
 * Shows and edits a document catalog's initial-view settings: viewer UI hiding flags, window
 * options, page layout, page mode, and the page and magnification the document opens to. Setting
 * Document reads the catalog into the controls. ValidateChanges checks that the typed open-to page
 * exists, and ApplyChanges writes the controls back. Both dereference the stored document without
 * a null check, so Document must be set first. The full-screen check box rebuilds the page-mode
 * list through UpdateDocumentShowOptions, which drops the attachments entry while full screen is
 * on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;

namespace Mirilix.Framework.Dialogs.DocumentPropertyControls
{
	public class DocumentPropertiesControlInitialView : UserControl
	{
		/// <summary>
		/// Sentinel compared against destination parameters. A destination maps to a magnification
		/// choice only when its position parameters equal this exact value; any other destination
		/// falls back to the default entry.
		/// </summary>
		private const float DontChangeParam = -32768f;

		/// <summary>
		/// Set only by the Document setter and read by ApplyChanges and ValidateChanges.
		/// </summary>
		private Document doc;
		private IContainer components = null;
		private GroupBox groupBoxUserInterfaceOptions;
		private CheckBox checkBoxHideMenuBar;
		private CheckBox checkBoxHideWindowControls;
		private CheckBox checkBoxHideToolBars;
		private GroupBox groupBoxWindowOptions;
		private CheckBox checkBoxCenterWindowOnScreen;
		private CheckBox checkBoxResizeWindowToInitialPage;
		private CheckBox checkBoxOpenInFullScreenMode;
		private GroupBox groupBoxDocumentOptions;
		private Label label1;
		private ComboBox magnificationBox;
		private Label label2;
		private ComboBox pageLayoutBox;
		private Label label3;
		private ComboBox documentShowBox;
		private Label label4;
		private ComboBox windowShowBox;
		private GroupBox groupBoxReadingOptions;
		private ComboBox comboBoxBinding;
		private ComboBox comboBoxLanguage;
		private Label label5;
		private Label label6;
		private Label labelSearchPrimary;
		private TextBox textBoxBaseUrl;
		private Label labelPrimaryBaseUrl;
		private Label labelSearchIndex;
		private TextBox textBoxSearchIndex;
		private Label labelTrapped;
		private Button buttonClear;
		private Button buttonBrowse;
		private GroupBox groupBoxPDFSettings;
		private ComboBox comboBoxTrapped;
		private ComboBox comboBoxPrintScaling1;
		private Label label8;
		private TextBox textOpenTo;
		private Label labelOfPageCount;

		public DocumentPropertiesControlInitialView()
		{
			InitializeComponent();

			// Order matters: indices 0–5 are the named modes that the Document setter selects and
			// ApplyChanges switches on. Indices 6 and up are percentages, which ApplyChanges
			// reaches through its default branch by parsing the text rather than by index.
			this.magnificationBox.Items.AddRange(new string[] {
				Mirilix.Properties.Resources.StrDefault,
				Mirilix.Properties.Resources.StrActualSize,
				Mirilix.Properties.Resources.StrFitPage,
				Mirilix.Properties.Resources.StrFitWidth,
				Mirilix.Properties.Resources.StrFitHeight,
				Mirilix.Properties.Resources.StrFitVisible,
				"25%",
				"50%",
				"75%",
				"100%",
				"125%",
				"150%",
				"200%",
				"400%",
				"800%",
				"1600%",
				"2400%",
				"3200%",
				"6400%"
			});
		}

		/// <summary>
		/// Get or set the document this tab will use
		/// </summary>
		public Document Document
		{
			get
			{
				return this.doc;
			}
			set
			{
				this.doc = value;
				if (value != null)
				{
					// Every editing control shares the document's edit permission, so a read-only
					// document still shows its values but cannot be changed here.
					this.checkBoxHideMenuBar.Enabled = this.checkBoxCenterWindowOnScreen.Enabled = this.checkBoxHideToolBars.Enabled = this.checkBoxHideWindowControls.Enabled = this.checkBoxOpenInFullScreenMode.Enabled = this.checkBoxResizeWindowToInitialPage.Enabled = this.comboBoxBinding.Enabled = this.documentShowBox.Enabled = this.comboBoxLanguage.Enabled = this.magnificationBox.Enabled = this.pageLayoutBox.Enabled = this.comboBoxPrintScaling1.Enabled = this.comboBoxTrapped.Enabled = this.windowShowBox.Enabled = this.textBoxBaseUrl.Enabled = this.textOpenTo.Enabled = this.label4.Enabled = this.label3.Enabled = this.label2.Enabled = this.label1.Enabled = this.label8.Enabled = this.labelOfPageCount.Enabled = value.DocSecurityFlags.CanEdit;

					this.checkBoxHideMenuBar.Checked = value.DocCatalog.HideMenuBar;
					this.checkBoxHideToolBars.Checked = value.DocCatalog.HideToolbar;
					this.checkBoxHideWindowControls.Checked = value.DocCatalog.HideWindowUI;
					this.checkBoxCenterWindowOnScreen.Checked = value.DocCatalog.CenterWindow;
					this.checkBoxResizeWindowToInitialPage.Checked = value.DocCatalog.FitWindow;
					// Flipping the box before assigning the real value makes CheckedChanged fire
					// at least once, whether or not the stored value differs from the current one.
					// This rebuilds the page-mode list for the final state before the page-mode
					// switch below selects an index in it.
					this.checkBoxOpenInFullScreenMode.Checked = !this.checkBoxOpenInFullScreenMode.Checked;
					this.checkBoxOpenInFullScreenMode.Checked = value.DocCatalog.FullScreenMode;
					// Index 1 of the window-show list stands for displaying the document title,
					// and index 0 for not displaying it. ApplyChanges uses the same convention.
					this.windowShowBox.SelectedIndex = value.DocCatalog.DisplayDocTitle ? 1 : 0;

					// The Left and Right variants of each two-page layout share one list entry.
					// ApplyChanges writes back the Right variant for that entry, so a Left layout
					// is saved as Right.
					switch (value.DocCatalog.PageLayout)
					{
						case PageLayoutEnum.None:
							this.pageLayoutBox.SelectedIndex = 0;
							break;
						case PageLayoutEnum.SinglePage:
							this.pageLayoutBox.SelectedIndex = 1;
							break;
						case PageLayoutEnum.OneColumn:
							this.pageLayoutBox.SelectedIndex = 2;
							break;
						case PageLayoutEnum.TwoPageLeft:
						case PageLayoutEnum.TwoPageRight:
							this.pageLayoutBox.SelectedIndex = 3;
							break;
						case PageLayoutEnum.TwoColumnLeft:
						case PageLayoutEnum.TwoColumnRight:
							this.pageLayoutBox.SelectedIndex = 4;
							break;
					}

					// Any page mode not matched here leaves the list's current selection in place.
					switch (value.DocCatalog.PageMode)
					{
						case PageModeEnum.UseNone:
							this.documentShowBox.SelectedIndex = 0;
							break;
						case PageModeEnum.UseOutlines:
							this.documentShowBox.SelectedIndex = 1;
							break;
						case PageModeEnum.UseThumbs:
							this.documentShowBox.SelectedIndex = 2;
							break;
						case PageModeEnum.UseOC:
							this.documentShowBox.SelectedIndex = 3;
							break;
						case PageModeEnum.UseAttachments:
							this.documentShowBox.SelectedIndex = 4;
							break;
						case PageModeEnum.FullScreen:
							{
								// For full-screen documents the list shows the mode used after
								// leaving full screen. Attachments and unknown modes fall back to
								// entry 0.
								switch (value.DocCatalog.NonFullScreenPageMode)
								{
									case PageModeEnum.UseNone:
									default:
										this.documentShowBox.SelectedIndex = 0;
										break;
									case PageModeEnum.UseOutlines:
										this.documentShowBox.SelectedIndex = 1;
										break;
									case PageModeEnum.UseThumbs:
										this.documentShowBox.SelectedIndex = 2;
										break;
									case PageModeEnum.UseOC:
										this.documentShowBox.SelectedIndex = 3;
										break;
								}
							}
							break;
						default:
							break;
					}

					// Page and magnification
					ActionGoTo goto_ = value.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;
					// Only a go-to open action is interpreted. Any other action, or none, leaves
					// sPage null and selects the default magnification.
					string sPage = null;
					if (goto_ != null)
					{
						Destination dest = goto_.Destination;
						Page page = dest.Page;

						if (page != null)
							sPage = page.PageLabel(true);

						bool parsed = false;
						// parse the destination
						switch (dest.DesintationType)
						{
							case Destination.DestinationTypeEnu.XYZ:
								// Only a zoom-only XYZ destination is understood. A zoom of 1.0
								// selects Actual Size. Any other zoom is shown as percent text:
								// 1.5 gives "150%", and 0.333 gives 33.3, which is not whole, so
								// it shows "33.30%".
								if (dest.Params.Length == 3 && dest.Params[0] == DontChangeParam && dest.Params[1] == DontChangeParam)
								{
									parsed = true;
									float magn = dest.Params[2];
									if (PDFUtil.CompareFloat(magn, 1.0f))
									{
										this.magnificationBox.SelectedIndex = 1;
									}
									else
									{
										magn *= 100.0f;
										string defMagn;
										if (PDFUtil.CompareFloat(magn - (float)Math.Round(magn), 0.0f))
											defMagn = magn.ToString("0") + "%";
										else
											defMagn = magn.ToString("0.00") + "%";
										this.magnificationBox.Text = defMagn;
									}
								}
								break;
							case Destination.DestinationTypeEnu.Fit:
								parsed = true;
								this.magnificationBox.SelectedIndex = 2;
								break;
							case Destination.DestinationTypeEnu.FitH:
								// Fit-width, fit-height and fit-visible destinations are accepted
								// only when their single parameter is the sentinel.
								if (dest != null && dest.Params != null && dest.Params.Length == 1 && dest.Params[0] == DontChangeParam)
								{
									parsed = true;
									this.magnificationBox.SelectedIndex = 3;
								}
								break;
							case Destination.DestinationTypeEnu.FitV:
								if (dest.Params.Length == 1 && dest.Params[0] == DontChangeParam)
								{
									parsed = true;
									this.magnificationBox.SelectedIndex = 4;
								}
								break;
							case Destination.DestinationTypeEnu.FitBH:
								if (dest.Params.Length == 1 && dest.Params[0] == DontChangeParam)
								{
									parsed = true;
									this.magnificationBox.SelectedIndex = 5;
								}
								break;
						}

						// did we not understand the destination?
						if (!parsed)
							this.magnificationBox.SelectedIndex = 0;
					}
					else
						this.magnificationBox.SelectedIndex = 0;

					// Without a destination page the field falls back to the first page's label,
					// which assumes the document has at least one page.
					if (sPage == null)
						sPage = value.DocCatalog.Pages[0].PageLabel(true);
					this.textOpenTo.Text = sPage;
					labelOfPageCount.Text = Mirilix.Properties.Resources.StrOf + " " + value.DocCatalog.Pages.Count.ToString();
				}
			}
		}

		/// <summary>
		/// Apply the changes in the tab back to the document
		/// </summary>
		public void ApplyChanges()
		{
			// The catalog flags are written unconditionally. The open action is touched only when
			// the typed page is found, so an unknown page leaves the existing open action as it
			// is.
			this.doc.DocCatalog.HideMenuBar = this.checkBoxHideMenuBar.Checked;
			this.doc.DocCatalog.HideToolbar = this.checkBoxHideToolBars.Checked;
			this.doc.DocCatalog.HideWindowUI = this.checkBoxHideWindowControls.Checked;
			this.doc.DocCatalog.CenterWindow = this.checkBoxCenterWindowOnScreen.Checked;
			this.doc.DocCatalog.FitWindow = this.checkBoxResizeWindowToInitialPage.Checked;
			this.doc.DocCatalog.DisplayDocTitle = this.windowShowBox.SelectedIndex == 1;

			// A selection of -1 matches no case and leaves the layout unchanged.
			switch (this.pageLayoutBox.SelectedIndex)
			{
				case 0:
					this.doc.DocCatalog.PageLayout = PageLayoutEnum.None;
					break;
				case 1:
					this.doc.DocCatalog.PageLayout = PageLayoutEnum.SinglePage;
					break;
				case 2:
					this.doc.DocCatalog.PageLayout = PageLayoutEnum.OneColumn;
					break;
				case 3:
					this.doc.DocCatalog.PageLayout = PageLayoutEnum.TwoPageRight;
					break;
				case 4:
					this.doc.DocCatalog.PageLayout = PageLayoutEnum.TwoColumnRight;
					break;
			}

			// The full-screen list has only four entries, so there is no attachments case in this
			// branch.
			if (this.checkBoxOpenInFullScreenMode.Checked)
			{
				this.doc.DocCatalog.FullScreenMode = this.checkBoxOpenInFullScreenMode.Checked;
				switch (this.documentShowBox.SelectedIndex)
				{
					case 0:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseNone;
						break;
					case 1:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseOutlines;
						break;
					case 2:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseThumbs;
						break;
					case 3:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseOC;
						break;
				}
			}
			else
			{
				// Clearing full screen removes the catalog's page mode entry whatever it holds, so it
				// is cleared only while it is set.
				if (this.doc.DocCatalog.FullScreenMode)
				{
					this.doc.DocCatalog.FullScreenMode = false;
				}
				// The non-full-screen list has five entries, so index 4 maps to attachments.
				switch (this.documentShowBox.SelectedIndex)
				{
					case 0:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseNone;
						break;
					case 1:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseOutlines;
						break;
					case 2:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseThumbs;
						break;
					case 3:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseOC;
						break;
					case 4:
						this.doc.DocCatalog.PageMode = PageModeEnum.UseAttachments;
						break;
				}
			}

			// FindPageIndex returns -1 when the text matches no page. ValidateChanges relies on
			// the same result.
			int pageIndex = this.doc.FindPageIndex(this.textOpenTo.Text);
			if (pageIndex != -1)
			{
				// Was the default magnification and default page selected? If so delete the open action
				if (pageIndex == 0 && this.magnificationBox.SelectedIndex == 0)
				{
					// The first page at default magnification needs no open action, so any
					// existing one is removed rather than rewritten.
					this.doc.DocCatalog.DeleteOpenAction(true);
				}
				else
				{
					Page open_page = this.doc.DocCatalog.Pages[pageIndex];
					// Cases 0–5 follow the named entries added in the constructor.
					switch (this.magnificationBox.SelectedIndex)
					{
						case 0:
							this.doc.DocCatalog.SetOpenActionDefault(open_page);
							break;
						case 1:
							this.doc.DocCatalog.SetOpenActionXYZ(open_page, 1);
							break;
						case 2:
							this.doc.DocCatalog.SetOpenActionFitPage(open_page);
							break;
						case 3:
							this.doc.DocCatalog.SetOpenActionFitWidth(open_page);
							break;
						case 4:
							this.doc.DocCatalog.SetOpenActionFitHeight(open_page);
							break;
						case 5:
							this.doc.DocCatalog.SetOpenActionFitVisible(open_page);
							break;
						default:
							// Reached both for the percentage entries and for typed text that
							// matches no item. For example, "150%" becomes "150" and then 1.5;
							// "10" becomes 0.1, clamped to 0.25; "10000%" becomes 100, clamped to
							// 64. Text that is empty or fails to parse falls back to the default
							// open action. Parsing uses the current culture.
							string textNoPercent = this.magnificationBox.Text;
							bool found = false;
							if (textNoPercent.Length > 0)
							{
								// zap off the %
								if (textNoPercent.EndsWith("%"))
									textNoPercent = textNoPercent.Substring(0, textNoPercent.Length - 1);

								float magn;
								if (float.TryParse(textNoPercent, out magn))
								{
									magn /= 100.0f;

									if (magn < 0.25f)
									{
										magn = 0.25f;
									}
									if (magn > 64.0f)
									{
										magn = 64.0f;
									}

									this.doc.DocCatalog.SetOpenActionXYZ(open_page, magn);
									found = true;
								}
							}
							if (!found)  // Not valid input, so do the default
							{
								this.doc.DocCatalog.SetOpenActionDefault(open_page);
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Validate the changes in the tab to see if there are any errors
		/// </summary>
		/// <returns>return true/false based on if there were any errors in trying to save the properties</returns>
		public bool ValidateChanges()
		{
			// Can't find the page they requested
			int pageIndex = this.doc.FindPageIndex(this.textOpenTo.Text);
			// Only the open-to page is checked. An unparseable magnification is not an error,
			// because ApplyChanges falls back to the default action.
			if (pageIndex == -1)
			{
				Redline.Core.DoErrorMessage(String.Format(Mirilix.Properties.Resources.ErrStrCannotFindPageInDocument, this.textOpenTo.Text));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Clearing Items resets the selection, so the old index is saved first and restored
		/// afterwards. While full screen is on, the attachments entry is omitted and a former index
		/// of 4 or more is reset to 0. The designer list has six entries, but this handler replaces
		/// it during the Document setter before any index is selected.
		/// </summary>
		private void UpdateDocumentShowOptions(object sender, EventArgs e)
		{
            int oldSelectedIndex;
            if (!this.checkBoxOpenInFullScreenMode.Checked)
            {
                oldSelectedIndex = this.documentShowBox.SelectedIndex;
                this.documentShowBox.Items.Clear();
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrPageOnly);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrBookmarksPlusPage);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrPagesPanelPlusPage);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrLayersPlusPage);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrAttachmentsPlusPage);
                this.documentShowBox.SelectedIndex = oldSelectedIndex;
            }
            else
            {
                oldSelectedIndex = this.documentShowBox.SelectedIndex;
                this.documentShowBox.Items.Clear();
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrPageOnly);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrBookmarksPlusPage);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrPagesPanelPlusPage);
                this.documentShowBox.Items.Add(Mirilix.Properties.Resources.StrLayersPlusPage);

                if (oldSelectedIndex > 3)
                {
                    this.documentShowBox.SelectedIndex = 0;
                }
                else
                {
                    this.documentShowBox.SelectedIndex = oldSelectedIndex;
                }
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child controls are released by the base class. Only the components container is
			// disposed here, and only when disposing explicitly.
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer Generated Code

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
            this.label4 = new System.Windows.Forms.Label();
            this.windowShowBox = new System.Windows.Forms.ComboBox();
            this.checkBoxCenterWindowOnScreen = new System.Windows.Forms.CheckBox();
            this.checkBoxResizeWindowToInitialPage = new System.Windows.Forms.CheckBox();
            this.checkBoxOpenInFullScreenMode = new System.Windows.Forms.CheckBox();
            this.groupBoxDocumentOptions = new System.Windows.Forms.GroupBox();
            this.labelOfPageCount = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.textOpenTo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.magnificationBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pageLayoutBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.documentShowBox = new System.Windows.Forms.ComboBox();
            this.groupBoxReadingOptions = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBoxBinding = new System.Windows.Forms.ComboBox();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.labelSearchPrimary = new System.Windows.Forms.Label();
            this.textBoxBaseUrl = new System.Windows.Forms.TextBox();
            this.labelPrimaryBaseUrl = new System.Windows.Forms.Label();
            this.labelSearchIndex = new System.Windows.Forms.Label();
            this.textBoxSearchIndex = new System.Windows.Forms.TextBox();
            this.labelTrapped = new System.Windows.Forms.Label();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.groupBoxPDFSettings = new System.Windows.Forms.GroupBox();
            this.comboBoxTrapped = new System.Windows.Forms.ComboBox();
            this.comboBoxPrintScaling1 = new System.Windows.Forms.ComboBox();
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
            this.groupBoxWindowOptions.Controls.Add(this.label4);
            this.groupBoxWindowOptions.Controls.Add(this.windowShowBox);
            this.groupBoxWindowOptions.Controls.Add(this.checkBoxCenterWindowOnScreen);
            this.groupBoxWindowOptions.Controls.Add(this.checkBoxResizeWindowToInitialPage);
            this.groupBoxWindowOptions.Controls.Add(this.checkBoxOpenInFullScreenMode);
            resources.ApplyResources(this.groupBoxWindowOptions, "groupBoxWindowOptions");
            this.groupBoxWindowOptions.Name = "groupBoxWindowOptions";
            this.groupBoxWindowOptions.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "labelWindowShow");
            this.label4.Name = "labelWindowShow";
            // 
            // windowShowBox
            // 
            this.windowShowBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.windowShowBox.FormattingEnabled = true;
            this.windowShowBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxWindowShow.Items"),
            resources.GetString("comboBoxWindowShow.Items1")});
            resources.ApplyResources(this.windowShowBox, "comboBoxWindowShow");
            this.windowShowBox.Name = "comboBoxWindowShow";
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
            this.checkBoxOpenInFullScreenMode.CheckedChanged += new System.EventHandler(this.UpdateDocumentShowOptions);
            // 
            // groupBoxDocumentOptions
            // 
            this.groupBoxDocumentOptions.Controls.Add(this.labelOfPageCount);
            this.groupBoxDocumentOptions.Controls.Add(this.label8);
            this.groupBoxDocumentOptions.Controls.Add(this.textOpenTo);
            this.groupBoxDocumentOptions.Controls.Add(this.label1);
            this.groupBoxDocumentOptions.Controls.Add(this.magnificationBox);
            this.groupBoxDocumentOptions.Controls.Add(this.label2);
            this.groupBoxDocumentOptions.Controls.Add(this.pageLayoutBox);
            this.groupBoxDocumentOptions.Controls.Add(this.label3);
            this.groupBoxDocumentOptions.Controls.Add(this.documentShowBox);
            resources.ApplyResources(this.groupBoxDocumentOptions, "groupBoxDocumentOptions");
            this.groupBoxDocumentOptions.Name = "groupBoxDocumentOptions";
            this.groupBoxDocumentOptions.TabStop = false;
            // 
            // labelOfPageCount
            // 
            resources.ApplyResources(this.labelOfPageCount, "labelOfPageCount");
            this.labelOfPageCount.Name = "labelOfPageCount";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "labelOpenToPage");
            this.label8.Name = "labelOpenToPage";
            // 
            // textOpenTo
            // 
            resources.ApplyResources(this.textOpenTo, "textBoxOpenTo");
            this.textOpenTo.Name = "textBoxOpenTo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "labelMagnification");
            this.label1.Name = "labelMagnification";
            // 
            // magnificationBox
            // 
            this.magnificationBox.FormattingEnabled = true;
            resources.ApplyResources(this.magnificationBox, "comboBoxMagnification");
            this.magnificationBox.Name = "comboBoxMagnification";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "labelPageLayout");
            this.label2.Name = "labelPageLayout";
            // 
            // pageLayoutBox
            // 
            this.pageLayoutBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pageLayoutBox.FormattingEnabled = true;
            this.pageLayoutBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageLayout.Items"),
            resources.GetString("comboBoxPageLayout.Items1"),
            resources.GetString("comboBoxPageLayout.Items2"),
            resources.GetString("comboBoxPageLayout.Items3"),
            resources.GetString("comboBoxPageLayout.Items4")});
            resources.ApplyResources(this.pageLayoutBox, "comboBoxPageLayout");
            this.pageLayoutBox.Name = "comboBoxPageLayout";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "labelDocumentShow");
            this.label3.Name = "labelDocumentShow";
            // 
            // documentShowBox
            // 
            this.documentShowBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.documentShowBox.FormattingEnabled = true;
            this.documentShowBox.Items.AddRange(new object[] {
            resources.GetString("comboBoxDocumentShow.Items"),
            resources.GetString("comboBoxDocumentShow.Items1"),
            resources.GetString("comboBoxDocumentShow.Items2"),
            resources.GetString("comboBoxDocumentShow.Items3"),
            resources.GetString("comboBoxDocumentShow.Items4"),
            resources.GetString("comboBoxDocumentShow.Items5")});
            resources.ApplyResources(this.documentShowBox, "comboBoxDocumentShow");
            this.documentShowBox.Name = "comboBoxDocumentShow";
            // 
            // groupBoxReadingOptions
            // 
            this.groupBoxReadingOptions.Controls.Add(this.label5);
            this.groupBoxReadingOptions.Controls.Add(this.label6);
            this.groupBoxReadingOptions.Controls.Add(this.comboBoxBinding);
            this.groupBoxReadingOptions.Controls.Add(this.comboBoxLanguage);
            resources.ApplyResources(this.groupBoxReadingOptions, "groupBoxReadingOptions");
            this.groupBoxReadingOptions.Name = "groupBoxReadingOptions";
            this.groupBoxReadingOptions.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "labelLanguage");
            this.label5.Name = "labelLanguage";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "labelBinding");
            this.label6.Name = "labelBinding";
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
            // labelSearchPrimary
            // 
            resources.ApplyResources(this.labelSearchPrimary, "labelPrintScaling");
            this.labelSearchPrimary.Name = "labelPrintScaling";
            // 
            // textBoxBaseUrl
            // 
            resources.ApplyResources(this.textBoxBaseUrl, "textBoxBaseUrl");
            this.textBoxBaseUrl.Name = "textBoxBaseUrl";
            // 
            // labelPrimaryBaseUrl
            // 
            resources.ApplyResources(this.labelPrimaryBaseUrl, "labelBaseUrl");
            this.labelPrimaryBaseUrl.Name = "labelBaseUrl";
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
            this.groupBoxPDFSettings.Controls.Add(this.comboBoxPrintScaling1);
            this.groupBoxPDFSettings.Controls.Add(this.labelTrapped);
            this.groupBoxPDFSettings.Controls.Add(this.labelSearchPrimary);
            this.groupBoxPDFSettings.Controls.Add(this.textBoxBaseUrl);
            this.groupBoxPDFSettings.Controls.Add(this.labelPrimaryBaseUrl);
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
            // comboBoxPrintScaling1
            // 
            this.comboBoxPrintScaling1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxPrintScaling1, "comboBoxPrintScaling");
            this.comboBoxPrintScaling1.Name = "comboBoxPrintScaling";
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


		#endregion
	}
}
