/*
 * Builds the items for the font, markup, measure, navigation, order, select and sets toolbar
 * categories, and keeps the navigation bar's status controls up to date. Each Initialize method
 * registers its items through InitializeItem under one category constant. Some controls are also
 * stored in m_oToolStripComboBoxes, m_oToolStripButtons or m_oToolStripDropDownButtons, keyed by
 * ToolbarButtonEnu, so other code can find them again. InitializeNavigation must run before
 * SetPageSizeMessage and SetPageScaleMessage have any effect: it creates the page size label and
 * page scale button, and both setters do nothing while those fields are null.
 * FormatForToolStripControls is used both to size the cursor coordinate label and to refresh its
 * text.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Popover;
using Mirilix.Windows.Tabs.Measurement;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.View.Input;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Windows.Entitlement;

namespace Mirilix.Windows.Tools
{
  using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
  using Redline = Mirilix.Framework.Redline;

  /// <summary>
  /// Maintains the state of Tool selections within Revu in sync with the toolbar and tool menu.
  /// </summary>
  public partial class ToolbarManager
  {
    /// <summary>
    /// Initializes the Font toolbar.
    /// </summary>
    private void InitializeFont()
    {
      // AutoSize is off, so the scaled width of 100 is the combo box's fixed width. The box is
      // stored under ToolbarButtonEnu.Font before InitializeItem registers it under the font
      // category.
      NorraReltripComboBox cbxFont = new()
      {
        AutoSize = false,
        Width = FormsUtil.ScaleUIHiRes(100),
        ToolTipText = CoreLoc.Translated.StrFonts
      };
      m_oToolStripComboBoxes[ToolbarButtonEnu.Font] = cbxFont;
      InitializeItem(CATEGORY_FONT, cbxFont, KEY_COMBO_FONT, CoreLoc.Translated.StrFont);

      // The font size box is set up the same way as the font box, but its tooltip is assigned
      // after construction rather than in the initializer.
      NorraReltripComboBox cbxFontSize = new()
      {
        AutoSize = false,
        Width = FormsUtil.ScaleUIHiRes(100)
      };
      m_oToolStripComboBoxes[ToolbarButtonEnu.FontSize] = cbxFontSize;
      cbxFontSize.ToolTipText = CoreLoc.Translated.StrFontSize;
      InitializeItem(CATEGORY_FONT, cbxFontSize, KEY_COMBO_FONT_SIZE, CoreLoc.Translated.StrFontSize);

      // The drop-down hosts a color picker for the Text color source that hides the transparent
      // choice and offers an eye dropper. It is stored with the other drop-down buttons under
      // ToolbarButtonEnu.TextColor.
      ToolStripDropDownButton btnTextColor = new NorraReltripDropDownButton(CoreLoc.Translated.StrTextColor, "TextColor", "")
      {
        DropDown = new BBColorPickerDropDown(ColorSources.Text)
        {
          AllowTransparent = false,
          ShowEyeDropper = true
        }
      };
      m_oToolStripDropDownButtons[ToolbarButtonEnu.TextColor] = btnTextColor;
      InitializeItem(CATEGORY_FONT, btnTextColor, KEY_DROP_DOWN_COLOR_TEXT, CoreLoc.Translated.StrTextColor);

      // This button and each toggle button after it pass their own ToolTipText to InitializeItem
      // as the display name, so that name follows whatever the NorraReltripButton constructor set.
      ToolStripButton btnBold = new NorraReltripButton(CoreLoc.Translated.StrBold, "Bold", "");
      m_oToolStripButtons[ToolbarButtonEnu.Bold] = btnBold;
      InitializeItem(CATEGORY_FONT, btnBold, KEY_BUTTON_BOLD, btnBold.ToolTipText);

      ToolStripButton btnItalic = new NorraReltripButton(CoreLoc.Translated.StrItalic, "Italic", "");
      m_oToolStripButtons[ToolbarButtonEnu.Italic] = btnItalic;
      InitializeItem(CATEGORY_FONT, btnItalic, KEY_BUTTON_ITALIC, btnItalic.ToolTipText);

      ToolStripButton btnUnderline = new NorraReltripButton(CoreLoc.Translated.StrUnderline, "TextUnderline", "");
      m_oToolStripButtons[ToolbarButtonEnu.Underline] = btnUnderline;
      InitializeItem(CATEGORY_FONT, btnUnderline, KEY_BUTTON_UNDERLINE, btnUnderline.ToolTipText);

      ToolStripButton btnStrikethrough = new NorraReltripButton(CoreLoc.Translated.StrStrikethrough, "TextStrikeout", "");
      m_oToolStripButtons[ToolbarButtonEnu.Strikethrough] = btnStrikethrough;
      InitializeItem(CATEGORY_FONT, btnStrikethrough, KEY_BUTTON_STRIKETHROUGH, btnStrikethrough.ToolTipText);

      ToolStripButton btnLeftAlignement = new NorraReltripButton(CoreLoc.Translated.StrLeftAlignment, "TextAlignLeft", "");
      m_oToolStripButtons[ToolbarButtonEnu.LeftAlignment] = btnLeftAlignement;
      InitializeItem(CATEGORY_FONT, btnLeftAlignement, KEY_BUTTON_TEXT_ALIGN_LEFT, btnLeftAlignement.ToolTipText);

      ToolStripButton btnCenterAlignment = new NorraReltripButton(CoreLoc.Translated.StrCenterAlignment, "TextAlignCenter", "");
      m_oToolStripButtons[ToolbarButtonEnu.CenterAlignment] = btnCenterAlignment;
      InitializeItem(CATEGORY_FONT, btnCenterAlignment, KEY_BUTTON_TEXT_ALIGN_CENTER, btnCenterAlignment.ToolTipText);

      ToolStripButton btnRightAlignment = new NorraReltripButton(CoreLoc.Translated.StrRightAlignment, "TextAlignRight", "");
      m_oToolStripButtons[ToolbarButtonEnu.RightAlignment] = btnRightAlignment;
      InitializeItem(CATEGORY_FONT, btnRightAlignment, KEY_BUTTON_TEXT_ALIGN_RIGHT, btnRightAlignment.ToolTipText);

      ToolStripButton btnTopVAlignment = new NorraReltripButton(CoreLoc.Translated.StrTopAlignment, "TextVAlignTop", "");
      m_oToolStripButtons[ToolbarButtonEnu.TopVAlignment] = btnTopVAlignment;
      InitializeItem(CATEGORY_FONT, btnTopVAlignment, KEY_BUTTON_TEXT_VALIGN_TOP, btnTopVAlignment.ToolTipText);

      ToolStripButton btnMiddleVAlignment = new NorraReltripButton(CoreLoc.Translated.StrMiddleAlignment, "TextVAlignMiddle", "");
      m_oToolStripButtons[ToolbarButtonEnu.MiddleVAlignment] = btnMiddleVAlignment;
      InitializeItem(CATEGORY_FONT, btnMiddleVAlignment, KEY_BUTTON_TEXT_VALIGN_MIDDLE, btnMiddleVAlignment.ToolTipText);

      ToolStripButton btnBottomVAlignment = new NorraReltripButton(CoreLoc.Translated.StrBottomAlignment, "TextVAlignBottom", "");
      m_oToolStripButtons[ToolbarButtonEnu.BottomVAlignment] = btnBottomVAlignment;
      InitializeItem(CATEGORY_FONT, btnBottomVAlignment, KEY_BUTTON_TEXT_VALIGN_BOTTOM, btnBottomVAlignment.ToolTipText);

      ToolStripButton btnSuperscript = new NorraReltripButton(CoreLoc.Translated.StrSuperscript, "TextSuperscript", "");
      m_oToolStripButtons[ToolbarButtonEnu.Superscript] = btnSuperscript;
      InitializeItem(CATEGORY_FONT, btnSuperscript, KEY_BUTTON_SUPERSCRIPT, btnSuperscript.ToolTipText);

      ToolStripButton btnSubscript = new NorraReltripButton(CoreLoc.Translated.StrSubscript, "TextSubscript", "");
      m_oToolStripButtons[ToolbarButtonEnu.Subscript] = btnSubscript;
      InitializeItem(CATEGORY_FONT, btnSubscript, KEY_BUTTON_SUBSCRIPT, btnSubscript.ToolTipText);
    }

    /// <summary>
    /// Initializes the Markup toolbar.
    /// </summary>
    private void InitializeMarkup()
    {
      // Hyperlink
      InitializeItem(CATEGORY_MARKUP, "Markup.Hyperlink");

      //3D Model
      InitializeItem(CATEGORY_MARKUP, "Markup.3D");

      // The stamp button is kept in its own field rather than in a dictionary, and it is
      // registered with StrFlattenStamp as its name even though it is built with the ToolTipStamp
      // text.
      _buttonStamp = new NorraReltripDropDownButton(CoreLoc.Translated.ToolTipStamp, "Stamp", "");
      InitializeItem(CATEGORY_MARKUP, _buttonStamp, KEY_BUTTON_STAMP, CoreLoc.Translated.StrFlattenStamp);

      // Markup
      InitializeItem(CATEGORY_MARKUP, "Markup.FileAttachment");
      InitializeItem(CATEGORY_MARKUP, "Markup.ReviewText");
      InitializeItem(CATEGORY_MARKUP, "Markup.Underline");
      InitializeItem(CATEGORY_MARKUP, "Markup.Squiggly");
      InitializeItem(CATEGORY_MARKUP, "Markup.Strikethrough");
      InitializeItem(CATEGORY_MARKUP, "ControlPoint.AddMode");
      InitializeItem(CATEGORY_MARKUP, "ControlPoint.SubtractMode");
      InitializeItem(CATEGORY_MARKUP, "ControlPoint.ConvertMode");

      // From here on, most items pass a second string after the feature key; items without one use
      // the two-argument overload.
      InitializeItem(CATEGORY_MARKUP, "Markup.Line", "AddLine");
      InitializeItem(CATEGORY_MARKUP, "Markup.Arrow", "AddArrow");
      InitializeItem(CATEGORY_MARKUP, "Markup.Arc", "AddArc");
      InitializeItem(CATEGORY_MARKUP, "Markup.Polyline", "AddPolyLine");
      InitializeItem(CATEGORY_MARKUP, "Markup.Callout", "AddCallout");
      InitializeItem(CATEGORY_MARKUP, "Markup.Dimension", "AddLeaderLine");
      InitializeItem(CATEGORY_MARKUP, "Markup.Rectangle", "AddRectangle");
      InitializeItem(CATEGORY_MARKUP, "Markup.Ellipse", "AddCircle");
      InitializeItem(CATEGORY_MARKUP, "Markup.Polygon", "AddPolygon");
      InitializeItem(CATEGORY_MARKUP, "Markup.PolygonSketchToScale", "AddPolygonSketchToScale");
      InitializeItem(CATEGORY_MARKUP, "Markup.RectangleSketchToScale", "AddRectangleSketchToScale");
      InitializeItem(CATEGORY_MARKUP, "Markup.EllipseSketchToScale", "AddEllipseSketchToScale");
      InitializeItem(CATEGORY_MARKUP, "Markup.PolylineSketchToScale", "AddPolylineSketchToScale");
      InitializeItem(CATEGORY_MARKUP, "Markup.Cloud", "AddCloud");
      InitializeItem(CATEGORY_MARKUP, "Markup.Cloud9", "AddCloud9Callout");
      InitializeItem(CATEGORY_MARKUP, "Markup.Image");
      InitializeItem(CATEGORY_MARKUP, "Markup.ImageFromCamera", "AddImageFromCamera");
      InitializeItem(CATEGORY_MARKUP, "Markup.TextBox", "AddFreeText");
      InitializeItem(CATEGORY_MARKUP, "Markup.Typewriter");
      InitializeItem(CATEGORY_MARKUP, "Markup.Note");
      InitializeItem(CATEGORY_MARKUP, "Markup.Flag", "AddFlag");
      InitializeItem(CATEGORY_MARKUP, "Markup.Pen");
      InitializeItem(CATEGORY_MARKUP, "Markup.Highlight");
      InitializeItem(CATEGORY_MARKUP, "Eraser");
      InitializeItem(CATEGORY_MARKUP, "Markup.Hide");
      InitializeItem(CATEGORY_MARKUP, "CropImage");

      // The status drop-down is stored under ToolbarButtonEnu.Status, as the text color drop-down
      // is, so it can be looked up later.
      ToolStripDropDownButton btnStatus = new NorraReltripDropDownButton(CoreLoc.Translated.StrStatus, "Status", "");
      m_oToolStripDropDownButtons[ToolbarButtonEnu.Status] = btnStatus;
      InitializeItem(CATEGORY_MARKUP, btnStatus, KEY_DROP_DOWN_STATUS, CoreLoc.Translated.StrStatus);
    }

    /// <summary>
    /// Initializes the Measure toolbar.
    /// </summary>
    private void InitializeMeasure()
    {
      // Every measure item is registered by feature key string alone, and the strings must match
      // exactly; "Features.Measure3PointRadius" uses a different prefix from the others.
      InitializeItem(CATEGORY_MEASURE, "Measure.Tool");
      InitializeItem(CATEGORY_MEASURE, "Measure.Calibrate");
      InitializeItem(CATEGORY_MEASURE, "Measure.Angle");
      InitializeItem(CATEGORY_MEASURE, "Measure.Area");
      InitializeItem(CATEGORY_MEASURE, "Measure.Count");
      InitializeItem(CATEGORY_MEASURE, "Measure.Diameter");
      InitializeItem(CATEGORY_MEASURE, "Measure.Length");
      InitializeItem(CATEGORY_MEASURE, "Measure.Perimeter");
      InitializeItem(CATEGORY_MEASURE, "Measure.Polylength");
      InitializeItem(CATEGORY_MEASURE, "Measure.Radius");
      InitializeItem(CATEGORY_MEASURE, "Measure.CenterRadius");
      InitializeItem(CATEGORY_MEASURE, "Features.Measure3PointRadius");
      InitializeItem(CATEGORY_MEASURE, "Measure.Volume");
      InitializeItem(CATEGORY_MEASURE, "Measure.AreaCutout");
      InitializeItem(CATEGORY_MEASURE, "Measure.AreaEllipseCutout");
      InitializeItem(CATEGORY_MEASURE, "Measure.DynamicFill");
    }

    /// <summary>
    /// Formats the point for populating a ToolStripControl.
    /// Such as the MeasureScale or MeasureQuantity status bar controls or screen coordinate indicator.
    /// </summary>
    /// <param name="point">Screen coordinates to format.</param>
    /// <returns>The coordinates formatted as "(x, y)" with appropriate number separators.</returns>
    public static string FormatForToolStripControls(BBPointF point)
    {
      // The builder is created outside the try, so if any append throws, the error is reported and
      // the partial text is returned instead of an exception; for example, a failure after the
      // first append yields "(".
      StringBuilder pointText = new();

      try
      {
        pointText.Append('(');
        // "0.00" always gives two decimals, using the current culture's decimal mark. For example,
        // with en-US settings, (12.5, 3) becomes "(12.50, 3.00)".
        pointText.Append(point.X.ToString("0.00"));
        // The separator between X and Y is the application culture's number group separator
        // followed by a space, not a fixed comma.
        pointText.Append(System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberGroupSeparator);
        pointText.Append(' ');
        pointText.Append(point.Y.ToString("0.00"));
        pointText.Append(')');
      }
      catch (Exception exp)
      {
        PDFUtil.Report.Err(exp);
      }

      return pointText.ToString();
    }

    /// <summary>
    /// Initializes the Navigation toolbar.
    /// </summary>
    private void InitializeNavigation()
    {
      InitializeItem(CATEGORY_NAVIGATION, "View.NextView");
      InitializeItem(CATEGORY_NAVIGATION, "View.PageFirst");
      InitializeItem(CATEGORY_NAVIGATION, "View.PageLast");
      InitializeItem(CATEGORY_NAVIGATION, "View.PageNext");
      InitializeItem(CATEGORY_NAVIGATION, "View.PagePrevious");
      InitializeItem(CATEGORY_NAVIGATION, "View.PreviousView");

      // The page number box is a custom text box; focus, key-up and mouse-up handling are wired to
      // separate handlers.
      m_oTextBoxPage = new NorraReltripTextBox();
      m_oTextBoxPage.AutoSize = false;
      m_oTextBoxPage.Leave += m_oTextBoxPage_Leave;
      m_oTextBoxPage.Enter += m_oTextBoxPage_Enter;
      // Suppressing Return stops the key from being handled as input by the text box; KeyUp is
      // still subscribed on its own below.
      m_oTextBoxPage.KeyDown += delegate (object sender, KeyEventArgs e)
      {
        if (e.KeyCode == Keys.Return)
        {
          e.SuppressKeyPress = true;
        }
      };
      m_oTextBoxPage.KeyUp += m_oTextBoxPage_KeyUp;
      m_oTextBoxPage.MouseUp += m_oTextBoxPage_MouseUp;
      m_oTextBoxPage.BBTextBox.TextAlign = HorizontalAlignment.Center;

      // Starts the page box state at 0 before the box is registered.
      m_iPageBoxState = 0;

      InitializeItem(CATEGORY_NAVIGATION, m_oTextBoxPage, KEY_TEXT_BOX_PAGE, CoreLoc.Translated.StrPageNumber);

      _mouseCoordinatesLabel = new NorraReltripLabel();
      _mouseCoordinatesLabel.UseMenuFont = true;
      _mouseCoordinatesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      _mouseCoordinatesLabel.AutoSize = false;
      // The width is measured once from the text for (100, 100) in the label's font. Because
      // AutoSize is off, this fixed width stays the same as the coordinates change.
      _mouseCoordinatesLabel.Width = TextRenderer.MeasureText(FormatForToolStripControls(new BBPointF(100, 100)), _mouseCoordinatesLabel.Font).Width;
      // Shows the formatted origin until the first cursor update arrives.
      _mouseCoordinatesLabel.Text = FormatForToolStripControls(new BBPointF(0, 0));

      // Each coordinate change from the input manager re-formats the label text through the same
      // formatter used for sizing.
      _inputManager.OnCursorCoordinatesChanged += coordinates => _mouseCoordinatesLabel.Text = FormatForToolStripControls(coordinates);
      InitializeItem(CATEGORY_NAVIGATION, _mouseCoordinatesLabel, KEY_LABEL_CURSORCOORDINATES, CoreLoc.Translated.StrCursorCoordinates);

      _pageSizeLabel = new NorraReltripLabel();
      _pageSizeLabel.UseMenuFont = true;
      _pageSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // Adds 2 pixels to the top padding and keeps the other three sides as they were.
      _pageSizeLabel.Padding = new Padding(_pageSizeLabel.Padding.Left, _pageSizeLabel.Padding.Top + 2, _pageSizeLabel.Padding.Right, _pageSizeLabel.Padding.Bottom);
      InitializeItem(CATEGORY_NAVIGATION, _pageSizeLabel, KEY_LABEL_PAGESIZE, CoreLoc.Translated.StrPageSize);

      // The page scale button starts with a hint text that SetPageScaleMessage later replaces.
      _pageScaleButton = new NorraReltripButton(CoreLoc.Translated.StrSelectToChangePageScale, "", "");
      _pageScaleButton.CustomBackColor = Mirilix.Windows.UI.Themes.BBTheme.Theme.LightBrownColor;
      _pageScaleButton.TextAlign = ContentAlignment.MiddleCenter;
      _pageScaleButton.UseMenuFont = true;
      // The handler does nothing unless the active document is a Document. It runs the scale check
      // across all pages, and only if that returns true does it do a deep view refresh followed by
      // a display refresh. The analytics event is tracked whether or not the check returns true.
      _pageScaleButton.Click += async (sender, args) =>
      {
        if (Redline.Core.ActiveDocument is Document document)
        {
          if (await ScaleCheckerFactory.CreateAllPages(_inputManager).CheckScale(true, false))
          {
            ((IRefreshView)Redline.Core).DoViewRefresh(document, GraphicsUtil.RefreshFlags.Deep);
            Redline.Core.RefreshDisplay();
          }

          _analytics.EventTrack(AnalyticsCategory.QuantityTakeoffSetting, "SetScale.NavBar");
        }
      };
      InitializeItem(CATEGORY_NAVIGATION, _pageScaleButton, KEY_LABEL_PAGESCALE, CoreLoc.Translated.StrPageScale);
    }

    /// <summary>
    /// Updates the position of the Dark Mode Popover when Popover is visible and feature is DarkMode
    /// This function gets the DarkModeButton bounds and calls the PopoverViewModel to update its position.
    /// </summary>
    public void UpdateDarkModePopoverPosition()
    {
      // The popover is repositioned only when it is shown and its type is DarkMode, using the
      // current bounds of the dark mode button.
      if (PopoverIsDisplayed() && this.Popover.PopoverFeatureType == PopoverViewModel.PopoverType.DarkMode)
      {
        Rectangle buttonBounds = GetDarkModeButtonBounds();
        this.Popover.UpdatePopoverPosition(buttonBounds);
      }
    }

    /// <summary>
    /// Sets the message that appears in the Page Dimension StatusBar control.
    /// Pass as String.Empty to clear the message.
    /// </summary>
    /// <param name="pageSize">The page size</param>
    public void SetPageSizeMessage(string pageSize)
    {
      if (_pageSizeLabel is not null)
      {
        bool updatePosition = false;
        // The new text is compared before it is assigned, so the popover is repositioned only when
        // the text actually changes. Calling again with the same text only sets the label.
        if (_pageSizeLabel.Text != pageSize)
        {
          updatePosition = true;
        }

        // Passing String.Empty clears the label, and that still counts as a change if the label
        // had text.
        _pageSizeLabel.Text = pageSize;

        if (updatePosition)
        {
          UpdateDarkModePopoverPosition();
        }
      }
    }

    /// <summary>
    /// Sets the message that appears in the Page Scale StatusBar control.
    /// Pass as String.Empty to clear the message.
    /// </summary>
    /// <param name="pageScale">Page Scale</param>
    /// <param name="pIsTempScale">Is Temp Scale</param>
    public void SetPageScaleMessage(string pageScale, bool pIsTempScale)
    {
      if (_pageScaleButton is not null)
      {
        bool updatePosition = false;
        // As with the page size label, the old text is checked before assignment so that
        // repositioning happens only on a change.
        if (_pageScaleButton.Text != pageScale)
        {
          updatePosition = true;
        }
        _pageScaleButton.Text = pageScale;

        // The custom (light brown) background shows only while the scale is temporary; otherwise
        // the default background is used.
        _pageScaleButton.UseCustomBackColor = pIsTempScale ? true : false;

        // The button is enabled only when there is scale text and the Measure.Calibrate feature is
        // enabled. An empty or null string always disables it.
        if (!string.IsNullOrEmpty(pageScale) && Redline.Core.FeatureManager["Measure.Calibrate"].Enabled)
        {
          _pageScaleButton.Enabled = true;
        }
        else
        {
          _pageScaleButton.Enabled = false;
        }

        // When the button is hidden, the dark mode popover is closed instead of repositioned. A
        // visible button triggers repositioning only if its text changed.
        if (!_pageScaleButton.Visible)
        {
          ClosePopover(PopoverViewModel.PopoverType.DarkMode);
        }
        else
        {
          if (updatePosition)
          {
            UpdateDarkModePopoverPosition();
          }
        }
      }
    }

    /// <summary>
    /// Initializes the Order toolbar.
    /// </summary>
    private void InitializeOrder()
    {
      // Registers the four stacking-order commands by feature key alone.
      InitializeItem(CATEGORY_ORDER, "Markup.BringToFront");
      InitializeItem(CATEGORY_ORDER, "Markup.SendToBack");
      InitializeItem(CATEGORY_ORDER, "Markup.BringForward");
      InitializeItem(CATEGORY_ORDER, "Markup.SendBackward");
    }

    /// <summary>
    /// Initializes the Select toolbar.
    /// </summary>
    private void InitializeSelect()
    {
      // The first select item uses CATEGORY_SELECT as both its category and its feature key.
      InitializeItem(CATEGORY_SELECT, CATEGORY_SELECT);
      InitializeItem(CATEGORY_SELECT, "Edit.SelectText");
      InitializeItem(CATEGORY_SELECT, "Snapshot");
      InitializeItem(CATEGORY_SELECT, "Lasso");
      InitializeItem(CATEGORY_SELECT, "Press.EscapeKey");
    }

    /// <summary>
    /// Initializes the Sets toolbar.
    /// </summary>
    private void InitializeSets()
    {
      // Registers the set commands by feature key alone, in the order listed.
      InitializeItem(CATEGORY_SETS, "Set.New");
      InitializeItem(CATEGORY_SETS, "Set.Open");
      InitializeItem(CATEGORY_SETS, "Set.Modify");
      InitializeItem(CATEGORY_SETS, "Set.AddFiles");
      InitializeItem(CATEGORY_SETS, "Set.Close");
      InitializeItem(CATEGORY_SETS, "Set.Save");
      InitializeItem(CATEGORY_SETS, "Set.SaveAs");
      InitializeItem(CATEGORY_SETS, "Set.Print");
      InitializeItem(CATEGORY_SETS, "Set.Search");
    }
  }
}
