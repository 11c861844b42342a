/*
 * Shows a markup summary options dialog for one of four output kinds and, once the user confirms,
 * runs the chosen summarizer over the markup tree behind a progress dialog. ShowSummaryDialog
 * picks a subclass from the summary type, calls Init, shows it modally and returns the summarizer
 * only on OK. Init wires the progress dialog's process, cancel and close events back to this form.
 * A subclass's OK handler, as in the PDF dialog, sets m_oSummarizer and calls ProcessSummary,
 * whose progress dialog then raises the event that runs ProcessProgress. A shared cancel flag
 * stops the tree walk and turns the dialog result into Cancel.
 */
namespace Mirilix.Redline.Dialogs.Markup
{
    using Mirilix.Redline.DockTabs.Markup.Summary;
    using Mirilix.Redline.Properties;
    using Mirilix.Utilities.GUI.TreeListView;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    
    public class DialogMarkupSummary : Mirilix.Redline.Dialogs.PagesManagement.DialogPageManBase
    {
      /// <summary>
      /// Set by a subclass when the user confirms; while it is null, ProcessProgress does nothing
      /// and GetSummarizer returns null.
      /// </summary>
      protected Mirilix.Redline.DockTabs.Markup.Summary.ASummarizer m_oSummarizer;

      protected Mirilix.Redline.Dialogs.Markup.DialogProgress m_oDialogProgress;

      protected System.Windows.Forms.CheckBox checkBoxExcludeFilteredMarkups;

      protected System.Windows.Forms.CheckBox checkBoxExcludeHiddenColumns;

      protected System.Windows.Forms.GroupBox groupBoxPageRange;

      protected System.Windows.Forms.GroupBox groupBoxSummaryOptions;

      /// <summary>
      /// Looked up in Init from the dock container; ProcessProgress reads its tree list view, so it
      /// must be found before processing starts.
      /// </summary>
      protected Mirilix.Redline.DockTabs.DockTabMarkup m_oDockTabMarkup;

      /// <summary>
      /// Set only by the progress dialog's cancel event and checked between nodes, so cancelling
      /// takes effect at the next node rather than mid-node.
      /// </summary>
      private bool m_bCancelled;

      private IContainer components;

      /// <summary>
      /// The dialog is always disposed before returning, so callers get only the result and the
      /// summarizer, never the form.
      /// </summary>
      public static DialogResult ShowSummaryDialog(SummaryTypeEnum pType, Mirilix.Redline.Redline pRedline, Mirilix.Redline.DockTabs.DockTabMarkup pDockTabMarkup, List<int> pSelectedPages, out ASummarizer pSummarizer)
      {
        Mirilix.Redline.Dialogs.Markup.DialogMarkupSummary dialogMarkupSummary = null;
        pSummarizer = null;
        // A type with no case leaves the dialog null, so the method returns DialogResult.None with
        // a null summarizer.
        switch (pType)
        {
          case SummaryTypeEnum.CSV:
            dialogMarkupSummary = new Mirilix.Redline.Dialogs.Markup.DialogCSVSummary();
            break;
          case SummaryTypeEnum.XML:
            dialogMarkupSummary = new Mirilix.Redline.Dialogs.Markup.DialogXMLSummary2();
            break;
          case SummaryTypeEnum.PDF:
            dialogMarkupSummary = new Mirilix.Redline.Dialogs.Markup.DialogPDFSummary();
            break;
          case SummaryTypeEnum.Print:
            dialogMarkupSummary = new Mirilix.Redline.Dialogs.Markup.DialogPrintSummary();
            break;
        }
        DialogResult result = DialogResult.None;
        if (dialogMarkupSummary != null)
        {
          dialogMarkupSummary.Init(pRedline, pRedline.ActiveDocument, pRedline.ActivePage.Index, pSelectedPages);
          result = dialogMarkupSummary.ShowDialog(pRedline);
          if (result == DialogResult.OK)
          {
            // Read before Dispose below; a cancelled run sets DialogResult to Cancel, so no
            // summarizer is passed out then.
            pSummarizer = dialogMarkupSummary.GetSummarizer();
          }
          dialogMarkupSummary.Dispose();
        }
        return result;
      }

      public DialogMarkupSummary()
      {
        this.InitializeComponent();
        this.m_oDockTabMarkup = null;
        this.m_oSummarizer = null;
        this.m_bCancelled = false;
      }

      protected virtual void LoadSettings()
      {
        this.checkBoxExcludeFilteredMarkups.Checked = DradeZa.PreferenceKeg.MarkupSummaryExcludeFilteredMarkups;
        this.checkBoxExcludeHiddenColumns.Checked = DradeZa.PreferenceKeg.MarkupSummaryExcludeHiddenColumns;
      }

      protected virtual void SaveSettings()
      {
        DradeZa.PreferenceKeg.MarkupSummaryExcludeFilteredMarkups = this.checkBoxExcludeFilteredMarkups.Checked;
        DradeZa.PreferenceKeg.MarkupSummaryExcludeHiddenColumns = this.checkBoxExcludeHiddenColumns.Checked;
      }

      /// <summary>
      /// LoadSettings is virtual and runs last here, so subclass overrides see the dock tab and
      /// progress dialog already set up.
      /// </summary>
      internal override bool Init(Mirilix.Redline.Redline pRedline, DradeZa.Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
      {
        base.Init(pRedline, pActiveDocument, pActivePage, pSelectedPages);
        this.m_oDockTabMarkup = (this.m_oRedline.DockContainer.FindDockTab(typeof(Mirilix.Redline.DockTabs.DockTabMarkup)) as Mirilix.Redline.DockTabs.DockTabMarkup);
        // Init may run again on the same form, so an earlier progress dialog is disposed before a
        // fresh one is wired.
        if (this.m_oDialogProgress != null)
        {
          this.m_oDialogProgress.Dispose();
        }
        this.m_oDialogProgress = new Mirilix.Redline.Dialogs.Markup.DialogProgress();
        this.m_oDialogProgress.OnProgressProcess += new Mirilix.Redline.Dialogs.Markup.DialogProgress.ProgressProcess(this.ProcessProgress);
        this.m_oDialogProgress.OnProgressCancel += new Mirilix.Redline.Dialogs.Markup.DialogProgress.ProgressProcess(this.CancelProgress);
        this.m_oDialogProgress.OnProgressClose += new Mirilix.Redline.Dialogs.Markup.DialogProgress.ProgressProcess(this.CloseProgress);
        this.LoadSettings();
        return true;
      }

      /// <summary>
      /// Removing with newly built delegates works because delegates compare equal by target and
      /// method.
      /// </summary>
      private void CloseProgress()
      {
        this.m_oDialogProgress.OnProgressProcess -= new Mirilix.Redline.Dialogs.Markup.DialogProgress.ProgressProcess(this.ProcessProgress);
        this.m_oDialogProgress.OnProgressCancel -= new Mirilix.Redline.Dialogs.Markup.DialogProgress.ProgressProcess(this.CancelProgress);
        this.m_oDialogProgress.OnProgressClose -= new Mirilix.Redline.Dialogs.Markup.DialogProgress.ProgressProcess(this.CloseProgress);
      }

      private void CancelProgress()
      {
        this.m_bCancelled = true;
      }

      /// <summary>
      /// Walks each top-level node of the markup tree, collects the annotation children that pass
      /// the page and filter tests, and passes each non-empty group to the summarizer between Begin
      /// and either End or Cancel.
      /// </summary>
      private void ProcessProgress()
      {
        TLView markupTreeView = this.m_oDockTabMarkup.TreeListView;
        if (this.m_oSummarizer != null)
        {
          this.m_oSummarizer.OnProgress += new ASummarizer.ProgressHandler(this.UpdateProgress);
          try
          {
            // Rebuilds stay suspended for the whole walk; the finally block resumes them even if
            // the summarizer throws.
            markupTreeView.SuspendRebuild();
            this.m_oSummarizer.Begin(markupTreeView);
            List<int> pages = this.m_oSummarizer.Pages;
            foreach (TLNode current in markupTreeView.Nodes)
            {
              if (this.m_bCancelled)
              {
                break;
              }
              List<TLNode> list = new List<TLNode>();
              foreach (TLNode current2 in current.Children)
              {
                if (this.m_bCancelled)
                {
                  break;
                }
                // Children whose Tag is not an Annotation are skipped.
                DradeZa.Annotations.Annotation annotation = current2.Tag as DradeZa.Annotations.Annotation;
                if (annotation != null)
                {
                  bool flag = pages.Contains(annotation.Page.Index);
                  // With ExcludeFilteredMarkups false every annotation passes; with it true only
                  // annotations whose Filtered is false pass.
                  bool flag2 = !this.m_oSummarizer.ExcludeFilteredMarkups || !annotation.Filtered;
                  if (flag && flag2)
                  {
                    list.Add(current2);
                  }
                }
              }
              // A node whose children all fail the tests, or a walk cancelled partway through a
              // node, sends nothing for that node.
              if (list.Count > 0 && !this.m_bCancelled)
              {
                this.m_oSummarizer.ProcessTree(markupTreeView, current as TLTree, list);
              }
            }
          }
          finally
          {
            if (this.m_bCancelled)
            {
              this.m_oSummarizer.Cancel();
              base.DialogResult = DialogResult.Cancel;
            }
            else
            {
              this.m_oSummarizer.End();
            }
            markupTreeView.ResumeRebuild();
            // Invoke runs the list rebuild on the thread that owns the main window, passing the
            // active view tab.
            this.m_oRedline.Invoke(new Mirilix.Redline.Redline.DocumentTabHandler(this.m_oDockTabMarkup.RebuildMarkupList), new object[]
            {
              this.m_oRedline.ActiveViewManager.ActiveTab
            });
          }
        }
      }

      /// <summary>
      /// Forwards the summarizer's progress value to the progress dialog.
      /// </summary>
      private void UpdateProgress(float pProgress)
      {
        this.m_oDialogProgress.Progress = pProgress;
      }

      /// <summary>
      /// Showing the progress dialog modally is what starts the work, through its process event
      /// that Init wired to ProcessProgress.
      /// </summary>
      protected void ProcessSummary()
      {
        this.m_oDialogProgress.Message = this.ProgressMessage;
        this.m_oDialogProgress.ShowDialog(this);
      }

      /// <summary>
      /// Subclasses override this to give the progress dialog their own message.
      /// </summary>
      protected virtual string ProgressMessage
      {
        get
        {
          return Resources.DMarkup11;
        }
      }

      internal ASummarizer GetSummarizer()
      {
        return this.m_oSummarizer;
      }

      protected override void Dispose(bool disposing)
      {
        if (disposing && this.components != null)
        {
          this.components.Dispose();
        }
        if (disposing && this.m_oDialogProgress != null)
        {
          this.m_oDialogProgress.Dispose();
        }
        base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
        ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Mirilix.Redline.Dialogs.Markup.DialogMarkupSummary));
        this.groupBoxPageRange = new GroupBox();
        this.groupBoxSummaryOptions = new GroupBox();
        this.checkBoxExcludeHiddenColumns = new CheckBox();
        this.checkBoxExcludeFilteredMarkups = new CheckBox();
        this.groupBoxPageRange.SuspendLayout();
        this.groupBoxSummaryOptions.SuspendLayout();
        base.SuspendLayout();
        componentResourceManager.ApplyResources(this.labelPagesOf, "labelPagesOf");
        componentResourceManager.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
        componentResourceManager.ApplyResources(this.labelPageTo, "labelPageTo");
        componentResourceManager.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
        componentResourceManager.ApplyResources(this.radioButtonPages, "radioButtonPages");
        componentResourceManager.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
        componentResourceManager.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
        componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
        componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
        this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
        this.groupBoxPageRange.Controls.Add(this.textBoxEndPage);
        this.groupBoxPageRange.Controls.Add(this.labelPageTo);
        this.groupBoxPageRange.Controls.Add(this.textBoxStartPage);
        this.groupBoxPageRange.Controls.Add(this.radioButtonAllPages2);
        this.groupBoxPageRange.Controls.Add(this.radioButtonPages);
        this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
        componentResourceManager.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
        this.groupBoxPageRange.Name = "groupBoxPageRange";
        this.groupBoxPageRange.TabStop = false;
        this.groupBoxSummaryOptions.Controls.Add(this.checkBoxExcludeHiddenColumns);
        this.groupBoxSummaryOptions.Controls.Add(this.checkBoxExcludeFilteredMarkups);
        componentResourceManager.ApplyResources(this.groupBoxSummaryOptions, "groupBoxSummaryOptions");
        this.groupBoxSummaryOptions.Name = "groupBoxSummaryOptions";
        this.groupBoxSummaryOptions.TabStop = false;
        componentResourceManager.ApplyResources(this.checkBoxExcludeHiddenColumns, "checkBoxExcludeHiddenColumns");
        this.checkBoxExcludeHiddenColumns.Name = "checkBoxExcludeHiddenColumns";
        this.checkBoxExcludeHiddenColumns.UseVisualStyleBackColor = true;
        componentResourceManager.ApplyResources(this.checkBoxExcludeFilteredMarkups, "checkBoxExcludeFilteredMarkups");
        this.checkBoxExcludeFilteredMarkups.Name = "checkBoxExcludeFilteredMarkups";
        this.checkBoxExcludeFilteredMarkups.UseVisualStyleBackColor = true;
        componentResourceManager.ApplyResources(this, "$this");
        base.Controls.Add(this.groupBoxPageRange);
        base.Controls.Add(this.groupBoxSummaryOptions);
        base.Name = "DialogMarkupSummary";
        base.Controls.SetChildIndex(this.groupBoxSummaryOptions, 0);
        base.Controls.SetChildIndex(this.groupBoxPageRange, 0);
        base.Controls.SetChildIndex(this.buttonOK, 0);
        base.Controls.SetChildIndex(this.buttonCancel, 0);
        this.groupBoxPageRange.ResumeLayout(false);
        this.groupBoxPageRange.PerformLayout();
        this.groupBoxSummaryOptions.ResumeLayout(false);
        this.groupBoxSummaryOptions.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
      }

      private delegate bool FocusHandler();

      public enum SummaryTypeEnum
      {
        CSV = 0,
        XML = 1,
        PDF = 2,
        Print = 3
      }
    }
}
