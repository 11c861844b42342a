using System;
using Mirilix.Script;
using Mirilix.Windows.Script.Commands;
using Mirilix.Core.Utilities;
using DradeZa.Dependencies;


namespace Mirilix.Forms.CLI
{
	class RedlineCLI
    {
        /// <summary>
        /// Single-threaded apartment entry point; the engine and PDF setup run on this thread,
        /// presumably for COM-based components.
        /// </summary>
        [STAThread]
        static int Main( string[] pArgs )
        {
            int nResult = -100;
            string sWarning = string.Empty;

            // The alternate folder is read for the brand's product year, which the utilities factory holds.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);

            // Runs before any PDF or script setup so later library loads use the alternate folder.
            sWarning = Win32Util.SetAlternateSystem32DllFolder();
			WinPDFFactoryBase.Create(true);

            // Register our C# script commands for use in the scripting engine.
            ScriptCommandRegistration.RegisterScriptCommands();

            ScriptEngine se = new ScriptEngine( pArgs );

			// If there was a warning about the SetDllDirectory failing, log it in the output.
			if ( !string.IsNullOrEmpty( sWarning ) )
            {
                se.Out.WriteLine( sWarning );
            }

            nResult = se.Execute();

            // Shutdown runs after Execute, so its result code is returned unchanged.
            ScriptEngine.Shutdown();

            return nResult;
        }
    }
}
