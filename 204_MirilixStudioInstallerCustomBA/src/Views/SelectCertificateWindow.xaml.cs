using System.Windows;
using Mirilix.Studio.Installer.CustomBA.ViewModels;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    /// <summary>
    /// Certificate picker that MainWindowView.ShowSelectCertificateWindow shows modally; the view
    /// model closes it through ICloseableWindow.
    /// </summary>
    public partial class SelectCertificateWindow : Window, ICloseableWindow
    {
        public SelectCertificateWindow(SelectCertificateViewModel viewmodel)
        {
            InitializeComponent();
            this.DataContext = viewmodel;
        }

        public void CloseWindow()
        {
            this.Close();
        }
    }
}
