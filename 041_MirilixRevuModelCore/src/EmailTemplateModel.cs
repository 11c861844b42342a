using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities.Events;

namespace Mirilix.Revu.Model.Core
{
    /// <summary>
    /// An e-mail template: its name, the to/cc/bcc address lists as text, the subject and the
    /// message. IsChanged compares the values with those last accepted; RejectChanges puts the
    /// accepted values back.
    /// </summary>
    public class EmailTemplateModel : PropertyChangedNotifier, IRevertibleChangeTracking
    {
        private string _name;
        private string _toEmail;
        private string _ccEmail;
        private string _bccEmail;
        private string _subject;
        private string _message;

        private string[] _accepted = new string[6];

        public string Name
        {
            get { return _name; }
            set { Set(ref _name, value); }
        }

        public string ToEmail
        {
            get { return _toEmail; }
            set { Set(ref _toEmail, value); }
        }

        public string CCEmail
        {
            get { return _ccEmail; }
            set { Set(ref _ccEmail, value); }
        }

        public string BCCEmail
        {
            get { return _bccEmail; }
            set { Set(ref _bccEmail, value); }
        }

        public string Subject
        {
            get { return _subject; }
            set { Set(ref _subject, value); }
        }

        public string Message
        {
            get { return _message; }
            set { Set(ref _message, value); }
        }

        public bool IsChanged
        {
            get
            {
                string[] current = Values();
                for (int i = 0; i < current.Length; i++)
                {
                    if (current[i] != _accepted[i])
                        return true;
                }
                return false;
            }
        }

        public void AcceptChanges()
        {
            _accepted = Values();
            NotifyPropertyChanged(nameof(IsChanged));
        }

        public void RejectChanges()
        {
            Name = _accepted[0];
            ToEmail = _accepted[1];
            CCEmail = _accepted[2];
            BCCEmail = _accepted[3];
            Subject = _accepted[4];
            Message = _accepted[5];
        }

        private string[] Values()
        {
            return new[] { _name, _toEmail, _ccEmail, _bccEmail, _subject, _message };
        }

        private void Set(ref string pField, string pValue, [CallerMemberName] string pPropertyName = null)
        {
            if (pField == pValue)
                return;

            pField = pValue;
            NotifyPropertyChanged(pPropertyName);
            NotifyPropertyChanged(nameof(IsChanged));
        }
    }
}
