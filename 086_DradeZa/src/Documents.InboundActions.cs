using System;

namespace DradeZa
{
    /// <summary>
    /// What a document asks the program to reach outside itself.
    /// </summary>
    public enum InboundAction
    {
        /// <summary>A resource the document names (a file or page it links to).</summary>
        Resource,
        /// <summary>A launch the user asked for (a link or button clicked).</summary>
        LaunchSafe,
        /// <summary>A launch the document asks for by itself (its open action).</summary>
        LaunchUnsafe,
    }

    /// <summary>
    /// An action of a document that reaches outside it, handed to the program before it runs.
    /// A handler refuses it by setting Cancel.
    /// </summary>
    public class InboundActionEventArgs : EventArgs
    {
        public InboundActionEventArgs(InboundAction pAction, Document pDocument, string pTarget)
        {
            Action = pAction;
            Document = pDocument;
            Target = pTarget;
        }

        public InboundAction Action { get; }

        /// <summary>The document the action comes from; null when the caller does not know it.</summary>
        public Document Document { get; }

        /// <summary>The path or address the action reaches.</summary>
        public string Target { get; }

        public bool Cancel { get; set; }
    }

    public partial class Documents
    {
        /// <summary>Raised when an action of a document starts work the program shows as busy.</summary>
        public event Handler OnActionStarted;

        /// <summary>Raised when that work ends.</summary>
        public event Handler OnActionEnded;

        /// <summary>Raised before an action reaches outside its document; handlers may cancel it.</summary>
        public event Action<InboundActionEventArgs> OnInboundAction;

        public void DoActionStarted()
        {
            OnActionStarted?.Invoke();
        }

        public void DoActionEnded()
        {
            OnActionEnded?.Invoke();
        }

        /// <summary>
        /// Asks the handlers whether the action may run; true when none cancelled it. With no
        /// handler, a launch the document asks for by itself goes through the open action warning.
        /// </summary>
        public bool DoInboundAction(InboundActionEventArgs pArgs)
        {
            var oHandler = OnInboundAction;
            if (oHandler == null)
            {
                return pArgs.Action != InboundAction.LaunchUnsafe || DoOpenActionWarning(pArgs.Target);
            }
            oHandler(pArgs);
            return !pArgs.Cancel;
        }
    }
}
