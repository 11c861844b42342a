// The main program's start: hands the command line to RevuApplication.Run.
using System;

namespace Mirilix.Windows
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            return RevuApplication.Run(args);
        }
    }
}
