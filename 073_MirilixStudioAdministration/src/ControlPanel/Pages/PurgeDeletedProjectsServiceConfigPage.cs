/*
 * Shows a preferences page for purging deleted projects and limiting project item revisions. The
 * constructor stores a host preferences object and a model; OnSetup copies the model into the
 * controls, and OnApply copies the controls back into the model and then into
 * GlobalSettings.PurgeProjectSettings. Every edit sets Dirty, which turns the host's Apply button
 * on or off. The two day-count handlers enforce that items wait no longer than projects.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Studio.Administration.Models;
using Mirilix.Studio.Administration.Utilities;
using Mirilix.Studio.Data;
using Mirilix.Utilities.GUI.Preferences;

namespace Mirilix.Studio.Administration.ControlPanel.Pages
{
  public class PurgeDeletedProjectsServiceConfigPage : UserControl, IPreferencePageEx
  {
    private bool m_Dirty;
    private IContainer components;
    private ErrorProvider errorProvider;
    private GroupBox groupBoxPurge;
    private Label labelRevisionsSuffix;
    private Label labelKeepRevisions;
    private CheckBox cbControlRevision;
    private Label labelItemDaysWaited;
    private Label labelItemsDaysPrompt;
    private Label labelNumberOfDaysProject;
    private Label labelProjectsDaysPrompt;
    private CheckBox cbPurgeDeletedProject;
    private NumericUpDown nudKeepRevisionsAmount;
    private NumericUpDown nudDaysWaitedDocument;
    private NumericUpDown nudDaysWaited;
    private string m_Title;
    private IPreferences m_Preferences;

    public PurgeDeletedProjectsServiceConfigPage()
    {
      InitializeComponent();
    }

    public PurgeDeletedProjectsServiceConfigPage(IPreferences pPreferences, PurgeDeletedProjectsConfigModel pModel) : this()
    {
      Preferences = pPreferences;
      Title = "Purge Projects Configuration";
      ModelToUse = pModel;
      // The field is set directly because the Dirty setter would reach into the host's Apply
      // button during construction.
      m_Dirty = false;
    }

    private PurgeDeletedProjectsConfigModel ModelToUse { get; set; }

    public string Title
    {
      get { return m_Title; }
      set { m_Title = value; }
    }

    public bool Dirty
    {
      get { return m_Dirty; }
      // Preferences must already be assigned, since both branches use
      // Preferences.PreferencesApplyButton.
      set
      {
        m_Dirty = value;
        if (m_Dirty)
        {
          Preferences.PreferencesApplyButton.Enabled = true;
        }
        else
        {
          Preferences.PreferencesApplyButton.Enabled = false;
        }
      }
    }

    public IPreferences Preferences
    {
      get { return m_Preferences; }
      private set { m_Preferences = value; }
    }

    public UserControl GetUserControl()
    {
      return this;
    }

    /// <summary>
    /// Setup populates our controls from the model
    /// </summary>
    public void OnSetup()
    {
      // Each assignment fires its change handler, which sets Dirty to true, so Dirty is reset at
      // the end. The model values must be at least 1, the controls' Minimum, or the Value setters
      // throw. The item-days model value goes into nudDaysWaited and the project-days value into
      // nudDaysWaitedDocument.
      cbPurgeDeletedProject.Checked = ModelToUse.ProjectPurgingEnabled;
      nudDaysWaited.Value = ModelToUse.PurgeProjectItemAfterDays;
      nudDaysWaitedDocument.Value = ModelToUse.PurgeProjectAfterDays;
      cbControlRevision.Checked = ModelToUse.RevisionManagementEnabled;
      nudKeepRevisionsAmount.Value = ModelToUse.MaximumProjectItemRevisionsToKeep;

      // Needed because CheckedChanged only fires on an actual change, so an unchanged checkbox
      // would leave its fields' enabled state unset.
      EnableChildControls();
      Dirty = false;
    }

    private void EnableChildControls()
    {
      nudDaysWaitedDocument.Enabled = ModelToUse.ProjectPurgingEnabled;
      nudDaysWaited.Enabled = ModelToUse.ProjectPurgingEnabled;
      nudKeepRevisionsAmount.Enabled = ModelToUse.RevisionManagementEnabled;  
    }

    public void OnActivate()
    {
      // Nothing to do here
    }

    /// <summary>
    /// OnApply saves the configuration to the global settings
    /// </summary>
    public bool OnApply()
    {
      // ValidateChildren runs the Validating handlers that refill blank fields. The explicit
      // comparison is needed because the ValueChanged handlers only flag a bad pair. With 30
      // project days and 45 item days, nothing is saved and false is returned.
      if (ValidateChildren() && nudDaysWaited.Value <= nudDaysWaitedDocument.Value)
      {
        // The model is updated first so the global settings below receive the control values.
        ApplyChanges();

        GlobalSettings.PurgeProjectSettings.ProjectPurgingEnabled = ModelToUse.ProjectPurgingEnabled;
        GlobalSettings.PurgeProjectSettings.PurgeProjectAfterDays = ModelToUse.PurgeProjectAfterDays;
        GlobalSettings.PurgeProjectSettings.PurgeProjectItemAfterDays = ModelToUse.PurgeProjectItemAfterDays;
        GlobalSettings.PurgeProjectSettings.RevisionManagementEnabled = ModelToUse.RevisionManagementEnabled;
        GlobalSettings.PurgeProjectSettings.MaximumProjectItemRevisionsToKeep = ModelToUse.MaximumProjectItemRevisionsToKeep;
        Dirty = false;

        return true;
      }
      return false;
    }

    public void OnShow()
    {
      // Nothing to do here
    }

    public void OnHide()
    {
      // Nothing to do here
    }

    public bool OnCancel()
    {
      // Nothing to do here
      return true;
    }

    private void ApplyChanges()
    {
      ModelToUse.ProjectPurgingEnabled = cbPurgeDeletedProject.Checked;
      // Each cast from decimal to int stays in range because every control allows only whole
      // numbers from 1 to int.MaxValue.
      ModelToUse.PurgeProjectItemAfterDays = (int)nudDaysWaited.Value;
      ModelToUse.PurgeProjectAfterDays = (int)nudDaysWaitedDocument.Value;
      ModelToUse.RevisionManagementEnabled = cbControlRevision.Checked;
      ModelToUse.MaximumProjectItemRevisionsToKeep = (int)nudKeepRevisionsAmount.Value;
    }

    private void ClearErrors()
    {
      errorProvider.ClearError(cbPurgeDeletedProject);
      errorProvider.ClearError(nudDaysWaited);
      errorProvider.ClearError(nudDaysWaitedDocument);
      errorProvider.ClearError(cbControlRevision);
      errorProvider.ClearError(nudKeepRevisionsAmount);
    }

    private void CbPurgeDeletedProjectCheckChanged(object sender, EventArgs e)
    {
      nudDaysWaitedDocument.Enabled = cbPurgeDeletedProject.Checked;
      nudDaysWaited.Enabled = cbPurgeDeletedProject.Checked;
      // Dirty is set even when a box is toggled back to its earlier state.
      Dirty = true;
    }

    private void NudDaysWaitedDocumentValidating(object sender, CancelEventArgs e)
    {
      // A cleared box falls back to the model's value, which is the last applied or loaded one.
      // Text is also rewritten so the box shows the number again.
      if (String.IsNullOrEmpty(nudDaysWaitedDocument.Text))
      {
        nudDaysWaitedDocument.Value = ModelToUse.PurgeProjectAfterDays;
        nudDaysWaitedDocument.Text = ModelToUse.PurgeProjectAfterDays.ToString();
      }
    }

    private void NudDaysWaitedDocumentValueChanged(object sender, EventArgs e)
    {
      // With 10 project days and 14 item days, the error goes on the project label and Apply is
      // disabled. Otherwise both labels are cleared, because either handler may have set its own
      // error.
      if (nudDaysWaitedDocument.Value < nudDaysWaited.Value)
      {
        errorProvider.SetError(labelNumberOfDaysProject, "The number of days to wait before deletion of the project can not be less then the number of days to wait before deletion of a project item.");
        Dirty = false;
      }
      else
      {
        errorProvider.ClearError(labelNumberOfDaysProject);
        errorProvider.ClearError(labelItemDaysWaited);
        Dirty = true;
      }
    }

    private void NudDaysWaitedValueChanged(object sender, EventArgs e)
    {
      // Same rule as the project-days handler, but the error is placed on the item label.
      if (nudDaysWaitedDocument.Value < nudDaysWaited.Value)
      {
        errorProvider.SetError(labelItemDaysWaited, "The number of days to wait before deletion of a project item can not be greater then the number of days to wait before deletion of the project.");
        Dirty = false;
      }
      else
      {
        errorProvider.ClearError(labelNumberOfDaysProject);
        errorProvider.ClearError(labelItemDaysWaited);
        Dirty = true;
      }
    }

    private void CbControlRevisionCheckChanged(object sender, EventArgs e)
    {
      nudKeepRevisionsAmount.Enabled = cbControlRevision.Checked;
      Dirty = true;
    }

    private void NudDaysWaitedValidating(object sender, CancelEventArgs e)
    {
      if (String.IsNullOrEmpty(nudDaysWaited.Text))
      {
        nudDaysWaited.Value = ModelToUse.PurgeProjectItemAfterDays;
        nudDaysWaited.Text = ModelToUse.PurgeProjectItemAfterDays.ToString();
      }
    }

    private void NudRevisionValidating(object sender, CancelEventArgs e)
    {
      if (String.IsNullOrEmpty(nudKeepRevisionsAmount.Text))
      {
        nudKeepRevisionsAmount.Value = ModelToUse.MaximumProjectItemRevisionsToKeep;
        nudKeepRevisionsAmount.Text = ModelToUse.MaximumProjectItemRevisionsToKeep.ToString();
      }
    }

    public bool RequiresRestart
    {
      get { return false; }
    }

    /// <summary>
    /// Tells the host that applying these settings needs a job queue restart but no application
    /// restart.
    /// </summary>
    public bool RequiresJobQueueRestart
    {
      get { return true; }
    }

    public void OnAppliedChanges()
    {
      // Nothing to do here
    }

    private void NudRevisionValueChanged(object sender, EventArgs e)
    {
      Dirty = true;
    }

    /// <summary>
    /// components owns the ErrorProvider, so disposing it also releases that provider.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// All three number boxes accept whole numbers from 1 to int.MaxValue. The ValueChanged,
    /// CheckedChanged and Validating handlers are attached here.
    /// AutoValidate.EnableAllowFocusChange runs Validating when focus leaves a box without keeping
    /// focus there.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      this.errorProvider = new ErrorProvider(this.components);
      this.groupBoxPurge = new GroupBox();
      this.nudDaysWaitedDocument = new NumericUpDown();
      this.nudDaysWaited = new NumericUpDown();
      this.nudKeepRevisionsAmount = new NumericUpDown();
      this.labelRevisionsSuffix = new Label();
      this.labelKeepRevisions = new Label();
      this.cbControlRevision = new CheckBox();
      this.labelItemDaysWaited = new Label();
      this.labelItemsDaysPrompt = new Label();
      this.labelNumberOfDaysProject = new Label();
      this.labelProjectsDaysPrompt = new Label();
      this.cbPurgeDeletedProject = new CheckBox();
      ((ISupportInitialize)(this.errorProvider)).BeginInit();
      this.groupBoxPurge.SuspendLayout();
      ((ISupportInitialize)(this.nudDaysWaitedDocument)).BeginInit();
      ((ISupportInitialize)(this.nudDaysWaited)).BeginInit();
      ((ISupportInitialize)(this.nudKeepRevisionsAmount)).BeginInit();
      this.SuspendLayout();
      // 
      // errorProvider
      // 
      this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
      this.errorProvider.ContainerControl = this;
      // 
      // groupBoxPurge
      // 
      this.groupBoxPurge.Controls.Add(this.nudDaysWaitedDocument);
      this.groupBoxPurge.Controls.Add(this.nudDaysWaited);
      this.groupBoxPurge.Controls.Add(this.nudKeepRevisionsAmount);
      this.groupBoxPurge.Controls.Add(this.labelRevisionsSuffix);
      this.groupBoxPurge.Controls.Add(this.labelKeepRevisions);
      this.groupBoxPurge.Controls.Add(this.cbControlRevision);
      this.groupBoxPurge.Controls.Add(this.labelItemDaysWaited);
      this.groupBoxPurge.Controls.Add(this.labelItemsDaysPrompt);
      this.groupBoxPurge.Controls.Add(this.labelNumberOfDaysProject);
      this.groupBoxPurge.Controls.Add(this.labelProjectsDaysPrompt);
      this.groupBoxPurge.Controls.Add(this.cbPurgeDeletedProject);
      this.groupBoxPurge.Dock = DockStyle.Fill;
      this.groupBoxPurge.Location = new Point(0, 0);
      this.groupBoxPurge.Name = "groupBoxPurge";
      this.groupBoxPurge.Padding = new Padding(3, 10, 3, 3);
      this.groupBoxPurge.Size = new Size(500, 387);
      this.groupBoxPurge.TabIndex = 23;
      this.groupBoxPurge.TabStop = false;
      this.groupBoxPurge.Text = "Purge Projects Configuration";
      // 
      // nudDaysWaitedDocument
      // 
      this.nudDaysWaitedDocument.Location = new Point(250, 90);
      this.nudDaysWaitedDocument.Maximum = new decimal(int.MaxValue);
      this.nudDaysWaitedDocument.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.nudDaysWaitedDocument.Name = "nudDaysWaitedDocument";
      this.nudDaysWaitedDocument.Size = new Size(74, 22);
      this.nudDaysWaitedDocument.TabIndex = 13;
      this.nudDaysWaitedDocument.TextAlign = HorizontalAlignment.Right;
      this.nudDaysWaitedDocument.Value = new decimal(new int[] { 1, 0, 0, 0 });
      this.nudDaysWaitedDocument.ValueChanged += new EventHandler(this.NudDaysWaitedDocumentValueChanged);
      this.nudDaysWaitedDocument.Validating += new CancelEventHandler(this.NudDaysWaitedDocumentValidating);
      // 
      // nudDaysWaited
      // 
      this.nudDaysWaited.Location = new Point(250, 131);
      this.nudDaysWaited.Maximum = new decimal(int.MaxValue);
      this.nudDaysWaited.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.nudDaysWaited.Name = "nudDaysWaited";
      this.nudDaysWaited.Size = new Size(74, 22);
      this.nudDaysWaited.TabIndex = 12;
      this.nudDaysWaited.TextAlign = HorizontalAlignment.Right;
      this.nudDaysWaited.Value = new decimal(new int[] { 1, 0, 0, 0 });
      this.nudDaysWaited.ValueChanged += new EventHandler(this.NudDaysWaitedValueChanged);
      this.nudDaysWaited.Validating += new CancelEventHandler(this.NudDaysWaitedValidating);
      // 
      // nudKeepRevisionsAmount
      // 
      this.nudKeepRevisionsAmount.Location = new Point(251, 214);
      this.nudKeepRevisionsAmount.Maximum = new decimal(int.MaxValue);
      this.nudKeepRevisionsAmount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.nudKeepRevisionsAmount.Name = "nudKeepRevisionsAmount";
      this.nudKeepRevisionsAmount.Size = new Size(74, 22);
      this.nudKeepRevisionsAmount.TabIndex = 11;
      this.nudKeepRevisionsAmount.TextAlign = HorizontalAlignment.Right;
      this.nudKeepRevisionsAmount.Value = new decimal(new int[] { 1, 0, 0, 0 });
      this.nudKeepRevisionsAmount.ValueChanged += new EventHandler(this.NudRevisionValueChanged);
      this.nudKeepRevisionsAmount.Validating += new CancelEventHandler(this.NudRevisionValidating);
      // 
      // labelRevisionsSuffix
      // 
      this.labelRevisionsSuffix.AutoSize = true;
      this.labelRevisionsSuffix.Location = new Point(338, 219);
      this.labelRevisionsSuffix.Name = "labelRevisionsSuffix";
      this.labelRevisionsSuffix.Size = new Size(119, 17);
      this.labelRevisionsSuffix.TabIndex = 10;
      this.labelRevisionsSuffix.Text = "revisions";
      // 
      // labelKeepRevisions
      // 
      this.labelKeepRevisions.AutoSize = true;
      this.labelKeepRevisions.Location = new Point(87, 219);
      this.labelKeepRevisions.Name = "labelKeepRevisions";
      this.labelKeepRevisions.Size = new Size(151, 17);
      this.labelKeepRevisions.TabIndex = 8;
      this.labelKeepRevisions.Text = "Revisions to keep";
      this.labelKeepRevisions.TextAlign = ContentAlignment.TopRight;
      // 
      // cbControlRevision
      // 
      this.cbControlRevision.AutoSize = true;
      this.cbControlRevision.Font = new Font(FontFamily.GenericSansSerif, 7.8F, FontStyle.Bold, GraphicsUnit.Point, 0);
      this.cbControlRevision.Location = new Point(34, 178);
      this.cbControlRevision.Name = "cbControlRevision";
      this.cbControlRevision.Size = new Size(339, 21);
      this.cbControlRevision.TabIndex = 7;
      this.cbControlRevision.Text = "Enable revision management";
      this.cbControlRevision.UseVisualStyleBackColor = true;
      this.cbControlRevision.CheckedChanged += new EventHandler(this.CbControlRevisionCheckChanged);
      // 
      // labelItemDaysWaited
      // 
      this.labelItemDaysWaited.AutoSize = true;
      this.labelItemDaysWaited.Location = new Point(338, 136);
      this.labelItemDaysWaited.Name = "labelItemDaysWaited";
      this.labelItemDaysWaited.Size = new Size(71, 17);
      this.labelItemDaysWaited.TabIndex = 6;
      this.labelItemDaysWaited.Text = "days";
      // 
      // labelItemsDaysPrompt
      // 
      this.labelItemsDaysPrompt.AutoSize = true;
      this.labelItemsDaysPrompt.Location = new Point(57, 136);
      this.labelItemsDaysPrompt.Name = "labelItemsDaysPrompt";
      this.labelItemsDaysPrompt.Size = new Size(182, 17);
      this.labelItemsDaysPrompt.TabIndex = 4;
      this.labelItemsDaysPrompt.Text = "Deleted project items";
      this.labelItemsDaysPrompt.TextAlign = ContentAlignment.TopRight;
      // 
      // labelNumberOfDaysProject
      // 
      this.labelNumberOfDaysProject.AutoSize = true;
      this.labelNumberOfDaysProject.Location = new Point(338, 95);
      this.labelNumberOfDaysProject.Name = "labelNumberOfDaysProject";
      this.labelNumberOfDaysProject.Size = new Size(71, 17);
      this.labelNumberOfDaysProject.TabIndex = 3;
      this.labelNumberOfDaysProject.Text = "days";
      // 
      // labelProjectsDaysPrompt
      // 
      this.labelProjectsDaysPrompt.AutoSize = true;
      this.labelProjectsDaysPrompt.Location = new Point(87, 95);
      this.labelProjectsDaysPrompt.Name = "labelProjectsDaysPrompt";
      this.labelProjectsDaysPrompt.Size = new Size(152, 17);
      this.labelProjectsDaysPrompt.TabIndex = 1;
      this.labelProjectsDaysPrompt.Text = "Deleted projects";
      this.labelProjectsDaysPrompt.TextAlign = ContentAlignment.TopRight;
      // 
      // cbPurgeDeletedProject
      // 
      this.cbPurgeDeletedProject.AutoSize = true;
      this.cbPurgeDeletedProject.Font = new Font(FontFamily.GenericSansSerif, 7.8F, FontStyle.Bold, GraphicsUnit.Point, 0);
      this.cbPurgeDeletedProject.Location = new Point(34, 52);
      this.cbPurgeDeletedProject.Name = "cbPurgeDeletedProject";
      this.cbPurgeDeletedProject.Size = new Size(231, 21);
      this.cbPurgeDeletedProject.TabIndex = 0;
      this.cbPurgeDeletedProject.Text = "Enable purging";
      this.cbPurgeDeletedProject.UseVisualStyleBackColor = true;
      this.cbPurgeDeletedProject.CheckedChanged += new EventHandler(this.CbPurgeDeletedProjectCheckChanged);
      // 
      // PurgeDeletedProjectsServiceConfigPage
      // 
      this.AutoScaleDimensions = new SizeF(8F, 16F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoValidate = AutoValidate.EnableAllowFocusChange;
      this.Controls.Add(this.groupBoxPurge);
      this.Name = "PurgeDeletedProjectsServiceConfigPage";
      this.Size = new Size(500, 387);
      ((ISupportInitialize)(this.errorProvider)).EndInit();
      this.groupBoxPurge.ResumeLayout(false);
      this.groupBoxPurge.PerformLayout();
      ((ISupportInitialize)(this.nudDaysWaitedDocument)).EndInit();
      ((ISupportInitialize)(this.nudDaysWaited)).EndInit();
      ((ISupportInitialize)(this.nudKeepRevisionsAmount)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
