using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

using SelviDex;
using SelviDex.Interop;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.ExternalCommands;
using Autodesk.Revit.UI.Events;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// Summary description for RevitAddin.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
	public class RevitAddin : IExternalApplication
	{
		/// <summary>
		/// Called when Revit starts. 	
		/// </summary>
		/// <param name="application">
		/// Provides access to the Revit user interface and allows control of the Revit
		/// window and container application.
		/// </param>
		/// <returns></returns>
        public Autodesk.Revit.UI.Result OnStartup(Autodesk.Revit.UI.UIControlledApplication application)
		{
			// Initialize Pushbutton	
			try 
			{
				// Any failure while building the ribbon makes Revit treat the whole add-in as
				// failed to load.
				this.Initialize(application);
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch(Exception e) 
			{ 
				System.Diagnostics.Trace.WriteLine("Mirilix add-in startup failed: " + e.ToString());
				return Autodesk.Revit.UI.Result.Failed;
			}
		}

        public Autodesk.Revit.UI.Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication application)
		{
			// Free Resources
			if (RevitExternalCommand.m_bPushbuttonPub) {
				SelviDex.PushbuttonPub.OnShutdown();
			}
			// Unsubscribes the handler added in Initialize so it is not left attached after
			// shutdown.
			application.ViewActivated -= RevitExternalCommand.OnViewActivated;
			return Autodesk.Revit.UI.Result.Succeeded;
		}

        private void Initialize(Autodesk.Revit.UI.UIControlledApplication application)
	    {
		    // Each row is: internal name, display text, command class without namespace, tooltip,
		    // large icon, small icon; the loops read the columns by these positions.
		    string[,] oItems = new string[,]{
										{Properties.Resources.pbCreatePDFName, Properties.Resources.pbCreatePDFText, "CreatePDFCommand",Properties.Resources.pbCreatePDFHelp,"BbPdf32.png","BbPdf16.png"},
										{Properties.Resources.pbChangeSettingsName, Properties.Resources.pbChangeSettingsText, "ChangeSettingsCommand",Properties.Resources.pbChangeSettingsHelp,"BbSet32.png","BbSet16.png"}
									};
		    // Create buttons
		    string Dll_Path = Assembly.GetExecutingAssembly().Location;
		    string path = Path.GetDirectoryName(Dll_Path);

		    // Revit rejects a second panel with the same name in the same tab, so this runs once
		    // per startup.
		    Autodesk.Revit.UI.RibbonPanel oRibbonpanel = application.CreateRibbonPanel("Mirilix");
		    string oItemName = string.Empty;
		    string oItemNameText = string.Empty;
		    string oClickHandlerClass = string.Empty;
		    string oItemInfoText = string.Empty;
		    string strNormalIconPath = string.Empty;
		    string strSmallIconPath = string.Empty;
		    Autodesk.Revit.UI.PushButton oButton = null;

		    // IMPORTANT: Attribute Class must be the fully qualified name of C# class type, including the namespace
		    for(int i = 0; i <= oItems.GetUpperBound(0); i++) 
		    {
			    oItemName = oItems[i, 0];	//Internal name (Identifier) (i.e. may not contain spaces
			    oItemNameText = oItems[i, 1];		//Normal display text
			    oClickHandlerClass = oItems[i, 2];	//Class to handle command execution
			    oItemInfoText = oItems[i, 3];
			    strNormalIconPath = oItems[i, 4];
			    strSmallIconPath = oItems[i, 5];

                // The class name is prefixed with the namespace; a command class outside
                // Mirilix.WelvoDor would fail to load when clicked.
                oButton = oRibbonpanel.AddItem(new Autodesk.Revit.UI.PushButtonData(
                                                                    oItemName,		//Internal name (Identifier) (i.e. may not contain spaces
                                                                    oItemNameText,		//Normal display text
                                                                    Dll_Path,		//Path to DLL containing IExternalCommand
                                                                    "Mirilix.WelvoDor." + oClickHandlerClass)) as Autodesk.Revit.UI.PushButton;
               

			    // Add normal button to panel
                // !!! Fully qualified name of DLL containing IExternalCommand class, including namespace
			    oButton.ToolTip = oItemInfoText;
			    // Icons are loaded from resources compiled into the DorvaVan assembly, so the file
			    // names must match embedded resources exactly.
			    Uri leftImageUrl = new Uri("pack://application:,,,/DorvaVan;component/Resources/" + strNormalIconPath);
			    BitmapImage leftImage = new BitmapImage(leftImageUrl);
			    oButton.LargeImage = leftImage;

                Uri uriImageSmall = new Uri("pack://application:,,,/DorvaVan;component/Resources/" + strSmallIconPath);
			    BitmapImage smallImage = new BitmapImage(uriImageSmall);
			    oButton.Image = smallImage;
		    }

            // Create split button           
            string[,] aItems = new string[,]{
										{Properties.Resources.pb3D2PDFName, Properties.Resources.pb3D2PDFText, "ThreeD2PDFCommand",Properties.Resources.pb3D2PDFHelp,"revit-create-3d-pdf-38x38.png","revit-create-3d-pdf-16x16.png"},
										{Properties.Resources.pb3D2U3DName, Properties.Resources.pb3D2U3DText, "ThreeD2U3DCommand",Properties.Resources.pb3D2U3DHelp,"revit-create-u3d-38x38.png","revit-create-u3d-16x16.png"},
										{Properties.Resources.pbCopy3D2ClipboardName, Properties.Resources.pbCopy3D2ClipboardText, "ThreeD2ClipboardCommand",Properties.Resources.pbCopy3D2ClipboardHelp,"revit-copy-3d-to-clipboard-38x38.png","revit-copy-3d-to-clipboard-16x16.png"},
                                        {null, null, null,null,null,null},
										{Properties.Resources.pb3DSettingsName, Properties.Resources.pb3DSettingsText, "ThreeDSettingsCommand",Properties.Resources.pb3DSettingsHelp,"revit-3d-settings-38x38.png","revit-3d-settings-16x16.png"}
									};

            // The split button shows the last-used item as its face; rows are added in the order
            // listed.
            Autodesk.Revit.UI.SplitButtonData sdata = new Autodesk.Revit.UI.SplitButtonData("splitButton3D", "Split3D");
            Autodesk.Revit.UI.SplitButton oSplitButton = oRibbonpanel.AddItem(sdata) as Autodesk.Revit.UI.SplitButton;

            // IMPORTANT: Attribute Class must be the fully qualified name of C# class type, including the namespace
            for (int i = 0; i <= aItems.GetUpperBound(0); i++)
            {
            	oItemName = aItems[i, 0];	//Internal name (Identifier) (i.e. may not contain spaces
            	oItemNameText = aItems[i, 1];		//Normal display text
            	oClickHandlerClass = aItems[i, 2];	//Class to handle command execution
            	oItemInfoText = aItems[i, 3];
            	strNormalIconPath = aItems[i, 4];
            	strSmallIconPath = aItems[i, 5];

                // A row of nulls in the table marks where a separator goes in the split button
                // menu.
                if (oItemName == null)
                {
                    oSplitButton.AddSeparator();
                    continue;
                }
           		PushButtonData buttonData = new Autodesk.Revit.UI.PushButtonData(oItemName,		//Internal name (Identifier) (i.e. may not contain spaces
                                                                oItemNameText,		//Normal display text
                                                                Dll_Path,		//Path to DLL containing IExternalCommand
                                                                "Mirilix.WelvoDor." + oClickHandlerClass);

                oButton = oSplitButton.AddPushButton(buttonData);
            
            	// Add normal button to panel
			    // !!! Fully qualified name of DLL containing IExternalCommand class, including namespace
            	oButton.ToolTip = oItemInfoText;
            	Uri leftImageUrl = new Uri("pack://application:,,,/DorvaVan;component/Resources/" + strNormalIconPath);
            	BitmapImage leftImage = new BitmapImage(leftImageUrl);
            	oButton.LargeImage = leftImage;

                Uri uriImageSmall = new Uri("pack://application:,,,/DorvaVan;component/Resources/" + strSmallIconPath);
            	BitmapImage smallImage = new BitmapImage(uriImageSmall);
            	oButton.Image = smallImage;
            }

            // Log, Help and About buttons
            oRibbonpanel.AddSlideOut();

            // Log, help and about go below the slide-out added above, so they appear only when the
            // panel is expanded.
            PushButtonData logButtonData = new PushButtonData("showLog", Properties.Resources.itemLog, Dll_Path, "Mirilix.WelvoDor.ShowLogCommand");
            Uri logImageUrl = new Uri("pack://application:,,,/DorvaVan;component/Resources/BbShowLog32.png");
            BitmapImage logImageLarge = new BitmapImage(logImageUrl);
            logButtonData.LargeImage = logImageLarge;
            Uri logImageUrlSmall = new Uri("pack://application:,,,/DorvaVan;component/Resources/BbShowLog16.png");
            BitmapImage logImageSmall = new BitmapImage(logImageUrlSmall);
            logButtonData.Image = logImageSmall;

            PushButtonData helpButtonData = new PushButtonData("help", Properties.Resources.itemHelp, Dll_Path, "Mirilix.WelvoDor.HelpCommand");
            Uri helpImageUrl = new Uri("pack://application:,,,/DorvaVan;component/Resources/BbHowDoI32.png");
            BitmapImage helpImageLarge = new BitmapImage(helpImageUrl);
            helpButtonData.LargeImage = helpImageLarge;
            Uri helpImageUrlSmall = new Uri("pack://application:,,,/DorvaVan;component/Resources/BbHowDoI16.png");
            BitmapImage helpImageSmall = new BitmapImage(helpImageUrlSmall);
            helpButtonData.Image = helpImageSmall;

            PushButtonData aboutButtonData = new PushButtonData("about", Properties.Resources.itemAbout, Dll_Path, "Mirilix.WelvoDor.AboutCommand");
            Uri aboutImageUrl = new Uri("pack://application:,,,/DorvaVan;component/Resources/BbAbout32.png");
            BitmapImage aboutImageLarge = new BitmapImage(aboutImageUrl);
            aboutButtonData.LargeImage = aboutImageLarge;
            Uri aboutImageUrlSmall = new Uri("pack://application:,,,/DorvaVan;component/Resources/BbAbout16.png");
            BitmapImage aboutImageSmall = new BitmapImage(aboutImageUrlSmall);
            aboutButtonData.Image = aboutImageSmall;

            // Subscribed here and removed in OnShutdown with the same static handler.
            application.ViewActivated += new EventHandler<ViewActivatedEventArgs>(RevitExternalCommand.OnViewActivated);

            // Stacked items take two or three buttons; these three appear as one column.
            var st = oRibbonpanel.AddStackedItems(logButtonData, helpButtonData, aboutButtonData);

	    }

        public static void DismissDialog(object sender, DialogBoxShowingEventArgs e)
            {
                TaskDialogShowingEventArgs args = e as TaskDialogShowingEventArgs;

                if (args != null)
                {
                    string dialogId = args.DialogId;

                    // Only a task dialog with an empty id is answered automatically, with button
                    // id 1; every other dialog is left for the user.
                    if (dialogId == "")
                    {
                        int idButton = 1;
                        e.OverrideResult(idButton);
                    }
                }
            }
	}
}
