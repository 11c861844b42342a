using Mirilix.Core.Utilities;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// Queues the rebuild of a document whose forms or content a script changed: on the main
        /// thread the document is rebuilt, its views refreshed and the rebuild listeners told,
        /// pText naming what they reload.
        /// </summary>
        public void createFormMenu(DradeZa.Document pDocument, string pText)
        {
            IMainThreadInvoker te = GetInvoker();
            te.BeginInvoke(() => DoDocumentRebuild(pDocument, pText));
        }

        /// <summary>
        /// Queues the rebuild of a document, as createFormMenu does.
        /// </summary>
        public void RaiseRebuildDocEvent(DradeZa.Document pDocument, string pText)
        {
            createFormMenu(pDocument, pText);
        }
    }
}
