/*
 * Registers toolbar items by category and assembles the default toolbars from them. The Initialize
 * methods call InitializeItem with a category and a key, either for a command named by string or
 * for a control built here. Several of those controls are also kept in fields or in the
 * m_oToolStripDropDownButtons and m_oToolStripButtons maps. LoadDefaultToolbar then reads the same
 * keys back through Items to build a named Toolbar and store it in m_oToolbarMap, so the items it
 * names are expected to be registered before it runs. BuildSplitButton is the shared path for the
 * document split buttons, and UpdateSplitButtonsForViewMode later toggles the security button's
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.FeatureFlags.Core;
using Mirilix.Revu.ViewModel;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;

namespace Mirilix.Windows.Tools;

using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.DMS;
using Mirilix.Redline.Support.Annotations.DropDown;

public partial class ToolbarManager : MenuAndToolbarManager
{
	/// <summary>
	/// Builds the default layout for one toolbar name and stores it in m_oToolbarMap under that
	/// same name. Each case passes the name, a translated title and the items in display order.
	/// Separators are created fresh for each toolbar, but Items entries are looked up by key, so
	/// one item can sit in two toolbars; Markup.PolygonSketchToScale, for example, appears in both
	/// the Shapes and the Sketch toolbar.
	/// </summary>
	private void LoadDefaultToolbar(string pName)
	{
		// Stays null for any name that has no matching case, and then nothing is added to the map.
		Toolbar toolbar = null;
		switch (pName)
		{
		case KEY_TOOLBAR_FILE:
			// Email here is the templates drop-down built in InitializeFile, found under
			// KEY_SPLIT_BUTTON_EMAIL rather than under the Document.Email command.
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrFile, Items["File.CreatePDF"], Items["File.CombinePDFs"], Items["File.Open"], Items["Document.Save"], Items["Document.Print"], Items[KEY_SPLIT_BUTTON_EMAIL], Items["Search"], Items["SpellCheck"]);
			break;
		case KEY_TOOLBAR_EDIT:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrEdit, Items["Edit.Cut"], Items["Edit.Copy"], Items["Edit.Paste"], Items["Markup.FormatPainter"], Items["Delete"], Items["Edit.Undo"], Items["Edit.Redo"]);
			break;
		case KEY_TOOLBAR_ROTATION:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrRotation, Items["Document.RotateCounterclockwise"], Items["Document.RotateClockwise"]);
			break;
		case KEY_TOOLBAR_ZOOM:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrToolStripZoom, Items[CATEGORY_SELECT], Items["Pan"], Items["Zoom"], Items[KEY_COMBO_SCALE], Items["Measure.Tool"], Items["Edit.SelectText"], Items["Snapshot"], Items["Lasso"]);
			break;
		case KEY_TOOLBAR_TEXT:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrAcroformTextBoxName, Items["Markup.TextBox"], Items["Markup.Typewriter"], Items["Markup.Note"], Items["Markup.Flag"], Items["Markup.Pen"], Items["Markup.Highlight"], Items["Eraser"]);
			break;
		case KEY_TOOLBAR_ADVANCED_TEXT:
			// The separators split this toolbar into three groups: text editing, review text, and
			// the underline, squiggly and strikethrough markups.
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrToolStripAdvancedText, Items["Edit.Text"], new ToolbarItemSeparator(), Items["Markup.ReviewText"], new ToolbarItemSeparator(), Items["Markup.Underline"], Items["Markup.Squiggly"], Items["Markup.Strikethrough"]);
			break;
		case KEY_TOOLBAR_SHAPES:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrShapes, Items["Markup.Line"], Items["Markup.Arrow"], Items["Markup.Arc"], Items["Markup.Polyline"], Items["Markup.Callout"], Items["Markup.Dimension"], Items["Markup.Rectangle"], Items["Markup.Ellipse"], Items["Markup.Polygon"], Items["Markup.PolygonSketchToScale"], Items["Markup.RectangleSketchToScale"], Items["Markup.EllipseSketchToScale"], Items["Markup.PolylineSketchToScale"], Items["Markup.Cloud"], Items["Markup.Cloud9"], Items["Markup.Image"]);
			break;
		case KEY_TOOLBAR_ADVANCED:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrAdvanced, Items["Markup.Hyperlink"], Items[KEY_BUTTON_STAMP], Items["Markup.FileAttachment"]);
			break;
		case KEY_TOOLBAR_LINE_STYLES:
			// Starts with the preview label built in InitializeAppearance, followed by the four
			// line drop-downs from the same method.
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrLineStyle, Items[KEY_LABEL_LINE_STYLE_PREVIEW], Items[KEY_DROP_DOWN_LINE_START], Items[KEY_DROP_DOWN_LINE_END], Items[KEY_DROP_DOWN_LINE_STYLE], Items[KEY_DROP_DOWN_LINE_WIDTH]);
			break;
		case KEY_TOOLBAR_APPEARANCE:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrAppearance, Items[KEY_DROP_DOWN_COLOR_LINE], Items[KEY_DROP_DOWN_COLOR_FILL], Items[KEY_DROP_DOWN_OPACITY]);
			break;
		case KEY_TOOLBAR_FONT:
			// The separators give five groups: font and size, text color, the style toggles, text
			// alignment, and superscript/subscript.
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrFont, Items[KEY_COMBO_FONT], Items[KEY_COMBO_FONT_SIZE], new ToolbarItemSeparator(), Items[KEY_DROP_DOWN_COLOR_TEXT], new ToolbarItemSeparator(), Items[KEY_BUTTON_BOLD], Items[KEY_BUTTON_ITALIC], Items[KEY_BUTTON_UNDERLINE], Items[KEY_BUTTON_STRIKETHROUGH], new ToolbarItemSeparator(), Items[KEY_BUTTON_TEXT_ALIGN_LEFT], Items[KEY_BUTTON_TEXT_ALIGN_CENTER], Items[KEY_BUTTON_TEXT_ALIGN_RIGHT], new ToolbarItemSeparator(), Items[KEY_BUTTON_SUPERSCRIPT], Items[KEY_BUTTON_SUBSCRIPT]);
			break;
		case KEY_TOOLBAR_ALIGNMENT:
			// The separators give six groups: horizontal alignment, vertical alignment, sizing,
			// spacing, flipping, and centering on the document; together they use all fourteen
			// keys registered in InitializeAlignment.
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrAlignment, Items["Align.Left"], Items["Align.Center"], Items["Align.Right"], new ToolbarItemSeparator(), Items["Align.Top"], Items["Align.Middle"], Items["Align.Bottom"], new ToolbarItemSeparator(), Items["Align.Width"], Items["Align.Height"], Items["Align.Size"], new ToolbarItemSeparator(), Items["Align.SpacingHorizontal"], Items["Align.SpacingVertical"], new ToolbarItemSeparator(), Items["Align.FlipHorizontal"], Items["Align.FlipVertical"], new ToolbarItemSeparator(), Items["Align.CenterDocument"]);
			break;
		case KEY_TOOLBAR_DOCUMENT:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrDocument, Items["Document.HeadersAndFooters"], Items["Document.CropPages"], Items["Document.Flatten"]);
			break;
		case KEY_TOOLBAR_DIGITAL_SIGNATURE:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrAddDigitalSignature, Items["Document.Sign"], Items["Markup.DigitalSignature"]);
			break;
		case KEY_TOOLBAR_CONTROL_POINT:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrFeatureControlPoint, Items["ControlPoint.AddMode"], Items["ControlPoint.SubtractMode"], Items["ControlPoint.ConvertMode"]);
			break;
		case KEY_TOOLBAR_DMS:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrDocumentManagement, Items[KEY_COMBO_DMS], Items["DMS.Login"], Items["DMS.Open"], Items["DMS.SaveAs"], Items["DMS.CheckIn"]);
			break;
		case KEY_TOOLBAR_ORDER:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrFeatureOrder, Items["Markup.BringToFront"], Items["Markup.SendToBack"], Items["Markup.BringForward"], Items["Markup.SendBackward"]);
			break;
		case KEY_TOOLBAR_SKETCH:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrToolStripSketch, Items["Markup.PolygonSketchToScale"], Items["Markup.RectangleSketchToScale"], Items["Markup.EllipseSketchToScale"], Items["Markup.PolylineSketchToScale"]);
			break;
		case KEY_TOOLBAR_FORM:
			// The Form and Redaction toolbars use a constructor form that takes an extra
			// EXTREME_FEATURE_ constant between the title and the items.
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrForm, EXTREME_FEATURE_ACROFORMS, Items["Form.Editor"], new ToolbarItemSeparator(), Items["Form.TextField"], Items["Form.RadioButton"], Items["Form.CheckBox"], Items["Form.ListBox"], Items["Form.ComboBox"], Items["Form.Button"], Items["Form.DigitalSignature"]);
			break;
		case KEY_TOOLBAR_REDACTION:
			toolbar = new Toolbar(pName, CoreLoc.Translated.StrFeatureRedaction, EXTREME_FEATURE_REDACTION, Items["Markup.Redaction"], Items["Document.ApplyRedactions"]);
			break;
		}
		// Covers the unmatched-name case, so m_oToolbarMap only ever receives a toolbar that was
		// actually built.
		if (toolbar != null)
		{
			m_oToolbarMap.Add(pName, toolbar);
		}
	}

	/// <summary>
	/// Registers the fourteen alignment commands under CATEGORY_ALIGNMENT; these are the keys that
	/// the Alignment toolbar reads.
	/// </summary>
	private void InitializeAlignment()
	{
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Left");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Center");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Right");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Top");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Middle");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Bottom");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Width");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Height");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.Size");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.SpacingHorizontal");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.SpacingVertical");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.FlipHorizontal");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.FlipVertical");
		InitializeItem(CATEGORY_ALIGNMENT, "Align.CenterDocument");
	}

	/// <summary>
	/// Builds the appearance controls as objects rather than from command keys. Each drop-down
	/// button receives its drop-down and is stored in m_oToolStripDropDownButtons under its
	/// ToolbarButtonEnu slot, where it can be reached by enum. It is then registered under its
	/// toolbar key with a translated label.
	/// </summary>
	private void InitializeAppearance()
	{
		NorraReltripDropDownButton norraReltripDropDownButton = new NorraReltripDropDownButton(CoreLoc.Translated.StrLineColor, "ColorLine", "");
		// The line color picker does not allow transparent, while the fill picker below does; both
		// pickers show the eye dropper.
		BBColorPickerDropDown dropDown = new BBColorPickerDropDown(ColorSources.Line)
		{
			AllowTransparent = false,
			ShowEyeDropper = true
		};
		norraReltripDropDownButton.DropDown = dropDown;
		m_oToolStripDropDownButtons[ToolbarButtonEnu.LineColor] = norraReltripDropDownButton;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton, KEY_DROP_DOWN_COLOR_LINE, CoreLoc.Translated.StrLineColor);
		NorraReltripDropDownButton norraReltripDropDownButton2 = new NorraReltripDropDownButton(CoreLoc.Translated.StrFillColor, "ColorFill", "");
		BBColorPickerDropDown dropDown2 = new BBColorPickerDropDown(ColorSources.Fill)
		{
			ShowEyeDropper = true,
			AllowTransparent = true
		};
		norraReltripDropDownButton2.DropDown = dropDown2;
		m_oToolStripDropDownButtons[ToolbarButtonEnu.FillColor] = norraReltripDropDownButton2;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton2, KEY_DROP_DOWN_COLOR_FILL, CoreLoc.Translated.StrFillColor);
		NorraReltripDropDownButton norraReltripDropDownButton3 = new NorraReltripDropDownButton(CoreLoc.Translated.StrHatchPattern, "HatchPattern", "");
		// Hatch pattern, opacity and the line start, end, style and width buttons all get a plain
		// StyleDropDown; only the two color buttons get a color picker.
		norraReltripDropDownButton3.DropDown = new StyleDropDown();
		m_oToolStripDropDownButtons[ToolbarButtonEnu.HatchPattern] = norraReltripDropDownButton3;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton3, KEY_DROP_DOWN_HATCH_PATTERN, CoreLoc.Translated.StrHatchPattern);
		NorraReltripDropDownButton norraReltripDropDownButton4 = new NorraReltripDropDownButton(CoreLoc.Translated.StrOpacity, "Opacity", "");
		norraReltripDropDownButton4.DropDown = new StyleDropDown();
		m_oToolStripDropDownButtons[ToolbarButtonEnu.Opacity] = norraReltripDropDownButton4;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton4, KEY_DROP_DOWN_OPACITY, CoreLoc.Translated.StrOpacity);
		// Held in m_oLabelLineStylePreview rather than only in a local. ImageScaling None keeps
		// the 64 by 16 bitmap at its own pixel size instead of scaling it to the toolbar's image
		// size.
		m_oLabelLineStylePreview = new NorraReltripLabel
		{
			Image = new Bitmap(64, 16),
			ImageScaling = ToolStripItemImageScaling.None
		};
		InitializeItem(CATEGORY_APPEARANCE, m_oLabelLineStylePreview, KEY_LABEL_LINE_STYLE_PREVIEW, CoreLoc.Translated.StrLinePreview);
		NorraReltripDropDownButton norraReltripDropDownButton5 = new NorraReltripDropDownButton(CoreLoc.Translated.StrLineStart, "LineStart", "");
		norraReltripDropDownButton5.DropDown = new StyleDropDown();
		m_oToolStripDropDownButtons[ToolbarButtonEnu.LineStart] = norraReltripDropDownButton5;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton5, KEY_DROP_DOWN_LINE_START, CoreLoc.Translated.StrLineStart);
		NorraReltripDropDownButton norraReltripDropDownButton6 = new NorraReltripDropDownButton(CoreLoc.Translated.StrLineEnd, "LineEnd", "");
		norraReltripDropDownButton6.DropDown = new StyleDropDown();
		m_oToolStripDropDownButtons[ToolbarButtonEnu.LineEnd] = norraReltripDropDownButton6;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton6, KEY_DROP_DOWN_LINE_END, CoreLoc.Translated.StrLineEnd);
		NorraReltripDropDownButton norraReltripDropDownButton7 = new NorraReltripDropDownButton(CoreLoc.Translated.StrLineStyle, "LineStyle", "");
		norraReltripDropDownButton7.DropDown = new StyleDropDown();
		m_oToolStripDropDownButtons[ToolbarButtonEnu.LineStyle] = norraReltripDropDownButton7;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton7, KEY_DROP_DOWN_LINE_STYLE, CoreLoc.Translated.StrLineStyle);
		NorraReltripDropDownButton norraReltripDropDownButton8 = new NorraReltripDropDownButton(CoreLoc.Translated.StrLineWidth, "LineWidth", "");
		norraReltripDropDownButton8.DropDown = new StyleDropDown();
		m_oToolStripDropDownButtons[ToolbarButtonEnu.LineWidth] = norraReltripDropDownButton8;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripDropDownButton8, KEY_DROP_DOWN_LINE_WIDTH, CoreLoc.Translated.StrLineWidth);
		// Highlight is a plain button, so it goes into m_oToolStripButtons rather than the
		// drop-down map.
		NorraReltripButton norraReltripButton = new NorraReltripButton(CoreLoc.Translated.StrHighlight, "MakeHighlight", "");
		m_oToolStripButtons[ToolbarButtonEnu.Highlight] = norraReltripButton;
		InitializeItem(CATEGORY_APPEARANCE, norraReltripButton, KEY_BUTTON_HIGHLIGHT, CoreLoc.Translated.StrHighlight);
	}

	/// <summary>
	/// Registers the document commands, two of them only when their feature flag is on. It then
	/// builds the security and headers-and-footers split buttons, each of which carries its own
	/// sub-menu.
	/// </summary>
	private void InitializeDocument()
	{
		InitializeItem(CATEGORY_DOCUMENT, "Document.Sign");
		InitializeItem(CATEGORY_DOCUMENT, "Markup.DigitalSignature");
		InitializeItem(CATEGORY_DOCUMENT, "Document.CropPages", ToolbarItemFeature.FeatureTypeEnu.Button, null, true);
		InitializeItem(CATEGORY_DOCUMENT, "Document.Deskew");
		InitializeItem(CATEGORY_DOCUMENT, "Document.Flatten");
		InitializeItem(CATEGORY_DOCUMENT, "Document.UnFlatten");
		InitializeItem(CATEGORY_DOCUMENT, "Document.ApplyStamp");
		InitializeItem(CATEGORY_DOCUMENT, "Document.DeletePages");
		InitializeItem(CATEGORY_DOCUMENT, "Document.ExtractPages");
		InitializeItem(CATEGORY_DOCUMENT, "Document.InsertBlankPage");
		InitializeItem(CATEGORY_DOCUMENT, "Document.InsertPages");
		InitializeItem(CATEGORY_DOCUMENT, "Document.NumberPages");
		InitializeItem(CATEGORY_DOCUMENT, "Document.ReplacePages");
		InitializeItem(CATEGORY_DOCUMENT, "Document.RotatePages");
		// Document.CompareClassic and Document.Stitch are registered only when their flags are
		// set, and none of the default toolbars in LoadDefaultToolbar refer to them.
		if (FeatureFlagsCollection.Current[FeatureFlagDefinition.CompareDocumentsClassic])
		{
			InitializeItem(CATEGORY_DOCUMENT, "Document.CompareClassic");
		}
		InitializeItem(CATEGORY_DOCUMENT, "Document.Compare");
		InitializeItem(CATEGORY_DOCUMENT, "Document.OverlayPages");
		if (FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuStitching])
		{
			InitializeItem(CATEGORY_DOCUMENT, "Document.Stitch");
		}
		InitializeItem(CATEGORY_DOCUMENT, "Document.ColorProcessing");
		InitializeItem(CATEGORY_DOCUMENT, "Document.PDFArchive");
		InitializeItem(CATEGORY_DOCUMENT, "Document.ReduceFileSize");
		InitializeItem(CATEGORY_DOCUMENT, "Document.TranslateMarkups");
		InitializeItem(CATEGORY_DOCUMENT, "Document.PageSetup");
		InitializeItem(CATEGORY_DOCUMENT, "Document.CreateBookmarks");
		InitializeItem(CATEGORY_DOCUMENT, "Document.AutLabelPages");
		// One list is reused for both split buttons. BuildSplitButton has already turned the
		// entries into menu items before the list is cleared, so clearing it leaves the first
		// button's menu intact.
		List<string> list = new List<string>();
		list.Add("Document.ChangePermissions");
		m_oSplitButtonSecurity = BuildSplitButton(m_oSplitButtonSecurity_ButtonClick, KEY_SPLIT_BUTTON_SECURITY, CoreLoc.Translated.StrSecurity, "LockBlue", list);
		// Runs only after m_oSplitButtonSecurity is assigned and starts the security state as
		// unlocked.
		SetLockState(LockImageEnu.Unlock);
		list.Clear();
		list.Add("Document.HeadersAndFootersAdd");
		list.Add("Document.HeadersAndFootersEdit");
		// Unlike the security button, this one passes ViewModePolicy.Show instead of the
		// AlwaysShow default.
		m_oSplitButtonHeadersAndFooters = BuildSplitButton(m_oSplitButtonHeadersAndFooters_ButtonClick, "Document.HeadersAndFooters", CoreLoc.Translated.StrHeadersAndFooters, "HeadersFooters", list, ViewModePolicy.Show);
		((ToolStripDropDownItem)m_oSplitButtonHeadersAndFooters).DropDownOpening += HeadersAndFootersMenuItem_DropDownOpening;
	}

	/// <summary>
	/// Index 0 is Document.ChangePermissions, the only entry given to the security split button.
	/// Entering view mode disables that menu item, and leaving view mode enables it again.
	/// </summary>
	private void UpdateSplitButtonsForViewMode(bool isViewMode)
	{
		((ToolStripDropDownItem)m_oSplitButtonSecurity).DropDownItems[0].Enabled = !isViewMode;
	}

	/// <summary>
	/// Creates a split button whose main part raises pButtonClick and whose drop-down holds one
	/// menu item per key in pMenuItems. The items keep list order, and each is built by the
	/// FeatureManager entry for its key; an empty list gives an empty drop-down. The button is
	/// registered under CATEGORY_DOCUMENT for every caller, with the given view-mode policy, and
	/// returned so the caller can keep it in a field.
	/// </summary>
	private NorraReltripSplitButton BuildSplitButton(EventHandler pButtonClick, string pKey, string pText, string pImageName, List<string> pMenuItems, ViewModePolicy policy = ViewModePolicy.AlwaysShow)
	{
		NorraReltripSplitButton norraReltripSplitButton = new NorraReltripSplitButton(pText, pImageName, "");
		((ToolStripSplitButton)norraReltripSplitButton).ButtonClick += pButtonClick;
		((ToolStripDropDownItem)norraReltripSplitButton).DropDown.ImageScalingSize = FormsUtil.ImageScalingSize;
		foreach (string pMenuItem in pMenuItems)
		{
			ToolStripMenuItem value = Redline.Core.FeatureManager[pMenuItem].BuildMenuItem();
			((ToolStripDropDownItem)norraReltripSplitButton).DropDownItems.Add(value);
		}
		InitializeItem(CATEGORY_DOCUMENT, norraReltripSplitButton, pKey, pText, policy);
		return norraReltripSplitButton;
	}

	/// <summary>
	/// Builds the document-management system selector and registers it, together with the four DMS
	/// commands, under CATEGORY_DOCUMENTMANAGEMENT.
	/// </summary>
	private void InitializeDMS()
	{
		m_oComboBoxDMS = new NorraReltripComboBox();
		m_oComboBoxDMS.SelectedIndexChanged += ComboBoxDMS_SelectedIndexChanged;
		((ToolStripItem)m_oComboBoxDMS).AutoSize = false;
		// Because AutoSize is off, the fixed width of 150 scaled for DPI holds. The opened list is
		// a wider 570 and shows at most 19 rows before it scrolls.
		m_oComboBoxDMS.MaxDropDownItems = 19;
		((ToolStripItem)m_oComboBoxDMS).Width = FormsUtil.ScaleUIHiRes(150);
		// DropDownList lets the user pick a system from the list but not type one.
		m_oComboBoxDMS.DropDownStyle = ComboBoxStyle.DropDownList;
		m_oComboBoxDMS.DropDownWidth = 570;
		((ToolStripItem)m_oComboBoxDMS).ToolTipText = CoreLoc.Translated.StrStudioServerStatus;
		// Owner drawing passes each row to ADMSConfig.DrawItem, and OwnerDrawFixed makes every row
		// use the single ItemHeight adjusted below.
		m_oComboBoxDMS.ComboBox.DrawMode = DrawMode.OwnerDrawFixed;
		m_oComboBoxDMS.ComboBox.DrawItem += ADMSConfig.DrawItem;
		// When the screen DPI height is 96, the row height grows by 2 pixels; at any other DPI it
		// grows by 1.
		if (FormsUtil.ScreenDPI.Height == 96)
		{
			m_oComboBoxDMS.ComboBox.ItemHeight += 2;
		}
		else
		{
			m_oComboBoxDMS.ComboBox.ItemHeight++;
		}
		InitializeItem(CATEGORY_DOCUMENTMANAGEMENT, m_oComboBoxDMS, KEY_COMBO_DMS, CoreLoc.Translated.StrSystem);
		InitializeItem(CATEGORY_DOCUMENTMANAGEMENT, "DMS.Login");
		InitializeItem(CATEGORY_DOCUMENTMANAGEMENT, "DMS.Open");
		InitializeItem(CATEGORY_DOCUMENTMANAGEMENT, "DMS.SaveAs");
		InitializeItem(CATEGORY_DOCUMENTMANAGEMENT, "DMS.CheckIn");
	}

	/// <summary>
	/// Registers the edit, search, snapping and toggle commands under CATEGORY_EDIT; only Undo and
	/// Redo are given the SplitButton feature type.
	/// </summary>
	private void InitializeEdit()
	{
		InitializeItem(CATEGORY_EDIT, "Edit.Text");
		InitializeItem(CATEGORY_EDIT, "Edit.Cut");
		InitializeItem(CATEGORY_EDIT, "Edit.Copy");
		InitializeItem(CATEGORY_EDIT, "Edit.Paste");
		InitializeItem(CATEGORY_EDIT, "Edit.Multiply");
		InitializeItem(CATEGORY_EDIT, "Edit.PasteInPlace");
		InitializeItem(CATEGORY_EDIT, "Delete");
		InitializeItem(CATEGORY_EDIT, "Edit.Undo", ToolbarItemFeature.FeatureTypeEnu.SplitButton);
		InitializeItem(CATEGORY_EDIT, "Edit.Redo", ToolbarItemFeature.FeatureTypeEnu.SplitButton);
		InitializeItem(CATEGORY_EDIT, "Edit.EraseContent");
		InitializeItem(CATEGORY_EDIT, "Edit.CutContent");
		InitializeItem(CATEGORY_EDIT, "Search");
		InitializeItem(CATEGORY_EDIT, "Search.Previous");
		InitializeItem(CATEGORY_EDIT, "Search.Next");
		InitializeItem(CATEGORY_EDIT, "SpellCheck");
		InitializeItem(CATEGORY_EDIT, "Markup.FormatPainter");
		InitializeItem(CATEGORY_EDIT, "Toggle.ShiftKey");
		InitializeItem(CATEGORY_EDIT, "Administrator");
		InitializeItem(CATEGORY_EDIT, "Edit.Preferences");
		InitializeItem(CATEGORY_EDIT, "Toggle.Grid");
		InitializeItem(CATEGORY_EDIT, "Toggle.GridSnap");
		InitializeItem(CATEGORY_EDIT, "Toggle.ContentSnap");
		InitializeItem(CATEGORY_EDIT, "Toggle.MarkupSnap");
		InitializeItem(CATEGORY_EDIT, "Toggle.Reuse");
		InitializeItem(CATEGORY_EDIT, "Toggle.Crosshair");
	}

	/// <summary>
	/// Registers the file commands, then builds the email templates drop-down that the File toolbar
	/// reads under KEY_SPLIT_BUTTON_EMAIL.
	/// </summary>
	private void InitializeFile()
	{
		InitializeItem(CATEGORY_FILE, "File.CreatePDF");
		InitializeItem(CATEGORY_FILE, "File.CombinePDFs");
		InitializeItem(CATEGORY_FILE, "File.Open");
		InitializeItem(CATEGORY_FILE, "File.Scan");
		InitializeItem(CATEGORY_FILE, "Document.New");
		InitializeItem(CATEGORY_FILE, "Document.NewPackage");
		InitializeItem(CATEGORY_FILE, "Document.Save");
		InitializeItem(CATEGORY_FILE, "Document.SaveAs");
		InitializeItem(CATEGORY_FILE, "Document.SaveAsPDFA");
		InitializeItem(CATEGORY_FILE, "Document.Print");
		InitializeItem(CATEGORY_FILE, "Document.Email");
		_emailDocDropDownButton = new NorraReltripDropDownButton(CoreLoc.Translated.StrEmailTemplates, "EmailTemplates", "");
		((ToolStripItem)_emailDocDropDownButton).ToolTipText = CoreLoc.Translated.StrEmailTemplates;
		((ToolStripDropDownItem)_emailDocDropDownButton).DropDown.ImageScalingSize = FormsUtil.ImageScalingSize;
		// The drop-down is handed to _emailMenuBuilder before it is registered, and no menu items
		// are added to it here.
		_emailMenuBuilder.RegisterToolStripDropDownItem(_emailDocDropDownButton);
		InitializeItem(CATEGORY_FILE, _emailDocDropDownButton, KEY_SPLIT_BUTTON_EMAIL, CoreLoc.Translated.StrEmailTemplates);
		InitializeItem(CATEGORY_FILE, "Document.SaveAll");
		InitializeItem(CATEGORY_FILE, "Document.Properties");
	}
}
