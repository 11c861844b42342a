/*
 * Hosts the Studio Administration preferences window: it builds one page per configuration area
 * from the shared Model, saves dirty pages and, when a page asks for it, restarts the running
 * services. Saving goes through the ApplyChanges override, which asks the user about restarting,
 * lets PreferencesBase write the configuration, then queues stop, certificate, account and start
 * commands on a Dispatch. The Tools menu registers or unregisters through RegStein, and the form
 * re-checks registration afterwards so that only one of its two items is enabled. Restarts read
 * the certificate and account values from the same Model that was handed to the pages.
 */
namespace Mirilix.Studio.Administration.ControlPanel
{
  using Mirilix.Core.Utilities.Extensions;
  using Mirilix.Registration;
  using Mirilix.Studio.Administration.ControlPanel.Dialogs;
  using Mirilix.Studio.Administration.ControlPanel.Pages;
  using Mirilix.Studio.Administration.Preferences;
  using Mirilix.Studio.Administration.Properties;
  using Mirilix.Studio.Administration.Utilities;
  using log4net;
  using System;
  using System.Diagnostics;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;
  using System.Windows.Forms;
  using System.Drawing;
  using System.IO;

  public class Preferences : PreferencesBase
  {
    #region Member Variables

    /// <summary>
    /// Kept so that RestartSoftwareServicesAndApplications can read the certificate hash and
    /// service account settings after the pages have edited them.
    /// </summary>
    private Model m_oModel;

    /// <summary>
    /// The logger is named after the declaring type. It only records the start of a full restart.
    /// </summary>
    private readonly ILog m_oLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    /// <summary>
    /// Shown as "Register". It is enabled only while RegStein reports that registration 600 is
    /// absent.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem runWorkerServicesInProcessToolStripMenuItem;
    /// <summary>
    /// Shown as "Unregister". Its Enabled state is always set to the opposite of the item above.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem runWorkersServicesInThreadedModeToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem restartServicesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openFolderToolStripMenuItem;

    #endregion

    #region Constructor

    public Preferences(Model pModel)
    {
      // Runs first so that the inherited panels are resized and the menu is in place before any
      // page is added.
      this.InitializeComponent();

      // Init member vars
      this.m_oModel = pModel;

      // Add the preference pages here
      this.Pages.Add(new StatusPage(this, pModel));
      // Each page gets this form and only the sub-model it edits, not the whole Model; only
      // StatusPage receives the full Model.
      this.Pages.Add(new ConnectionStringPage(this, pModel.ConnectionStringModel));
      this.Pages.Add(new StudioSessionOptionsPage(this, pModel.StudioSessionOptionsModel));
      this.Pages.Add(new PortalConfigPage(this, pModel.PortalConfigModel));
      this.Pages.Add(new EmailerServiceConfigPage(this, pModel.EmailerServiceConfigModel));
      this.Pages.Add(new SessionManagerServiceConfigPage(this, pModel.SessionManagerServiceConfigModel));
      this.Pages.Add(new UserNotifierServiceConfigPage(this, pModel.UserNotifierServiceConfigModel));
      this.Pages.Add(new CertificateConfigPage(this, pModel.CertificateConfigModel));
      this.Pages.Add(new JobQueueConfigPage(this, pModel.JobQueueConfigModel));
      this.Pages.Add(new PurgeDeletedProjectsServiceConfigPage(this, pModel.PurgeDeletedProjectsConfigModel));
    }

    #endregion

    #region Methods

    public void DisplaySMTPSettings()
    {
      // Finds the page by type and selects it in the list box by its Title. If no emailer page was
      // added, nothing happens.
      IPreferencePageEx oPreferencePageBase = this.Pages.FirstOrDefault(e => e is EmailerServiceConfigPage);
      if (oPreferencePageBase != null)
        this.m_oPreferencesPageListBox.SelectedItem = oPreferencePageBase.Title;
    }

    #endregion

    #region Control Event Handling

    private void Preferences_Load(object sender, EventArgs e)
    {
      // Registration is checked before and after ShowInProcess with a false final argument. Only a
      // change from unregistered to registered leads to the restart prompt.
      RegStein oRegStein = new RegStein(false, false);
      bool bRegistered = oRegStein.IsRegistered(600);
      bool bDebug = oRegStein.ShowInProcess(IntPtr.Zero, false, new int[] { 600 }, false);
      bool bDebugRegistered = oRegStein.IsRegistered(600);

      if (!bRegistered)
      {
        if (bDebug)
        {
          if (bDebugRegistered)
          {
            // This calls PreferencesBase.ApplyChanges, not the override below, so the dirty-page
            // restart prompt is skipped here. The services restart only if the base save succeeds.
            if (MessageBox.Show(Administration.Strings.RestartWorkerProcesses, Administration.Strings.Services, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
              if (base.ApplyChanges())
                this.RestartSoftwareServicesAndApplications();
          }
        }
      }

      // Whatever branch ran, the menu reflects the second IsRegistered result, taken after
      // ShowInProcess.
      this.runWorkerServicesInProcessToolStripMenuItem.Enabled = !bDebugRegistered;
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Enabled = bDebugRegistered;
    }

    /// <summary>
    /// The designer wires this handler to the "Register" item. It differs from the Load path by
    /// passing true as ShowInProcess's last argument.
    /// </summary>
    private void RunWorkersServicesInThreadedModeToolStripMenuItem_Click(object sender, EventArgs e)
    {
      RegStein oRegStein = new RegStein(false, false);
      bool bSuccess = oRegStein.ShowInProcess(IntPtr.Zero, false, new int[] { 600 }, true);
      if (bSuccess)
      {
        if (MessageBox.Show(Administration.Strings.RestartWorkerProcesses, Administration.Strings.Services, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          if (base.ApplyChanges())
            this.RestartSoftwareServicesAndApplications();
      }

      // Registration is read again because ShowInProcess may have changed it even when it returned
      // false.
      bool bDebugRegistered = oRegStein.IsRegistered(600);
      this.runWorkerServicesInProcessToolStripMenuItem.Enabled = !bDebugRegistered;
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Enabled = bDebugRegistered;
    }

    /// <summary>
    /// The designer wires this handler to the "Unregister" item. The restart prompt appears whether
    /// or not Unregister changed anything.
    /// </summary>
    private void UnregsiterWorkerServiceDebugKeyToolStripMenuItem_Click(object sender, EventArgs e)
    {
      RegStein oRegStein = new RegStein(false, false);
      oRegStein.Unregister(IntPtr.Zero, 600, true);
      bool bRegistered = oRegStein.IsRegistered(600);

      if (MessageBox.Show(Administration.Strings.RestartWorkerProcesses, Administration.Strings.Services, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        if (base.ApplyChanges())
          this.RestartSoftwareServicesAndApplications();

      this.runWorkerServicesInProcessToolStripMenuItem.Enabled = !bRegistered;
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Enabled = bRegistered;
    }

    private void RestartServicesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.RestartSoftwareServicesAndApplications();
    }

    /// <summary>
    /// Commands run in the order they are queued, and each wait command separates the phases.
    /// Stopping everything before the certificate and account changes means no running process
    /// holds the old settings. The result is false only when the progress dialog returns Abort or
    /// Cancel.
    /// </summary>
    private bool RestartSoftwareServicesAndApplications()
    {
      Dispatch oDispatch = new Dispatch();
      QueueBuilder oQueueBuilder = new QueueBuilder(oDispatch.Commands);

      // STOP BACKEND FIRST TO AVOID ANY API CALLS
      oQueueBuilder.BuildStopServiceCommand(Constants.EmailerServiceName, "Emailer Service");
      oQueueBuilder.BuildStopServiceCommand(Constants.JobQueueServiceName, "Job Queue Service");
      oQueueBuilder.BuildStopSiteCommand(Constants.BackendServicesSiteName);
      oQueueBuilder.BuildWaitCommand();

      // STOP FRONT END NEXT SO NO DB CALLS CAN HAPPEN
      oQueueBuilder.BuildStopAppPoolCommand(Constants.PortalAppPool);
      oQueueBuilder.BuildWaitCommand();

      // UPDATE FRONTEND CERTIFICATE BINDINGS    
      oQueueBuilder.BuildChangeWebsiteCertificateCommand(this.m_oModel.CertificateConfigModel.CertificateHash);
      oQueueBuilder.BuildWaitCommand();

      // UPDATE EXE USERNAME/PASSWORD IN WINDOWS REGISTRY AND SET SITE ACCOUNT PROPERY
      if (this.m_oModel.ConnectionStringModel.UseWindowsAuthentication)
      {
        oQueueBuilder.BuildRunServiceAsCommand(Constants.EmailerServiceName, this.m_oModel.ConnectionStringModel.ServiceAccountName, this.m_oModel.ConnectionStringModel.ServiceAccountPassword);
        oQueueBuilder.BuildRunServiceAsCommand(Constants.JobQueueServiceName, this.m_oModel.ConnectionStringModel.ServiceAccountName, this.m_oModel.ConnectionStringModel.ServiceAccountPassword);
        oQueueBuilder.BuildRunWebsiteAsCommand(Constants.BackendServicesSiteName, this.m_oModel.ConnectionStringModel.ServiceAccountName, this.m_oModel.ConnectionStringModel.ServiceAccountPassword);
      }
      else if (this.m_oModel.ConnectionStringModel.UseSQLAuthentication)
      {
        oQueueBuilder.BuildResetRunServiceAsCommand(Constants.EmailerServiceName);
        oQueueBuilder.BuildResetRunServiceAsCommand(Constants.JobQueueServiceName);
        oQueueBuilder.BuildResetRunWebsiteAsCommand(Constants.BackendServicesSiteName);
      }

      // RESTART FRONT END
      oQueueBuilder.BuildStartServiceCommand(Constants.EmailerServiceName, "Emailer Service");
      oQueueBuilder.BuildStartServiceCommand(Constants.JobQueueServiceName, "Job Queue Service");
      oQueueBuilder.BuildStartAppPoolCommand(Constants.PortalAppPool);
      oQueueBuilder.BuildWaitCommand();

      // RESTART BACKEND FINALLY
      oQueueBuilder.BuildStartSiteCommand(Constants.BackendServicesSiteName);
      oQueueBuilder.BuildWaitCommand();

      // DisplayExecuteNoRollback runs the queued commands while showing progress. A failed step is
      // not undone, so services may be left stopped.
      DispatchProgressDialog oDlg = new DispatchProgressDialog(oDispatch);
      oDlg.Text = Administration.Strings.RestartingSoftwareServicesAndApplications;
      this.m_oLog.Info(Administration.Strings.RestartingSoftwareServicesAndApplications);
      DialogResult eResult = oDlg.DisplayExecuteNoRollback();
      // AppliedChanges is called before the result is checked, so it runs even when the restart is
      // aborted.
      this.AppliedChanges();

      switch (eResult)
      {
        case DialogResult.Abort:
        case DialogResult.Cancel:
          MessageBox.Show(Administration.Strings.StudioAdminDidNotFinishApplyingChanges, Administration.Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          return false;
      }

      return true;
    }

    /// <summary>
    /// Only used by ApplyChanges when a dirty page needs just the job queue restarted. It runs the
    /// stop and start directly, with no progress dialog, and reports true to the caller.
    /// </summary>
    private bool RestartJobQueueService()
    {
      Dispatch oDispatch = new Dispatch();
      QueueBuilder oQueueBuilder = new QueueBuilder(oDispatch.Commands);

      oQueueBuilder.BuildStopServiceCommand(Constants.JobQueueServiceName, "Job Queue Service");
      oQueueBuilder.BuildStartServiceCommand(Constants.JobQueueServiceName, "Job Queue Service");

      oDispatch.ExecuteNoRollback();
      this.AppliedChanges();

      return true;
    }

    private void HelpAboutMenuItem_Click(object sender, EventArgs e)
    {
      Assembly oExecutable = Assembly.GetExecutingAssembly();
      string sProductName = oExecutable.ProductName();
      string sVersion = oExecutable.GetName().Version.ToString();

      using (AboutDialog oDlg = new AboutDialog(String.Format(Administration.Strings.AboutStudioAdmin, sProductName, sVersion)))
        oDlg.ShowDialog(this);
    }

    private void OpenFolderToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OpenMirilixFolder(EnvironmentVariableTarget.Machine);
    }

    #region Helpers

    private static void OpenMirilixFolder(EnvironmentVariableTarget eVarScope = EnvironmentVariableTarget.Machine)
    {
      // If the environment variable is not set, sBinFolder stays null. Directory.Exists(null)
      // returns false, so the error box is shown instead of launching Explorer.
      string sBinFolder = System.Environment.GetEnvironmentVariable(Mirilix.Core.Extensions.InstalledFileSystemExtensions.MirilixDirectoryString, eVarScope);
      if (sBinFolder != null)
        sBinFolder = Path.Combine(sBinFolder, Constants.BinDirectory);

      if (Directory.Exists(sBinFolder))
      {
        Process.Start("explorer.exe", sBinFolder);
      }
      else
      {
        MessageBox.Show(Administration.Strings.CantFindMirilixsBinDirectory, Administration.Strings.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
    }

    #endregion

    #endregion

    #region Overridden Methods

    /// <summary>
    /// Example: two dirty pages, one needing a full restart. The user answers No, so the base save
    /// runs, an information box asks the user to restart services by hand, and true is returned.
    /// The job-queue-only restart is considered only when no dirty page needs a full restart.
    /// </summary>
    protected override bool ApplyChanges()
    {
      // Do nothing if not dirty
      if (!this.Pages.Any(e => e.Dirty))
        return true;

      // Ask to restart services if need be
      bool bRestartRequired = this.Pages.Any(e => e.Dirty && e.RequiresRestart);
      bool bRestartJobQueueRequired = this.Pages.Any(e => e.Dirty && e.RequiresJobQueueRestart);
      // Cancel is only a placeholder, since eResult is read only when bRestartRequired is true and
      // the MessageBox has overwritten it.
      DialogResult eResult = DialogResult.Cancel;
      if (bRestartRequired)
      {
        eResult = MessageBox.Show(Administration.Strings.StudioAdminUpdatedHowUpdateRunningApps, Administration.Strings.Services, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        // Cancel stops before anything is saved, and the pages stay dirty.
        if (eResult == DialogResult.Cancel)
          return false;
      }

      // Now that config where it needs saved, wait until dirty config is applied via base class
      if (!base.ApplyChanges())
      {
        MessageBox.Show(Administration.Strings.StudioAdminDidNotFinishApplyingChangesErrorOccurred, Administration.Strings.ApplyChanges, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return false;
      }

      if (bRestartRequired)
      {
        if (eResult != DialogResult.Yes)
        {
          MessageBox.Show(Administration.Strings.StudioAdminUpdatedApplyChangesPleaseRestartServices, Administration.Strings.Services, MessageBoxButtons.OK, MessageBoxIcon.Information);
          return true;
        }
        // On Yes, the return value reflects whether the restart dialog finished.
        return this.RestartSoftwareServicesAndApplications();
      }

      if (bRestartJobQueueRequired)
      {
        return this.RestartJobQueueService();
      }

      return true;
    }

    protected override void Dispose(bool disposing)
    {
      // Disposes the designer components container before the base form's own disposal.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Designer layout that resizes the inherited panels to make room for the 28-pixel menu strip.
    /// Note the Click wiring: the "Register" item calls
    /// RunWorkersServicesInThreadedModeToolStripMenuItem_Click and "Unregister" calls
    /// UnregsiterWorkerServiceDebugKeyToolStripMenuItem_Click.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Preferences));
      this.menuStrip = new System.Windows.Forms.MenuStrip();
      this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.openFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.runWorkerServicesInProcessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.runWorkersServicesInThreadedModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.restartServicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.m_oActionPanel.SuspendLayout();
      this.m_oMainPanel.SuspendLayout();
      this.m_oPreferencesContainerPanel.SuspendLayout();
      this.m_oCategoryPanel.SuspendLayout();
      this.menuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_oActionPanel
      // 
      this.m_oActionPanel.Location = new System.Drawing.Point(0, 469);
      this.m_oActionPanel.Size = new System.Drawing.Size(733, 40);
      // 
      // m_oMainPanel
      // 
      this.m_oMainPanel.Location = new System.Drawing.Point(0, 28);
      this.m_oMainPanel.Size = new System.Drawing.Size(733, 441);
      // 
      // m_oPreferencesPanel
      // 
      this.m_oPreferencesPanel.Location = new System.Drawing.Point(0, 6);
      this.m_oPreferencesPanel.Size = new System.Drawing.Size(517, 429);
      // 
      // m_oOKButton
      // 
      this.m_oOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_oOKButton.Location = new System.Drawing.Point(573, 6);
      // 
      // m_oCancelButton
      // 
      this.m_oCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_oCancelButton.Location = new System.Drawing.Point(654, 6);
      // 
      // m_oApplyButton
      // 
      this.m_oApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_oApplyButton.Location = new System.Drawing.Point(492, 6);
      // 
      // m_oPreferencesContainerPanel
      // 
      this.m_oPreferencesContainerPanel.Location = new System.Drawing.Point(210, 0);
      this.m_oPreferencesContainerPanel.Padding = new System.Windows.Forms.Padding(0, 6, 6, 6);
      this.m_oPreferencesContainerPanel.Size = new System.Drawing.Size(523, 441);
      // 
      // m_oSeparatorLabel
      // 
      this.m_oSeparatorLabel.Size = new System.Drawing.Size(730, 2);
      // 
      // m_oCategoryPanel
      // 
      this.m_oCategoryPanel.Size = new System.Drawing.Size(210, 441);
      // 
      // m_oPreferencesPageListBox
      // 
      this.m_oPreferencesPageListBox.ItemHeight = 16;
      this.m_oPreferencesPageListBox.Size = new System.Drawing.Size(198, 429);
      // 
      // menuStrip
      // 
      this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
      this.menuStrip.Location = new System.Drawing.Point(0, 0);
      this.menuStrip.Name = "menuStrip";
      this.menuStrip.Size = new System.Drawing.Size(733, 28);
      this.menuStrip.TabIndex = 4;
      this.menuStrip.Text = "menuStrip1";
      // 
      // fileToolStripMenuItem
      // 
      this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFolderToolStripMenuItem});
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      this.fileToolStripMenuItem.Size = new System.Drawing.Size(44, 24);
      this.fileToolStripMenuItem.Text = "File";
      // 
      // openFolderToolStripMenuItem
      // 
      this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
      this.openFolderToolStripMenuItem.Size = new System.Drawing.Size(149, 24);
      this.openFolderToolStripMenuItem.Text = "Open Folder";
      this.openFolderToolStripMenuItem.Click += new System.EventHandler(this.OpenFolderToolStripMenuItem_Click);
      // 
      // toolsToolStripMenuItem
      // 
      this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runWorkerServicesInProcessToolStripMenuItem,
            this.runWorkersServicesInThreadedModeToolStripMenuItem,
            this.toolStripSeparator1,
            this.restartServicesToolStripMenuItem});
      this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
      this.toolsToolStripMenuItem.Size = new System.Drawing.Size(57, 24);
      this.toolsToolStripMenuItem.Text = "Tools";
      // 
      // runWorkerServicesInProcessToolStripMenuItem
      // 
      this.runWorkerServicesInProcessToolStripMenuItem.Name = "runWorkerServicesInProcessToolStripMenuItem";
      this.runWorkerServicesInProcessToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
      this.runWorkerServicesInProcessToolStripMenuItem.Text = "Register";
      this.runWorkerServicesInProcessToolStripMenuItem.Click += new System.EventHandler(this.RunWorkersServicesInThreadedModeToolStripMenuItem_Click);
      // 
      // runWorkersServicesInThreadedModeToolStripMenuItem
      // 
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Name = "runWorkersServicesInThreadedModeToolStripMenuItem";
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Text = "Unregister";
      this.runWorkersServicesInThreadedModeToolStripMenuItem.Click += new System.EventHandler(this.UnregsiterWorkerServiceDebugKeyToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(166, 6);
      // 
      // restartServicesToolStripMenuItem
      // 
      this.restartServicesToolStripMenuItem.Name = "restartServicesToolStripMenuItem";
      this.restartServicesToolStripMenuItem.Size = new System.Drawing.Size(169, 24);
      this.restartServicesToolStripMenuItem.Text = "Restart Services";
      this.restartServicesToolStripMenuItem.Click += new System.EventHandler(this.RestartServicesToolStripMenuItem_Click);
      // 
      // helpToolStripMenuItem
      // 
      this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
      this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
      this.helpToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
      this.helpToolStripMenuItem.Text = "Help";
      // 
      // aboutToolStripMenuItem
      // 
      this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
      this.aboutToolStripMenuItem.Size = new System.Drawing.Size(282, 24);
      this.aboutToolStripMenuItem.Text = "About";
      this.aboutToolStripMenuItem.Click += new System.EventHandler(this.HelpAboutMenuItem_Click);
      // 
      // Preferences
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
      this.ClientSize = new System.Drawing.Size(733, 509);
      this.Controls.Add(this.menuStrip);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MainMenuStrip = this.menuStrip;
      this.Name = "Preferences";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Auto;
      this.Text = "Studio Administration";
      this.Load += new System.EventHandler(this.Preferences_Load);
      this.Controls.SetChildIndex(this.menuStrip, 0);
      this.Controls.SetChildIndex(this.m_oActionPanel, 0);
      this.Controls.SetChildIndex(this.m_oMainPanel, 0);
      this.m_oActionPanel.ResumeLayout(false);
      this.m_oActionPanel.PerformLayout();
      this.m_oMainPanel.ResumeLayout(false);
      this.m_oPreferencesContainerPanel.ResumeLayout(false);
      this.m_oCategoryPanel.ResumeLayout(false);
      this.menuStrip.ResumeLayout(false);
      this.menuStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
