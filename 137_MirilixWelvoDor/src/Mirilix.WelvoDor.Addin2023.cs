using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Mirilix.Plugin.Localization;

namespace Mirilix.WelvoDor
{
	[Regeneration(RegenerationOption.Manual)]
	public class RevitAddin : IExternalApplication
	{
		public RevitAddin()
		{
            // Connecting in the constructor hooks assembly resolution before OnStartup runs, so
            // editor assemblies can be found while the ribbon is built.
            AssemblyResolver.Connect();
        }

		public Result OnStartup(UIControlledApplication application)
		{

			try
			{
				Initialize(application);
			}
			catch( Exception ex )
			{
				// Any startup failure is written to the trace output and reported to the host as
				// Failed, so no exception escapes into the host.
				System.Diagnostics.Trace.WriteLine("Mirilix add-in startup failed: " + ex.ToString());
				return Result.Failed;
			}

			return Result.Succeeded;
		}

		public Result OnShutdown(UIControlledApplication application)
		{
			// Let Bb close if not yet closed
			if( RevitExternalCommandBase.m_bPushbuttonPub )
				RevitExternalCommandBase.ClosePlugin();

			application.ViewActivated -= RevitExternalCommandBase.OnViewActivated;
			
			// Detach the Revit AssemblyResolve functions
            AssemblyResolver.Disconnect();

            return Result.Succeeded;
		}

		private void Initialize(UIControlledApplication application)
		{	
			// RibbonItem strings
			string[,] ribbonItems = new string[,]{{Properties.Resources.pbCreatePDFName, CoreLoc.Translated.ToolbarCreatePDF, "CreatePDFCommand",	CoreLoc.Translated.ToolbarCreatePDFToolTip, "BbPdf32.png", "BbPdf16.png"}
												, {Properties.Resources.pbChangeSettingsName, CoreLoc.Translated.ToolbarChangeSettings, "ChangeSettingsCommand", CoreLoc.Translated.PbChangeSettingsHelp, "BbSet32.png", "BbSet16.png"}
											 };
			
			// Get the name and location of the current assembly (Add-in dll)
			string activeAssemblyPath = Assembly.GetExecutingAssembly().Location;

			//// Create the Ribbon
			RibbonPanel ribbonPanel = application.CreateRibbonPanel("Mirilix");	

			// RibbonItem data
			string itemName = string.Empty;
			string itemText = string.Empty;
			string buttonClassName = string.Empty;
			string itemToolTip = string.Empty;
			string itemImage = string.Empty;
			string itemImage16 = string.Empty;

			// Add PDF buttons
			for (int n = 0; n <= ribbonItems.GetUpperBound(0); n++)
			{
				itemName = ribbonItems[n, 0];
				itemText = ribbonItems[n, 1];
				buttonClassName = ribbonItems[n, 2];
				itemToolTip = ribbonItems[n, 3];
				itemImage = ribbonItems[n, 4];
				itemImage16 = ribbonItems[n, 5];
		
				// Create a PushButtonData for the ribbonItem
				PushButton pushButton = ribbonPanel.AddItem(new PushButtonData(itemName, itemText, activeAssemblyPath, "Mirilix.WelvoDor." + buttonClassName)) as PushButton;
		
				// Add the tooltip and image to the PushButton
				pushButton.ToolTip = itemToolTip;
				// Images come from the resources of the assembly named in the pack URI, not from
				// this add-in's own file.
				System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/" + itemImage));
				pushButton.LargeImage = image;
				System.Windows.Media.Imaging.BitmapImage image16 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/" + itemImage16));
				pushButton.Image= image16;
			}

			// Same six-column layout as above; a row of all nulls marks a separator in the split
			// button.
			string[,] threeDitems = new string[,]{ {Properties.Resources.pb3D2PDFName, CoreLoc.Translated.Pb3D2PDFText, "ThreeD2PDFCommand", CoreLoc.Translated.Pb3D2PDFHelp, "revit-create-3d-pdf-38x38.png", "revit-create-3d-pdf-16x16.png" }
												, {Properties.Resources.pb3D2U3DName, CoreLoc.Translated.Pb3D2U3DText, "ThreeD2U3DCommand", CoreLoc.Translated.Pb3D2U3DHelp, "revit-create-u3d-38x38.png", "revit-create-u3d-16x16.png" }
												, { Properties.Resources.pbCopy3D2ClipboardName, CoreLoc.Translated.PbCopy3D2ClipboardText, "ThreeD2ClipboardCommand", CoreLoc.Translated.PbCopy3D2ClipboardText, "revit-copy-3d-to-clipboard-38x38.png", "revit-copy-3d-to-clipboard-16x16.png" }
                                                , { null, null, null, null, null, null }
                                                , { Properties.Resources.pb3DSettingsName, CoreLoc.Translated.Text_Dialog3DSettings, "ThreeDSettingsCommand", CoreLoc.Translated.Pb3DSettingsText, "revit-3d-settings-38x38.png", "revit-3d-settings-16x16.png" }
                                              };

			// 3D SplitButton
			SplitButtonData buttonDatizm = new SplitButtonData("splitButton3D", "Split3D");

			// The split button shows its first added item as the default action.
			SplitButton split3DButton = ribbonPanel.AddItem(buttonDatizm) as SplitButton;

			// Add 3D buttons
			for (int n = 0; n <= threeDitems.GetUpperBound(0); n++)
			{
				itemName = threeDitems[n, 0];
				itemText = threeDitems[n, 1];
				buttonClassName = threeDitems[n, 2];
				itemToolTip = threeDitems[n, 3];
				itemImage = threeDitems[n, 4];
				itemImage16 = threeDitems[n, 5];

				// Create a seperator if name is empty
				if (itemName == null)
				{
					split3DButton.AddSeparator();
					continue;
				}

				// Create a PushButtonData for the ribbonItem
                PushButtonData push3DData = new PushButtonData(itemName, itemText, activeAssemblyPath, "Mirilix.WelvoDor." + buttonClassName);
				PushButton push3DButton = split3DButton.AddPushButton(push3DData);
		
				// Add the tooltip and image to the PushButton
				push3DButton.ToolTip = itemToolTip;
                System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/" + itemImage));
                push3DButton.LargeImage = image;
				System.Windows.Media.Imaging.BitmapImage image16 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/" + itemImage16));
				push3DButton.Image = image16;
			}
	
			// Add Slideout to collapse main menu buttons
			ribbonPanel.AddSlideOut();

			 // Add a ShowLog button
            PushButtonData pushButtonData0 = new PushButtonData("showLog", CoreLoc.Translated.MenuItemShowLog, activeAssemblyPath, "Mirilix.WelvoDor.ShowLogCommand");
			System.Windows.Media.Imaging.BitmapImage image0 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/BbShowLog32.png"));
            pushButtonData0.LargeImage = image0;
			System.Windows.Media.Imaging.BitmapImage image16_0 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/BbShowLog16.png"));
			pushButtonData0.Image= image16_0;
		
			// Add a Help button
            PushButtonData pushButtonData1 = new PushButtonData("help", CoreLoc.Translated.ItemHelp, activeAssemblyPath, "Mirilix.WelvoDor.HelpCommand");
			System.Windows.Media.Imaging.BitmapImage image1 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/BbHowDoI32.png"));
            pushButtonData1.LargeImage = image1;
			System.Windows.Media.Imaging.BitmapImage image16_1 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/BbHowDoI16.png"));
			pushButtonData1.Image= image16_1;

			// Add an About button
            PushButtonData pushButtonData2 = new PushButtonData("about", CoreLoc.Translated.ItemAbout, activeAssemblyPath, "Mirilix.WelvoDor.AboutCommand");
			System.Windows.Media.Imaging.BitmapImage image2 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/BbAbout32.png"));
            pushButtonData2.LargeImage = image2;
			System.Windows.Media.Imaging.BitmapImage image16_2 = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/MiteTra;component/Resources/BbAbout16.png"));
			pushButtonData2.Image= image16_2;

			// Subscribed here and removed in OnShutdown, so the active view title used for
			// conversion stays current for the whole session.
			application.ViewActivated += RevitExternalCommandBase.OnViewActivated;

			// Add the stacked items below the slideout
			ribbonPanel.AddStackedItems(pushButtonData0,pushButtonData1, pushButtonData2);
		}

		public static void DismissDialog(
			  object sender,
			  Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs e)
		{
			// Only task dialogs are handled; other dialog kinds pass through unchanged.
			Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs taskDialogShowingEventArgs
			  = e as Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs;

			if (null != taskDialogShowingEventArgs)
			{
				if (taskDialogShowingEventArgs.DialogId == "") // DialogId of the dialog you want to dismiss.
				{
					//OverrideResult could be different.
					//If have multiple buttons, you could try to use the show method in TaskDialogShowingEventArgs
					//with paramter combinedResult to simulate a specified button click.s
					int result = 1;
					// Result 1 is passed to the host as the chosen result for the matched dialog.
					e.OverrideResult(result);
				}
			}
		}
	}
}
