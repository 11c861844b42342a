/*
 * Describes one external process launch: executable, argument template and start options, plus an
 * Error text that, when set, means the command must not be run.
 */
using System.Diagnostics;

namespace Mirilix.Converters
{
    public class ConvertCommand
    {
        public string                    ExeName         { get; set; }
        public string                    Arguments       { get; set; }
        public bool                      UseShellExecute { get; set; }
        public ProcessWindowStyle        WindowStyle     { get; set; } = ProcessWindowStyle.Minimized;
        public bool                      CreateNoWindow  { get; set; }
        public string                    Error           { get; set; }
    }
}
