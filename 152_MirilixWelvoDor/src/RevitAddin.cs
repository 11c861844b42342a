/*
 * Builds the add-in's ribbon when Revit loads it: a panel named Mirilix holding two push buttons,
 * a split button for four 3D commands with a separator, and a slide-out stack of three more
 * buttons. Every button names its command class by full name inside this same assembly, so Revit
 * loads those classes from the DLL that holds this code. Startup also hooks a static ViewActivated
 * handler that OnShutdown unhooks. On shutdown the SDK component's own shutdown runs only when a
 * flag kept on RevitExternalCommand is set. DismissDialog is a DialogBoxShowing handler that
 * answers some task dialogs without user input.
 */
using System;
using Convert = System.Convert;
using StartupPath = SelviDex.PushbuttonPub;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Reflection;
using Mirilix.WelvoDor.Properties;
using RevitMessageBox = Autodesk.Revit.UI.TaskDialog;

namespace Mirilix.WelvoDor
{
	/// <summary>
	/// Addin Entry class.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Automatic)]
	[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
	public class RevitAddin : Autodesk.Revit.UI.IExternalApplication
	{
		#region IExternalApplication Members

		/// <summary>
		/// Method OnStartup. This method is executed 
		/// when the AddIn is loaded into Revit.
		/// </summary>
		/// <param name="application"></param>
		/// <returns></returns>
		public Autodesk.Revit.UI.Result OnStartup(Autodesk.Revit.UI.UIControlledApplication application)
		{
			try
			{
				// Any exception while building the ribbon fails the startup and is written to the
				// trace output.
				Initialize(application);
				return Autodesk.Revit.UI.Result.Succeeded;
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Mirilix add-in startup failed: " + e.ToString());
				// Returning Failed tells Revit the add-in did not start; ribbon items added before
				// the exception are not removed here.
				return Autodesk.Revit.UI.Result.Failed;
			}
		}
		/// <summary>
		/// Method OnShutdown. This method is executed 
		/// when the AddIn is unloaded from Revit.
		/// </summary>
		/// <param name="application"></param>
		/// <returns></returns>
		public Autodesk.Revit.UI.Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication application)
		{
			// Shut down the component.
			if (RevitExternalCommand.m_bPushbuttonPub)
			{
				// The flag is static on RevitExternalCommand, so its value is whatever the
				// commands left in it by the time Revit unloads the add-in.
				SDK.PushbuttonPub.OnShutdown();
			}
			// Removal works because a delegate to the same static method compares equal to the one
			// added in Initialize; without this the handler stays subscribed to the application's
			// event.
			application.ViewActivated -= new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(RevitExternalCommand.OnViewActivated);

			return Autodesk.Revit.UI.Result.Succeeded;
		}
		#endregion

		#region InitializeAddIn
		/// <summary>
		/// Reads each button's settings from a table row, adds the button to the panel and sets its
		/// tooltip and two icons, so row order is the order the buttons appear; any exception here
		/// propagates to OnStartup.
		/// </summary>
		private void Initialize(Autodesk.Revit.UI.UIControlledApplication application)
		{
			// Gets the MenuItem text,tooltip and image reference from the resource file.
			string[,] arrButtonExPDF = 
            {
		        {Resources.pbCreatePDFName, Resources.pbCreatePDFText, "CreatePDFCommand", Resources.pbCreatePDFHelp, "BbPdf32.png", "BbPdf16.png"},
                {Resources.pbChangeSettingsName, Resources.pbChangeSettingsText, "ChangeSettingsCommand", Resources.pbChangeSettingsHelp, "BbSet32.png", "BbSet16.png"},
			};

			int upperBound = 0;
			// The add-in's own DLL path; every PushButtonData below uses it as the assembly that
			// holds the command class.
			string g_strExternalApplicationPath = Assembly.GetExecutingAssembly().Location;
			string g_strRibbonLocation = Path.GetDirectoryName(g_strExternalApplicationPath);

			// Add a new ribbon panel
			RibbonPanel exportPanel = application.CreateRibbonPanel("Mirilix");
			string strButtonName = string.Empty;
			string strButtonTitle = string.Empty;
			string strButtonClass = string.Empty;
			string strButtonToolTip = string.Empty;
			string strSmallButtonIcon = string.Empty;
			string strLargeButtonIcon = string.Empty;

            PushButton buttonExPDF = null;

			// GetUpperBound(0) is the last row index, not the row count: with two rows it is 1, so
			// the loop runs for i = 0 and i = 1.
			upperBound = arrButtonExPDF.GetUpperBound(0);
            for (int i = 0; i <= upperBound; i++)
            {
                // Columns are, in order: internal button name, caption, class name without
                // namespace, tooltip, large icon file, small icon file.
                strButtonName = arrButtonExPDF[i, 0];
                strButtonTitle = arrButtonExPDF[i, 1];
                strButtonClass = arrButtonExPDF[i, 2];
                strButtonToolTip = arrButtonExPDF[i, 3];
                strLargeButtonIcon = arrButtonExPDF[i, 4];
                strSmallButtonIcon = arrButtonExPDF[i, 5];

				// The class string becomes, for example, Mirilix.WelvoDor.CreatePDFCommand;
				// AddItem returns a RibbonItem, and if the cast to PushButton gave null, setting
				// ToolTip would throw and OnStartup would report Failed.
				buttonExPDF = exportPanel.AddItem(new PushButtonData(
                    strButtonName, 
                    strButtonTitle, 
                    g_strExternalApplicationPath, 
                    "Mirilix.WelvoDor." + strButtonClass)) as PushButton;
               
                buttonExPDF.ToolTip = strButtonToolTip;

                // Pack URIs load icons embedded in the TelreTec assembly; the wrong name throws
                // when the button is built.
                Uri uriSmallImage = new Uri(
                    "pack://application:,,,/TelreTec;component/Resources/" + strLargeButtonIcon);
                // Column 4's file feeds LargeImage and column 5's file feeds Image.
                System.Windows.Media.Imaging.BitmapImage largeImage
                           = new System.Windows.Media.Imaging.BitmapImage(uriSmallImage);
                buttonExPDF.LargeImage = largeImage;
                Uri uriLargeImage = new Uri(
                    "pack://application:,,,/TelreTec;component/Resources/" + strSmallButtonIcon);
                System.Windows.Media.Imaging.BitmapImage image
                    = new System.Windows.Media.Imaging.BitmapImage(uriLargeImage);
                buttonExPDF.Image = image;
            }

			// Same six-column layout as the first table; the row of nulls marks where the split
			// button gets a separator.
			string[,] arrButtonEx3D =
            {
				{Resources.pb3D2PDFName, Resources.pb3D2PDFText, "ThreeD2PDFCommand", Resources.pb3D2PDFHelp, "revit-create-3d-pdf-38x38.png", "revit-create-3d-pdf-16x16.png"},
                {Resources.pb3D2U3DName, Resources.pb3D2U3DText, "ThreeD2U3DCommand", Resources.pb3D2U3DHelp, "revit-create-u3d-38x38.png", "revit-create-u3d-16x16.png"},
                {Resources.pbCopy3D2ClipboardName, Resources.pbCopy3D2ClipboardText, "ThreeD2ClipboardCommand", Resources.pbCopy3D2ClipboardHelp, "revit-copy-3d-to-clipboard-38x38.png", "revit-copy-3d-to-clipboard-16x16.png"},
				{null, null, null, null, null, null },
				{Resources.pb3DSettingsName, Resources.pb3DSettingsText, "ThreeDSettingsCommand", Resources.pb3DSettingsHelp, "revit-3d-settings-38x38.png", "revit-3d-settings-16x16.png"},
			};

			// Create a Split Button.
			PushButton splitButtonExport3D = null;
			// The split button itself runs no command; it is the container whose drop-down
			// receives the buttons built from the rows below.
			SplitButtonData splitButton = new SplitButtonData("splitButton3D", "Split3D");
			SplitButton pullDownBtn3D = exportPanel.AddItem(splitButton) as SplitButton;
			
			// Five rows give an upper bound of 4, so i runs 0 to 4 and reaches the null row at i =
			// 3.
			upperBound = arrButtonEx3D.GetUpperBound(0);
			for (int i = 0; i <= upperBound; i++)
			{

				strButtonName = arrButtonEx3D[i, 0];
				strButtonTitle = arrButtonEx3D[i, 1];
				strButtonClass = arrButtonEx3D[i, 2];
				strButtonToolTip = arrButtonEx3D[i, 3];
				strLargeButtonIcon = arrButtonEx3D[i, 4];
				strSmallButtonIcon = arrButtonEx3D[i, 5];
				// Only column 0 is tested, so a row counts as a separator whenever its name is
				// null; continue skips building a button for it.
				if (strButtonName == null)
				{
					pullDownBtn3D.AddSeparator();
					continue;
				}
				PushButtonData m_pushButtonData = new PushButtonData(strButtonName, strButtonTitle,
				g_strExternalApplicationPath, "Mirilix.WelvoDor." + strButtonClass);


				// AddPushButton returns the new PushButton directly, so no cast is needed here,
				// unlike the panel loop above.
				splitButtonExport3D = pullDownBtn3D.AddPushButton(m_pushButtonData);
				splitButtonExport3D.ToolTip = strButtonToolTip;
				Uri uriSmallImage = new Uri(
                    "pack://application:,,,/TelreTec;component/Resources/" + strLargeButtonIcon);
				System.Windows.Media.Imaging.BitmapImage largeImage
						   = new System.Windows.Media.Imaging.BitmapImage(uriSmallImage);
				splitButtonExport3D.LargeImage = largeImage;
				Uri uriLargeImage = new Uri(
                    "pack://application:,,,/TelreTec;component/Resources/" + strSmallButtonIcon);
				System.Windows.Media.Imaging.BitmapImage image
					= new System.Windows.Media.Imaging.BitmapImage(uriLargeImage);
				splitButtonExport3D.Image = image;
			}

			//Add items - slide-out panel
			exportPanel.AddSlideOut();

			// These three items go into the slide-out region opened by AddSlideOut, because Revit
			// places items added after that call there. Their icons are set on the PushButtonData
			// before any button exists, since AddStackedItems builds the buttons from this data.
			PushButtonData pdItem1 = new PushButtonData("showLog", Resources.itemLog, g_strExternalApplicationPath, "Mirilix.WelvoDor.ShowLogCommand");

			Uri uriImage = new Uri("pack://application:,,,/TelreTec;component/Resources/BbShowLog32.png");
			System.Windows.Media.Imaging.BitmapImage largeImage13 = new System.Windows.Media.Imaging.BitmapImage(uriImage);
			pdItem1.LargeImage = largeImage13;
			Uri uriImage2 = new Uri("pack://application:,,,/TelreTec;component/Resources/BbShowLog16.png");
			System.Windows.Media.Imaging.BitmapImage largeImage2 = new System.Windows.Media.Imaging.BitmapImage(uriImage2);
			pdItem1.Image = largeImage2;

			PushButtonData pdItem2 = new PushButtonData("help", Resources.itemHelp, g_strExternalApplicationPath, "Mirilix.WelvoDor.HelpCommand");

			uriImage = new Uri("pack://application:,,,/TelreTec;component/Resources/BbHowDoI32.png");
			System.Windows.Media.Imaging.BitmapImage largeImage113 = new System.Windows.Media.Imaging.BitmapImage(uriImage);
			pdItem2.LargeImage = largeImage113;
			uriImage2 = new Uri("pack://application:,,,/TelreTec;component/Resources/BbHowDoI16.png");
			System.Windows.Media.Imaging.BitmapImage largeImage22 = new System.Windows.Media.Imaging.BitmapImage(uriImage2);
			pdItem2.Image = largeImage22;

			PushButtonData pdItem3 = new PushButtonData("about", Resources.itemAbout, g_strExternalApplicationPath, "Mirilix.WelvoDor.AboutCommand");

			uriImage = new Uri("pack://application:,,,/TelreTec;component/Resources/BbAbout32.png");
			System.Windows.Media.Imaging.BitmapImage largeImage12 = new System.Windows.Media.Imaging.BitmapImage(uriImage);
			pdItem3.LargeImage = largeImage12;
			uriImage2 = new Uri("pack://application:,,,/TelreTec;component/Resources/BbAbout16.png");
			System.Windows.Media.Imaging.BitmapImage largeImage222 = new System.Windows.Media.Imaging.BitmapImage(uriImage2);
			pdItem3.Image = largeImage222;

			// assign an event handler for ViewActivated event
			application.ViewActivated += new EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs>(RevitExternalCommand.OnViewActivated);


			// Creates a vertical stack of buttons
			IList<RibbonItem> items = exportPanel.AddStackedItems(pdItem1, pdItem2, pdItem3);
		}
		#endregion

		#region OnIdling
		/// <summary>
		/// Non-task dialogs are ignored. A task dialog is answered with result 1 only when its
		/// DialogId equals the empty string; a dialog with any other id is left for the user.
		/// </summary>
		public static void DismissDialog(object sender, Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs e)
		{
			// do not bother if a message box!
			Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs taskEvent = e as Autodesk.Revit.UI.Events.TaskDialogShowingEventArgs;
			if (taskEvent == null)
			{
				return;
			}

			if (taskEvent.DialogId != "")
			{
				// wait for some other task dialog
				return;
			}

			int okId = 1;
			// OverrideResult dismisses the dialog with the given result, so the user never has to
			// click it.
			e.OverrideResult(okId);
		}
		#endregion
	}//RevitAddin
}//Mirilix.WelvoDor
