using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorsaVio
{
  /// <summary>
  /// The SketchUp exporter's 3D settings dialog: the page size, orientation, background colour,
  /// render mode and lighting of the PDF's 3D view, whether the file's views and polylines are
  /// exported, and whether the model goes to the clipboard instead of a PDF. Init fills it from
  /// the saved settings; SaveSettings writes the edited values back to the registry.
  /// </summary>
  public class Dialog3DSettings : Form
  {
    private ThreeDSettings m_oSettings;
    private Color m_oBackground;

    private readonly NumericUpDown numWidth = new NumericUpDown();
    private readonly NumericUpDown numHeight = new NumericUpDown();
    private readonly CheckBox chkLandscape = new CheckBox();
    private readonly Button btnBackground = new Button();
    private readonly ComboBox cmbRenderMode = new ComboBox();
    private readonly ComboBox cmbLighting = new ComboBox();
    private readonly CheckBox chkAddFileViews = new CheckBox();
    private readonly CheckBox chkExportPolyLines = new CheckBox();
    private readonly CheckBox chkCopyToClipboard = new CheckBox();
    private readonly Button btnOK = new Button();
    private readonly Button btnCancel = new Button();

    public Dialog3DSettings()
    {
      Text = "3D Settings";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(320, 330);

      int y = 12;
      AddRow("Width (in):", numWidth, ref y);
      AddRow("Height (in):", numHeight, ref y);
      foreach (NumericUpDown numSize in new[] { numWidth, numHeight })
      {
        numSize.DecimalPlaces = 2;
        numSize.Minimum = 1;
        numSize.Maximum = 200;
      }
      AddRow("Background:", btnBackground, ref y);
      btnBackground.Click += OnBackgroundClick;
      AddRow("Render mode:", cmbRenderMode, ref y);
      cmbRenderMode.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbRenderMode.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(RenderModeEnum)), n => (object)n));
      AddRow("Lighting:", cmbLighting, ref y);
      cmbLighting.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbLighting.Items.AddRange(Array.ConvertAll(Enum.GetNames(typeof(Lighting3DEnum)), n => (object)n));

      AddCheck(chkLandscape, "Landscape", ref y);
      AddCheck(chkAddFileViews, "Add the file's views", ref y);
      AddCheck(chkExportPolyLines, "Export polylines", ref y);
      AddCheck(chkCopyToClipboard, "Copy to clipboard instead of creating a PDF", ref y);

      btnOK.Text = "OK";
      btnOK.DialogResult = DialogResult.OK;
      btnOK.SetBounds(140, y + 8, 80, 26);
      btnCancel.Text = "Cancel";
      btnCancel.DialogResult = DialogResult.Cancel;
      btnCancel.SetBounds(228, y + 8, 80, 26);
      Controls.Add(btnOK);
      Controls.Add(btnCancel);
      AcceptButton = btnOK;
      CancelButton = btnCancel;
    }

    public bool CopyToClipboard
    {
      get { return chkCopyToClipboard.Checked; }
      set { chkCopyToClipboard.Checked = value; }
    }

    /// <summary>
    /// Shows the given settings in the dialog's controls.
    /// </summary>
    public bool Init(ThreeDSettings settings)
    {
      m_oSettings = settings;
      numWidth.Value = Math.Min(numWidth.Maximum, Math.Max(numWidth.Minimum, (decimal)settings.Width));
      numHeight.Value = Math.Min(numHeight.Maximum, Math.Max(numHeight.Minimum, (decimal)settings.Height));
      chkLandscape.Checked = settings.Landscape;
      m_oBackground = settings.Background;
      btnBackground.BackColor = m_oBackground;
      cmbRenderMode.SelectedItem = settings.RenderMode.ToString();
      cmbLighting.SelectedItem = settings.Lighting.ToString();
      chkAddFileViews.Checked = settings.AddFileViews;
      chkExportPolyLines.Checked = settings.ExportPolyLines;
      return true;
    }

    /// <summary>
    /// Copies the controls' values into the settings given to Init and saves them.
    /// </summary>
    public void SaveSettings()
    {
      m_oSettings.Width = (float)numWidth.Value;
      m_oSettings.Height = (float)numHeight.Value;
      m_oSettings.Landscape = chkLandscape.Checked;
      m_oSettings.Background = m_oBackground;
      if (cmbRenderMode.SelectedItem != null)
        m_oSettings.RenderMode = (RenderModeEnum)Enum.Parse(typeof(RenderModeEnum), (string)cmbRenderMode.SelectedItem);
      if (cmbLighting.SelectedItem != null)
        m_oSettings.Lighting = (Lighting3DEnum)Enum.Parse(typeof(Lighting3DEnum), (string)cmbLighting.SelectedItem);
      m_oSettings.AddFileViews = chkAddFileViews.Checked;
      m_oSettings.ExportPolyLines = chkExportPolyLines.Checked;
      m_oSettings.Save();
    }

    private void OnBackgroundClick(object sender, EventArgs e)
    {
      using (ColorDialog dlg = new ColorDialog())
      {
        dlg.Color = m_oBackground;
        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
          m_oBackground = dlg.Color;
          btnBackground.BackColor = m_oBackground;
        }
      }
    }

    private void AddRow(string label, Control control, ref int y)
    {
      Label lbl = new Label();
      lbl.Text = label;
      lbl.SetBounds(12, y + 3, 100, 20);
      control.SetBounds(120, y, 188, 24);
      Controls.Add(lbl);
      Controls.Add(control);
      y += 30;
    }

    private void AddCheck(CheckBox check, string text, ref int y)
    {
      check.Text = text;
      check.SetBounds(12, y, 296, 22);
      Controls.Add(check);
      y += 26;
    }
  }
}
