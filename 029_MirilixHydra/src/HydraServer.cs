/*
 * Builds and runs a plugin-driven server, provided no other copy of it is already running. The
 * constructor loads factory plugins from assemblies named in the server configuration into five
 * tables indexed by category. It then wires configured instances into the static Sequencer. Start
 * checks registration, starts every acquirer and launches background service executables, which a
 * watchdog thread tops up every ten seconds. Dispose tears this down in reverse: it disposes the
 * factories and the Sequencer, stops the watchdog and kills the service processes; the static file
 * helpers wait, with a timeout, until a file can be opened before copying, moving or deleting it.
 */
using System;
using System.Runtime;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using Mirilix.Hydra.Acquisition;
using Mirilix.Hydra.Interpretation;
using Mirilix.Hydra.Jobs;
using Mirilix.Hydra.Notification;
using Mirilix.Configuration;
using Mirilix.Converters;
using Mirilix.Registration;
using Mirilix.Utilities.Server;
using BbServiceCounts = Mirilix.Windows.Utilities.Server.BbServiceCounts;

namespace Mirilix.Hydra
{
    /// <summary>
    /// Holds the plugin factory tables for one server instance, while service launch and watchdog
    /// state live in static fields shared with the watchdog thread.
    /// </summary>
    public class HydraServer
    {
        /// <summary>
        /// Five dictionaries keyed by module name, in the fixed order acquirer, interpreter,
        /// converter, notifier, job listener; that index order must match the types array in init
        /// and the index properties below. It stays null when another copy of the server was found
        /// at construction.
        /// </summary>
        private List<Dictionary<string, IFactory>> PluginFactoryHashtables;
        /// <summary>
        /// Set only by the constructor; true when no other server process was detected, and it
        /// gates both init and Start.
        /// </summary>
        private bool onlyCopyOfServer = false;
        /// <summary>
        /// Cleared by Dispose and polled by the watchdog loop on its own thread, which exits once
        /// it sees false.
        /// </summary>
        private static bool bKeepServiceWatchdogsActive;
        private static bool m_bInteractiveMode;
        /// <summary>
        /// Per-service target counts and mode, read once in LaunchBbServices and then reused by the
        /// watchdog as the numbers to keep running.
        /// </summary>
        private static BbServiceCounts m_oBbServiceCounts;
        public static bool VisibleMode;

        /// <summary>
        /// Index 0 of the factory tables; the other four properties follow the same fixed category
        /// order.
        /// </summary>
        private Dictionary<string, IFactory> AcquirerPluginFactories
        {
            get { return PluginFactoryHashtables[0]; }
        }

        private Dictionary<string, IFactory> InterpreterPluginFactories
        {
            get { return PluginFactoryHashtables[1]; }
        }

        private Dictionary<string, IFactory> ConverterPluginFactories
        {
            get { return PluginFactoryHashtables[2]; }
        }

        private Dictionary<string, IFactory> NotifierPluginFactories
        {
            get { return PluginFactoryHashtables[3]; }
        }

        private Dictionary<string, IFactory> JobListenerPluginFactories
        {
            get { return PluginFactoryHashtables[4]; }
        }

        /// <summary>
        /// Returns false after a four-second pause when another copy is running, otherwise true.
        /// The acquirers start and the background services launch only when the registration check
        /// passes.
        /// </summary>
        public bool Start()
        {
            // A duplicate copy never built its factory tables, so it logs an error and stops here
            // instead of starting anything.
            if (!this.onlyCopyOfServer)
            {
                Logger.SysLog.Error(null, null, Demeanor.StringEncryptor.Decrypt("ᒸᓗᓕᓢᒉᓘᓗᓎᒉᓒᓗᓜᓝᓊᓗᓌᓎᒉᓘᓏᒉᓝᓑᓎᒉᓜᓎᓛᓟᓎᓛᒉᓜᓑᓘᓞᓕᓍᒉᓋᓎᒉᓛᓞᓗᒉᓊᓝᒉᓊᒉᓝᓒᓖᓎᒕᒉᓞᓜᓎᒉᓝᓑᓎᒉᓜᓎᓛᓟᓎᓛᒉᓜᓑᓞᓝᓍᓘᓠᓗᒉᓜᓝᓊᓛᓝᒉᓖᓎᓗᓞᒉᓜᓑᓘᓛᓝᓌᓞᓝᒉᓝᓘᒉᓌᓕᓘᓜᓎᒉᓝᓑᓎᒉᓊᓕᓛᓎᓊᓍᓢᒉᓛᓞᓗᓗᓒᓗᓐᒉᓜᓎᓛᓟᓎᓛ"));
                Thread.Sleep(4000);
            }
            else
            {
                // The registration check has to pass before anything starts; a failed check is
                // logged but still falls through to return true.
                if (new RegStein().ProcessIsRegistered(400))
                {
                    // Acquirers come from the Sequencer populated during init, so init must have
                    // run first.
                    foreach (IAcquirer acquirer in Sequencer.acquirers)
                    {
                        acquirer.StartAcquiring();
                    }
                    LaunchBbServices();
                }
                else
                {
                    Logger.SysLog.Error(null, null, Demeanor.StringEncryptor.Decrypt("ᒻᓎᓏᓞᓜᓒᓗᓐᒉᓝᓘᒉᓜᓝᓊᓛᓝᒉᓜᓎᓛᓟᓎᓛᒗᒉᒉᒻᓎᓊᓜᓘᓗᒣᒉᒽᓑᓎᒉᓙᓛᓘᓍᓞᓌᓝᒉᓒᓜᒉᓗᓘᓝᒉᓛᓎᓐᓒᓜᓝᓎᓛᓎᓍ"));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Launches the background service instances
        /// </summary>
        private void LaunchBbServices()
        {
            // Retrieve how many of each service to run
            m_oBbServiceCounts = new BbServiceCounts();
            // The counts and mode are loaded here, before any launch, because both the initial
            // launches and the watchdog read them.
            m_oBbServiceCounts.ReadCounts();

            // Check service mode
            m_bInteractiveMode = false; // Assume not in interactive mode
            // A matching mode starts the port monitor first and switches every later launch to
            // interactive mode, which changes the executable and arguments LaunchService uses.
            if (m_oBbServiceCounts.Mode == Demeanor.StringEncryptor.Decrypt("ᒙ"))
            {
                LaunchPortMonitor();
                m_bInteractiveMode = true;
            }

            // Application services
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒪᓌᓊᓍ"), m_oBbServiceCounts.AutoCAD, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒼᓘᓕᓒᓍᓀᓘᓛᓔᓜ"), m_oBbServiceCounts.Solidworks, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᓀᓘᓛᓍ"), m_oBbServiceCounts.Word, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒮᓡᓌᓎᓕ"), m_oBbServiceCounts.Excel, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓠᓎᓛᒹᓘᓒᓗᓝ"), m_oBbServiceCounts.Powerpoint, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒶᓒᓖᓎ"), m_oBbServiceCounts.Mime, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓜᓝᒼᓌᓛᓒᓙᓝ"), m_oBbServiceCounts.Postscript, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒲᓖᓊᓐᓎ"), m_oBbServiceCounts.Image, m_bInteractiveMode);
            LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒭᓀᒯ"), m_oBbServiceCounts.Dwf, m_bInteractiveMode);

            // Application watchdog
            bKeepServiceWatchdogsActive = true;
            // The watchdog runs as a background thread, so it does not keep the process alive on
            // exit; a failure to create or start it is only logged at debug level, and the
            // services launched above keep running without top-ups.
            try
            {
                Thread BbServiceWatchdogThread = new Thread(new ThreadStart(BbServiceWatchdog));
                BbServiceWatchdogThread.Name = Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒉᓀᓊᓝᓌᓑᓍᓘᓐᒉᒽᓑᓛᓎᓊᓍ");
                BbServiceWatchdogThread.IsBackground = true;
                BbServiceWatchdogThread.Start();
            }
            catch (Exception e)
            {
                Logger.SysLog.Debug(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᒵᓊᓞᓗᓌᓑᒫᓋᒼᓎᓛᓟᓒᓌᓎᓜ"), e);
            }
        }

        /// <summary>
        /// Watches the launched service instances and launches them again when they are missing
        /// </summary>
        private void BbServiceWatchdog()
        {
            // Polls every ten seconds for as long as the flag stays true, comparing how many
            // processes of each service name are running against the target counts read at launch.
            while (bKeepServiceWatchdogsActive)
            {
                // The catch-all around each pass keeps the watchdog alive if a process query or
                // launch throws; that pass's remaining services are skipped until the next cycle.
                try
                {
                    Thread.Sleep(10000);
                    // The flag is checked again after the sleep so that a Dispose during the
                    // ten-second wait stops the loop before it relaunches processes that Dispose
                    // is killing.
                    if (!bKeepServiceWatchdogsActive)
                        break;

                    // AutoCAD
                    int iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒪᓌᓊᓍ")).Length;
                    // This service is topped up by the shortfall; for example a target of 3
                    // with 1 running launches 2 more.
                    if (iServicesRunning < m_oBbServiceCounts.AutoCAD)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒪᓌᓊᓍ"), m_oBbServiceCounts.AutoCAD - iServicesRunning, m_bInteractiveMode);
                    // Solidworks
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒼᓘᓕᓒᓍᓀᓘᓛᓔᓜ")).Length;
                    // For this service and those below, the count passed is the shortfall only in
                    // interactive mode; otherwise it is the full configured count.
                    if (iServicesRunning < m_oBbServiceCounts.Solidworks)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒼᓘᓕᓒᓍᓀᓘᓛᓔᓜ"), m_bInteractiveMode ? m_oBbServiceCounts.Solidworks - iServicesRunning : m_oBbServiceCounts.Solidworks, m_bInteractiveMode);
                    // Word
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᓀᓘᓛᓍ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Word)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᓀᓘᓛᓍ"), m_bInteractiveMode ? m_oBbServiceCounts.Word - iServicesRunning : m_oBbServiceCounts.Word, m_bInteractiveMode);
                    // Excel
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒮᓡᓌᓎᓕ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Excel)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒮᓡᓌᓎᓕ"), m_bInteractiveMode ? m_oBbServiceCounts.Excel - iServicesRunning : m_oBbServiceCounts.Excel, m_bInteractiveMode);
                    // Powerpoint
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓠᓎᓛᒹᓘᓒᓗᓝ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Powerpoint)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓠᓎᓛᒹᓘᓒᓗᓝ"), m_bInteractiveMode ? m_oBbServiceCounts.Powerpoint - iServicesRunning : m_oBbServiceCounts.Powerpoint, m_bInteractiveMode);
                    // Mime
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒶᓒᓖᓎ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Mime)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒶᓒᓖᓎ"), m_bInteractiveMode ? m_oBbServiceCounts.Mime - iServicesRunning : m_oBbServiceCounts.Mime, m_bInteractiveMode);
                    // Postscript
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓜᓝᒼᓌᓛᓒᓙᓝ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Postscript)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓜᓝᒼᓌᓛᓒᓙᓝ"), m_bInteractiveMode ? m_oBbServiceCounts.Postscript - iServicesRunning : m_oBbServiceCounts.Postscript, m_bInteractiveMode);
                    // Image
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒲᓖᓊᓐᓎ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Image)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒲᓖᓊᓐᓎ"), m_bInteractiveMode ? m_oBbServiceCounts.Image - iServicesRunning : m_oBbServiceCounts.Image, m_bInteractiveMode);
                    // DWF
                    iServicesRunning = Process.GetProcessesByName(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒭᓀᒯ")).Length;
                    if (iServicesRunning < m_oBbServiceCounts.Dwf)
                        LaunchService(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒭᓀᒯ"), m_bInteractiveMode ? m_oBbServiceCounts.Dwf - iServicesRunning : m_oBbServiceCounts.Dwf, m_bInteractiveMode);
                }
                catch { }
            }
        }

        /// <summary>
        /// Launches the port monitor
        /// </summary>
        private void LaunchPortMonitor()
        {
            try
            {
                // The port monitor starts without a window or shell, and any start failure is
                // logged at error level rather than thrown to LaunchBbServices.
                Process oPrc = new Process();
                oPrc.StartInfo.CreateNoWindow = true;
                oPrc.StartInfo.UseShellExecute = false;
                oPrc.StartInfo.FileName = Demeanor.StringEncryptor.Decrypt("ᒹᓘᓛᓝᒶᓘᓗᓒᓝᓘᓛᒗᓎᓡᓎ");
                oPrc.Start();
            }
            catch (Exception oEx)
            {
                Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᒵᓊᓞᓗᓌᓑᒹᓘᓛᓝᒶᓘᓗᓒᓝᓘᓛ"), oEx);
            }
        }

        /// <summary>
        /// Launches instances of a service
        /// </summary>
        private void LaunchService(string pSvcName, int pCount, bool pInteractiveMode)
        {
            // Starts pCount separate processes; a count of zero or less starts none, and each
            // start has its own try, so one failure does not stop the rest.
            for (int i = 0; i < pCount; i++)
            {
                try
                {
                    Process oPrc = new Process();
                    oPrc.StartInfo.CreateNoWindow = true;
                    oPrc.StartInfo.UseShellExecute = false;
                    // Interactive mode runs the service executable directly, its file name built
                    // from the service name plus a fixed suffix; otherwise a separate fixed
                    // executable is run with arguments naming the service.
                    if (pInteractiveMode)
                    {
                        oPrc.StartInfo.Arguments = Demeanor.StringEncryptor.Decrypt("ᒖᓙᓛᓘᓌᓎᓜᓜ");
                        oPrc.StartInfo.FileName = pSvcName + Demeanor.StringEncryptor.Decrypt("ᒗᓎᓡᓎ");
                    }
                    else
                    {
                        // The loop index is appended to the service name, so instances started in
                        // one call get distinct names numbered 0 to pCount minus 1; for example, a
                        // count of 3 yields suffixes 0, 1 and 2.
                        oPrc.StartInfo.Arguments = Demeanor.StringEncryptor.Decrypt("ᓜᓝᓊᓛᓝᒉ") + pSvcName + i.ToString();
                        oPrc.StartInfo.FileName = Demeanor.StringEncryptor.Decrypt("ᓗᓎᓝᒗᓎᓡᓎ");
                    }
                    oPrc.Start();
                }
                catch (Exception ex)
                {
                    Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᒵᓊᓞᓗᓌᓑᒼᓎᓛᓟᓒᓌᓎ"), ex);
                }
            }
        }

        /// <summary>
        /// Tears down in order: the plugin factories are disposed and cleared, then the Sequencer,
        /// then the watchdog is told to stop, and finally every service executable is killed.
        /// </summary>
        public void Dispose()
        {
            // Each factory is disposed before its table is cleared, so no table is left holding
            // disposed factories.
            for (int i = 0; i < PluginFactoryHashtables.Count; i++)
            {
                Dictionary<string, IFactory> factories = PluginFactoryHashtables[i];
                foreach (IFactory factory in factories.Values)
                {
                    factory.Dispose();
                }
                factories.Clear();
            }

            // The Sequencer is static, so disposing it affects every user of it in the process,
            // not just this instance.
            Sequencer.Dispose();

            // Stop background services
            bKeepServiceWatchdogsActive = false;
            // The same nine service names launched in LaunchBbServices are killed here, in a
            // different order; KillExe never kills the current process.
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒪᓌᓊᓍ")); // Application services
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒭᓀᒯ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒮᓡᓌᓎᓕ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒲᓖᓊᓐᓎ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒶᓒᓖᓎ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓠᓎᓛᒹᓘᓒᓗᓝ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓜᓝᒼᓌᓛᓒᓙᓝ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒼᓘᓕᓒᓍᓀᓘᓛᓔᓜ"));
            KillExe(Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᓀᓘᓛᓍ"));
        }

        /// <summary>
        /// Plugins load only when no other server process is found; otherwise the factory tables
        /// stay unset and Start refuses to run.
        /// </summary>
        public HydraServer()
        {
            onlyCopyOfServer = !ServerUtil.CheckExistingProcesses();
            if (onlyCopyOfServer)
            {
                clear();
                init();
            }
        }

        /// <summary>
        /// Replaces the tables with five fresh empty dictionaries, one per plugin category, in the
        /// index order the properties and init rely on.
        /// </summary>
        public void clear()
        {
            PluginFactoryHashtables = new List<Dictionary<string, IFactory>>();
            for (int i = 0; i < 5; i++)
            {
                PluginFactoryHashtables.Add(new Dictionary<string, IFactory>());
            }
        }

        /// <summary>
        /// Has two phases: it first loads factory types from the configured assemblies into the
        /// tables, then builds the Sequencer from each configured sequencer bundle by name lookup
        /// in those tables. The tables must exist, via clear, before this runs.
        /// </summary>
        public void init()
        {
            // Position in this array selects the interface a plugin class must implement for that
            // category index.
            Type[] types = new Type[]
            {
                typeof(IAcquirerFactory),
                typeof(IInterpreterFactory),
                typeof(IConverterFactory),
                typeof(INotifierFactory),
                typeof(IJobListenerFactory)
            };

            ServerConfiguration serverConfig = new ServerConfiguration();
            serverConfig.LoadDefaultConfiguration();

            Console.WriteLine(serverConfig.ToString());

            // For each category, every configured module's assembly is scanned for classes
            // implementing that category's interface.
            for (int type_index = 0; type_index < 5; type_index++)
            {
                foreach (ServerConfiguration.ModuleConfig module in serverConfig.ModuleImports.Modules(type_index))
                {
                    List<Type> list = getTypesFromAssemblyFileName(module.filename, types[type_index]);
                    foreach (Type type in list)
                    {
                        // A type is registered only if its simple name matches the configured
                        // class name. The first module registered under a given name wins and
                        // later duplicates are ignored.
                        if (type.Name == module.classname && !PluginFactoryHashtables[type_index].ContainsKey(module.name))
                        {
                            // The factory needs a public parameterless constructor; a failure to
                            // create it is not caught here and propagates out of init and the
                            // constructor.
                            PluginFactoryHashtables[type_index].Add(module.name, (IFactory)Activator.CreateInstance(type));
                        }
                    }
                }
            }
            // Every bundle writes the same timeout and archive directory into the static
            // Sequencer, so the last assignment holds the configured values.
            for (int i = 0; i < serverConfig.Sequencers.Count; i++)
            {
                Sequencer.ConversionTimeout = serverConfig.ConversionTimeout;
                Sequencer.ArchiveDirName = serverConfig.ArchiveDirectory;

                ServerConfiguration.ModuleBundle<ServerConfiguration.ModuleItem> bundle = serverConfig.Sequencers[i];

                for (int type_index = 0; type_index < 5; type_index++)
                {
                    foreach (ServerConfiguration.ModuleItem item in bundle.Modules(type_index))
                    {
                        Dictionary<string, IFactory> factories = PluginFactoryHashtables[type_index];
                        // A null name or a name absent from the table makes the indexer throw,
                        // which the catch logs before skipping the item; only a present key mapped
                        // to null reaches the logged continue inside the try.
                        try
                        {
                            if (item.name == null || factories[item.name] == null)
                            {
                                Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᒼᓎᓛᓟᓒᓌᓎᒹᓛᓘᓟᓒᓍᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᒪᓍᓍᒹᓕᓞᓐᓒᓗᒽᓘᒼᓎᓚᓞᓎᓗᓌᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᓗᓊᓖᓎᒦ") + item.name + Demeanor.StringEncryptor.Decrypt("ᒉᓝᓊᓋᓕᓎᒦ") + factories[item.name]);
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᓒᓗᓒᓝ"), ex);
                            continue;
                        }
                        bool okay;
                        // Converter factories are not asked to create an adaptor; a new instance
                        // of the registered factory's type is created, so each item gets its own
                        // configured factory instead of sharing the one in the table.
                        if (factories[item.name] is IConverterFactory)
                        {
                            IConverterFactory factory = (IConverterFactory)Activator.CreateInstance(factories[item.name].GetType());
                            okay = factory.Configure(item.self);
                            Sequencer.Add(factory);
                        }
                        else
                        {
                            // Other categories create an adaptor from the shared factory, and it
                            // is added to the Sequencer only when its configuration succeeds.
                            IConfigurable adaptor = factories[item.name].Create();
                            okay = adaptor.Configure(item.self);
                            if (okay)
                            {
                                Sequencer.Add(adaptor);
                            }
                        }
                        // A failed configuration is logged for both branches; the item has already
                        // been skipped or added by then.
                        if (!okay)
                        {
                            Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᓜᓎᓛᓟᓒᓌᓎᓙᓛᓘᓟᓒᓍᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᓊᓍᓍᓙᓕᓞᓐᓒᓗᓝᓘᓜᓎᓚᓞᓎᓗᓌᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᓗᓊᓖᓎᒦ") + item.name + Demeanor.StringEncryptor.Decrypt("ᒉᓏᓊᓒᓕᓎᓍᒉᓍᓞᓛᓒᓗᓐᒉᓌᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗ"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs at least one acquirer, interpreter and notifier in the Sequencer; converters and
        /// job listeners may be absent.
        /// </summary>
        public bool Validate()
        {
            if (Sequencer.acquirers.Count == 0 || Sequencer.interpreters.Count == 0 || Sequencer.notifiers.Count == 0)
            {
                return false;
            }
            return true;
        }
        

        #region File Ops
        /// <summary>
        /// Returns false if the file stays locked past the timeout or the delete throws. A missing
        /// file passes the lock check and File.Delete does not throw for it, so it counts as
        /// success.
        /// </summary>
        public static bool DeleteFile(string source, long timeout)
        {
            // Waits until no other handle blocks exclusive write access, so the delete is less
            // likely to fail on a file still being written.
            if (!SecureFileWrite(source, timeout))
            {
                return false;
            }
            try
            {
                File.Delete(source);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the target is writable or absent, the source is readable and the
        /// copy succeeds.
        /// </summary>
        public static bool CopyFile(string source, string target, long timeout)
        {
            // Checks the target first; a missing target passes immediately, while a missing source
            // fails in the next check.
            if (!SecureFileWrite(target, timeout))
            {
                return false;
            }

            if (!SecureFileRead(source, timeout))
            {
                return false;
            }

            try
            {
                // File.Copy is called without overwrite, so an existing target makes it throw and
                // the method returns false.
                File.Copy(source, target);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the source only after a successful copy; if the delete then fails, the copy
        /// remains at the target and the result is false.
        /// </summary>
        public static bool MoveFile(string source, string target, long timeout)
        {
            return CopyFile(source, target, timeout) && DeleteFile(source, timeout);
        }

        /// <summary>
        /// Probes whether the file can be opened for exclusive writing, retrying every 100 ms until
        /// the timeout; long.MaxValue waits indefinitely. For example, ms of 500 allows about five
        /// attempts. A file that does not exist, or disappears while waiting, counts as writable.
        /// </summary>
        public static bool SecureFileWrite(string filename, long ms)
        {
            DateTime start = DateTime.Now;
            bool opened;
            FileStream stream = null;

            if (!File.Exists(filename))
            {
                return true;
            }

            // The attributes are read once, so the read-only check in the loop uses this snapshot
            // rather than a fresh value.
            FileAttributes attr = File.GetAttributes(filename);

            // Each attempt first clears a read-only flag, ignoring failures, then tries to open
            // the file with FileShare.None, which fails while any other handle is open.
            do
            {
                if (!File.Exists(filename))
                {
                    return true;
                }

                opened = true;

                try
                {
                    if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.SetAttributes(filename, attr & ~FileAttributes.ReadOnly);
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    // The stream is used only to test access; it is closed as soon as an attempt
                    // succeeds.
                    stream = File.Open(filename, FileMode.Open, FileAccess.Write, FileShare.None);
                }
                catch (Exception)
                {
                    // Each failed open waits 100 ms before the loop condition rechecks the
                    // deadline.
                    Thread.Sleep(100);
                    opened = false;
                }
            }
            while (!opened && ((ms == long.MaxValue) || start.AddMilliseconds(ms) > DateTime.Now));

            // Once the open succeeds, the stream is closed at once, so the lock is released before
            // the caller acts on the file.
            if (opened)
            {
                stream.Flush();
                stream.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same retry scheme as SecureFileWrite but for shared reading, except that a missing file,
        /// at the start or during the wait, returns false because there is nothing to read.
        /// </summary>
        public static bool SecureFileRead(string filename, long ms)
        {
            DateTime start = DateTime.Now;
            bool opened;
            FileStream stream = null;

            if (!File.Exists(filename))
            {
                return false;
            }

            FileAttributes attr = File.GetAttributes(filename);

            do
            {
                if (!File.Exists(filename))
                {
                    return false;
                }

                opened = true;

                try
                {
                    if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.SetAttributes(filename, attr & ~FileAttributes.ReadOnly);
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    // FileShare.Read lets other readers keep the file open, so this fails only
                    // while someone holds it for writing.
                    stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch (Exception)
                {
                    Thread.Sleep(100);
                    opened = false;
                }
            }
            while (!opened && ((ms == long.MaxValue) || start.AddMilliseconds(ms) > DateTime.Now));

            if (opened)
            {
                stream.Flush();
                stream.Close();
                return true;
            }
            return false;
        }
        #endregion

        #region Process Ops
        /// <summary>
        /// Kills every process with the given name except the current one; per-process kill
        /// failures are ignored, and a failure to list processes is logged at debug level.
        /// </summary>
        public static void KillExe(string exename)
        {
            try // To kill current instances
            {
                // The current process id is excluded so that killing a name that matches this
                // server does not terminate the caller.
                int pid = Process.GetCurrentProcess().Id;
                Process[] processes = Process.GetProcessesByName(exename);
                foreach (Process p in processes)
                {
                    if (p.Id != pid)
                    {
                        Logger.SysLog.Debug(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᒴᓒᓕᓕᒮᓡᓎ"), Demeanor.StringEncryptor.Decrypt("ᒴᓒᓕᓕᓒᓗᓐᒉ") + exename);
                        try
                        {
                            p.Kill();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.SysLog.Debug(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᒴᓒᓕᓕᒮᓡᓎ"), ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns every type in the assembly that directly lists the given interface, or an empty
        /// list after logging when the file name is null, empty or not found. Load and
        /// type-reflection exceptions are not caught here.
        /// </summary>
        private static List<Type> getTypesFromAssemblyFileName(string filename, Type type)
        {
            List<Type> matches = new List<Type>();

            if (filename == null || filename.Length == 0 || !File.Exists(filename))
            {
                Logger.SysLog.Error(Demeanor.StringEncryptor.Decrypt("ᒱᓢᓍᓛᓊᒼᓎᓛᓟᓎᓛ"), Demeanor.StringEncryptor.Decrypt("ᓐᓎᓝᒽᓢᓙᓎᓜᒯᓛᓘᓖᒪᓜᓜᓎᓖᓋᓕᓢᒯᓒᓕᓎᒷᓊᓖᓎ"), Demeanor.StringEncryptor.Decrypt("ᒬᓊᓗᓗᓘᓝᒉᓏᓒᓗᓍᒉ") + filename);
            }
            else
            {
                Assembly assembly = Assembly.LoadFrom(filename);
                Type[] types = assembly.GetTypes();

                foreach (Type atype in types)
                {
                    Type[] atypeinterfaces = atype.GetInterfaces();
                    foreach (Type atypeinterface in atypeinterfaces)
                    {
                        // A type is added once per matching entry in its interface list, and
                        // interface inheritance is not considered beyond what GetInterfaces
                        // returns.
                        if (atypeinterface.Equals(type))
                        {
                            matches.Add(atype);
                        }
                    }
                }
            }
            return matches;
        }
    }
}
