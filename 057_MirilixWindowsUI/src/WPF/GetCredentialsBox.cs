using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.UI.WPF
{
    /// <summary>
    /// Asks for a user name and password, e.g. for a proxy or a site that asks the browser to sign
    /// in. The DataContext is the NetworkCredential that takes them: OK writes the password into it
    /// and closes with true, Cancel closes with false and leaves it as it was given.
    /// </summary>
    public class GetCredentialsBox : BBWindow
    {
        private readonly PasswordBox _password;

        public GetCredentialsBox()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            TextBox userName = new TextBox { MinWidth = 220, Margin = new Thickness(0, 2, 0, 8) };
            userName.SetBinding(TextBox.TextProperty, new Binding(nameof(NetworkCredential.UserName)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            _password = new PasswordBox { MinWidth = 220, Margin = new Thickness(0, 2, 0, 12) };

            Button ok = new Button { Content = CoreLoc.Translated.StrOK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            ok.Click += OnOK;
            Button cancel = new Button { Content = CoreLoc.Translated.StrCancel, IsCancel = true, MinWidth = 75 };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = CoreLoc.Translated.StrUsernameColon });
            panel.Children.Add(userName);
            panel.Children.Add(new TextBlock { Text = CoreLoc.Translated.StrPasswordColon });
            panel.Children.Add(_password);
            panel.Children.Add(buttons);
            Content = panel;

            Loaded += (s, e) => userName.Focus();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            if (DataContext is NetworkCredential credential)
            {
                credential.Password = _password.Password;
            }
            DialogResult = true;
        }
    }
}
