/*
 * Starts a program chosen by the first argument: "True" in any letter case runs Revu.exe from the
 * application's base directory with the second argument as its arguments, and any other value
 * starts the second argument as a file.
 */
using System;
using System.Diagnostics;

namespace CyvoRo
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                if (string.Equals(args[0], "True", StringComparison.OrdinalIgnoreCase))
                {
                    Process.Start(AppDomain.CurrentDomain.BaseDirectory + "Revu.exe", args[1]);
                }
                else
                {
                    new Process
                    {
                        StartInfo =
                        {
                            FileName = args[1]
                        }
                    }.Start();
                }
            }
            catch (Exception e)
            {
                // Too few arguments or a failed start end here, printing only the exception
                // message.
                Console.WriteLine($"{nameof(CyvoRo)}: {e.Message}");
            }
        }
    }
}
