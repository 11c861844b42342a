/*
 * Bindable state for a progress dialog: each property setter raises a change notification for the
 * bound view. Two public command fields let the owner attach cancel and finish handlers. Progress
 * travels in Increment and status text in Message.
 */
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application
{
    public class ProgressDialogViewModel : ViewModel.BaseViewModel
    {
        private bool _userCancelled;

        private bool _finished;

        /// <summary>
        /// Holds the current progress value, replaced on each set, never added to;
        /// ReplacePagesViewModel writes fractions into it.
        /// </summary>
        private float _increment;

        protected string _message;

        /// <summary>
        /// These are public fields, not properties, so assigning them raises no change
        /// notification.
        /// </summary>
        public RelayCommand CancelPressedProgressDialogCommand;

        public RelayCommand ProgressDialogFinishCommand;

        public bool UserCancelled
        {
            get
            {
                return _userCancelled;
            }
            set
            {
                _userCancelled = value;
                NotifyPropertyChanged("UserCancelled");
            }
        }

        public bool Finished
        {
            get
            {
                return _finished;
            }
            set
            {
                _finished = value;
                NotifyPropertyChanged("Finished");
            }
        }

        public float Increment
        {
            get
            {
                return _increment;
            }
            set
            {
                _increment = value;
                NotifyPropertyChanged("Increment");
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Going through the setters raises notifications even during construction.
        /// </summary>
        public ProgressDialogViewModel()
        {
            UserCancelled = false;
            Finished = false;
        }
    }
}
