/*
 * Supplies the failed page with the installer's recorded errors and a command to save the logs.
 * LastError and LastErrorVisibility each read the parent's Context.GetErrors() on first access and
 * cache what they compute, so later reads do not see errors added afterwards. ExtractLogs asks the
 * parent's dialog service for a destination, has the context write the logs there and reports any
 * exception back through the dialog service. The parent must have its Context and DialogService
 * available before these members are read or invoked.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    /// <summary>
    /// View model for the failed page.
    /// </summary>
    public class FailedViewModel : ViewModelObject
    {
        #region fields

        /// <summary>
        /// The main view model object that contains
        /// all installer properties.
        /// </summary>
        readonly MainWindowViewModel parent;

        /// <summary>
        /// Backing command for the extract logs button.
        /// </summary>
        Command extractLogs;

        /// <summary>
        /// Null means the text has not been built yet; an empty string is cached when no errors
        /// exist.
        /// </summary>
        string lastError;

        /// <summary>
        /// Without a value until first read or set, so the getter knows to compute it.
        /// </summary>
        Visibility? lastErrorVisibility;

        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FailedViewModel" /> class.
        /// </summary>
        /// <param name="parent">Our main view model object that is
        /// responsible for any values that Burn cannot provide.</param>
        public FailedViewModel(MainWindowViewModel parent)
        {
            this.parent = parent;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the command for extracting all the installation and
        /// uninstallation logs to a .zip file.
        /// </summary>
        public Command ExtractLogs
        {
            get
            {
                if (null == this.extractLogs)
                {
                    // The command can always execute; whether anything happens depends on the user
                    // picking a destination.
                    this.extractLogs = new Command(() => { this.InvokeExtractLogs(); }, () => { return true; });
                }

                return this.extractLogs;
            }

            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                if (null != this.extractLogs)
                {
                    throw new InvalidOperationException();
                }

                this.extractLogs = value;
            }
        }
        #endregion
        #region methods
        private void InvokeExtractLogs()
        {
            string logExtractionPath;
            // When no path is returned, for example because the user cancels, nothing is extracted
            // and no message is shown.
            if (this.parent.DialogService.TryGetLogExtractionPath(out logExtractionPath))
            {
                try
                {
                    this.parent.Context.ExtractLogsTo(logExtractionPath);
                }
                catch (Exception e)
                {
                    // Any failure while writing the logs is reported with the exception's message
                    // rather than propagated out of the command.
                    this.parent.DialogService.ShowLogExtractionFailed(e.Message);
                }
            }
        }

        public string LastError
        {
            get
            {
                // Builds the text on first read. Because an empty result is not null, an
                // error-free run is not rebuilt on later reads.
                if (this.lastError == null)
                {
                    lastError = GetLastError();
                }

                return this.lastError;
            }

            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                // Setting is allowed only before the getter has cached a value; afterwards it
                // throws.
                if (null != this.lastError)
                {
                    throw new InvalidOperationException();
                }

                this.lastError = value;
            }
        }

        string GetLastError()
        {
            var errors = this.parent.Context.GetErrors();

            StringBuilder sb = new StringBuilder();
            foreach (var error in errors)
            {
                // Each key is written as eight uppercase hex digits, so a key of 1603 gives the
                // line "0x00000643 - " followed by its message.
                var errorCode = String.Format("0x{0}", error.Key.ToString("X8"));
                sb.AppendFormat("{0} - {1}", errorCode, error.Value);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        public Visibility LastErrorVisibility
        {
            get
            {
                if (!this.lastErrorVisibility.HasValue)
                {
                    // Queries the errors separately from LastError, so the two cached values come
                    // from two calls to GetErrors.
                    var errors = this.parent.Context.GetErrors();
                    if (errors.Any())
                    {
                        // With at least one error the error text is shown; with none it is
                        // collapsed.
                        lastErrorVisibility = Visibility.Visible;
                    }
                    else
                    {
                        lastErrorVisibility = Visibility.Collapsed;
                    }
                }

                return (Visibility)this.lastErrorVisibility;
            }

            set
            {
                // Throws once a value exists, whether it came from an earlier set or from the
                // getter computing it.
                if (this.lastErrorVisibility.HasValue)
                {
                    throw new InvalidOperationException();
                }

                lastErrorVisibility = value;
            }
        }
        #endregion

    }
}
