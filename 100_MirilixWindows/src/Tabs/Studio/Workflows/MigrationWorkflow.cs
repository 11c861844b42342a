/*
 * Migrates a local cache to a destination. It checks whether an upgrade is needed, lets the user
 * choose which projects to migrate, then runs the migration behind a progress dialog. The
 * constructor takes five destination providers, and the investigator is built from them unless a
 * substitute is assigned first. Execute chains the steps, and each step comes from a virtual
 * factory or dialog method that a subclass can replace. Both dialogs run on the application's UI
 * thread.
 */
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Migration;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;
using System;
using System.Windows.Forms;
using IDataService = Mirilix.Studio.Client.StudioServiceReference.IDataService;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using Migrator = Mirilix.Studio.Client.Cache.Migration.Migrator;

    internal class MigrationWorkflow : IWorkflow
    {
        /// <summary>
        /// These five providers are fixed at construction and used to build the investigator, data
        /// service and options model.
        /// </summary>
        private readonly IUserCodeProvider destinationUserCode;
        private readonly IHostnameProvider destinationHostname;
        private readonly IUserAgentProvider destinationUserAgent;
        private readonly ICredentialsProvider destinationCredentials;
        private readonly IPendingChangesCacheService destinationPendingChanges;

        /// <summary>
        /// Set once, or created lazily from the destination providers. See Investigator.
        /// </summary>
        private ICacheUpgradeInvestigator migrationInvestigator;


        /// <summary>
        /// Each argument is checked in order, and the first null one throws ArgumentNullException
        /// naming that parameter.
        /// </summary>
        public MigrationWorkflow(IUserCodeProvider pDestinationUserCode,
                                 IHostnameProvider pDestinationHostname,
                                 IUserAgentProvider pDestinationUserAgent,
                                 ICredentialsProvider pDestinationCredentials,
                                 IPendingChangesCacheService pDestinationPendingChanges)
        {
            if (pDestinationUserCode == null)
            {
                throw new ArgumentNullException("pDestinationUserCode");
            }

            if (pDestinationHostname == null)
            {
                throw new ArgumentNullException("pDestinationHostname");
            }

            if (pDestinationUserAgent == null)
            {
                throw new ArgumentNullException("pDestinationUserAgent");
            }

            if (pDestinationCredentials == null)
            {
                throw new ArgumentNullException("pDestinationCredentials");
            }

            if (pDestinationPendingChanges == null)
            {
                throw new ArgumentNullException("pDestinationPendingChanges");
            }

            destinationUserCode = pDestinationUserCode;
            destinationHostname = pDestinationHostname;
            destinationUserAgent = pDestinationUserAgent;
            destinationCredentials = pDestinationCredentials;
            destinationPendingChanges = pDestinationPendingChanges;
        }


        /// <summary>
        /// A non-null value can be assigned once, and only before the first read. Reading first
        /// builds the default investigator, after which any set throws.
        /// </summary>
        public ICacheUpgradeInvestigator Investigator
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                if (migrationInvestigator != null)
                {
                    throw new InvalidOperationException();
                }

                migrationInvestigator = value;
            }

            get
            {
                if (migrationInvestigator == null)
                {
                    migrationInvestigator = new Revu12CacheUpgradeInvestigator(destinationCredentials,
                        destinationHostname, destinationUserCode, destinationPendingChanges);
                }

                return migrationInvestigator;
            }
        }


        public void Execute()
        {
            // A null config means no upgrade is needed, and Execute returns without creating
            // services or showing dialogs.
            var config = Investigator.UpgradeCheck();
            if (config == null)
            {
                return;
            }

            // The same data service is shared by the migrator and the options model, so both reach
            // the same hostname.
            var refactorDataService = CreateDataService();
            var migrator = CreateMigrator(config, refactorDataService);

            var optionsModel = CreateMigrationOptionsModel(refactorDataService, migrator);
            {
                var dialogResult = ShowMigrationOptionsDialog(optionsModel);
                // Cancel, Skip and any other non-OK close all end here with
                // OperationCanceledException, so the caller must handle cancellation.
                if (dialogResult != DialogResult.OK)
                {
                    throw new OperationCanceledException();
                }
            }
            
            // This runs only after the user has confirmed the options, so the error is shown after
            // selection and before any migration.
            if (config.InvalidUserCodeCheck())
            {
                throw new InvalidOperationException(Resources.ErrStrUnableToMigrateData);
            }

            // The progress model is built from the items scheduled when the options dialog closed.
            var migrationModel = CreateMigrationModel(migrator, optionsModel);
            {
                // The progress dialog's result is not inspected, and Execute returns normally once
                // it closes.
                ShowMigrationProgressDialog(migrationModel);
            }
        }


        public virtual IMigrationOptionsModel CreateMigrationOptionsModel(IDataService dataService,
                                                                          IMigrator migrator)
        {
            return new MigrationOptionsModel(dataService, destinationCredentials, migrator);
        }

        public virtual IDataService CreateDataService()
        {
            var serviceFactory = new DefaultStudioServiceFactory();

            // The migrator tag is appended to the destination's agent string. For example,
            // "Agent/1" becomes "Agent/1 Mirilix-StudioCacheMigrator/3.0".
            var userAgent = destinationUserAgent.GetUserAgent() + " Mirilix-StudioCacheMigrator/3.0";
            return serviceFactory.CreateDataService(destinationHostname.DisplayHostname, userAgent);
        }

        public virtual IMigrator CreateMigrator(CacheUpgradeConfig config, IDataService dataService)
        {
            // The copier and the migrator both receive the same config from UpgradeCheck.
            var copier = new CacheCopier(config);
            return new Migrator(config, dataService, copier);
        }

        public virtual AbstractLoggableTask CreateMigrationModel(IMigrator migrator,
                                                                 IMigrationOptionsModel options)
        {
            // The scheduled items are read once here. Later changes to the options model do not
            // reach the migration.
            return new MigrationModel(migrator, options.GetAllScheduledItems());
        }


        public virtual DialogResult ShowMigrationOptionsDialog(IMigrationOptionsModel model)
        {
            // If called off the UI thread, this re-runs itself synchronously through the invoker
            // and returns the dialog result to the calling thread.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                return (DialogResult)Revu.Application.GetInvoker().Invoke(
                    new Func<IMigrationOptionsModel, DialogResult>(ShowMigrationOptionsDialog), model);
            }

            // The view is disposed once its modal loop ends, and the result was already captured
            // by then.
            using (var view = new MigrationOptionsView(model))
            {
                return view.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
            }
        }

        public virtual DialogResult ShowMigrationProgressDialog(AbstractLoggableTask model)
        {
            // Uses the same UI-thread marshalling as ShowMigrationOptionsDialog, so the caller
            // blocks until the progress dialog closes.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                return (DialogResult)Revu.Application.GetInvoker().Invoke(
                    new Func<AbstractLoggableTask, DialogResult>(ShowMigrationProgressDialog), model);
            }

            using (var view = new LoggableTaskView(model))
            {
                return view.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
            }
        }
    }
}
