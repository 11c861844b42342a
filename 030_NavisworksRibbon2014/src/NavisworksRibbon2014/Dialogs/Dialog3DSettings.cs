/*
 * Lets the user view and edit the 3D export settings. Init copies a ThreeDSettings object into the
 * controls. The text box, radio button and page-size handlers keep the page width, height and
 * orientation consistent with each other. buttonOK_Click builds a new ThreeDSettings from the
 * controls, and SaveSettings persists m_oThreeDSettings, which after an OK click is the object
 * that click built. Page dimensions are held in inches in m_fWidth and m_fHeight and are shown in
 * inches or centimetres (factor 2.54) according to the application units. The shared
 * m_bDisableUpdates flag stops programmatic control changes from recomputing those dimensions.
 */
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.UI.DropDown;
using Mirilix.Windows.Utilities.UI.DropDown;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Framework;

namespace NavisworksRibbon2014.Dialogs
{
  /// <summary>
  /// This utility dialog provides a UI for changing the 3D settings
  /// </summary>
  public class Dialog3DSettings : DialogWinForms
  {
    /// <summary>
    /// Holds the settings the dialog works on. Init replaces it with the caller's object,
    /// buttonOK_Click replaces it with a freshly loaded and updated object, and SaveSettings writes
    /// whichever one is current.
    /// </summary>
    protected NavisworksRibbon2014.Settings.ThreeDSettings m_oThreeDSettings = new NavisworksRibbon2014.Settings.ThreeDSettings();

    /// <summary>
    /// Text that marks ISO format paper sizes in their names
    /// </summary>
    private const string ISO_INDICATOR = "ISO";

    /// <summary>
    /// Units the width and height boxes are shown in; every switch on it handles only Inches and
    /// Centimeters.
    /// </summary>
    private Mirilix.Types.Core.Enums.UnitsEnu m_eCurrentUnits;
    /// <summary>
    /// Decimal separator of the current culture, used to trim a trailing separator before
    /// float.Parse, which also parses with the current culture.
    /// </summary>
    private string m_sSeparator;
    /// <summary>
    /// Guard shared by the Leave and SelectedIndexChanged handlers; while true, they skip
    /// recomputing the page size, so controls can be rewritten in code without feeding back into
    /// m_fWidth and m_fHeight.
    /// </summary>
    private bool m_bDisableUpdates;
    /// <summary>
    /// Page width in inches whatever the display units; FormatWidthText only stores values from 1
    /// to 200.
    /// </summary>
    private float m_fWidth;
    private float m_fHeight;
    /// <summary>
    /// Orientation that m_fWidth and m_fHeight currently describe; the page-size handler compares
    /// it with the radio buttons to decide whether to swap the two values.
    /// </summary>
    private bool m_bLandscape;

    public Dialog3DSettings()
    {
      PreferenceCan.Initialize();
      InitializeComponent();
      // Attaches a colour drop-down to the background button; the chosen colour is read back later
      // from the button's BackColor in buttonOK_Click.
      ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, new ColorDropDownControl.ColorHandler(OnButtonBackColor));
    }

    /// <summary>
    /// Fills the controls from the given settings
    /// </summary>
    /// <param name="threeDSettings"></param>
    /// <returns>Always true</returns>
    public bool Init(NavisworksRibbon2014.Settings.ThreeDSettings threeDSettings)
    {
      m_oThreeDSettings = threeDSettings;
      // Units come from the application preferences, not from the settings object, so the same
      // stored inches are shown in whichever units are active.
      m_eCurrentUnits = DradeZa.APreferences.Keg.ApplicationUnits;
      m_sSeparator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

      switch (m_eCurrentUnits)
      {
        case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
          {
            labelUnits.Text = NavisworksRibbon.Properties.Resources.strInches;
            break;
          }
        case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
          {
            labelUnits.Text = NavisworksRibbon.Properties.Resources.strCM;
            break;
          }
      }

      int cur_index = 0;
      // Index 0 of comboBoxAddStandardViews means no standard views; this mapping must stay the
      // inverse of the one in buttonOK_Click.
      switch (threeDSettings.View3DAddType)
      {
        case DradeZa.PDFGraphics3D.View3DAddType.Top:
          {
            cur_index = 1;
            break;
          }
        case DradeZa.PDFGraphics3D.View3DAddType.Front:
          {
            cur_index = 2;
            break;
          }
        case DradeZa.PDFGraphics3D.View3DAddType.Side:
          {
            cur_index = 3;
            break;
          }
        case DradeZa.PDFGraphics3D.View3DAddType.Back:
          {
            cur_index = 4;
            break;
          }
        case DradeZa.PDFGraphics3D.View3DAddType.All:
          {
            cur_index = 5;
            break;
          }
        default:
          {
            cur_index = 0;
            break;
          }
      }
      comboBoxAddStandardViews.SelectedIndex = cur_index;
      // Background Color
      buttonBackgroundColor.BackColor = System.Drawing.Color.FromArgb(threeDSettings.Background.ToArgb());

      // Lighting
      comboBoxDefaultLighting.SelectedIndex = (int)threeDSettings.Lighting;

      // Rendering
      cur_index = 0;
      // The 15 combo entries map one to one onto these render modes in this order; buttonOK_Click
      // holds the reverse mapping, so a reordered list must be changed in both places.
      switch (threeDSettings.RenderMode)
      {
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe:
          {
            cur_index = 0;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.HiddenWireframe:
          {
            cur_index = 1;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Shaded:
          {
            cur_index = 2;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdges:
          {
            cur_index = 3;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedHoFEdges:
          {
            cur_index = 4;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdges:
          {
            cur_index = 5;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesFaceColor:
          {
            cur_index = 6;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesFaceLines:
          {
            cur_index = 7;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesFacesLinesMaterial:
          {
            cur_index = 8;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesMaterial:
          {
            cur_index = 9;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesLines:
          {
            cur_index = 10;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesLinesMaterial:
          {
            cur_index = 11;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesMaterialLines:
          {
            cur_index = 12;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesMaterialLinesOff:
          {
            cur_index = 13;
            break;
          }
        case DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesMaterial:
          {
            cur_index = 14;
            break;
          }
        default:
          {
            cur_index = 0;
            break;
          }
      }
      comboBoxDefaultRenderingMode.SelectedIndex = cur_index;

      // Page settings
      m_bDisableUpdates = true;
      // The flag was raised just above, so the CheckedChanged event raised by setting the radio
      // buttons reaches comboBoxPageSize_SelectedIndexChanged and returns without recomputing the
      // size.
      m_bLandscape = threeDSettings.Landscape;
      radioButtonLandscape.Checked = threeDSettings.Landscape;
      radioButtonPortrait.Checked = !threeDSettings.Landscape;
      m_fWidth = threeDSettings.Width;
      m_fHeight = threeDSettings.Height;
      textBoxWidth.Text = threeDSettings.Width.ToString();
      textBoxHeight.Text = threeDSettings.Height.ToString();
      // SetWidthText and SetHeightText reformat the boxes in display units, for example 8.5 inches
      // shown as 21.59 in centimetres, but both end by clearing m_bDisableUpdates.
      SetWidthText();
      SetHeightText();
      // The flag is raised again because the two calls above cleared it; without this, the events
      // fired while RefreshComboBox clears and refills the list would overwrite the width and
      // height just loaded.
      m_bDisableUpdates = true;
      RefreshComboBox();
      m_bDisableUpdates = false;

      // Page size combo box
      cur_index = 0;
      // With updates enabled again, selecting a matching entry runs
      // comboBoxPageSize_SelectedIndexChanged, which locks the boxes for a standard size. If
      // nothing matches, the selection RefreshComboBox made stays.
      foreach (DradeZa.PageSizeItem item in comboBoxPageSize.Items)
      {
        // A size matches when both sides are within 0.1 inch. The second test tries the other
        // orientation, so stored 11 x 8.5 matches an 8.5 x 11 entry. The custom entry at index 0
        // is tested too and matches when the settings equal the default page size.
        float wdiff = Math.Abs(item.Width - threeDSettings.Width);
        float hdiff = Math.Abs(item.Height - threeDSettings.Height);
        if (wdiff < 0.1f && hdiff < 0.1f)
        {
          comboBoxPageSize.SelectedIndex = cur_index;
          break;
        }
        wdiff = Math.Abs(item.Width - threeDSettings.Height);
        hdiff = Math.Abs(item.Height - threeDSettings.Width);
        if (wdiff < 0.1f && hdiff < 0.1f)
        {
          comboBoxPageSize.SelectedIndex = cur_index;
          break;
        }
        cur_index++;
      }

      //Settings
      checkBoxOpenInViewer.Checked = threeDSettings.ShowInViewer;
      checkBoxExportProperties.Checked = threeDSettings.ExportProperties;
      checkBoxExcludeATTDEF.Checked = threeDSettings.ExcludeATTDEF;

      return true;
    }

    /// <summary>
    /// Refreshes the combo box with the printer's page sizes
    /// </summary>
    private void RefreshComboBox()
    {
      // Page sizes are read from the printer named by the brand, so the list depends on that
      // printer's paper sizes.
      System.Drawing.Printing.PrinterSettings ps = new System.Drawing.Printing.PrinterSettings();
      ps.PrinterName = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().PrinterName;

      string templateName = DradeZa.APreferences.Keg.DefaultTemplateName;

      comboBoxPageSize.Items.Clear();
      // Index 0 is always the custom entry; the page-size handler treats only this index as
      // editable.
      comboBoxPageSize.Items.Add(new DradeZa.PageSizeItem("<" + NavisworksRibbon.Properties.Resources.strCustom + ">", DradeZa.APreferences.Keg.DefaultPageWidth, DradeZa.APreferences.Keg.DefaultPageHeight));

      List<DradeZa.PageSizeItem> standardSizes = new List<DradeZa.PageSizeItem>();
      foreach (System.Drawing.Printing.PaperSize ps2 in ps.PaperSizes)
      {
        standardSizes.Add(new DradeZa.PageSizeItem(ps2));
      }
      // Sorting depends on PageSizeItem's own comparison; the sorted list is added after the
      // custom entry.
      standardSizes.Sort();
      for (int i = 0; i < standardSizes.Count; i++)
      {
        DradeZa.PageSizeItem psi = standardSizes[i];
        comboBoxPageSize.Items.Add(psi);
      }
      comboBoxPageSize.SelectedIndex = 0;

      // When a default template name is set, assigning Text to this drop-down list selects the
      // entry whose text matches it.
      if (!string.IsNullOrEmpty(templateName))
      {
        comboBoxPageSize.Text = templateName;
      }
    }

    /// <summary>
    /// Leave is ignored while updates are disabled, so focus changes during programmatic updates do
    /// not reparse the box.
    /// </summary>
    private void textBoxWidth_Leave(object sender, EventArgs e)
    {
      if (!m_bDisableUpdates)
        FormatWidthText();
    }
    /// <summary>
    /// The Enter key reformats without checking m_bDisableUpdates.
    /// </summary>
    private void textBoxWidth_OnEnterKey(Mirilix.Core.Utilities.UI.TextBoxEnterKey pTextBox)
    {
      FormatWidthText();
    }

    /// <summary>
    /// This function updates the visible text of the Width text box.
    /// </summary>
    private void FormatWidthText()
    {
      // Condition out end separators
      if (textBoxWidth.Text.EndsWith(m_sSeparator))
      {
        // For example, with "." as separator, "12." becomes "12" before parsing.
        textBoxWidth.Text = textBoxWidth.Text.Substring(0, textBoxWidth.Text.Length - m_sSeparator.Length); //Trim trailing separator because it breaks the parse
      }

      // Any failure leaves the previous width: empty text, a parse exception swallowed below, or a
      // value outside 1 to 200 inches all end with the box reset to m_fWidth.
      float temp = m_fWidth; // only copy to save if the value is valid
      try
      {
        if (textBoxWidth.Text.Length > 0)
        {
          temp = float.Parse(textBoxWidth.Text);
          switch (m_eCurrentUnits)
          {
            case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
              break;
            case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
              // Centimetre input is converted to inches before the range check, so the accepted
              // range is 2.54 to 508 cm; for example 600 cm is 236.2 inches and is rejected.
              temp = temp / 2.54f;
              break;
          }
          if (temp <= 200 && temp >= 1)
            m_fWidth = temp;
        }
      }
      catch
      {
      }

      // Reset text box using our saved value of width
      SetWidthText();
    }

    private void SetWidthText()
    {
      // The flag is raised while the text is rewritten and is always cleared at the end, even if a
      // caller had raised it before, so callers that need it kept raised must set it again.
      m_bDisableUpdates = true;
      switch (m_eCurrentUnits)
      {
        case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
          textBoxWidth.Text = m_fWidth.ToString();
          break;
        case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
          // Inches are shown multiplied by 2.54, for example 8.27 inches as 21.0058 cm.
          textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
          break;
      }
      m_bDisableUpdates = false;
    }

    private void textBoxHeight_Leave(object sender, EventArgs e)
    {
      if (!m_bDisableUpdates)
        FormatHeightText();
    }
    private void textBoxHeight_OnEnterKey(Mirilix.Core.Utilities.UI.TextBoxEnterKey pTextBox)
    {
      FormatHeightText();
    }

    /// <summary>
    /// This function updates the visible text of the Height text box.
    /// </summary>
    private void FormatHeightText()
    {
      // Condition out end separators
      if (textBoxHeight.Text.EndsWith(m_sSeparator))
      {
        textBoxHeight.Text = textBoxHeight.Text.Substring(0, textBoxHeight.Text.Length - m_sSeparator.Length); //Trim trailing separator because it breaks the parse
      }
      // Same rules as FormatWidthText: only a parsed value from 1 to 200 inches replaces
      // m_fHeight; otherwise the box shows the previous height.
      float temp = m_fHeight; // only copy to save if the value is valid
      try
      {
        if (textBoxHeight.Text.Length > 0)
        {
          temp = float.Parse(textBoxHeight.Text);
          switch (m_eCurrentUnits)
          {
            case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
              break;
            case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
              temp = temp / 2.54f;
              break;
          }
          if (temp <= 200 && temp >= 1)
            m_fHeight = temp;
        }
      }
      catch
      {
      }

      // Reset text box using our saved value of height
      SetHeightText();
    }

    /// <summary>
    /// Mirrors SetWidthText, including clearing m_bDisableUpdates when it finishes.
    /// </summary>
    private void SetHeightText()
    {
      m_bDisableUpdates = true;
      switch (m_eCurrentUnits)
      {
        case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
          textBoxHeight.Text = m_fHeight.ToString();
          break;
        case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
          textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
          break;
      }
      m_bDisableUpdates = false;
    }

    /// <summary>
    /// Recomputes m_fWidth, m_fHeight and m_bLandscape from the selected entry and the orientation
    /// radio buttons. It also runs from radioButtonPortrait_CheckedChanged. The flag blocks nested
    /// runs and Leave handlers while the boxes are rewritten.
    /// </summary>
    private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!m_bDisableUpdates)
      {
        m_bDisableUpdates = true;
        // Only the custom entry at index 0 lets the user type a size; standard sizes lock both
        // boxes.
        if (comboBoxPageSize.SelectedIndex == 0)
        {
          textBoxHeight.Enabled = true;
          textBoxWidth.Enabled = true;
        }
        else
        {
          textBoxHeight.Enabled = false;
          textBoxWidth.Enabled = false;
        }
        DradeZa.PageSizeItem selected = comboBoxPageSize.SelectedItem as DradeZa.PageSizeItem;
        // Template entries also lock the orientation.
        radioButtonLandscape.Enabled = !selected.IsTemplate;
        radioButtonPortrait.Enabled = !selected.IsTemplate;
        if (radioButtonPortrait.Checked)
        {
          // For a typed custom size, the values in the boxes are kept, not the list entry's size.
          if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
          {
            // User may have entered their own value - don't override it with standard paper size.
            // Swap h/w if new orientation doesn't match the page.
            if (m_bLandscape)
            {
              // The displayed box values are read back into the width and height fields, swapped
              // when the orientation flips, and converted from centimetres below.
              float.TryParse(textBoxHeight.Text, out m_fWidth);
              // If the stored size described landscape and portrait is now checked, the box values
              // are swapped. A box that fails TryParse sets its field to 0.
              float.TryParse(textBoxWidth.Text, out m_fHeight);
            }
            else
            {
              float.TryParse(textBoxHeight.Text, out m_fHeight);
              float.TryParse(textBoxWidth.Text, out m_fWidth);
            }

            if (m_eCurrentUnits == Mirilix.Types.Core.Enums.UnitsEnu.Centimeters)
            {
              // Box values are in display units, so centimetres are turned back into inches; for
              // example 29.7 cm becomes 11.69 inches.
              m_fWidth = m_fWidth / 2.54f;
              m_fHeight = m_fHeight / 2.54f;
            }
          }
          else
          {
            // A standard size keeps the entry's width and height as they are for portrait; the
            // landscape branch below swaps them.
            m_fHeight = selected.Height;
            m_fWidth = selected.Width;

            // If it's an ISO format we round to the nearest millimeter, which is the real ISO size.
            ProcessRoundPageSize(((object)selected).ToString().Contains(ISO_INDICATOR));
          }
          // Records the orientation the fields now describe, for the swap test on the next call.
          m_bLandscape = false;
        }
        else
        {
          if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
          {
            // User may have entered their own value - don't override it with standard paper size.
            // Swap h/w if new orientation doesn't match the page.
            if (!m_bLandscape)
            {
              float.TryParse(textBoxHeight.Text, out m_fWidth);
              float.TryParse(textBoxWidth.Text, out m_fHeight);
            }
            else
            {
              float.TryParse(textBoxHeight.Text, out m_fHeight);
              float.TryParse(textBoxWidth.Text, out m_fWidth);
            }

            if (m_eCurrentUnits == Mirilix.Types.Core.Enums.UnitsEnu.Centimeters)
            {
              m_fWidth = m_fWidth / 2.54f;
              m_fHeight = m_fHeight / 2.54f;
            }
          }
          else
          {
            // Landscape uses the entry's dimensions swapped, for example an 8.5 x 11 entry gives
            // width 11 and height 8.5.
            m_fHeight = selected.Width;
            m_fWidth = selected.Height;

            // If it's an ISO format we round to the nearest millimeter, which is the real ISO size.
            ProcessRoundPageSize(((object)selected).ToString().Contains(ISO_INDICATOR));
          }
          m_bLandscape = true;
        }
        // The boxes are refreshed from the fields, so they always show the result in display
        // units.
        SetWidthText();
        SetHeightText();
        m_bDisableUpdates = false;
      }
    }

    /// <summary>
    /// For an ISO entry, both fields are snapped to whole millimetres: 8.27 inches times 25.4 gives
    /// 210.058, which rounds to 210 mm, stored back as 8.2677 inches. Other entries are left as
    /// they are.
    /// </summary>
    private void ProcessRoundPageSize(bool pIsIso)
    {
      if (pIsIso)
      {
        int mmWidth = (int)Math.Round(m_fWidth * 25.4f);
        m_fWidth = mmWidth / 25.4f;
        int mmHeight = (int)Math.Round(m_fHeight * 25.4f);
        m_fHeight = mmHeight / 25.4f;
      }
    }

    private void OnButtonBackColor(System.Drawing.Color pColor)
    {
      //No functionality
    }

    /// <summary>
    /// Only portrait is wired, but both radio buttons share groupBoxAdd3DContent, so checking
    /// landscape unchecks portrait and raises this event as well.
    /// </summary>
    private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
    {
      comboBoxPageSize_SelectedIndexChanged(sender, e);
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // The null-conditional calls skip tracking when no worker or analytics object is available.
      Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(Mirilix.Core.Analytics.AnalyticsCategory.Export3D, "Save3DSettings");
      try
      {
        // DialogResult.None keeps the form open so the user can fill in the empty box.
        if (string.IsNullOrEmpty(textBoxWidth.Text) || string.IsNullOrEmpty(textBoxHeight.Text))
        {
          this.DialogResult = DialogResult.None;
          return;//Do not continue processing
        }

        // Save custom values
        float width = float.Parse(textBoxWidth.Text);
        // Width and height are parsed again from the boxes here rather than taken from m_fWidth
        // and m_fHeight, then converted to inches.
        float height = float.Parse(textBoxHeight.Text);
        switch (m_eCurrentUnits)
        {
          case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
            break;
          case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
            width = width / 2.54f;
            height = height / 2.54f;
            break;
        }
        bool didChange = false;
        try
        {
          // Rendering mode
          DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe;
          // Inverse of the mapping in Init; an index outside 0 to 14 leaves Wireframe.
          switch (comboBoxDefaultRenderingMode.SelectedIndex)
          {
            case 0:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe; break;
            case 1:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.HiddenWireframe; break;
            case 2:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.Shaded; break;
            case 3:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdges; break;
            case 4:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedHoFEdges; break;
            case 5:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdges; break;
            case 6:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesFaceColor; break;
            case 7:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesFaceLines; break;
            case 8:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesFacesLinesMaterial; break;
            case 9:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesMaterial; break;
            case 10:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesLines; break;
            case 11:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesLinesMaterial; break;
            case 12:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesMaterialLines; break;
            case 13:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesHiddenEdgesMaterialLinesOff; break;
            case 14:
              rendermode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.eShadedWEdgesMaterial; break;
          }

          // Add standard views
          DradeZa.PDFGraphics3D.View3DAddType viewType = DradeZa.PDFGraphics3D.View3DAddType.None;
          // Index 0 or any unlisted index leaves None.
          switch (comboBoxAddStandardViews.SelectedIndex)
          {
            case 1:
              viewType = DradeZa.PDFGraphics3D.View3DAddType.Top;
              break;
            case 2:
              viewType = DradeZa.PDFGraphics3D.View3DAddType.Front;
              break;
            case 3:
              viewType = DradeZa.PDFGraphics3D.View3DAddType.Side;
              break;
            case 4:
              viewType = DradeZa.PDFGraphics3D.View3DAddType.Back;
              break;
            case 5:
              viewType = DradeZa.PDFGraphics3D.View3DAddType.All;
              break;
          }

          // Once set, the finally block below does not change DialogResult; an exception before
          // this line makes it Cancel.
          didChange = true;
          NavisworksRibbon2014.Settings.ThreeDSettings threeDSettings = new NavisworksRibbon2014.Settings.ThreeDSettings();
          // The object is loaded from storage and then overwritten field by field, so stored
          // fields the dialog does not show keep their saved values.
          threeDSettings.Load();
          threeDSettings.Width = width;
          threeDSettings.Height = height;
          threeDSettings.RenderMode = rendermode;
          threeDSettings.View3DAddType = viewType;
          threeDSettings.Background = Mirilix.Core.Graphics.BBColor.FromArgb(buttonBackgroundColor.BackColor.ToArgb());
          // The lighting index is cast straight to the enum, so the 12 combo entries must stay in
          // enum order.
          threeDSettings.Lighting = (DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum)((byte)comboBoxDefaultLighting.SelectedIndex);
          threeDSettings.Landscape = this.radioButtonLandscape.Checked;
          threeDSettings.ShowInViewer = checkBoxOpenInViewer.Checked;
          threeDSettings.ExportProperties = checkBoxExportProperties.Checked;
          threeDSettings.ExcludeATTDEF = checkBoxExcludeATTDEF.Checked;
          // This replaces the object passed to Init instead of changing it, so the caller must
          // read or save it through this dialog, for example with SaveSettings.
          m_oThreeDSettings = threeDSettings;
        }
        finally
        {
          if (!didChange)
          {
            this.DialogResult = DialogResult.Cancel;
          }
        }
      }
      catch
      {
      }
    }


    /// <summary>
    /// Persists only the current m_oThreeDSettings; without an OK click that is still the object
    /// passed to Init.
    /// </summary>
    public void SaveSettings()
    {
      m_oThreeDSettings.Save();
    }

    /// <summary>
    /// Enables or disables the 3D content and view controls
    /// </summary>
    protected void Enable3DContent(bool enable)
    {
      // Toggles whole group boxes, so every control inside each group follows the same state.
      groupBoxAdd3DContent.Enabled = enable;
      groupBoxViews.Enabled = enable;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The container is disposed only during an explicit Dispose call, and only when it was
      // created.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog3DSettings));
      this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
      this.labelAddViews = new System.Windows.Forms.Label();
      this.labelUnits = new System.Windows.Forms.Label();
      this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
      this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
      this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
      this.textBoxHeight = new Mirilix.Core.Utilities.UI.TextBoxEnterKey();
      this.textBoxWidth = new Mirilix.Core.Utilities.UI.TextBoxEnterKey();
      this.labelHeight = new System.Windows.Forms.Label();
      this.labelWidth = new System.Windows.Forms.Label();
      this.comboBoxAddStandardViews = new System.Windows.Forms.ComboBox();
      this.labelPageSize = new System.Windows.Forms.Label();
      this.groupBoxViews = new System.Windows.Forms.GroupBox();
      this.comboBoxDefaultRenderingMode = new System.Windows.Forms.ComboBox();
      this.labelDefaultRenderingMode = new System.Windows.Forms.Label();
      this.comboBoxDefaultLighting = new System.Windows.Forms.ComboBox();
      this.labelDefaultLighting = new System.Windows.Forms.Label();
      this.buttonBackgroundColor = new System.Windows.Forms.Button();
      this.labelDefaultBackgroundColor = new System.Windows.Forms.Label();
      this.groupBoxSettings = new System.Windows.Forms.GroupBox();
      this.checkBoxExcludeATTDEF = new System.Windows.Forms.CheckBox();
      this.checkBoxExportProperties = new System.Windows.Forms.CheckBox();
      this.checkBoxOpenInViewer = new System.Windows.Forms.CheckBox();
      this.groupBoxAdd3DContent.SuspendLayout();
      this.groupBoxViews.SuspendLayout();
      this.groupBoxSettings.SuspendLayout();
      this.SuspendLayout();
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
      // groupBoxAdd3DContent
      // 
      resources.ApplyResources(this.groupBoxAdd3DContent, "groupBoxAdd3DContent");
      this.groupBoxAdd3DContent.Controls.Add(this.labelAddViews);
      this.groupBoxAdd3DContent.Controls.Add(this.labelUnits);
      this.groupBoxAdd3DContent.Controls.Add(this.radioButtonLandscape);
      this.groupBoxAdd3DContent.Controls.Add(this.radioButtonPortrait);
      this.groupBoxAdd3DContent.Controls.Add(this.comboBoxPageSize);
      this.groupBoxAdd3DContent.Controls.Add(this.textBoxHeight);
      this.groupBoxAdd3DContent.Controls.Add(this.textBoxWidth);
      this.groupBoxAdd3DContent.Controls.Add(this.labelHeight);
      this.groupBoxAdd3DContent.Controls.Add(this.labelWidth);
      this.groupBoxAdd3DContent.Controls.Add(this.comboBoxAddStandardViews);
      this.groupBoxAdd3DContent.Controls.Add(this.labelPageSize);
      this.groupBoxAdd3DContent.Name = "groupBoxAdd3DContent";
      this.groupBoxAdd3DContent.TabStop = false;
      // 
      // labelAddViews
      // 
      resources.ApplyResources(this.labelAddViews, "labelAddViews");
      this.labelAddViews.Name = "labelAddViews";
      // 
      // labelUnits
      // 
      resources.ApplyResources(this.labelUnits, "labelUnits");
      this.labelUnits.Name = "labelUnits";
      // 
      // radioButtonLandscape
      // 
      resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
      this.radioButtonLandscape.Name = "radioButtonLandscape";
      this.radioButtonLandscape.TabStop = true;
      this.radioButtonLandscape.UseVisualStyleBackColor = true;
      // 
      // radioButtonPortrait
      // 
      resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
      this.radioButtonPortrait.Name = "radioButtonPortrait";
      this.radioButtonPortrait.TabStop = true;
      this.radioButtonPortrait.UseVisualStyleBackColor = true;
      this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.radioButtonPortrait_CheckedChanged);
      // 
      // comboBoxPageSize
      // 
      this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPageSize.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
      this.comboBoxPageSize.Name = "comboBoxPageSize";
      this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
      // 
      // textBoxHeight
      // 
      resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
      this.textBoxHeight.Name = "textBoxHeight";
      this.textBoxHeight.OnEnterKey += new Mirilix.Core.Utilities.UI.TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
      this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
      // 
      // textBoxWidth
      // 
      resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
      this.textBoxWidth.Name = "textBoxWidth";
      this.textBoxWidth.OnEnterKey += new Mirilix.Core.Utilities.UI.TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
      this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
      // 
      // labelHeight
      // 
      resources.ApplyResources(this.labelHeight, "labelHeight");
      this.labelHeight.Name = "labelHeight";
      // 
      // labelWidth
      // 
      resources.ApplyResources(this.labelWidth, "labelWidth");
      this.labelWidth.Name = "labelWidth";
      // 
      // comboBoxAddStandardViews
      // 
      this.comboBoxAddStandardViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxAddStandardViews.FormattingEnabled = true;
      this.comboBoxAddStandardViews.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddStandardViews.Items"),
            resources.GetString("comboBoxAddStandardViews.Items1"),
            resources.GetString("comboBoxAddStandardViews.Items2"),
            resources.GetString("comboBoxAddStandardViews.Items3"),
            resources.GetString("comboBoxAddStandardViews.Items4"),
            resources.GetString("comboBoxAddStandardViews.Items5")});
      resources.ApplyResources(this.comboBoxAddStandardViews, "comboBoxAddStandardViews");
      this.comboBoxAddStandardViews.Name = "comboBoxAddStandardViews";
      // 
      // labelPageSize
      // 
      resources.ApplyResources(this.labelPageSize, "labelPageSize");
      this.labelPageSize.Name = "labelPageSize";
      // 
      // groupBoxViews
      // 
      resources.ApplyResources(this.groupBoxViews, "groupBoxViews");
      this.groupBoxViews.Controls.Add(this.comboBoxDefaultRenderingMode);
      this.groupBoxViews.Controls.Add(this.labelDefaultRenderingMode);
      this.groupBoxViews.Controls.Add(this.comboBoxDefaultLighting);
      this.groupBoxViews.Controls.Add(this.labelDefaultLighting);
      this.groupBoxViews.Controls.Add(this.buttonBackgroundColor);
      this.groupBoxViews.Controls.Add(this.labelDefaultBackgroundColor);
      this.groupBoxViews.Name = "groupBoxViews";
      this.groupBoxViews.TabStop = false;
      // 
      // comboBoxDefaultRenderingMode
      // 
      this.comboBoxDefaultRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDefaultRenderingMode.DropDownWidth = 220;
      this.comboBoxDefaultRenderingMode.FormattingEnabled = true;
      this.comboBoxDefaultRenderingMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultRenderingMode.Items"),
            resources.GetString("comboBoxDefaultRenderingMode.Items1"),
            resources.GetString("comboBoxDefaultRenderingMode.Items2"),
            resources.GetString("comboBoxDefaultRenderingMode.Items3"),
            resources.GetString("comboBoxDefaultRenderingMode.Items4"),
            resources.GetString("comboBoxDefaultRenderingMode.Items5"),
            resources.GetString("comboBoxDefaultRenderingMode.Items6"),
            resources.GetString("comboBoxDefaultRenderingMode.Items7"),
            resources.GetString("comboBoxDefaultRenderingMode.Items8"),
            resources.GetString("comboBoxDefaultRenderingMode.Items9"),
            resources.GetString("comboBoxDefaultRenderingMode.Items10"),
            resources.GetString("comboBoxDefaultRenderingMode.Items11"),
            resources.GetString("comboBoxDefaultRenderingMode.Items12"),
            resources.GetString("comboBoxDefaultRenderingMode.Items13"),
            resources.GetString("comboBoxDefaultRenderingMode.Items14")});
      resources.ApplyResources(this.comboBoxDefaultRenderingMode, "comboBoxDefaultRenderingMode");
      this.comboBoxDefaultRenderingMode.Name = "comboBoxDefaultRenderingMode";
      // 
      // labelDefaultRenderingMode
      // 
      resources.ApplyResources(this.labelDefaultRenderingMode, "labelDefaultRenderingMode");
      this.labelDefaultRenderingMode.Name = "labelDefaultRenderingMode";
      // 
      // comboBoxDefaultLighting
      // 
      this.comboBoxDefaultLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDefaultLighting.FormattingEnabled = true;
      this.comboBoxDefaultLighting.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultLighting.Items"),
            resources.GetString("comboBoxDefaultLighting.Items1"),
            resources.GetString("comboBoxDefaultLighting.Items2"),
            resources.GetString("comboBoxDefaultLighting.Items3"),
            resources.GetString("comboBoxDefaultLighting.Items4"),
            resources.GetString("comboBoxDefaultLighting.Items5"),
            resources.GetString("comboBoxDefaultLighting.Items6"),
            resources.GetString("comboBoxDefaultLighting.Items7"),
            resources.GetString("comboBoxDefaultLighting.Items8"),
            resources.GetString("comboBoxDefaultLighting.Items9"),
            resources.GetString("comboBoxDefaultLighting.Items10"),
            resources.GetString("comboBoxDefaultLighting.Items11")});
      resources.ApplyResources(this.comboBoxDefaultLighting, "comboBoxDefaultLighting");
      this.comboBoxDefaultLighting.Name = "comboBoxDefaultLighting";
      // 
      // labelDefaultLighting
      // 
      resources.ApplyResources(this.labelDefaultLighting, "labelDefaultLighting");
      this.labelDefaultLighting.Name = "labelDefaultLighting";
      // 
      // buttonBackgroundColor
      // 
      this.buttonBackgroundColor.BackColor = System.Drawing.Color.Black;
      resources.ApplyResources(this.buttonBackgroundColor, "buttonBackgroundColor");
      this.buttonBackgroundColor.Name = "buttonBackgroundColor";
      this.buttonBackgroundColor.UseVisualStyleBackColor = false;
      // 
      // labelDefaultBackgroundColor
      // 
      resources.ApplyResources(this.labelDefaultBackgroundColor, "labelDefaultBackgroundColor");
      this.labelDefaultBackgroundColor.Name = "labelDefaultBackgroundColor";
      // 
      // groupBoxSettings
      // 
      resources.ApplyResources(this.groupBoxSettings, "groupBoxSettings");
      this.groupBoxSettings.Controls.Add(this.checkBoxExcludeATTDEF);
      this.groupBoxSettings.Controls.Add(this.checkBoxExportProperties);
      this.groupBoxSettings.Controls.Add(this.checkBoxOpenInViewer);
      this.groupBoxSettings.Name = "groupBoxSettings";
      this.groupBoxSettings.TabStop = false;
      // 
      // checkBoxExcludeATTDEF
      // 
      resources.ApplyResources(this.checkBoxExcludeATTDEF, "checkBoxExcludeATTDEF");
      this.checkBoxExcludeATTDEF.Checked = true;
      this.checkBoxExcludeATTDEF.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxExcludeATTDEF.Name = "checkBoxExcludeATTDEF";
      this.checkBoxExcludeATTDEF.UseVisualStyleBackColor = true;
      // 
      // checkBoxExportProperties
      // 
      resources.ApplyResources(this.checkBoxExportProperties, "checkBoxExportProperties");
      this.checkBoxExportProperties.Checked = true;
      this.checkBoxExportProperties.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxExportProperties.Name = "checkBoxExportProperties";
      this.checkBoxExportProperties.UseVisualStyleBackColor = true;
      // 
      // checkBoxOpenInViewer
      // 
      resources.ApplyResources(this.checkBoxOpenInViewer, "checkBoxOpenInViewer");
      this.checkBoxOpenInViewer.Checked = true;
      this.checkBoxOpenInViewer.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxOpenInViewer.Name = "checkBoxOpenInViewer";
      this.checkBoxOpenInViewer.UseVisualStyleBackColor = true;
      // 
      // Dialog3DSettings
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.groupBoxAdd3DContent);
      this.Controls.Add(this.groupBoxViews);
      this.Controls.Add(this.groupBoxSettings);
      this.Name = "Dialog3DSettings";
      this.Controls.SetChildIndex(this.groupBoxSettings, 0);
      this.Controls.SetChildIndex(this.groupBoxViews, 0);
      this.Controls.SetChildIndex(this.groupBoxAdd3DContent, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.groupBoxAdd3DContent.ResumeLayout(false);
      this.groupBoxAdd3DContent.PerformLayout();
      this.groupBoxViews.ResumeLayout(false);
      this.groupBoxSettings.ResumeLayout(false);
      this.groupBoxSettings.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxAdd3DContent;
    private System.Windows.Forms.GroupBox groupBoxViews;
    private System.Windows.Forms.ComboBox comboBoxDefaultRenderingMode;
    private System.Windows.Forms.Label labelDefaultRenderingMode;
    private System.Windows.Forms.ComboBox comboBoxDefaultLighting;
    private System.Windows.Forms.Label labelDefaultLighting;
    private System.Windows.Forms.Button buttonBackgroundColor;
    private System.Windows.Forms.Label labelDefaultBackgroundColor;
    private System.Windows.Forms.ComboBox comboBoxAddStandardViews;
    private System.Windows.Forms.Label labelUnits;
    private System.Windows.Forms.RadioButton radioButtonLandscape;
    private System.Windows.Forms.RadioButton radioButtonPortrait;
    private System.Windows.Forms.ComboBox comboBoxPageSize;
    private Mirilix.Core.Utilities.UI.TextBoxEnterKey textBoxHeight;
    private Mirilix.Core.Utilities.UI.TextBoxEnterKey textBoxWidth;
    private System.Windows.Forms.Label labelHeight;
    private System.Windows.Forms.Label labelWidth;
    private System.Windows.Forms.Label labelPageSize;
    private System.Windows.Forms.Label labelAddViews;
    private System.Windows.Forms.GroupBox groupBoxSettings;
    private System.Windows.Forms.CheckBox checkBoxOpenInViewer;
    private System.Windows.Forms.CheckBox checkBoxExportProperties;
    private System.Windows.Forms.CheckBox checkBoxExcludeATTDEF;
  }
}
