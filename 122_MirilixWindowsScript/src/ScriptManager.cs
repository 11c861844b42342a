/*
 * Keeps the ordered list of saved scripts, mirrors each one as a toolbar entry in a Script
 * category, persists the list as user preferences, and runs script text against a document. The
 * constructor registers the manager with the preference manager under the Script category as its
 * IUserSettings handler. Loading replaces every existing item and its toolbar entry. RunScript
 * wraps each execution in a batch annotation session that is committed only on success with commit
 * requested, and is cancelled otherwise.
 */
using Mirilix.Core.Annotations;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Admin;
using DradeZa;
using DradeZa.FormSession;
using DradeZa.FormSession.FormFields;
using Mirilix.Script;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Script.Properties;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.View;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.FeatureFlags.Core;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Utilities.Markup;

namespace Mirilix.Windows.Script
{
   public class ScriptManager : IUserSettings, IEnumerable<ScriptItem>
   {
      #region Constants

      internal const string CATEGORY_SCRIPT = "Script";

      private const string KEY_ITEM = "Item";

      #endregion

      #region Members

      List<ScriptItem> m_oScripts;

      /// <summary>
      /// Set once the Script toolbar category has been added, so it is added only once.
      /// LoadUserSettings clears it after removing the category.
      /// </summary>
      bool m_bInitializedCategory;



      #endregion

      #region Construct

      internal ScriptManager()
      {
         m_oScripts = new List<ScriptItem>();
         m_bInitializedCategory = false;

         Redline.Core.PreferenceManager.Register(CATEGORY_SCRIPT, this, false);
      }
      #endregion

      #region Private Methods

      private void RegisterToolbarButton(ScriptItem pScriptItem)
      {
         // The category is created lazily by the first button, so an empty script list leaves no
         // category on the toolbar.
         if (!m_bInitializedCategory)
         {
            Revu.Application.ToolbarManager.AddCategory(CATEGORY_SCRIPT, Core.Localization.Properties.Resources.StrFeatureBatchScript);
            m_bInitializedCategory = true;
         }

         Revu.Application.ToolbarManager.InitializeItem(CATEGORY_SCRIPT, pScriptItem.Button, pScriptItem.Key, pScriptItem.Name);
      }
      #endregion

      #region Actions

      public void AddScript(ScriptItem pScriptItem)
      {
         m_oScripts.Add(pScriptItem);
         RegisterToolbarButton(pScriptItem);
      }

      public void Remove(ScriptItem pScriptItem)
      {
         // The toolbar entry is removed by Key, the same key AddScript registered it with.
         m_oScripts.Remove(pScriptItem);
         Revu.Application.ToolbarManager.RemoveItem(pScriptItem.Key);
      }

      #endregion

      #region Properties

      public int Count
      {
         get { return m_oScripts.Count; }
      }

      public void RefreshDisplay(PDF.Security.DocSecurityFlags pDocSecurityFlags)
      {
         // Same test as the Document.Script feature: buttons and menu items are enabled only when
         // the document allows both editing and remote saving.
         bool canSave = pDocSecurityFlags.CanEdit && pDocSecurityFlags.CanSaveRemote;

         foreach (var item in m_oScripts)
         {
            item.Button.Enabled = canSave;
            item.MenuItem.Enabled = canSave;
         }
      }

      public ScriptItem this[int pIndex]
      {
         get { return m_oScripts[pIndex]; }
      }

      #endregion

      #region IUserSettings

      public void LoadUserSettings(XElement pXel)
      {
         // Existing items are unregistered and the category is removed before the list is cleared,
         // so reloading leaves no duplicate toolbar entries. With no items, this step is skipped.
         if (m_oScripts.Count > 0)
         {
            foreach (var oItem in m_oScripts)
               Revu.Application.ToolbarManager.RemoveItem(oItem.Key);

            Revu.Application.ToolbarManager.RemoveCategory(CATEGORY_SCRIPT);
            m_bInitializedCategory = false;

            m_oScripts.Clear();
         }

         var oElements = pXel.Elements(KEY_ITEM);
         foreach (var oElement in oElements)
         {
            // Each Item element becomes one ScriptItem, in document order, and is registered at
            // once; the first one recreates the category.
            ScriptItem item = new ScriptItem(this, oElement);
            m_oScripts.Add(item);
            RegisterToolbarButton(item);
         }
      }

      public void SaveUserSettings(XmlWriter pXmlTextWriter)
      {
         foreach (var oItem in m_oScripts)
         {
            // Each item gets its own Item wrapper, which is the element name LoadUserSettings
            // looks for.
            pXmlTextWriter.WriteStartElement(KEY_ITEM);
            oItem.Save(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();
         }
      }

      #endregion

      #region IEnumerable<ScriptItem>

      public IEnumerator<ScriptItem> GetEnumerator()
      {
         // Iterates the live list, so adding or removing scripts during enumeration throws
         // InvalidOperationException.
         foreach (var oItem in m_oScripts)
            yield return oItem;
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         foreach (var oItem in m_oScripts)
            yield return oItem;
      }

      #endregion

      #region

      internal bool RunScript(PDF.Document pDocument, String pScript, bool pCommit, out String pErrorMsg)
      {
         return RunScript(pDocument, pScript, pCommit, false, out pErrorMsg);
      }

      internal bool RunScript(PDF.Document pDocument, String pScript, bool pCommit, bool pSilent, out String pErrorMsg)
      {

         // Starts at -1, so an exception before the engine returns leaves a non-zero result and
         // the batch is cancelled; the exception still propagates after the finally block.
         int intResult = -1;
         bool rebuild = false;
         try
         {
            Redline.Core.BatchAnnotationManager.Begin(pDocument, Core.Localization.Properties.Resources.StrFeatureBatchScript, false, BatchAnnotationManagerBase.BatchRebuildType.SILENT);

            bool turbokickEnabled = FeatureFlagsCollection.Current[FeatureFlagDefinition.E85_8141_TurbokickScriptingGetPage];
            // A render service is passed to the engine only when the feature flag is on; otherwise
            // the engine gets null.
            RenderService renderService = turbokickEnabled ? Revu.Application.RenderService : null;
            // The provider starts with pDocument as its active document, so the script acts on it
            // until the script creates or opens another.
            ScriptDocumentsProviderRevuModule scriptDocumentsProvider = new ScriptDocumentsProviderRevuModule(pDocument.Documents, pDocument);
            ScriptEngine scriptEngine = new ScriptEngine(scriptDocumentsProvider, renderService, pScript);
            intResult = scriptEngine.ExecuteDirectly(new List<String>(), Mirilix.Script.Commands.ScriptCmdTypeEnum.Whole, out rebuild, out pErrorMsg);
         }
         finally
         {
            // Annotation changes are kept only when the engine returned 0 and commit was
            // requested; a failed run, or a run without commit, cancels the batch.
            if ((intResult == 0) && pCommit)
               Redline.Core.BatchAnnotationManager.End(pDocument);
            else
               Redline.Core.BatchAnnotationManager.Cancel(pDocument);
         }

         // Silent runs skip all refreshing. Otherwise the document is rebuilt only if the engine
         // asked for it, and refreshed only after a committed success, while the view is refreshed
         // in every case.
         if (!pSilent)
         {
            if (pCommit && (intResult == 0))
            {
               if (rebuild)
                  Redline.Core.RebuildDocument(pDocument, PDF.DocTransRebuildEnum.RESYNC, false);
               Redline.Core.RefreshDocumentAndTabs(pDocument);
            }
            Redline.Core.DoViewRefresh(RefreshFlags.None);
         }
         return (intResult == 0);
      }

      #endregion
   }
}
