/*
 * Builds the add-in's Revit ribbon at startup. OnStartup creates a panel holding one push button
 * per row of a table of command names, texts, class names, tooltips and icons. It then adds a
 * separator and a pulldown with log, help and about items. Each button names a command class in
 * this same assembly, so clicking it makes Revit instantiate that class and call its Execute.
 * Icons load as WPF BitmapImages from pack URIs.
 */
using Autodesk.Revit;
using Autodesk.Revit.Elements;
using SelviDex;
using System;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace Mirilix.WelvoDor
{
	public class RevitAddin : IExternalApplication
	{
		/// <summary>
		/// Always reports Succeeded; any exception thrown while building the ribbon is not caught
		/// here and goes back to Revit.
		/// </summary>
		public IExternalApplication.Result OnStartup(ControlledApplication application)
		{
			Initialize(application);
			return IExternalApplication.Result.Succeeded;
		}

		public IExternalApplication.Result OnShutdown(ControlledApplication application)
		{
			// Nothing is released at shutdown; the shared plugin wrapper lives in static fields of
			// RevitExternalCommand.
			return IExternalApplication.Result.Succeeded;
		}

		private void Initialize(ControlledApplication application)
		{
			// Text and class name for the components of the ui, and also the name of the .png file use for the icon in the same order as they appear in the ui.
			string[,] components_info = new string[,] {
				{ Properties.Resources.pbCreatePDFName,		Properties.Resources.pbCreatePDFText,	"CreatePDFCommand",		Properties.Resources.pbCreatePDFHelp,		"BbPdf32.png",	"BbPdf16.png" },
				{ Properties.Resources.pbChangeSettingsName,		Properties.Resources.pbChangeSettingsText, "ChangeSettingsCommand",	Properties.Resources.pbChangeSettingsHelp, "BbSet32.png", "BbSet16.png" }};


			// Get assembly location
			string assemblyPath = Assembly.GetExecutingAssembly().Location;
			string assemblyDir = System.IO.Path.GetDirectoryName(assemblyPath);

			// Create ribbon panel.
			RibbonPanel rvRibbon = application.CreateRibbonPanel("Mirilix");
			string name = string.Empty;
			string text = string.Empty;
			string dllClassName = string.Empty;
			string tooltip = string.Empty;
			string lgIco = string.Empty; // Large icon
			string smIco = string.Empty; // Small icon
			PushButton rvButton = null;
			// GetUpperBound(0) is the last row index, not the row count. With the two rows here n
			// is 1, so the loop runs for i = 0 and i = 1, and each added table row yields one more
			// button.
			for (int i = 0, n = components_info.GetUpperBound(0); i <= n; i++)
			{
				// Current command info
				name = components_info[i, 0];
				// Column order is fixed: 0 name, 1 text, 2 class name, 3 tooltip, 4 large icon, 5
				// small icon; a row with its columns swapped would still compile.
				text = components_info[i, 1];
				dllClassName = components_info[i, 2];
				tooltip = components_info[i, 3];
				lgIco = components_info[i, 4];
				smIco = components_info[i, 5];

				// Add current command
				rvButton = rvRibbon.AddPushButton(name, text, assemblyPath, "Mirilix.WelvoDor." + dllClassName);
				rvButton.ToolTip = tooltip;

				// Set image
				// Large icon
				Uri rvImgUrl = new Uri("pack://application:,,,/IxbeMex;component/Resources/" + lgIco);
				// The pack URI resolves the png inside the IxbeMex assembly's Resources folder, so
				// every icon named in the table must be embedded there as a resource.
				BitmapImage imgLg = new BitmapImage(rvImgUrl);

				rvButton.LargeImage = imgLg;

				// Small icon  
				rvImgUrl = new Uri("pack://application:,,,/IxbeMex;component/Resources/" + smIco);
				BitmapImage imgSm = new BitmapImage(rvImgUrl);

				// Image takes the small icon and LargeImage the large one, matching columns 5 and
				// 4.
				rvButton.Image = imgSm;
			}

			// Add horizontal line to separate items in ribbon
			rvRibbon.AddSeparator();

			// Add dropdown button for about, help, setting, etc.
			PulldownButton rvPulldownbutton = rvRibbon.AddPulldownButton(Properties.Resources.pbHelpText, Properties.Resources.pbHelpHelp);

			// Set image for drop down icon
			Uri rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbHelp32.png");
			// The pulldown and each of its items get a 32-pixel large icon and a 16-pixel small
			// icon, following the same naming pattern as the table's icon files.
			rvPulldownbutton.LargeImage = new BitmapImage(rvImgUrlPullDn);
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbHelp16.png");
			rvPulldownbutton.Image = new BitmapImage(rvImgUrlPullDn);

			// Add items to drop down
			PushButton rvPushButtonLog = rvPulldownbutton.AddItem(Properties.Resources.itemLog, assemblyPath, "Mirilix.WelvoDor.ShowLogCommand");
			// Items appear in the pulldown in the order they are added: log, then help, then
			// about.
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbShowLog32.png");
			rvPushButtonLog.LargeImage = new BitmapImage(rvImgUrlPullDn);
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbShowLog16.png");
			rvPushButtonLog.Image = new BitmapImage(rvImgUrlPullDn);

			PushButton rvPushButtonHelp = rvPulldownbutton.AddItem(Properties.Resources.itemHelp, assemblyPath, "Mirilix.WelvoDor.HelpCommand");
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbHowDoI32.png");
			rvPushButtonHelp.LargeImage = new BitmapImage(rvImgUrlPullDn);
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbHowDoI16.png");
			rvPushButtonHelp.Image = new BitmapImage(rvImgUrlPullDn);

			PushButton rvPushbuttonAbout = rvPulldownbutton.AddItem(Properties.Resources.itemAbout, assemblyPath, "Mirilix.WelvoDor.AboutCommand");
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbAbout32.png");
			rvPushbuttonAbout.LargeImage = new BitmapImage(rvImgUrlPullDn);
			rvImgUrlPullDn = new Uri("pack://application:,,,/IxbeMex;component/Resources/BbAbout16.png");
			rvPushbuttonAbout.Image = new BitmapImage(rvImgUrlPullDn);
		}
	}
}
