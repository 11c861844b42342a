/*
 * Edits the snapshot preferences: the resolution choice and three checkboxes. The resolution combo
 * mixes one string item, meaning screen resolution, with boxed int DPI values. SaveSettings tells
 * them apart by type and stores -1 for the string, and LoadSettings maps any negative value back
 * to it. A stored DPI missing from the list is appended, so it can still be selected.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
  public class PreferencePanelSnapshot : APreferencePanel
  {
    private IContainer components;
    private GroupBox m_groupBoxSnapshot;
    private CheckBox m_checkBoxIncludeMarkupsInSnapshots;
    private CheckBox m_checkBoxTakeVectorSnapshots;
    private ComboBox m_comboBoxSnapshotResolution;
    private Label m_labelSnapshotResolution;
    private CheckBox m_checkBoxIncludeMarkupsInSnapshotsFromSpaces;

    public PreferencePanelSnapshot()
    {
      this.InitializeComponent();
    }

    public override string Category
    {
      get { return Resources.StrPreferencePanelSnapshot; }
    }

    public override string Key
    {
      get { return "Snapshot"; }
    }

    public override void LoadSettings()
    {
      //populate resolution with the display first, then all other values
      m_comboBoxSnapshotResolution.Items.Clear();
      // Index 0 is the only string item; SaveSettings relies on its type, not its text.
      m_comboBoxSnapshotResolution.Items.Add(Resources.StrScreen);
      // Boxed ints compare by value, so Contains and SelectedItem below can find a stored int
      // among them.
      m_comboBoxSnapshotResolution.Items.Add(72);
      m_comboBoxSnapshotResolution.Items.Add(96);
      m_comboBoxSnapshotResolution.Items.Add(120);
      m_comboBoxSnapshotResolution.Items.Add(150);
      m_comboBoxSnapshotResolution.Items.Add(200);
      m_comboBoxSnapshotResolution.Items.Add(250);
      m_comboBoxSnapshotResolution.Items.Add(300);
      m_comboBoxSnapshotResolution.Items.Add(350);
      m_comboBoxSnapshotResolution.Items.Add(400);
      m_comboBoxSnapshotResolution.Items.Add(450);
      m_comboBoxSnapshotResolution.Items.Add(600);

      int snapRes = APreferences.Keg.SnapshotResolution;
      // Any negative value selects the screen item, including the -1 written by SaveSettings.
      if (snapRes < 0)
      {
        m_comboBoxSnapshotResolution.SelectedIndex = 0;
      }
      else
      {
        // A stored resolution not in the list is added to it, so that it can be selected.
        if (!m_comboBoxSnapshotResolution.Items.Contains(snapRes))
        {
          // For example, a stored 550 is appended after 600 rather than in order; clearing the
          // list first keeps repeated loads from adding it twice.
          m_comboBoxSnapshotResolution.Items.Add(snapRes);
        }
        m_comboBoxSnapshotResolution.SelectedItem = snapRes;
      }

      m_checkBoxTakeVectorSnapshots.Checked = APreferences.Keg.SnapshotTakeVector;
      m_checkBoxIncludeMarkupsInSnapshots.Checked = APreferences.Keg.SnapshotIncludeMarkups;
      m_checkBoxIncludeMarkupsInSnapshotsFromSpaces.Checked = APreferences.Keg.SnapshotIncludeMarkupsFromSpaces;
    }

    public override void SaveSettings()
    {
      // LoadSettings always leaves an item selected, so when the item is not the string, the cast
      // below has a boxed int to unbox.
      if (m_comboBoxSnapshotResolution.SelectedItem is string)
      {
        APreferences.Keg.SnapshotResolution = -1;
      }
      else
      {
        APreferences.Keg.SnapshotResolution = (int)m_comboBoxSnapshotResolution.SelectedItem;
      }

      APreferences.Keg.SnapshotTakeVector = m_checkBoxTakeVectorSnapshots.Checked;
      APreferences.Keg.SnapshotIncludeMarkups = m_checkBoxIncludeMarkupsInSnapshots.Checked;
      APreferences.Keg.SnapshotIncludeMarkupsFromSpaces = m_checkBoxIncludeMarkupsInSnapshotsFromSpaces.Checked;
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
    /// Builds the controls; the resolution combo has no items until LoadSettings fills it.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePanelSnapshot));
      m_groupBoxSnapshot = new GroupBox();
      m_checkBoxIncludeMarkupsInSnapshotsFromSpaces = new CheckBox();
      m_checkBoxIncludeMarkupsInSnapshots = new CheckBox();
      m_checkBoxTakeVectorSnapshots = new CheckBox();
      m_comboBoxSnapshotResolution = new ComboBox();
      m_labelSnapshotResolution = new Label();
      m_groupBoxSnapshot.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_groupBoxSnapshot
      // 
      m_groupBoxSnapshot.Controls.Add(m_checkBoxIncludeMarkupsInSnapshotsFromSpaces);
      m_groupBoxSnapshot.Controls.Add(m_checkBoxIncludeMarkupsInSnapshots);
      m_groupBoxSnapshot.Controls.Add(m_checkBoxTakeVectorSnapshots);
      m_groupBoxSnapshot.Controls.Add(m_comboBoxSnapshotResolution);
      m_groupBoxSnapshot.Controls.Add(m_labelSnapshotResolution);
      resources.ApplyResources(m_groupBoxSnapshot, "groupBoxSnapshot");
      m_groupBoxSnapshot.Name = "groupBoxSnapshot";
      m_groupBoxSnapshot.TabStop = false;
      // 
      // m_checkBoxIncludeMarkupsInSnapshotsFromSpaces
      // 
      resources.ApplyResources(m_checkBoxIncludeMarkupsInSnapshotsFromSpaces, "checkBoxIncludeMarkupsInSnapshotsFromSpaces");
      m_checkBoxIncludeMarkupsInSnapshotsFromSpaces.Name = "checkBoxIncludeMarkupsInSnapshotsFromSpaces";
      m_checkBoxIncludeMarkupsInSnapshotsFromSpaces.UseVisualStyleBackColor = true;
      // 
      // m_checkBoxIncludeMarkupsInSnapshots
      // 
      resources.ApplyResources(m_checkBoxIncludeMarkupsInSnapshots, "checkBoxIncludeMarkupsInSnapshots");
      m_checkBoxIncludeMarkupsInSnapshots.Name = "checkBoxIncludeMarkupsInSnapshots";
      m_checkBoxIncludeMarkupsInSnapshots.UseVisualStyleBackColor = true;
      // 
      // m_checkBoxTakeVectorSnapshots
      // 
      resources.ApplyResources(m_checkBoxTakeVectorSnapshots, "checkBoxTakeVectorSnapshots");
      m_checkBoxTakeVectorSnapshots.Name = "checkBoxTakeVectorSnapshots";
      m_checkBoxTakeVectorSnapshots.UseVisualStyleBackColor = true;
      // 
      // m_comboBoxSnapshotResolution
      // 
      m_comboBoxSnapshotResolution.DropDownStyle = ComboBoxStyle.DropDownList;
      m_comboBoxSnapshotResolution.FormattingEnabled = true;
      resources.ApplyResources(m_comboBoxSnapshotResolution, "comboBoxSnapshotResolution");
      m_comboBoxSnapshotResolution.Name = "comboBoxSnapshotResolution";
      // 
      // m_labelSnapshotResolution
      // 
      resources.ApplyResources(m_labelSnapshotResolution, "labelSnapshotResolution");
      m_labelSnapshotResolution.Name = "labelSnapshotResolution";
      // 
      // PreferencePanelSnapshot
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(m_groupBoxSnapshot);
      this.Name = "PreferencePanelSnapshot";
      m_groupBoxSnapshot.ResumeLayout(false);
      m_groupBoxSnapshot.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
