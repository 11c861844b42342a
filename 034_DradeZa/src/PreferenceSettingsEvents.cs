using System;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace DradeZa
{


    /// <summary>
    /// Event that we fire when checking closing
    /// </summary>
    public class EventArgsCheckClosing : EventArgs
    {
        public bool Cancel = false;
    }

    /// <summary>
    /// Describes the additional settings sent with a CloseDocument event. The first and generally
    /// only additional set is to send the document to close, but will grow with time
    /// </summary>
	public class DocumentCloseEventArgs : EventArgs
	{
		/// <summary>
		/// The document to close, if it is known and present when the event is raised
		/// </summary>
		public Document Document { get; set; }
        public bool FromError { get; set; }
		public bool BypassCancelEvent { get; set; }
	}
}
