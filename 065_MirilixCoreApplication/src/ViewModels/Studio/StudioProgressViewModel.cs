using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The progress dialog of a studio transfer or task: its title, the messages added as the work
    /// goes, a progress from 0 to <see cref="MaxProgress"/> (a fraction of the work done), and the
    /// cancellation the dialog's Cancel button requests.
    /// </summary>
    public class StudioProgressViewModel : AStudioBaseViewModel
    {
        private readonly object _messagesLock = new object();
        private readonly List<string> _messages = new List<string>();

        private string _title;
        private float _progress;
        private bool _finished;

        public StudioProgressViewModel(StudioViewModel pViewModel) : base(pViewModel)
        {
            CancellationTokenSource = new CancellationTokenSource();
            CancellationEnabled = true;
        }

        /// <summary>
        /// The progress of a transfer that its caller cancels through the given wrapper: the
        /// dialog's Cancel and the wrapper's request cancel the same source.
        /// </summary>
        public StudioProgressViewModel(StudioViewModel pViewModel, CancelTokenWrapper pCancelWrapper) : base(pViewModel)
        {
            CancellationTokenSource = pCancelWrapper.CancellationTokenSource;
            CancellationEnabled = true;
        }

        public static string GetDownloadTitle(string pFileName)
        {
            return string.Format(CoreLoc.Translated.StrDownloadingDot3X, pFileName);
        }

        public CancellationTokenSource CancellationTokenSource { get; }

        public float MaxProgress => 1f;

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    NotifyPropertyChanged(nameof(Title));
                }
            }
        }

        public float Progress
        {
            get { return _progress; }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    NotifyPropertyChanged(nameof(Progress));
                }
            }
        }

        /// <summary>
        /// Set when the work is over; a dialog with <see cref="CloseOnFinish"/> closes then.
        /// </summary>
        public bool Finished
        {
            get { return _finished; }
            set
            {
                if (_finished != value)
                {
                    _finished = value;
                    NotifyPropertyChanged(nameof(Finished));
                }
            }
        }

        public bool CloseOnFinish { get; set; }

        public bool DontShowProgressBar { get; set; }

        public bool HideDialog { get; set; }

        public bool HideOKCancel { get; set; }

        public bool CancellationEnabled { get; set; }

        public IReadOnlyList<string> Messages
        {
            get
            {
                lock (_messagesLock)
                {
                    return _messages.ToArray();
                }
            }
        }

        public void Message(string pMessage)
        {
            lock (_messagesLock)
            {
                _messages.Add(pMessage);
            }
            NotifyPropertyChanged(nameof(Messages));
        }

        public void SetMessages(IEnumerable<string> pMessages)
        {
            lock (_messagesLock)
            {
                _messages.Clear();
                _messages.AddRange(pMessages);
            }
            NotifyPropertyChanged(nameof(Messages));
        }
    }
}
