/*
 * Builds the add-in's ribbon UI when Revit starts and shuts down the shared publishing link when
 * Revit closes. OnStartup hands the work to Initialize. Initialize creates a "Mirilix" panel with
 * two push buttons and a split button of 3D commands, then adds a slide-out section holding a
 * stack of log, help and about buttons. Each button names a command class in this assembly that
 * Revit creates when the button is clicked. Initialize also subscribes the base class's
 * view-activated handler, and OnShutdown removes it. DismissDialog is a static handler that
 * answers one task dialog id with OK.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using Autodesk.Revit.UI.Events;
using SelviDex;
using Mirilix.Core;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Revit add-in.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    public class RevitAddin : IExternalApplication
    {
        #region IExternalApplication Members

        /// <summary>
        /// Any startup error makes Revit mark the add-in as failed, and the error is written to the
        /// trace output.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                Initialize(application);
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Mirilix add-in startup failed: " + e.ToString());
                return Result.Failed;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // RevitExternalCommand.Initialize sets this flag only after SetNativeApp succeeds. The
            // library is therefore shut down only if some command ran and finished setup.
            if (RevitExternalCommandBase.m_bPushbuttonPub)
            {
                PushbuttonPub.OnShutdown();
                RevitExternalCommandBase.ClosePlugin();
            }
            // Removing a newly built delegate works because delegate removal matches on the target
            // and method, and here both refer to the same static handler.
            application.ViewActivated -= new EventHandler<ViewActivatedEventArgs>(RevitExternalCommandBase.OnViewActivated);
            return Result.Succeeded;
        }
        #endregion

        private void Initialize(UIControlledApplication application)
        {
            // Each row holds name, text, command class, tooltip, large image and small image. The
            // class name is added to "Mirilix.WelvoDor." to build the full type name.
            string[,] myButtonData = {
                    {Properties.Resources.pbCreatePDFName, Properties.Resources.pbCreatePDFText, "CreatePDFCommand", Properties.Resources.pbCreatePDFHelp, "BbPdf32.png", "BbPdf16.png"},
                    {Properties.Resources.pbChangeSettingsName, Properties.Resources.pbChangeSettingsText, "ChangeSettingsCommand", Properties.Resources.pbChangeSettingsHelp, "BbSet32.png", "BbSet16.png"},
                                              };

            // The path of this assembly is given to every PushButtonData, so Revit loads each
            // command class from this DLL.
            string path = Assembly.GetExecutingAssembly().Location;
            string dll_path = System.IO.Path.GetDirectoryName(path);

            RibbonPanel BbPanel = application.CreateRibbonPanel("Mirilix");

            string myButtonName = string.Empty;
            string myButtonText = string.Empty;
            string myButtonClass = string.Empty;
            string myButtonHelpText = string.Empty;
            string myButtonImage = string.Empty;
            string myButtonImage16 = string.Empty;

            PushButton myButton = null;

            // GetUpperBound(0) gives the last row index. With the two rows above, the loop runs
            // for i = 0 and 1 and adds two buttons.
            for (int i = 0; i <= myButtonData.GetUpperBound(0); i++)
            {
                myButtonName = myButtonData[i, 0];
                myButtonText = myButtonData[i, 1];
                myButtonClass = myButtonData[i, 2];
                myButtonHelpText = myButtonData[i, 3];
                myButtonImage = myButtonData[i, 4];
                myButtonImage16 = myButtonData[i, 5];

                // The AddItem result is cast with as. A null result would throw on the ToolTip
                // line below and make startup fail.
                myButton = BbPanel.AddItem(new PushButtonData(myButtonName, myButtonText, path, "Mirilix.WelvoDor." + myButtonClass)) as PushButton;
                myButton.ToolTip = myButtonHelpText;

                // The images are loaded from pack resources in the WelleVik assembly; a missing
                // file throws and startup fails.
                Uri uriImage = new Uri("pack://application:,,,/WelleVik;component/Resources/" + myButtonImage);
                BitmapImage largeImage = new BitmapImage(uriImage);
                myButton.LargeImage = largeImage;

                uriImage = new Uri("pack://application:,,,/WelleVik;component/Resources/" + myButtonImage16);
                BitmapImage image = new BitmapImage(uriImage);
                myButton.Image = image;
            }

            // New m_oButtonData3D buttons
            string[,] myButtonData3D = {
                    {Properties.Resources.pb3D2PDFName, Properties.Resources.pb3D2PDFText, "ThreeD2PDFCommand", Properties.Resources.pb3D2PDFHelp, "revit-create-3d-pdf-38x38.png", "revit-create-3d-pdf-16x16.png"},
                    {Properties.Resources.pb3D2U3DName, Properties.Resources.pb3D2U3DText, "ThreeD2U3DCommand", Properties.Resources.pb3D2U3DHelp, "revit-create-u3d-38x38.png", "revit-create-u3d-16x16.png"},
                    {Properties.Resources.pbCopy3D2ClipboardName, Properties.Resources.pbCopy3D2ClipboardText, "ThreeD2ClipboardCommand", Properties.Resources.pbCopy3D2ClipboardHelp, "revit-copy-3d-to-clipboard-38x38.png", "revit-copy-3d-to-clipboard-16x16.png"},
                    { null,  null,  null,  null, null, null},
                    {Properties.Resources.pb3DSettingsName, Properties.Resources.pb3DSettingsText, "ThreeDSettingsCommand", Properties.Resources.pb3DSettingsHelp, "revit-3d-settings-38x38.png", "revit-3d-settings-16x16.png"},
 
            };

            // Create split button.
            SplitButtonData b3DSplitButtonData = new SplitButtonData("splitButton3D", "Split3D");
            // The split button is placed on the panel first. Its members are then added by the
            // loop below in row order, and the first of them is shown on the button.
            SplitButton button3DSplitButton = BbPanel.AddItem(b3DSplitButtonData) as SplitButton;

            //
            // m_oButtonData 3D items are now in a split button.
            //
            for (int i = 0; i <= myButtonData3D.GetUpperBound(0); i++)
            {
                myButtonName = myButtonData3D[i, 0];
                myButtonText = myButtonData3D[i, 1];
                myButtonClass = myButtonData3D[i, 2];
                myButtonHelpText = myButtonData3D[i, 3];
                myButtonImage = myButtonData3D[i, 4];
                myButtonImage16 = myButtonData3D[i, 5];

                // Add separator line if this button has a null category this
                // is a hack to add a separator..
                if (myButtonName == null)
                {
                    // Of the five rows, indexes 0 to 2 become export buttons, index 3 reaches this
                    // separator, and index 4 becomes the settings button below it.
                    button3DSplitButton.AddSeparator();
                    continue;
                }

                PushButtonData pbd = new PushButtonData(myButtonName, myButtonText, path, "Mirilix.WelvoDor." + myButtonClass);
                // AddPushButton returns a PushButton directly, so no cast is needed here, unlike
                // the panel loop above.
                myButton = button3DSplitButton.AddPushButton(pbd);
                myButton.ToolTip = myButtonHelpText;

                // Both images use the same pack URI pattern as the panel buttons. A name with no
                // matching resource throws and stops startup.
                Uri uriImage = new Uri("pack://application:,,,/WelleVik;component/Resources/" + myButtonImage);
                BitmapImage largeImage = new BitmapImage(uriImage);
                myButton.LargeImage = largeImage;

                uriImage = new Uri("pack://application:,,,/WelleVik;component/Resources/" + myButtonImage16);
                BitmapImage image = new BitmapImage(uriImage);
                myButton.Image = image;
            }

            //
            // Add these items to slideout panel.
            // 
            BbPanel.AddSlideOut();

            // Create button to show the log file
            PushButtonData showLogButtonData = new PushButtonData("showLog", Properties.Resources.itemLog, path, "Mirilix.WelvoDor.ShowLogCommand");
            // These three buttons stay as PushButtonData with their images set on the data
            // objects, because AddStackedItems takes data objects, not created buttons.
            Uri uriImageData2 = new Uri("pack://application:,,,/WelleVik;component/Resources/BbShowLog32.png");
            BitmapImage largeImageData = new BitmapImage(uriImageData2);
            showLogButtonData.LargeImage = largeImageData;

            uriImageData2 = new Uri("pack://application:,,,/WelleVik;component/Resources/BbShowLog16.png");
            BitmapImage imageData = new BitmapImage(uriImageData2);
            showLogButtonData.Image = imageData;

            // Create button to show revit help
            PushButtonData helpButtonData = new PushButtonData("help", Properties.Resources.itemHelp, path, "Mirilix.WelvoDor.HelpCommand");
            uriImageData2 = new Uri("pack://application:,,,/WelleVik;component/Resources/BbHowDoI32.png");
            largeImageData = new BitmapImage(uriImageData2);
            helpButtonData.LargeImage = largeImageData;

            uriImageData2 = new Uri("pack://application:,,,/WelleVik;component/Resources/BbHowDoI16.png");
            imageData = new BitmapImage(uriImageData2);
            helpButtonData.Image = imageData;

            // Create button to show the revit 'about' dialog
            PushButtonData aboutButtonData = new PushButtonData("about", Properties.Resources.itemAbout, path, "Mirilix.WelvoDor.AboutCommand");
            uriImageData2 = new Uri("pack://application:,,,/WelleVik;component/Resources/BbAbout32.png");
            largeImageData = new BitmapImage(uriImageData2);
            aboutButtonData.LargeImage = largeImageData;

            uriImageData2 = new Uri("pack://application:,,,/WelleVik;component/Resources/BbAbout16.png");
            imageData = new BitmapImage(uriImageData2);
            aboutButtonData.Image = imageData;

            // Add event handler for ViewActivated event
            application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(RevitExternalCommandBase.OnViewActivated);
            // This call runs after AddSlideOut, so the three stacked buttons land in the panel's
            // slide-out section.
            IList<RibbonItem> ribbonItems = BbPanel.AddStackedItems(showLogButtonData, helpButtonData, aboutButtonData);
        }

        /// <summary>
        /// Dismisses the specified Revit dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void DismissDialog(object sender, DialogBoxShowingEventArgs e)
        {

            // Dialogs that are not task dialogs fail the as-cast and get no override.
            TaskDialogShowingEventArgs TaskdialogArgs = e as TaskDialogShowingEventArgs;

            if (TaskdialogArgs != null)
            {
                // Dismiss the dialog
                if (TaskdialogArgs.DialogId == Core.Constants.REVITLNK_MSG)
                {
                    // OverrideResult takes an integer button id, so the enum value is cast. The
                    // dialog then closes as if OK had been pressed. Task dialogs with any other id
                    // pass through untouched.
                    int uiButton = (int)TaskDialogResult.Ok;
                    e.OverrideResult(uiButton);
                }
            }
        }
    }
}
