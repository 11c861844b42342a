using System;

namespace Mirilix.Admin.Install
{
    class MainApplication
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            AssemblyResolver.Connect();
            // This is kept in a separate method so its dependencies load only after the resolver
            // is hooked.
            DoMain(args);
        }

        private static void DoMain(string[] args)
        {
            // the build's UtilitiesFactory has no worker until a start sets one (AdminManager.StaticInit reads its logger and brand)
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            ProgramAdminInstall.DoMain(args);
        }
    }
}
