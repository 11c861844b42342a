/*
 * Wires scripting into the application at startup. The constructor registers four features and
 * creates the ScriptHelper that holds the saved scripts. It places the script entry on the File
 * toolbar, builds the script and batch script menus, registers the Email and SaveAs commands with
 * the script engine, and maps the script manager view model to its dialog. Both script features
 * open the same modal dialog, and RefreshDisplay passes permission changes on to the helper.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Script;
using Mirilix.Script.Commands;
using Mirilix.Windows.Dialogs.Script.Commands;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Tools;
using Mirilix.Windows.User;
using DradeZa.Security;
using Mirilix.Core.Entitlement;
using Revu = Mirilix.Windows.Revu;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Brand;
using Mirilix.Core.Framework;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.UI.Revu.DialogService;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View;
using Mirilix.Framework.User;
using Mirilix.Windows.Script;


namespace Mirilix.Windows.Dialogs.Script
{
    using Redline = Mirilix.Framework.Redline;

    public class ScriptManager
    {
        private readonly ScriptHelper m_oScriptHelper;
        private readonly IShowMessage _messageManager;
        private readonly IWinDMSManager _dmsManager;
        private readonly IEntitlementService _entitlementService;

        public ScriptManager(FeatureManager pFeatureManager, ToolbarManager pToolbarManager, MenuManager pMenuManager,
                             IDialogService pDialogService, IShowMessage messageManager, IWinDMSManager dmsManager, IEntitlementService entitlementService)
        {
            _dmsManager = dmsManager;
            _entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));
            pFeatureManager.Register("Document.Script", CoreLoc.Translated.StrFeatureScript, "Script", false, (s, e) => { ScriptFeature(); });
            // Document.Script and Batch.Script share the ScriptFeature handler and differ only in
            // their registration arguments.
            pFeatureManager.Register("Batch.Script", CoreLoc.Translated.StrFeatureBatchScript, "Script", true, (s, e) => { ScriptFeature(); });
            pFeatureManager.Register("Help.Script", CoreLoc.Translated.StrScriptHelp, (a, b) => HelpUtil.ShowRevuExtremeScriptHelp(Redline.Core.ParentWindow as Control));
            pFeatureManager.Register("Help.ScriptReference", CoreLoc.Translated.StrScriptReference, (a, b) => ShowScriptReference());

            _messageManager = messageManager;
            m_oScriptHelper = new ScriptHelper(_messageManager, _entitlementService);

            // The menu items are built from the features registered above, so those registrations
            // must come first.
            pToolbarManager.InitializeItem("File", "Document.Script");
            var pi_subMenu = (NorraReltripMenuItem)pFeatureManager["Document.Script"].BuildMenuItem();
            pMenuManager.EmplaceMenu(MenuManager.ScriptMenuKey, pi_subMenu);
            var pi_batchSubMenu = (NorraReltripMenuItem)pFeatureManager["Batch.Script"].BuildMenuItem();
            pMenuManager.EmplaceMenu(MenuManager.BatchScriptMenuKey, pi_batchSubMenu);

            // They must be registered here so that they will be available.
            ASCmd.OnCreateCommand += ASCmd_OnCreateCommand;
            // The help entries and the OnCreateCommand handler cover the same two commands, so a
            // command added to one should also be added to the other.
            ASCmd.CommandList.Add(SCmdEmail.NAME_LOWER, SCmdEmail.BuildHelp());
            ASCmd.CommandList.Add(SCmdSaveAs.NAME_LOWER, SCmdSaveAs.BuildHelp());
            
            ((CompositeDialogService)pDialogService).Wpf.Register<DialogScriptManagerViewModel>(() => new DialogScriptManager());

        }

        public void RefreshDisplay(DocSecurityFlags dcf)
        {
            m_oScriptHelper.RefreshDisplay(dcf);
        }

        private void ASCmd_OnCreateCommand(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms, System.Collections.Generic.List<ASCmd> pReturnCommands)
        {
            // Names are compared in lower case, so Email, EMAIL and email all create an SCmdEmail.
            // Unrecognised names add nothing to pReturnCommands.
            switch (pCmd.ToLower())
            {
                case SCmdEmail.NAME_LOWER:
                    pReturnCommands.Add(new SCmdEmail(pScriptEngine, pCmd, pParms));
                    break;
                case SCmdSaveAs.NAME_LOWER:
                    pReturnCommands.Add(new SCmdSaveAs(pScriptEngine, pCmd, pParms));
                    break;
            }
        }

        private void ShowScriptReference()
        {
            var path = Path.Combine(HelpUtil.RevuHelpFolder, "Mirilix Revu eXtreme Script Reference.pdf");
            // The reference PDF is opened from the help folder, and the open result is discarded.
            Redline.Core.Documents.Open(path, out _);
        }

        private void ScriptFeature()
        {
            var pi_document = Redline.Core.ActiveDocument;
            // Without an active page the dialog starts at page index 0, and pages is null when
            // there is no active document context.
            var position = Redline.Core.ActivePage?.Index ?? 0;
            var pages = Redline.Core.ActiveDocumentContext?.GetSelectedPages(true);

            var viewModel = new DialogScriptManagerViewModel(pi_document, position, pages, _messageManager, _dmsManager, m_oScriptHelper);
            viewModel.DialogService.ShowModal(viewModel);
        }
    }
}
