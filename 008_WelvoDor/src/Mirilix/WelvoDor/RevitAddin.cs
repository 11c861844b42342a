/*
 * Registers the plugin's ribbon panel when Revit starts and closes the shared plugin state when
 * Revit shuts down. The constructor hooks the assembly resolver before Revit calls OnStartup.
 * Initialize builds two plain buttons, a split button of 3D commands and a slide-out stack of log,
 * help and about buttons, and binds each one by class name to a command in this DLL. OnShutdown
 * closes the shared PushbuttonPub only if a command finished initializing it, then unhooks the
 * view-activated handler and the resolver. DismissDialog is the DialogBoxShowing handler that the
 * PDF and settings commands attach around their initialization.
 */
#region Usings
using System;
using System.Windows;
using System.Reflection;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Windows.Media.Imaging;
using Mirilix.Plugin.Localization;
using Autodesk.Revit.UI.Events;
using Mirilix.Core.Utilities.Dependencies;
using SelviDex;
using Mirilix.Core.Utilities.Redline;

#endregion

namespace Mirilix.WelvoDor
{
    #region Addin class
    [Regeneration(RegenerationOption.Manual)]
    public class RevitAddin : IExternalApplication
    {
        #region Constructor
        /// <summary>
        /// Connect runs in the constructor, so the registry-based resolver is active before
        /// OnStartup first touches types from other plugin assemblies. Connect also ignores
        /// repeated calls.
        /// </summary>
        public RevitAddin()
        {
            AssemblyResolver.Connect();
        }
        #endregion
        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                Initialize(application);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Any startup exception is written to the trace output and reported to Revit as
                // Failed.
                System.Diagnostics.Trace.WriteLine("Mirilix add-in startup failed: " + ex.ToString());
                return Result.Failed;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // The flag is set only after a command's Initialize fully succeeds, so ClosePlugin is
            // skipped when no command completed setup in this session.
            if (RevitExternalCommandBase.m_bPushbuttonPub)
            {
                RevitExternalCommandBase.ClosePlugin();
            }

            // The same static method is passed here as in Initialize, so this removes the handler
            // that Initialize added.
            application.ViewActivated -= new EventHandler<ViewActivatedEventArgs>(RevitExternalCommandBase.OnViewActivated);
            AssemblyResolver.Disconnect();

            return Result.Succeeded;
        }

        #region Initialization
        /// <summary>
        /// Function to initialize the Mirilix Revit Addin
        /// </summary>
        private void Initialize(UIControlledApplication application)
        {
            // Initialize Preference Candidate
            PreferenceCan.Initialize();

            // Each row holds, in column order, the internal button name, the caption, the command
            // class name inside Mirilix.WelvoDor, the tooltip, the large image file and the small
            // image file. Both loops read the columns by these positions.
            String[,] pbButtonDesc =
            {
                { Mirilix.WelvoDor.Properties.Resources.pbCreatePDFName,     CoreLoc.Translated.ToolbarCreatePDF,     "CreatePDFCommand",      CoreLoc.Translated.ToolbarCreatePDFToolTip, "BbPdf32.png",   "BbPdf16.png"},
                { Mirilix.WelvoDor.Properties.Resources.pbChangeSettingsName,   CoreLoc.Translated.ToolbarChangeSettings,   "ChangeSettingsCommand",    CoreLoc.Translated.PbChangeSettingsHelp,    "BbSet32.png",   "BbSet16.png" }

            };
            // Every PushButtonData gets this DLL path, so Revit loads each command class from this
            // same assembly.
            string dllLocation = Assembly.GetExecutingAssembly().Location;
            string strPath = Path.GetDirectoryName(dllLocation);

            // create all buttons
            RibbonPanel ribbonPanel = application.CreateRibbonPanel("Mirilix");

            string strName = String.Empty; string strCaption = string.Empty; string strCommandName = string.Empty; string strTooltip = string.Empty;
            string strLargeImage = string.Empty; string strImage = string.Empty;

            // GetUpperBound(0) is the last row index, so with two rows i takes the values 0 and 1.
            for (int i = 0; i <= pbButtonDesc.GetUpperBound(0); ++i)
            {
                strName = pbButtonDesc[i, 0]; strCaption = pbButtonDesc[i, 1]; strCommandName = pbButtonDesc[i, 2]; strTooltip = pbButtonDesc[i, 3]; strLargeImage = pbButtonDesc[i, 4]; strImage = pbButtonDesc[i, 5];

                // Revit loads the command class by this full name from this DLL, so the command
                // name must match a class in Mirilix.WelvoDor.
                PushButtonData buttonData = new PushButtonData(strName, strCaption, dllLocation, "Mirilix.WelvoDor." + strCommandName);
                // Revit creates the class with this name to decide whether the button is enabled,
                // and that class always answers true.
                buttonData.AvailabilityClassName = "EntitlementCommandAvailability";

                // AddItem returns the base RibbonItem, so the cast is needed before the tooltip
                // and images can be set.
                PushButton button = ribbonPanel.AddItem(buttonData) as PushButton;
                button.ToolTip = strTooltip;
                // Pack URIs point to resources compiled into the BeldeDex assembly. Renaming that
                // assembly or an image breaks these lines.
                button.LargeImage = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/" + strLargeImage));
                button.Image = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/" + strImage));
            }

            // split button for 3D functions
            String[,] pb3DButtonDesc =
            {
                { Mirilix.WelvoDor.Properties.Resources.pb3D2PDFName, CoreLoc.Translated.Pb3D2PDFText, "ThreeD2PDFCommand", CoreLoc.Translated.Pb3D2PDFHelp, "revit-create-3d-pdf-38x38.png","revit-create-3d-pdf-16x16.png" },
                { Mirilix.WelvoDor.Properties.Resources.pb3D2U3DName, CoreLoc.Translated.Pb3D2U3DText, "ThreeD2U3DCommand", CoreLoc.Translated.Pb3D2U3DHelp, "revit-create-u3d-38x38.png","revit-create-u3d-16x16.png"},
                { Mirilix.WelvoDor.Properties.Resources.pbCopy3D2ClipboardName, CoreLoc.Translated.PbCopy3D2ClipboardText, "ThreeD2ClipboardCommand", CoreLoc.Translated.PbCopy3D2ClipboardText, "revit-copy-3d-to-clipboard-38x38.png","revit-copy-3d-to-clipboard-16x16.png" },
                { null,null,null,null,null,null},
                { Mirilix.WelvoDor.Properties.Resources.pb3DSettingsName, CoreLoc.Translated.Text_Dialog3DSettings,"ThreeDSettingsCommand", CoreLoc.Translated.Pb3DSettingsText, "revit-3d-settings-38x38.png","revit-3d-settings-16x16.png"   }
            };
            // The split button gets a fixed, untranslated name and text, unlike the localized
            // captions of its items.
            SplitButtonData splitData = new SplitButtonData("splitButton3D", "Split3D");
            SplitButton split = ribbonPanel.AddItem(splitData) as SplitButton;

            // Rows are added in array order, so the separator row ends up between the clipboard
            // command and the 3D settings command.
            for (int i = 0; i <= pb3DButtonDesc.GetUpperBound(0); ++i)
            {
                strName = pb3DButtonDesc[i, 0]; strCaption = pb3DButtonDesc[i, 1]; strCommandName = pb3DButtonDesc[i, 2]; strTooltip = pb3DButtonDesc[i, 3]; strLargeImage = pb3DButtonDesc[i, 4]; strImage = pb3DButtonDesc[i, 5];

                // Only column 0 is tested to mark a separator, so the other null columns of that
                // row are never used.
                if (strName == null)
                {
                    split.AddSeparator();
                }
                else
                {
                    PushButtonData buttonData = new PushButtonData(strName, strCaption, dllLocation, "Mirilix.WelvoDor." + strCommandName);
                    buttonData.AvailabilityClassName = "EntitlementCommandAvailability";

                    // Items go into the split button instead of the panel, so all four 3D commands
                    // share one ribbon slot.
                    PushButton button = split.AddPushButton(buttonData);
                    button.ToolTip = strTooltip;
                    button.LargeImage = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/" + strLargeImage));
                    button.Image = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/" + strImage));
                }
            }

            //create a slideout
            ribbonPanel.AddSlideOut();

            // show log
            PushButtonData showLog = new PushButtonData("showLog", CoreLoc.Translated.MenuItemShowLog, dllLocation, "Mirilix.WelvoDor.ShowLogCommand");
            showLog.LargeImage = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/BbShowLog32.png"));
            showLog.Image = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/BbShowLog16.png"));
            // PushButtonData itself holds the images and the availability class, so these three
            // buttons need no cast after they are added.
            showLog.AvailabilityClassName = "EntitlementCommandAvailability";

            PushButtonData help = new PushButtonData("help", CoreLoc.Translated.ItemHelp, dllLocation, "Mirilix.WelvoDor.HelpCommand");
            help.LargeImage = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/BbHowDoI32.png"));
            help.Image = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/BbHowDoI16.png"));
            help.AvailabilityClassName = "EntitlementCommandAvailability";

            PushButtonData about = new PushButtonData("about", CoreLoc.Translated.ItemAbout, dllLocation, "Mirilix.WelvoDor.AboutCommand");
            about.LargeImage = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/BbAbout32.png"));
            about.Image = new BitmapImage(new Uri("pack://application:,,,/BeldeDex;component/Resources/BbAbout16.png"));
            about.AvailabilityClassName = "EntitlementCommandAvailability";

            //Event Handling for keeping track of the active view name
            application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(RevitExternalCommandBase.OnViewActivated);

            // These three buttons are added after AddSlideOut, so they appear as one stacked group
            // in the slide-out part of the panel and not in its main row.
            ribbonPanel.AddStackedItems(showLog, help, about);
        }
        /// <summary>
        /// The handler acts only on task dialogs whose DialogId equals the empty string and
        /// overrides their result with the value 1. Every other dialog is left for the user to
        /// answer.
        /// </summary>
        public static void DismissDialog(object sender, DialogBoxShowingEventArgs e)
        {

            if (e is TaskDialogShowingEventArgs args)
            {
                if (args.DialogId == "")
                {
                    int result = 1;
                    e.OverrideResult(result);
                }
            }

        }
        #endregion
    }
    #endregion
}
