using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Adaptors;
using Mirilix.Core.Utilities.Server;

namespace Mirilix.Converters
{
	/// <summary>
	/// Converts one file at a time through the native application held by the factory, so every
	/// converter from the same factory shares that application and its conversion count. The calls
	/// into the application run as commands on one STA command thread.
	/// </summary>
	public class PluginConverter : MarshalByRefObject, IConverter
	{
		private PluginConverterFactory pluginFactory;
		private ThreadCommandProcessor m_oTCP;

		private PushbuttonPub p_oPbPub;
		private ANativeDoc doc;
		private PubDoc pubDoc;
		private string p_sFileName;
		private string outputFileName;
		private JobOpts jobOpts;
		private IJob ijob;

		public PluginConverter(PluginConverterFactory pluginFactory) {
			this.pluginFactory = pluginFactory;
			m_oTCP = new ThreadCommandProcessor();
			m_oTCP.RegisterCommand("convert", p => ConvertCmd((string)p[0], (string)p[1], (IJob)p[2], (int)p[3]));
			m_oTCP.RegisterCommand("preconvert", p => PreConvertCmd((string)p[0], (string)p[1], (IJob)p[2], (int)p[3]));
			m_oTCP.RegisterCommand("doconvert", p => DoConvertCmd());
			m_oTCP.RegisterCommand("postconvert", p => PostConvertCmd());
			m_oTCP.Initialize(ApartmentState.STA);
		}

		public string ClassName {
			get {
				return @"Converter::PluginConvert";
			}
		}

		/// <summary>
		/// Throws until PreConvert has set the pushbutton.
		/// </summary>
		public string Name {
			get { return p_oPbPub.Plugin.GlobalConversionSettings.AppName; }
		}

		public bool SupportsOutputType(string type) {
			return pluginFactory.descriptor.OutputTypes.Contains(type);
		}

		public bool SupportsInputType(string type) {
			return pluginFactory.descriptor.InputTypes.Contains(type);
		}

		public List<string> InputTypes() {
			return pluginFactory.descriptor.InputTypes;
		}

		public List<string> OutputTypes() {
			return pluginFactory.descriptor.OutputTypes;
		}

		/// <summary>
		/// Drops the commands still registered on the command thread: a converter the factory
		/// has replaced runs no further calls into the shared application.
		/// </summary>
		public void ClearTCPCommands() {
			m_oTCP.CommandsClear();
		}

		/// <summary>
		/// Quits the shared application and ends the command thread.
		/// </summary>
		public void DisposeFromFactory() {
			Dispose();
			m_oTCP.Close();
		}

		/// <summary>
		/// Safe to call repeatedly; does nothing once the factory's pushbutton is null. Resetting
		/// the count and nulling the pushbutton makes the next conversion start a new native
		/// application.
		/// </summary>
		public void Dispose() {
			if(pluginFactory.pbPub != null) {
				pluginFactory.descriptor.CurrentConversionCount = 0;

				if(pluginFactory.pbPub.Plugin != null)
					pluginFactory.pbPub.Plugin.QuitApp();

				pluginFactory.pbPub.ReleaseNativeApp();
				pluginFactory.pbPub = null;
			}
		}

		/// <summary>
		/// Creates the shared pushbutton only when none exists, after killing every executable
		/// named in KillExeList.
		/// </summary>
		private PushbuttonPub getPushbutonPub(string inputFileName) {
			if(pluginFactory.pbPub == null) {
				pluginFactory.descriptor.CurrentConversionCount = 0;
				lock(pluginFactory.pbPubLock) {
					foreach(string kill in pluginFactory.descriptor.KillExeList)
						foreach(System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName(kill))
							try { p.Kill(); } catch { }

					PluginDescriptor d = pluginFactory.descriptor;
					pluginFactory.pbPub = PushbuttonPub.GetRemotePbPub(d.CodeNames.ToArray(), d.ProductName, d.AppName, inputFileName);
				}
			}
			return pluginFactory.pbPub;
		}

		/// <summary>
		/// A failed first attempt disposes the shared application and retries once with a new one;
		/// null is returned only when both attempts report failure.
		/// </summary>
		public List<string> Convert(string inputFileName, string outputFileName, IJob j, int subJobIndex) {
			return (List<string>)m_oTCP.Execute("convert", inputFileName, outputFileName, j, subJobIndex);
		}

		private List<string> ConvertCmd(string inputFileName, string outputFileName, IJob j, int subJobIndex) {
			try {
				bool worked = ProcessConversion(inputFileName, outputFileName, j, subJobIndex);
				if(!worked) {
					Dispose();
					worked = ProcessConversion(inputFileName, outputFileName, j, subJobIndex);
				}
				if(worked)
					return new List<string> { outputFileName };
			} catch(Exception e) {
				this.Dispose();
				throw new Exception(@"", e);
			}
			return null;
		}

		public List<string> Convert(List<string> inputFileNames, string outputFileName, IJob job, int subJobIndex) {
			throw new NotSupportedException();
		}

		private bool ProcessConversion(string inputFileName, string outputFileName, IJob j, int subJobIndex) {
			bool retVal = true;
			try {
				if(!PreConvertCmd(inputFileName, outputFileName, j, subJobIndex))
					return false;

				ISubJob subJob = j.SubJobs[subJobIndex];
				APluginAdaptor adaptor = (APluginAdaptor)Adaptor;

				// The page size is matched by exact, case-sensitive name. When no name matches,
				// the adaptor keeps its current size and no error is recorded.
				if(subJob.PageSize != null && subJob.PageSize != @"") {
					try {
						foreach(PageSize paperSize in adaptor.PageSizes) {
							if(paperSize.Name == subJob.PageSize) {
								adaptor.PageSize = paperSize;
								break;
							}
						}
					} catch {
						j.LastError = "Unable to find the page size '" + subJob.PageSize + "'. Page size will not be transferred.";
					}
				}

				if(subJob.Orientation != null && subJob.Orientation.Length > 0) {
					try {
						adaptor.Orientation = (BbOrientation)Enum.Parse(adaptor.Orientation.GetType(), subJob.Orientation);
					} catch {
						j.LastError = "Unable to find the orientation type '" + subJob.Orientation + "'. Orientation will not be transfered.";
					}
				}

				if(subJob.Scale != null && subJob.Scale.Length > 0) {
					// A numeric scale is a percentage: "75" gives CustomScale 0.75; a non-numeric
					// value names a scale type.
					try {
						try {
							adaptor.ScaleType = BbScaleType.Custom;
							adaptor.CustomScale = double.Parse(subJob.Scale) / 100d;
						} catch {
							adaptor.ScaleType = (BbScaleType)Enum.Parse(adaptor.ScaleType.GetType(), subJob.Scale);
						}
					} catch {
						j.LastError = "Unable to find the scale setting '" + subJob.Scale + "'. Scale will not be transferred.";
					}
				}

				adaptor.TransferBookmarks = subJob.TransferBookmarks;
				adaptor.TransferFileProperties = subJob.TransferFileProperties;
				adaptor.TransferHyperlinks = subJob.TransferHyperlinks;

				// Old values are kept for the entries marked restore and written back after the
				// export.
				Dictionary<string, object> rescuedSetOptions = new Dictionary<string, object>();
				foreach(SetStruct setStruct in subJob.SetList) {
					if(string.Compare(setStruct.plugin, this.Name, true) == 0) {
						if(setStruct.restore)
							rescuedSetOptions.Add(setStruct.name, adaptor.Get(setStruct.name));
						adaptor.Set(setStruct.name, setStruct.value);
					}
				}

				retVal = DoConvertCmd();
				foreach(SetStruct setStruct in subJob.SetList) {
					if(string.Compare(setStruct.plugin, this.Name, true) == 0 && setStruct.restore)
						adaptor.Set(setStruct.name, rescuedSetOptions[setStruct.name]);
				}

				if(PostConvertCmd().Count == 0)
					retVal = false;
			} catch(Exception e) {
				Logger.SysLog.Error(ClassName, @"PluginConverter.ProcessConversion", e);
				return false;
			}
			return retVal;
		}

		/// <summary>
		/// The application's adaptor, chosen by exact application name; any other application
		/// yields null.
		/// </summary>
		public object Adaptor {
			get {
				switch(p_oPbPub.Plugin.GlobalConversionSettings.AppName) {
					case @"Solidworks Professional":
						return new SWAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
					case @"AutoCAD":
						return new AcadAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
					case @"Microsoft Word":
						return new WordAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
					case @"Microsoft Excel":
						return new ExcelAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
					case @"Microsoft PowerPoint":
						return new PPTAdaptor(p_oPbPub.Plugin, Logger.SysLog.Log);
					default:
						return null;
				}
			}
		}

		public bool PreConvert(string inputFileName, string outputFileName, IJob j, int subJobIndex) {
			return (bool)m_oTCP.Execute("preconvert", inputFileName, outputFileName, j, subJobIndex);
		}

		public bool DoConvert() {
			return (bool)m_oTCP.Execute("doconvert");
		}

		public List<string> PostConvert() {
			return (List<string>)m_oTCP.Execute("postconvert");
		}

		/// <summary>
		/// Returns false when no application is available, the document won't open or the options
		/// can't be copied. An exception disposes the shared application.
		/// </summary>
		private bool PreConvertCmd(string inputFileName, string outputFileName, IJob j, int subJobIndex) {
			try {
				ijob = j;
				this.outputFileName = outputFileName;
				p_sFileName = inputFileName;

				p_oPbPub = getPushbutonPub(inputFileName);
				if(p_oPbPub == null)
					return false;

				doc = p_oPbPub.Plugin.OpenDoc(p_sFileName);
				if(doc == null) {
					j.LastError = pluginFactory.descriptor.Name + @" could not open the temporary file: " + p_sFileName;
					return false;
				}

				// Batch mode stays on until PostConvert resets it.
				doc.Plugin.SetBatchEnabled();
				pubDoc = p_oPbPub.CreatePubDoc();

				jobOpts = p_oPbPub.Plugin.GlobalConversionSettings.GetJobOptsCopy();
				if(jobOpts == null) {
					j.LastError = pluginFactory.descriptor.Name + @" could not export the user settings.";
					return false;
				}

				pluginFactory.descriptor.CurrentConversionCount++;
			} catch(Exception) {
				this.Dispose();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Plots the job's layouts (every sheet when none is named) into the PubDoc and saves it
		/// to the output file; a failed plot is logged and reported as false, but the document is
		/// still saved.
		/// </summary>
		private bool DoConvertCmd() {
			bool retVal = true;
			try {
				p_oPbPub.Plugin.OnSaveAsBeginStub(outputFileName);

				AddToPubDocResultEnu resultEnu = AddToPubDocResultEnu.pbAddToPubDocSuccessful;
				List<string> containingLayouts = new List<string>();
				if(ijob.Layouts.Count == 0)
					ijob.Layouts.Add(string.Empty);
				foreach(string layoutFilter in ijob.Layouts)
					containingLayouts.AddRange(doc.FilterSheets(layoutFilter));

				try {
					resultEnu = doc.PlotLayoutToPubDoc2(pubDoc, containingLayouts.ToArray(), jobOpts, true, false);
				} catch(Exception exp) {
					Logger.SysLog.Error(ClassName, @"PluginConverter.DoConvert", exp);
				}
				if(resultEnu != AddToPubDocResultEnu.pbAddToPubDocSuccessful) {
					Logger.SysLog.Error(ClassName, @"PluginConverter.DoConvert", resultEnu.ToString() + @" occurred during conversion.");
					retVal = false;
				}

				PushbuttonPub.ResetPrinterPageSize();
				p_oPbPub.Plugin.OnSaveAsNotifyStub(pubDoc);

				// CleanupPubDoc is forced to "Y" only around SaveAsEx.
				AConversionSettings globalSettings = p_oPbPub.Plugin.GlobalConversionSettings;
				string oldValue = globalSettings.GetString(@"CleanupPubDoc");
				try {
					globalSettings.Set(@"CleanupPubDoc", @"Y");
					globalSettings.Update();
					pubDoc.SaveAsEx(IntPtr.Zero, outputFileName, globalSettings.AppName, true);
				} finally {
					globalSettings.Set(@"CleanupPubDoc", oldValue);
					globalSettings.Update();
				}

				p_oPbPub.Plugin.OnSaveAsEndStub(outputFileName);
			} catch(Exception e) {
				this.Dispose();
				throw new Exception(@"", e);
			}
			return retVal;
		}

		/// <summary>
		/// Closes the document; the application is disposed once the count reaches
		/// ConversionsBeforeReload.
		/// </summary>
		private List<string> PostConvertCmd() {
			List<string> finalFile = new List<string>();
			try {
				if(doc != null) {
					doc.Plugin.ResetBatchEnabled();
					doc.CloseDoc(false);
					PushbuttonPub.ResetPrinterPageSize();
					Application.DoEvents();
				}
				finalFile.Add(outputFileName);
			} catch(Exception) {
				this.Dispose();
				throw;
			} finally {
				if(p_oPbPub != null && p_oPbPub.Plugin != null && pluginFactory.descriptor.CurrentConversionCount >= pluginFactory.descriptor.ConversionsBeforeReload)
					this.Dispose();
			}
			return finalFile;
		}

		/// <summary>
		/// A non-empty page-setup value wins over the global setting.
		/// </summary>
		public string Get(string variable) {
			string globalPSValue = doc.Plugin.GlobalConversionSettings.GetString(variable);
			string localPSValue = doc.PageSetup.GetString(variable);
			if(localPSValue != null && localPSValue.Length > 0)
				return localPSValue;
			return globalPSValue;
		}

		/// <summary>
		/// Writes only where a non-empty value already exists, page setup first.
		/// </summary>
		public bool Set(string variable, string value) {
			string globalPSValue = doc.Plugin.GlobalConversionSettings.GetString(variable);
			string localPSValue = doc.PageSetup.GetString(variable);
			if(localPSValue != null && localPSValue.Length > 0) {
				doc.PageSetup.SetString(variable, value);
				return true;
			} else if(globalPSValue != null && globalPSValue.Length > 0) {
				doc.Plugin.GlobalConversionSettings.SetString(variable, value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The job's settings are taken as they are: the plug-in reads its own settings when the
		/// document opens.
		/// </summary>
		public bool UpdatePluginSettings() {
			return false;
		}
	}
}
