using Mirilix.Windows.DMS;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    /// <summary>
    /// A row of the session documents panel for a document whose upload to the session has not
    /// finished; it shows the name the upload was given and opens nothing.
    /// </summary>
    public class StudioProjectPendingDocumentItem : SessionDocumentItem
    {
        private readonly string _name;

        public StudioProjectPendingDocumentItem(string pName, IWinDMSManager dmsManager)
            : base(dmsManager)
        {
            _name = pName;
        }

        public override string Name => _name;

        public override bool IsPending => true;
    }
}
