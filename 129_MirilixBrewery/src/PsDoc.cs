// PsDoc's static Log, which the brewery's files call.
using Mirilix.Core.Logger;

namespace Mirilix.Brewery
{
    public partial class PsDoc
    {
        /// <summary>
        /// The brewery's shared log, as the distillery documents keep theirs (ADistilleryDoc.Log).
        /// </summary>
        private static readonly ILogger _log = new DiskLogger();

        internal static ILogger Log
        {
            get { return _log; }
        }
    }
}
