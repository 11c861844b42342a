using System;
using System.Diagnostics;
using System.IO;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels
{
    /// <summary>
    /// View model for the install successful page.
    /// </summary>
    public class InstallSuccessfulViewModel : ViewModelObject
    {
        #region fields

        /// <summary>
        /// The main view model object that contains
        /// all installer properties.
        /// </summary>
        readonly MainWindowViewModel parent;

        /// <summary>
        /// Command object for Display What's New guide.
        /// </summary>
        Command displayWhatsNewGuide = null;

        /// <summary>
        /// Command object for Display What's New web page.
        /// </summary>
        Command displayWhatsNewWebPage = null;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallSuccessfulViewModel" /> class.
        /// </summary>
        /// <param name="parent">Our main view model object that is
        /// responsible for any values that Burn cannot provide.</param>
        public InstallSuccessfulViewModel(MainWindowViewModel parent)
        {
            // Supplies the install path and the log used by both commands.
            this.parent = parent;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the Display What's New command.
        /// </summary>
        public Command DisplayWhatsNewGuide
        {
            get
            {
                if (null == this.displayWhatsNewGuide)
                {
                    this.displayWhatsNewGuide = new Command(() => { this.ShowWhatsNewGuide(); }, () => { return true; });
                }

                return this.displayWhatsNewGuide;
            }

            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                if (null != this.displayWhatsNewGuide)
                {
                    throw new InvalidOperationException();
                }

                this.displayWhatsNewGuide = value;
            }
        }

        /// <summary>
        /// Gets the Display What's New webpage.
        /// </summary>
        public Command DisplayWhatsNewWebPage
        {
            get
            {
                if (null == this.displayWhatsNewWebPage)
                {
                    this.displayWhatsNewWebPage = new Command(() => { this.ShowWhatsNewWebPage(); }, () => { return true; });
                }

                return this.displayWhatsNewWebPage;
            }

            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                if (null != this.displayWhatsNewWebPage)
                {
                    throw new InvalidOperationException();
                }

                this.displayWhatsNewWebPage = value;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Go to What's New Guide PDF in the Studio directory.
        /// </summary>
        public void ShowWhatsNewGuide()
        {
            try
            {
                // Builds the path by combining the install path with "Studio" and then "What's
                // New.pdf".
                var installPath = parent.Context.InstallPath;
                installPath = Path.Combine(installPath, "Studio");
                installPath = Path.Combine(installPath, @"What's New.pdf");
                // Opens the file with its associated application; any failure, such as a missing
                // file, is only logged so the completion page stays usable.
                Process.Start(installPath);
            }
            catch (Exception e)
            {
                parent.Context.Log(e.Message);
            }

        }

        /// <summary>
        /// Go to What's New Guide url.
        /// </summary>
        public void ShowWhatsNewWebPage()
        {
            try
            {
                var url = new Uri("https://www.vendor.example/whatsnew/installed");
                // Opens the address in the default browser; failures are logged and never reach
                // the user.
                Process.Start(url.ToString());
            }
            catch (Exception e)
            {
                parent.Context.Log(e.Message);
            }
        }

        #endregion

    }
}
