/*
 * Sets up the add-in's "Mirilix" ribbon panel when Revit loads it. Initialize reads two tables of
 * button rows, each giving name, title, short command class name, tooltip, large image and small
 * image. It adds the first table as plain push buttons and the second as items of one split
 * button, where an all-null row becomes a separator. It then adds a slide-out holding stacked log,
 * help and about buttons. Every command class is looked up in this same assembly under the
 * "Mirilix.WelvoDor." namespace. DismissDialog is a static DialogBoxShowing handler that the
 * command classes attach and detach, and it closes certain task dialogs with OK.
 */
namespace Mirilix.WelvoDor
{
    using System;

    using Autodesk.Revit;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Automatic)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
    public class RevitAddin : IExternalApplication
    {
        /// <summary>
        /// Revit calls this once at load; any exception while building the ribbon is written to
        /// the trace output and reported as Failed.
        /// </summary>
        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            try
            {
                Initialize(application);
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Mirilix add-in startup failed: " + e.ToString());
            }

            return Autodesk.Revit.UI.Result.Failed;
        }

        /// <summary>
        /// Returns Succeeded without doing anything, because startup keeps no state that needs
        /// releasing.
        /// </summary>
        public Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication application)
        {
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Any exception here, such as a missing image resource, stops the panel part-way and is
        /// caught by OnStartup.
        /// </summary>
        private void Initialize(UIControlledApplication application)
        {
            // Column 2, stored in the variable text, is the short class name, not display text;
            // columns 4 and 5 are image file names under the ObdeNo resources.
            string[,] PushButtons = { {Properties.Resources.pbCreatePDFName, Properties.Resources.pbCreatePDFText, "CreatePDFCommand", Properties.Resources.pbCreatePDFHelp, "BbPdf32.png", "BbPdf16.png"}, 
                                      {Properties.Resources.pbChangeSettingsName, Properties.Resources.pbChangeSettingsText, "ChangeSettingsCommand", Properties.Resources.pbChangeSettingsHelp, "BbSet32.png", "BbSet16.png"} }; 

            Autodesk.Revit.UI.RibbonPanel ribbonPanel = application.CreateRibbonPanel("Mirilix");

            // The assembly path is given to every PushButtonData, so each command class must live
            // in this same DLL.
            string thisAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string strDirectory = System.IO.Path.GetDirectoryName(thisAssemblyPath);

            string text = string.Empty;
            string title = string.Empty;
            string helpText = string.Empty;
            string name = string.Empty;
            string largeImageFile = string.Empty;
            string smallImageFile = string.Empty;

            PushButton button = null;

            // GetUpperBound returns the last index, not the count, so the loop uses <=; with these
            // 2 rows it is 1, and rows 0 and 1 are added.
            int UpperBound = PushButtons.GetUpperBound(0);

            for (int i = 0; i <= UpperBound; i++)
            {
                name = PushButtons[i, 0];
                title = PushButtons[i, 1];
                text = PushButtons[i, 2];
                helpText = PushButtons[i, 3];
                largeImageFile = PushButtons[i, 4];
                smallImageFile = PushButtons[i, 5];

                // The class name is built as "Mirilix.WelvoDor." plus the table entry, so a typo
                // in the table only shows up when the button is clicked.
                PushButtonData pushButtonData = new PushButtonData(name, title, thisAssemblyPath, "Mirilix.WelvoDor." + text);

                // AddItem returns a RibbonItem, which is cast to PushButton so the tooltip and
                // images can be set after the button is added.
                button = ribbonPanel.AddItem(pushButtonData) as PushButton;
                button.ToolTip = helpText;

                // Images are loaded from the ObdeNo assembly's embedded resources; if that
                // assembly or file is missing, BitmapImage throws and startup fails.
                Uri largeImageUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/" + largeImageFile);
                System.Windows.Media.Imaging.BitmapImage largeImage = new System.Windows.Media.Imaging.BitmapImage(largeImageUri);
                button.LargeImage = largeImage;

                Uri smallImageUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/" + smallImageFile);
                System.Windows.Media.Imaging.BitmapImage smallImage = new System.Windows.Media.Imaging.BitmapImage(smallImageUri);
                button.Image = smallImage;

            } // for


            // Five rows: three export items, an all-null separator row at index 3, then the 3D
            // settings item, in the order they appear in the menu.
            string[,] Items3D = { {Properties.Resources.pb3D2PDFName, Properties.Resources.pb3D2PDFText, "ThreeD2PDFCommand", Properties.Resources.pb3D2PDFHelp, "revit-create-3d-pdf-38x38.png", "revit-create-3d-pdf-16x16.png"}, 
                                      {Properties.Resources.pb3D2U3DName, Properties.Resources.pb3D2U3DText, "ThreeD2U3DCommand", Properties.Resources.pb3D2U3DHelp, "revit-create-u3d-38x38.png", "revit-create-u3d-16x16.png"},
                                      {Properties.Resources.pbCopy3D2ClipboardName, Properties.Resources.pbCopy3D2ClipboardText, "ThreeD2ClipboardCommand", Properties.Resources.pbCopy3D2ClipboardHelp, "revit-copy-3d-to-clipboard-38x38.png", "revit-copy-3d-to-clipboard-16x16.png"}, 
                                      { null, null, null, null, null, null },   // separator
                                      {Properties.Resources.pb3DSettingsName, Properties.Resources.pb3DSettingsText, "ThreeDSettingsCommand", Properties.Resources.pb3DSettingsHelp, "revit-3d-settings-38x38.png", "revit-3d-settings-16x16.png"} }; 

            // SplitButton
            SplitButtonData m_pSplitMenu = new SplitButtonData("splitButton3D", "Split3D");
            // The split button is added to the panel before any item is put into it; its items
            // come from the loop below.
            SplitButton button3D = ribbonPanel.AddItem(m_pSplitMenu) as SplitButton;

            UpperBound = Items3D.GetUpperBound(0);

            for (int i = 0; i <= UpperBound; i++)
            {
                name = Items3D[i, 0];
                title = Items3D[i, 1];
                text = Items3D[i, 2];
                helpText = Items3D[i, 3];
                largeImageFile = Items3D[i, 4];
                smallImageFile = Items3D[i, 5];

                // Only column 0 is checked, so a row counts as a separator whenever its name is
                // null, whatever the other columns hold.
                if (name == null)
                {
                    button3D.AddSeparator();
                }
                else
                {
                    // The same namespace prefix rule as the first table applies, so each entry
                    // here needs a matching class in this assembly.
                    PushButtonData pushButtonData = new PushButtonData(name, title, thisAssemblyPath, "Mirilix.WelvoDor." + text);

                    // add the button to the split button
                    button = button3D.AddPushButton(pushButtonData);
                    button.ToolTip = helpText;

                    Uri largeImageUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/" + largeImageFile);
                    System.Windows.Media.Imaging.BitmapImage largeImage = new System.Windows.Media.Imaging.BitmapImage(largeImageUri);
                    button.LargeImage = largeImage;

                    Uri smallImageUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/" + smallImageFile);
                    System.Windows.Media.Imaging.BitmapImage smallImage = new System.Windows.Media.Imaging.BitmapImage(smallImageUri);
                    button.Image = smallImage;
                }

            } // for

            //Add a slideout
            ribbonPanel.AddSlideOut();

            //Logging button
            PushButtonData showLog32 = new PushButtonData("showLog", Properties.Resources.itemLog, thisAssemblyPath, "Mirilix.WelvoDor.ShowLogCommand");

            // add Help button
            PushButtonData helpButton = new PushButtonData("help", Properties.Resources.itemHelp, thisAssemblyPath, "Mirilix.WelvoDor.HelpCommand");

            // add About button
            PushButtonData aboutButton = new PushButtonData("about", Properties.Resources.itemAbout, thisAssemblyPath, "Mirilix.WelvoDor.AboutCommand");

            // Here the images go on the PushButtonData before the buttons exist, because
            // AddStackedItems builds the buttons from the data objects.
            Uri largeImgUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/BbShowLog32.png");
            System.Windows.Media.Imaging.BitmapImage largeImg = new System.Windows.Media.Imaging.BitmapImage(largeImgUri);
            showLog32.LargeImage = largeImg;

            Uri smallImgUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/BbShowLog16.png");
            System.Windows.Media.Imaging.BitmapImage smallImg = new System.Windows.Media.Imaging.BitmapImage(smallImgUri);
            showLog32.Image = smallImg;

            largeImgUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/BbHowDoI32.png");
            largeImg = new System.Windows.Media.Imaging.BitmapImage(largeImgUri);
            helpButton.LargeImage = largeImg;

            smallImgUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/BbHowDoI16.png");
            smallImg = new System.Windows.Media.Imaging.BitmapImage(smallImgUri);
            helpButton.Image = smallImg;

            largeImgUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/BbAbout32.png");
            largeImg = new System.Windows.Media.Imaging.BitmapImage(largeImgUri);
            aboutButton.LargeImage = largeImg;

            smallImgUri = new Uri("pack://application:,,,/ObdeNo;component/Resources/BbAbout16.png");
            smallImg = new System.Windows.Media.Imaging.BitmapImage(smallImgUri);
            aboutButton.Image = smallImg;
          
            // The three buttons are added after AddSlideOut, so they sit in the panel's slide-out
            // area and are stacked in this order.
            ribbonPanel.AddStackedItems(showLog32, helpButton, aboutButton);
        }

        /// <summary>
        /// The command classes attach this handler to DialogBoxShowing around their work, and it
        /// applies only to task dialogs; other dialog types get no override.
        /// </summary>
        public static void DismissDialog(Object sender, Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs e)
        {
            Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs te = e as Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs;

            // An OK result is forced only when the event is a task dialog and its DialogId equals
            // the empty string; every other task dialog is left for Revit to show.
            if (te != null && te.DialogId == "")
            {
                // TaskDialogResult.Ok is passed as an int because OverrideResult takes the
                // dialog's result code as an integer.
                int result = (int)Autodesk.Revit.UI.TaskDialogResult.Ok;
                e.OverrideResult((int)result);
            }
 
        }

    } // End of class RevitAddin


} // End of namespace Mirilix.WelvoDor
