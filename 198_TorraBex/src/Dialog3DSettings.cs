/*
 * Edits a set of 3D export settings in a modal dialog: Init copies a settings object into the
 * controls, the page-size, orientation and width/height controls keep an inch-based size in step
 * with each other, and the OK handler builds a new settings object from the controls. Sizes are
 * stored in inches in m_fWidth and m_fHeight, and the text boxes show them in the application's
 * units (centimetres or inches). m_bDisableUpdates is a shared guard that stops handlers from
 * reacting while the code itself is writing to the controls. Init must run before the dialog is
 * shown, and SaveSettings persists whatever object m_oThreeDSettings holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Types.Core.Enums;
using Mirilix.Utilities;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;
using DradeZa;
using Mirilix.Framework.Dialogs.PagesManagement;
using PageSizeItem = Mirilix.Framework.Dialogs.PagesManagement.PageSizeItem;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Properties;

namespace TorraBex
{
  /// <summary>
  /// Dialog for editing the 3D export settings.
  /// </summary>
  public class Dialog3DSettings : Mirilix.Framework.Dialogs.Dialog 
  {
    private System.Windows.Forms.GroupBox groupBoxAdd3DContent;
    private System.Windows.Forms.CheckBox checkBoxExportPolyLines;
    private System.Windows.Forms.Label labelAddViews;
    private System.Windows.Forms.Label labelUnits;
    private System.Windows.Forms.RadioButton radioButtonLandscape;
    private System.Windows.Forms.RadioButton radioButtonPortrait;
    private System.Windows.Forms.ComboBox comboBoxPageSize;
    private TextBoxEnterKey textBoxHeight;
    private TextBoxEnterKey textBoxWidth;
    private System.Windows.Forms.Label labelHeight;
    private System.Windows.Forms.Label labelWidth;
    private System.Windows.Forms.ComboBox comboBoxAddStandardViews;
    private System.Windows.Forms.Label labelPageSize;
    private System.Windows.Forms.GroupBox groupBoxViews;
    private System.Windows.Forms.ComboBox comboBoxDefaultRenderingMode;
    private System.Windows.Forms.Label labelDefaultRenderingMode;
    private System.Windows.Forms.ComboBox comboBoxDefaultLighting;
    private System.Windows.Forms.Label labelDefaultLighting;
    private System.Windows.Forms.Button buttonBackgroundColor;
    private System.Windows.Forms.Label labelDefaultBackgroundColor;
    private System.Windows.Forms.CheckBox checkBoxShowSaveAs;
    private System.Windows.Forms.CheckBox checkBoxOpenInRevu;

    /// <summary>
    /// Holds the object passed to Init until OK succeeds, when it is replaced by a newly built
    /// object; SaveSettings persists the current one.
    /// </summary>
    protected ThreeDSettings m_oThreeDSettings = new ThreeDSettings();

    /// <summary>
    /// Overwritten in Init from the application preferences; it decides whether the text boxes show
    /// centimetres or inches.
    /// </summary>
    private UnitsEnu m_eCurrentUnits = UnitsEnu.Inches;

    /// <summary>
    /// Width and height are always stored in inches, whatever units the text boxes show.
    /// </summary>
    private float m_fWidth;
    private float m_fHeight;
    /// <summary>
    /// The orientation last applied by comboBoxPageSize_SelectedIndexChanged, used to decide
    /// whether typed custom values must be swapped when the orientation flips.
    /// </summary>
    private bool m_bLandscape;

    /// <summary>
    /// A page-size entry whose display text contains this marker has its size rounded to whole
    /// millimetres.
    /// </summary>
    private const string ISO_INDICATOR = "ISO";

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// The culture's decimal separator, used to strip a trailing separator the user left at the end
    /// of a number.
    /// </summary>
    private string m_sSeparator;

    /// <summary>
    /// Re-entrancy guard: while true, the Leave and page-size handlers do nothing, so programmatic
    /// writes to the controls don't trigger recalculation.
    /// </summary>
    private bool m_bDisableUpdates = false;

    public Dialog3DSettings()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // Hooks a colour drop-down to the background button; OK reads the chosen colour back from
      // the button's BackColor.
      ColorDropDown.AttachButton(buttonBackgroundColor, false, true, false, OnButtonBackColor);
    }

    /// <summary>
    /// Fills every control from threeDSettings and always returns true; the caller's object is kept
    /// by reference in m_oThreeDSettings.
    /// </summary>
    public bool Init(ThreeDSettings threeDSettings)
    {
      m_oThreeDSettings = threeDSettings;

      this.m_eCurrentUnits = APreferences.Keg.ApplicationUnits;
      this.m_sSeparator = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;

      // Any other unit value leaves the designer's "Inches" label in place.
      switch (this.m_eCurrentUnits)
      {
        case UnitsEnu.Metric:
          this.labelUnits.Text = Mirilix.Properties.Resources.StrCM;
          break;
        case UnitsEnu.Inches:
          this.labelUnits.Text = Mirilix.Properties.Resources.StrInches;
          break;
        default:
          break;
      }

      int nAddType;

      nAddType = 0;
      // Maps the view type to a combo index, which must match the item order in
      // InitializeComponent and the reverse table in buttonOK_Click. LTFI_Orthoginal covers two
      // entries: index 0 when AddFileViews is set and index 1 when it isn't.
      switch (threeDSettings.View3DAddType)
      {
        case View3DAddType.LTFI_Orthoginal:
          nAddType = m_oThreeDSettings.AddFileViews ? 0 : 1;
          break;
        case View3DAddType.LTFI_Perspective:
          nAddType = 2;
          break;
        case View3DAddType.LTF_Orthoginal_I_Perspective:
          nAddType = 3;
          break;
        case View3DAddType.LTF_Perspective_I_Orthoginal:
          nAddType = 4;
          break;
        case View3DAddType.LTFRBB_Orthoginal:
          nAddType = 5;
          break;
        default:
          nAddType = 0;
          break;
      }
      comboBoxAddStandardViews.SelectedIndex = nAddType;

      // Default Display Settings
      buttonBackgroundColor.BackColor = threeDSettings.Background;
      // The lighting enum value is used directly as the index, so the enum order has to match the
      // lighting items list.
      comboBoxDefaultLighting.SelectedIndex = (int)threeDSettings.Lighting;

      nAddType = 0;
      switch (threeDSettings.RenderMode)
      {
        case RenderModeEnum.Solid:                          nAddType = 0; break;
        case RenderModeEnum.Transparent:                    nAddType = 1; break;
        case RenderModeEnum.SolidWireframe:                 nAddType = 2; break;
        case RenderModeEnum.SolidOutline:                   nAddType = 3; break;
        case RenderModeEnum.Illustration:                   nAddType = 4; break;
        case RenderModeEnum.ShadedIllustration:             nAddType = 5; break;
        case RenderModeEnum.BoundingBox:                    nAddType = 6; break;
        case RenderModeEnum.TransparentBoundingBox:         nAddType = 7; break;
        case RenderModeEnum.TransparentBoundingBoxOutline:  nAddType = 8; break;
        case RenderModeEnum.Wireframe:                      nAddType = 9; break;
        case RenderModeEnum.ShadedWireframe:                nAddType = 10; break;
        case RenderModeEnum.TransparentWireframe:           nAddType = 11; break;
        case RenderModeEnum.HiddenWireframe:                nAddType = 12; break;
        case RenderModeEnum.Vertices:                       nAddType = 13; break;
        case RenderModeEnum.ShadedVertices:                 nAddType = 14; break;
        default:                                            nAddType = 0; break;
      }
      comboBoxDefaultRenderingMode.SelectedIndex = nAddType;

      // Raised before the orientation and size controls are set, so setting the radio buttons
      // doesn't run the page-size handler.
      m_bDisableUpdates = true;

      m_bLandscape = threeDSettings.Landscape;
      this.radioButtonLandscape.Checked = threeDSettings.Landscape;
      this.radioButtonPortrait.Checked = !threeDSettings.Landscape;
      this.checkBoxShowSaveAs.Checked = threeDSettings.ShowSaveAs;
      this.checkBoxOpenInRevu.Checked = threeDSettings.OpenInRevu;
      this.checkBoxExportPolyLines.Checked = threeDSettings.ExportPolyLines;

      m_fWidth = threeDSettings.Width;
      m_fHeight = threeDSettings.Height;
      // These raw inch values are overwritten right away by SetWidthText and SetHeightText, which
      // convert them to the display units.
      this.textBoxWidth.Text = threeDSettings.Width.ToString();
      this.textBoxHeight.Text = threeDSettings.Height.ToString();
      this.SetWidthText();
      this.SetHeightText();
      // SetWidthText and SetHeightText always clear the guard on exit, so it is raised again to
      // keep RefreshComboBox's selection changes from running the page-size handler.
      m_bDisableUpdates = true;

      RefreshComboBox();

      m_bDisableUpdates = false;

      nAddType = 0;

      // Selects the first list item within 0.1 inch of the stored size in either orientation.
      // Example: a stored 11 x 8.5 matches an 8.5 x 11 entry through the swapped check. nAddType
      // counts items so it equals the matched index, and if nothing matches, the selection
      // RefreshComboBox made stays.
      foreach (PageSizeItem item in comboBoxPageSize.Items)
      {
        float fValue1 = Math.Abs(item.Width - threeDSettings.Width);
        float fValue2 = Math.Abs(item.Height - threeDSettings.Height);
        if (fValue1 < .1 && fValue2 < .1)
        {
          comboBoxPageSize.SelectedIndex = nAddType;
          break;
        }
        fValue1 = Math.Abs(item.Width - threeDSettings.Height);
        fValue2 = Math.Abs(item.Height - threeDSettings.Width);
        if (fValue1 < .1 && fValue2 < .1)
        {
          comboBoxPageSize.SelectedIndex = nAddType;
          break;
        }
        nAddType++;
      }

      CenterToScreen();
      return true;
    }

    /// <summary>
    /// Rebuilds the page-size list: entry 0 is the custom item built from the default page size in
    /// preferences, followed by the paper sizes of the brand's printer, sorted.
    /// </summary>
    private void RefreshComboBox()
    {
      PrinterSettings oPrinterSettings = new PrinterSettings();
      oPrinterSettings.PrinterName = BrandManager.PrinterName;
      
      string strDefault = APreferences.Keg.DefaultTemplateName;

      this.comboBoxPageSize.Items.Clear();
      this.comboBoxPageSize.Items.Add(new PageSizeItem("<" + Resources.StrCustom + ">", APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight));

      List<PageSizeItem> arrSortedItems = new List<PageSizeItem>();
      foreach (PaperSize oPaperSize in oPrinterSettings.PaperSizes)
      {
        arrSortedItems.Add(new PageSizeItem(oPaperSize));
      }
      arrSortedItems.Sort();

      for (int i = 0; i < arrSortedItems.Count; i++)
      {
        PageSizeItem item = arrSortedItems[i];
        this.comboBoxPageSize.Items.Add(item);
      }

      // Index 0 is the custom entry, which makes the width and height boxes editable.
      this.comboBoxPageSize.SelectedIndex = 0;  // Default to Custom

      if (!string.IsNullOrEmpty(strDefault))
      {
        // On a drop-down list, setting Text selects the item with that text if one exists;
        // otherwise the custom entry stays selected.
        this.comboBoxPageSize.Text = strDefault;
      }
    }

    #region Page Size

    /// <summary>
    /// Skipped while the guard is up, so focus moving during programmatic updates doesn't reformat
    /// the box.
    /// </summary>
    private void textBoxWidth_Leave(object sender, System.EventArgs e)
    {
      if (!m_bDisableUpdates)
      {
        FormatWidthText();
      }
    }

    /// <summary>
    /// Enter always reformats, with no guard check.
    /// </summary>
    private void textBoxWidth_OnEnterKey(TextBoxEnterKey pTextBox)
    {
      FormatWidthText();
    }

    /// <summary>
    /// Parses the width box in display units, converts it to inches, and stores it only if it falls
    /// between 1 and 200 inches. Example: in metric, "21" becomes 21 / 2.54 = 8.27 inches and is
    /// accepted. Input that won't parse or is out of range leaves m_fWidth as it was, and
    /// SetWidthText then writes the old value back into the box.
    /// </summary>
    private void FormatWidthText()
    {
      // Removes a dangling separator such as "8." so it reads as "8".
      if (textBoxWidth.Text.EndsWith(m_sSeparator))
      {
        textBoxWidth.Text = textBoxWidth.Text.Substring(0, textBoxWidth.Text.Length - m_sSeparator.Length);
      }

      float fWidth = m_fWidth;
      try
      {
        if (textBoxWidth.Text.Length > 0)
        {
          fWidth = float.Parse(this.textBoxWidth.Text);

          switch (m_eCurrentUnits)
          {
            case UnitsEnu.Metric:
              fWidth /= 2.54f;
              break;
            case UnitsEnu.Inches:
              break;
            default:
              break;
          }

          if (fWidth <= 200 && fWidth >= 1)
          {
            m_fWidth = fWidth;
          }
        }
      }
      catch
      {
      }

      // Runs even after a parse failure, so the box always ends up showing the stored value.
      this.SetWidthText();
    }

    /// <summary>
    /// Shows m_fWidth in the current units (centimetres are inches times 2.54), holding the guard
    /// up during the write and always leaving it false.
    /// </summary>
    private void SetWidthText()
    {
      m_bDisableUpdates = true;
      switch (m_eCurrentUnits)
      {
        case UnitsEnu.Metric:
          this.textBoxWidth.Text = (m_fWidth * 2.54f).ToString();
          break;
        case UnitsEnu.Inches:
          this.textBoxWidth.Text = m_fWidth.ToString();
          break;
        default:
          break;
      }
      m_bDisableUpdates = false;
    }

    private void textBoxHeight_Leave(object sender, System.EventArgs e)
    {
      if (!m_bDisableUpdates)
      {
        FormatHeightText();
      }
    }

    private void textBoxHeight_OnEnterKey(TextBoxEnterKey pTextBox)
    {
      FormatHeightText();
    }

    /// <summary>
    /// Same rules as FormatWidthText, applied to the height box and m_fHeight: stored in inches and
    /// accepted only between 1 and 200.
    /// </summary>
    private void FormatHeightText()
    {
      if (textBoxHeight.Text.EndsWith(m_sSeparator))
      {
        textBoxHeight.Text = textBoxHeight.Text.Substring(0, textBoxHeight.Text.Length - m_sSeparator.Length);
      }

      float fHeight = m_fHeight;
      try
      {
        if (textBoxHeight.Text.Length > 0)
        {
          fHeight = float.Parse(this.textBoxHeight.Text);

          switch (m_eCurrentUnits)
          {
            case UnitsEnu.Metric:
              fHeight /= 2.54f;
              break;
            case UnitsEnu.Inches:
              break;
            default:
              break;
          }

          if (fHeight <= 200 && fHeight >= 1)
          {
            m_fHeight = fHeight;
          }
        }
      }
      catch
      {
      }

      this.SetHeightText();
    }

    private void SetHeightText()
    {
      m_bDisableUpdates = true;
      switch (m_eCurrentUnits)
      {
        case UnitsEnu.Metric:
          this.textBoxHeight.Text = (m_fHeight * 2.54f).ToString();
          break;
        case UnitsEnu.Inches:
          this.textBoxHeight.Text = m_fHeight.ToString();
          break;
        default:
          break;
      }
      m_bDisableUpdates = false;
    }

    /// <summary>
    /// Runs on page-size changes and on orientation changes, and recomputes the stored size for the
    /// current item and orientation. Only the custom entry (index 0) enables the text boxes. The
    /// handler raises the guard so its own text writes don't run the Leave handlers again.
    /// </summary>
    private void comboBoxPageSize_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (!m_bDisableUpdates)
      {
        m_bDisableUpdates = true;
        if (comboBoxPageSize.SelectedIndex == 0)
        {
          this.textBoxHeight.Enabled = true;
          this.textBoxWidth.Enabled = true;
        }
        else
        {
          this.textBoxHeight.Enabled = false;
          this.textBoxWidth.Enabled = false;
        }

        PageSizeItem oItem = comboBoxPageSize.SelectedItem as PageSizeItem;

        // The as-cast gives null if the selected item is not a PageSizeItem, and IsTemplate items
        // lock the orientation.
        radioButtonLandscape.Enabled = !oItem.IsTemplate;
        radioButtonPortrait.Enabled = !oItem.IsTemplate;
        
        if (this.radioButtonPortrait.Checked)
        {
          // With custom size and text present, the typed values are read back. If the orientation
          // changed since the last run, height text goes into width and width text into height. A
          // box that won't parse sets its value to 0.
          if (this.textBoxWidth.Enabled && !String.IsNullOrEmpty(this.textBoxWidth.Text))
          {
            if (m_bLandscape)
            {
              float.TryParse(this.textBoxHeight.Text, out m_fWidth);
              float.TryParse(this.textBoxWidth.Text, out m_fHeight);
            }
            else
            {
              float.TryParse(this.textBoxHeight.Text, out m_fHeight);
              float.TryParse(this.textBoxWidth.Text, out m_fWidth);
            }

            if (m_eCurrentUnits == UnitsEnu.Metric)
            {
              m_fWidth = m_fWidth / 2.54f;
              m_fHeight = m_fHeight / 2.54f;
            }
          }
          else
          {
            // For a listed size, portrait uses the item's width and height as they are.
            m_fHeight = oItem.Height;
            m_fWidth = oItem.Width;

            ProcessRoundPageSize(oItem.ToString().Contains(ISO_INDICATOR));
          }
          // Records the orientation so the next run can tell whether it has flipped.
          m_bLandscape = false;
        }
        else
        {
          if (this.textBoxWidth.Enabled && !String.IsNullOrEmpty(this.textBoxWidth.Text))
          {
            if (m_bLandscape == false)
            {
              float.TryParse(this.textBoxHeight.Text, out m_fWidth);
              float.TryParse(this.textBoxWidth.Text, out m_fHeight);
            }
            else
            {
              float.TryParse(this.textBoxHeight.Text, out m_fHeight);
              float.TryParse(this.textBoxWidth.Text, out m_fWidth);
            }

            if (m_eCurrentUnits == UnitsEnu.Metric)
            {
              m_fWidth = m_fWidth / 2.54f;
              m_fHeight = m_fHeight / 2.54f;
            }
          }
          else
          {
            // For a listed size, landscape swaps the item's dimensions. Example: an 8.5 x 11 entry
            // becomes width 11 and height 8.5.
            m_fHeight = oItem.Width;
            m_fWidth = oItem.Height;

            ProcessRoundPageSize(oItem.ToString().Contains(ISO_INDICATOR));
          }
          m_bLandscape = true;
        }
        // The text boxes are rewritten from the stored inches in the current units, and the guard
        // is cleared after.
        SetWidthText();
        SetHeightText();
        m_bDisableUpdates = false;
      }
    }

    /// <summary>
    /// Rounds both dimensions to whole millimetres only for ISO sizes. Example: 8.27 inches is
    /// 210.058 mm, which rounds to 210 mm and is stored as 8.2677 inches.
    /// </summary>
    private void ProcessRoundPageSize(bool pIsIso)
    {
      if (pIsIso == true)
      {
        int nWidth = (int)Math.Round(m_fWidth * 25.4f);
        m_fWidth = ((float)nWidth) / 25.4f;

        int nHeight = (int)Math.Round(m_fHeight * 25.4f);
        m_fHeight = ((float)nHeight) / 25.4f;
      }
    }

    void OnButtonBackColor(Color pColor)
    {
    }

    /// <summary>
    /// Only the portrait button is wired, and because the two buttons are exclusive, its
    /// CheckedChanged fires when either one is picked, so this covers both orientations.
    /// </summary>
    private void radioButtonPortrait_CheckedChanged(object sender, System.EventArgs e)
    {
      comboBoxPageSize_SelectedIndexChanged(sender, e);
    }
    #endregion

    /// <summary>
    /// Builds a new settings object from the controls and replaces m_oThreeDSettings with it. The
    /// size is parsed again from the text boxes rather than taken from m_fWidth and m_fHeight.
    /// </summary>
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      try
      {
        // Setting DialogResult to None keeps the dialog open while either size box is empty.
        if (String.IsNullOrEmpty(textBoxWidth.Text) || String.IsNullOrEmpty(textBoxHeight.Text))
        {
          DialogResult = DialogResult.None;
          return;
        }
        // Parsing uses the current culture, so a badly formatted number throws and is caught by
        // the outer empty catch, leaving m_oThreeDSettings unchanged.
        float fWidth = float.Parse(this.textBoxWidth.Text);
        float fHeight = float.Parse(this.textBoxHeight.Text);

        switch (m_eCurrentUnits)
        {
          case UnitsEnu.Metric:
            fWidth /= 2.54f;
            fHeight /= 2.54f;
            break;
          case UnitsEnu.Inches:
            break;
          default:
            break;
        }

        object oItem = this.comboBoxPageSize.SelectedItem;
        bool bCloseWindow = false;
        try
        {
          RenderModeEnum oRenderingMode = RenderModeEnum.Solid;
          // The reverse of the rendering-mode table in Init, and its indices must stay in step
          // with the rendering-mode items list.
          switch (this.comboBoxDefaultRenderingMode.SelectedIndex)
          {
            case 0:     oRenderingMode = RenderModeEnum.Solid; break;
            case 1:     oRenderingMode = RenderModeEnum.Transparent; break;
            case 2:     oRenderingMode = RenderModeEnum.SolidWireframe; break;
            case 3:     oRenderingMode = RenderModeEnum.SolidOutline; break;
            case 4:     oRenderingMode = RenderModeEnum.Illustration; break;
            case 5:     oRenderingMode = RenderModeEnum.ShadedIllustration; break;
            case 6:     oRenderingMode = RenderModeEnum.BoundingBox; break;
            case 7:     oRenderingMode = RenderModeEnum.TransparentBoundingBox; break;
            case 8:     oRenderingMode = RenderModeEnum.TransparentBoundingBoxOutline; break;
            case 9:     oRenderingMode = RenderModeEnum.Wireframe; break;
            case 10:    oRenderingMode = RenderModeEnum.ShadedWireframe; break;
            case 11:    oRenderingMode = RenderModeEnum.TransparentWireframe; break;
            case 12:    oRenderingMode = RenderModeEnum.HiddenWireframe; break;
            case 13:    oRenderingMode = RenderModeEnum.Vertices; break;
            case 14:    oRenderingMode = RenderModeEnum.ShadedVertices; break;
          }

          View3DAddType oAddImportType = View3DAddType.None;
          bool bAddFileViews = false;
          // Index 0 and index 1 both give LTFI_Orthoginal and differ only in AddFileViews, which
          // mirrors the mapping in Init.
          switch (this.comboBoxAddStandardViews.SelectedIndex)
          {
            case 0:
              oAddImportType = View3DAddType.LTFI_Orthoginal;
              bAddFileViews = true;
              break;
            case 1:
              oAddImportType = View3DAddType.LTFI_Orthoginal;
              break;
            case 2:
              oAddImportType = View3DAddType.LTFI_Perspective;
              break;
            case 3:
              oAddImportType = View3DAddType.LTF_Orthoginal_I_Perspective;
              break;
            case 4:
              oAddImportType = View3DAddType.LTF_Perspective_I_Orthoginal;
              break;
            case 5:
              oAddImportType = View3DAddType.LTFRBB_Orthoginal;
              break;
          }

          // Set before the new object is built, so the finally block cancels only if something
          // earlier in this block threw.
          bCloseWindow = true;
          ThreeDSettings oSettings = new ThreeDSettings();
          oSettings.Width = fWidth;
          oSettings.Height = fHeight;
          oSettings.RenderMode = oRenderingMode;
          oSettings.AddFileViews = bAddFileViews;
          oSettings.View3DAddType = oAddImportType;
          oSettings.Background = this.buttonBackgroundColor.BackColor;
          // The index is cast straight to the enum, the reverse of the cast in Init.
          oSettings.Lighting = (Lighting3DEnum)(byte)this.comboBoxDefaultLighting.SelectedIndex;
          oSettings.Landscape = this.radioButtonLandscape.Checked;
          oSettings.ShowSaveAs = this.checkBoxShowSaveAs.Checked;
          oSettings.OpenInRevu = this.checkBoxOpenInRevu.Checked;
          oSettings.ExportPolyLines = this.checkBoxExportPolyLines.Checked;
          m_oThreeDSettings = oSettings;
        }
        finally
        {
          // If the inner block failed before bCloseWindow was set, the dialog closes as cancelled.
          if (!bCloseWindow)
          {
            this.DialogResult = DialogResult.Cancel;
          }
        }
      }
      catch
      {
      }
    }

    #region Save Settings

    /// <summary>
    /// Persists m_oThreeDSettings. After OK, that is the new object built there, not the instance
    /// passed to Init.
    /// </summary>
    public void SaveSettings()
    {
      this.m_oThreeDSettings.Save();
    }


    #endregion


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Only the designer's component container is released here, and the base class then disposes
      // the form itself.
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
    private void InitializeComponent()
    {
      this.groupBoxAdd3DContent = new System.Windows.Forms.GroupBox();
      this.checkBoxExportPolyLines = new System.Windows.Forms.CheckBox();
      this.labelAddViews = new System.Windows.Forms.Label();
      this.labelUnits = new System.Windows.Forms.Label();
      this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
      this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
      this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
      this.textBoxHeight = new Mirilix.Utilities.GUI.TextBoxEnterKey();
      this.textBoxWidth = new Mirilix.Utilities.GUI.TextBoxEnterKey();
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
      this.checkBoxShowSaveAs = new System.Windows.Forms.CheckBox();
      this.checkBoxOpenInRevu = new System.Windows.Forms.CheckBox();
      this.groupBoxAdd3DContent.SuspendLayout();
      this.groupBoxViews.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      this.buttonOK.Location = new System.Drawing.Point(426, 377);
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.Location = new System.Drawing.Point(507, 377);
      // 
      // groupBoxAdd3DContent
      // 
      this.groupBoxAdd3DContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxAdd3DContent.Controls.Add(this.checkBoxOpenInRevu);
      this.groupBoxAdd3DContent.Controls.Add(this.checkBoxShowSaveAs);
      this.groupBoxAdd3DContent.Controls.Add(this.checkBoxExportPolyLines);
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
      this.groupBoxAdd3DContent.Location = new System.Drawing.Point(12, 11);
      this.groupBoxAdd3DContent.Name = "groupBoxAdd3DContent";
      this.groupBoxAdd3DContent.Size = new System.Drawing.Size(570, 209);
      this.groupBoxAdd3DContent.TabIndex = 3;
      this.groupBoxAdd3DContent.TabStop = false;
      this.groupBoxAdd3DContent.Text = "3D Content";
      // 
      // checkBoxExportPolyLines
      // 
      this.checkBoxExportPolyLines.AutoSize = true;
      this.checkBoxExportPolyLines.Checked = true;
      this.checkBoxExportPolyLines.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxExportPolyLines.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.checkBoxExportPolyLines.Location = new System.Drawing.Point(114, 175);
      this.checkBoxExportPolyLines.Name = "checkBoxExportPolyLines";
      this.checkBoxExportPolyLines.Size = new System.Drawing.Size(139, 21);
      this.checkBoxExportPolyLines.TabIndex = 29;
      this.checkBoxExportPolyLines.Text = "Export Poly Lines";
      this.checkBoxExportPolyLines.UseVisualStyleBackColor = true;
      // 
      // labelAddViews
      // 
      this.labelAddViews.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelAddViews.Location = new System.Drawing.Point(6, 30);
      this.labelAddViews.Name = "labelAddViews";
      this.labelAddViews.Size = new System.Drawing.Size(102, 23);
      this.labelAddViews.TabIndex = 21;
      this.labelAddViews.Text = "Add Views:";
      this.labelAddViews.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // labelUnits
      // 
      this.labelUnits.AutoSize = true;
      this.labelUnits.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelUnits.Location = new System.Drawing.Point(332, 99);
      this.labelUnits.Name = "labelUnits";
      this.labelUnits.Size = new System.Drawing.Size(49, 17);
      this.labelUnits.TabIndex = 18;
      this.labelUnits.Text = "Inches";
      // 
      // radioButtonLandscape
      // 
      this.radioButtonLandscape.AutoSize = true;
      this.radioButtonLandscape.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.radioButtonLandscape.Location = new System.Drawing.Point(262, 125);
      this.radioButtonLandscape.Name = "radioButtonLandscape";
      this.radioButtonLandscape.Size = new System.Drawing.Size(99, 21);
      this.radioButtonLandscape.TabIndex = 20;
      this.radioButtonLandscape.TabStop = true;
      this.radioButtonLandscape.Text = "Landscape";
      this.radioButtonLandscape.UseVisualStyleBackColor = true;
      // 
      // radioButtonPortrait
      // 
      this.radioButtonPortrait.AutoSize = true;
      this.radioButtonPortrait.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.radioButtonPortrait.Location = new System.Drawing.Point(114, 125);
      this.radioButtonPortrait.Name = "radioButtonPortrait";
      this.radioButtonPortrait.Size = new System.Drawing.Size(75, 21);
      this.radioButtonPortrait.TabIndex = 19;
      this.radioButtonPortrait.TabStop = true;
      this.radioButtonPortrait.Text = "Portrait";
      this.radioButtonPortrait.UseVisualStyleBackColor = true;
      this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.radioButtonPortrait_CheckedChanged);
      // 
      // comboBoxPageSize
      // 
      this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPageSize.FormattingEnabled = true;
      this.comboBoxPageSize.Location = new System.Drawing.Point(114, 63);
      this.comboBoxPageSize.Name = "comboBoxPageSize";
      this.comboBoxPageSize.Size = new System.Drawing.Size(267, 24);
      this.comboBoxPageSize.TabIndex = 13;
      this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
      // 
      // textBoxHeight
      // 
      this.textBoxHeight.Location = new System.Drawing.Point(262, 96);
      this.textBoxHeight.Name = "textBoxHeight";
      this.textBoxHeight.Size = new System.Drawing.Size(64, 22);
      this.textBoxHeight.TabIndex = 17;
      this.textBoxHeight.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
      this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
      // 
      // textBoxWidth
      // 
      this.textBoxWidth.Location = new System.Drawing.Point(114, 96);
      this.textBoxWidth.Name = "textBoxWidth";
      this.textBoxWidth.Size = new System.Drawing.Size(64, 22);
      this.textBoxWidth.TabIndex = 15;
      this.textBoxWidth.OnEnterKey += new TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
      this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
      // 
      // labelHeight
      // 
      this.labelHeight.AutoSize = true;
      this.labelHeight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelHeight.Location = new System.Drawing.Point(203, 99);
      this.labelHeight.Name = "labelHeight";
      this.labelHeight.Size = new System.Drawing.Size(53, 17);
      this.labelHeight.TabIndex = 16;
      this.labelHeight.Text = "Height:";
      // 
      // labelWidth
      // 
      this.labelWidth.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelWidth.Location = new System.Drawing.Point(17, 99);
      this.labelWidth.Name = "labelWidth";
      this.labelWidth.Size = new System.Drawing.Size(91, 17);
      this.labelWidth.TabIndex = 14;
      this.labelWidth.Text = "Width:";
      this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // comboBoxAddStandardViews
      // 
      this.comboBoxAddStandardViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxAddStandardViews.FormattingEnabled = true;
      this.comboBoxAddStandardViews.Items.AddRange(new object[] {
            "Inventor: Front",
            "Orthogonal: Left, Top, Front, Iso",
            "Perspective: Left, Top, Front, Iso",
            "Orthogonal: Left, Top, Front, Perspective: Iso",
            "Perspective: Left, Top, Front, Orthogonal: Iso",
            "Orthogonal: Left, Top, Front, Right, Bottom, Back"});
      this.comboBoxAddStandardViews.Location = new System.Drawing.Point(114, 27);
      this.comboBoxAddStandardViews.Name = "comboBoxAddStandardViews";
      this.comboBoxAddStandardViews.Size = new System.Drawing.Size(416, 24);
      this.comboBoxAddStandardViews.TabIndex = 10;
      // 
      // labelPageSize
      // 
      this.labelPageSize.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelPageSize.Location = new System.Drawing.Point(8, 66);
      this.labelPageSize.Name = "labelPageSize";
      this.labelPageSize.Size = new System.Drawing.Size(100, 23);
      this.labelPageSize.TabIndex = 3;
      this.labelPageSize.Text = "Page Size:";
      this.labelPageSize.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // groupBoxViews
      // 
      this.groupBoxViews.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxViews.Controls.Add(this.comboBoxDefaultRenderingMode);
      this.groupBoxViews.Controls.Add(this.labelDefaultRenderingMode);
      this.groupBoxViews.Controls.Add(this.comboBoxDefaultLighting);
      this.groupBoxViews.Controls.Add(this.labelDefaultLighting);
      this.groupBoxViews.Controls.Add(this.buttonBackgroundColor);
      this.groupBoxViews.Controls.Add(this.labelDefaultBackgroundColor);
      this.groupBoxViews.Location = new System.Drawing.Point(12, 226);
      this.groupBoxViews.Name = "groupBoxViews";
      this.groupBoxViews.Size = new System.Drawing.Size(570, 141);
      this.groupBoxViews.TabIndex = 13;
      this.groupBoxViews.TabStop = false;
      this.groupBoxViews.Text = "Default Display Settings";
      // 
      // comboBoxDefaultRenderingMode
      // 
      this.comboBoxDefaultRenderingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDefaultRenderingMode.DropDownWidth = 220;
      this.comboBoxDefaultRenderingMode.FormattingEnabled = true;
      this.comboBoxDefaultRenderingMode.Items.AddRange(new object[] {
            "Solid",
            "Transparent",
            "Solid Wireframe",
            "Solid Outline",
            "Illustration",
            "Shaded Illustration",
            "Bounding Box",
            "Transparent Bounding Box",
            "Transparent Bounding Box Outline",
            "Wireframe",
            "Shaded Wireframe",
            "Transparent Wireframe",
            "Hidden Wireframe",
            "Vertices",
            "Shaded Vertices"});
      this.comboBoxDefaultRenderingMode.Location = new System.Drawing.Point(193, 98);
      this.comboBoxDefaultRenderingMode.Name = "comboBoxDefaultRenderingMode";
      this.comboBoxDefaultRenderingMode.Size = new System.Drawing.Size(189, 24);
      this.comboBoxDefaultRenderingMode.TabIndex = 5;
      // 
      // labelDefaultRenderingMode
      // 
      this.labelDefaultRenderingMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelDefaultRenderingMode.Location = new System.Drawing.Point(11, 101);
      this.labelDefaultRenderingMode.Name = "labelDefaultRenderingMode";
      this.labelDefaultRenderingMode.Size = new System.Drawing.Size(176, 23);
      this.labelDefaultRenderingMode.TabIndex = 4;
      this.labelDefaultRenderingMode.Text = "Rendering Mode:";
      this.labelDefaultRenderingMode.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // comboBoxDefaultLighting
      // 
      this.comboBoxDefaultLighting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxDefaultLighting.FormattingEnabled = true;
      this.comboBoxDefaultLighting.Items.AddRange(new object[] {
            "Lighting from File",
            "No Lights",
            "White",
            "Day",
            "Bright",
            "Primary Colors",
            "Night",
            "Blue",
            "Red",
            "Cube",
            "CAD Optimized",
            "Headlamp"});
      this.comboBoxDefaultLighting.Location = new System.Drawing.Point(193, 61);
      this.comboBoxDefaultLighting.Name = "comboBoxDefaultLighting";
      this.comboBoxDefaultLighting.Size = new System.Drawing.Size(189, 24);
      this.comboBoxDefaultLighting.TabIndex = 3;
      // 
      // labelDefaultLighting
      // 
      this.labelDefaultLighting.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelDefaultLighting.Location = new System.Drawing.Point(11, 64);
      this.labelDefaultLighting.Name = "labelDefaultLighting";
      this.labelDefaultLighting.Size = new System.Drawing.Size(176, 23);
      this.labelDefaultLighting.TabIndex = 2;
      this.labelDefaultLighting.Text = "Lighting Scheme:";
      this.labelDefaultLighting.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // buttonBackgroundColor
      // 
      this.buttonBackgroundColor.BackColor = System.Drawing.Color.Black;
      this.buttonBackgroundColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.buttonBackgroundColor.Location = new System.Drawing.Point(193, 28);
      this.buttonBackgroundColor.Name = "buttonBackgroundColor";
      this.buttonBackgroundColor.Size = new System.Drawing.Size(24, 24);
      this.buttonBackgroundColor.TabIndex = 1;
      this.buttonBackgroundColor.UseVisualStyleBackColor = false;
      // 
      // labelDefaultBackgroundColor
      // 
      this.labelDefaultBackgroundColor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.labelDefaultBackgroundColor.Location = new System.Drawing.Point(8, 32);
      this.labelDefaultBackgroundColor.Name = "labelDefaultBackgroundColor";
      this.labelDefaultBackgroundColor.Size = new System.Drawing.Size(179, 23);
      this.labelDefaultBackgroundColor.TabIndex = 0;
      this.labelDefaultBackgroundColor.Text = "Background:";
      this.labelDefaultBackgroundColor.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // checkBoxShowSaveAs
      // 
      this.checkBoxShowSaveAs.AutoSize = true;
      this.checkBoxShowSaveAs.Checked = true;
      this.checkBoxShowSaveAs.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxShowSaveAs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.checkBoxShowSaveAs.Location = new System.Drawing.Point(114, 150);
      this.checkBoxShowSaveAs.Name = "checkBoxShowSaveAs";
      this.checkBoxShowSaveAs.Size = new System.Drawing.Size(163, 21);
      this.checkBoxShowSaveAs.TabIndex = 30;
      this.checkBoxShowSaveAs.Text = "Prompt for File Name";
      this.checkBoxShowSaveAs.UseVisualStyleBackColor = true;
      // 
      // checkBoxOpenInRevu
      // 
      this.checkBoxOpenInRevu.AutoSize = true;
      this.checkBoxOpenInRevu.Checked = true;
      this.checkBoxOpenInRevu.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxOpenInRevu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.checkBoxOpenInRevu.Location = new System.Drawing.Point(286, 150);
      this.checkBoxOpenInRevu.Name = "checkBoxOpenInRevu";
      this.checkBoxOpenInRevu.Size = new System.Drawing.Size(176, 21);
      this.checkBoxOpenInRevu.TabIndex = 31;
      this.checkBoxOpenInRevu.Text = "Show Results in Viewer";
      this.checkBoxOpenInRevu.UseVisualStyleBackColor = true;
      // 
      // Dialog3DSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(594, 412);
      this.Controls.Add(this.groupBoxViews);
      this.Controls.Add(this.groupBoxAdd3DContent);
      this.Name = "Dialog3DSettings";
      this.Text = "3D Settings";
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.Controls.SetChildIndex(this.groupBoxAdd3DContent, 0);
      this.Controls.SetChildIndex(this.groupBoxViews, 0);
      this.groupBoxAdd3DContent.ResumeLayout(false);
      this.groupBoxAdd3DContent.PerformLayout();
      this.groupBoxViews.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
