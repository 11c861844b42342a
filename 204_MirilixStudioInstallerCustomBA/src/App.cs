/*
 * Defines the WPF application object; its constructor loads the App.xaml markup into this instance
 * through a relative component URI.
 */
using System;
using System.Windows;

namespace Mirilix.Studio.Installer.CustomBA
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("/Mirilix.Studio.Installer.CustomBA;component/App.xaml", UriKind.Relative));
        }
    }
}
