/*
 * Edits the signature preferences: the password timeout, the two file paths, the hash algorithm
 * and whether edits to signed files are allowed. The constructor builds the algorithm list, so its
 * length depends on the OS version, and LoadSettings clamps the stored algorithm index to that
 * list. ValidateSettings checks only paths the user has changed, and the browse buttons only fill
 * the text boxes. The checkbox holds the inverse of AllowEditsToSignedFiles in both directions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  public class PreferencePanelSignature : APreferencePanel
  {
    /// <summary>
    /// Returned by Key.
    /// </summary>
    public const string KEY = "Signature";

    private IContainer components;
    private GroupBox m_groupBoxSignature;
    private Button m_buttonTrustedIdentitiesBrowse;
    private Button m_buttonDigitalIDsBrowse;
    private TextBox m_textBoxTrustedIdentities;
    private Label m_labelTrustedIdentities;
    private TextBox m_textBoxDigitalIDs;
    private Label m_labelDigitalIDs;
    private Label m_labelMinutes;
    private NumericUpDown m_numericUpDownPasswordTimeout;
    private Label m_labelPasswordTimeout;
    private Label m_labelAlgorithm;
    private ComboBox m_comboBoxAlgorithm;
    private CheckBox m_checkBoxAllowEditsToSignedFiles;

    public PreferencePanelSignature()
    {
      this.InitializeComponent();

      // A major version of 6 or above adds a second item; below that, the list holds only one
      // item.
      bool winVistaOrHigher = Environment.OSVersion.Version.Major >= 6;
      m_comboBoxAlgorithm.Items.Add("SHA-1");
      if (winVistaOrHigher)
        m_comboBoxAlgorithm.Items.Add("SHA-256");
    }

    public override string Category
    {
      get { return Resources.StrPreferencePanelSignature; }
    }

    public override string Key
    {
      get { return KEY; }
    }

    public override void LoadSettings()
    {
      // The spinner's Maximum is 60, and Value rejects stored timeouts outside its range.
      m_numericUpDownPasswordTimeout.Value = APreferences.Keg.SignaturePasswordTimeout;
      m_textBoxDigitalIDs.Text = APreferences.Keg.SignatureDigitalIDsPath;
      m_textBoxTrustedIdentities.Text = APreferences.Keg.SignatureTrustedIdentitiesPath;

      int signatureAlgorithm = (int)APreferences.Keg.SignatureAlgorithm;
      // For example, a stored 1 with only one item (Count 1) fails the check, and the first item
      // is selected instead.
      if (signatureAlgorithm < 0 || signatureAlgorithm >= m_comboBoxAlgorithm.Items.Count)
      {
        signatureAlgorithm = 0;
      }
      m_comboBoxAlgorithm.SelectedIndex = signatureAlgorithm;

      // The value is inverted: a checked box means edits to signed files are not allowed.
      m_checkBoxAllowEditsToSignedFiles.Checked = !APreferences.Keg.AllowEditsToSignedFiles;
    }

    public override void SaveSettings()
    {
      APreferences.Keg.SignaturePasswordTimeout = Decimal.ToInt32(m_numericUpDownPasswordTimeout.Value);
      APreferences.Keg.SignatureDigitalIDsPath = m_textBoxDigitalIDs.Text;
      APreferences.Keg.SignatureTrustedIdentitiesPath = m_textBoxTrustedIdentities.Text;
      // After the fallback in LoadSettings, saving writes 0, so the stored value no longer holds
      // an index the list lacks.
      APreferences.Keg.SignatureAlgorithm = (APreferences.AlgorithmEnum)m_comboBoxAlgorithm.SelectedIndex;
      APreferences.Keg.AllowEditsToSignedFiles = !m_checkBoxAllowEditsToSignedFiles.Checked;
    }

    public override bool ValidateSettings()
    {
      // A path equal to the stored one passes even if the file is gone; a changed path, including
      // an empty one, must name an existing file.
      if (m_textBoxDigitalIDs.Text != APreferences.Keg.SignatureDigitalIDsPath && !File.Exists(m_textBoxDigitalIDs.Text))
      {
        // Returning false at the first bad path skips the check of the second one.
        Redline.Core.DoErrorMessage(Resources.ErrStrErrorLoadingDigitalIDs);
        return false;
      }

      if (m_textBoxTrustedIdentities.Text != APreferences.Keg.SignatureTrustedIdentitiesPath && !File.Exists(m_textBoxTrustedIdentities.Text))
      {
        Redline.Core.DoErrorMessage(Resources.ErrStrErrorLoadingTrustedIDs);
        return false;
      }

      return true;
    }

    private void m_buttonDigitalIDsBrowse_Click(object sender, EventArgs e)
    {
      using OpenFileDialog ofd = new OpenFileDialog();

      // The dialog starts in the folder of the saved path, not the folder of the path currently
      // typed in the text box.
      ofd.InitialDirectory = Path.GetDirectoryName(APreferences.Keg.SignatureDigitalIDsPath);
      ofd.Filter = Resources.StrFilterXML;

      // Only OK replaces the text; the chosen file is checked later by ValidateSettings.
      if (ofd.ShowDialog(this) == DialogResult.OK)
        m_textBoxDigitalIDs.Text = ofd.FileName;
    }

    private void m_buttonTrustedIdentitiesBrowse_Click(object sender, EventArgs e)
    {
      using OpenFileDialog ofd = new OpenFileDialog();

      ofd.InitialDirectory = Path.GetDirectoryName(APreferences.Keg.SignatureTrustedIdentitiesPath);
      ofd.Filter = Resources.StrFilterXML;

      if (ofd.ShowDialog(this) == DialogResult.OK)
        m_textBoxTrustedIdentities.Text = ofd.FileName;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls; the algorithm combo stays empty here and is filled by the constructor
    /// afterwards.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelSignature));
      m_groupBoxSignature = new GroupBox();
      m_checkBoxAllowEditsToSignedFiles = new CheckBox();
      m_labelAlgorithm = new Label();
      m_comboBoxAlgorithm = new ComboBox();
      m_buttonTrustedIdentitiesBrowse = new Button();
      m_buttonDigitalIDsBrowse = new Button();
      m_textBoxTrustedIdentities = new TextBox();
      m_labelTrustedIdentities = new Label();
      m_textBoxDigitalIDs = new TextBox();
      m_labelDigitalIDs = new Label();
      m_labelMinutes = new Label();
      m_numericUpDownPasswordTimeout = new NumericUpDown();
      m_labelPasswordTimeout = new Label();
      m_groupBoxSignature.SuspendLayout();
      ((ISupportInitialize)m_numericUpDownPasswordTimeout).BeginInit();
      this.SuspendLayout();
      // 
      // m_groupBoxSignature
      // 
      m_groupBoxSignature.Controls.Add(m_checkBoxAllowEditsToSignedFiles);
      m_groupBoxSignature.Controls.Add(m_labelAlgorithm);
      m_groupBoxSignature.Controls.Add(m_comboBoxAlgorithm);
      m_groupBoxSignature.Controls.Add(m_buttonTrustedIdentitiesBrowse);
      m_groupBoxSignature.Controls.Add(m_buttonDigitalIDsBrowse);
      m_groupBoxSignature.Controls.Add(m_textBoxTrustedIdentities);
      m_groupBoxSignature.Controls.Add(m_labelTrustedIdentities);
      m_groupBoxSignature.Controls.Add(m_textBoxDigitalIDs);
      m_groupBoxSignature.Controls.Add(m_labelDigitalIDs);
      m_groupBoxSignature.Controls.Add(m_labelMinutes);
      m_groupBoxSignature.Controls.Add(m_numericUpDownPasswordTimeout);
      m_groupBoxSignature.Controls.Add(m_labelPasswordTimeout);
      resources.ApplyResources(m_groupBoxSignature, "groupBoxSignature");
      m_groupBoxSignature.Name = "groupBoxSignature";
      m_groupBoxSignature.TabStop = false;
      // 
      // m_checkBoxAllowEditsToSignedFiles
      // 
      resources.ApplyResources(m_checkBoxAllowEditsToSignedFiles, "checkBoxAllowEditsToSignedFiles");
      m_checkBoxAllowEditsToSignedFiles.Name = "checkBoxAllowEditsToSignedFiles";
      m_checkBoxAllowEditsToSignedFiles.UseVisualStyleBackColor = true;
      // 
      // m_labelAlgorithm
      // 
      resources.ApplyResources(m_labelAlgorithm, "labelAlgorithm");
      m_labelAlgorithm.Name = "labelAlgorithm";
      // 
      // m_comboBoxAlgorithm
      // 
      m_comboBoxAlgorithm.DropDownStyle = ComboBoxStyle.DropDownList;
      m_comboBoxAlgorithm.FormattingEnabled = true;
      resources.ApplyResources(m_comboBoxAlgorithm, "comboBoxAlgorithm");
      m_comboBoxAlgorithm.Name = "comboBoxAlgorithm";
      // 
      // m_buttonTrustedIdentitiesBrowse
      // 
      resources.ApplyResources(m_buttonTrustedIdentitiesBrowse, "buttonTrustedIdentitiesBrowse");
      m_buttonTrustedIdentitiesBrowse.Name = "buttonTrustedIdentitiesBrowse";
      m_buttonTrustedIdentitiesBrowse.UseVisualStyleBackColor = true;
      m_buttonTrustedIdentitiesBrowse.Click += new EventHandler(m_buttonTrustedIdentitiesBrowse_Click);
      // 
      // m_buttonDigitalIDsBrowse
      // 
      resources.ApplyResources(m_buttonDigitalIDsBrowse, "buttonDigitalIDsBrowse");
      m_buttonDigitalIDsBrowse.Name = "buttonDigitalIDsBrowse";
      m_buttonDigitalIDsBrowse.UseVisualStyleBackColor = true;
      m_buttonDigitalIDsBrowse.Click += new EventHandler(m_buttonDigitalIDsBrowse_Click);
      // 
      // m_textBoxTrustedIdentities
      // 
      resources.ApplyResources(m_textBoxTrustedIdentities, "textBoxTrustedIdentities");
      m_textBoxTrustedIdentities.Name = "textBoxTrustedIdentities";
      // 
      // m_labelTrustedIdentities
      // 
      resources.ApplyResources(m_labelTrustedIdentities, "labelTrustedIdentities");
      m_labelTrustedIdentities.Name = "labelTrustedIdentities";
      // 
      // m_textBoxDigitalIDs
      // 
      resources.ApplyResources(m_textBoxDigitalIDs, "textBoxDigitalIDs");
      m_textBoxDigitalIDs.Name = "textBoxDigitalIDs";
      // 
      // m_labelDigitalIDs
      // 
      resources.ApplyResources(m_labelDigitalIDs, "labelDigitalIDs");
      m_labelDigitalIDs.Name = "labelDigitalIDs";
      // 
      // m_labelMinutes
      // 
      resources.ApplyResources(m_labelMinutes, "labelMinutes");
      m_labelMinutes.Name = "labelMinutes";
      // 
      // m_numericUpDownPasswordTimeout
      // 
      m_numericUpDownPasswordTimeout.Increment = new decimal(new int[] { 5, 0, 0, 0 });
      resources.ApplyResources(m_numericUpDownPasswordTimeout, "numericUpDownPasswordTimeout");
      m_numericUpDownPasswordTimeout.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
      m_numericUpDownPasswordTimeout.Name = "numericUpDownPasswordTimeout";
      m_numericUpDownPasswordTimeout.Value = new decimal(new int[] { 5, 0, 0, 0 });
      // 
      // m_labelPasswordTimeout
      // 
      resources.ApplyResources(m_labelPasswordTimeout, "labelPasswordTimeout");
      m_labelPasswordTimeout.Name = "labelPasswordTimeout";
      // 
      // PreferencePanelSignature
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(m_groupBoxSignature);
      this.Name = "PreferencePanelSignature";
      m_groupBoxSignature.ResumeLayout(false);
      m_groupBoxSignature.PerformLayout();
      ((ISupportInitialize)m_numericUpDownPasswordTimeout).EndInit();
      this.ResumeLayout(false);
    }
  }
}
