/*
 * Represents a profile file in a bindable list. Its path is split into a display name and a file
 * name once, at construction. PropertyChanged is raised only when IsDefault actually changes.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace Mirilix.Windows.Deployment.Models
{
    public class ProfileItem : INotifyPropertyChanged
    {
        private bool _isDefault;

        public string FullPath { get; }
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                // The equality check keeps repeated assignments from firing notifications. During
                // construction no handler can be attached yet, so the null-conditional invoke does
                // nothing.
                if (_isDefault != value)
                {
                    _isDefault = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Name { get; }
        public string Filename { get; }

        public ProfileItem(string path, bool isDefault = false)
        {
            FullPath = path;
            Name = Path.GetFileNameWithoutExtension(path);
            Filename = Path.GetFileName(path);
            IsDefault = isDefault;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
