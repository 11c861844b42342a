/*
 * Connects the annotation property toolbar, the status strip snap and sync toggles, and the stamp
 * menu to the selected markups or to the text being edited. Data moves two ways. Refresh methods
 * read the active annotations, the rich text editor or the page text editor and write a shared
 * value into each control, leaving it blank or indeterminate when the values differ. Control
 * handlers read the controls back through the IAnnotationPropertyProvider getters and ask the
 * annotation property manager to apply one property. m_bLoading, set during RefreshDispay, keeps
 * handlers from reapplying what the refresh writes. A StampWatcher keeps the stamp items current,
 * and its events are moved onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Text;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Stamp;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyle;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Text;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.Tools;
using Mirilix.Windows.User;
using Mirilix.Windows.Support.TSF;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Properties;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Application.Rendering;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Core.Graphics;
using System.ComponentModel;
using Mirilix.Windows.Dialogs;
using Mirilix.Core.Entitlement;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.User;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using Mirilix.Redline.Support.Annotations.DropDown;
using Mirilix.Utilities.Stamp;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.Tools
{
	using Redline = Mirilix.Framework.Redline;
	using StampUtil = Mirilix.Utilities.Stamp.StampUtil;
	using Constants = Mirilix.Framework.Constants;
	using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
	using MeasureCountStyleEnum = Mirilix.Types.Core.Enums.MeasureCountStyleEnum;
	using AnnotationRenderServiceRequest = Mirilix.Core.Application.Rendering.AnnotationRenderServiceRequest;
	using ITextEditor = Mirilix.Framework.Support.TSF.ITextEditor;

	/// <summary>
	/// Summary description for AnnotationToolbarManager.
	/// </summary>
	public class AnnotationToolbarManager : IAnnotationPropertyProvider
	{
		
		/*
		 * NOTE:  The order the items are added here is important.  It is the order in
		 * which they will tab.
		 */



		#region members
		private BBToolTip tip = new BBToolTip();

		/// <summary>
		/// Stroke color shown as a bar under the line color button and returned by Color. It is
		/// null when the selected markups disagree or don't support stroke color; ColorButton_Paint
		/// then draws no bar and Color returns Transparent.
		/// </summary>
		private Color? m_oCachedColor;
		/// <summary>
		/// Fill color cache with the same rules as m_oCachedColor. It feeds the fill button's bar
		/// and ColorFill.
		/// </summary>
		private Color? m_oCachedColorFill;
		/// <summary>
		/// Text color cache that feeds the text button's bar and ColorFont. The page text editor
		/// path stores Transparent instead of null when no single color is found.
		/// </summary>
		private Color? m_oCachedColorText;

		/// <summary>
		/// True only while RefreshDispay writes values into the controls. Selection handlers that
		/// test it return early, so those writes are not applied back to the annotations. A nested
		/// RefreshDispay call returns after updating only the sync check marks.
		/// </summary>
		private bool m_bLoading;

		/// <summary>
		/// Created on the first SetupStampMenus call, which runs when user settings load.
		/// IsStampInstalled, ImportStamp, SetupDefaultStampMenuItems and the stamp menu handlers
		/// dereference it, so they need that call to have run first.
		/// </summary>
		private StampWatcher m_oStampWatcher;

		/// <summary>
		/// Flags that record whether the last line style list build included effect (cloudy) and
		/// custom styles. RefreshLineStyle compares them with what the current selection supports
		/// to decide on a rebuild, and ResetLineState clears them to force one.
		/// </summary>
		private LineSetManager.LineSetLoadState m_eLineLoadState;

		/// <summary>
		/// Kept as fields because RefreshDispay sets the check marks of the two drop-down items to
		/// match the synchronize views mode stored in preferences.
		/// </summary>
		private ToolStripSplitButton m_oSyncSplitButton;
		private ToolStripMenuItem m_oSyncPageMenuItem;
		private ToolStripMenuItem m_oSyncDocumentMenuItem;

		/// <summary>
		/// Shows the stamp import error and warning messages, and is passed to the line set and
		/// hatch set manager dialogs.
		/// </summary>
		private readonly IShowMessage _messageManager;
		/// <summary>
		/// Taken from the core rather than from a parameter. Its current interaction key decides
		/// whether text commands go to the page text editor ("EditText"), and stamp items use it to
		/// start the AddStamp interaction.
		/// </summary>
		private readonly InputManager _inputManager;
		/// <summary>
		/// Gates many controls on feature keys such as "Collaboration.MarkupProperties". Its
		/// EntitlementChanged event also rebuilds the line width list.
		/// </summary>
		private readonly IEntitlementService _entitlementService;
		#endregion



		#region CONSTRUCTORS
		/// <summary>
		/// Subscribes to text editor events, builds the status strip toggles and the sync split
		/// button, inserts them, and then configures the annotation toolbar through
		/// SetupToolStrips. entitlementService must be non-null and is stored before
		/// SetupToolStrips runs, because that method and the line width setup call it.
		/// featureManager must provide every feature key used here.
		/// </summary>
		public AnnotationToolbarManager(FeatureManager featureManager, IMenuManager menuManager, IShowMessage messageManager, IEntitlementService entitlementService)
		{			
			// Every editor activation and every refresh request leads to RefreshDispay, so the
			// toolbar follows the text being edited.
			Redline.Core.EditTextManager.EditorActivated += new EditTextManager.TextEditorHandler(EditTextManager_OnEditorActivate);

			Redline.Core.EditTextManager.RefreshRequested += EditTextManager_RefreshRequested;

			// We want to cache the last selected color so that it's not lost if
			// someone selects a different color that doesn't support it.
			m_oCachedColor = Color.Transparent;
			m_oCachedColorFill = Color.Transparent;
			m_oCachedColorText = Color.Transparent;

			// None means no line style list has been built yet. The first RefreshLineStyle call
			// that finds line style support therefore rebuilds the list.
			m_eLineLoadState = LineSetManager.LineSetLoadState.None;

			m_bLoading = false;

			FeatureManager featManager = featureManager;
			IMenuManager menuMan = menuManager;

			_inputManager = Redline.Core.InputManager;
			_messageManager = messageManager;
			// A null entitlement service is rejected here, before any toolbar setup that depends
			// on it has run.
			_entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));


			// Each Toggle feature builds its own status strip button. They are captured here only
			// to attach tooltip handlers and insert them into the status strip below.
			ToolStripButton gridBtn = featManager["Toggle.Grid"].BuildToolbarButton(null, false, true, CoreLoc.Translated.StrFeatureShowGrid) as ToolStripButton;

			ToolStripButton gridSnapBtn = featManager["Toggle.GridSnap"].BuildToolbarButton(null, false, true, CoreLoc.Translated.StrGrid) as ToolStripButton;
			ToolStripButton contentSnapBtn = featManager["Toggle.ContentSnap"].BuildToolbarButton(null, false, true, CoreLoc.Translated.StrContent) as ToolStripButton;
			ToolStripButton markupSnapBtn = featManager["Toggle.MarkupSnap"].BuildToolbarButton(null, false, true, CoreLoc.Translated.StrMarkup) as ToolStripButton;

			ToolStripButton reuseBtn = featManager["Toggle.Reuse"].BuildToolbarButton(null, false, true, CoreLoc.Translated.StrReuse) as ToolStripButton;

			// Create the ToolStripSplitButtons first, so we can get their
			// DropDown menus and setup the ToolTips.
			m_oSyncSplitButton = featManager["Toggle.Sync"].BuildToolStripSplitButton(true) as ToolStripSplitButton;
			// The split button's drop-down offers two synchronization scopes. Each click stores
			// its mode in preferences and refreshes the view, and RefreshDispay later checks the
			// matching item.
			m_oSyncDocumentMenuItem = new ToolStripMenuItem(Mirilix.Core.Localization.CoreLoc.Translated.StrDocument);
			m_oSyncPageMenuItem = new ToolStripMenuItem(Mirilix.Core.Localization.CoreLoc.Translated.StrPage);
			m_oSyncDocumentMenuItem.Click += delegate
			{
				APreferences.Keg.SynchronizeViewsMode = APreferences.SynchronizeViewsModeEnum.Document;
				Redline.Core.DoViewRefresh();
			};
			m_oSyncPageMenuItem.Click += delegate
			{
				APreferences.Keg.SynchronizeViewsMode = APreferences.SynchronizeViewsModeEnum.Page;
				Redline.Core.DoViewRefresh();
			};
			m_oSyncSplitButton.DropDownItems.Add(m_oSyncDocumentMenuItem);
			m_oSyncSplitButton.DropDownItems.Add(m_oSyncPageMenuItem);

			// The same two scopes are also placed in the main menu under the sync menu keys.
			// RefreshDispay checks those entries only while view synchronization is on, unlike the
			// split button items.
			menuMan.EmplaceMenu(MenuManager.SyncDocMenuKey, featManager["View.SyncDoc"].BuildMenuItem() as NorraReltripMenuItem);
			menuMan.EmplaceMenu(MenuManager.SyncPageMenuKey, featManager["View.SyncPage"].BuildMenuItem() as NorraReltripMenuItem);
			// Setup the ToolTips for the Sync split button and the toggle buttons
			m_oSyncSplitButton.MouseEnter += DisplayToolTip;
	
			// Every status strip item gets the same enter and leave handlers, so one tooltip
			// object shows the text of whichever item the pointer is over.
			reuseBtn.MouseEnter += DisplayToolTip;

			markupSnapBtn.MouseEnter += DisplayToolTip;
			contentSnapBtn.MouseEnter += DisplayToolTip;

			gridSnapBtn.MouseEnter += DisplayToolTip;
			gridBtn.MouseEnter += DisplayToolTip;

			m_oSyncSplitButton.MouseLeave += HideToolTip;
		
			reuseBtn.MouseLeave += HideToolTip;

			markupSnapBtn.MouseLeave += HideToolTip;
			contentSnapBtn.MouseLeave += HideToolTip;

			gridSnapBtn.MouseLeave += HideToolTip;
			gridBtn.MouseLeave += HideToolTip;

			// Add the ToolStripSplitButtons first, so that they appear on
			// the left relative to the Tools ToolStrip.
			Revu.Application.RevuControl.statusStrip.Items.Insert(1 , m_oSyncSplitButton);
		
			// Each insert goes to index 1 and pushes the earlier ones right. The final order from
			// index 1 is grid, grid snap, content snap, markup snap, reuse, then the sync split
			// button; index 0 keeps whatever the strip already held.
			Revu.Application.RevuControl.statusStrip.Items.Insert(1 , reuseBtn);

			Revu.Application.RevuControl.statusStrip.Items.Insert(1, markupSnapBtn);
			Revu.Application.RevuControl.statusStrip.Items.Insert(1, contentSnapBtn);

			Revu.Application.RevuControl.statusStrip.Items.Insert(1, gridSnapBtn);
			Revu.Application.RevuControl.statusStrip.Items.Insert(1, gridBtn);

			// Runs last because it needs _entitlementService and _inputManager, which are assigned
			// above.
			SetupToolStrips();
		}

		/// <summary>
		/// Shows a ToolTip for a ToolStrip item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DisplayToolTip(object sender, EventArgs e)
		{
			// A ToolStripItem is not a Control, so the tip is attached to the whole status strip
			// and shows the hovered item's own ToolTipText.
			string text = (sender as ToolStripItem).ToolTipText;
			
			tip.SetToolTip(Revu.Application.RevuControl.statusStrip, text);
		}

		/// <summary>
		/// Hides and destroys the ToolTip for a ToolStrip item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HideToolTip(object sender, EventArgs e)
		{
			// Clearing every tip keeps the status strip from showing the last item's text after
			// the pointer leaves it.
			tip.RemoveAll();
		}

		/// <summary>
		/// Rebuilds the line width list from scratch, so it can run once at setup and again on each
		/// EntitlementChanged event. Five widths from 0 to 1 are always offered. Eight more, from 2
		/// to 12, appear only while "Collaboration.MarkupProperties" is enabled. Index 1 is always
		/// 0.25, which RefreshLineWidth selects for unsupported markups.
		/// </summary>
		private void SetupLineWidthToolstrip(object sender, EventArgs e)
		{
			StyleDropDown lineWeightDropDown = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineWidth].DropDown as StyleDropDown;
			lineWeightDropDown.Clear();
			lineWeightDropDown.Add(new LineWidthItem(0.0f));
			lineWeightDropDown.Add(new LineWidthItem(0.25f));
			lineWeightDropDown.Add(new LineWidthItem(0.5f));
			lineWeightDropDown.Add(new LineWidthItem(0.75f));
			lineWeightDropDown.Add(new LineWidthItem(1.0f));
			if (_entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
			{
				lineWeightDropDown.Add(new LineWidthItem(2.0f));
				lineWeightDropDown.Add(new LineWidthItem(3.0f));
				lineWeightDropDown.Add(new LineWidthItem(4.0f));
				lineWeightDropDown.Add(new LineWidthItem(5.0f));
				lineWeightDropDown.Add(new LineWidthItem(6.0f));
				lineWeightDropDown.Add(new LineWidthItem(8.0f));
				lineWeightDropDown.Add(new LineWidthItem(10.0f));
				lineWeightDropDown.Add(new LineWidthItem(12.0f));
			}
			// Removing the handler before adding it leaves exactly one subscription, however many
			// times this method runs.
			lineWeightDropDown.OnSelection -= new AStyleItem.StyleItemHandler(lineWidthDropDown_OnSelection);
			lineWeightDropDown.OnSelection += new AStyleItem.StyleItemHandler(lineWidthDropDown_OnSelection);
		}

		/// <summary>
		/// Fills the fixed lists, styles the font combos and subscribes each toolbar control to its
		/// handler. It runs once, from the constructor, so the += subscriptions here are not
		/// repeated. The line style and hatch lists are not filled here: RefreshLineStyle and the
		/// Opening handlers build them later.
		/// </summary>
		private void SetupToolStrips()
		{
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;

			StyleDropDown lineStartDropDown = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineStart].DropDown as StyleDropDown;
			StyleDropDown lineEndDropDown = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineEnd].DropDown as StyleDropDown;
			StyleDropDown lineStyleDropDown = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineStyle].DropDown as StyleDropDown;
			StyleDropDown hatchPatternDropDown = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.HatchPattern].DropDown as StyleDropDown;
			StyleDropDown opacityDropDown = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.Opacity].DropDown as StyleDropDown;

			AnnotationPropertyManager.PopulateLineEndDropdowns(lineStartDropDown, true); //line start dropdown
			AnnotationPropertyManager.PopulateLineEndDropdowns(lineEndDropDown, false);  //line end dropdown
			
			SetupLineWidthToolstrip(null, null);
			// Later entitlement changes rerun the same rebuild, which adds or removes the wider
			// line widths.
			_entitlementService.EntitlementChanged += SetupLineWidthToolstrip;

			// Ten opacities from 100% down to 10% in 10% steps. Index 0 is 1.0;
			// RefreshOpacityDynamic selects it when opacity is unsupported, and OpacityDynamic
			// returns the same value when nothing is selected.
			opacityDropDown.Add(new OpacityItem(1.0f));
			opacityDropDown.Add(new OpacityItem(0.90f));
			opacityDropDown.Add(new OpacityItem(0.80f));
			opacityDropDown.Add(new OpacityItem(0.70f));
			opacityDropDown.Add(new OpacityItem(0.60f));
			opacityDropDown.Add(new OpacityItem(0.50f));
			opacityDropDown.Add(new OpacityItem(0.40f));
			opacityDropDown.Add(new OpacityItem(0.30f));
			opacityDropDown.Add(new OpacityItem(0.20f));
			opacityDropDown.Add(new OpacityItem(0.10f));

			// The DropDown style lets the user type a size, which the KeyPress and KeyUp handlers
			// handle. The list holds Constants.SUPPORTED_FONT_SIZES as strings, and
			// ComboBoxGeneric_DrawItem draws each one.
			NorraReltripComboBox fontSizeCombo = oToolbarMan.ToolStripComboBoxes[ToolbarButtonEnu.FontSize];
			fontSizeCombo.DropDownStyle = ComboBoxStyle.DropDown;
			fontSizeCombo.Items.Clear();
			fontSizeCombo.Items.AddRange(Constants.SUPPORTED_FONT_SIZES);
			fontSizeCombo.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
      fontSizeCombo.ComboBox.DrawItem += ComboBoxGeneric_DrawItem;

			// DropDownList allows picking only. LoadFontComboBox adds the FontFamilyItem entries
			// later, and ComboBoxFontFamily_DrawItem draws them in a 200-pixel-wide list of up to
			// 16 rows.
			NorraReltripComboBox fontFamilyCombo = oToolbarMan.ToolStripComboBoxes[ToolbarButtonEnu.Font];
			fontFamilyCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			fontFamilyCombo.Items.Clear();
			fontFamilyCombo.DropDownWidth = 200;
			fontFamilyCombo.MaxDropDownItems = 16;
			fontFamilyCombo.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
      fontFamilyCombo.ComboBox.DrawItem += ComboBoxFontFamily_DrawItem;

			// Due to rounding issues on 100% scaling displays, add +2 pixels for listitem height while having padding of one
			// for both sides.
			if (FormsUtil.ScreenDPI.Height == 96)
			{
				fontSizeCombo.ComboBox.ItemHeight += 2;
				fontFamilyCombo.ComboBox.ItemHeight += 2;
			}
			else
			{
				// Other DPI settings add one pixel per item instead of two.
				fontSizeCombo.ComboBox.ItemHeight += 1;
				fontFamilyCombo.ComboBox.ItemHeight += 1;
			}

			// Both font combos are registered with the edit text manager through
			// RegisterFocusStealer before their selection handlers are attached.
			Redline.Core.EditTextManager.RegisterFocusStealer(fontFamilyCombo.ComboBox);
			Redline.Core.EditTextManager.RegisterFocusStealer(fontSizeCombo.ComboBox);

			// Setup the event handlers for the different tools.

			lineStartDropDown.OnSelection += new AStyleItem.StyleItemHandler(lineStartDropDown_OnSelection);
			lineEndDropDown.OnSelection += new AStyleItem.StyleItemHandler(lineEndDropDown_OnSelection);

			// Picking a line style applies it or opens the line set manager. Opening rebuilds the
			// list when it is empty.
			lineStyleDropDown.OnSelection += new AStyleItem.StyleItemHandler(lineStyleDropDown_OnSelection);
			lineStyleDropDown.Opening += new CancelEventHandler(lineStyleDropDown_Opening);
			// Each row is 256 scaled pixels wide and twice the standard text height minus 4 tall.
			// For a text height of 16 that gives (16 - 4) * 2 = 24 pixels.
			lineStyleDropDown.ItemWidth = FormsUtil.ScaleUIHiRes(256);
			lineStyleDropDown.ItemHeight = (DrawingUtil.GetStandardTextHeight(Revu.Application.RevuControl.Font) - 4) * 2;

			// The hatch list stays empty until it first opens, when LoadHatchDropDown fills it. It
			// uses the same row sizing as the line style list.
			hatchPatternDropDown.OnSelection += new AStyleItem.StyleItemHandler(hatchPatternDropDown_OnSelection);
			hatchPatternDropDown.Opening += new CancelEventHandler(hatchPatternDropDown_Opening);
			hatchPatternDropDown.ItemWidth = FormsUtil.ScaleUIHiRes(256);
			hatchPatternDropDown.ItemHeight = (DrawingUtil.GetStandardTextHeight(Revu.Application.RevuControl.Font) - 4) * 2;

			// The three color pickers report choices through SelectedColorChanged, and each button
			// paints a bar of its cached color in ColorButton_Paint. RefreshColor and
			// RefreshColorFill detach these same handlers while setting the picker, so the
			// handlers must stay the methods named here.
			ToolStripDropDownButton oStrokeBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineColor] as ToolStripDropDownButton;
			ToolStripDropDownButton oFillBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.FillColor] as ToolStripDropDownButton;
			(oStrokeBtn.DropDown as BBColorPickerDropDown).SelectedColorChanged += OnStrokeColorSelected;
			(oFillBtn.DropDown as BBColorPickerDropDown).SelectedColorChanged += OnFillColorSelected;
			oStrokeBtn.Paint += ColorButton_Paint;
			oFillBtn.Paint += ColorButton_Paint;

			opacityDropDown.OnSelection += new AStyleItem.StyleItemHandler(opacityDropDown_OnSelection);

			ToolStripDropDownButton oTextBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.TextColor] as ToolStripDropDownButton;
			(oTextBtn.DropDown as BBColorPickerDropDown).SelectedColorChanged += OnTextColorSelected;
			oTextBtn.Paint += ColorButton_Paint;

			fontFamilyCombo.SelectedIndexChanged += toolStripComboBoxFont_SelectedIndexChanged;

			// Bold and Italic both end up reading FontStyle, which is built from these two
			// buttons' Checked state.
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Bold].Click += toolStripButtonBold_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Italic].Click += toolStripButtonItalic_Click;
			fontSizeCombo.SelectedIndexChanged += toolStripComboBoxFontSize_SelectedIndexChanged;
			// KeyPress handles typed characters and KeyUp applies the size on Return.
			// SelectedIndexChanged handles picks from the list.
			fontSizeCombo.KeyPress += toolStripComboBoxFontSize_KeyPress;
			fontSizeCombo.KeyUp += toolStripComboBoxFontSize_KeyUp;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.LeftAlignment].Click += toolStripButtonLeftJustify_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.CenterAlignment].Click += toolStripButtonCenterJustify_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.RightAlignment].Click += toolStripButtonRightJustify_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.TopVAlignment].Click += toolStripButtonTopJustify_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.MiddleVAlignment].Click += toolStripButtonMiddleJustify_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.BottomVAlignment].Click += toolStripButtonBottomJustify_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Underline].Click += toolStripButtonUnderline_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Strikethrough].Click += toolStripButtonStrikeThrough_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Subscript].Click += toolStripButtonSubscript_Click;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Superscript].Click += toolStripButtonSuperscript_Click;
		
			// The status button is handed to the annotation state manager; this class never
			// refreshes it.
			Revu.Application.AnnotationStateManager.Register(oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.Status]);

			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.Highlight].Click += toolStripButtonHighlight_Click;

			// Use the default Stamp button to show the dropdown menu first.
			Revu.Application.ToolbarManager.ButtonStamp.Click += toolStripButtonStamp_Click;

			// EmplaceMenu with null returns the stamp menu entry. Opening its drop-down prepares
			// the default stamp item and enables the watcher, the same way the stamp button click
			// does.
			Revu.Application.MenuManager.EmplaceMenu(MenuManager.StampMenuKey, null).DropDownOpened += stampToolStripMenuItem_DropDownOpened;

			// The stamp menu, and with it m_oStampWatcher, is rebuilt each time user settings are
			// loaded.
			APreferences.Keg.OnUserSettingsLoaded += SetupStampMenus;
		}

		/// <summary>
		/// Compares only the file name part, lower-cased on both sides, against each stamp in the
		/// watcher's folder. "Approved.pdf" therefore matches a stamp stored as "approved.PDF".
		/// pName must be non-null and m_oStampWatcher must already exist.
		/// </summary>
		internal bool IsStampInstalled(string pName)
		{
			string name = pName.ToLower();
			foreach (string path in StampUtil.GetStampList(m_oStampWatcher.StampFolder, true))
			{
				if (Path.GetFileName(path)?.ToLower() == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the file into the watcher's stamp folder under its own name, replacing any stamp
		/// with that name. When pSilent is true, both the success dialog and the error message are
		/// suppressed. Any exception from the copy is caught in both modes, so the caller gets no
		/// failure signal.
		/// </summary>
		internal void ImportStamp(string pPath, bool pSilent)
		{
			string tfilecp = System.IO.Path.Combine(m_oStampWatcher.StampFolder, System.IO.Path.GetFileName(pPath));
			try
			{
				File.Copy(pPath, tfilecp, true);
				if (!pSilent)
				{
					Mirilix.Framework.Dialogs.DialogMessage tconfirm = new Mirilix.Framework.Dialogs.DialogMessage(DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrSuccessfullyImportedStamp);
					tconfirm.ShowDialog(Redline.Core.ParentWindow);
				}
			}
			catch
			{
				if (!pSilent)
				{
					_messageManager.DoErrorMessage(CoreLoc.Translated.StrErrorImportingStamp);
				}
			}
		}

		/// <summary>
		/// Called by StampWatcher when a stamp's preview image is ready. The menu change happens in
		/// ProcessImageCacheUpdate on the UI thread.
		/// </summary>
		private void m_oStampWatcher_OnImageCacheUpdate(string pPath, Image pImage)
		{
			// NorraReltripMenuItems must be edited from the main thread
			// otherwise it throws a cross thread exception, so we
			// invoke the method on the main thread.
			Redline.Core.GetInvoker().Invoke(new StampWatcher.StampImageChacheHanlder(ProcessImageCacheUpdate), pPath, pImage);
		}

		/// <summary>
		/// Sets the image on every stamp item whose path equals pPath. Only when none matches is a
		/// new item created and inserted in sorted position. Paths are compared with ordinary
		/// string equality, so a path that differs only in case counts as a new stamp.
		/// </summary>
		private void ProcessImageCacheUpdate(string pPath, Image pImage)
		{
			bool bFound = false;
			ToolStripItemCollection oStampDropDownItems = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems;
			for (int i = 0; i < oStampDropDownItems.Count; i++)
			{
				StampMenuItem oItem = oStampDropDownItems[i] as StampMenuItem;
				if (oItem != null)
				{
					if (oItem.StampPath == pPath)
					{
						oItem.SetImage(pImage);
						bFound = true;
					}
				}
			}

			// Insert new menu
			if (!bFound)
			{
				string sFileName = Path.GetFileName(pPath).ToLower();

				StampMenuItem oItem = new StampMenuItem(pPath, _inputManager);
				oItem.SetImage(pImage);

				// -1 means no stamp that sorts later was found. Take items [default, separator,
				// a.pdf, d.pdf, separator, create, import, folder]: a new c.pdf stops at d.pdf and
				// goes in at index 3. z.pdf finds no later stamp and falls back to Count - 4 = 4,
				// just before the second separator.
				int iInsertIndex = -1;
				// New stamps are inserted by lower-case file name. The search skips the first item,
				// the default stamp or the separator, and the last three fixed commands.
				for (int i = 1; i < oStampDropDownItems.Count - 3; i++)
				{
					StampMenuItem smt = oStampDropDownItems[i] as StampMenuItem;
					if (smt != null)
					{
						if (sFileName.CompareTo(Path.GetFileName(smt.StampPath).ToLower()) < 0)
						{
							iInsertIndex = i;
							break;
						}
					}
				}

				if (iInsertIndex < 0)
				{
					// The fallback index is the separator in front of the three fixed commands.
					// Both the plain layout from SetupStampMenus and the layout with a default
					// item at slot 0 put it there.
					iInsertIndex = oStampDropDownItems.Count - 4;
				}

				oStampDropDownItems.Insert(iInsertIndex, oItem);
			}
		}

		/// <summary>
		/// Called by StampWatcher when a stamp file is removed. ProcessStampDeleted does the work
		/// on the UI thread.
		/// </summary>
		private void m_oStampWatcher_OnStampDeleted(string pFileName)
		{
			// NorraReltripMenuItems must be edited from the main thread
			// otherwise it throws a cross thread exception, so we
			// invoke the method on the main thread.
			Redline.Core.GetInvoker().Invoke(new StampUtil.StampHandler(ProcessStampDeleted), pFileName);
		}

		/// <summary>
		/// Removes the first stamp item whose full StampPath equals pFileName, then stops. Breaking
		/// right after RemoveAt also keeps the loop from reading past the shortened collection.
		/// </summary>
		private void ProcessStampDeleted(string pFileName)
		{
			ToolStripItemCollection oStampDropDownItems = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems;
			int iCount = oStampDropDownItems.Count;
			for (int i = 0; i < iCount; i++)
			{
				StampMenuItem oItem = oStampDropDownItems[i] as StampMenuItem;
				if (oItem != null)
				{
					if (oItem.StampPath == pFileName)
					{
						oStampDropDownItems.RemoveAt(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Called by StampWatcher when a stamp file is renamed. ProcessStampRenamed updates the
		/// items on the UI thread.
		/// </summary>
		private void m_oStampWatcher_OnStampRenamed(string pOldPath, string pNewPath)
		{
			// NorraReltripMenuItems must be edited from the main thread
			// otherwise it throws a cross thread exception, so we
			// invoke the method on the main thread.
			Redline.Core.GetInvoker().Invoke(new StampWatcher.StampRenamedHandler(ProcessStampRenamed), pOldPath, pNewPath);
		}

		/// <summary>
		/// Every item with the old path takes the new path and its file name as text. Its image and
		/// its menu position stay as they were.
		/// </summary>
		private void ProcessStampRenamed(string pOldPath, string pNewPath)
		{
			ToolStripItemCollection oStampDropDownItems = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems;
			foreach (object oObj in oStampDropDownItems)
			{
				StampMenuItem oItem = oObj as StampMenuItem;
				if (oItem != null)
				{
					if (oItem.StampPath == pOldPath)
					{
						oItem.UpdatePath(pNewPath);
					}
				}
			}
		}

		/// <summary>
		/// A directory change rebuilds the whole stamp menu instead of patching single items.
		/// </summary>
		private void m_oStampWatcher_OnStampDirectoryChange(string pFileName)
		{
			SetupStampMenus();
		}

		/// <summary>
		/// Builds the stamp menu: a separator and one item per stamp file (or one disabled "no
		/// stamps" item), then a separator and the create, import and change-folder commands.
		/// ProcessImageCacheUpdate relies on those three commands being last, and
		/// SetupDefaultStampMenuItems relies on slot 0, so keep the layout in step with both. The
		/// watcher is created and subscribed only once; later calls reuse it.
		/// </summary>
		private void SetupStampMenus()
		{
			if (m_oStampWatcher == null)
			{
				m_oStampWatcher = new StampWatcher();
				m_oStampWatcher.OnImageCacheUpdate += m_oStampWatcher_OnImageCacheUpdate;
				m_oStampWatcher.OnStampDeleted += m_oStampWatcher_OnStampDeleted;
				m_oStampWatcher.OnStampRenamed += m_oStampWatcher_OnStampRenamed;
				m_oStampWatcher.OnStampDirectoryChange += m_oStampWatcher_OnStampDirectoryChange;
			}

			// The paths come from StampUtil's configured folder as a HashSet, so each path appears
			// once and the items follow the set's enumeration order.
			HashSet<string> oStampPaths = StampUtil.GetStampList(StampUtil.GetStampFolder(), true);

			ToolStripItemCollection oStampDropDownItems = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems;
			// Clearing also drops any default stamp item. It is added back at index 0 the next
			// time the menu or the stamp button opens.
			oStampDropDownItems.Clear();
			if (oStampPaths.Count > 0)
			{
				oStampDropDownItems.Add(new NorraReltripSeparator());
				foreach (string sStampPath in oStampPaths)
				{
					// Each item's enabled state is taken from CanEnableStampsMenu here, and
					// UpdateStampMenus sets it again when the menu opens.
					oStampDropDownItems.Add(new StampMenuItem(sStampPath, _inputManager) { Enabled = CanEnableStampsMenu });
				}
			}
			else
			{
				// Having a dummy disabled item gives the menu a nice starting size.
				ToolStripMenuItem noStampsItem = new ToolStripMenuItem(CoreLoc.Translated.StrNoStampsFound)
				{
					Enabled = false
				};
				oStampDropDownItems.Add(noStampsItem);
			}

			oStampDropDownItems.Add(new NorraReltripSeparator());

			var createStampMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrCreateStamp, null, CreateStampClick);
			// Marked as markup-mode-only. UpdateStampMenus also hides this command while the
			// application is in view mode.
			createStampMenuItem.IsMarkupModeOnly = true;

			oStampDropDownItems.Add(createStampMenuItem);
			oStampDropDownItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrImportStamp, null, new EventHandler(ImportStampClick)));
			oStampDropDownItems.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrChangeStampFolder, "Open", ChangeStampFolderClick));
		}

		/// <summary>
		/// Sets each NorraReltripMenuItem in the stamp menu to CanEnableStampsMenu, then hides the
		/// create-stamp command in view mode. Find searches item keys using the translated
		/// create-stamp text, so only an item found under that key is hidden or shown.
		/// </summary>
		private void UpdateStampMenus()
		{
			ToolStripItemCollection oStampDropDownItems = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems;
			foreach (object f in oStampDropDownItems)
			{
				if (f is NorraReltripMenuItem menu)
				{
					menu.Enabled = CanEnableStampsMenu;
				}
			}

			ToolStripItem[] items = oStampDropDownItems.Find(CoreLoc.Translated.StrCreateStamp, true);
			if (items.Count() > 0)
			{
				items[0].Visible = !Revu.Application.IsInViewMode;
			}
		}

		public void SetViewMode(bool isViewMode)
		{
			NorraReltripMenuItem.SetToolStripItemViewMode(Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems, isViewMode);
		}
		#endregion

		#region Events
		/// <summary>
		/// Opens the create-stamp dialog modally. Its PDFStampCreator writes into the current stamp
		/// folder and is given the open document collection; the view model also gets the unit
		/// manager and the user name from preferences.
		/// </summary>
		private void CreateStampClick(object sender, EventArgs e)
		{
			var unitConverter = Redline.Core.UnitsManager;
	
			CreateStampViewModel model = new CreateStampViewModel(new PDFStampCreator(Redline.Core.Documents, StampUtil.GetStampFolder()), unitConverter, APreferences.Keg.UserName);

			model.DialogService.ShowModal(model, null);
		}

		/// <summary>
		/// Lets the user pick several stamp files and copies each valid one into the stamp folder.
		/// Each file is first opened in a throw-away Documents collection. Failures are reported
		/// per file and skipped, and a password failure also triggers one warning after the loop.
		/// Files with a ".brx" extension are never copied, and an existing stamp with the same name
		/// is overwritten only after the user answers Yes.
		/// </summary>
		private void ImportStampClick(object sender, EventArgs e)
		{
			string stampFolderPath = StampUtil.GetStampFolder();

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = CoreLoc.Translated.StrFilterMirilixStamp;
			dlg.Multiselect = true;

			if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
			{
				// This collection is separate from the open documents. Each file that opens
				// successfully is closed again before it is copied.
				Documents oDocs = new Documents(null);
				bool bProtected = false;
				foreach (string sStampName in dlg.FileNames)
				{
					string sFileName = System.IO.Path.GetFileName(sStampName);

					Documents.DocumentOpenResultEnu eOpenResult = Documents.DocumentOpenResultEnu.l_Unknown;
					// We need to first see if the document is password protected
					// before copying it into the stamp folder.
					try
					{
						Document oDoc = oDocs.Open(sStampName, true, out eOpenResult, null, default(CancellationToken), true);
						if (oDoc == null || eOpenResult != Documents.DocumentOpenResultEnu.Success)
						{
							// Only a password failure sets bProtected. Every other failure,
							// including a null document returned with a success result, is
							// reported as a corrupt file.
							if (eOpenResult == Documents.DocumentOpenResultEnu.PasswordFailure)
							{
								bProtected = true;
								PDFUtil.Report.Err("Import Stamps", string.Format(CoreLoc.Translated.ErrStrStampFileProtected, sFileName));
							}
							else
							{
								PDFUtil.Report.Err("Import Stamps", string.Format(CoreLoc.Translated.ErrStrStampFileCorrupt, sFileName));
							}
							continue;
						}

						oDocs.Close(oDoc);
					}
					catch (Exception ex)
					{
						// An exception while opening is reported as corruption, and the file is
						// skipped just like a failed open.
						PDFUtil.Report.Err(ex, string.Format(CoreLoc.Translated.ErrStrStampFileCorrupt, sFileName));
						continue;
					}

					var sStampPath = Path.Combine(stampFolderPath, sFileName);

					// Don't import brx files.
					if (!Path.GetExtension(sStampPath).Equals(".brx"))
					{
						if (File.Exists(sStampPath))
						{
							DialogQuestion oDialog = new DialogQuestion();
							oDialog.SetupQuestion(CoreLoc.Translated.StrOverwriteStamp, string.Format(CoreLoc.Translated.StrAreYouSureYouWantToOverwriteStamp, sFileName), DialogQuestion.DialogQuestionEnum.Yes_No);
							// Answering No skips only this file; the remaining selected files are
							// still processed.
							if (oDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.No)
							{
								continue;
							}
						}

						try
						{
							File.Copy(sStampName, sStampPath, true);
						}
						catch (Exception ex)
						{
							// A failed copy is reported, and the loop moves on to the next file
							// without a message box.
							PDFUtil.Report.Err(ex);
						}
					}
				}

				if (bProtected)
				{
					_messageManager.DoWarningMessage(CoreLoc.Translated.WarnStrStampFileProtected);
				}
			}
		}

		/// <summary>
		/// Starts the folder browser at the current stamp folder and stores the chosen folder
		/// through StampUtil only on OK. Cancel leaves the folder unchanged.
		/// </summary>
		private void ChangeStampFolderClick(object sender, EventArgs e)
		{
			BBFolderBrowserDialog folderDlg = new BBFolderBrowserDialog();

			string sStampFolder = StampUtil.GetStampFolder();
			folderDlg.SelectedPath = sStampFolder;

			if (folderDlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
			{
				StampUtil.SetStampFolder(folderDlg.SelectedPath);
			}
		}

		/// <summary>
		/// Builds the default stamp item and puts it in slot 0 of the stamp menu, replacing
		/// whatever non-separator item is there. The stamp comes, in order, from a stored path in
		/// the AddStamp defaults when that file exists; otherwise from the default AddStamp
		/// annotation, drawn into a preview bitmap; otherwise from StampUtil.GetDefaultStamp. If
		/// none of these gives a stamp, the menu is left unchanged.
		/// </summary>
		private void SetupDefaultStampMenuItems()
		{
			// SetupStampMenus always adds at least five items, so fewer than two means it has not
			// run yet, and slot 0 is left alone.
			if (Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDownItems.Count < 2)
			{
				return;
			}

			NorraReltripMenuItemWithButtonDynamicImage stampItem = null;


			// When the user sets a default stamp (which can ONLY be perfomed through a document)
			// they may not have the markup mode active.  Stamps will render to the page with
			// the currently active document (for markup purposes).  Thus we get the default stamp
			// from the currently active document.
			string sStampPath = null;
			string sStoredStampPath;
			if (AnnotationBRXStamp.TryGetStoredStampPath(Revu.Application.DefaultsManager.GetDefaultAnnotationData("AddStamp"), out sStoredStampPath))
			{
				sStampPath = sStoredStampPath;
			}

			// A stored path counts only if the file still exists. A stale path falls through to
			// the annotation preview.
			if (!string.IsNullOrEmpty(sStampPath) && File.Exists(sStampPath))
			{
				stampItem = new StampMenuItem(sStampPath, _inputManager);
				// The image comes from the watcher's cache. That is why the replacement code below
				// never disposes a StampMenuItem's image.
				stampItem.SetImage(m_oStampWatcher.GetCachedImage(sStampPath));
			}
			else
			{
				BBRectangleF bbox;
				float height = 0;
				float scaleWidth = 0;
				float scaleHeight = 0;
				float scale = 0;

				AnnotationBRXStamp annStamp = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddStamp") as AnnotationBRXStamp;
				if (annStamp != null)
				{
					bbox = annStamp.RectangleF;
					var width = bbox.Width;
					height = bbox.Height;

					// A zero side is treated as 1, so the scale divisions below stay finite.
					if (width == 0)
					{
						width = 1;
					}

					if (height == 0)
					{
						height = 1;
					}

					// Get the smallest scale to fit within the widths or heights.
					var scaleX = StampWatcher.PREVIEW_WIDTH / width;
					var scaleY = StampWatcher.PREVIEW_HEIGHT / height;

					// Make sure annotation is within the view for our preview image.
					scale = scaleX > scaleY
						? scaleY
						: scaleX;

					// Suppose the preview were 100 by 50 and the box 200 by 50. Then scaleX is 0.5
					// and scaleY is 1, the smaller 0.5 wins, and the stamp is drawn at 100 by 25,
					// centered with a vertical offset of (50 - 25) / 2 = 12.5.
					scaleWidth = width * scale;
					scaleHeight = height * scale;	
				
					// The bitmap belongs to the menu item built below. It is disposed when a later
					// call replaces that item at slot 0.
					Bitmap img = new Bitmap(StampWatcher.PREVIEW_WIDTH, StampWatcher.PREVIEW_HEIGHT, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

					img.AsPDFGraphics(PDFFactory.Worker.GetActiveGraphicsFactory(), g =>
					{
						g.SmoothingMode = PDFSmoothingMode.AntiAlias;

						// Clear to a background color and create a rounded shape.
						DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath clip = g.CreateGraphicsPathRoundedRectangle(
							new BBRectangleF(0, 0, StampWatcher.PREVIEW_WIDTH - 1, StampWatcher.PREVIEW_HEIGHT - 1), 3f);
						// The rounded white shape is the preview background. It is filled and its
						// path disposed before the stamp is drawn on top.
						g.FillPath(g.CreateBrush(PDFColors.White), clip);
						clip.Dispose();
						g.InitializeClip();

						// These transforms center the scaled box in the preview and flip the y
						// axis with the negative y scale. The last offset moves the box by -bbox.X
						// and -(height + bbox.Y), so the flipped box lands inside the preview.
						g.TranslateTransform((StampWatcher.PREVIEW_WIDTH - scaleWidth) / 2, (StampWatcher.PREVIEW_HEIGHT - scaleHeight) / 2);
						g.ScaleTransform(scale, -scale);
						g.TranslateTransform(-bbox.X, -height - bbox.Y);

            // The stamp annotation is drawn by a markups render request at the preview scale, sent
            // inside the drawing callback after the transforms are set.
            AnnotationRenderServiceRequest request = new AnnotationRenderServiceRequest()
            {
              Annotation = annStamp,
              Scale = scale,
              BaseScale = Redline.BaseScaleX,
              RequestType = RenderRequestType.Markups
            };

						Revu.Application.RenderService.ProcessRenderRequest(request);
					});

					string annotStampSubject = annStamp.Subject;
					// A stamp with no subject gets the localized default text as its menu label.
					if (annotStampSubject == null)
					{
						annotStampSubject = CoreLoc.Translated.StrDefault;
					}
					stampItem = new NorraReltripMenuItemWithButtonDynamicImage(annotStampSubject, img);
					stampItem.ImageScaling = ToolStripItemImageScaling.None;
          // Unlike StampMenuItem, this item only switches to the AddStamp interaction; it sets no
          // active stamp path.
          stampItem.Click += defaultStampItemToolbar_Click;
				}
				else
				{
					// Last resort when no default annotation exists. A null or empty path leaves
					// stampItem null, so nothing is inserted.
					string sDefaultStampPath = StampUtil.GetDefaultStamp();
					if (!string.IsNullOrEmpty(sDefaultStampPath))
					{
						stampItem = new StampMenuItem(sDefaultStampPath, _inputManager);
						stampItem.SetImage(m_oStampWatcher.GetCachedImage(sDefaultStampPath));
					}
				}
			}

			if (stampItem != null)
			{
				// The shortcut text is display only; it binds no key.
				stampItem.ShortcutKeyDisplayString = "S";
				NorraReltripMenuItem stampMenu = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey);
				// Slot 0 holds a separator only when no default item or placeholder is there.
				// Anything else, whether a previous default item or the disabled no-stamps item,
				// is removed before the new item goes in.
				if (!(stampMenu.DropDownItems[0] is ToolStripSeparator))
				{
					ToolStripItem oOldItem = stampMenu.DropDownItems[0];
					stampMenu.DropDownItems.RemoveAt(0);
					// StampMenuItem images belong to the watcher cache. Only images of other
					// items, such as a rendered preview bitmap, are disposed along with the item.
					if (!(oOldItem is StampMenuItem))
					{
						oOldItem.Image?.Dispose();
					}
					oOldItem.Dispose();
				}
				stampItem.Enabled = CanEnableStampsMenu;
				stampMenu.DropDownItems.Insert(0, stampItem);
			}
		}

    private void defaultStampItemToolbar_Click(object sender, EventArgs e)
    {
      _inputManager.SetCurrentInteraction("AddStamp");
    }

		/// <summary>
		/// Opening the stamp menu from the main menu prepares it the same way as the stamp button:
		/// it rebuilds slot 0, refreshes enabled states and turns the watcher on. m_oStampWatcher
		/// must exist by then.
		/// </summary>
		private void stampToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
		{
			SetupDefaultStampMenuItems();  // We need to reset the default stamp menu inside this event for the stamps to show up sometimes
			UpdateStampMenus();
			m_oStampWatcher.Enabled = true;
		}

		/// <summary>
		/// Prepares the menu the same way as the stamp menu opening: rebuilds slot 0, refreshes
		/// enabled states and turns the watcher on.
		/// </summary>
		private void StampButtonDropDown_OnBeforeDropDown(object sender, EventArgs e)
		{
			SetupDefaultStampMenuItems();
			UpdateStampMenus();
			m_oStampWatcher.Enabled = true;
		}
		#endregion

		#region StampButton
		/*
		  * Some notes about stamps / stamp button:
		  * 
		  * Whenever the stamp button is clicked, the default stamp menu item is rebuilt and added
		  * to the very top of the stamp menu.  If no default stamp exists, no default stamp menu item is added.
		  * 
		  * NorraReltripMenuItemWithButtonDynamicImage supports a button on the side which allows us to edit
		  * and preview the stamps from the stamp menu.
		  * 
		  * As for enabling/disabling the items while annotating, we just set the menu items correctly for "stamp" because the only way
		  * to select a default or existing stamp is through the stamp button.
		  */
	
		private void toolStripButtonStamp_Click(object sender, EventArgs e)
		{
			SetupDefaultStampMenuItems();  // We need to reset the default stamp menu inside this event for the stamps to show up sometimes
			UpdateStampMenus();
			m_oStampWatcher.Enabled = true;

			// The stamp button borrows the stamp menu's own drop-down, so the button and the menu
			// show the same items.
			ToolStripDropDown oStampMenu = Revu.Application.MenuManager.GetMenu(MenuManager.StampMenuKey).DropDown;
			Revu.Application.ToolbarManager.ButtonStamp.DropDown = oStampMenu;
			Revu.Application.ToolbarManager.ButtonStamp.ShowDropDown();
		}
		#endregion

		#region Toolbar Events
		#region RichTextEditEvents
		/// <summary>
		/// Null when no editor is active or the active one is not a RichTextEditor. The toolbar
		/// handlers use this to choose between editing text and updating whole annotations.
		/// </summary>
		private RichTextEditor RichTextEditor
		{
			get { return Redline.Core.EditTextManager.ActiveEditor as RichTextEditor; }
		}

		private void EditTextManager_OnEditorActivate(ITextEditor pTextEditor)
		{
			RefreshDispay();
		}

		private void EditTextManager_RefreshRequested()
		{
			RefreshDispay();
		}
		#endregion

		/// <summary>
		/// Rebuilds every toolbar control from the current state: the active annotations from the
		/// property manager, the document's comment permission, and either the page text editor's
		/// selection (when the interaction is "EditText") or the rich text editor. The enabled flag
		/// passed to each refresh starts as the document's CanComment. It is cleared if the first
		/// annotation is not editable or if any annotation is locked or read-only. Rich-text
		/// controls also need the editor's text to support rich text.
		/// </summary>
		internal void RefreshDispay()
		{
			bool bDocumentSync = APreferences.Keg.SynchronizeViewsMode == APreferences.SynchronizeViewsModeEnum.Document;
			bool bPageSync = APreferences.Keg.SynchronizeViewsMode == APreferences.SynchronizeViewsModeEnum.Page;
			// The sync check marks are updated before the reentrancy check, so even a nested call
			// keeps them current.
			m_oSyncDocumentMenuItem.Checked = bDocumentSync;
			m_oSyncPageMenuItem.Checked = bPageSync;

			ToolStripMenuItem oDocItem = Revu.Application.MenuManager.GetMenu(MenuManager.SyncDocMenuKey) as ToolStripMenuItem;
			ToolStripMenuItem oPageItem = Revu.Application.MenuManager.GetMenu(MenuManager.SyncPageMenuKey) as ToolStripMenuItem;
			oDocItem.Checked = bDocumentSync && APreferences.Keg.SynchronizeViews;
			oPageItem.Checked = bPageSync && APreferences.Keg.SynchronizeViews;


			// A call made while a refresh is running returns here. An example is a handler fired
			// by a control that this refresh just changed.
			if (m_bLoading)
			{
				return;
			}

			// Set before any control is touched and cleared in finally. Handlers that test
			// m_bLoading ignore the programmatic changes, and an exception cannot leave the flag
			// set.
			m_bLoading = true;
			try
			{
				RichTextEditor richTextEditor = Redline.Core.EditTextManager.ActiveEditor as RichTextEditor;
				DocumentContext oContext = Redline.Core.ActiveDocumentContext;
				Document oDoc = oContext?.Document;

				List<Annotation> annotations = Revu.Application.AnnotationPropertyManager.ActiveAnnotations;


				DocSecurityFlags oDocSecurity = DocSecurityFlags.SECURITY_FLAGS_NONE;
				if (oDoc != null)
				{
					oDocSecurity = oDoc.DocSecurityFlags;
				}

				// Without a document the flags stay SECURITY_FLAGS_NONE, and CanComment is read
				// from that value.
				bool bEnabled = oDocSecurity.CanComment;

				if (annotations != null && annotations.Count > 0)
				{
					// Take two annotations, the first editable and the second locked: true & true,
					// then the locked one clears the flag, so every control that uses it is
					// disabled.
					bEnabled = annotations[0].Editable & bEnabled;

					foreach (Annotation oAnnotation in annotations)
					{
						bEnabled &= (!oAnnotation.Locked && !oAnnotation.ReadOnly);
					}
				}

        bool isEditText = false;
				List<APDFTextCommand> selectedCommands = null;
				Dictionary<TextPropertyEnum, object> propertyCache = null;

				EditText oEditText = null;

				// In the page text editing interaction, the font, text color and size come from
				// the selected text commands instead of the rich text editor.
				if (_inputManager.CurrentInteraction.Key == "EditText")
				{
					oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;

					if (oEditText != null)
					{
						selectedCommands = oEditText.GetSelectedCommands();

						// We cache this so that we can preserve the state of changes we may have made
						// if something rerfreshes before the state is commited back.
						propertyCache = oEditText.PropertyCache;

						isEditText = true;
					}
				}

				// Each refresh below tests its own flag in validProperties, which the property
				// manager computes once here for the whole annotation list.
				AnnotationPropertyEnu validProperties = Revu.Application.AnnotationPropertyManager.AllSupportedProperties(annotations);

				// Line start, end, style and width are refreshed before RefreshLinePreview, which
				// draws from their new selections and enabled states.
				RefreshLineStart(annotations, validProperties, bEnabled);
				RefreshLineEnd(annotations, validProperties, bEnabled);
				RefreshLineStyle(annotations, validProperties, bEnabled);
				RefreshLineWidth(annotations, validProperties, bEnabled);
				RefreshLinePreview();
				RefreshHatchPattern(annotations, validProperties, bEnabled);
				RefreshColor(annotations, validProperties, bEnabled);
				RefreshColorFill(annotations, validProperties, bEnabled);
				RefreshOpacityDynamic(annotations, validProperties, bEnabled);

				// Without an editor, or with an editor that has no RichText, rich text counts as
				// supported.
				bool bSupportRichText = true;
				if (richTextEditor != null && richTextEditor.RichText != null)
				{
					bSupportRichText = richTextEditor.RichText.SupportRichText;
				}

				// Font, text color and size have page text editor variants. Underline,
				// strike-through, alignment and the script buttons always use the rich text
				// variants.
				if (isEditText)
				{
					RefreshFontEditText(oEditText, selectedCommands, propertyCache);
					RefreshTextColorEditText(oEditText, selectedCommands, propertyCache);
					RefreshFontSizeEditText(oEditText, selectedCommands, propertyCache);
				}
				else
				{
					RefreshFontRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
					RefreshFontStyleRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
					RefreshTextColorRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
					RefreshFontSizeRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				}

				RefreshFontUnderlineRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				RefreshFontStrikeThroughRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				RefreshFontJustificationRichText(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				RefreshFontVJustification(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				RefreshFontSubscript(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				RefreshFontSuperscript(richTextEditor, annotations, validProperties, bEnabled & bSupportRichText);
				RefreshBlendMode(annotations, validProperties, bEnabled);
			}
			finally
			{
				m_bLoading = false;
			}
		}

		/// <summary>
		/// Applies one property to the selection by passing this toolbar as the
		/// IAnnotationPropertyProvider, so the property manager reads the value from the getters at
		/// the end of this class. None is ignored. Focus then returns to the active document view.
		/// </summary>
		virtual protected void UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu pProperty)
		{
			if (pProperty == AnnotationPropertyManager.ValidPropertyEnu.None)
				return;

			// This sets all the visuals.
			Revu.Application.AnnotationPropertyManager.UpdateAnnotations(pProperty, this);

			// Focus jump explicitly here, actin on the visuals
			Redline.Core.ActiveDocumentView.Focus();
		}

		/// <summary>
		/// Draws a font family item of the font combo box.
		/// </summary>
		private void ComboBoxFontFamily_DrawItem( object sender, DrawItemEventArgs e )
		{
			// Each FontFamilyItem draws itself. The item is read from the toolbar font combo, not
			// from sender. Index -1, used for the edit area when nothing is selected, is only
			// filled with the window or disabled background.
			if (e.Index > -1)
			{
				NorraReltripComboBox xCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font];
				if (xCombo.Items[e.Index] is FontFamilyItem xItem )
				{
					xItem.DrawItem(e);
				}
			}
			else
			{
				Brush xBrush = (e.State & DrawItemState.Disabled) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
				e.Graphics.FillRectangle(xBrush, e.Bounds);
			}
		}

		/// <summary>
		/// Draws an item's ToString text, vertically centered. Disabled items get gray text on the
		/// control color; otherwise the standard background and the item's fore color are used.
		/// </summary>
		private void ComboBoxGeneric_DrawItem(object sender, DrawItemEventArgs e)
    {
      if (e.Index >= 0)
			{
        ComboBox xCombo = sender as ComboBox;
				object temp = xCombo.Items[e.Index];
				if (( e.State & DrawItemState.Disabled ) == DrawItemState.Disabled)
				{
					e.Graphics.FillRectangle( SystemBrushes.Control, e.Bounds );
				}
				else
				{
					e.DrawBackground();
				}
          
				Color xColor = e.ForeColor;
				if ( ( e.State & DrawItemState.Disabled ) == DrawItemState.Disabled )
				{
					xColor = SystemColors.GrayText;
				}

				TextFormatFlags xFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
				string xThing = temp.ToString();
				Rectangle rectangle = new Rectangle( e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height );
				TextRenderer.DrawText( e.Graphics, xThing, e.Font, rectangle, xColor, xFlags );
			}
			else
			{
				Brush xBrush = ( e.State & DrawItemState.Disabled ) == DrawItemState.Disabled ? SystemBrushes.Control : SystemBrushes.Window;
				e.Graphics.FillRectangle( xBrush, e.Bounds );
			}
    }


		/// <summary>
		/// Paints the cached color of whichever color button raised the event as a bar below its
		/// icon. A null cache, meaning mixed or unsupported, paints nothing. Transparent still
		/// creates a brush but shows no color.
		/// </summary>
		private void ColorButton_Paint(object sender, PaintEventArgs e)
		{
			Brush oBrush = null;
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			if (sender == oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineColor])
			{
				if (m_oCachedColor.HasValue)
				{
					oBrush = new SolidBrush(m_oCachedColor.Value);
				}
			}
			else if (sender == oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.FillColor])
			{
				if (m_oCachedColorFill.HasValue)
				{
					oBrush = new SolidBrush(m_oCachedColorFill.Value);
				}
			}
			else if (sender == oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.TextColor])
			{
				if (m_oCachedColorText.HasValue)
				{
					oBrush = new SolidBrush(m_oCachedColorText.Value);
				}
			}

			if (oBrush != null)
			{
				// The color bar is drawn below the button's icon.

				// x values are pretty straightforward
				var size = (sender as ToolStripItem).GetCurrentParent().ImageScalingSize;
	
				// All coordinates scale with ImageScalingSize.Width / 20. At 20 pixels this gives
				// x 9, y 24 and a bar 18 wide and 3 tall. At 40 it gives x 17, y 47 and a bar 35
				// by 5.
				float scaleWidth = size.Width / 20f;

				// the y value is a percentage of the scaling factor we're putting in the toolstrips.
				int x = (int)Math.Round(8.51f * scaleWidth);
				int y = (int)Math.Round(23.51f * scaleWidth);
				int width = (int)Math.Round(2.51f * scaleWidth);
				int height = (int)Math.Round(17.51f * scaleWidth);

				e.Graphics.FillRectangle(oBrush, new Rectangle(x, y, height, width));
				oBrush.Dispose();
			}
		}

		/// <summary>
		/// Line start drop down event.
		/// </summary>
		/// <param name="pItem">The selected item</param>
		private void lineStartDropDown_OnSelection(AStyleItem pItem)
		{
			// Ignored while RefreshDispay sets the selection. Otherwise it records the event and
			// applies the start line end, read back through LineStart, to the selection.
			if (m_bLoading)
			{
				return;
			}
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "LineStart");
			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineStart);
		}

		/// <summary>
		/// Line end drop down event.
		/// </summary>
		/// <param name="pItem">The selected item</param>
		private void lineEndDropDown_OnSelection(AStyleItem pItem)
		{
			// Same pattern as the start handler; the value is read back through LineEnd.
			if (m_bLoading)
			{
				return;
			}
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "LineEnd");
			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineEnd);
		}

		/// <summary>
		/// Line style drop down event.
		/// </summary>
		/// <param name="pItem">The selected item</param>
		private void lineStyleDropDown_OnSelection(AStyleItem pItem)
		{
			if (m_bLoading)
			{
				return;
			}

			// Picks made while RefreshDispay rebuilds or reselects the list return above, before
			// analytics.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "LineStyle");

			StyleDropDown lineStyleDropDown = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineStyle].DropDown as StyleDropDown;
			LineStyleItem2 tLay = pItem as LineStyleItem2;
			lineStyleDropDown.IndexOf(tLay);

			// String entries are headers or the manage entry. Only an enabled manage entry opens
			// the dialog, and any manage pick refreshes the line sets afterwards. Missing-set
			// placeholders are ignored. Only items that carry a line style are applied, through
			// LineStyle2.
			object o = tLay.LineStyleObj;
			if (o is string)
			{
				if (tLay.Type == LineStyleItem2.StringTypeEnu.Manage)
				{
					if (tLay.IsEnabled)
					{
						using (DialogManageLineSets xConfig = new DialogManageLineSets(Revu.Application.LineSetManager, _messageManager))
							xConfig.ShowDialog(Redline.Core.ParentWindow);
					}
					Revu.Application.LineSetManager.RefreshDisplay();  // This Forces the LineStyle Drop Down to reload properly.
				}
				return;
			}

			if (o is ALineSet.LineSetMissingItem)
			{
				return;
			}

			// If this was a user defined line style, we don't want to
			// change the value back to standard.
			if (tLay.LineStyle != null)
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineStyle2);
			}
		}

		/// <summary>
		/// An empty list is rebuilt before it shows: ResetLineState forces RefreshLineStyle to
		/// repopulate it, and RefreshDispay runs that method.
		/// </summary>
		private void lineStyleDropDown_Opening(object sender, CancelEventArgs e)
		{
			StyleDropDown sd = sender as StyleDropDown;
			if (sd.Count == 0)
			{
				ResetLineState();
				RefreshDispay();
			}
		}

		/// <summary>
		/// Line weight drop down event.
		/// </summary>
		/// <param name="pItem">The selected item</param>
		private void lineWidthDropDown_OnSelection(AStyleItem pItem)
		{
			// Ignored during refresh. Otherwise the selected width, read back through LineWidth,
			// is applied.
			if (m_bLoading)
			{
				return;
			}
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "LineWidth");
			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.LineWidth);
		} 

		/// <summary>
		/// Refresh Hatch Menu event.
		/// </summary>
		/// <param name="pItem">The selected item</param>
		private void hatchPatternDropDown_OnSelection(AStyleItem pItem)
		{
			// This handler relies on the layout LoadHatchDropDown builds: index 0 is the "none"
			// pattern and the last index is the manage entry. Headers and missing-set placeholders
			// carry no pattern and change nothing.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "HatchPattern");
			StyleDropDown hchPtrnDropDown = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.HatchPattern].DropDown as StyleDropDown;
			HatchPatternItem item = pItem as HatchPatternItem;
			int iIndex = hchPtrnDropDown.IndexOf(item);

			// The manage dialog opens whenever the last entry is picked. The hatch sets then
			// refresh their display.
			if (iIndex == hchPtrnDropDown.Count - 1)
			{
				// Hatch Manager selected.
				using (DialogManageHatchSets xConfig = new DialogManageHatchSets(Revu.Application.HatchSetManager, _messageManager))
					xConfig.ShowDialog(Redline.Core.ParentWindow);
				Revu.Application.HatchSetManager.RefreshDisplay(); // Refresh Hatch dropdown in case something was changed in the Manager.
			}
			else if (iIndex == 0)
			{
				// No Hatch
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.HatchPattern);
			}
			else
			{
				// If this was a user defined hatch pattern, we don't want to
				// change the value back to standard.
				if (item.HatchPattern != null)
				{
					UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.HatchPattern);
				}
			}
		}

		private void hatchPatternDropDown_Opening(object sender, CancelEventArgs e)
		{
			StyleDropDown sd = sender as StyleDropDown;
			if (sd.Count == 0)
			{
				LoadHatchDropDown();
				RefreshDispay();
			}
		}

		/// <summary>
		/// Stroke Color Menu event.
		/// </summary>
		/// <param name="pColor">The selected color</param>
		private void OnStrokeColorSelected(Color pColor)
		{
			// The color is cached first because UpdateAnnotations reads it back through Color, and
			// the cache also drives the button's bar. RefreshColor detaches this handler while
			// setting the picker, so refresh writes never reach it.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "LineColor");
			m_oCachedColor = pColor;
			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.Color);
		}

		/// <summary>
		/// Fill Color Menu event.
		/// </summary>
		/// <param name="pColor">The selected color</param>
		private void OnFillColorSelected(Color pColor)
		{
			// Cached first for the same reason: ColorFill reads this value during
			// UpdateAnnotations.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FillColor");
			m_oCachedColorFill = pColor;
			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.ColorFill);
		}

		/// <summary>
		/// Opacity Drop Down Menu event.
		/// </summary>
		/// <param name="pItem">The selected item</param>
		private void opacityDropDown_OnSelection( AStyleItem pItem )
		{
			// Ignored during refresh. OpacityDynamic returns the selected item's value, or 1.0
			// when nothing is selected.
			if (m_bLoading)
			{
				return;
			}
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "Opacity");
			UpdateAnnotations( AnnotationPropertyManager.ValidPropertyEnu.OpacityDynamic );
		}
   
		/// <summary>
		/// Text Color Menu event.
		/// </summary>
		/// <param name="pColor">The selected color</param>
		private void OnTextColorSelected(Color pColor)
		{
			// The text color goes to one of three targets. In the "EditText" interaction it goes
			// to the page text editor's selection. With an active rich text editor it goes to that
			// editor, followed by a property panel refresh and focus back to the editor. Otherwise
			// it goes to the selected annotations through ColorFont.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontColor");
			m_oCachedColorText = pColor;
			if (_inputManager.CurrentInteraction.Key == "EditText")
			{
				EditText oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;
				if (oEditText != null && m_oCachedColorText.HasValue)
				{
					oEditText.SetTextColor(m_oCachedColorText.Value);
				}
			}
			else if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetTextColor(pColor.ToBBColor());
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
				Redline.Core.EditTextManager.ActiveEditor.FocusJump();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.ColorFont);
			}
		}

		/// <summary>
		/// Font Family ComboBox event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripComboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored during refresh and when nothing is selected.
			if (m_bLoading)
			{
				return;
			}

			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontSelection");

			NorraReltripComboBox fontSelectCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font];
			FontFamilyItem item = fontSelectCombo.SelectedItem as FontFamilyItem;
			if (item == null)
			{
				return;
			}
			else if (item == FontFamilyItem.SEPARATOR_ITEM_STANDARD || item == FontFamilyItem.SEPARATOR_ITEM_PDF)
			{
				// Treat separators as skip.  Move to next item.
				fontSelectCombo.SelectedIndex++;
				return;
			}
			
			if (_inputManager.CurrentInteraction.Key == "EditText")
			{
				EditText oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;
				if (oEditText != null)
				{
					// FontItem combines the selected family with the current Bold and Italic
					// button state.
					oEditText.SetFontItem(FontItem);
				}
			}
			else if (RichTextEditor != null)
			{
				AFontItem oFontItem = FontItem;
				if (oFontItem != null)
				{					
					Redline.Core.EditTextManager.SetFont(oFontItem);
					Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
				}
				// After a rich text font change the whole toolbar is refreshed, so the style
				// buttons follow the new family; focus then returns to the editor.
				RefreshDispay();
				Redline.Core.EditTextManager.ActiveEditor.FocusJump();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontItem);
			}
		}

		/// <summary>
		/// Bold Toggle ToolStrip Event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonBold_Click(object sender, EventArgs e)
		{
			// The button is toggled before anything reads it, because FontItem and FontStyle are
			// built from its Checked state. In the page text editor, the new style reaches the
			// text as a different font item of the same family.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontBold");
			ToolStripButton oFontStyleBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Bold];
			oFontStyleBtn.Checked = !oFontStyleBtn.Checked;
			if (_inputManager.CurrentInteraction.Key == "EditText")
			{
				EditText oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;
				if (oEditText != null)
				{
					oEditText.SetFontItem(FontItem);
				}
			}
			else if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetFontStyle(FontStyle);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontStyle);
			}
		}

		/// <summary>
		/// Italic Toggle ToolStrip menu event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonItalic_Click(object sender, EventArgs e)
		{
			// Toggled first for the same reason as Bold: FontItem and FontStyle read the new
			// Checked state.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontItalic");
			ToolStripButton oFontStyleBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Italic];
			oFontStyleBtn.Checked = !oFontStyleBtn.Checked;
			if (_inputManager.CurrentInteraction.Key == "EditText")
			{
				EditText oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;
				if (oEditText != null)
				{
					oEditText.SetFontItem(FontItem);
				}
			}
			else if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetFontStyle(FontStyle);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontStyle);
			}
		}

		/// <summary>
		/// Font Size ComboBox event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripComboBoxFontSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bLoading)
			{
				return;
			}

			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontSize");
			try
			{
				// FontSize reads the combo's Text, which can still hold the previous value when
				// the selection changes. For example, with Text "10" and a pick of "12", the
				// values differ, so Text becomes "12" and nothing is applied in this call. A size
				// is applied only when Text already matches the pick, or when reading or parsing
				// the pick fails.
				string sValue = (string) Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize].SelectedItem;
				float fValue;
				if (float.TryParse(sValue, out fValue))
				{
					if (Math.Abs(fValue - FontSize) > 0.00001)
					{
						Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize].Text = sValue;
						return;
					}
				}
			}
			catch
			{
			}

			// Every branch applies FontSize, so the size comes from Text, or 8 when Text does not
			// parse.
			if (_inputManager.CurrentInteraction.Key == "EditText")
			{
				EditText oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;
				if (oEditText != null)
				{
					oEditText.SetFontSize(FontSize);
				}
			}
			else if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetFontSize(FontSize);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
				Redline.Core.EditTextManager.ActiveEditor.FocusJump();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSize);
			}
		}

		/// <summary>
		/// Font Size ComboBox event.  For when the user enters a value themselves.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripComboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
		{
			// Typed sizes are applied only on Return: directly for the page text editor, otherwise
			// through ProcessComboBoxFontSizeKeyUp. Other keys only record the analytics event.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontSize");
			if (_inputManager.CurrentInteraction.Key == "EditText")
			{
				EditText oEditText = (Redline.Core.DockTabs["Properties"] as DockTabProperties).EditPropertyPanel.EditText;
				if (oEditText != null && e.KeyCode == Keys.Return)
				{
					oEditText.SetFontSize(FontSize);
				}
			}
			else
			{
				ProcessComboBoxFontSizeKeyUp(Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize].Text, e);
			}
		}

		private void toolStripComboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The current text and the key event go to the application's
			// ProcessComboBoxNumberEntryKeyPress, which handles the typed character.
			Revu.Application.ProcessComboBoxNumberEntryKeyPress(Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize].Text, e);
		}

		/// <summary>
		/// On Return, applies FontSize to the rich text editor when one is active, and to the
		/// selected annotations otherwise. Other keys do nothing.
		/// </summary>
		internal void ProcessComboBoxFontSizeKeyUp(string pCurrentText, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				if (RichTextEditor != null)
				{
					Redline.Core.EditTextManager.SetFontSize(FontSize);
					Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();	
					Redline.Core.EditTextManager.ActiveEditor.FocusJump();
				}
				else
				{
					UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSize);
				}
			}
		}

		/// <summary>
		/// Left Justify event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonLeftJustify_Click(object sender, EventArgs e)
		{
			// The three horizontal buttons act as a radio group set by hand. FontAlignment later
			// checks Center first, then Right, and falls back to Left.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontLeftJustify");
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.LeftAlignment].Checked = true;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.CenterAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.RightAlignment].Checked = false;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetJustification(HorizontalAlignmentEnum.Left);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontAlignment);
			}
		}

		/// <summary>
		/// Center Justify event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonCenterJustify_Click(object sender, EventArgs e)
		{
			// Same radio handling as left justify, with Center checked.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontCenterJustify");
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.LeftAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.CenterAlignment].Checked = true;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.RightAlignment].Checked = false;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetJustification(HorizontalAlignmentEnum.Center);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontAlignment);
			}
		}

		/// <summary>
		/// Right Justify event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonRightJustify_Click(object sender, EventArgs e)
		{
			// Same radio handling as left justify, with Right checked.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontRightJustify");
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.LeftAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.CenterAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.RightAlignment].Checked = true;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetJustification(HorizontalAlignmentEnum.Right);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontAlignment);
			}
		}

		/// <summary>
		/// Top justify.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonTopJustify_Click(object sender, EventArgs e)
		{
			// Vertical alignment has no rich text path; it always goes to the annotations.
			// RefreshFontVJustification disables these buttons while an editor is active.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontTopJustify");
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.TopVAlignment].Checked = true;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.MiddleVAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.BottomVAlignment].Checked = false;

			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontVAlignment);
		}

		/// <summary>
		/// Middle justify
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonMiddleJustify_Click(object sender, EventArgs e)
		{
			// Same handling as top, with Middle checked; FontVAlignment reads Middle before
			// Bottom.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontMiddleJustify");
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.TopVAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.MiddleVAlignment].Checked = true;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.BottomVAlignment].Checked = false;

			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontVAlignment);
		}

		/// <summary>
		/// Bottom justify.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonBottomJustify_Click(object sender, EventArgs e)
		{
			// Same handling as top, with Bottom checked.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontBottomJustify");
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.TopVAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.MiddleVAlignment].Checked = false;
			oToolbarMan.ToolStripButtons[ToolbarButtonEnu.BottomVAlignment].Checked = true;

			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontVAlignment);
		}

		/// <summary>
		/// Underline toggle event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonUnderline_Click(object sender, EventArgs e)
		{
			// The toggled state goes straight to the editor; for annotations, FontUnderline reads
			// it back from the button. Checked reads true for an indeterminate button, so after a
			// mixed refresh the first click turns underline off.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontUnderline");
			ToolStripButton oUnderlineBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Underline];
			bool bChecked = !oUnderlineBtn.Checked;
			oUnderlineBtn.Checked = bChecked;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetFontUnderline(bChecked);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontUnderline);
			}
		}

		/// <summary>
		/// StrikeThroguh toggle event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonStrikeThrough_Click(object sender, EventArgs e)
		{
			// Same toggle pattern as underline, read back through FontStrikeThrough.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontStrikeThrough");
			ToolStripButton oStrikethroughBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Strikethrough];
			bool bChecked = !oStrikethroughBtn.Checked;
			oStrikethroughBtn.Checked = bChecked;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetFontStrikeThrough(bChecked);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontStrikeThrough);
			}
		}

		/// <summary>
		/// Subscript toggle event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonSubscript_Click(object sender, EventArgs e)
		{
			// Same toggle pattern as underline, read back through FontSubscript.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontSubscript");
			ToolStripButton oSubscriptBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Subscript];
			bool bChecked = !oSubscriptBtn.Checked;
			oSubscriptBtn.Checked = bChecked;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetSubscript(bChecked);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSubscript);
			}
		}

		/// <summary>
		/// Superscript toggle event.
		/// </summary>
		/// <param name="sender">Object passed as an event argument</param>
		/// <param name="e">Parameters passed as an event argument</param>
		private void toolStripButtonSuperscript_Click(object sender, EventArgs e)
		{
			// Same toggle pattern as underline, read back through FontSuperscript.
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip, "FontSuperscript");
			ToolStripButton oSuperscriptBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Superscript];
			bool bChecked = !oSuperscriptBtn.Checked;
			oSuperscriptBtn.Checked = bChecked;

			if (RichTextEditor != null)
			{
				Redline.Core.EditTextManager.SetSuperscript(bChecked);
				Revu.Application.AnnotationPropertyManager.RefreshAnnotationPropertyPanel();
			}
			else
			{
				UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.FontSuperscript);
			}
		}

		/// <summary>
		/// There is no rich text path for highlight. BlendMode reads the toggled button back, and
		/// RefreshBlendMode checks it for the Multiply blend mode.
		/// </summary>
		private void toolStripButtonHighlight_Click(object sender, EventArgs e)
		{
			UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(AnalyticsCategory.AnnotationToolStrip,"Highlight");

			ToolStripButton oHighlightBtn = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Highlight];
			bool bChecked = !oHighlightBtn.Checked;
			oHighlightBtn.Checked = bChecked;

			UpdateAnnotations(AnnotationPropertyManager.ValidPropertyEnu.BlendMode);
		}
		#endregion

		#region Tool Bar refreshs
		/// <summary>
		/// Selects the start line end shared by every annotation that supports one, or nothing when
		/// they differ. Only AnnotationLine and AnnotationPolyline report a value; other supporting
		/// types count as None. The button also needs "Collaboration.MarkupProperties", but the
		/// selection is set even when that feature is off.
		/// </summary>
		private void RefreshLineStart(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton btnLnStart = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineStart] as ToolStripDropDownButton;
			StyleDropDown lineStartDropDown = btnLnStart.DropDown as StyleDropDown;

			bool bEnabled = (pProperties & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart;
			btnLnStart.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if (bEnabled)
			{
				bool bFirstFound = false;
				LineEndItem item = null;
				foreach (Annotation ann in pAnnotations)
				{
					if ((ann.SupportedProperties & AnnotationPropertyEnu.LineStart) == AnnotationPropertyEnu.LineStart)
					{
						LineEndEnum lineEnd = LineEndEnum.None;
						if (ann is AnnotationLine)
						{
							lineEnd = (ann as AnnotationLine).StartLine;
						}
						else if (ann is AnnotationPolyline)
						{
							lineEnd = (ann as AnnotationPolyline).StartLine;
						}

						if (!bFirstFound)
						{
							item = new LineEndItem(lineEnd, true);
							bFirstFound = true;
						}
						else
						{
							// Take starts A, A, B: the third differs from the item built from the
							// first, so item becomes null and the loop stops.
							if (item != null && lineEnd != item.LineEndEnu)
							{
								item = null;
								break;
							}
						}
					}
				}

				lineStartDropDown.SelectedItem = item;
			}
			else
			{
				// unsupported, so we default to no line end
				if (lineStartDropDown.SelectedIndex != 2)
				{
					lineStartDropDown.SelectedIndex = 2;
				}
			}
		}

		/// <summary>
		/// Same rules as RefreshLineStart, applied to the end line end. AnnotationFreeText also
		/// reports its LineEnd, and the item is built with false for the end list.
		/// </summary>
		private void RefreshLineEnd(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton btnLnEnd = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineEnd] as ToolStripDropDownButton;
			StyleDropDown lineEndDropDown = btnLnEnd.DropDown as StyleDropDown;

			bool bEnabled = (pProperties & AnnotationPropertyEnu.LineEnd) == AnnotationPropertyEnu.LineEnd;
			btnLnEnd.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if (bEnabled)
			{
				bool bFirstFound = false;
				LineEndItem item = null;
				foreach (Annotation ann in pAnnotations)
				{
					if ((ann.SupportedProperties & AnnotationPropertyEnu.LineEnd) == AnnotationPropertyEnu.LineEnd)
					{
						LineEndEnum lineEnd = LineEndEnum.None;
						if (ann is AnnotationLine)
						{
							lineEnd = (ann as AnnotationLine).EndLine;
						}
						else if (ann is AnnotationPolyline)
						{
							lineEnd = (ann as AnnotationPolyline).EndLine;
						}
						else if (ann is AnnotationFreeText)
						{
							lineEnd = (ann as AnnotationFreeText).LineEnd;
						}

						if (!bFirstFound)
						{
							item = new LineEndItem(lineEnd, false);
							bFirstFound = true;
						}
						else
						{
							if (item != null && lineEnd != item.LineEndEnu)
							{
								item = null;
								break;
							}
						}
					}
				}
				lineEndDropDown.SelectedItem = item;
			}
			else
			{
				// unsupported, so we default to no line end
				if (lineEndDropDown.SelectedIndex != 2)
				{
					lineEndDropDown.SelectedIndex = 2;
				}
			}
		}

		/// <summary>
		/// Rebuilds the line style list when needed, then selects the style shared by all
		/// annotations that support line styles, or nothing when they differ. Nothing changes while
		/// the list is open, so an open list is never rebuilt under the pointer.
		/// </summary>
		private void RefreshLineStyle(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton lineStyleBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineStyle];
			StyleDropDown lineStyleDropDown = lineStyleBtn.DropDown as StyleDropDown;

			// Don't refresh while the drop down is open.
			if (lineStyleDropDown.Visible)
			{
				return;
			}



			bool bEnabled = (pProperties & AnnotationPropertyEnu.LineStyle) == AnnotationPropertyEnu.LineStyle;
			lineStyleBtn.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if (bEnabled)
			{
				bool bEffectsSupported = (pProperties & AnnotationPropertyEnu.LineEffect) == AnnotationPropertyEnu.LineEffect;
				bool bCustomSupported = (pProperties & AnnotationPropertyEnu.LineStyleCustom) == AnnotationPropertyEnu.LineStyleCustom;
				// The rebuild is skipped only when the last build held both effect and custom
				// styles and both are supported now. When either is unsupported, the list is
				// rebuilt on every refresh.
				if (!(m_eLineLoadState.HasFlag(LineSetManager.LineSetLoadState.Effect) & bEffectsSupported
						&&
						m_eLineLoadState.HasFlag(LineSetManager.LineSetLoadState.Custom) & bCustomSupported))
				{
					// Only add the user defined presets!  The 'standards' get added inside
					// LineSetManager::LoadSets();
					List<LineStyleItem2> out_lstLineSets = Revu.Application.LineSetManager.LineStyleOptions;


					lineStyleDropDown.BeginUpdate();
					lineStyleDropDown.Clear();
					foreach (LineStyleItem2 item in out_lstLineSets)
					{
						// Built-in styles with a cloud intensity are effects and need LineEffect
						// support; other built-in styles are always added.
						LineStyleBuiltIn lsbi = item.LineStyle as LineStyleBuiltIn;
						if (lsbi != null)
						{
							if (lsbi.CloudIntensity > 0)
							{
								// this is a cloudy/effect item.
								if (bEffectsSupported)
								{
									lineStyleDropDown.Add(item);
								}
							}
							else
							{
								// non-cloudy item...
								lineStyleDropDown.Add(item);
							}
						}

						// Custom styles need LineStyleCustom support.
						if (item.LineStyle is LineStyleCustom & bCustomSupported)
						{
							lineStyleDropDown.Add(item);
						}


						
						// The custom header and the manage item are only added when custom line styles are supported
						if (item.Type == LineStyleItem2.StringTypeEnu.HeaderCustom & bCustomSupported)
						{
							lineStyleDropDown.Add(item);
						}
						else if (item.Type == LineStyleItem2.StringTypeEnu.Manage & bCustomSupported)
						{
							lineStyleDropDown.Add(item);
						}
						else if (item.Type == LineStyleItem2.StringTypeEnu.HeaderBuiltIn)
						{
							lineStyleDropDown.Add(item);
						}


					}

					lineStyleDropDown.EndUpdate();

					// The flags record what this build included, for the skip test above.
					m_eLineLoadState = LineSetManager.LineSetLoadState.None;
					if (bEffectsSupported)
					{
						m_eLineLoadState |= LineSetManager.LineSetLoadState.Effect;
					}
					if (bCustomSupported)
					{
						m_eLineLoadState |= LineSetManager.LineSetLoadState.Custom;
					}
          Revu.Application.LineSetManager.SetLoadedOnce();
        }

        bool bFirstFound = false;
				LineStyleItem2 lsi2 = null;
				foreach (Annotation ann in pAnnotations)
				{
					if ((ann.SupportedProperties & AnnotationPropertyEnu.LineStyle) == AnnotationPropertyEnu.LineStyle)
					{
						// MatchStyleItem2 finds the list item for the annotation's style. Items
						// are compared by reference, so two annotations agree only when they map
						// to the same list item.
						LineStyleItem2 matchedLineStyle = AnnotationPropertyManager.MatchStyleItem2(lineStyleDropDown, ann);

						if (!bFirstFound)
						{
							lsi2 = matchedLineStyle;
							bFirstFound = true;
						}
						else
						{
							if (matchedLineStyle != lsi2)
							{
								lsi2 = null;
								break;
							}
						}
					}
				}

				lineStyleDropDown.SelectedItem = lsi2;
			}
			else
			{
				lineStyleDropDown.SelectedItem = null;
			}
		}

		/// <summary>
		/// Clearing the flags makes the next RefreshLineStyle rebuild its list, whatever is
		/// supported.
		/// </summary>
		internal void ResetLineState()
		{
			m_eLineLoadState = LineSetManager.LineSetLoadState.None;
		}

		/// <summary>
		/// Builds the hatch list: the "none" pattern first, then for each shown hatch set a header
		/// followed by its patterns or a missing-set placeholder, and the manage entry last.
		/// hatchPatternDropDown_OnSelection relies on those first and last positions, and
		/// RefreshHatchPattern on the first. Items from non-standard sets are enabled only with the
		/// custom hatch entitlement, and the manage entry only with the manage entitlement.
		/// </summary>
		internal void LoadHatchDropDown()
		{
			StyleDropDown hatchPatternDropDown = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.HatchPattern].DropDown as StyleDropDown;
			hatchPatternDropDown.Clear();

			//always add the default 'none' pattern
			hatchPatternDropDown.Add(new HatchPatternItem(CoreLoc.Translated.StrBlendModeNone, HatchPatternItem.StringTypeEnu.Pattern, true));

			// Without the core, only the "none" item is added, with no manage entry.
			if (Redline.Core != null)
			{
				Revu.Application.HatchSetManager.GuaranteeStandard();

				bool bCustomSupported = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ApplyCustomHatchPatterns");
				bool bManageSupported = _entitlementService.IsFeatureEnabled("SpecialtyMarkup.ManageHatchPatterns");
				foreach (HatchSet hs in Revu.Application.HatchSetManager)
				{
					// With neither entitlement, a visible custom set is skipped and a hidden
					// standard set is still listed. With the manage entitlement, hidden sets are
					// skipped, the standard one included.
					if (hs.Hidden)
					{
						// Hidden sets are skipped when managing is supported.
						if (bManageSupported)
						{
							continue;
						}

						// Otherwise only the standard set is shown.
						if (!hs.IsStandard)
						{
							continue;
						}
					}
					else
					{
						// We're not hidden
						// If we don't support custom and we don't support manage and we're
						// not the standard, then we don't show.
						if (!bManageSupported && !bCustomSupported && !hs.IsStandard)
						{
							continue;
						}
					}

					// A set that is not loaded is loaded on demand. If loading fails, its header
					// is followed by a placeholder instead of patterns.
					bool bLoaded = hs.Loaded;
					if (!bLoaded)
					{
						bLoaded = hs.Load();
					}

					hatchPatternDropDown.Add(new HatchPatternItem(hs.Title, HatchPatternItem.StringTypeEnu.Header, hs.IsStandard | bCustomSupported));
					if (bLoaded)
					{
						foreach (HatchPattern oHchPattern in hs)
						{
							hatchPatternDropDown.Add(new HatchPatternItem(oHchPattern, HatchPatternItem.StringTypeEnu.Pattern, hs.IsStandard | bCustomSupported));
						}
					}
					else
					{
						hatchPatternDropDown.Add(new HatchPatternItem(new HatchSet.HatchSetMissingItem(hs), true));
					}
				}
				hatchPatternDropDown.Add(new HatchPatternItem(Mirilix.Core.Localization.CoreLoc.Translated.StrManageDotDotDot, HatchPatternItem.StringTypeEnu.Manage, bManageSupported));
        Revu.Application.HatchSetManager.SetLoadedOnce();
      }
		}

		/// <summary>
		/// Selects the border width shared by all annotations that support width. -1 stands for
		/// mixed widths or none found, and a shared width that is not in the list also leaves no
		/// selection. For example, widths 1 and 1 select the 1.0 item, while 1 and 3 give -1 and no
		/// selection.
		/// </summary>
		private void RefreshLineWidth(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton lineWidthBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineWidth];
			StyleDropDown lineWidthDropDown = lineWidthBtn.DropDown as StyleDropDown;

			bool bEnabled = (pProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth;
			lineWidthBtn.Enabled = bEnabled && pEnabled;

			if (bEnabled)
			{
				bool bFirstFound = false;
				float weight = (-1.0f);
				foreach (Annotation ann in pAnnotations)
				{
					if ((ann.SupportedProperties & AnnotationPropertyEnu.LineWidth) == AnnotationPropertyEnu.LineWidth)
					{
						float tempWeight = ann.BorderWidth;
						if (!bFirstFound)
						{
							weight = tempWeight;
							bFirstFound = true;
						}
						else
						{
							if (tempWeight != weight)
							{
								weight = (-1.0f);
								break;
							}
						}
					}
				}

				if (weight == (-1.0f))
				{
					lineWidthDropDown.SelectedItem = null;
				}
				else
				{
					// A new LineWidthItem is built for the lookup and the selection rather than
					// taken from the list.
					LineWidthItem lwi = new LineWidthItem(weight);
					if (lineWidthDropDown.Contains(lwi))
					{
						lineWidthDropDown.SelectedItem = lwi;
					}
					else
					{
						lineWidthDropDown.SelectedItem = null;
					}
				}
			}
			else
			{
				// unsupported, so we default to 0.25
				if (lineWidthDropDown.SelectedIndex != 1)
				{
					lineWidthDropDown.SelectedIndex = 1;
				}
			}
		}

		/// <summary>
		/// Draws a 72 by 16 preview of the selected line style, with its start and end, into the
		/// preview label. Without a selected style it uses the standard set's default. Cloudy
		/// built-in styles are drawn without line ends. Each end is drawn only when its button is
		/// enabled or all four line buttons are disabled, and in that all-disabled case the preview
		/// uses the disabled color.
		/// </summary>
		private void RefreshLinePreview()
		{
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			ToolStripDropDownButton lineStyleBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineStyle];
			LineStyleItem2 lsi = (lineStyleBtn.DropDown as StyleDropDown).SelectedItem as LineStyleItem2;

			ToolStripDropDownButton oLineStartBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineStart];
			LineEndItem lei1 = (oLineStartBtn.DropDown as StyleDropDown).SelectedItem as LineEndItem;

			ToolStripDropDownButton oLineEndBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineEnd];
			LineEndItem lei2 = (oLineEndBtn.DropDown as StyleDropDown).SelectedItem as LineEndItem;

			ToolStripDropDownButton oLineWidthBtn = oToolbarMan.ToolStripDropDownButtons[ToolbarButtonEnu.LineWidth];

			bool bDisabled = !lineStyleBtn.Enabled && !oLineStartBtn.Enabled && !oLineEndBtn.Enabled
				&& !oLineWidthBtn.Enabled;

			Bitmap preview = new Bitmap(72, 16);
			using (Graphics g = Graphics.FromImage(preview))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				{
					ILineStyle oLineStyle = null;
					if (lsi != null)
					{
						oLineStyle = lsi.LineStyle;
					}
					else
					{
						oLineStyle = Revu.Application.LineSetManager.StandardSet.Default;
					}

					if (oLineStyle != null)
					{
						LineEndEnum oEnd1 = LineEndEnum.None;
						LineEndEnum oEnd2 = LineEndEnum.None;

						bool bCloudy = false;
						if (oLineStyle is LineStyleBuiltIn nLsb)
						{
							bCloudy = nLsb.CloudIntensity > 0f;
						}
						if (!bCloudy)
						{
							if (lei1 != null && (oLineStartBtn.Enabled | bDisabled))
							{
								oEnd1 = lei1.LineEndEnu;
							}
							if (lei2 != null && (oLineEndBtn.Enabled | bDisabled))
							{
								oEnd2 = lei2.LineEndEnu;
							}
						}

						Color color = bDisabled ? BBTheme.Theme.DisabledColor : BBTheme.Theme.PrimaryTextColor;
						// The line runs from (5, 8) to (67, 8): vertically centered in the
						// 16-pixel height, with 5 pixels left free on each side of the 72-pixel
						// width.
						ALineStyleRenderer.CreateRenderer(oLineStyle).DrawItem(g, new BBRectangle(5, 0, 62, 16), new BBPoint(5, 8), new BBPoint(67, 8), false/*selected*/, bDisabled, oEnd1, oEnd2, color);
					}
				}
			}

			ToolStripLabel lblBorderPreview = oToolbarMan.ToolStripLabelLineStylePreview;
			var oLayout = lblBorderPreview.Owner;

			if (oLayout != null)
			{
				// Layout is suspended while the image is swapped. The old image is disposed only
				// after the label holds the new one.
				oLayout.SuspendLayout();
			}

			Image oOldPreview = lblBorderPreview.Image;
			lblBorderPreview.Image = preview;
			oOldPreview?.Dispose();

			if (oLayout != null)
			{
				oLayout.ResumeLayout();
			}
		}

    /// <summary>
    /// Selects the hatch shared by all shape annotations that support hatching. The result is index
    /// 0 ("none") when they share no hatch, the item whose pattern name matches when they share
    /// one, or nothing when they differ or the name is not in the list. It returns before selecting
    /// while the list is still empty, which it is until LoadHatchDropDown runs.
    /// </summary>
    private void RefreshHatchPattern(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton hatchPatternBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.HatchPattern];
			StyleDropDown hatchPatternDropDown = hatchPatternBtn.DropDown as StyleDropDown;

			bool bEnabled = (pProperties & AnnotationPropertyEnu.HatchPattern) == AnnotationPropertyEnu.HatchPattern;
			hatchPatternBtn.Enabled = bEnabled && pEnabled;

			if (hatchPatternDropDown.Count == 0)
			{
				return;
			}

			if (bEnabled)
			{
				bool bFirstFound = false;
				string hatch = null;
				foreach (Annotation ann in pAnnotations)
				{
					if ((ann.SupportedProperties & AnnotationPropertyEnu.HatchPattern) == AnnotationPropertyEnu.HatchPattern)
					{
						// Annotations that support the property but are not AnnotationShapeBase,
						// or whose SupportsHatchPatterns is false, are skipped and do not affect
						// the result.
						AnnotationShapeBase oAnnShp = ann as AnnotationShapeBase;
						if (oAnnShp != null)
						{
							if (!oAnnShp.SupportsHatchPatterns)
							{
								continue;
							}

							string tempHatch = null;
							if (oAnnShp.HasHatchPattern)
							{
								tempHatch = oAnnShp.HatchName;
							}
							if (!bFirstFound)
							{
								hatch = tempHatch;
								bFirstFound = true;
							}
							else // all annotations must match
							{
								if (tempHatch != hatch)
								{
									tempHatch = null;
									// Clearing bFirstFound is what marks the result as mixed; the
									// check below then clears the selection.
									bFirstFound = false;
									break;
								}
							}
						}
					}
				}

				if (!bFirstFound)
				{
					hatchPatternDropDown.SelectedItem = null;
				}
				else if (hatch == null)
				{
					hatchPatternDropDown.SelectedIndex = 0;
				}
				else
				{
					bool bFound = false;
					for (int i = 0; i < hatchPatternDropDown.Count; i++)
					{
						HatchPatternItem item = hatchPatternDropDown.At(i) as HatchPatternItem;
						// Items without a HatchPattern are passed over; only a pattern whose Name
						// equals the shared name is selected.
						HatchPattern oHp = item.HatchPattern;
						if (oHp != null && oHp.Name == hatch)
						{
							hatchPatternDropDown.SelectedItem = item;
							bFound = true;
							break;
						}
					}

					if (!bFound)
					{
						hatchPatternDropDown.SelectedItem = null;
					}
				}
			}
		}

		/// <summary>
		/// Caches and shows the stroke color shared by annotations that support color; free text
		/// annotations report their LineColor. Mixed colors leave the cache null, so no bar is
		/// painted and the picker shows no color. Colors are compared after conversion to GDI
		/// colors.
		/// </summary>
		protected void RefreshColor(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton oLineBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineColor];

			bool bEnabled = (pProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color;
			oLineBtn.Enabled = bEnabled && pEnabled;
			if (bEnabled)
			{
				bool bFirstFound = false;
				Color? oFirst = null;
				foreach (Annotation oAnnotation in pAnnotations)
				{
					if ((oAnnotation.SupportedProperties & AnnotationPropertyEnu.Color) == AnnotationPropertyEnu.Color)
					{
						BBColor oStroke = oAnnotation.Color;

						if (oAnnotation is AnnotationFreeText)
						{
							oStroke = (oAnnotation as AnnotationFreeText).LineColor;
						}
						if (!bFirstFound)
						{
							oFirst = oStroke.ToGDIColor();
							bFirstFound = true;
						}
						else
						{
							if (oStroke.ToGDIColor() != oFirst)
							{
								oFirst = null;
								break;
							}
						}
					}
				}
				m_oCachedColor = oFirst;

				// Null maps to an empty WPF color. It is compared with the picker's current
				// selection, so the picker is set only when its value would change.
				System.Windows.Media.Color? color = oFirst.HasValue ? oFirst.Value.ToWPF() : new System.Windows.Media.Color?();
				BBColorPickerDropDown oLineColorBtnDrpDwn = oLineBtn.DropDown as BBColorPickerDropDown;
				if (oLineColorBtnDrpDwn != null && color != oLineColorBtnDrpDwn.ColorPicker.SelectedColor)
				{
					try
					{
						// Detaching OnStrokeColorSelected while the picker is set keeps the
						// refresh from applying the color back to the annotations. The finally
						// block reattaches it even if setting the value throws.
						oLineColorBtnDrpDwn.SelectedColorChanged -= OnStrokeColorSelected;
						oLineColorBtnDrpDwn.ColorPicker.SelectedColor = color;
					}
					finally
					{
						oLineColorBtnDrpDwn.SelectedColorChanged += OnStrokeColorSelected;
					}
				}
			}
			else
			{
				m_oCachedColor = null;
			}
			// Invalidate repaints the button, so ColorButton_Paint draws the new cached color or
			// no bar.
			oLineBtn.Invalidate();
		}

		/// <summary>
		/// Same as RefreshColor, but for the fill, using InteriorColor for every annotation type.
		/// </summary>
		protected void RefreshColorFill(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton oFillBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.FillColor];

			bool bEnabled = (pProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill;
			oFillBtn.Enabled = bEnabled && pEnabled;
			if (bEnabled)
			{
				bool bFirstFound = false;
				Color? oFirst = null;
				foreach (Annotation oAnnotation in pAnnotations)
				{
					if ((oAnnotation.SupportedProperties & AnnotationPropertyEnu.ColorFill) == AnnotationPropertyEnu.ColorFill)
					{
						Color oFill = oAnnotation.InteriorColor.ToGDIColor();
						if (!bFirstFound)
						{
							oFirst = oFill;
							bFirstFound = true;
						}
						else
						{
							if (oFill != oFirst)
							{
								oFirst = null;
								break;
							}
						}
					}
				}
				m_oCachedColorFill = oFirst;

				System.Windows.Media.Color? color = oFirst.HasValue ? oFirst.Value.ToWPF() : new System.Windows.Media.Color?();
				BBColorPickerDropDown oFillColorBtnDrpDwn = oFillBtn.DropDown as BBColorPickerDropDown;
				if (oFillColorBtnDrpDwn != null && color != oFillColorBtnDrpDwn.ColorPicker.SelectedColor)
				{
					try
					{
						oFillColorBtnDrpDwn.SelectedColorChanged -= OnFillColorSelected;
						oFillColorBtnDrpDwn.ColorPicker.SelectedColor = m_oCachedColorFill.HasValue ? (System.Windows.Media.Color?)m_oCachedColorFill.Value.ToWPF() : null;
					}
					finally
					{
						oFillColorBtnDrpDwn.SelectedColorChanged += OnFillColorSelected;
					}
				}
			}
			else
			{
				m_oCachedColorFill = null;
			}
			oFillBtn.Invalidate();
		}

		/// <summary>
		/// For the stroke and text pickers, removing and then re-adding the handler leaves one
		/// subscription whether there was none or one before. This restores a handler after
		/// something detached it. The fill picker is not touched.
		/// </summary>
		internal void ReattachColorSelectionEvents()
		{
			ToolStripDropDownButton oLineBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineColor];

			BBColorPickerDropDown oLineColorBtnDrpDwn = oLineBtn.DropDown as BBColorPickerDropDown;
			// Pen Color
			if (oLineColorBtnDrpDwn != null)
			{
				try
				{
					oLineColorBtnDrpDwn.SelectedColorChanged -= OnStrokeColorSelected;
				}
				finally
				{
					oLineColorBtnDrpDwn.SelectedColorChanged += OnStrokeColorSelected;
				}
			}

			// Text Color
			ToolStripDropDownButton oTextBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.TextColor];
			BBColorPickerDropDown oTextColorBtnDrpDwn = oTextBtn.DropDown as BBColorPickerDropDown;
			if (oTextColorBtnDrpDwn != null)
			{
				try
				{
					oTextColorBtnDrpDwn.SelectedColorChanged -= OnTextColorSelected;
				}
				finally
				{
					oTextColorBtnDrpDwn.SelectedColorChanged += OnTextColorSelected;
				}
			}
		}

		/// <summary>
		/// Shows one opacity for the selection, choosing per annotation between stroke and fill
		/// opacity. For markups that support fill opacity, the stroke Opacity is used when the fill
		/// color is transparent and no hatch is drawn, and OpacityFill otherwise. Other markups use
		/// their Opacity. Mixed values give -1 and no selection.
		/// </summary>
		private void RefreshOpacityDynamic(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripDropDownButton opacityBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.Opacity];
			StyleDropDown opacityDropDown = opacityBtn.DropDown as StyleDropDown;

			bool bEnabled = (pProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity;
			opacityBtn.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if (bEnabled)
			{
				bool bFirstFound = false;
				float opacity = (-1.0f);
				foreach (Annotation ann in pAnnotations)
				{
					if ((ann.SupportedProperties & AnnotationPropertyEnu.Opacity) == AnnotationPropertyEnu.Opacity)
					{
						AnnotationMarkup oAnnMkp = ann as AnnotationMarkup;
						if (oAnnMkp != null)
						{
							float tempOpacity;
							if ((ann.SupportedProperties & AnnotationPropertyEnu.OpacityFill) == AnnotationPropertyEnu.OpacityFill)
							{
								// Due to complex icon features, we dynamically change the opacity value
								// to show opacity either for stroke or fill based on the state of the
								// icon...
								BBColor clrFill = oAnnMkp.InteriorColor;
								bool bHatch = false;
								float fOpacityFillViaAnn = oAnnMkp.Opacity;
								float fOpacityFill = opacity;
								if (oAnnMkp is AnnotationShapeBase)
								{
									AnnotationShapeBase oAnnShp = oAnnMkp as AnnotationShapeBase;
									fOpacityFill = oAnnShp.OpacityFill;
									bHatch = oAnnShp.HasHatchPattern;
								}
								else if (oAnnMkp is AnnotationFreeText oAnnFt)
								{
									fOpacityFill = oAnnFt.OpacityFill;
								}

								// For example, a shape annotation with a transparent fill and no
								// hatch shows its Opacity. Give it a fill color or a hatch and its
								// OpacityFill is shown instead.
								if (Annotation.IsColorTransparent(clrFill) && !bHatch)
								{
									tempOpacity = fOpacityFillViaAnn;
								}
								else
								{
									tempOpacity = fOpacityFill;
								}
							}
							else
							{
								tempOpacity = oAnnMkp.Opacity;
							}

							if (!bFirstFound)
							{
								opacity = tempOpacity;
								bFirstFound = true;
							}
							else // all annotations must match
							{
								if (tempOpacity != opacity)
								{
									opacity = (-1.0f);
									break;
								}
							}
						}
					}
				}

				if (opacity == (-1.0f))
				{
					opacityDropDown.SelectedItem = null;
				}
				else
				{
					OpacityItem oi = new OpacityItem(opacity);
					if (opacityDropDown.Contains(oi))
					{
						opacityDropDown.SelectedItem = oi;
					}
					else
					{
						opacityDropDown.SelectedItem = null;
					}
				}
			}
			else
			{
				// unsupported, so we default to 100%
				opacityDropDown.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// With a rich text editor, a text color waiting in its style queue wins; otherwise all
		/// active elements must share one color. Without an editor, the default rich text colors of
		/// the markups that support font color are compared. Mixed colors, or none found, leave the
		/// cache null. The button is always enabled while an editor exists.
		/// </summary>
		private void RefreshTextColorRichText( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolStripDropDownButton oTextBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.TextColor];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.ColorFont) == AnnotationPropertyEnu.ColorFont);
			oTextBtn.Enabled = bEnabled && pEnabled;
			if ( bEnabled )
			{
				bool bFirstFound = false;
				BBColor? fontColor = null;

				if ( pRichTextEditor != null )
				{
					object queuedItem;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.TextColor, out queuedItem ))
					{
						// The queued value is stored as an int and read back as an ARGB color.
						fontColor = BBColor.FromArgb( (int) queuedItem );
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							BBColor t = ae.Color;
							if ( !bFirstFound )
							{
								fontColor = t;
								bFirstFound = true;
							}
							else
							{
								if (t != fontColor)
								{
									fontColor = null;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if ( oMkp != null && ( oMkp.SupportedProperties & AnnotationPropertyEnu.ColorFont ) == AnnotationPropertyEnu.ColorFont )
						{
							BBColor t = oMkp.RichText.DefaultColor;
							if ( !bFirstFound )
							{
								fontColor = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != fontColor )
								{
									fontColor = null;
									break;
								}
							}
						}
					}
				}

				m_oCachedColorText = fontColor?.ToGDIColor();
			}
			else
			{
				m_oCachedColorText = null;
			}
			oTextBtn.Invalidate();
		}

		/// <summary>
		/// In the page text editor the button is always enabled. A text color in the edit property
		/// cache takes priority over the selected commands, whose colors must all match. No match
		/// and mixed colors both set Transparent rather than null.
		/// </summary>
		private void RefreshTextColorEditText( EditText pEditText, List<APDFTextCommand> pSelectedCommands, Dictionary<TextPropertyEnum, object> pPropertyCache )
		{
			ToolStripDropDownButton oTextBtn = Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.TextColor];
			oTextBtn.Enabled = true;

			int iAttributes = 0;
			bool bFound = false;

			object cachedValue;
			if ( pPropertyCache.TryGetValue( TextPropertyEnum.TextColor, out cachedValue ) )
			{
				// The cached value must be a System.Drawing.Color. It is turned into ARGB so it
				// takes the same path as the command colors.
				iAttributes = ( (System.Drawing.Color) cachedValue ).ToArgb();
				bFound = true;
			}
			else if ( pSelectedCommands != null )
			{
				// The first command's attributes will serve as the baseline.
				foreach ( APDFTextCommand oCmd in pSelectedCommands )
				{
					PDFTextCommandEdit oCmdEdit = oCmd as PDFTextCommandEdit;
					if ( oCmdEdit != null )
					{
						int iTempAttributes = oCmdEdit.TextColor;

						if ( !bFound )
						{
							iAttributes = iTempAttributes;
							bFound = true;
						}
						else
						{
							if ( iAttributes != iTempAttributes )
							{
								bFound = false;
								iAttributes = 0;
								break;
							}
						}
					}
				}
			}

			if ( !bFound )
			{
				m_oCachedColorText = System.Drawing.Color.Transparent;
			}
			else
			{
				m_oCachedColorText = System.Drawing.Color.FromArgb( iAttributes );
			}

			oTextBtn.Invalidate();
		}

		/// <summary>
		/// Fills the font combo from the property manager's display list only once. Any existing
		/// items, including document families inserted above the PDF separator, count as already
		/// loaded.
		/// </summary>
		private void LoadFontComboBox()
		{
			NorraReltripComboBox oFontSelectCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font];
			if (oFontSelectCombo.Items.Count > 0)
			{
				//combo box already loaded with fonts
				return;
			}
			try
			{
				oFontSelectCombo.BeginUpdate();

				foreach (FontFamilyItem fontElement in Revu.Application.AnnotationPropertyManager.FontDisplayList)
				{
					oFontSelectCombo.Items.Add(fontElement);
				}
			}
			finally
			{
				oFontSelectCombo.EndUpdate();
			}
		}

		/// <summary>
		/// Keeps the top of the font combo in the form [document families, PDF separator, display
		/// list] and selects the shared family. With an editor, the families come from the fonts of
		/// the editor's rich text. Without one, any document families and the separator are
		/// removed, and each font markup's default font decides the selection.
		/// </summary>
		private void RefreshFontRichText(RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			NorraReltripComboBox oFontSelectCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font);

			oFontSelectCombo.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if (bEnabled)
			{
				LoadFontComboBox();

				bool bFirstFound = false;
				FontFamilyItem fontFamily = null;

				if (pRichTextEditor?.RichText != null)
				{
					List<AFontItem> documentFonts = pRichTextEditor.RichText.FontItems;
					List<FontFamilyItem> currentFontFamilies = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(documentFonts);

					int pdfIndex = oFontSelectCombo.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
					if (pdfIndex < 0)
					{
						if (currentFontFamilies.Count > 0)
						{
							oFontSelectCombo.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
						}
					}
					else
					{
						// Items above the separator are the previous document families, so they
						// are removed first.
						for (int i = 0; i < pdfIndex; i++)
						{
							oFontSelectCombo.Items.RemoveAt(0);
						}

						// Annotation does not have any font family information...
						if (currentFontFamilies.Count == 0)
						{
							// Remove the separator and skip this step.
							oFontSelectCombo.Items.RemoveAt(0);
						}
					}

					// Inserting at 0 from the last family to the first keeps their order: families
					// A and B end up as A, B, separator.
					for (int i = currentFontFamilies.Count - 1; i >= 0; i--)
					{
						oFontSelectCombo.Items.Insert(0, currentFontFamilies[i]);
					}


					// Find the current selection based upon all the elements in the element queue.

					object queuedItem;
					// A queued font wins over the active elements. If it is not among the document
					// families, the full family list is searched.
					if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Font, out queuedItem))
					{
						AFontItem item = queuedItem as AFontItem;
						if (item != null)
						{
							fontFamily = Revu.Application.AnnotationPropertyManager.FindFamily(currentFontFamilies, item);
							if (fontFamily == null)
							{
								fontFamily = Revu.Application.AnnotationPropertyManager.FindFamily(item);
							}
						}
					}
					else
					{
						List<AElement> activeElements = pRichTextEditor.ActiveElements;
						// With empty rich text, the body element is added to the elements whose
						// fonts are checked.
						if (pRichTextEditor.RichText.Count == 0)
						{
							activeElements.Add(pRichTextEditor.RichText.Body);
						}
						foreach (AElement ae in activeElements)
						{
							AFontItem afi = ae.FontItem;
							FontFamilyItem current = Revu.Application.AnnotationPropertyManager.FindFamily(currentFontFamilies, afi);
							if (!bFirstFound)
							{
								fontFamily = current;
								bFirstFound = true;
							}
							else if (current != fontFamily)
							{
								fontFamily = null;
								break;
							}
						}
					}
				}
				else
				{
					//remove font document if exists

					// find the pdf separator, if exists, we don't count the items below it.
					int pdfIndex = oFontSelectCombo.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
					if (pdfIndex >= 0)
					{
						// pdfIndex + 1 removals drop the document families and the separator
						// itself.
						for (int i = 0; i < pdfIndex + 1; i++)
						{
							oFontSelectCombo.Items.RemoveAt(0);
						}
					}

					AFontItem afi;

					foreach (Annotation ann in pAnnotations)
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if (oMkp != null && (oMkp.SupportedProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font)
						{
							afi = oMkp.RichText.GetDefaultFontItem(false);

							FontFamilyItem ffi = null;
							// A missing font counts as no family, so it never matches a real
							// family.
							if (!(afi is MissingFontItem))
							{
								ffi = Revu.Application.AnnotationPropertyManager.FindFamily(afi);
							}

							if (!bFirstFound)
							{
								fontFamily = ffi;
								bFirstFound = true;
							}
							else
							{
								if (ffi != fontFamily)
								{
									fontFamily = null;
									break;
								}
							}
						}
					}
				}
				oFontSelectCombo.SelectedItem = fontFamily;
			}
			else
			{
				// clear combo box
				if (oFontSelectCombo.Items.Count > 0)
				{
					oFontSelectCombo.SelectedItem = null;
				}
			}
		}

		/// <summary>
		/// Sets the font combo and the Bold and Italic state for the page text editor. The combo is
		/// disabled when there is no edit page or no selection. Otherwise the families of the
		/// selected commands' fonts go above the PDF separator, as in RefreshFontRichText, and the
		/// cached or shared font item picks the family: first among those families, then among all
		/// of them.
		/// </summary>
		private void RefreshFontEditText(EditText pEditText, List<APDFTextCommand> pSelectedCommands, Dictionary<TextPropertyEnum, object> pPropertyCache)
		{
			NorraReltripComboBox oFontSelectCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font];

			// In this state we have an edit page to manipulate, but sometimes the GUI
			// gets refreshed and there is no content selected..  In this case, disable the
			// combo box (since there's nothing selected anyway) and return);
			if (pEditText.EditPage == null || pSelectedCommands == null)
			{
				oFontSelectCombo.Enabled = false;
				return;
			}

			LoadFontComboBox();

			oFontSelectCombo.Enabled = _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

			List<AFontItem> lstFontItems;
			if (pSelectedCommands.Count > 0)
			{
				lstFontItems = pEditText.EditPage.TextData.GetFontsForSelectedCommands(pSelectedCommands);
			}
			else
			{
				// Since there are no selected text commands, an empty list
				// makes the next call default to "standard fonts only" mode.
				lstFontItems = new List<AFontItem>();
			}

			List<FontFamilyItem> ffiList = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(lstFontItems);

			int ffCount = oFontSelectCombo.Items.IndexOf(FontFamilyItem.SEPARATOR_ITEM_PDF);
			if (ffCount < 0)
			{
				// This condition WILL appear when opening a document that uses
				// an embedded font and we insert text.
				if (ffiList.Count > 0)
				{
					oFontSelectCombo.Items.Insert(0, FontFamilyItem.SEPARATOR_ITEM_PDF);
				}
			}
			else
			{
				// Remove everything up until the bottom separator...
				for (int i = 0; i < ffCount; i++)
				{
					oFontSelectCombo.Items.RemoveAt(0);
				}

				// Without document fonts, the separator is removed too.
				if (ffiList.Count == 0)
				{
					// Remove the separator and skip this step.
					oFontSelectCombo.Items.RemoveAt(0);
				}
			}

			// Add the document's font families back at the top.
			for (int i = ffiList.Count - 1; i >= 0; i--)
			{
				oFontSelectCombo.Items.Insert(0, ffiList[i]);
			}

			// A font in the property cache counts as found without checking the commands.
			// Differing command fonts clear the result.
			AFontItem fontItem = null;
			bool bFirstFound = false;

			object cachedValue;
			if (pPropertyCache.TryGetValue(TextPropertyEnum.Font, out cachedValue))
			{
				fontItem = cachedValue as AFontItem;
				bFirstFound = true;
			}
			else
			{
				foreach (APDFTextCommand oCmd in pSelectedCommands)
				{
					PDFTextCommandEdit tCmd = oCmd as PDFTextCommandEdit;
					if (tCmd != null)
					{
						AFontItem oTempFontItem = tCmd.FontItem;
						if (!bFirstFound)
						{
							fontItem = oTempFontItem;
							bFirstFound = true;
						}
						else
						{
							// Font items are compared by reference.
							if (fontItem != oTempFontItem)
							{
								// Must all match...or we break out.
								bFirstFound = false;
								fontItem = null;
								break;
							}
						}
					}
				}
			}

			ToolStripButton btnBold = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Bold];
			ToolStripButton btnItalic = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Italic];
			FontFamilyItem oFFI = null;
			if (bFirstFound)
			{
				oFFI = Revu.Application.AnnotationPropertyManager.FindFamily(ffiList, fontItem);

				// Sometimes the selected standard font will not belong to the current document's family list.
				// We then fall back on all fonts default.
				if (oFFI == null)
				{
					oFFI = Revu.Application.AnnotationPropertyManager.FindFamily(fontItem);
				}

				bool family_supports_bold = false;
				bool family_supports_italic = false;
				bool family_supports_bolditalic = false;
				// Since font could be embedded font, oFFI COULD be null
				if (oFFI != null)
				{
					// A null family leaves all three support flags false.
					oFFI.CheckSupportedStyles(out family_supports_bold, out family_supports_italic, out family_supports_bolditalic);
				}

				btnBold.Enabled = family_supports_italic && (!fontItem.Italic ? true : family_supports_bolditalic);
				btnItalic.Enabled = family_supports_bold && (!fontItem.Bold ? true : family_supports_bolditalic);

				if (!btnBold.Enabled)
				{
					btnBold.Checked = false;

				}
				else
				{
					btnBold.Checked = fontItem.Bold;
				}

				if (!btnItalic.Enabled)
				{
					btnItalic.Checked = false;
				}
				else
				{
					btnItalic.Checked = fontItem.Italic;
				}
			}
			else
			{
				// With no shared font, both style buttons are disabled and unchecked, and the
				// combo selection is cleared.
				btnBold.Enabled = false;
				btnItalic.Enabled = false;

				btnBold.Checked = false;
				btnItalic.Checked = false;
			}
			oFontSelectCombo.SelectedItem = oFFI;
		}

		/// <summary>
		/// Sets Bold and Italic from one combined style. It takes the editor's queued style, else
		/// the style shared by the active elements, else the default style shared by the font
		/// markups. Mixed styles become None, which unchecks both buttons.
		/// </summary>
		private void RefreshFontStyleRichText( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolStripButton btnBold = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Bold];
			ToolStripButton btnItalic = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Italic];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font);
			btnBold.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			btnItalic.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

			if ( bEnabled )
			{
				bool bFirstFound = false;
				Standard14.FontStyleEnu first = Standard14.FontStyleEnu.None;

				if ( pRichTextEditor != null )
				{
					object item;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.FontStyle, out item ) )
					{
						first = (Standard14.FontStyleEnu) item;
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							Standard14.FontStyleEnu t = ae.FontStyle;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									first = Standard14.FontStyleEnu.None;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if ( oMkp != null && ( oMkp.SupportedProperties & AnnotationPropertyEnu.Font ) == AnnotationPropertyEnu.Font )
						{
							Standard14.FontStyleEnu t = oMkp.RichText.DefaultFontStyle;
							// we favor the most restrictive fontstyle
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									first = Standard14.FontStyleEnu.None;
									break;
								}
							}
						}
					}
				}

				// For example, a shared Bold|Italic style checks both buttons, and Bold alone
				// checks only Bold.
				btnBold.Checked = ( ( int ) first & ( int ) Standard14.FontStyleEnu.Bold ) == ( int ) Standard14.FontStyleEnu.Bold;
				btnItalic.Checked = ( ( int ) first & ( int ) Standard14.FontStyleEnu.Italic ) == ( int ) Standard14.FontStyleEnu.Italic;
			}
			else
			{
				btnBold.Checked = false;
				btnItalic.Checked = false;
			}
		}

		/// <summary>
		/// Shows the shared font size as text. The combo is disabled when every markup considered
		/// is a free text annotation that autosizes, and the selection then resets to "12".
		/// </summary>
		private void RefreshFontSizeRichText(RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			NorraReltripComboBox oFontSizeCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.FontSize) == AnnotationPropertyEnu.FontSize);
			if (bEnabled && pAnnotations != null)
			{
				bool autoFit = true;
				foreach (Annotation ann in pAnnotations)
				{
					AnnotationMarkup oMkp = ann as AnnotationMarkup;
					if (oMkp != null && (pRichTextEditor != null || oMkp.SupportedProperties.HasFlag(AnnotationPropertyEnu.FontSize)))
					{
						if ((!oMkp.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize) || !(oMkp as AnnotationFreeText).AutosizeText))
						{
							autoFit = false;
						}
					}
				}
				if (autoFit)
				{
					bEnabled = false;
				}
			}
			oFontSizeCombo.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

			if ( bEnabled )
			{
				bool bFirstFound = false;
				float first = 0;

				if ( pRichTextEditor != null )
				{
					object item;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.FontSize, out item ) )
					{
						first = ( float ) item;
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							float t = ae.FontSize;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									first = 0;
									break;
								}
							}
						}
					}
				}
				else if (pAnnotations != null)
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if (oMkp != null)
						{
							if (!oMkp.SupportedProperties.HasFlag(AnnotationPropertyEnu.AutoFontSize) || !(oMkp as AnnotationFreeText).AutosizeText)
							{  // Don't show if all selected are autofit
								if ((oMkp.SupportedProperties & AnnotationPropertyEnu.FontSize) == AnnotationPropertyEnu.FontSize)
								{
									float t = oMkp.RichText.DefaultFontSize;
									// we favor the most restrictive font size
									if (!bFirstFound)
									{
										first = t;
										bFirstFound = true;
									}
									else
									{
										if (t != first)
										{
											first = 0;
											break;
										}
									}
								}
							}
						}
						
					}
				}
				
				if (first < 1)
				{
					oFontSizeCombo.Text = "";
				}
				else
				{
					// Whole sizes print with no decimals and others with one: 12 gives "12" and
					// 10.5 gives "10.5". Values below 1, including the 0 used for mixed sizes,
					// leave the box empty.
					oFontSizeCombo.Text = BBMath.Equals(first - (float)Math.Round(first), 0f) ? first.ToString("0") : first.ToString("0.0");
				}
			}
			else
			{
				oFontSizeCombo.SelectedItem = "12";
			}
		}

		/// <summary>
		/// In the page text editor the combo is enabled and shows the cached size, or else the size
		/// shared by the selected commands. Sizes are compared with BBMath.Equals, and mixed or
		/// missing sizes leave the text empty. The selection is cleared first, so only Text carries
		/// the value.
		/// </summary>
		private void RefreshFontSizeEditText( EditText pEditText, List<APDFTextCommand> pSelectedCommands, Dictionary<TextPropertyEnum, object> pPropertyCache )
		{
			NorraReltripComboBox oFontSizeCombo = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize];
			oFontSizeCombo.Enabled = true;

			float fFound = -1;
			bool bFirstFound = false;

			object cachedValue;
			if ( pPropertyCache.TryGetValue( TextPropertyEnum.FontSize, out cachedValue ) )
			{
				fFound = ( float ) cachedValue;
				bFirstFound = true;
			}
			else if ( pSelectedCommands != null )
			{
				foreach ( APDFTextCommand oCmd in pSelectedCommands )
				{
					PDFTextCommandEdit oCmdEdit = oCmd as PDFTextCommandEdit;
					if ( oCmdEdit != null )
					{
						float fTempFndVal = oCmdEdit.FontSize;

						if ( !bFirstFound )
						{
							fFound = fTempFndVal;
							bFirstFound = true;
						}
						else
						{
							if ( !BBMath.Equals( fTempFndVal, fFound ) )
							{
								bFirstFound = false;
								fFound = -1;
								break;
							}
						}
					}
				}
			}

			oFontSizeCombo.SelectedItem = null;

			if ( !bFirstFound )
			{
				oFontSizeCombo.Text = "";
			}
			else
			{
				string fontText = BBMath.IsZero( fFound - (float)Math.Round( fFound ) ) ? fFound.ToString( "0" ) : fFound.ToString( "0.0" );
				oFontSizeCombo.Text = fontText;
			}
		}

		/// <summary>
		/// Uses the editor's queued underline, else the active elements, else the default underline
		/// of the font markups. Any disagreement sets blah and shows the button as indeterminate. A
		/// queued value is taken as the answer without looking at the elements.
		/// </summary>
		private void RefreshFontUnderlineRichText( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolStripButton btnUnderline = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Underline];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font);
			btnUnderline.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

			if ( bEnabled )
			{
				bool bFirstFound = false;
				bool first = false;
				bool blah = false;

				if ( pRichTextEditor != null )
				{
					object item;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.Underline, out item ) )
					{
						first = ( bool ) item;
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							bool t = ae.Underline;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if ( oMkp != null && ( oMkp.SupportedProperties & AnnotationPropertyEnu.Font ) == AnnotationPropertyEnu.Font )
						{
							bool t = oMkp.RichText.DefaultUnderline;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}

				if ( blah )
				{
					btnUnderline.CheckState = CheckState.Indeterminate;
				}
				else
				{
					btnUnderline.Checked = first;
				}
			}
			else
			{
				btnUnderline.Checked = false;
			}
		}

		/// <summary>
		/// Same pattern as underline, using LineThrough for elements and DefaultStrikeThrough for
		/// markups.
		/// </summary>
		private void RefreshFontStrikeThroughRichText( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolStripButton btnStrikethough = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Strikethrough];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font);
			btnStrikethough.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if ( bEnabled )
			{
				bool bFirstFound = false;
				bool first = false;
				bool blah = false;

				if ( pRichTextEditor != null )
				{
					object item;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.StrikeThrough, out item ) )
					{
						first = ( bool ) item;
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							bool t = ae.LineThrough;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if ( oMkp != null && ( oMkp.SupportedProperties & AnnotationPropertyEnu.Font ) == AnnotationPropertyEnu.Font )
						{
							bool t = oMkp.RichText.DefaultStrikeThrough;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}

				if ( blah )
				{
					btnStrikethough.CheckState = CheckState.Indeterminate;
				}
				else
				{
					btnStrikethough.Checked = first;
				}
			}
			else
			{
				btnStrikethough.Checked = false;
			}
		}

		/// <summary>
		/// The three horizontal buttons are enabled for an editor whose host does not force center
		/// justification, or for annotations that support FontAlignment. A shared alignment checks
		/// exactly one button; a mix checks none.
		/// </summary>
		private void RefreshFontJustificationRichText( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			ToolStripButton btnLeft = oToolbarMan.ToolStripButtons[ToolbarButtonEnu.LeftAlignment];
			ToolStripButton btnRight = oToolbarMan.ToolStripButtons[ToolbarButtonEnu.RightAlignment];
			ToolStripButton btnCenter = oToolbarMan.ToolStripButtons[ToolbarButtonEnu.CenterAlignment];

			bool bEnabled = (pRichTextEditor != null && !pRichTextEditor.RichText.Host.RichTextForceCenterJustify) || ((pProperties & AnnotationPropertyEnu.FontAlignment) == AnnotationPropertyEnu.FontAlignment);
			btnLeft.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			btnRight.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			btnCenter.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");

			if ( bEnabled )
			{
				bool bFirstFound = false;
				HorizontalAlignmentEnum first = HorizontalAlignmentEnum.Left;
				bool blah = false;

				if ( pRichTextEditor != null )
				{
					object item;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.Justification, out item ) )
					{
						first = ( HorizontalAlignmentEnum ) item;
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							HorizontalAlignmentEnum t = ae.Justification;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if ( oMkp != null && (oMkp.SupportedProperties & AnnotationPropertyEnu.Font ) == AnnotationPropertyEnu.Font )
						{
							HorizontalAlignmentEnum t = oMkp.RichText.DefaultJustification;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}

				if ( blah )
				{
					btnLeft.Checked = false;
					btnRight.Checked = false;
					btnCenter.Checked = false;
				}
				else
				{

					btnLeft.Checked = ( first == HorizontalAlignmentEnum.Left );
					btnRight.Checked = ( first == HorizontalAlignmentEnum.Right );
					btnCenter.Checked = ( first == HorizontalAlignmentEnum.Center );

				}
			}
			else
			{
				btnLeft.Checked = false;
				btnRight.Checked = false;
				btnCenter.Checked = false;
			}
		}

		/// <summary>
		/// Vertical alignment applies only with no rich text editor and with the markup
		/// entitlement. It reads each markup body's VJustification. A null first value stands for
		/// both none found and mixed, and clears all three buttons.
		/// </summary>
		private void RefreshFontVJustification( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolbarManager oToolbarMan = Revu.Application.ToolbarManager;
			ToolStripButton btnTop = oToolbarMan.ToolStripButtons[ToolbarButtonEnu.TopVAlignment];
			ToolStripButton btnMiddle = oToolbarMan.ToolStripButtons[ToolbarButtonEnu.MiddleVAlignment];
			ToolStripButton btnBottom = oToolbarMan.ToolStripButtons[ToolbarButtonEnu.BottomVAlignment];

			bool bEnabled = pRichTextEditor == null && pProperties.HasFlag( AnnotationPropertyEnu.FontVAlignment ) && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			btnTop.Enabled = bEnabled && pEnabled;
			btnMiddle.Enabled = bEnabled && pEnabled;
			btnBottom.Enabled = bEnabled && pEnabled;

			if ( bEnabled )
			{
				VerticalAlignmentEnum? first = null;
				foreach ( Annotation ann in pAnnotations )
				{
					AnnotationMarkup oMkp = ann as AnnotationMarkup;
					if ( oMkp != null && oMkp.SupportedProperties.HasFlag( AnnotationPropertyEnu.FontVAlignment ) )
					{
						VerticalAlignmentEnum t = oMkp.RichText.Body.VJustification;
						if ( !first.HasValue )
						{
							first = t;
						}
						else
						{
							if ( t != first.Value )
							{
								first = null;
								break;
							}
						}
					}
				}

				if ( !first.HasValue )
				{
					btnTop.Checked = false;
					btnMiddle.Checked = false;
					btnBottom.Checked = false;
				}
				else
				{
					btnTop.Checked = first.Value == VerticalAlignmentEnum.Top;
					btnMiddle.Checked = first.Value == VerticalAlignmentEnum.Middle;
					btnBottom.Checked = first.Value == VerticalAlignmentEnum.Bottom;
				}
			}
			else
			{
				btnTop.Checked = false;
				btnMiddle.Checked = false;
				btnBottom.Checked = false;
			}
		}

		/// <summary>
		/// Same pattern as underline, using Subscript for elements and DefaultSubscript for
		/// markups.
		/// </summary>
		private void RefreshFontSubscript( RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled )
		{
			ToolStripButton btnSubscript = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Subscript];

			bool bEnabled = pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font);
			btnSubscript.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if ( bEnabled )
			{
				bool bFirstFound = false;
				bool first = false;
				bool blah = false;

				if ( pRichTextEditor != null )
				{
					object item;
					if ( pRichTextEditor.LookupItemInStyleQueue( PDFRichText.RichTextStyleSetEnu.Subscript, out item ) )
					{
						first = ( bool ) item;
					}
					else
					{
						foreach ( AElement ae in pRichTextEditor.ActiveElements )
						{
							bool t = ae.Subscript;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach ( Annotation ann in pAnnotations )
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if ( oMkp != null && ( oMkp.SupportedProperties & AnnotationPropertyEnu.Font ) == AnnotationPropertyEnu.Font )
						{
							bool t = oMkp.RichText.DefaultSubscript;
							if ( !bFirstFound )
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if ( t != first )
								{
									blah = true;
									break;
								}
							}
						}
					}
				}

				if ( blah )
				{
					btnSubscript.CheckState = CheckState.Indeterminate;
				}
				else
				{
					btnSubscript.Checked = first;
				}
			}
			else
			{
				btnSubscript.Checked = false;
			}
		}

		/// <summary>
		/// Same pattern as underline. Here bSomethingIsChecked is the flag set when two superscript
		/// values differ.
		/// </summary>
		private void RefreshFontSuperscript(RichTextEditor pRichTextEditor, List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripButton btnSuperscript = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Superscript];

			bool bEnabled = (pRichTextEditor != null || ((pProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font));
			btnSuperscript.Enabled = bEnabled && pEnabled && _entitlementService.IsFeatureEnabled("Collaboration.MarkupProperties");
			if (bEnabled)
			{
				bool first = false;
				bool bFirstFound = false;
				bool bSomethingIsChecked = false;
				if (pRichTextEditor != null)
				{
					object item;
					if (pRichTextEditor.LookupItemInStyleQueue(PDFRichText.RichTextStyleSetEnu.Superscript, out item))
					{
						first = (bool)item;
					}
					else
					{
						foreach (AElement ae in pRichTextEditor.ActiveElements)
						{
							bool t = ae.Superscript;
							if (!bFirstFound)
							{
								first = t;
								bFirstFound = true;
							}
							else
							{
								if (t != first)
								{
									bSomethingIsChecked = true;
									break;
								}
							}
						}
					}
				}
				else
				{
					foreach (Annotation ann in pAnnotations)
					{
						AnnotationMarkup oMkp = ann as AnnotationMarkup;
						if (oMkp != null)
						{
							if ((oMkp.SupportedProperties & AnnotationPropertyEnu.Font) == AnnotationPropertyEnu.Font)
							{
								bool t = oMkp.RichText.DefaultSuperscript;
								if (!bFirstFound)
								{
									first = t;
									bFirstFound = true;
								}
								else
								{
									if (t != first)
									{
										bSomethingIsChecked = true;
										break;
									}
								}
							}
						}
					}
				}

				if (bSomethingIsChecked)
				{
					btnSuperscript.CheckState = CheckState.Indeterminate;
				}
				else
				{
					btnSuperscript.Checked = first;
				}
			}
			else
			{
				btnSuperscript.Checked = false;
			}
		}

		/// <summary>
		/// Highlight is checked when the shared blend mode is Multiply, read from shape, line or
		/// ink annotations. Other supporting markups count as not highlighted.
		/// </summary>
		private void RefreshBlendMode(List<Annotation> pAnnotations, AnnotationPropertyEnu pProperties, bool pEnabled)
		{
			ToolStripButton btnHighlight = Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Highlight];

			bool bEnabled = (pProperties & AnnotationPropertyEnu.BlendMode) == AnnotationPropertyEnu.BlendMode;
			btnHighlight.Enabled = bEnabled && pEnabled;
			if (bEnabled)
			{
				bool bFirstFound = false;
				bool first = false;
				bool blah = false;

				foreach (Annotation ann in pAnnotations)
				{
					AnnotationMarkup oMkp = ann as AnnotationMarkup;
					if (oMkp != null && (oMkp.SupportedProperties & AnnotationPropertyEnu.BlendMode) == AnnotationPropertyEnu.BlendMode)
					{
						bool t = false;
						AnnotationShapeBase annShape = ann as AnnotationShapeBase;
						if (annShape != null)
						{
							t = annShape.BlendMode == GraphicsUtil.BlendModeEnum.Multiply;
						}
						else
						{
							AnnotationLine annLine = ann as AnnotationLine;
							if (annLine != null)
							{
								t = annLine.BlendMode == GraphicsUtil.BlendModeEnum.Multiply;
							}
							else
							{
								AnnotationInk annInk = ann as AnnotationInk;
								if (annInk != null)
								{
									t = annInk.BlendMode == GraphicsUtil.BlendModeEnum.Multiply;
								}
							}
						}
						if (!bFirstFound)
						{
							first = t;
							bFirstFound = true;
						}
						else
						{
							if (t != first)
							{
								blah = true;
								break;
							}
						}
					}
				}

				if (blah)
				{
					btnHighlight.CheckState = CheckState.Indeterminate;
				}
				else
				{
					btnHighlight.Checked = first;
				}
			}
			else
			{
				btnHighlight.Checked = false;
			}
		}
		#endregion Internal RepitinousFunctions

		#region IAnnotationPropertyProvider Members
		/// <summary>
		/// These getters are what UpdateAnnotations hands to the property manager. Each reads the
		/// matching toolbar control or cached color at the moment it is called.
		/// </summary>
		public System.Drawing.Color Color
		{
			get
			{
				if (m_oCachedColor.HasValue)
				{
					return m_oCachedColor.Value;
				}
				else
				{
					return Color.Transparent;
				}
			}
		}

		public System.Drawing.Color ColorFill
		{
			get
			{
				if (m_oCachedColorFill.HasValue)
				{
					return m_oCachedColorFill.Value;
				}
				else
				{
					return Color.Transparent;
				}
			}
		}

		public System.Drawing.Color ColorFont
		{
			get
			{
				if (m_oCachedColorText.HasValue)
				{
					return m_oCachedColorText.Value;
				}
				else
				{
					return Color.Transparent;
				}
			}
		}

		/// <summary>
		/// Properties that have no toolbar control always throw when read.
		/// </summary>
		public System.Drawing.Color ColorMask
		{
			get
			{
				throw new Exception("Toolbars do not support ColorMask");
			}
		}

		/// <summary>
		/// Represents the Fill's Color Mask tolerance.
		/// </summary>
		public float ColorMaskTolerance
		{
			get
			{
				throw new Exception("Toolbars do not support ColorMaskTolerance");
			}
		}

		public float Opacity
		{
			get
			{
				throw new Exception("Toolbars do not support Opacity");
			}
		}

		public float OpacityFill
		{
			get
			{
				throw new Exception("Toolbars do not support OpacityFill");
			}
		}

		/// <summary>
		/// Returns 1.0 when nothing is selected, the same value as the list's first item.
		/// </summary>
		public float OpacityDynamic
		{
			get
			{
				OpacityItem oi = (((Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.Opacity]).DropDown) as StyleDropDown).SelectedItem as OpacityItem;
				if (oi != null)
				{
					return oi.Opacity;
				}
				else
				{
					return 1.0f;
				}
			}
		}

		/// <summary>
		/// Reads the Width of the selected line width item directly.
		/// </summary>
		public float LineWidth
		{
			get
			{
				return (((Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineWidth] as ToolStripDropDownButton).DropDown as StyleDropDown).SelectedItem as LineWidthItem).Width;
			}
		}

		public LineStyleItem2 LineStyle2
		{
			get
			{
				return (((Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineStyle] as ToolStripDropDownButton).DropDown as StyleDropDown).SelectedItem as LineStyleItem2);
			}
		}


		/// <summary>
		/// Returns None when nothing is selected, as after a mixed refresh.
		/// </summary>
		public LineEndEnum LineStart
		{
			get
			{
				LineEndItem ltei = ((Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineStart] as ToolStripDropDownButton).DropDown as StyleDropDown).SelectedItem as LineEndItem;
				if (ltei == null)
				{
					return LineEndEnum.None;
				}
				else
				{
					return ltei.LineEndEnu;
				}
			}
		}

		/// <summary>
		/// Returns None when nothing is selected, like LineStart.
		/// </summary>
		public LineEndEnum LineEnd
		{
			get
			{
				LineEndItem ltei = ((Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.LineEnd] as ToolStripDropDownButton).DropDown as StyleDropDown).SelectedItem as LineEndItem;
				if (ltei == null)
				{
					return LineEndEnum.None;
				}
				else
				{
					return ltei.LineEndEnu;
				}
			}
		}

		/// <summary>
		/// Line Style Start Scale.
		/// </summary>
		public float LineStartScale
		{
			get
			{
				throw new Exception("Toolbars do not support LineStartScale");
			}
		}

		/// <summary>
		/// Line Style End Scale.
		/// </summary>
		public float LineEndScale
		{
			get
			{
				throw new Exception("Toolbars do not support LineEndScale");
			}
		}

		/// <summary>
		/// Returns null when no family is selected. For example, with a family selected, Bold
		/// checked and Italic unchecked, Lookup(false, true) is called; italic comes first in the
		/// argument order.
		/// </summary>
		public AFontItem FontItem
		{
			get
			{
				FontFamilyItem oFontItem = Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.Font].SelectedItem as FontFamilyItem;
				if (oFontItem == null)
				{
					return null;
				}

				Standard14.FontStyleEnu eFontStyle = this.FontStyle;

				bool bBoldToggle = (eFontStyle & Standard14.FontStyleEnu.Bold) == Standard14.FontStyleEnu.Bold;
				bool bItalicToggle = (eFontStyle & Standard14.FontStyleEnu.Italic) == Standard14.FontStyleEnu.Italic;
				return oFontItem.Lookup(bItalicToggle, bBoldToggle);
			}
		}

		/// <summary>
		/// Combines the Bold and Italic button states; neither checked gives None.
		/// </summary>
		public Standard14.FontStyleEnu FontStyle
		{
			get
			{
				Standard14.FontStyleEnu eFontStyle = Standard14.FontStyleEnu.None;
				if (Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Bold].Checked)
				{
					eFontStyle |= Standard14.FontStyleEnu.Bold;
				}
				if (Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Italic].Checked)
				{
					eFontStyle |= Standard14.FontStyleEnu.Italic;
				}
				return eFontStyle;
			}
		}

		/// <summary>
		/// Parses the combo's Text with the current culture and passes it through
		/// RichTextHelper.GetValidFontSize. Text that does not parse, such as an empty box after a
		/// mixed refresh, is reported silently and gives 8.
		/// </summary>
		public float FontSize
		{
			get
			{
				try
				{
					return RichTextHelper.GetValidFontSize( float.Parse(Revu.Application.ToolbarManager.ToolStripComboBoxes[ToolbarButtonEnu.FontSize].Text) );
				}
				catch (Exception ex)
				{
					// If you change from text editing state, this will throw an error as you move between
					// the combo box's text value and where the actual font size value was stored.
					PDFUtil.Report.ErrSilent(ex);
					return 8.0f;
				}
			}
		}

		public bool FontSizeAuto
		{
			get
			{
				throw new Exception("Toolbars do not support Auto Font Size");
			}
		}

		/// <summary>
		/// Center wins over Right if both are checked; with neither checked the result is Left.
		/// </summary>
		public HorizontalAlignmentEnum FontAlignment
		{
			get
			{
				HorizontalAlignmentEnum eAlignment = HorizontalAlignmentEnum.Left;
				if (Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.CenterAlignment].Checked)
				{
					eAlignment = HorizontalAlignmentEnum.Center;
				}
				else if (Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.RightAlignment].Checked)
				{
					eAlignment = HorizontalAlignmentEnum.Right;
				}
				return eAlignment;
			}
		}

		/// <summary>
		/// Middle wins over Bottom if both are checked; with neither checked the result is Top.
		/// </summary>
		public VerticalAlignmentEnum FontVAlignment
		{
			get
			{
				VerticalAlignmentEnum eAlignment = VerticalAlignmentEnum.Top;
				if (Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.MiddleVAlignment].Checked)
				{
					eAlignment = VerticalAlignmentEnum.Middle;
				}
				else if (Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.BottomVAlignment].Checked)
				{
					eAlignment = VerticalAlignmentEnum.Bottom;
				}
				return eAlignment;
			}
		}

		public bool FontUnderline
		{
			get
			{
				return Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Underline].Checked;
			}
		}

		public bool FontStrikeThrough
		{
			get
			{
				return Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Strikethrough].Checked;
			}
		}

		public bool FontSubscript
		{
			get
			{
				return Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Subscript].Checked;
			}
		}

		public bool FontSuperscript
		{
			get
			{
				return Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Superscript].Checked;
			}
		}

		public float Rotation
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support Rotation");
			}
		}

		public string Author
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support Author");
			}
		}

		public string Subject
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support Subject");
			}
		}

		public PDFRichText Comments
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support Comments");
			}
		}

		public bool Lock
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support Lock");
			}
		}

		public float LayoutLocationX
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support LayoutLocationX");
			}
		}

		public float LayoutLocationY
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support LayoutLocationY");
			}
		}

		public float LayoutSizeWidth
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support LayoutSizeWidth");
			}
		}

		public float LayoutSizeHeight
		{
			get
			{
				throw new NotImplementedException("Toolbars do not support LayoutSizeHeight");
			}
		}

		public MeasureCountStyleEnum CountStyle
		{
			get
			{
				throw new Exception("Toolbars do not support Count Style");
			}
		}

		public float CountScale
		{
			get
			{
				throw new Exception("Toolbars do not support Count Scale");
			}
		}

		public string Label
		{
			get
			{
				throw new Exception("Toolbars do not support Label");
			}
		}

		public DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.HatchPattern HatchPattern
		{
			get
			{
				HatchPatternItem oHI = (Revu.Application.ToolbarManager.ToolStripDropDownButtons[ToolbarButtonEnu.HatchPattern].DropDown as StyleDropDown).SelectedItem as HatchPatternItem;
				if (oHI != null)
				{
					return oHI.HatchPattern;
				}
				else
				{
					return null;
				}
			}
		}

		public System.Drawing.Color HatchColor
		{
			get
			{
				throw new Exception("Toolbars do not support Hatch Color");
			}
		}

		public float HatchScale
		{
			get
			{
				throw new Exception("Toolbars do not support Hatch Scale");
			}
		}

		public bool ShowCaption
		{
			get
			{
				throw new Exception("Toolbars do not support ShowCaption");
			}
		}

		public bool ShowAllMeasurements
		{
			get
			{
				throw new Exception("Toolbars do not support ShowAllMeasurements");
			}
		}

		public uint MeasurementTypes
		{
			get
			{
				throw new Exception("Toolbars do not support MeasurementTypes");
			}
		}

		public bool ShowSegmentValues
		{
			get
			{
				throw new Exception("Toolbars do not support ShowSegmentValues");
			}
		}

		public bool AlignOnSegment
		{
			get
			{
				throw new Exception("Toolbars do not support AlignOnSegment");
			}
		}

		/// <summary>
		/// Returns the Highlight button's checked state.
		/// </summary>
		public bool BlendMode
		{
			get
			{
				return Revu.Application.ToolbarManager.ToolStripButtons[ToolbarButtonEnu.Highlight].Checked;
			}
		}

		public bool ShowLabel
		{
			get
			{
				throw new Exception("Toolbars do not support count ShowLabel");
			}
		}
		#endregion

		#region "Misc"
		/// <summary>
		/// Stamps are disabled for documents whose IsMipDocument is true. In view mode they are
		/// enabled only for a remote document. Otherwise they are enabled, even when no document is
		/// open.
		/// </summary>
		private bool CanEnableStampsMenu
		{
			get
			{
				var context = Redline.Core.ActiveDocumentContext;
				var doc = context?.Document;
				if (doc != null && doc.IsMipDocument)
				{
					return false;
				}
				if (Revu.Application.IsInViewMode)
				{
					if (doc == null)
					{
						return false;
					}
					return doc.IsRemote;
				}
				return true;
			}
		}
		#endregion

		#region StampWatcher related code
		#region StampMenuItem class
		/// <summary>
		/// One stamp file in the menu, shown by its file name. Clicking it makes that file the
		/// AddStamp interaction's active stamp and starts the interaction. Its side button, enabled
		/// only for .pdf files, opens the stamp as a document.
		/// </summary>
		private class StampMenuItem : NorraReltripMenuItemWithButtonDynamicImage
		{
			string m_sPath;
			private string m_sFileName;
			private readonly InputManager _inputManager;

			public StampMenuItem(string pPath, InputManager inputManager)
				: base("Edit", null)
			{
				m_sPath = pPath;
				m_sFileName = Path.GetFileName(pPath);
				Text = m_sFileName;
				_inputManager = inputManager;
				ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
				ImageScaling = ToolStripItemImageScaling.None;
				// The extension check is case-insensitive, so ".PDF" also enables the edit button.
				ButtonEnabled = Path.GetExtension(pPath).ToLower() == ".pdf";

				Click += StampMenuItem_Click;
				OnButtonClicked += EditStamp_Click;
			}

			private void StampMenuItem_Click(object sender, EventArgs e)
			{
				((AddStamp) _inputManager.GetInteraction("AddStamp")).ActiveStamp = m_sPath;
				// The active stamp is set before the interaction starts, so the interaction uses
				// this file.
				_inputManager.SetCurrentInteraction("AddStamp");
				UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.AnnotationManager, "Markup.Stamp");
			}

			private void EditStamp_Click(object sender, EventArgs e)
			{
				Documents.DocumentOpenResultEnu eOpenResult;
				// Opens the stamp file through the core document collection, so it can be edited
				// like any document.
				Redline.Core.Documents.Open(m_sPath, out eOpenResult);
			}

			public string StampPath
			{
				get { return m_sPath; }
			}

			/// <summary>
			/// Only the path and the displayed file name change; the image stays as it was.
			/// </summary>
			public void UpdatePath(string pNewPath)
			{
				m_sPath = pNewPath;
				m_sFileName = Path.GetFileName(m_sPath);
				Text = m_sFileName;
			}

			static readonly Image EDIT_IMAGE = Resources.edit;
		}
		#endregion
		#endregion
	}
}
