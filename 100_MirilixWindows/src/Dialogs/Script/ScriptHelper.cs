/*
 * Keeps the user's saved scripts, each a ScriptItem with a toolbar button and a menu item, and
 * runs script text against a document. The list is saved through the preference manager under the
 * Script category. LoadUserSettings replaces the current items and their toolbar entries with
 * those read from Item elements, and SaveUserSettings writes one Item element per script.
 * AddScript and Remove keep the list and the toolbar in step. RefreshDisplay enables or disables
 * every item from document permissions and entitlement, and RunScript wraps engine execution in a
 * batch annotation session that is either committed or cancelled.
 */
using System;
using System.Xml;
using System.Linq;
using DradeZa;
using Mirilix.Script;
using Mirilix.Script.Commands;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections;
using Revu = Mirilix.Windows.Revu;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Application.Annotations;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using DradeZa.Security;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Dialogs.Script
{
    using Redline = Mirilix.Framework.Redline;

    public class ScriptHelper : IUserSettings, IEnumerable<ScriptItem>
    {
        public const string CATEGORY_SCRIPT = "Script";
        private const string KEY_ITEM = "Item";
        
        private readonly List<ScriptItem> m_oScripts;
        private readonly IShowMessage _messageManager;
        private readonly Mirilix.Core.Entitlement.IEntitlementService _entitlementService;

        public ScriptHelper(IShowMessage messageManager, Mirilix.Core.Entitlement.IEntitlementService entitlementService)
        {
            m_oScripts = new List<ScriptItem>();
            _messageManager = messageManager;
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));

            Redline.Core.PreferenceManager.Register(CATEGORY_SCRIPT, this, false);
        }

        private void RegisterToolbarButton(ScriptItem pScriptItem)
        {
            // The toolbar category is created on the first registration, and created again after
            // LoadUserSettings has removed it.
            if (!Revu.Application.ToolbarManager.Categories.ContainsKey(CATEGORY_SCRIPT))
            {
                Revu.Application.ToolbarManager.AddCategory(CATEGORY_SCRIPT, CoreLoc.Translated.StrFeatureBatchScript);
            }

            Revu.Application.ToolbarManager.InitializeItem(CATEGORY_SCRIPT, pScriptItem.Button, pScriptItem.Key, pScriptItem.Name, ViewModePolicy.EditMode);
        }

        public void AddScript(ScriptItem pScriptItem)
        {
            m_oScripts.Add(pScriptItem);
            RegisterToolbarButton(pScriptItem);
        }

        public void Remove(ScriptItem pScriptItem)
        {
            // The toolbar entry is removed by the item's Key, which is derived from its ID.
            m_oScripts.Remove(pScriptItem);
            Revu.Application.ToolbarManager.RemoveItem(pScriptItem.Key);
        }

        public int Count => m_oScripts.Count;

        public void RefreshDisplay(DocSecurityFlags pDocSecurityFlags)
        {
            // Because entitlement and document permissions both gate feature access, we calculate this here to avoid duplciating the logic
            var enabled = pDocSecurityFlags.CanEdit && pDocSecurityFlags.CanSaveRemote && _entitlementService.IsFeatureEnabled("Automation.Scripting");
            // The same flag goes to every button and menu item. Scripts added later keep the state
            // their controls were created with until the next call.
            foreach (var s in m_oScripts)
            {
                s.Button.Enabled = enabled;
                s.MenuItem.Enabled = enabled;
            }
        }

        public ScriptItem this[int pIndex] => m_oScripts[pIndex];

        // Fired by PreferenceManager.LoadSettings()
        public void LoadUserSettings(XElement pXel)
        {
            // Existing toolbar items and the category are removed first, so a reload leaves no
            // stale or duplicate entries. RegisterToolbarButton then rebuilds the category when
            // the first item is loaded.
            if (m_oScripts.Count > 0)
            {
                foreach (var oScriptItem in m_oScripts)
                {
                    Revu.Application.ToolbarManager.RemoveItem(oScriptItem.Key);
                }

                Revu.Application.ToolbarManager.RemoveCategory(CATEGORY_SCRIPT);

                m_oScripts.Clear();
            }
            // Only direct child elements named Item are read, and each becomes a ScriptItem in
            // document order.
            foreach (var elm in pXel.Elements(KEY_ITEM))
            {
                var oScriptItem = new ScriptItem(this, elm, _messageManager);
                m_oScripts.Add(oScriptItem);

                RegisterToolbarButton(oScriptItem);
            }
        }

        // Fired by PreferenceManager.SaveSettings()
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            foreach (var oScriptItem in m_oScripts)
            {
                // Each script's fields are written inside their own Item element, which is the
                // shape LoadUserSettings reads back.
                pXmlTextWriter.WriteStartElement(KEY_ITEM);
                oScriptItem.Save(pXmlTextWriter);
                pXmlTextWriter.WriteEndElement();
            }
        }

        public IEnumerator<ScriptItem> GetEnumerator()
        {
            foreach (var s in m_oScripts)
            {
                yield return s;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var s in m_oScripts)
            {
                yield return s;
            }
        }

        public bool RunScript(DradeZa.Document pDocument, string pScript, bool pCommit, out string pErrorMsg)
        {
            return RunScript(pDocument, pScript, pCommit, false, out pErrorMsg);
        }

        public bool RunScript(DradeZa.Document pDocument, string pScript, bool pCommit, bool pSilent, out string pErrorMsg)
        {
            // Without the scripting entitlement, an upgrade dialog is shown and true is returned.
            // Callers that show pErrorMsg only on false therefore do not show a second message.
            if (!_entitlementService.IsFeatureEnabled("Automation.Scripting"))
            {
                pErrorMsg = CoreLoc.Translated.PleaseUpgradeScriptEditor;
                var upgradeMessage = new MessageBoxViewModel(CoreLoc.Translated.PleaseUpgrade, pErrorMsg, AlertButtons.Ok, AlertIcons.Information, false, null, BBDialogResult.OK);
                upgradeMessage.DialogService.ShowModal(upgradeMessage);
                return true;
            }

            // Starting at -1 means that an exception thrown before ExecuteDirectly returns leaves
            // a non-zero result, so the finally block cancels the batch.
            var result = -1;
            bool needsRebuild;
            try
            {
                Redline.Core.BatchAnnotationManager.Begin(pDocument, CoreLoc.Translated.StrFeatureBatchScript, false, Mirilix.Framework.Support.Annotations.BatchAnnotationManager.BatchRebuildType.DocumentRebuild, null);
                var renderService = Revu.Application.RenderService;
                // The engine gets a provider seeded with pDocument, so every script begins with
                // that document active.
                var engine = new ScriptEngine(new ScriptDocumentsProviderRevuModule(pDocument.Documents, pDocument), renderService, new[] { pScript });
                result = engine.ExecuteDirectly(new List<string>(), ScriptCmdTypeEnum.Document, out needsRebuild, out pErrorMsg, out _);
            }
            finally
            {
                // Changes are kept only when the run returned 0 and pCommit is true. A failed run,
                // or any run with pCommit false, is cancelled.
                if (result == 0 && pCommit)
                {
                    Redline.Core.BatchAnnotationManager.End(pDocument);
                }
                else
                {
                    Redline.Core.BatchAnnotationManager.Cancel(pDocument);
                }
            }

            // Silent runs return the success flag without a rebuild or a view refresh.
            if (pSilent)
            {
                return result == 0;
            }

            if (pCommit)
            {
                // The engine sets needsRebuild, and a true value triggers a full rebuild before
                // the document and tabs are refreshed.
                if (needsRebuild)
                {
                    Redline.Core.RebuildDocument(pDocument, DocTransRebuildEnum.Full, false, null);
                }
                Redline.Core.RefreshDocumentAndTabs(pDocument);
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(pDocument, GraphicsUtil.RefreshFlags.All);
            return result == 0;
        }
    }
}
