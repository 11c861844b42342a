using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI.Preferences
{
    /// <summary>
    /// Interface for preference pages.
    /// </summary>
    public interface IPreferencePage
    {
        /// <summary>
        /// Gets or sets the title of the preference page.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets or sets if the user has changed a value on the preference page.
        /// </summary>
        bool Dirty { get; set; }

        /// <summary>
        /// The hosting preferences panel that owns this page.
        /// </summary>
        IPreferences Preferences { get; }

        /// <summary>
        /// Get a UserControl that manages the preference.
        /// </summary>
        UserControl GetUserControl();

        /// <summary>
        /// Perform any operation needed to setup the preference page before it is displayed.
        /// </summary>
        void OnSetup();

        /// <summary>
        /// Perform any operation needed to activate the preference page.
        /// </summary>
        void OnActivate();

        /// <summary>
        /// Perform any operation needed to show the preference page.
        /// </summary>
        void OnShow();

        /// <summary>
        /// Perform any operation needed to hide the preference page.
        /// </summary>
        void OnHide();


        /// <summary>
        /// Handler for when the user navigates away from the preference page.
        /// Perform any operations needed to restore the preferences back to the values they
        /// had when they where first loaded in before the user changed something.
        /// </summary>
        /// <returns>true to remove the preference page after cancel is clicked, false to allow the page to stay</returns>
        bool OnCancel();

        /// <summary>
        /// Handler for when the user has modified something on the preference page
        /// and decides to clicks the Ok or Apply button.
        /// Perform any operations needed to apply the changes to the preferences in
        /// the right places.
        /// </summary>
        /// <returns>true to remove the preference page after ok is clicked, false to allow the page to stay</returns>
        bool OnApply();
    }
}
