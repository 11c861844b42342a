/*
 * Provides the shared base for summarizers that walk a TLView's tree: subclasses implement
 * ProcessTree, Cancel and End, while the base keeps the page list, two exclusion flags and a
 * running progress value. Begin must run before UpdateProgress, because it sets the per-step
 * increment that each UpdateProgress call adds before raising OnProgress. GetColumnHeaders and
 * GetSubItems apply the same visibility filter to TLColumns, so headers and cell values come out
 * in matching order and count.
 */
using DradeZa.Util;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.DockTabs.Markup.Summary
{
   public abstract class ASummarizer
   {
      #region Declarations

      public delegate void ProgressHandler(float pProgress);
      /// <summary>
      /// Handlers receive the running total, not the increment, so after one UpdateProgress call
      /// per auto node the value reaches about 1.0.
      /// </summary>
      public event ProgressHandler OnProgress;

      #endregion

      #region Abstract Methods

      public abstract void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes);


      #endregion

      #region Constructors

      public ASummarizer(List<int> pPages)
      {
         m_Pages = pPages;
         m_ExcludeFilteredMarkups = false;
         m_ExcludeHiddenColumns = false;
         m_StepCount = 0;
      }

      #endregion

      #region "Public Methods"

      public List<int> Pages { get { return m_Pages; } }

      public bool ExcludeFilteredMarkups { get { return m_ExcludeFilteredMarkups; } set { m_ExcludeFilteredMarkups = value; } }
      public bool ExcludeHiddenColumns { get { return m_ExcludeHiddenColumns; } set { m_ExcludeHiddenColumns = value; } }

      public virtual void Begin(TLView pTLView)
      {
         // The increment is the reciprocal of the auto node count, so 4 nodes give 0.25 per step,
         // and calling Begin again also resets the running total to zero.
         m_StepCount = 1.0f / pTLView.AutoNodes.Count;
         m_Progress = 0;
      }
      public abstract void Cancel();
      public abstract void End();

      #endregion

      #region "Protected Methods"

      protected void UpdateProgress()
      {
         m_Progress += m_StepCount;
         if (OnProgress != null) OnProgress(m_Progress);
      }

      protected List<string> GetColumnHeaders(TLView pTLView)
      {
         List<string> pHeaders = new List<string>();

         List<TLColumn> pColumns = pTLView.TLColumns;
         foreach (TLColumn eColumn in pColumns)
         {
            if ((m_ExcludeHiddenColumns == false) || (eColumn.Visible == true))
            {
               pHeaders.Add(eColumn.Text);
            }
         }

         return pHeaders;
      }

      protected List<ATLSubItem> GetSubItems(TLView pTLView, TLNode pNode)
      {
         List<ATLSubItem> pItems = new List<ATLSubItem>();

         List<TLColumn> pColumns = pTLView.TLColumns;
         for (int i = 0; i < pColumns.Count; i++)
         {
            TLColumn eColumn = pColumns[i];
            if ((m_ExcludeHiddenColumns == false) || (eColumn.Visible == true))
            {
               // The index is the column's position in TLColumns, not its position among kept
               // columns, so a hidden column 1 skips sub item 1 and the remaining items stay
               // aligned with GetColumnHeaders.
               pItems.Add(pNode.GetSubItem(i));
            }
         }

         return pItems;
      }

      #endregion

      #region "Private Fields"

      private List<int> m_Pages;
      private bool m_ExcludeFilteredMarkups;
      private bool m_ExcludeHiddenColumns;

      private float m_StepCount;
      private float m_Progress;

      #endregion
   }
}
