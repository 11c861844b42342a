/*
 * Holds console text and a visibility flag for binding, and raises a property-changed notification
 * only when either value actually changes. Script output arrives through PrintLine, which appends
 * one normalized line at a time. Clear, Show and Hide are the only other ways the private setters
 * run.
 */
using Mirilix.Core.Utilities.Events;
using DradeZa.JavaScript;
using System;

namespace Mirilix.Windows.JavaScript
{
    public class JavaScriptConsoleViewModel : PropertyChangedNotifier, IJSConsoleProvider
    {
        private string _consoleText;
        private bool _consoleVisible;

        public JavaScriptConsoleViewModel()
        {
            _consoleText = string.Empty;
            _consoleVisible = false;
        }

        public bool Visible
        {
            get
            {
                return _consoleVisible;
            }
            private set
            {
                if (_consoleVisible != value)
                {
                    _consoleVisible = value;
                    NotifyPropertyChanged("Visible");
                }
            }
        }

        /// <summary>
        /// Gets the Text of the Console
        /// </summary>
        public string Text
        {
            get
            {
                return _consoleText;
            }
            private set
            {
                if (_consoleText != value)
                {
                    _consoleText = value;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        public void Clear()
        {
            Text = string.Empty;
        }

        public void Hide()
        {
            Visible = false;
        }

        public void Show()
        {
            Visible = true;
        }

        public void PrintLine(string pText)
        {
            // Line endings are normalized in two steps so mixed input ends up all CRLF:
            // "a\r\nb\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc", followed by
            // Environment.NewLine. A null pText throws.
            Text += pText.Replace("\r\n", "\n").Replace("\n", "\r\n") + Environment.NewLine;
        }
    }
}
