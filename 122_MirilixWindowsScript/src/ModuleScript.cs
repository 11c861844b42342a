/*
 * Plugs scripting into the host application. Validate gates the module and loads its resources,
 * and RegisterFeatures binds the script and help feature keys to actions. Initialize builds the
 * single ScriptManager, places the script menus and toolbar item, and hooks the command factory so
 * scripts can use email and saveas. Both script features open the same script manager dialog
 * through ScriptFeature, passing it the active document, page and selection. RefreshDisplay
 * recomputes, on each call, whether the active document allows editing and remote saving, then
 * applies that to Document.Script and to the saved script buttons.
 */
using System;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Script;
using Mirilix.Script.Commands;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Modules;
using Mirilix.Windows.Script.Commands;
using Mirilix.Windows.Script.Properties;
using Mirilix.Windows.User;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.View.Input;
using Mirilix.Core.Utilities;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Script
{
   public class ModuleScript : AModule
   {
      #region Module Overrides
      
      /// <summary>
      /// These keys match the string literals used in RegisterFeatures and Initialize, which do not
      /// reference the constants, so renaming one here leaves the registration unchanged.
      /// </summary>
      public const string DocumentScript = "Document.Script";
      public const string BatchScript = "Batch.Script";
      public const string HelpScript = "Help.Script";
      public const string HelpScriptReference = "Help.ScriptReference";

      /// <summary>
      /// Created in Initialize. RefreshDisplay and ScriptFeature both use it, so they expect
      /// Initialize to have run first.
      /// </summary>
      private ScriptManager m_oScriptManager;

      public override bool Validate()
      {
         // Resources are initialized before the check, so they are loaded even when the module is
         // rejected. The module is accepted only when BestCode equals one of the two listed
         // values.
         HighResResourceManager.Initialize(typeof(Resources), "Mirilix.Windows.Script.Properties.Resources");

         return Redline.Core.BestCode == 370 || Redline.Core.BestCode == 400;
      }

      public override String Name
      {
         get { return "Script"; }
      }

      public override void Initialize()
      {
         m_oScriptManager = new ScriptManager();
         Revu.Application.ToolbarManager.InitializeItem("File", DocumentScript);

         FeatureManager oFeatureManager = Redline.Core.FeatureManager;
         MenuManager oMenuManager = Revu.Application.MenuManager;
         // The indexer lookup and the cast to AFeature expect Document.Script and Batch.Script to
         // be registered already. Each feature builds its own menu item for its menu key.
         oMenuManager.EmplaceMenu(MenuManager.ScriptMenuKey, ((AFeature)oFeatureManager["Document.Script"]).BuildMenuItem());
         oMenuManager.EmplaceMenu(MenuManager.BatchScriptMenuKey, ((AFeature)oFeatureManager["Batch.Script"]).BuildMenuItem());

         // Scripts resolve command names through this event. The handler below adds the two
         // commands this module provides, and the help entries registered next carry their usage
         // text.
         ASCmd.OnCreateCommand += ASCmd_OnCreateCommand;

         ASCmd.CommandList.Add("email", SCmdEmail.BuildHelp());
         ASCmd.CommandList.Add("saveas", SCmdSaveAs.BuildHelp());

         var registration = new DialogScriptManagerRegistration();
         registration.Register(m_oScriptManager);
      }

      private void ASCmd_OnCreateCommand(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms, System.Collections.Generic.List<ASCmd> pReturnCommands)
      {
         // Matching is on the lowercased name, so Email and SAVEAS both resolve; any other name
         // adds nothing to the list.
         switch (pCmd.ToLower())
         {
            case "email":
               pReturnCommands.Add(new SCmdEmail(pScriptEngine, pCmd, pParms));
               break;
            case "saveas":
               pReturnCommands.Add(new SCmdSaveAs(pScriptEngine, pCmd, pParms));
               break;
            default:
               break;
         }
      }

      public override void RegisterFeatures(FeatureManager pFeatureManager)
      {
         pFeatureManager.Register("Document.Script", Mirilix.Core.Localization.Properties.Resources.StrFeatureScript, "Script", (ss, ee) => { ScriptFeature(); });
         // Batch.Script goes through RegisterLockedInViewMode instead of Register, but both
         // features run ScriptFeature and open the same dialog.
         pFeatureManager.RegisterLockedInViewMode("Batch.Script", Mirilix.Core.Localization.Properties.Resources.StrFeatureBatchScript, "Script", (ss, ee) => { ScriptFeature(); });

         pFeatureManager.Register("Help.Script", Mirilix.Core.Localization.Properties.Resources.StrScriptHelp, (ss, ee) => HelpUtil.ShowRevuExtremeScriptHelp(Redline.Core.ParentWindow as Control));
         pFeatureManager.Register("Help.ScriptReference", Mirilix.Core.Localization.Properties.Resources.StrScriptReference, (ss, ee) => ShowScriptReference());
      }

      private void ShowScriptReference()
      {
         // The open result is discarded, so a missing reference file produces no message from this
         // method.
         string file = System.IO.Path.Combine(HelpUtil.RevuHelpFolder, "Mirilix Revu eXtreme Script Reference.pdf");
         Redline.Core.Documents.Open(file, out _);
      }

      public override void RegisterDockTabs(DockTabs dockTabs)
      {
         //Not required for this module
      }

      public override void RegisterInteractions(InputManager pInputManager)
      {
         //Not required for this module
      }

      public override void RefreshDisplay()
      {
         FeatureManager oFeatureManager = Redline.Core.FeatureManager;

         var documentContext = Redline.Core.ActiveDocumentContext;
         var document = documentContext?.Document;

         var hasdocument = document != null;
         var isremote = hasdocument && document.IsRemote;
         // With no document, the flags fall back to SECURITY_FLAGS_NONE, and the enable state then
         // depends on what those flags report.
         var docSecurityFlags = hasdocument
            ? document.DocSecurityFlags
            : DradeZa.Security.DocSecurityFlags.SECURITY_FLAGS_NONE;

         ((AFeature) oFeatureManager["Document.Script"]).Enabled =
            docSecurityFlags.CanEdit && docSecurityFlags.CanSaveRemote;

         // Applies the same edit-and-remote-save test to every script button and menu item,
         // matching the state just set on Document.Script; Batch.Script is not toggled here.
         m_oScriptManager.RefreshDisplay(docSecurityFlags);
      }
      #endregion

      #region Private Methods
      private void ScriptFeature()
      {
         var activeDocument = Redline.Core.ActiveDocument;
         // With no active page, the index defaults to 0; the selected page list stays null when
         // there is no document context.
         int intActivePage = Redline.Core.ActivePage?.Index ?? 0;
         System.Collections.Generic.List<int> intSelectedPages = Redline.Core.ActiveDocumentContext?.GetSelectedPages(true);

         var vmScriptManager = new DialogScriptManagerViewModel(
            activeDocument,
            intActivePage,
            intSelectedPages,
            m_oScriptManager);
         vmScriptManager.DialogService.ShowModal(vmScriptManager);
      }
      #endregion
   }
}
