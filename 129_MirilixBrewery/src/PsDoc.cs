// Written for the build: PsDoc stands nowhere in the tree. The brewery's files call only its
// static Log here; the other members that other parts call (constructors, DoShowSaveAs,
// ShowSaveAsEx, InitializeDocInfo, ClearPostProcessData, GetUtils, PageOffset, ...) are not written.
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
