/*
 * Routes Navisworks ribbon commands to export actions. Each export command checks entitlement and
 * a non-empty selection, then writes the selected model to a U3D file from a worker callback run
 * by a progress form. For a PDF, the U3D is written next to the chosen path and handed to an
 * external converter, located through the registry, via a temporary XML file naming both paths;
 * the U3D is deleted afterwards. The current U3D path, processing type and out-of-memory flag are
 * fields shared between the calling code and the worker callback, so m_sU3DFileName must be set
 * before ConvertToU3D runs. A geometry listener gathers triangles and lines from the COM API into
 * a mesh with shared vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

using Autodesk.Navisworks.Api.Interop.ComApi;

using Autodesk.Navisworks.Api.Plugins;
using Mirilix.MelsaRen;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Mirilix.Core.SharedUtilities.GUI;
using System.Threading;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.SharedUtilities;
using System.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Plugin.Core.Utilities;

using NavisworksRibbon2014.Settings;
using NavisworksRibbon2014.Dialogs;
using NavisworksRibbon2014.U3D;

using DradeZa.Dependencies;
using Mirilix.Core.Logger;
using DradeZa;
using Mirilix.Core.Entitlement;
using Mirilix.Plugin.Localization;
using Mirilix.Core;
using Mirilix.Plugin.Types.Core;
using Mirilix.Core.Analytics;
using SelviDex;
using Microsoft.Win32;

#pragma warning disable 1591											// Disable missing XML comment

namespace NavisworksRibbon2014
{
	/// <summary>
	/// Base for the version-specific handlers: a derived handler opens the log, starts analytics
	/// and hooks assembly resolution, while this class owns command routing and the export
	/// pipeline.
	/// </summary>
	public class NavisworksRibbonCommandHandlerBase : CommandHandlerPlugin
	{
		protected Mirilix.Core.Logger.ILogger Logger;

		/// <summary>
		/// Evaluated on every access and null when UtilitiesFactory.Worker is null, hence the
		/// null-conditional calls below.
		/// </summary>
		protected IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();

		/// <summary>
		/// Written by GenerateU3DFile from the model's result and read by ConvertToU3D once
		/// ProgressShow returns.
		/// </summary>
		private bool _notEnoughPhysicalMemoryToFinishConvertion;
		/// <summary>
		/// Target U3D path read by the worker; Copy2Clipboard, CreateU3D and CreatePDF each set it
		/// before calling ConvertToU3D.
		/// </summary>
		protected string m_sU3DFileName = String.Empty;
		/// <summary>
		/// Passed to GenerateU3DFileStub; ConvertToU3D overwrites it, and every caller here passes
		/// 0.
		/// </summary>
		protected int m_iU3DProcessingType = 1;
		protected IEntitlementService _entitlementService;
		/// <summary>
		/// Set by the derived constructor after analytics starts; OnUnloading stops analytics only
		/// when it is true.
		/// </summary>
		protected bool openedAnalytics = false;
		/// <summary>
		/// Sign-of-life flag: the output reader thread sets it after every line read, and the wait
		/// loop in RunConversion clears it before each wait.
		/// </summary>
		protected bool m_bResponding;
		/// <summary>
		/// Converter process from the latest RunConversion; any earlier one is disposed before the
		/// next start.
		/// </summary>
		protected Process m_oU3D2PDFProcess;

		/// <summary>
		/// Registry value name, under REG_KEY_PLUGINS, whose data is the converter executable path.
		/// </summary>
		public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
		/// <summary>
		/// Built once when the type is initialized, from the brand's product year, so
		/// UtilitiesFactory.Worker must already exist by then.
		/// </summary>
		public static readonly string REG_KEY_PLUGINS = $@"SOFTWARE\Mirilix Software\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Plugins";

		public NavisworksRibbonCommandHandlerBase() : base()
		{
			// Sets up the PDF factory, disk logger, preferences and entitlement service; a derived
			// constructor runs after this and opens the log on this Logger.
			WinPDFFactoryBase.Create(true);
			Logger = new DiskLogger();
			PreferenceCan.Initialize();
			_entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
		}

		protected override void OnUnloading()
		{
			if (openedAnalytics)
				_analytics.Stop();
		}

		/// <summary>
		/// Because both the .dll and the .res must share the same name, the Assembly cannot be found.
		/// This subscription will reroute the requests to the proper location.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		protected virtual Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// No resolution here; returning null leaves the request to normal probing unless a
			// derived handler overrides this.
			return null;
		}

		#region Ribbon Commands  Region

		/// <summary>
		/// Trigger commands from Ribbon
		/// </summary>
		/// <param name="id"></param>
		public override int ExecuteCommand(string commandId, params string[] parameters)
		{
			// A command's exception is logged and swallowed, a full garbage collection runs after
			// every command, and the result is always 0.
			try
			{
				// Unknown command ids reach default and do nothing.
				switch (commandId)
				{
					case "ID_SETTINGS":
						ExecuteSettingsCommand();
						break;

					case "ID_CREATEPDF":
						ExecuteCreatePDFCommand();
						break;

					case "ID_CREATEU3D":
						ExecuteCreateU3DCommand();
						break;

					case "ID_COPY2CLIPBOARD":
						ExecuteCopy2ClipboardCommand();
						break;

					default:
						break;
				}
			}
			catch (Exception ex)
			{
				Logger.Err("ExecuteCommand:", ex: ex);
			}
			finally
			{
				GC.Collect();
			}
			return 0;
		}

		/// <summary>
		/// Handle CreatePDF command
		/// </summary>
		protected void ExecuteCreatePDFCommand()
		{
			// Guards run in order, entitlement first, then a non-empty selection; either failing
			// ends the command before any file dialog or export.
			if (!CheckEntitlement())
				return;

			if (!ObjectsSelected())
				return;

			CreatePDF();
		}

		/// <summary>
		/// Handle CreateU3D command
		/// </summary>
		protected void ExecuteCreateU3DCommand()
		{
			if (!CheckEntitlement())
				return;

			if (!ObjectsSelected())
				return;

			CreateU3D();
		}

		/// <summary>
		/// Reads the current view's clipping range, then appends a clipping plane from a
		/// factory-made unit vector at distance 1.0, enables it, sets the range to the box
		/// (0,0,0)-(2,2,2) and reads it back. Each call therefore changes the current view's
		/// clipping state. The result is the centre of the selection's bounding box, or null when
		/// nothing is selected.
		/// </summary>
		public static Autodesk.Navisworks.Api.Point3D GetCentrePointOfSelection()
		{
#pragma warning disable CS0618 // Type or member is obsolete
			Autodesk.Navisworks.Api.Interop.ComApi.InwOpState10 state = Autodesk.Navisworks.Api.ComApi.ComApiBridge.State;
#pragma warning restore CS0618 // Type or member is obsolete
			InwClippingPlaneColl2 clippingPlaneColl = (InwClippingPlaneColl2)state.CurrentView.ClippingPlanes();
			InwLBox3f range = clippingPlaneColl.GetRange();
			InwLPos3f minPos = range.min_pos;
			InwLPos3f maxPos = range.max_pos;
			float x = minPos.data1;
			float y = minPos.data2;
			float z = minPos.data3;
			float x2 = maxPos.data1;
			float y2 = maxPos.data2;
			float z2 = maxPos.data3;
			InwLUnitVec3f planeVec = (InwLUnitVec3f)state.ObjectFactory(nwEObjectType.eObjectType_nwLUnitVec3f, null, null);
			InwLPlane3f plane = (InwLPlane3f)state.ObjectFactory(nwEObjectType.eObjectType_nwLPlane3f, null, null);
			// One more than the current plane count, e.g. 3 existing planes gives 4; Last() below
			// is then taken as the plane just created.
			int numClippingPlanes = clippingPlaneColl.Count + 1;
			InwClippingPlaneColl2 clippingPlanes = (InwClippingPlaneColl2)state.CurrentView.ClippingPlanes();
			clippingPlanes.CreatePlane(numClippingPlanes);
			InwOaClipPlane clippingPlane = (InwOaClipPlane)state.CurrentView.ClippingPlanes().Last();
			plane.SetValue(planeVec, 1.0f);
			clippingPlane.Plane = plane;
			clippingPlane.Enabled = true;
			InwLBox3f t = (InwLBox3f)state.ObjectFactory(nwEObjectType.eObjectType_nwLBox3f, null, null);
			t.min_pos.SetValue(0, 0, 0);
			t.max_pos.SetValue(2, 2, 2);
			clippingPlanes.SetRange(t);
			t = clippingPlanes.GetRange();
			InwLPos3f myMinPos = t.min_pos;
			InwLPos3f myMaxPos = t.max_pos;
			// Check the value of the plane
			float minX = myMinPos.data1;
			float minY = myMinPos.data2;
			float minZ = myMinPos.data3;
			float maxX = myMaxPos.data1;
			float maxY = myMaxPos.data2;
			float maxZ = myMaxPos.data3;
			Autodesk.Navisworks.Api.Point3D centrePoint = null;
			if (!Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.IsEmpty)
			{
				centrePoint = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems.BoundingBox().Center;
			}
			return centrePoint;
		}

		/// <summary>
		/// Handle Copy2Clipboard command
		/// </summary>
		protected void ExecuteCopy2ClipboardCommand()
		{
			if (!CheckEntitlement())
				return;

			if (!ObjectsSelected())
				return;

			Copy2Clipboard();
		}

		/// <summary>
		/// Checks whether a command is active. (is button greyed or not)
		/// </summary>
		/// <param name="commandId"></param>
		/// <returns></returns>
		public override CommandState CanExecuteCommand(string commandId)
		{
			// Every id, known or not, is reported enabled; the listed cases only break out of the
			// switch.
			CommandState state = new CommandState();
			state.IsEnabled = true;
			switch (commandId)
			{
				case "ID_SETTINGS":
				case "ID_CREATEPDF":
				case "ID_CREATEU3D":
				case "ID_COPY2CLIPBOARD":
					break;
			}

			return state;
		}

		/// <summary>
		/// Returns true if there is any help for a particular command.
		/// </summary>
		/// <param name="commandId"></param>
		/// <returns></returns>
		public override bool TryShowCommandHelp(string commandId) { return true; }

		/// <summary>
		/// Shows or hides the entire tab.
		/// Allows you to disable complete set of plugins in the Ribbon if the user has checked out a specific license. 
		/// </summary>
		/// <param name="ribbonTabId"></param>
		/// <returns></returns>
		public override bool CanExecuteRibbonTab(string ribbonTabId) { return true; }

		#endregion Ribbon Commands  Region
		#region Dialog Boxes

		/// <summary>
		/// Loads stored 3D settings into the dialog and saves them only when the dialog closes with
		/// a result other than Cancel.
		/// </summary>
		protected void ExecuteSettingsCommand()
		{
			if (!CheckEntitlement())
				return;

			ThreeDSettings settings = new ThreeDSettings();
			settings.Load();

			Dialog3DSettings formExp = new Dialog3DSettings();
			formExp.Init(settings);
			if (formExp.ShowDialog() == DialogResult.Cancel)
				return;

			formExp.SaveSettings();
		}
		#endregion Dialog Boxes

		/// <summary>
		/// Shows the registration check with the host main window as owner; false stops the calling
		/// command.
		/// </summary>
		protected virtual bool CheckEntitlement()
		{
			return PushbuttonPub.ShowRegister(Process.GetCurrentProcess().MainWindowHandle, pbPluginType.UniversalCAD, false, String.Empty);
		}

		/// <summary>
		/// Returns false after a localized error box when the selection collection is null or
		/// empty.
		/// </summary>
		protected bool ObjectsSelected()
		{
			Autodesk.Navisworks.Api.ModelItemCollection selectedItems = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
			if (selectedItems == null || selectedItems.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.StrNoObjectsSelected,
						   CoreLoc.Translated.StrError,
						   MessageBoxButtons.OK,
						   MessageBoxIcon.Error);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Runs DoProcessGenerateU3DFile through a progress form, then maps the outcome. The
		/// out-of-memory flag shows an error and gives false, as do a negative Result or a Result
		/// of 2; any other Result gives true.
		/// </summary>
		public bool ConvertToU3D(string outputFileName, int type)
		{
			Logger.Log("ConvertToU3D: creating " + outputFileName);
			// Stored in a field because the worker callback receives only the progress object.
			m_iU3DProcessingType = type;

			FormProgress progress = FormProgress.ProgressShow(new WinWrapper(Process.GetCurrentProcess().MainWindowHandle), new WaitCallback(DoProcessGenerateU3DFile), CoreLoc.Translated.StrCreateU3DFile, CoreLoc.Translated.MsgComplete);

			// Tested before Result, so a memory shortage reports the memory error whatever Result
			// was set.
			if (_notEnoughPhysicalMemoryToFinishConvertion)
			{
				GC.Collect();
				MessageBox.Show(CoreLoc.Translated.ERR_STR_OUT_OF_MEMORY, CoreLoc.Translated.MIRILIX_CONVERTER, MessageBoxButtons.OK, MessageBoxIcon.Error);
				Logger.Log("System.OutOfMemoryException : There is not enough physical memory to finish the export.");
				return false;
			}

			if (progress.Result < 0)
				return false;

			// The worker code here sets only 1 or -1, so a 2 is not from this class; it also makes
			// the worker skip End().
			if (progress.Result == 2)
				return false;

			return true;
		}

		/// <summary>
		/// Worker body: opens a 0-100 range, stores GenerateU3DFile's 1 or -1 in Result and pauses
		/// 100 ms. An exception sets -1 and logs the message and any inner message. End() runs in
		/// finally unless Result is 2.
		/// </summary>
		internal void DoProcessGenerateU3DFile(object _status)
		{
			IProgressCallback status = _status as IProgressCallback;
			try
			{
				status?.Begin(0, 100);
				status.Result = GenerateU3DFile(status);
				Thread.Sleep(100);
			}
			catch (Exception e)
			{
				status.Result = -1;
				Logger.Log("DoProcessGenerateU3DFile failed with exception:");
				Logger.Log(e.Message);
				if (e.InnerException != null)
				{
					Logger.Log("Inner exception:");
					Logger.Log(e.InnerException.Message);
				}
				return;
			}
			finally
			{
				if (status.Result != 2)
				{
					status.End();
				}
			}
		}

		/// <summary>
		/// Builds a model with this logger and passes the callback cast to Form, so a non-Form
		/// callback throws and DoProcessGenerateU3DFile records -1. true maps to 1 and false to -1.
		/// </summary>
		internal int GenerateU3DFile(IProgressCallback callback)
		{
			Navisworks3DModel model = new Navisworks3DModel();
			model.Logger = Logger;

			bool bRes = model.GenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (Form)callback);
			// Copied before the success test so a failed export can still report the memory case.
			_notEnoughPhysicalMemoryToFinishConvertion = model.NotEnoughPhysicalMemoryToFinishExport;
			if (!bRes)
				return -1;

			return 1;
		}

		/// <summary>
		/// Exports to a new temp file and puts that path on the clipboard under a custom format
		/// name. The file is not deleted here, since the clipboard carries only its path. Returns
		/// -1 on cancel or failure and 0 on success.
		/// </summary>
		public int Copy2Clipboard()
		{
			Logger.Log("Start Copy2Clipboard");
			m_sU3DFileName = Path.GetTempFileName();
			if (!ConvertToU3D(m_sU3DFileName, 0))
			{
				//Cancelled or error occured. Nothing to clean up
				return -1;
			}

			_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.COPY_3D_TO_CLIPBOARD);

			//Save the file on the clipboard
			System.Windows.Forms.DataObject Object = new System.Windows.Forms.DataObject("Mirilix.Core.Utilities.Redline.U3DClipboardData", m_sU3DFileName);
			// With true the data stays on the clipboard after the application exits.
			System.Windows.Forms.Clipboard.SetDataObject(Object, true);

			Logger.Log("Done Copy2Clipboard");

			return 0;
		}

		/// <summary>
		/// Asks for a .u3d path and exports straight to it, tracking begin, cancel or generate
		/// events.
		/// </summary>
		public void CreateU3D()
		{
			Logger.Log("Start CreateU3D");
			_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.BEGIN_GENERATE_U3D);

			//Suggest name based upon document name.
			string DefaultFileName = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;
			// Drops the extension, e.g. title "Plant.nwd" becomes "Plant" and the suggestion
			// "Plant.u3d"; an empty title gives the localized default.
			DefaultFileName = System.IO.Path.GetFileNameWithoutExtension(DefaultFileName);

			System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
			fileDialog.Filter = CoreLoc.Translated.StrU3DFilter;
			//- Default to file name based on drawing name.
			if (!String.IsNullOrEmpty(DefaultFileName))
			{
				fileDialog.FileName = DefaultFileName + ".u3d";
			}
			else
			{
				fileDialog.FileName = CoreLoc.Translated.StrDefaultU3DFile;
			}
			fileDialog.FilterIndex = 0;
			fileDialog.RestoreDirectory = true;
			if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.CANCEL_GENERATE_U3D);
				return;
			}
			m_sU3DFileName = fileDialog.FileName;
			_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.GENERATE_U3D);
			ConvertToU3D(m_sU3DFileName, 0);
			Logger.Log("Done CreateU3D");
		}
		/// <summary>
		/// Asks for a PDF path, exports the U3D to that path plus ".u3d" (C:\out\a.pdf gives
		/// C:\out\a.pdf.u3d), converts it with RunConversion and deletes the U3D. When conversion
		/// succeeded and ShowInViewer is set, the PDF is opened.
		/// </summary>
		public void CreatePDF()
		{
			Logger.Log("Start CreatePDF");
			_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.BEGIN_GENERATE_3D_PDF);

			//Suggest name based upon document name.
			string DefaultFileName = Autodesk.Navisworks.Api.Application.ActiveDocument.Title;
			DefaultFileName = System.IO.Path.GetFileNameWithoutExtension(DefaultFileName);

			System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
			fileDialog.Filter = CoreLoc.Translated.StrPDFFilter;
			//- Default to file name based on drawing name.
			if (!String.IsNullOrEmpty(DefaultFileName))
			{
				fileDialog.FileName = DefaultFileName + ".pdf";
			}
			else
			{
				fileDialog.FileName = CoreLoc.Translated.StrDefaultPDFFileName;
			}
			fileDialog.FilterIndex = 0;
			fileDialog.RestoreDirectory = true;
			if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.CANCEL_GENERATE_3D_PDF);
				Logger.Log("Done CreatePDF");
				return;
			}

			//Export to U3D file
			m_sU3DFileName = fileDialog.FileName + ".u3d";

			//Delete the file anyway.
			try
			{
				// Removes any leftover file at the U3D path before export; a failure here is only
				// logged.
				File.Delete(m_sU3DFileName);
			}
			catch (Exception ex)
			{
				string message = ex.Message;
				if (ex.InnerException != null)
				{
					message = message + "\n" + ex.InnerException.Message;
				}
				Logger.Log("Error: " + message);
			}
			bool bRes = ConvertToU3D(m_sU3DFileName, 0);

			GC.Collect();

			//Convert the U3D to PDF
			if (bRes)
			{
				_analytics?.EventTrack(AnalyticsCategory.AppDock3D, NavisworksConstants.GENERATE_3D_PDF);
				// bRes now holds the conversion result, which decides whether the PDF is opened.
				bRes = this.RunConversion(m_sU3DFileName, fileDialog.FileName);
			}

			//Delete the temp U3D file.
			try
			{
				// Runs whether or not conversion ran; errors are ignored.
				File.Delete(m_sU3DFileName);
			}
			catch { }

			ThreeDSettings settings = new ThreeDSettings();
			settings.Load();
			if (bRes && settings.ShowInViewer)
			{
				// Starts the PDF path itself as the process, relying on the system file
				// association.
				Process process = new Process();
				process.StartInfo.FileName = fileDialog.FileName;
				process.Start();
			}
			Logger.Log("Done CreatePDF");
		}

		/// <summary>
		/// Starts the converter with the main window handle and the quoted XML path, e.g. 132456
		/// "C:\Temp\tmp1A.tmp.xml", and waits while watching its output. Exit codes 0 and 1 give
		/// true and -5 gives false. Any other code throws into the catch, which logs, shows a
		/// conversion error and returns false.
		/// </summary>
		public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
		{
			Logger.Log("Start U3D to PDF");
			Logger.Log("Input: " + inputU3DFileName + ", Output: " + outputPDFFileName);
			try
			{
				string u3DPath = String.Empty;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'System.OperatingSystem.IsWindows()' is unsupported on: 'macos', 'tvos', 'ios'
				// If the key or value is missing, u3DPath stays empty or null and starting the
				// process throws into the catch.
				RegistryKey regKey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);
				if (regKey2 != null)
				{
					u3DPath = (string)regKey2.GetValue(U3D2PDF_CONVERTER);
					regKey2.Close();
				}

				string xml = SaveInput2XML(inputU3DFileName, outputPDFFileName);

				m_bResponding = true;
				IntPtr hWindow = Process.GetCurrentProcess().MainWindowHandle;

				StringBuilder args = new StringBuilder();
				args.Append(hWindow.ToInt64().ToString());
				args.Append(' ');
				args.Append('"');
				args.Append(xml);
				args.Append('"');

				ProcessStartInfo StartInfo = new ProcessStartInfo(u3DPath, args.ToString());
				StartInfo.RedirectStandardOutput = true;
				StartInfo.RedirectStandardInput = true;
				StartInfo.CreateNoWindow = true;
				StartInfo.UseShellExecute = false;

				m_oU3D2PDFProcess?.Dispose();
				m_oU3D2PDFProcess = new Process();
				m_oU3D2PDFProcess.StartInfo = StartInfo;
				m_oU3D2PDFProcess.Start();

				// Background thread, so it does not keep the host alive; each line it reads counts
				// as a sign of life.
				Thread MonitorOutput = new Thread(new ParameterizedThreadStart(OutputDataReceiver));
				MonitorOutput.IsBackground = true;
				MonitorOutput.Start(m_oU3D2PDFProcess.StandardOutput);

				// Each pass waits up to 10 seconds. A pass with neither output nor exit adds one,
				// and output resets the count to 0, so 30 silent passes in a row (about 5 minutes)
				// end the wait.
				int notRespondingCount = 0;
				while (!m_oU3D2PDFProcess.HasExited && notRespondingCount < 30)
				{
					m_bResponding = false;
					m_oU3D2PDFProcess.WaitForExit(10000);
					if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
					{
						++notRespondingCount;
					}
					else
					{
						notRespondingCount = 0;
					}
				}
				// Removed before the outcome is checked, so the XML goes on both the kill path and
				// the exit path.
				DeleteFile(xml);

				// Reached only after the loop ends with the process still running, i.e.
				// notRespondingCount has reached 30.
				if (!m_oU3D2PDFProcess.HasExited && notRespondingCount >= 30)
				{
					// Kill returns false without logging the end of the conversion.
					m_oU3D2PDFProcess.Kill();
					return false;
				}

				int iResult = m_oU3D2PDFProcess.ExitCode;
				switch (iResult)
				{
					case -5:
						return false;

					case 0:
					case 1:
						return true;
				}
				throw new Exception("Process failed");
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'System.OperatingSystem.IsWindows()' is unsupported on: 'macos', 'tvos', 'ios'
			}
			catch (Exception e)
			{
				string message = e.Message;
				if (e.InnerException != null)
				{
					message = message + "\n" + e.InnerException.Message;
				}
				Logger.Log("Exception: " + message);
				MessageBox.Show(CoreLoc.Translated.StrConversionErrorMessage, CoreLoc.Translated.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			Logger.Log("Done U3D to PDF");
			return false;
		}

		/// <summary>
		/// GetTempFileName creates an empty file with a unique name. The XML is written to that
		/// name plus ".xml" (tmp1A.tmp gives tmp1A.tmp.xml), and the empty file is deleted. Both
		/// paths are encoded with WebUtil.BBUrlEncode before being placed in elements.
		/// </summary>
		public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
		{

			string u3dFileName = Path.GetTempFileName();
			string xminFileName = u3dFileName + ".xml";

			StringBuilder sb = new StringBuilder();
			sb.Append("<Root>" + Environment.NewLine);
			sb.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
			sb.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + Environment.NewLine);
			sb.Append("<APP>NW</APP>" + Environment.NewLine);
			sb.Append("</Root>");

			String strXMLModel = sb.ToString();
			File.WriteAllText(xminFileName, strXMLModel);

			DeleteFile(u3dFileName);

			return xminFileName;
		}

		/// <summary>
		/// Missing files are skipped and any delete error is swallowed.
		/// </summary>
		protected void DeleteFile(string fileName)
		{
			try
			{
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}
			}
			catch { }
		}

		/// <summary>
		/// Reads until end of stream (null) or a line equal to "end", setting m_bResponding after
		/// each read, including the last.
		/// </summary>
		private void OutputDataReceiver(Object pObject)
		{
			StreamReader reader = pObject as StreamReader;

			if (reader != null)
			{
				string str = string.Empty;
				while (str != null && str.CompareTo("end") != 0)
				{
					str = reader.ReadLine();
					m_bResponding = true;
				}
			}
		}
	}
}

namespace NavisworksRibbon2014
{
	/// <summary>
	/// Collects geometry from COM callbacks, transforming each vertex by
	/// ActiveTransformationMatrix. Triangles go into ActiveMesh with shared vertices, lines go into
	/// Lines, and points and snap points are ignored.
	/// </summary>
	internal class CallbackGeomListener : InwSimplePrimitivesCB
	{
		public BBMatrix44 ActiveTransformationMatrix;
		/// <summary>
		/// Used only when growing the world bounding box, applied on top of the active transform.
		/// </summary>
		public BBMatrix44 OFfsetTransformationMatrix;

		/// <summary>
		/// Maps each distinct transformed vertex to its index in ActiveMesh.Vertices;
		/// BBVector3.Comparer decides which vertices are equal.
		/// </summary>
		public Dictionary<BBVector3, int> CoordinatePositions = new Dictionary<BBVector3, int>(BBVector3.Comparer);
		public Mesh ActiveMesh = new Mesh();
		/// <summary>
		/// Two entries per line, start point then end point.
		/// </summary>
		public List<BBVector3> Lines = new List<BBVector3>();

		public void Line(InwSimpleVertex v1, InwSimpleVertex v2)
		{
			// Indices 1 to 3 of the COM coordinate array hold x, y and z.
			Array pos = (Array)v1.coord;
			float x = (float)pos.GetValue(1);
			float y = (float)pos.GetValue(2);
			float z = (float)pos.GetValue(3);
			BBVector3 p1 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), ActiveTransformationMatrix);

			pos = (Array)v2.coord;
			x = (float)pos.GetValue(1);
			y = (float)pos.GetValue(2);
			z = (float)pos.GetValue(3);
			BBVector3 p2 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), ActiveTransformationMatrix);

			Lines.Add(p1);
			Lines.Add(p2);
		}

		public void Point(InwSimpleVertex v1)
		{ }

		public void SnapPoint(InwSimpleVertex v1)
		{ }

		public void Triangle(InwSimpleVertex v1, InwSimpleVertex v2, InwSimpleVertex v3)
		{
			Array pos = (Array)v1.coord;
			float x = (float)pos.GetValue(1);
			float y = (float)pos.GetValue(2);
			float z = (float)pos.GetValue(3);
			BBVector3 p1 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), ActiveTransformationMatrix);

			pos = (Array)v2.coord;
			x = (float)pos.GetValue(1);
			y = (float)pos.GetValue(2);
			z = (float)pos.GetValue(3);
			BBVector3 p2 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), ActiveTransformationMatrix);

			pos = (Array)v3.coord;
			x = (float)pos.GetValue(1);
			y = (float)pos.GetValue(2);
			z = (float)pos.GetValue(3);
			BBVector3 p3 = BBVector3.TransformCoordinate(new BBVector3(x, y, z), ActiveTransformationMatrix);

			int index1 = GetVertexPosition(p1);
			int index2 = GetVertexPosition(p2);
			int index3 = GetVertexPosition(p3);

			MeshTriangle triangle = new MeshTriangle(index1, index2, index3);
			ActiveMesh.Triangles.Add(triangle);
		}

		/// <summary>
		/// A vertex seen before returns its stored index. A new vertex gets the next index (the
		/// third distinct vertex gets 2) and is appended to Vertices, so index and list position
		/// match. It also grows WorldBoundingBox by the vertex under the offset transform.
		/// </summary>
		public int GetVertexPosition(BBVector3 vertex)
		{
			int pos;
			if (!CoordinatePositions.TryGetValue(vertex, out pos))
			{
				pos = CoordinatePositions.Count;
				CoordinatePositions.Add(vertex, pos);
				ActiveMesh.Vertices.Add(vertex);
				ActiveMesh.WorldBoundingBox.Union(BBVector3.TransformCoordinate(vertex, OFfsetTransformationMatrix));
			}
			return pos;
		}
	}
}
