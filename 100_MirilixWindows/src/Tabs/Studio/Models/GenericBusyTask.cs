/*
 * Wraps a display text and an optional callback as a busy task: DefaultMessage returns the text,
 * and Task() runs the callback, or nothing when it is null.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class GenericBusyTask : AbstractBusyTask
    {
        private readonly string _defaultText;
        private readonly Action _callback;

        public GenericBusyTask(string pDefaultText, Action pCallback)
        {
            _defaultText = pDefaultText;
            _callback = pCallback;
        }

        public override string DefaultMessage => _defaultText;

        public override void Task()
        {
            _callback?.Invoke();
        }
    }
}
