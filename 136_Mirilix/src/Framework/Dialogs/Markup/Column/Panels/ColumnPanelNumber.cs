/*
 * Edits the numeric bounds and default value of a number column, on top of the shared numeric
 * format panel. LoadData fills three spinners and their check boxes from a string dictionary.
 * RefreshDisplay enables each spinner only while its box is ticked and sets decimal places from
 * the inherited format and decimal place combos. SaveData checks the ticked values against each
 * other before it writes or removes the keys. The inherited m_bLoading flag is raised while the
 * code sets controls itself, so the change handlers here do nothing during that time.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Forms;

using DradeZa.Columns;
using DradeZa.Util;

#endregion

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
  public class ColumnPanelNumber : AColumnPanelNumeric
  {
    #region Class Data

    private IContainer _Container;
    private CheckBox _CheckMin;
    private CheckBox _CheckMax;
    private NumericUpDown _NumericMin;
    private NumericUpDown _NumericMax;
    private NumericUpDown _NumericDefault;
    private CheckBox _CheckDefault;

    #endregion Class Data

    #region Constructor
    public ColumnPanelNumber()
    {
      this.InitializeComponent();
      // Widening every spinner to the full decimal range means any decimal parsed in LoadData can
      // be assigned to Value without leaving Minimum and Maximum, which a NumericUpDown requires.
      _NumericMin.Minimum = decimal.MinValue;
      _NumericMin.Maximum = decimal.MaxValue;
      _NumericMax.Minimum = decimal.MinValue;
      _NumericMax.Maximum = decimal.MaxValue;
      _NumericDefault.Minimum = decimal.MinValue;
      _NumericDefault.Maximum = decimal.MaxValue;
    }
    #endregion Constructor

    #region Methods

    protected override void RefreshDisplay()
    {
      base.RefreshDisplay();

      this._NumericMin.Enabled = _CheckMin.Checked;
      this._NumericMax.Enabled = _CheckMax.Checked;
      this._NumericDefault.Enabled = _CheckDefault.Checked;

      var format = (this.comboBoxFormat.SelectedItem as AColumnPanelNumeric.FormatItem).Format;

      //Increase the available decimal places for percentages
      int decimalPlaces = int.Parse(this.comboBoxDecimalPlaces.Text);
      // Example: two places chosen with the Percentage format give the spinners four places.
      if (format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)
        decimalPlaces += 2;

      try
      {
        // Raising the flag while decimal places change keeps the handlers that check m_bLoading
        // from reacting to these assignments.
        m_bLoading = true;

        //Update Decimal Places
        _NumericMin.DecimalPlaces = decimalPlaces;
        _NumericMax.DecimalPlaces = decimalPlaces;
        _NumericDefault.DecimalPlaces = decimalPlaces;
      }
      finally
      {
        m_bLoading = false;
      }
    }

    public override void LoadData(Dictionary<string, string> pData)
    {
      try
      {
        m_bLoading = true;

        // Eight places are set before any Value is assigned, so loaded values display with up to
        // eight places; the check box handlers skip RefreshDisplay during the load because the
        // flag is raised.
        this._NumericMin.DecimalPlaces = 8;
        this._NumericMax.DecimalPlaces = 8;
        this._NumericDefault.DecimalPlaces = 8;

        //Min Value
        string val;
        decimal boundary;

        if (pData.TryGetValue("Min", out val))
        {
          // A present key whose text fails BSIColumnItemNumeric.TryParse still ticks the box but
          // leaves the spinner's previous value.
          if (BSIColumnItemNumeric.TryParse(val, out boundary))
            _NumericMin.Value = boundary;
          _CheckMin.Checked = true;
        }
        else
        {
          // With the key absent the spinner text is blanked and the box cleared, so SaveData later
          // removes the key.
          _NumericMin.Text = string.Empty;
          _CheckMin.Checked = false;
        }

        //Max Value
        if (pData.TryGetValue("Max", out val))
        {
          if (BSIColumnItemNumeric.TryParse(val, out boundary))
            _NumericMax.Value = boundary;
          _CheckMax.Checked = true;
        }
        else
        {
          _NumericMax.Text = string.Empty;
          _CheckMax.Checked = false;
        }

        //Default Value
        if (pData.TryGetValue("DefaultValue", out val) && !string.IsNullOrEmpty(val))
        {
          // Unlike Min and Max, an empty DefaultValue string counts as absent.
          if (BSIColumnItemNumeric.TryParse(val, out boundary))
            _NumericDefault.Value = boundary;
          _CheckDefault.Checked = true;
        }
        else
        {
          _NumericDefault.Text = string.Empty;
          _CheckDefault.Checked = false;
        }

        // The base panel loads its own keys last, still under the loading flag.
        base.LoadData(pData);
      }
      finally
      {
        m_bLoading = false;
      }
    }

    public override bool SaveData(Dictionary<string, string> pData)
    {
      // The base panel saves first; if it fails, nothing in this panel is validated or written.
      var bRet = base.SaveData(pData);
      if (!bRet)
        return false;

      bool useMin = _CheckMin.Checked;
      bool useMax = _CheckMax.Checked;
      bool useDefault = _CheckDefault.Checked;

      // The values are compared and saved as decimal, so they are stored at the precision entered.
      decimal fMin = _NumericMin.Value;
      decimal fMax = _NumericMax.Value;
      decimal fDefault = _NumericDefault.Value;

      //Perform validation
      if (useMin && useMax && fMin >= fMax)
      {
        // The minimum must be strictly below the maximum: with both boxes ticked, 5 and 5 is
        // rejected.
        Redline.Core.DoErrorMessage(Properties.Resources.ErrStrMinimumMustBeLessThanMaxmimum);
        return false;
      }

      // The default may equal either bound: minimum 1, maximum 10 and default 1 passes, while
      // default 0.5 fails here.
      if (useMin && useDefault && fDefault < fMin)
      {
        Redline.Core.DoErrorMessage(Properties.Resources.ErrStrDefaultMustBeGreaterThanMinimum);
        return false;
      }
      if (useMax && useDefault && fDefault > fMax)
      {
        Redline.Core.DoErrorMessage(Properties.Resources.ErrStrDefaultMustBeLessThanMaximum);
        return false;
      }

      //Validation passed - write out the data
      if (useMin)
        pData["Min"] = fMin.ToString(PDFUtil.NFI);
      else
        pData.Remove("Min");

      // Each ticked value is written with PDFUtil.NFI and each unticked key is removed, so a key
      // read by LoadData does not survive after its box is cleared.
      if (useMax)
        pData["Max"] = fMax.ToString(PDFUtil.NFI);
      else
        pData.Remove("Max");

      if (useDefault)
        pData["DefaultValue"] = fDefault.ToString(PDFUtil.NFI);
      else
        pData.Remove("DefaultValue");

      return true;
    }

    protected override void OnDecimalPlacesChanged(object sender, EventArgs e)
    {
      // Decimal place changes made while loading are ignored; otherwise the spinners take the new
      // precision.
      if(m_bLoading)
        return;

      RefreshDisplay(); 
    }

    private void _DefaultValueMin_CheckedChanged(object sender, EventArgs e)
    {
      // Each check box handler runs RefreshDisplay again so its spinner's Enabled state follows
      // the tick, except while LoadData sets the boxes.
      if (m_bLoading)
        return;
      RefreshDisplay();
    }

    private void _DefaultValueMax_CheckedChanged(object sender, EventArgs e)
    {
      if (m_bLoading)
        return;
      RefreshDisplay();
    }

    private void _DefaultValueDefault_CheckedChanged(object sender, EventArgs e)
    {
      if (m_bLoading)
        return;
      RefreshDisplay();
    }

    #endregion Methods

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing && (_Container != null))
        _Container.Dispose();

      base.Dispose(disposing);
    }

    #endregion Dispose

    #region Component Designer
    /// <summary>
    /// Applies localized resources to the inherited combos and the new controls, wires the three
    /// CheckedChanged handlers and brings each control to the front of the z-order in turn.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelNumber));
      this._CheckMin = new CheckBox();
      this._CheckMax = new CheckBox();
      this._NumericMin = new NumericUpDown();
      this._NumericMax = new NumericUpDown();
      this._NumericDefault = new NumericUpDown();
      this._CheckDefault = new CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this._NumericMin)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._NumericMax)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._NumericDefault)).BeginInit();
      this.SuspendLayout();
      //
      // comboBoxFormat
      // 
      resources.ApplyResources(this.comboBoxFormat, "comboBoxFormat");
      //
      // comboBoxDecimalPlaces
      // 
      resources.ApplyResources(this.comboBoxDecimalPlaces, "comboBoxDecimalPlaces");
      //
      // comboBoxCurrencySymbol
      // 
      resources.ApplyResources(this.comboBoxCurrencySymbol, "comboBoxCurrencySymbol");
      //
      // checkBoxMin
      // 
      resources.ApplyResources(this._CheckMin, "checkBoxMin");
      this._CheckMin.Name = "checkBoxMin";
      this._CheckMin.UseVisualStyleBackColor = true;
      this._CheckMin.CheckedChanged += new System.EventHandler(this._DefaultValueMin_CheckedChanged);
      //
      // checkBoxMax
      // 
      resources.ApplyResources(this._CheckMax, "checkBoxMax");
      this._CheckMax.Name = "checkBoxMax";
      this._CheckMax.UseVisualStyleBackColor = true;
      this._CheckMax.CheckedChanged += new System.EventHandler(this._DefaultValueMax_CheckedChanged);
      //
      // numericUpDownMin
      // 
      resources.ApplyResources(this._NumericMin, "numericUpDownMin");
      this._NumericMin.Name = "numericUpDownMin";
      //
      // numericUpDownMax
      // 
      resources.ApplyResources(this._NumericMax, "numericUpDownMax");
      this._NumericMax.Name = "numericUpDownMax";
      //
      // numericUpDownDefault
      // 
      resources.ApplyResources(this._NumericDefault, "numericUpDownDefault");
      this._NumericDefault.Name = "numericUpDownDefault";
      //
      // checkBoxDefault
      // 
      resources.ApplyResources(this._CheckDefault, "checkBoxDefault");
      this._CheckDefault.Name = "checkBoxDefault";
      this._CheckDefault.UseVisualStyleBackColor = true;
      this._CheckDefault.CheckedChanged += new System.EventHandler(this._DefaultValueDefault_CheckedChanged);
      //
      // ColumnPanelNumber
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this._CheckDefault);
      this.Controls.Add(this._NumericDefault);
      this.Controls.Add(this._NumericMax);
      this.Controls.Add(this._NumericMin);
      this.Controls.Add(this._CheckMax);
      this.Controls.Add(this._CheckMin);
      this.Name = "ColumnPanelNumber";
      this.Controls.SetChildIndex(this.comboBoxFormat, 0);
      this.Controls.SetChildIndex(this.comboBoxDecimalPlaces, 0);
      this.Controls.SetChildIndex(this.comboBoxCurrencySymbol, 0);
      this.Controls.SetChildIndex(this._CheckMin, 0);
      this.Controls.SetChildIndex(this._CheckMax, 0);
      this.Controls.SetChildIndex(this._NumericMin, 0);
      this.Controls.SetChildIndex(this._NumericMax, 0);
      this.Controls.SetChildIndex(this._NumericDefault, 0);
      this.Controls.SetChildIndex(this._CheckDefault, 0);
      ((System.ComponentModel.ISupportInitialize)(this._NumericMin)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._NumericMax)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._NumericDefault)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion Component Designer
  }
}
