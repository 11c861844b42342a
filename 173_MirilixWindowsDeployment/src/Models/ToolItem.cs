/*
 * Represents a tool file offered for import. It derives the name, file name and extension from its
 * path and chooses a localized type label from the extension. ShouldImport raises PropertyChanged
 * only when its value changes, so bound views update only on real toggles.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Mirilix.Windows.Deployment.Localization.Properties;

namespace Mirilix.Windows.Deployment.Models
{
    public class ToolItem : INotifyPropertyChanged
    {
        private bool _shouldImport;

        public string FullPath { get; }
        public bool ShouldImport
        {
            get { return _shouldImport; }
            set
            {
                if (_shouldImport != value)
                {
                    _shouldImport = value;
                    OnPropertyChanged();
                }
            }
        }
        public string Name { get; }
        public string Filename { get; }
        public string Type { get; }
        public string Ext { get; set; }

        public ToolItem(string path)
        {
            FullPath = path;
            Name = Path.GetFileNameWithoutExtension(path);
            Filename = Path.GetFileName(path);
            Ext = Path.GetExtension(path);

            // The switch compares the extension exactly, including case, so .BTX or any other
            // extension leaves Type null. Ext has a public setter, but Type is computed only here,
            // so changing Ext later does not update Type.
            switch (Ext)
            {
                case ".btx":
                    Type = Resources.StrToolSet;
                    break;
                case ".bhx":
                    Type = Resources.StrHatchPattern;
                    break;
                case ".blx":
                    Type = Resources.StrLineStyle;
                    break;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
