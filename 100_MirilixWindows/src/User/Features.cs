/*
 * Registers a large set of user commands with the FeatureManager in the constructor of this
 * partial Features class. Each Register call binds a feature key to a caption, an optional icon
 * name, an optional enablement predicate, a handler delegate and zero or more shortcut keys. Most
 * handlers forward to the Revu host object, to its ClipboardManager, UndoManager, RevuControl or
 * MainWorkspaceContainerControl, or to a dock tab, or they switch the InputManager to a named
 * interaction. The file, document, markup and measure commands are registered through four helper
 * calls. Some features get extra states or setup callbacks by looking them up with the
 * FeatureManager indexer, so those calls come after the Register call for the same key.
 */
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.TestDialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input.Select;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using System.Xml.Linq;
using Mirilix.Core.Brand;
using Mirilix.Windows.Tabs.Studio;
using HelpResources = Mirilix.Core.Localization.Properties.Translated.Resources;
using Mirilix.Core.Utilities.Dependencies;
using static DradeZa.APreferences;
using Mirilix.Windows.InAppUpdate;
using Mirilix.Core.Framework;
using Mirilix.Core.Application;
using System.Runtime.InteropServices;
using Mirilix.Windows.Helpers;
using Mirilix.Core.Utilities.Features;
using Mirilix.Core.PDF;
using Mirilix.Windows.Tabs.FileManager;
using static DradeZa.Documents;
using Mirilix.Core.Entitlement;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Enums;
using System.Drawing;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.User.FeatureElements;
using System.Diagnostics.CodeAnalysis;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;
using Mirilix.Framework.User;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using FormRedline = Mirilix.Redline.FormRedline;
using SaveAsType = Mirilix.Framework.SaveAsType;

namespace Mirilix.Windows.User
{
	using Redline = Mirilix.Framework.Redline;
	using ADMSConfig = Mirilix.Framework.DMS.ADMSConfig;
	using ADMSDocument = Mirilix.Framework.DMS.ADMSDocument;
	using DMSManager = Mirilix.Framework.DMS.DMSManager;
	using DMSState = Mirilix.Framework.DMS.DMSState;
	using DockTabPageSet = Mirilix.Framework.Tabs.DockTabPageSet;

	public partial class Features : AFeatures
	{
		/// <summary>
		/// Passes the measurement-creation context model to the base constructor and then registers
		/// every feature shown here. Handlers run later, when a feature fires, but some
		/// registrations build helper objects right away.
		/// </summary>
		internal Features(FeatureManager pFeatureManager, Revu pRevu, IShowMessage messageManager, IWinDMSManager dmsManager)
			: base(pFeatureManager, Redline.Core.RevuContextModel.MeasurementCreationContextModel, messageManager)
		{
			// Both fields are assigned before any registration. FeatureOffset and FeatureHide are
			// built with Revu during registration, not when the command runs, so moving these
			// assignments lower would hand them an unset value.
			Revu = pRevu;
			_dmsManager = dmsManager;

			// The debug features use literal captions rather than HelpResources strings and bind
			// no shortcut keys.
			FeatureManager.Register(DebugAnnotationBombarder, "Annotation Bombarder", delegate
			{
				DialogAnnotationBombardment dialog = new();
				dialog.ShowDialog();
			});

			FeatureManager.Register(DebugSaveBombarder, "Save Bombarder", delegate
			{
				// The null-conditional check covers two cases: no active document context at all,
				// and a context without a document. Both show the message and stop.
				if (Redline.Core.ActiveDocumentContext?.Document == null)
				{
					MessageBox.Show("Save Bombarder requires an active Document.");
					return;
				}

				using DialogSaveBombardment dialog = new();
				dialog.ShowDialog();
			});

			FeatureManager.Register(DebugDropAllAnnotations, "Silently drop all annotations", delegate
			{
				var doc = Redline.Core.ActiveDocument;
				// TransactionStart and TransactionEnd use the same name to bracket the per-page
				// drops into one transaction. The end call also tags it with the EditDelete
				// feature key.
				doc.TransactionStart("debug drop annotations");

				foreach(var page in doc.Pages)
				{
					page.Annotations.DebugDropAll();
				}

				doc.TransactionEnd("debug drop annotations", EditDelete);
			});

			// These four helper calls register the file, document, markup and measure command
			// groups before the general commands below.
			RegisterFile();
			RegisterDocument();
			RegisterMarkup();
			RegisterMeasure();

			// The group is built from the SearchNext and SearchPrevious keys before those two
			// features are registered further down, so RegisterGroup takes keys here, not
			// registered feature objects.
			FeatureManager.RegisterGroup(GroupSearchResults, HelpResources.StrFeatureSearchResults, SearchNext, SearchPrevious);

			FeatureManager.Register(About, HelpResources.StrAboutAmp, "Revu", delegate
			{
				Revu.About();
			});

			// Registered through RegisterLockedInViewMode instead of plain Register, with Ctrl+B
			// as the shortcut.
			FeatureManager.RegisterLockedInViewMode(AddBookmark, HelpResources.StrFeatureAddBookmark, "BookmarksAdd", delegate
			{
				Revu.AddBookmark();
			}, Keys.B | Keys.Control);

			FeatureManager.Register(AddFlag, HelpResources.StrAddFlag, "FlagLink", FeatureAddFlag);
			FeatureManager.Register(AddNote, HelpResources.StrFeatureAddNote, "Note", FeatureAddNote);

			// Administrator serves as both the feature key and the icon name. The predicate
			// enables the command only when the user is entitled to it and FeatureSafe allows
			// changing colour manager settings. Any exception from launching the admin tool is
			// reported through PDFUtil.Report.Err and does not reach the caller.
			FeatureManager.Register(Administrator, HelpResources.StrFeatureAdministrator, Administrator, false,
				() => _entitlementService.IsFeatureEntitled(Administrator) && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.CHANGE_COLOR_MANAGER_SETTINGS),
				delegate
			{
				try
				{
					Mirilix.Admin.Library.AdminManager.LaunchAdmin(null, false, false);
				}
				catch (Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}
			});

			// Bound to Ctrl+Alt+O. If no dock tab is registered as "File Manager", or it is not a
			// DockTabFileManager, the as-cast and ?. make the command do nothing.
			FeatureManager.Register(AppClosedFilesOpen, HelpResources.StrFeatureAppClosedFilesOpen, delegate
			{
				(Revu.DockTabs["File Manager"] as DockTabFileManager)?.ApplicationCloseOpenFiles();
			}, Keys.O | Keys.Control | Keys.Alt);

			FeatureManager.Register(ContactTechnicalSupport, HelpResources.StrFeatureContactTechnicalSupport, delegate
			{
				Revu.ContactTechnicalSupport();
			});

			// The caption comes from GenericRegistryValues instead of HelpResources. The delegate
			// is async, so the browse call is awaited inside the handler.
			FeatureManager.Register(HelpRoverPromo, GenericRegistryValues.RoverPromoHelpMenuText, async delegate
			{	
				await Revu.RoverPromoBrowse();
			});

			// An open document comes first: its file name is turned into a URI by
			// DMSManager.GetURI. Otherwise, if the active tab is a web tab, its browser address is
			// copied. With neither, the clipboard is left as it was.
			FeatureManager.Register(CopyPathToClipboard, HelpResources.StrCopyPath, delegate
			{
				if (Revu.ActiveDocument is { } document)
				{
					Clipboard.SetText(DMSManager.GetURI(document.FileName));
				}
				else if (Revu.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.WebTab.ChromiumWebTabHeaderControl chromeWebTabHeaderControl)
				{
					Clipboard.SetText(chromeWebTabHeaderControl.Browser.Address);
				}
			});

			// The second shortcut is Ctrl+Insert, because LButton|MButton|Back|Space is 1+4+8+32 =
			// 45, which is Keys.Insert.
			FeatureManager.Register(EditCopy, HelpResources.StrCopyAmp, "Copy", delegate
			{
				Revu.ClipboardManager.CopyItem(false, true, false, false, false, false);
			}, Keys.C | Keys.Control, Keys.LButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Control);

			// One FeatureOffset instance is created here, and its Execute method group serves as
			// the handler for every run. Shortcut is Ctrl+M.
			FeatureManager.Register(EditMultiply, HelpResources.StrMultiplyEllipses, "Offset", new FeatureOffset(Revu).Execute, Keys.M | Keys.Control);

			// The second shortcut is Shift+Delete, because RButton|MButton|Back|Space is 2+4+8+32
			// = 46, which is Keys.Delete.
			FeatureManager.Register(EditCut, HelpResources.StrFeatureCut, "Cut", delegate
			{
				Revu.ClipboardManager.CutItem(false);
			}, Keys.X | Keys.Control, Keys.RButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Shift);
			
			// EditDelete is both the key and the icon name. The same key tags the transaction in
			// the debug drop-annotations feature above.
			FeatureManager.Register(EditDelete, HelpResources.StrDeleteAmp, EditDelete, delegate
			{
				Revu.ClipboardManager.DeleteItem();
			}, Keys.Delete);

			// GetBool(sender, false) picks the paste mode, with true meaning CurrentPosition. The
			// paste point is computed before branching. Measurements that need a scale go through
			// CheckScaleAndPasteMeasurement. Other items are pasted only when a document context
			// exists, and the view is refreshed only if PasteItem returns true. The second
			// shortcut is Shift+Insert (1+4+8+32 = 45, Keys.Insert).
			FeatureManager.Register(EditPaste, HelpResources.StrFeaturePaste, "Paste", async delegate (object sender, EventArgs e)
			{
				var mode = GetBool(sender, false) ? ClipboardManager.PasteModeEnum.CurrentPosition : ClipboardManager.PasteModeEnum.Default;

				var dc = Redline.Core.ActiveDocumentContext;
				var point = Revu.ClipboardManager.GetPastePosition(mode);
				if (Revu.ClipboardManager.DoesPasteItemRequireScale())
				{
					await CheckScaleAndPasteMeasurement(false, point, FeatureManager.InputManager);
				}
				else if (dc != null && Revu.ClipboardManager.PasteItem(true, point, false, true))
				{
					((IRefreshView)Redline.Core).DoViewRefresh(dc.Document, GraphicsUtil.RefreshFlags.Visual);
				}
			}, 
			Keys.V | Keys.Control, Keys.LButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Shift); 

			// Enablement comes from FeatureHide.CanExecute and the action from
			// FeatureHide.Execute. The shortcut is Ctrl+Shift+H, which is distinct from the Ctrl+H
			// used by horizontal split.
			FeatureManager.Register(ViewHide, HelpResources.StrFeatureHide, "HideMarkups", false,
				new FeatureHide(Revu).CanExecute, new FeatureHide(Revu).Execute, Keys.H | Keys.Shift | Keys.Control);

			// Records an analytics event first and always uses the InPlace paste position. Unlike
			// EditPaste, it does not check for an active document context and does not refresh the
			// view after PasteItem.
			FeatureManager.Register(EditPasteInPlace, HelpResources.StrFeaturePasteInPlace, "PasteInPlace", async delegate
			{
				_analytics.EventTrack(AnalyticsCategory.Editing, "PasteInPlace");
				var point = Revu.ClipboardManager.GetPastePosition(ClipboardManager.PasteModeEnum.InPlace);
				if (Revu.ClipboardManager.DoesPasteItemRequireScale())
				{
					await CheckScaleAndPasteMeasurement(true, point, FeatureManager.InputManager);
				}
				else
				{
					Revu.ClipboardManager.PasteItem(true, point, true, true);
				}
			}, 
			Keys.V | Keys.Shift | Keys.Control);

			// Both paste features set ClearInputFlags after registration, which needs their keys
			// to be registered already.
			FeatureManager[EditPaste].ClearInputFlags = true;
			FeatureManager[EditPasteInPlace].ClearInputFlags = true;

			FeatureManager.Register(EditPreferences, HelpResources.StrFeaturePreferences, "Settings", delegate
			{
				Revu.ShowPreferences();
			}, Keys.K | Keys.Control);

			// Shortcuts are Ctrl+Y and Ctrl+Shift+Z. Without an active document the command does
			// nothing.
			FeatureManager.Register(EditRedo, HelpResources.StrFeatureRedo, "Redo", delegate
			{
				var doc = Revu.ActiveDocument;
				if (doc != null)
				{
					Revu.UndoManager.Redo(doc);
				}
			}, Keys.Y | Keys.Control, Keys.Z | Keys.Shift | Keys.Control);

			// The setup callback is attached after registration, since the indexer needs the
			// EditRedo entry to exist. EditUndo gets its callback the same way below.
			FeatureManager[EditRedo].AddSetupCallback(SetupRedoMenuItemsOpening);			

			FeatureManager.Register(EditUndo, HelpResources.StrFeatureUndo, "Undo", delegate
			{
				var doc = Revu.ActiveDocument;
				if (doc != null)
				{
					Revu.UndoManager.Undo(doc);
				}
			}, Keys.Z | Keys.Control);

			FeatureManager[EditUndo].AddSetupCallback(SetupUndoMenuItemsOpening);

			// The true argument sits where false appears in the Administrator and ProductUpdates
			// registrations. The handler only switches the InputManager to the interaction named
			// "EditText". Enablement needs both the entitlement and the FeatureSafe EditText flag.
			FeatureManager.Register(EditText, HelpResources.StrEditText, "EditText", true,
				() => _entitlementService.IsFeatureEntitled(EditText) && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.EditText), 
				delegate
				{
					FeatureManager.InputManager.SetCurrentInteraction("EditText");
				});

			// EraseContent and CutContent are both gated on the same REDACT_ANNOTATIONS
			// FeatureSafe flag, in addition to their own entitlement checks.
			FeatureManager.Register(EraseContent, HelpResources.StrEraseContent, "EraseContent", true,
				() => _entitlementService.IsFeatureEntitled(EraseContent) && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.REDACT_ANNOTATIONS),  
				delegate
				{
					FeatureManager.InputManager.SetCurrentInteraction("EraseContent");
				});

			FeatureManager.Register(CutContent, HelpResources.StrFeatureCutContent, "CutContent", true,
				() => _entitlementService.IsFeatureEntitled(CutContent) && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.REDACT_ANNOTATIONS),
				delegate
				{
					FeatureManager.InputManager.SetCurrentInteraction("CutContent");
				});

			// Help is both the key and the icon name, and the shortcut is F1.
			FeatureManager.Register(Help, HelpResources.StrFeatureHelp, Help, delegate
			{
				Revu.ShowHelp();
			},
			Keys.F1);

			FeatureManager.Register(HelpReportIssue, HelpResources.StrSendLogFiles, delegate
			{
				Revu.HelpReportIssue();
			});

			FeatureManager.Register(HelpKeyShortcuts, HelpResources.StrFeatureHelpKeyShortcuts, delegate
			{
				// Opens the keyboard-shortcuts file from the help folder as a document, and the
				// open result is discarded.
				var file = Path.Combine(GenericRegistryValues.GetHelpFolderPath, CoreLoc.Regional.StrKeyboardShortcutsFilename);
				Revu.Documents.Open(file, out DocumentOpenResultEnu _);
			});

			// Key0 to Key9 have empty captions and pass their digit to ProcessKeyNumber. Each
			// digit is bound to both the top-row key and the numeric-keypad key.
			FeatureManager.Register(Key0, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(0);
			}, Keys.D0, Keys.NumPad0);

			FeatureManager.Register(Key1, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(1);
			}, Keys.D1, Keys.NumPad1);

			FeatureManager.Register(Key2, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(2);
			}, Keys.D2, Keys.NumPad2);

			FeatureManager.Register(Key3, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(3);
			}, Keys.D3, Keys.NumPad3);

			FeatureManager.Register(Key4, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(4);
			}, Keys.D4, Keys.NumPad4);

			FeatureManager.Register(Key5, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(5);
			}, Keys.D5, Keys.NumPad5);

			FeatureManager.Register(Key6, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(6);
			}, Keys.D6, Keys.NumPad6);

			FeatureManager.Register(Key7, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(7);
			}, Keys.D7, Keys.NumPad7);

			FeatureManager.Register(Key8, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(8);
			}, Keys.D8, Keys.NumPad8);

			FeatureManager.Register(Key9, String.Empty, delegate
			{
				Revu.ProcessKeyNumber(9);
			}, Keys.D9, Keys.NumPad9);

			// Status0 to Status9 pass their digit to AnnotationStateManager.ProcessFromKeyboard.
			// Each shortcut is Shift plus a digit: ShiftKey|Space is 16+32 = 48, which is Keys.D0.
			// Adding LButton (1) gives Keys.D1 for Status1, and LButton|Back (1+8) gives Keys.D9
			// for Status9.
			FeatureManager.Register(Status0, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(0);
			}, Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status1, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(1);
			}, Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status2, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(2);
			}, Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status3, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(3);
			}, Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status4, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(4);
			}, Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status5, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(5);
			}, Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status6, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(6);
			}, Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status7, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(7);
			}, Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status8, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(8);
			}, Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift);

			FeatureManager.Register(Status9, String.Empty, delegate
			{
				Revu.AnnotationStateManager.ProcessFromKeyboard(9);
			}, Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift);

			// Lasso is both the key and the icon name. Shift+O switches the InputManager to the
			// "LassoSelect" interaction.
			FeatureManager.Register(Lasso, HelpResources.StrFeatureLasso, Lasso, delegate
			{
				FeatureManager.InputManager.SetCurrentInteraction("LassoSelect");
			}, Keys.O | Keys.Shift);
			
			FeatureManager.Register(LookUp, HelpResources.StrFeatureLookUp, delegate
			{
				// A selection longer than MaxSearchStringLength is cut to its first
				// MaxSearchStringLength characters before lookup. With no selection, the hot word
				// is looked up instead, and it is passed on without an empty check.
				var text = Revu.TextManager.SelectedText;
				if (!String.IsNullOrEmpty(text))
				{
					if (text.Length > MaxSearchStringLength)
					{
						text = text.Substring(0, MaxSearchStringLength);
					}
					Revu.LookupWord(text);
				}
				else
				{
					Revu.LookupWord(Revu.TextManager.HotWord);
				}
			});			

			// The shortcut is Ctrl+Enter, because LButton|MButton|Back is 1+4+8 = 13, which is
			// Keys.Enter.
			FeatureManager.Register(Presentation, HelpResources.StrPreferencePanelPresentation, "PresentationMode", delegate
			{
				if (Revu.ActiveDocumentContext == null)
				{
					return;
				}

				// The dialog opens only if the InputManager could reset to the default interaction
				// and clear its input flags. A false return cancels presentation mode.
				if (!FeatureManager.InputManager.SetDefaultInteractionAndClearInputFlags())
				{
					return;
				}

				using DialogPresentation dialog = new();
				// The context is read again after the null check and kept, so the page index is
				// compared on the same context after the modal dialog closes.
				DocumentContext dc = Revu.ActiveDocumentContext;
				
				if (!dialog.Init(dc))
				{
					return;
				}

				dialog.ShowDialog(Revu.ParentWindow);

				// If the dialog ended on a different page, the document jumps to that page and the
				// view is refreshed. Otherwise the view is left as it was.
				if (dc.ActivePageIndex != dialog.CurrentPage)
				{
					dc.SetActivePageIndex(dialog.CurrentPage);
					Revu.DoViewRefresh(dc.Document);
				}
			}, Keys.LButton | Keys.MButton | Keys.Back | Keys.Control);

			// No icon is set. Any exception thrown while starting the update check from the menu
			// is caught and ignored.
			FeatureManager.Register(ProductUpdates, HelpResources.StrFeatureProductUpdates, null, false,
				() => _entitlementService.IsFeatureEntitled(ProductUpdates) && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.ProductUpdates), 
				delegate
				{
					try
					{
						Revu.CheckForUpdatesAsync(InAppUpdateProcess.UPDATE_INVOKER.Menu);
					}
					catch
					{
					}
				});

			FeatureManager.Register(KeyboardShortcuts, HelpResources.StrFeatureKeyboardShortcuts, delegate
			{
				Revu.ShowKeyboardShortcuts();
			});

			FeatureManager.Register(Refresh, HelpResources.StrFeatureRefresh, delegate
			{
				// F5 chooses what to refresh by the type of the active tab header: a PDF tab, a
				// web tab, a package tab, or anything else, which redraws the whole display.
				AWorkspaceTabHeaderControl tabHeaderControl = Revu.ActiveWorkspaceControl.ActiveTabHeader;

				if (tabHeaderControl is View.DocumentTab.PDFTab.PDFTabHeaderControl)
				{
					if (Revu.ActiveDocument is { } activeDoc)
					{
						(activeDoc.DMSDocument as ADMSDocument)?.RefreshCheckOutState();
						Revu.RefreshDocument(activeDoc, false);
						Revu.DoViewRefresh(activeDoc, GraphicsUtil.RefreshFlags.Visual | GraphicsUtil.RefreshFlags.Refresh);
					}
				}
				else if (tabHeaderControl is View.DocumentTab.WebTab.ChromiumWebTabHeaderControl)
				{
					(tabHeaderControl as View.DocumentTab.WebTab.ChromiumWebTabHeaderControl)?.BrowserControl.Refresh();
				}
				else if (tabHeaderControl is View.DocumentTab.PackageTab.PDFPackageTabHeaderControl)
				{
					(tabHeaderControl as View.DocumentTab.PackageTab.PDFPackageTabHeaderControl).Refresh();
				}
				else 
				{
					Revu.RefreshDisplay();
				}
			}, Keys.F5);

			FeatureManager.Register(HelpTrainingResources, HelpResources.StrFeatureResources, delegate
			{
				try
				{
					// Opens the product-resources URL in a new web tab. Any exception is caught
					// and ignored.
					Revu.ActiveWorkspaceControl.AddWebTab(CoreLoc.Regional.URLProductResources, true, WebTabControlFlagsEnum.Default);
				}
				catch
				{
				}
			});

			// Search is both the key and the icon name, and the shortcut is Ctrl+F.
			FeatureManager.Register(Search, HelpResources.StrAutoCompleteCategorySearch, Search, delegate
			{
				Revu.Search();
			}, Keys.F | Keys.Control);

			FeatureManager.Register(SearchHotWord, HelpResources.StrAutoCompleteCategorySearch, Search, delegate
			{
				// SearchHotWord shares the caption and icon of Search but has no shortcut. The
				// Search key also names the dock tab, and nothing happens unless that tab is a
				// DockTabSearch2.
				var obj = Revu.DockTabs[Search];
				if (obj is DockTabSearch2 tabSearch)
				{
					tabSearch.ShowTab();
					tabSearch.FocusTextBox();

					// Uses the same truncation as LookUp. Unlike LookUp, an empty hot word starts
					// no search, although the tab is still shown and focused.
					var text = Revu.TextManager.SelectedText;
					if (!String.IsNullOrEmpty(text))
					{
						if (text.Length > MaxSearchStringLength)
						{
							text = text.Substring(0, MaxSearchStringLength);
						}
						tabSearch.Search(text);
					}
					else
					{
						var hotword = Revu.TextManager.HotWord;
						if (!String.IsNullOrEmpty(hotword))
						{
							tabSearch.Search(hotword);
						}
					}
				}
			});

			// Shortcuts are F3 for the next result and Shift+F3 for the previous one. Both belong
			// to GroupSearchResults.
			FeatureManager.Register(SearchNext, HelpResources.StrFeatureSearchNextResult, "SearchNext", delegate
			{
				Revu.SearchNext();
			}, Keys.F3);

			FeatureManager.Register(SearchPrevious, HelpResources.StrFeatureSearchPreviousResult, "SearchPrevious", delegate
			{
				Revu.SearchPrevious();
			}, Keys.F3 | Keys.Shift);

			FeatureManager.Register(PageSetSearch, HelpResources.StrPageSetSearch, "SetsSearch", delegate
			{
				// The four Sets commands all look up the "Sets" dock tab and call through its
				// DockTabPageSetEx extender. If the tab or the extender is missing, the command
				// does nothing.
				var obj = Revu.DockTabs["Sets"];
				if (obj is DockTabPageSet dockTabPageSet)
				{
					(dockTabPageSet.Extender as DockTabPageSetEx)?.ActivateSetSearch();
				}
			});

			// The (string)null cast tells the compiler which Register overload gets a null icon
			// name.
			FeatureManager.Register(PageSetArchiveCombine, HelpResources.StrPageSetArchiveCombine, (string)null, delegate
			{
				var obj = Revu.DockTabs["Sets"];
				if (obj is DockTabPageSet dockTabPageSet)
				{
					(dockTabPageSet.Extender as DockTabPageSetEx)?.PageSetArchiveCombine();
				}
			});

			FeatureManager.Register(PageSetArchivePackage, HelpResources.StrNewPackage, (string)null, delegate
			{
				var obj = Revu.DockTabs["Sets"];
				if (obj is DockTabPageSet dockTabPageSet)
				{
					(dockTabPageSet.Extender as DockTabPageSetEx)?.PageSetArchivePackage();
				}
			});

			FeatureManager.Register(PageSetCreateDrawingLog, HelpResources.StrExportDrawingLog, (string)null, delegate
			{
				var obj = Revu.DockTabs["Sets"];
				if (obj is DockTabPageSet dockTabPageSet)
				{
					(dockTabPageSet.Extender as DockTabPageSetEx)?.PageSetCreateDrawingLog();
				}
			});

			FeatureManager.Register(ShowContextMenu, HelpResources.StrFeatureShowContextMenu, delegate
			{
				// The context menu needs an active document. Input flags are cleared first,
				// because the Shift+F10 shortcut itself leaves the Shift flag set.
				DocumentContext dc = Revu.ActiveDocumentContext;
				if (dc == null)
				{
					return;
				}
				// Keyboard shortcut will process flags such as SHIFTDown
				FeatureManager.InputManager.ClearInputFlags();
				Revu.RefreshDisplay();

				// Picks the menu in order. The Text menu is shown when the current interaction is
				// a SelectText that supports text menus. The Annotation menu is shown when any
				// annotation is active or one is being input. Otherwise the Page menu is shown.
				// Every menu is opened at Point.Empty.
				AInteraction interaction = FeatureManager.InputManager.CurrentInteraction;
				if (interaction is SelectText && (interaction as SelectText).SupportTextContextMenu)
				{
					Revu.ShowContextMenu(ContextMenuEnu.Text, Point.Empty);
				}
				else if ((dc.ActiveAnnotations.Count > 0) ||
					(FeatureManager.InputManager.CurrentInputAnnotation != null))
				{
					Revu.ShowContextMenu(ContextMenuEnu.Annotation, Point.Empty);
				}
				else
				{
					Revu.ShowContextMenu(ContextMenuEnu.Page, Point.Empty);
				}
			}, Keys.F10 | Keys.Shift);

			FeatureManager.Register(ShowMarkupsTab, HelpResources.StrFeatureShowMarkupsTab, "MarkupsList", delegate
			{
				// Showing the Markups or Properties tab does nothing if no dock tab is registered
				// under that name.
				var obj = Revu.DockTabs["Markups"];
				if (obj != null)
				{
					obj.ShowTab();
				}
			});

			FeatureManager.Register(ShowPropertiesTab, HelpResources.StrEditFieldProperties, "Settings", delegate
			{
				var obj = Revu.DockTabs["Properties"];
				if (obj != null)
				{
					obj.ShowTab();
				}
			});

			// The Alt+K shortcut opens the "File Exchange" dock tab when one exists.
			FeatureManager.Register(ShowBFXTab, HelpResources.StrFeatureRemoteFilesBFX, "BFX",
				delegate
				{
					Revu.DockTabs["File Exchange"]?.ShowTab();
				}, Keys.K | Keys.Alt);

			// Unlike the other gated features, this one checks IsFeatureEnabled on
			// "Application.MarkupMode" instead of an entitlement for its own key. The shortcut is
			// F7.
			FeatureManager.Register(SpellCheck, HelpResources.StrFeatureCheckSpellingInMarkups, "Spelling", false,
				() => _entitlementService.IsFeatureEnabled("Application.MarkupMode"),
				delegate
				{
					Revu.CheckSpelling();
				}, Keys.F7);

			FeatureManager.Register(Suggestion, HelpResources.StrFeatureMakeASuggestion, delegate
			{
				// The suggestions URL is passed straight to Process.Start, and only when it is not
				// null or empty.
				if (!String.IsNullOrEmpty(Revu.SuggestionsURL))
				{
					Process.Start(Revu.SuggestionsURL);
				}
			});

			FeatureManager.Register(HelpMakeRevuBetter, HelpResources.HelpMakeRevuBetter, delegate
			{
				Revu.ActiveWorkspaceControl.AddWebTab(CoreLoc.Regional.CustomerDevelopmentProgramUrl, true, WebTabControlFlagsEnum.Default);
			});

			FeatureManager.Register(PressEscapeKey, HelpResources.StrPressEscapeKey, "Esc", delegate
			{
				// Sends a made-up Escape KeyDown into the InputManager, so the command acts like
				// pressing Esc.
				FeatureManager.InputManager.KeyDown(new KeyEventArgs(Keys.Escape));
			});

			FeatureManager.Register(ToggleMenubar, HelpResources.StrFeatureCommandBar, delegate
			{
				// The layout toggles use F9 for the menu bar, F11 for full screen, F4 for the
				// navigation bar, F8 for the status bar and Ctrl+F12 for stay-on-top. The
				// auto-hide and properties-toolbar toggles have no keys.
				Revu.RevuControl.MenuStripVisibleToggle();
			}, Keys.F9);

			FeatureManager.Register(ToggleFullScreen, HelpResources.StrFeatureFullScreen, "FullScreen", delegate
			{
				Revu.RevuControl.FullScreenToggle();
			}, Keys.F11);

			FeatureManager.Register(ToggleAutoHideTabs, HelpResources.StrFeatureAutoHideTabs, delegate
			{
				Revu.RevuControl.AutoHideTabsToggle();
			});

			FeatureManager.Register(ToggleAutoHidePanelAccess, HelpResources.StrFeatureAutoHidePanelAccess, delegate
			{
				Revu.RevuControl.AutoHidePanelAccessToggle();
			});

			FeatureManager.Register(ToggleNavBar, HelpResources.StrFeatureNavigationBar, delegate
			{
				Revu.RevuControl.NavBarVisibleToggle();
			}, Keys.F4);

			FeatureManager.Register(ToggleDynamicProperties, HelpResources.StrPropertiesToolbar, delegate
			{
				Revu.RevuControl.DynamicPropertiesToolbarToggle();
			});

			FeatureManager.Register(ToggleShiftKey, HelpResources.StrShift, "Shift", delegate
			{
				// Flips the InputManager's held-Shift flag, so later input acts as if Shift were
				// held until the command runs again. The view is then invalidated and the display
				// refreshed so the change shows.
				bool shiftKeyDown = !FeatureManager.InputManager.SHIFTDown;
				FeatureManager.InputManager.SetSHIFTDown(shiftKeyDown);
				Revu.ActiveDocumentView.Invalidate();
				Revu.RefreshDisplay();
			});

			FeatureManager.Register(ToggleStatusBar, HelpResources.StrFeatureStatusBar, delegate
			{
				Revu.RevuControl.StatusBarVisibleToggle();
			}, Keys.F8);

			FeatureManager.Register(ToggleStayOnTop, HelpResources.StrFeatureAlwaysOnTop, delegate
			{
				Revu.RevuControl.StayOnTopToggle();
			}, Keys.F12 | Keys.Control);

			FeatureManager.Register(ToggleReuse, HelpResources.StrFeatureToggleReuse, "ReuseMarkupTools", delegate
			{
				Revu.ToggleReuse();
			});

			FeatureManager.Register(ToggleSync, HelpResources.StrFeatureToggleSync, "SynchronizeViews", delegate
			{
				Revu.ToggleSync();
			});

			FeatureManager.Register(ViewSyncPage, HelpResources.StrSynchronizePage, (string)null, delegate
			{
				// The command works as a toggle for page mode only. If sync is already on in Page
				// mode, it turns sync off. Otherwise it turns sync on and selects Page mode. For
				// example, with sync on in Document mode, running it switches to Page mode and
				// leaves sync on.
				if (Keg.SynchronizeViewsMode == SynchronizeViewsModeEnum.Page && Keg.SynchronizeViews)
				{
					Keg.SynchronizeViews = false;
				}
				else
				{
					Keg.SynchronizeViews = true;
					Keg.SynchronizeViewsMode = SynchronizeViewsModeEnum.Page;
				}
				Revu.DoViewRefreshAllViews();
			});

			FeatureManager.Register(ViewSyncDoc, HelpResources.StrSynchronizeDocument, (string)null, delegate
			{
				// Mirrors ViewSyncPage for Document mode. Both commands end by refreshing every
				// view.
				if (Keg.SynchronizeViewsMode == SynchronizeViewsModeEnum.Document && Keg.SynchronizeViews)
				{
					Keg.SynchronizeViews = false;
				}
				else
				{
					Keg.SynchronizeViews = true;
					Keg.SynchronizeViewsMode = SynchronizeViewsModeEnum.Document;
				}
				Revu.DoViewRefreshAllViews();
			});
			
			FeatureManager.Register(ToggleCrosshair, HelpResources.StrFeatureToggleCrosshair, "Crosshair", delegate
			{
				Revu.ToggleCrosshair();
			});

			FeatureManager.Register(TogglePanels, HelpResources.StrFeatureHidePanels, delegate
			{
				Revu.DockContainer.ToggleHidePanels();
			}, Keys.F4 | Keys.Shift);

			FeatureManager.Register(ViewSetDimmerPercentage, HelpResources.StrSetDimmerPercentage, (string)null, delegate (object sender, EventArgs e)
			{
				// The dimmer percentage comes from the Tag of the menu item that was clicked,
				// which must hold a boxed int. Callers that are not tool strip items are ignored.
				if (sender is not ToolStripItem)
				{
					return;
				}

				var newValue = (int)((ToolStripMenuItem)sender).Tag;

				// Stores the percentage, turns the dimmer on for the active canvas if one exists,
				// and redraws all views.
				Keg.PageDimPercent = newValue;
				var canvas = Revu.ActiveDocumentCanvas;
				if (canvas != null)
				{
					canvas.Dimmer = true;
				}
				Revu.DoViewRefreshAllViews(GraphicsUtil.RefreshFlags.Visual | GraphicsUtil.RefreshFlags.Refresh);
			});

			// The second shortcut is Ctrl+Shift+Oemplus, because
			// LButton|RButton|Back|ShiftKey|Space|F17 is 1+2+8+16+32+128 = 187, which is
			// Keys.Oemplus.
			FeatureManager.Register(ViewRotateClockwise, HelpResources.StrFeatureRotateViewClockwise, "RotateClockwise", delegate
			{
				FeatureRotateViewClockwise();
			}, Keys.Add | Keys.Shift | Keys.Control, Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control);

			// The second shortcut is Ctrl+Shift+OemMinus, because
			// LButton|MButton|Back|ShiftKey|Space|F17 is 1+4+8+16+32+128 = 189, which is
			// Keys.OemMinus.
			FeatureManager.Register(ViewRotateCounterclockwise, HelpResources.StrFeatureRotateViewCounterclockwise, "RotateCounterClockwise", delegate
			{
				FeatureRotateViewCounterClockwise();
			}, Keys.Subtract | Keys.Shift | Keys.Control, Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control);

			FeatureManager.Register(ViewBalance, HelpResources.StrFeatureWindowsBalance, delegate
			{
				Revu.MainWorkspaceContainerControl.BalanceSplit();
			}, Keys.F12 | Keys.Shift);

			FeatureManager.Register(ViewCloseAll, HelpResources.StrFeatureCloseAll, delegate
			{
				Revu.CloseAll();
			}, Keys.W | Keys.Shift | Keys.Control);

			FeatureManager.Register(ViewCloseTab, HelpResources.StrClose, delegate
			{
				// Closes the active tab header of the active workspace, then redraws.
				var tabHeaderControl = Revu.ActiveWorkspaceControl.ActiveTabHeader;
				Revu.MainWorkspaceContainerControl.Close(tabHeaderControl);
				Revu.RefreshDisplay();
			});

			FeatureManager.Register(ViewCloseOtherTabs, HelpResources.StrFeatureCloseOtherTabs, delegate
			{
				Revu.MainWorkspaceContainerControl.CloseOther();
				Revu.RefreshDisplay();
			});

			// Shortcuts are Ctrl+Tab (LButton|Back is 1+8 = 9, Keys.Tab) and Ctrl+F6. Previous
			// document adds Shift to both.
			FeatureManager.Register(ViewDocumentNext, HelpResources.StrFeatureNextDocument, delegate
			{
				Revu.MainWorkspaceContainerControl.NextDocument();
			}, Keys.LButton | Keys.Back | Keys.Control, Keys.F6 | Keys.Control);

			FeatureManager.Register(ViewDocumentPrevious, HelpResources.StrFeaturePreviousDocument, delegate
			{
				Revu.MainWorkspaceContainerControl.PreviousDocument();
			}, Keys.LButton | Keys.Back | Keys.Shift | Keys.Control, Keys.F6 | Keys.Shift | Keys.Control);

			// Note: when processing a key, alphanumeric keys are processed in WinKeyDown
			FeatureManager.Register(ViewSplit, HelpResources.StrFeatureSplitView, "SplitVertical", delegate 
			{
				// The stopwatch times only DoSplit. Analytics are sent only if the active tab
				// after the split is a PDF tab. Shortcuts are Ctrl+2 (RButton|ShiftKey|Space is
				// 2+16+32 = 50, Keys.D2) and Ctrl+NumPad2.
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				Revu.MainWorkspaceContainerControl.DoSplit(Orientation.Vertical);
				stopwatch.Stop();
				if (Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.PDFTab.PDFTabHeaderControl header)
				{
					ViewAnalyticsHelper.TrackSplitEventPerformance("Split", "VerticalFeature", header.Document, stopwatch.ElapsedMilliseconds);
				}
				Revu.RefreshDisplay();
			},
			Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Control, Keys.NumPad2 | Keys.Control);

			// Note: when processing a key, control/window keys are processed before winKeydown can catch them
			FeatureManager.Register(ViewSplitHorizontal, HelpResources.StrFeatureSplitViewHorizontal, "SplitHorizontal", delegate 
			{
				// Same timing and analytics pattern as the vertical split, with
				// "HorizontalFeature" as the context and Ctrl+H as the shortcut.
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				Revu.MainWorkspaceContainerControl.DoSplit(Orientation.Horizontal);
				stopwatch.Stop();
				if (Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.PDFTab.PDFTabHeaderControl header)
				{
					ViewAnalyticsHelper.TrackSplitEventPerformance("Split", "HorizontalFeature", header.Document, stopwatch.ElapsedMilliseconds);
				}
				Revu.RefreshDisplay();
			}, Keys.H | Keys.Control);

			FeatureManager.Register(ViewSplitToggle, HelpResources.StrFeatureToggleSplitOrientation, delegate
			{
				Revu.MainWorkspaceContainerControl.ToggleSplitOrientation();
			}, Keys.I | Keys.Control);

			FeatureManager.Register(ViewSwitch, HelpResources.StrFeatureSwitch, delegate
			{
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				// Switch reports whether each workspace was split, and the analytics context comes
				// from both flags: both true gives "FeatureWithSplitAndUnsplit", only the first
				// gives "FeatureWithSplit", only the second gives "FeatureWithUnSplit", and
				// neither gives "FeatureWithNoSplitNorUnsplit". Shortcuts are Ctrl+1 (49, Keys.D1)
				// and Ctrl+NumPad1.
				Revu.MainWorkspaceContainerControl.Switch(out var firstWorkSpaceWasSplit, out var secondWorkSpaceWasSplit);
				stopwatch.Stop();
				if (Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.PDFTab.PDFTabHeaderControl header)
				{
					string featureNameContext = "FeatureWithNoSplitNorUnsplit";
					if (firstWorkSpaceWasSplit && secondWorkSpaceWasSplit)
					{
						featureNameContext = "FeatureWithSplitAndUnsplit";
					}
					else if (firstWorkSpaceWasSplit)
					{
						featureNameContext = "FeatureWithSplit";
					}
					else if (secondWorkSpaceWasSplit)
					{
						featureNameContext = "FeatureWithUnSplit";
					}
					ViewAnalyticsHelper.TrackSplitEventPerformance("Switch", featureNameContext, header.Document, stopwatch.ElapsedMilliseconds);
				}
				Revu.RefreshDisplay();
			},
			Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Control, Keys.NumPad1 | Keys.Control);

			FeatureManager.Register(ViewUnsplit, HelpResources.StrFeatureUnsplitView, "Unsplit", delegate 
			{
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				// DoUnsplit gets null here. The shortcut is Ctrl+Shift+2 (RButton|ShiftKey|Space
				// is 50, Keys.D2).
				Revu.MainWorkspaceContainerControl.DoUnsplit(null);
				stopwatch.Stop();
				if (Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.PDFTab.PDFTabHeaderControl header)
				{
					ViewAnalyticsHelper.TrackSplitEventPerformance("Unsplit", "Feature", header.Document, stopwatch.ElapsedMilliseconds);
				}
				Revu.RefreshDisplay();
			}, Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control);

			FeatureManager.Register(ViewWebTabNew, CoreLoc.Regional.StrFeatureNewWebTab, "WebTab", delegate
			{
				Revu.NewWebTab();
			}, Keys.T | Keys.Control);

			FeatureManager.Register(ViewOpenStudioProjectTab, HelpResources.StrFeatureOpenStudioProjectTab, "studio_project_open", delegate
			{
				// Finds the project of the active tab by id, gets or creates its dashboard tab,
				// shows the project item inside it, and then asks the workspace to activate that
				// existing tab.
				var projectId = StudioManager.Instance.GetActiveTabProjectId();
				StudioProjectViewModel studioProjectViewModel = StudioManager.Instance.StudioViewModel.ActiveProjects[projectId];
				var projectTab = Studio.Client.SDK.Projects.TabItemKeys.Project;
				Mirilix.Windows.View.DocumentTab.StudioTab.StudioDashboardTabHeaderControl header = Revu.GetOrCreateStudioDashboardTab(studioProjectViewModel);
				
				header.ViewModel.ShowTab(projectTab);
				Revu.MainWorkspaceContainerControl.TryActivateExistingStudioDashboardTab(header);
			});

			FeatureManager.Register(StudioNewProject, HelpResources.StrNewStudioProject, "StudioProjectCreate", false, async delegate
			{
				// Goes online first and awaits it, then continues only if the view model reports
				// Online afterwards. The create-project command runs only when it exists and
				// CanExecute allows it.
				if (StudioManager.Instance.StudioViewModel is { } vm)
				{
					await vm.GoOnlineCommand.ExecuteAsync(null);
					if (vm.Online)
					{
						if (vm.CreateNewProjectCommand is { } cmd)
						{
							if (cmd.CanExecute(null))
							{
								cmd.Execute(null);
							}
						}
					}
				}

			});

			// Shortcuts are Alt+Left for the previous view (LButton|MButton|Space is 1+4+32 = 37,
			// Keys.Left) and Alt+Right for the next view (adding RButton gives 39, Keys.Right).
			FeatureManager.Register(ViewPreviousView, HelpResources.StrFeaturePreviousView, "NavPreviousView", delegate
			{
				Revu.PreviousView();
			}, Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt);

			FeatureManager.Register(ViewNextView, HelpResources.StrFeatureNextView, "NavNextView", delegate
			{
				Revu.NextView();
			}, Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt);

			FeatureManager.Register(ViewDetach, HelpResources.StrFeatureDetach, delegate
			{
				// Times DetachTab and sends analytics only when a PDF tab is active afterwards.
				// Unlike the split commands, it does not refresh the display.
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				Revu.MainWorkspaceContainerControl.DetachTab();
				stopwatch.Stop();
				if (Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.PDFTab.PDFTabHeaderControl header)
				{
					ViewAnalyticsHelper.TrackSplitEventPerformance("DetachTab", "Feature", header.Document, stopwatch.ElapsedMilliseconds);
				}
			});

			FeatureManager.Register(ViewReDock, HelpResources.StrFeatureReDock, delegate
			{
				// The workspace is captured before ReDockDetachedTab. The tab count read
				// afterwards therefore belongs to the workspace that was active before the redock,
				// not the one active after it.
				var workspace = Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl;
				var stopwatch = new Stopwatch();
				stopwatch.Start();
				Revu.MainWorkspaceContainerControl.ReDockDetachedTab();
				stopwatch.Stop();
				if (Revu.MainWorkspaceContainerControl.ActiveWorkspaceControl.ActiveTabHeader is View.DocumentTab.PDFTab.PDFTabHeaderControl header)
				{
					string featureNameContext = "Feature";
					if (workspace?.TabHeaders?.Count == 0)
					{
						featureNameContext += "WithUnsplit"; //if 0 document tab exist it mean one of the if case was true, lead to one of the unsplit action
					}
					ViewAnalyticsHelper.TrackSplitEventPerformance("ReattachTab", featureNameContext, header.Document, stopwatch.ElapsedMilliseconds);
				}
			});

			FeatureManager.Register(ViewWorkflows, HelpResources.StrTutorialsEllipsis, delegate
			{
				Revu.WorkflowManager.DoWorkflowWizard(null, false);
			});

			FeatureManager.Register(RevuShowWelcomePage, HelpResources.StrWelcomeToRevu, delegate
			{
				// F12 records an analytics event for the welcome page before showing it.
				_analytics.EventTrack(AnalyticsCategory.Welcome, "WelcomePageFromHelp");
				Revu.ShowWelcomePage(false);
			}, Keys.F12);

			FeatureManager.Register(WhatsNew, HelpResources.StrWhatsNew, delegate(object sender, EventArgs e)
			{
				Revu.ShowWhatsNew();
			});

			FeatureManager.Register(HelpMirilixUniversity, HelpResources.StrFeatureMirilixUniversity, delegate
			{
				Revu.ShowMirilixUniversity();
			});

			FeatureManager.Register(WindowMinimize, HelpResources.StrMinimize, delegate
			{
				((Form)((FormRedline)Revu.RevuControl.Parent)).WindowState = FormWindowState.Minimized;
				Revu.RefreshDisplay();
			});

			FeatureManager.Register(WindowClose, HelpResources.StrClose, delegate
			{
				((Form)((FormRedline)Revu.RevuControl.Parent)).Close();
			});

			FeatureManager.Register(WindowRestore, HelpResources.StrRestore, delegate
			{
				((Form)((FormRedline)Revu.RevuControl.Parent)).WindowState = FormWindowState.Normal;
				Revu.RefreshDisplay();
			});

			// DMS

			FeatureManager.Register(DMSLogin, HelpResources.StrStudioSignIn, "StudioJoin", async delegate
			{
				// The command does nothing while there is no active DMS config.
				ADMSConfig c = _dmsManager.ActiveDMSConfig;
				if (c != null)
				{
					// The same command signs in or out depending on the current state. Neither
					// call is awaited. DMSLogin_StateOut gives the signed-in caption and
					// icon.
					if (c.DMSState == DMSState.loggedIn)
					{
						c.Logout();
					}
					else
					{
						c.Login();
					}
				}
			});
			// Adds the signed-in caption and icon as a second state of the DMSLogin feature. This
			// needs the registration just above.
			FeatureManager[DMSLogin].AddFeatureState(DMSLogin_StateOut, HelpResources.StrSignOut, "StudioLeave");

			FeatureManager.Register(DMSOpen, HelpResources.StrDMSOpenFile, "DMSOpen", delegate
			{
				// A null path asks Open to let the user choose the file.
				Revu.Open((string)null, false, true);
			});

			FeatureManager.Register(DMSSaveAs, HelpResources.StrDMSSaveAs, "DMSSave", true, delegate
			{
				// Saves the active document as a PDF through SaveAs. The settings are passed
				// positionally, so the order of the booleans and nulls matches the SaveAsSettings
				// constructor.
				SaveAsSettings settings = new(true, null, false, null, null, false, true, false, false);
				Revu.SaveAs(Revu.ActiveDocument, SaveAsType.PDF, settings);
			});

			FeatureManager.Register(DMSCheckin, HelpResources.StrCheckin, "DMSCheckIn", delegate
			{
				// The command toggles. If the DMS document can be checked in, the check-in comment
				// dialog opens with the canvas progress id. Otherwise the document is checked out.
				// Either way, the DMS status and the display are refreshed. Without a context, a
				// document or a DMS document, nothing happens.
				var dc = Revu.ActiveDocumentContext;
				if (dc is null)
				{
					return;
				}

				var document = dc.Document;
				if (document != null)
				{
					if (document.DMSDocument != null)
					{
						if (document.DMSDocument.CanCheckIn(true))
						{
							document.DMSDocument.CheckInCommentDlg(dc.DocumentCanvas.ProgressID);
						}
						else
						{
							document.DMSDocument.CheckOut();
						}
						
						Revu.RefreshDMSStatus(document);
						Revu.RefreshDisplay();
					}
				}
			});

			// Adds the check-out caption and icon as a second state of DMSCheckin, after its
			// registration.
			FeatureManager[DMSCheckin].AddFeatureState(DMSCheckin_StateOut, HelpResources.StrCheckout, "DMSCheckOut");

			// System Features

			FeatureManager.Register(DocumentChangeNextInDir, String.Empty, FeatureDocumentChangeNextInDir, // hidden on purpose
				Keys.RButton | Keys.Space | Keys.Alt); 

			// These two features have empty captions, and the code marks them as hidden on
			// purpose. Next-in-folder is Alt+PageDown (RButton|Space is 2+32 = 34, Keys.PageDown)
			// and previous-in-folder is Alt+PageUp (LButton|Space is 33, Keys.PageUp).
			FeatureManager.Register(DocumentChangePrevInDir, String.Empty, FeatureDocumentChangePrevInDir, // hidden on purpose
				Keys.LButton | Keys.Space | Keys.Alt);
		}
	}
}
