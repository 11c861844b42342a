using System;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    /// <summary>
    /// This class uses a given default message and callback to perform a task while
    /// disabling the UI.  this is best for small tasks that don't need any additional
    /// message or cancellation processing.
    /// </summary>
    public class GenericBusyTask : AbstractBusyTask
    {
        private readonly string _mDefaultText;
        private readonly Action _mCallback;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="pDefaultText">The default message.</param>
        /// <param name="pCallback">The callback to run.</param>
        public GenericBusyTask(string pDefaultText, Action pCallback)
            : base()
        {
            _mDefaultText = pDefaultText;
            _mCallback = pCallback;
        }

        /// <summary>
        /// Used to get the default message.
        /// </summary>
        public override string DefaultMessage
        {
            get { return _mDefaultText; }
        }
        /// <summary>
        /// The task execution.
        /// </summary>
        public override void Task()
        {
            if (_mCallback != null)
                _mCallback();
        }
    }
}
