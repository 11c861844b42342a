using System;
using System.Collections.Generic;
using System.Text;
using SelviDex;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Mirilix.Configuration;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.IO;
using System.Linq;
using System.Threading;

namespace Mirilix.Converters
{
	/// <summary>
	/// This class manages a plugin converter that uses BB compatible plugins.
	/// The class must implement the IConverterFactory interface so this interface in converter library is independent 
	/// from using the plugin converter factory - the presimg app also has this interface.
	/// Alternatively this class can be parallel to the converter library interface as long as the 
	/// other classes (DocSystem and so on) that must be accessed inside the converter factory are added to the SDK as well.
	/// </summary>
	public class PluginConverterFactory : MarshalByRefObject, IConverterFactory, IConfigurable, IFactory {

		internal PluginDescriptor descriptor;
		internal PushbuttonPub pbPub;
		internal object pbPubLock;
		internal bool bMightBeDisposing;
		internal int priority = 1;
		internal bool bBlockFurtherConversions;
		internal bool bRestartFactoryIfAppCrashed;
		internal bool bRestartBBServicePluginIfAppCrashed;
		internal int iAppProcessId = -1;
		/// <summary>
		/// The default is 900000 ms, which is 15 minutes.
		/// </summary>
		private int m_oTimeout = 900000;
		private PluginConverter m_oLastUsedConverter = null;

		/// <summary>
		/// Creates a converter factory.
		/// </summary>
		public PluginConverterFactory() {
			pbPubLock = new Object();
			descriptor = new PluginDescriptor();

			// We want to know when our Application is closed. We need to clean up our 'kludge' there.
			// We need to know also if the thread this is on is closed.
			Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
			// ThreadExit uses the same handler as ApplicationExit. That handler nulls pbPub after
			// releasing it, so a second call does nothing.
			Application.ThreadExit += new EventHandler(Application_ApplicationExit);

			IBBRegistryKey subKey = null;

			try {
				subKey = BBRegistryFactory.GetRegistry().LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Server");

				if(subKey != null) {
					// Both flags stay false unless the key exists and holds an integer. Each value
					// is read on its own, so a missing value leaves only its own flag false.
					bRestartFactoryIfAppCrashed = subKey.GetValue("restartpluginconverteroncrash") is int iRestartFactory && iRestartFactory == 1;
					bRestartBBServicePluginIfAppCrashed = subKey.GetValue("restartbbserviceoncrash") is int iRestartService && iRestartService == 1;
				}
			} catch {

			} finally {
				try {
					if(subKey != null) {
						subKey.Close();
						subKey = null;
					}
				} catch { }
			}
		}

		/// <summary>
		/// The ConvertTimeout property is the timeout in miliseconds of the document conversions.
		/// If the process do not complete in the given time, the conversion is deemed to have failed, sucks to be the client.
		/// </summary>
		public int ConvertTimeout {
			get {
				return m_oTimeout;
			}
			set {
				m_oTimeout = value;
			}
		}

		/// <summary>
		/// The conversions priority as a value between 1 and 25.
		/// The highest priority converter available will be chosen for a particular coversion.
		/// So to decide what converter is used set the prio to above 1 for a converter.
		/// </summary>
		public int Priority {
			get {
				return priority;
			}
			set {
				priority = value;
			}
		}

		/// <summary>
		/// A plugin converter is a wrapper around applications and dynamic link libraries,
		/// some of these plugins may not be designed with stability in mind and might leak memory and such.
		/// In order to keep the plugins stable they will have to be restarted from time to time.
		/// The most reliable way to do this is to reload the dynamic link libraries and restart the application.
		/// </summary>
		public int ConversionBeforeReload {
			get {
				return descriptor.ConversionsBeforeReload;
			}
			set {
				descriptor.ConversionsBeforeReload = value;
			}
		}

		/// <summary>
		/// The application name is the name of the executable file that runs the converter.
		/// </summary>
		public string Appname {
			get {
				return descriptor.AppName;
			}
			set {
				descriptor.AppName = value;
			}
		}

		/// <summary>
		/// The name of the converter.
		/// </summary>
		public string Name {
			get {
				return descriptor.Name;
			}
			set {
				descriptor.Name = value;
			}
		}

		/// <summary>
		/// The productname is a Mirilix produc name that must be licensed for the converter to run.
		/// </summary>
		public string ProductName {
			get {
				return descriptor.ProductName;
			}
			set {
				descriptor.ProductName = value;
			}
		}

		/// <summary>
		/// The codename consistst of a sublist of Mirilix licensed codenames that must be active for the converter to run.
		/// </summary>
		public List<string> CodeName {
			get {
				return descriptor.CodeNames;
			}
			set {
				descriptor.CodeNames = value;
			}
		}

		/// <summary>
		/// The inputtype describes what input document types the converter can take.
		/// </summary>
		public List<string> InputType {
			get {
				return descriptor.InputTypes;
			}
			set {
				descriptor.InputTypes = value;
			}
		}

		/// <summary>
		/// The outputtype describes what output document types the converter an create.
		/// </summary>
		public List<string> OutputType {
			get {
				return descriptor.OutputTypes;
			}
			set {
				descriptor.OutputTypes = value;
			}
		}

		/// <summary>
		/// The killExename is a list of process executable files the converter needs to be killed before new conversion(s) happen.
		/// </summary>
		public List<string> KillExeName {
			get {
				return descriptor.KillExeList;
			}
			set {
				descriptor.KillExeList = value;
			}
		}

		// Destructor
		~PluginConverterFactory() {
			// A finalizer must not throw, so release errors are swallowed here. Dispose, by
			// contrast, lets them propagate.
			if(m_oLastUsedConverter != null) {
				m_oLastUsedConverter.DisposeFromFactory();
			}

			if(pbPub != null) {
				try {
					pbPub.ReleaseNativeApp();
				} catch(Exception) {
				}
				pbPub = null;
			}
		}
		/// <summary>
		/// Disposes of the converter factory including shutting down any running applications
		/// performing conversions.
		/// </summary>
		public void Dispose() {
			Application.ApplicationExit -= new EventHandler(Application_ApplicationExit);
			Application.ThreadExit -= new EventHandler(Application_ApplicationExit);
			// Only the most recently created converter is disposed. Converters created before it
			// are not tracked by the factory.
			if(m_oLastUsedConverter != null) {
				m_oLastUsedConverter.DisposeFromFactory();
			}

			if(pbPub != null) {
				pbPub.ReleaseNativeApp();
				pbPub = null;
			}
		}
		/// <summary>
		/// Asks the factory to create a new converter object.
		/// </summary>
		/// <returns>A new converter object</returns>
		public IConverter CreateConverter() {
			// A new converter replaces the tracked one. The previous converter only has its queued
			// TCP commands cleared; it is not disposed.
			if(m_oLastUsedConverter != null) {
				m_oLastUsedConverter.ClearTCPCommands();
			}
			m_oLastUsedConverter = new PluginConverter(this);
			return m_oLastUsedConverter;
		}
		/// <summary>
		/// A list of possible input types (document formats)
		/// </summary>
		/// <returns>A list of input types</returns>
		public List<string> InputTypes() {
			return descriptor.InputTypes;
		}
		/// <summary>
		/// Checks if a specific input type is supported by the converter factory.
		/// </summary>
		/// <param name="type">one of the types from the list of input types</param>
		/// <returns>true if supported</returns>
		public bool SupportsInputType(string type) {
			// Returns false rather than throwing when the descriptor, its list or the type is
			// null.
			if(descriptor == null || descriptor.InputTypes == null || type == null)
				return false;
			return descriptor.InputTypes.Contains(type);
		}
		/// <summary>
		/// A list of possible output types (document formats)
		/// </summary>
		/// <returns>A list of output types</returns>
		public List<string> OutputTypes() {
			return descriptor.OutputTypes;
		}
		/// <summary>
		/// Checks if a specific output type is supported by the converter factory.
		/// </summary>
		/// <param name="type">one of the types from the list of output types</param>
		/// <returns>true if supported</returns>
		public bool SupportsOutputType(string type) {
			if(descriptor == null || descriptor.OutputTypes == null || type == null)
				return false;
			return descriptor.OutputTypes.Contains(type);
		}
		/// <summary>
		/// Configures and constructs the converter from a configuration tree.
		/// There is no need to call this yourself when the converter is constructed with the helper class DLLManager.
		/// </summary>
		/// <param name="config">IConfiguration tree returned from the registry or an XML file</param>
		/// <returns>true on sucess</returns>
		public bool Configure(IConfiguration config) {
			// This replaces the whole descriptor, so values set earlier through the properties
			// (AppName, priority-related lists and so on) are discarded. If Configure returns
			// false, the new descriptor is left partly filled.
			descriptor = new PluginDescriptor();

			return descriptor.Configure(config);
		}
		private string lastError;

		public string LastError {
			get {
				return lastError;
			}
		}

		private void Application_ApplicationExit(object sender, EventArgs e) {
			if(pbPub != null) {
				try {
					pbPub.ReleaseNativeApp();
				} catch(Exception) {
				}
				pbPub = null;
			}
		}
	}




	/// <summary>
	/// This internal class descrbes how a plugin converter works.
	/// When the factory is configured the descriptor is constructed from a configuration (a IConfiguration instance)
	/// All the plugin converters that use BB compatible plugins the same descriptor.
	/// </summary>
	internal class PluginDescriptor : IConfigurable {

		private List<string> inputTypes;
		private List<string> outputTypes;
		private List<string> codeNames;
		private string name;
		private string productName;
		private string appName;

		private Dictionary<string, string> setList;
		private Dictionary<string, string> restoreList;

		private int mConversionsBeforeReload = 0;
		private List<string> killExeList = null;

		/// <summary>
		/// Counter of conversion. It's used to determine when to restart converters.
		/// </summary>
		private int mCurrentConversionCount = 0;
		public int CurrentConversionCount {
			get => mCurrentConversionCount;
			set => mCurrentConversionCount = value;
		}
		public int ConversionsBeforeReload {
			get => mConversionsBeforeReload;
			internal set => mConversionsBeforeReload = value;
		}
		public Dictionary<string, string> SetList {
			get => setList;
			internal set => setList = value;
		}
		public string AppName {
			get => appName;
			internal set => appName = value;
		}
		public Dictionary<string, string> RestoreList {
			get => restoreList;
			internal set => restoreList = value;
		}
		/// <summary>
		/// The getter creates an empty list on first read, so callers never receive null for input
		/// types.
		/// </summary>
		public List<string> InputTypes {
			get {
				if(inputTypes == null) {
					inputTypes = new List<string>();
				}
				return inputTypes;
			}
			internal set => inputTypes = value;
		}
		/// <summary>
		/// The getter creates an empty list on first read, so callers never receive null for output
		/// types.
		/// </summary>
		public List<string> OutputTypes {
			get {
				if(outputTypes == null) {
					outputTypes = new List<string>();
				}
				return outputTypes;
			}
			internal set => outputTypes = value;
		}
		public List<string> CodeNames {
			get => codeNames;
			internal set => codeNames = value;
		}
		public string Name {
			get => name;
			internal set => name = value;
		}
		public string ProductName {
			get => productName;
			internal set => productName = value;
		}
		public string LastError {
			get {
				return null;
			}
		}
		public List<string> KillExeList {
			get => killExeList;
			internal set => killExeList = value;
		}
		/// <summary>
		/// Sections are read in order and the method returns false at the first missing
		/// requirement. Those requirements are at least one InputType, one OutputType and one
		/// CodeName, plus a non-null Name. Fields read after that point keep their old values.
		/// </summary>
		public bool Configure(IConfiguration self) {
			inputTypes = new List<string>();
			foreach(IConfiguration subTree in self.SubConfigurations("InputType"))
				inputTypes.Add(subTree.DefaultString);
			if(inputTypes.Count == 0)
				return false;

			outputTypes = new List<string>();
			foreach(IConfiguration subTree in self.SubConfigurations("OutputType"))
				outputTypes.Add(subTree.DefaultString);
			if(outputTypes.Count == 0)
				return false;

			setList = new Dictionary<string, string>();
			restoreList = new Dictionary<string, string>();
			foreach(IConfiguration subTree in self.SubConfigurations("set")) {
				string name = subTree.GetString("name");
				string value = subTree.GetString("value");
				if(name != null && value != null) {
					// Only the exact string "true" marks a restore entry. Dictionary.Add throws on
					// a duplicate name, and that exception leaves Configure.
					if(subTree.GetString("restore") == "true")
						restoreList.Add(name, value);
					else
						setList.Add(name, value);
				}
			}

			killExeList = new List<string>();
			foreach(IConfiguration subTree in self.SubConfigurations("KillExeName")) {
				string exeName = subTree.DefaultString;
				// Empty or null executable names are dropped rather than added to the kill list.
				if(exeName != null && exeName.Length > 0) {
					killExeList.Add(exeName);
				}
			}

			List<string> tempCodeNames = new List<string>();
			foreach(IConfiguration subTree in self.SubConfigurations("CodeName"))
				tempCodeNames.Add(subTree.DefaultString);
			if(tempCodeNames.Count == 0)
				return false;
			// The code names are assigned only after at least one was found, so a failed read
			// keeps the previous list.
			codeNames = tempCodeNames;
			tempCodeNames = null;

			// Falls back to reloading after every conversion when the value is absent or cannot be
			// read as an integer.
			mConversionsBeforeReload = 1;
			try {
				mConversionsBeforeReload = (int)self.GetInteger("conversionsBeforeReload");
			} catch { }

			appName = self.GetString("AppName");
			productName = self.GetString("ProductName");
			name = self.GetString("Name");
			if(name == null)
				return false;

			return true;
		}
	}

	/// <summary>
	/// This internal class keeps track of all the active processes, It gives the processes a church yard burial.
	/// </summary>
	internal class ProcessHandler {
		internal class BBProcess : Process {

			/// <summary>
			/// Lifecycle is newborn → adult (started) → elderly (close requested) → dying (kill
			/// sent) → dead (exited). The setter below rejects backward moves.
			/// </summary>
			public enum BBPStatusEnum {
				newborn,
				adult,
				elderly,
				dying,
				dead
			}

			private BBPStatusEnum m_oBBPStatus;
			private DateTime m_oStateStartTime;
			private string m_sFileName;

			public BBProcess() {
				m_oBBPStatus = BBPStatusEnum.newborn;
				Exited += new System.EventHandler(BBProcess_Exited);
				EnableRaisingEvents = true;
			}

			public BBPStatusEnum BBPStatus {
				get {
					return m_oBBPStatus;
				}
				set {
					switch(value) {
						case BBPStatusEnum.newborn:
							if(BBPStatus != BBPStatusEnum.newborn)
								throw new ArgumentException("Only un-started processes are newborns");
							break;
						case BBPStatusEnum.adult:
							if(BBPStatus != BBPStatusEnum.adult && BBPStatus != BBPStatusEnum.newborn)
								throw new ArgumentException("A close or kill signal has been sent already");
							break;
						case BBPStatusEnum.elderly:
							if(BBPStatus == BBPStatusEnum.dying || BBPStatus == BBPStatusEnum.dead)
								throw new ArgumentException("A kill signal was already sent");
							break;
						case BBPStatusEnum.dying:
							if(BBPStatus == BBPStatusEnum.dead)
								throw new ArgumentException("The process has already stopped");
							break;
						case BBPStatusEnum.dead:
							if(!HasExited)
								throw new ArgumentException("The process has not exited it can't be dead");
							break;
					}

					// The timestamp is reset on every assignment, including one to the same state.
					// elapsedTime therefore measures time since the last assignment, not since the
					// state first changed.
					m_oStateStartTime = DateTime.Now;
					m_oBBPStatus = value;
				}
			}

			/// <summary>
			/// Time elapsed since the last status change
			/// </summary>
			public TimeSpan elapsedTime {
				get {
					return DateTime.Now.Subtract(m_oStateStartTime);
				}
			}

			public bool Start() {
				Logger.SysLog.Debug("ProcessHandler", "Start", "Begin");
				var ok = false;
				try {
					if(BBPStatus != BBPStatusEnum.newborn || StartInfo.FileName == null || StartInfo.FileName.Length < 0) {
						Logger.SysLog.Debug("ProcessHandler", "Start", "return false");
						return false;
					}
					// The status is set before base.Start. If starting throws, the process stays
					// adult and the daemon will later try to close and kill it.
					BBPStatus = BBPStatusEnum.adult;
					ok = base.Start();
				} catch(Exception ex) {
					Logger.SysLog.Error("ProcessHandler", "Start", ex);
				}
				string val = ok ? "true" : "false";
				Logger.SysLog.Debug("ProcessHandler", "Start", "return " + val);
				return ok;
			}
			public new void Kill() {
				try {
					// The status becomes dying even when the process has already exited. Any
					// exception, including the setter rejecting a dead process, is swallowed.
					BBPStatus = BBPStatusEnum.dying;
					if(!HasExited) {
						base.Kill();
					}
				} catch(Exception) {
				}
			}
			public new void Close() {
				try {
					BBPStatus = BBPStatusEnum.elderly;
					if(!HasExited) {
						base.Close();
					}
				} catch(Exception) {
				}
			}
			public new bool CloseMainWindow() {
				// Only an adult process is asked to close. Calling this again after that returns
				// false without touching the process.
				if(BBPStatus != BBPStatusEnum.adult) {
					return false;
				}
				bool ret = false;
				try {
					ret = base.CloseMainWindow();
				} catch(InvalidOperationException) {
				} 
				// The process moves to elderly even if it has no main window or the close request
				// failed. The daemon then kills it after 30 seconds.
				BBPStatus = BBPStatusEnum.elderly;
				return ret;
			}
			public new void WaitForExit() {
				try {
					// This waits at most 2 seconds despite having no timeout parameter. If the
					// process is still running, the dead setter throws, the exception is
					// swallowed, and the status is left unchanged.
					base.WaitForExit(2000);
					BBPStatus = BBPStatusEnum.dead;
				} catch(Exception) {
				}
			}
			public new bool WaitForExit(int ms) {
				bool ret = false;
				try {
					ret = base.WaitForExit(ms);
					if(ret) {
						BBPStatus = BBPStatusEnum.dead;
					}
				} catch(Exception) {
				}
				return ret;
			}

			private string exename {
				get {
					string key, value;
					IConfiguration conf;
					try {
						if(m_sFileName != null)
							return m_sFileName;
						if(StartInfo.FileName == null)
							return null;
						// A non-executable file is resolved through its Windows file association:
						// the extension key gives the ProgID, whose shell\print\command gives the
						// command line. The result is cached in m_sFileName.
						key = Path.GetExtension(StartInfo.FileName).ToLower();
						if(key.Length == 0)
							return null;
						if(key == ".exe" || key == ".com") {
							m_sFileName = StartInfo.FileName;
							return m_sFileName;
						}
						conf = RegistryConfiguration.Create(key, RegistryConfiguration.RegistryHive.ClassesRoot);
						value = conf.DefaultString;
						if(value == null)
							return null;
						conf = RegistryConfiguration.Create(value, RegistryConfiguration.RegistryHive.ClassesRoot);
						conf = conf.SubConfiguration(@"shell\print\command");
						if(conf != null)
							m_sFileName = conf.DefaultString;
						if(m_sFileName == null)
							return null;
						if(m_sFileName.Length < 2)
							return m_sFileName;
						// For a quoted command, the path between the quotes is taken, e.g. "\"C:\a
						// b\p.exe\" /p %1" gives C:\a b\p.exe. A missing closing quote yields an
						// empty string.
						if(m_sFileName[0] == '"') {
							int ni;
							// Get the string between the citation marks no matter what.
							ni = m_sFileName.IndexOf('"', 1);
							if(ni < 1 || ni > m_sFileName.Length) {
								m_sFileName = "";
								return m_sFileName;
							}
							m_sFileName = m_sFileName.Substring(1, ni - 1);
							return m_sFileName;
						}
						// Get the string until a space
						int si = m_sFileName.IndexOf(' ', 0);
						if(si < 0)
							return m_sFileName;
						if(si > m_sFileName.Length) {
							m_sFileName = "";
							return m_sFileName;
						}
						m_sFileName = m_sFileName.Substring(0, si);
						return m_sFileName;
					}
					catch(Exception) {
					}
					return null;
				}
			}

			private void BBProcess_Exited(object sender, EventArgs e) {
				string name;
				// It is here to "warm up" the exename field, it needs to be there before the process is killed.
				if(m_sFileName == null) {
					name = exename;
				}
				// This writes the field directly and bypasses the setter checks, so an exit event
				// can mark any state dead.
				m_oBBPStatus = BBPStatusEnum.dead;
			}
		} // class BBProcess end

		private Thread m_oProcessKiller;
		private List<BBProcess> processList;

		public int Count {
			get {
				return processList.Count;
			}
		}

		public void Dispose() {
			m_oProcessKiller.Abort();
		}

		private void processKillerDaemon() {
			BBProcess bp;
			string oldMessage = "";
			// Set the polling interval of the daemon
			int SleepTime_MS = 50;

			// Each pass walks every tracked process once. The loop sleeps 50 ms between passes and
			// ends only on a thread abort.
			while(true) {
				try {
					Thread.Sleep(SleepTime_MS);
					lock(processList) {
						while(processList.Count < 0) {
							Monitor.Wait(processList);
						}
						for(int i = 0; i < processList.Count; i++) {
							bp = processList[i];

							switch(bp.BBPStatus) {
								case BBProcess.BBPStatusEnum.newborn:
									break;
								// An adult process gets about a minute before a close is
								// requested, which moves it to elderly.
								case BBProcess.BBPStatusEnum.adult:
									// Let living processes do their thing for at least a minute
									if(bp.elapsedTime.TotalMinutes <= 1) {
										// This continue skips to the next process in the for loop,
										// not out of the switch alone.
										continue;
									}
									bp.CloseMainWindow();
									break;
								case BBProcess.BBPStatusEnum.elderly:
									// Just in case it let's the process rest for 30 secs before killing it.
									if(bp.elapsedTime.TotalMinutes <= .5) {
										continue;
									}
									bp.Kill();
									break;
								case BBProcess.BBPStatusEnum.dying:
									// A dying process stays listed until the OS reports it exited.
									if(!bp.HasExited) {
										continue;
									}
									bp.BBPStatus = BBProcess.BBPStatusEnum.dead;
									break;
								case BBProcess.BBPStatusEnum.dead:
									// The index is stepped back after removal so the element that
									// slides into slot i is not skipped.
									processList.RemoveAt(i);
									i--;
									break;
							}
						}
					}
				} catch(ThreadAbortException) {
					// When the thread is aborted, every still-tracked process is killed before the
					// daemon exits.
					lock(processList) {
						for(int i = 0; i < processList.Count; i++) {
							bp = processList[i];
							bp.Kill();
						}
					}
					// The destructor is calling us, so time to die!
					break;
				} catch(Exception e) {
					// Only the last distinct message is remembered; the exception is otherwise
					// ignored so the daemon keeps running.
					if(e.Message != oldMessage) {
						oldMessage = e.Message;
					}
				}
			}
		}

		public ProcessHandler() {
			processList = new List<BBProcess>();

			m_oProcessKiller = new Thread(new ThreadStart(processKillerDaemon));
			m_oProcessKiller.Name = "processHandler.ProcessKiller";
			m_oProcessKiller.IsBackground = true;
			// As a background thread, the daemon does not keep the process alive at shutdown.
			m_oProcessKiller.Start();
		}

		public Process StartProgram(string exeName, string arguments, bool wait) {
			BBProcess bbp = null;

			try {
				bbp = new BBProcess();
				bbp.StartInfo.FileName = exeName;
				bbp.StartInfo.Arguments = arguments;

				// The pid is not used. The returned process may never have started, and then it is
				// also not tracked.
				int dummy = StartHelper(bbp, wait);
			} catch(Exception) {
			}
			return bbp;
		}

		/// <summary>
		/// Starts the print command that the file type's registered converter gives; the
		/// returned process may never have started, and then it is not tracked.
		/// </summary>
		public Process StartPrint(ProcessStartInfo processStartInfo, bool wait, bool sleep) {
			BBProcess bbp = null;
			try {
				bbp = new BBProcess();
				bbp.StartInfo = processStartInfo;
				StartHelper(bbp, wait, sleep);
			} catch(Exception) {
			}
			return bbp;
		}

		public Process StartVerb(string filename, string verb, bool wait, bool sleep = true) {
			var bbp = default(BBProcess);
			try {
				string print = "printto";
				string printerName = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().PrinterName;

				bbp = new BBProcess();
				bbp.StartInfo.CreateNoWindow = true;
				bbp.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				bbp.StartInfo.FileName = filename;
				bbp.StartInfo.Verb = verb;
				// When the target file supports printto, the requested verb is replaced by
				// printto, and the configured printer name is passed in quotes so names with
				// spaces stay one argument.
				if(bbp.StartInfo.Verbs.Contains(print)) {
					bbp.StartInfo.Arguments = "\"" + printerName + "\"";
					bbp.StartInfo.Verb = print;
				}
				StartHelper(bbp, wait, sleep);
			} catch(Exception) {
			}
			return bbp;
		}

		private int StartHelper(BBProcess bbp, bool wait, bool sleep = true) {
			int pid = -1;
			int waitCounter = 0;
			try {
				// Wait 3s if there are any processes active and the one we want to start is a document conversion
				DateTime now = DateTime.Now;
				int conversionDelaySeconds = 3;
				// Sleep 50ms between each control of whether the converter is free or not.
				int busySleepMilliSeconds = 50;

				DateTime terminateTest = now.AddSeconds(conversionDelaySeconds);
				// If sleep is true and any process is still tracked, start is delayed by up to 3
				// seconds, polling every 50 ms (about 60 checks). After that it starts anyway.
				if(sleep) {
					while(processList.Count > 0 && DateTime.Now <= terminateTest) {
						waitCounter++;
						Thread.Sleep(busySleepMilliSeconds);
					}
				}
				if(bbp.Start()) {
					Logger.SysLog.Debug("ProcessHandler", "StartHelper", "bbp.Start true");
					pid = bbp.Id;
					lock(processList) {
						// A process is tracked only after it started. Pulse wakes the daemon if it
						// is waiting on the list.
						processList.Add(bbp);
						Monitor.Pulse(processList);
					}
					if(wait) {
						if(!bbp.HasExited) {
							// With wait set, this blocks for at most 2 seconds, not until the
							// process exits.
							bbp.WaitForExit();
						}
					}
				} else {
					Logger.SysLog.Debug("ProcessHandler", "StartHelper", "bbp.Start false");
				}
			} catch(Exception e) {
				Logger.SysLog.Error("ProcessHandler", "StartHelper", e);
			}

			return pid;
		}
	}
}// namespace Converters
