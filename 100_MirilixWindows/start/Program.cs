// The main program's start: sets the program's utilities factory (RevuApplication.Run reads
// UtilitiesFactory.Worker from its first line; the framework's factory, made later by Revu, keeps it)
// and hands the command line to RevuApplication.Run.
using System;

namespace Mirilix.Windows
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            return RevuApplication.Run(args);
        }
    }
}
