/*
 * Runs the script engine with the command-line arguments only when a registration check for the
 * two product codes passes, and returns the engine's result as the exit code.
 */
using System;
using Mirilix.Script;
using Mirilix.Registration;

namespace Mirilix.Redline.CLI
{
    class RedlineCLI
    {
        #region Constants

        const int PRODUCT_CODE_SCRIPT = 370;
        const int PRODUCT_CODE_SERVER = 400;

        #endregion

        #region Main Entry Point

        [STAThread()]
        static int Main(string[] pArgs)
        {
            // This value is returned when the registration check fails.
            int vRetCode = -100;

            // The engine's log is opened through the utilities factory, so the factory is made first.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);

            // The engine is made before the check so its Out writer can report a failed
            // registration.
            ScriptEngine vEngine = new ScriptEngine(pArgs);

            RegStein vSteinInst = new RegStein();

            if (vSteinInst.ShowInProcess(IntPtr.Zero, false, new int[] { PRODUCT_CODE_SCRIPT, PRODUCT_CODE_SERVER}, true))
            {
                vRetCode = vEngine.Execute();
            }
            else
            {
                vEngine.Out.WriteLine("Not Registered");
            }

            return vRetCode;
        }

        #endregion
    }
}
