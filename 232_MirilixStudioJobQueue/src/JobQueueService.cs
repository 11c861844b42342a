/*
 * Hosts a Windows service that runs two background agent threads and a set of timer schedules.
 * Main either runs the service in console mode or hands it to the service control manager. OnStart
 * resolves two queue clients from StudioContainer, starts one agent thread per client, then
 * registers twelve schedules, each publishing to the scheduled-operation queue. The clients must
 * be resolved first because both the threads and the schedules read those fields. OnStop reverses
 * this: it cancels the shared token, waits for every timer, releases both queues and joins the
 * threads. ProjectInstaller sets how the executable is installed as a service.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ServiceProcess;

using log4net;

using System.Reflection;
using System.Threading;
using Mirilix.Studio.Data;
using Mirilix.Studio.Notifications;
using System.Configuration.Install;
using System.IO;
using System.Runtime;

using Mirilix.Registration;

namespace Mirilix.Studio.JobQueue
{
    public class JobQueueService : ServiceBase
    {
        #region Private Fields

        private readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// One token source shared by both agents; cancelling it in OnStop is the signal for both
        /// threads to finish their Work loops.
        /// </summary>
        private readonly CancellationTokenSource _cancellationToken = new CancellationTokenSource();

        private IMessageQueueClient _notificationClient;
        private IMessageQueueClient _scheduledOperationClient;
        /// <summary>
        /// Static because Main sets it before any instance exists; OnStart reads it to skip the
        /// service control manager call that only works under the SCM.
        /// </summary>
        private static bool _runAsConsole;

        private Thread _operationThread;

        private Thread _notificationThread;

        private IContainer _components;

        /// <summary>
        /// Holds every Schedule created in OnStart so OnStop can dispose all of their timers
        /// together and wait for running callbacks.
        /// </summary>
        private readonly Scheduler _scheduler = new Scheduler();

        /// <summary>
        /// A single Random instance, so that successive Next calls give different start delays and
        /// spread the schedules out.
        /// </summary>
        private readonly Random _random = new Random();

        #endregion

        #region Constructor

        public JobQueueService()
        {
            // profileoptimization
            ProfileOptimization.SetProfileRoot(Settings.GetSettingsDirectoryPath());
            // Turns on multicore JIT profiling; the profile file is kept in the settings directory
            // under the decoded name, and later starts reuse it to compile methods in the
            // background.
            ProfileOptimization.StartProfile(Demeanor.StringEncryptor.Decrypt("ᒳᓘᓋᒺᓞᓎᓞᓎᒗᒹᓛᓘᓏᓒᓕᓎ"));

            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// the main entry point for the application
        /// </summary>
        /// <param name="args">
        /// Supported command line parameters:
        ///      the first argument may request running the executable directly and ignoring if it was started by SCM
        /// </param>
        public static void Main(string[] args)
        {
            // The match ignores case because of OrdinalIgnoreCase; only the first argument is
            // checked and the rest are ignored.
            if (args.Length > 0 && string.Equals(args[0].ToUpper(), Demeanor.StringEncryptor.Decrypt("ᒘᒷᒸᒼᒮᒻᒿᒲᒬᒮ"), StringComparison.OrdinalIgnoreCase))
            {
                _runAsConsole = true;

                var jobQueueService = new JobQueueService();
                // Calling OnStart directly replicates the behavior when started by SCM, but all of the messages
                // get written to the console rather than the Event Log so we can see them as they happen.
                jobQueueService.OnStart(args); 
                Console.WriteLine(Demeanor.StringEncryptor.Decrypt("ᒼᓎᓛᓟᓒᓌᓎᒉᓒᓜᒉᓛᓞᓗᓗᓒᓗᓐᒗᒉᒹᓛᓎᓜᓜᒉᓊᓗᓢᒉᓔᓎᓢᒉᓝᓘᒉᓎᓡᓒᓝᒗᒗᒗ"));
                // Blocks until a key is pressed; without it Main would return at once and the
                // background agent threads would be ended with the process.
                Console.ReadKey();
                // Runs the same shutdown sequence the service control manager would trigger.
                jobQueueService.OnStop();
            }
            else
            {
                // Services start in a directory chosen by the service control manager, so this
                // makes relative paths resolve against the executable's folder.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

                // Normal operation
                ServiceBase[] ServicesToRun = new ServiceBase[] { new JobQueueService() };
                // ServiceBase.Run blocks until the service is stopped.
                Run(ServicesToRun);
            }
        }

        protected override void OnStart(string[] args)
        {
            if (!_runAsConsole)
            {
                // 600000 ms is ten minutes of extra start-up time requested from the SCM, so a
                // slow start is not treated as hung; this call is only valid when running under
                // the SCM.
                RequestAdditionalTime(600000); // 10 minutes
            }

            // Any failure while resolving clients, starting threads or creating schedules is
            // logged and the service stops itself instead of running half-started.
            try
            {
                _scheduledOperationClient = StudioContainer.Instance.ResolveScheduledOperationClient();
                _notificationClient = StudioContainer.Instance.ResolveNotificationClient();

                _logger.Debug(Demeanor.StringEncryptor.Decrypt("ᒼᓝᓊᓛᓝᓒᓗᓐᒉᒐᒼᓌᓑᓎᓍᓞᓕᓎᓍᒉᒸᓙᓎᓛᓊᓝᓒᓘᓗᓜᒐᒉᓊᓐᓎᓗᓝ"));

                // Background threads do not keep the process alive, so shutdown does not depend on
                // the agents returning.
                _operationThread = new Thread(RunScheduledOperationAgent) { IsBackground = true, Name = Demeanor.StringEncryptor.Decrypt("ᒸᓙᓎᓛᓊᓝᓒᓘᓗ") };
                _operationThread.Start();

                _logger.Debug(Demeanor.StringEncryptor.Decrypt("ᒼᓝᓊᓛᓝᓒᓗᓐᒉᒐᒷᓘᓝᓒᓏᓒᓌᓊᓝᓒᓘᓗᓜᒐᒉᓊᓐᓎᓗᓝ"));

                _notificationThread = new Thread(RunNotificationAgent) { IsBackground = true, Name = Demeanor.StringEncryptor.Decrypt("ᒷᓘᓝᓒᓏᓒᓌᓊᓝᓒᓘᓗ") };
                _notificationThread.Start();

                _logger.Debug(Demeanor.StringEncryptor.Decrypt("ᒼᓝᓊᓛᓝᓒᓗᓐᒉᓜᓌᓑᓎᓍᓞᓕᓎᓛ"));

                // Each Schedule starts its timer in its constructor, so an operation can fire
                // before the later schedules are even created; for example, license check and
                // markup parse have zero delay.
                _scheduler.Schedule(CreateDeferredDeleteSchedule());
                _scheduler.Schedule(CreateLicenseCheckSchedule());
                _scheduler.Schedule(CreateEmailerSchedule());
                _scheduler.Schedule(CreateDailyReportSchedule());
                _scheduler.Schedule(CreateSessionChangeSchedule());
                _scheduler.Schedule(CreateProjectChangeSchedule());
                _scheduler.Schedule(CreateMarkupAlertSchedule());
                _scheduler.Schedule(CreateSessionManagerSchedule());
                _scheduler.Schedule(CreateMarkupParseSchedule());
                _scheduler.Schedule(CreateSessionExpirationSchedule());
                _scheduler.Schedule(CreatePurgeDeletedProjectSchedule());
                _scheduler.Schedule(CreatePurgeProjectItemContentSchedule());

                _logger.Info(Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒳᓘᓋᒉᒺᓞᓎᓞᓎᒉᓜᓎᓛᓟᓒᓌᓎᒉᓜᓝᓊᓛᓝᓎᓍᒗ"));
            }
            catch (Exception e)
            {
                _logger.Error(Demeanor.StringEncryptor.Decrypt("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓜᓝᓊᓛᓝᒉᒫᓕᓞᓎᓋᓎᓊᓖᒉᒳᓘᓋᒉᒺᓞᓎᓞᓎᒉᓜᓎᓛᓟᓒᓌᓎ"), e);
                Stop();
            }
        }

        /// <summary>
        /// Start delay is a random 0 to 59 seconds; the interval is read from the job-queue
        /// settings in minutes.
        /// </summary>
        private Schedule CreateDeferredDeleteSchedule()
        {
            var delay = TimeSpan.FromSeconds(_random.Next(60));
            var interval = TimeSpan.FromMinutes(GlobalSettings.JobQueueSettings.PollingIntervalMinutes);

            var o = new DeferredDeleteScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, o, delay, interval);

            return schedule;
        }

        private Schedule CreateLicenseCheckSchedule()
        {
            var operation = new LicenseCheckScheduledOperation();

            // Fires immediately, then once per hour.
            return new Schedule(_scheduledOperationClient, operation, TimeSpan.FromSeconds(0), TimeSpan.FromHours(1));
        }

        /// <summary>
        /// Creates the emailer schedule
        /// </summary>
        /// <returns><see cref="Schedule"/></returns>
        private Schedule CreateEmailerSchedule()
        {
            var seconds = GlobalSettings.EmailerSettings.PollingIntervalSeconds;
            // Values below one second fall back to 10 seconds, so a setting of 0 gives a 10 second
            // poll.
            if (seconds < 1)
            {
                seconds = 10;
            }

            // Next(60) yields 0 to 59 seconds, which staggers this first run against the other
            // schedules.
            var delay = TimeSpan.FromSeconds(_random.Next(60));
            var interval = TimeSpan.FromSeconds(seconds);

            var operation = new EmailerScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, operation, delay, interval);

            return schedule;
        }

        /// <summary>
        /// Creates the daily report schedule
        /// </summary>
        /// <returns><see cref="Schedule"/></returns>
        private Schedule CreateDailyReportSchedule()
        {
            var hour = GlobalSettings.UserNotifierSettings.Hour;
            // Any hour below 1, including 0, is replaced with 21.
            if (hour < 1)
            {
                hour = 21;
            }

            var now = DateTime.Now;
            // Aligns the first run to the top of the target hour. For example, at 14:35 with
            // target 21, CalculateDelayInHours gives 7, and subtracting 35 minutes leaves 6h25m,
            // so it fires at 21:00. Seconds are not subtracted, so the first run lands up to a
            // minute late.
            var delay = TimeSpan.FromHours(CalculateDelayInHours(now.Hour, hour));
            delay = delay.Subtract(TimeSpan.FromMinutes(now.Minute));

            // After the first aligned run it repeats every 24 hours, so it stays near the target
            // hour.
            var interval = TimeSpan.FromHours(24);

            IScheduledOperation operation = new DailyReportScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, operation, delay, interval);

            return schedule;
        }

        /// <summary>
        /// Creates the session change schedule
        /// </summary>
        /// <returns><see cref="Schedule"/></returns>
        private Schedule CreateSessionChangeSchedule()
        {
            var minutes = GlobalSettings.SessionChangeNotificationSettings.PollingIntervalMinutes;
            // A setting below 1 minute falls back to 10 minutes.
            if (minutes < 1)
            {
                minutes = 10;
            }

            var delay = TimeSpan.FromSeconds(_random.Next(60));
            var interval = TimeSpan.FromMinutes(minutes);

            var operation = new SessionChangeScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, operation, delay, interval);

            return schedule;
        }

        /// <summary>
        /// Creates the project change schedule
        /// </summary>
        /// <returns><see cref="Schedule"/></returns>
        private Schedule CreateProjectChangeSchedule()
        {
            var minutes = GlobalSettings.ProjectChangeNotificationSettings.PollingIntervalMinutes;
            // Same fallback as session change: below 1 minute becomes 10 minutes.
            if (minutes < 1)
            {
                minutes = 10;
            }

            var delay = TimeSpan.FromSeconds(_random.Next(60));
            var interval = TimeSpan.FromMinutes(minutes);

            var operation = new ProjectChangeScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, operation, delay, interval);

            return schedule;
        }

        /// <summary>
        /// Creates the markup alert schedule
        /// </summary>
        /// <returns><see cref="Schedule"/></returns>
        private Schedule CreateMarkupAlertSchedule()
        {
            var minutes = GlobalSettings.MarkupAlertNotificationSettings.PollingIntervalMinutes;
            if (minutes < 1)
            {
                minutes = 10;
            }

            // We don't want to have every one of these fire at the same time, but this operation will result in sending batches of email messages every X minutes,
            // so we want to make it so that it's completely random, within a certain time frame, between each execution.  Otherwise we'll see spikes on the hour
            // or quarter hour.
            var delay = TimeSpan.FromSeconds(_random.Next(60 * minutes));
            // The random delay spans a whole interval; with minutes = 10, Next(600) gives 0 to 599
            // seconds, so the first run can land anywhere within the first 10 minutes.
            var interval = TimeSpan.FromMinutes(minutes);

            var operation = new MarkupAlertEmailScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, operation, delay, interval);

            return schedule;
        }

        /// <summary>
        /// Creates the session manager schedule
        /// </summary>
        /// <returns><see cref="Schedule"/></returns>
        private Schedule CreateSessionManagerSchedule()
        {
            // The interval is taken directly in seconds, with no fallback for small values.
            var seconds = GlobalSettings.SessionManagerSettings.PollingIntervalSeconds;

            var delay = TimeSpan.FromSeconds(_random.Next(60));
            var interval = TimeSpan.FromSeconds(seconds);

            IScheduledOperation operation = new SessionManagerScheduledOperation();
            var schedule = new Schedule(_scheduledOperationClient, operation, delay, interval);

            return schedule;
        }

        private Schedule CreateMarkupParseSchedule()
        {
            IScheduledOperation operation = new MarkupParseScheduledOperation();
            // Fires immediately, then every minute.
            return new Schedule(_scheduledOperationClient, operation, TimeSpan.FromSeconds(0), TimeSpan.FromMinutes(1));
        }

        private Schedule CreateSessionExpirationSchedule()
        {
            // Delay is read as seconds and interval as minutes, so the two settings use different
            // units.
            var delay = GlobalSettings.SessionExpirationSettings.SchedulingDelay;
            var interval = GlobalSettings.SessionExpirationSettings.SchedulingInterval;

            IScheduledOperation operation = new SessionExpirationScheduledOperation();
            return new Schedule(_scheduledOperationClient, operation, TimeSpan.FromSeconds(delay), TimeSpan.FromMinutes(interval));
        }

        private Schedule CreatePurgeDeletedProjectSchedule()
        {
            // Same units as session expiration: delay in seconds, interval in minutes.
            var delay = GlobalSettings.PurgeProjectSettings.SchedulingDelay;
            var interval = GlobalSettings.PurgeProjectSettings.SchedulingInterval;

            IScheduledOperation operation = new PurgeDeletedProjectScheduledOperation();
            return new Schedule(_scheduledOperationClient, operation, TimeSpan.FromSeconds(delay), TimeSpan.FromMinutes(interval));
        }

        private Schedule CreatePurgeProjectItemContentSchedule()
        {
            // Uses the separate content-purge pair of settings, again as seconds for delay and
            // minutes for interval.
            var delay = GlobalSettings.PurgeProjectSettings.ContentPurgeSchedulingDelay;
            var interval = GlobalSettings.PurgeProjectSettings.ContentPurgeSchedulingInterval;

            IScheduledOperation operation = new PurgeProjectItemContentScheduledOperation();
            return new Schedule(_scheduledOperationClient, operation, TimeSpan.FromSeconds(delay), TimeSpan.FromMinutes(interval));
        }

        protected override void OnStop()
        {
            _logger.Info(Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒳᓘᓋᒉᒺᓞᓎᓞᓎᒉᓜᓎᓛᓟᓒᓌᓎᒉᓜᓝᓘᓙᓙᓒᓗᓐᒗ"));

            // Cancelling first lets both agents leave their loops while the timers are being shut
            // down.
            _cancellationToken.Cancel();

            // wait for the event timers
            _scheduler.WaitForFinish();

            // Queues are released only after WaitForFinish, so no timer callback can still be
            // publishing to them.
            StudioContainer.Instance.ReleaseNotificationQueue();
            StudioContainer.Instance.ReleaseScheduleOperationQueue();

            // wait for all the threads to exit
            if (_notificationThread != null)
            {
                // Each join waits at most 3 seconds and its result is not checked; a thread that
                // has not exited does not hold up shutdown, and it is a background thread anyway.
                _notificationThread.Join(3000);
            }
            if (_operationThread != null)
            {
                _operationThread.Join(3000);
            }

            _logger.Info(Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒳᓘᓋᒉᒺᓞᓎᓞᓎᒉᓜᓎᓛᓟᓒᓌᓎᒉᓜᓝᓘᓙᓙᓎᓍᒗ"));
        }

        /// <summary>
        /// Returns hours until the next occurrence of targetHour, always 1 to 24 for hours 0 to 23.
        /// For example, (14,21) gives 7, (22,21) gives 24-22+21=23, and (21,21) gives 24, a full
        /// day rather than 0.
        /// </summary>
        public int CalculateDelayInHours(int currentHour, int targetHour)
        {
            if (targetHour == currentHour)
            {
                return 24;
            }
            if (targetHour <= currentHour)
            {
                return 24 - currentHour + targetHour;
            }
            return targetHour - currentHour;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Sets the service name at runtime from a decoded string and creates the container that
        /// Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            _components = new Container();
            ServiceName = Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒳᓘᓋᒉᒺᓞᓎᓞᓎ");
        }

        /// <summary>
        /// Runs on _operationThread; the debug line is written only after Work returns.
        /// </summary>
        private void RunScheduledOperationAgent()
        {
            var agent = new Agent(_scheduledOperationClient, new ScheduledOperationWorker());
            agent.Work(_cancellationToken.Token);

            _logger.Debug(Demeanor.StringEncryptor.Decrypt("ᒐᒼᓌᓑᓎᓍᓞᓕᓎᓍᒉᒸᓙᓎᓛᓊᓝᓒᓘᓗᓜᒐᒉᓊᓐᓎᓗᓝᒉᓜᓝᓊᓛᓝᓎᓍ"));
        }

        /// <summary>
        /// Runs on _notificationThread, pairing the notification queue client with a
        /// NotificationWorker; as above, the log line follows Work's return.
        /// </summary>
        private void RunNotificationAgent()
        {
            var agent = new Agent(_notificationClient, new NotificationWorker());
            agent.Work(_cancellationToken.Token);

            _logger.Debug(Demeanor.StringEncryptor.Decrypt("ᒐᒷᓘᓝᓒᓏᓒᓌᓊᓝᓒᓘᓗᒐᒉᓊᓐᓎᓗᓝᒉᓜᓝᓊᓛᓝᓎᓍ"));
        }

        #endregion
    }

    /// <summary>
    /// RunInstaller(true) lets installer tools find this class in the assembly.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        #region Private Fields

        private IContainer _components;

        private ServiceInstaller _serviceInstaller;

        private ServiceProcessInstaller _serviceProcessInstaller;

        #endregion

        #region Constructor

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Installs the service to run under the LocalService account, which needs no credentials,
        /// hence the null user and password, and to start automatically at boot.
        /// </summary>
        private void InitializeComponent()
        {
            _serviceInstaller = new ServiceInstaller();
            _serviceProcessInstaller = new ServiceProcessInstaller
            {
                Account = ServiceAccount.LocalService,
                Password = null,
                Username = null
            };

            _serviceInstaller.Description = Demeanor.StringEncryptor.Decrypt("ᒽᓑᓒᓜᒉᓜᓎᓛᓟᓒᓌᓎᒉᓖᓊᓗᓊᓐᓎᓜᒉᓛᓞᓗᓗᓒᓗᓐᒉᓚᓞᓎᓞᓎᓍᒉᓓᓘᓋᓜᒉᓛᓎᓚᓞᓒᓛᓎᓍᒉᓏᓘᓛᒉᓖᓊᓒᓗᓝᓎᓗᓊᓗᓌᓎᒗ");
            _serviceInstaller.DisplayName = Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒳᓘᓋᒉᒺᓞᓎᓞᓎ");
            _serviceInstaller.ServiceName = Demeanor.StringEncryptor.Decrypt("ᒫᒫᒼᓝᓞᓍᓒᓘᒳᓘᓋᒺᓞᓎᓞᓎᒼᓟᓌ");
            _serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.AddRange(new Installer[] { _serviceInstaller, _serviceProcessInstaller });
        }

        #endregion
    }
}
