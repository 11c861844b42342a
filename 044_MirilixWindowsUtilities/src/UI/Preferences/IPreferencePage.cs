using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI.Preferences
{
    /// <summary>
    /// Defines behavior for a preference page. All preference pages will take place on a single set of preferences
    /// defined in IPreference.
    /// The methods OnCancel and OnApply should act on the preferences object in IPreferences. For example allow the user
    /// to browse the preferences and pick up where he left off.
    /// </summary>
    public interface IPreferencePage
    {
	   #region Properties

        /// <summary>
		/// The string that will be shown on the preference page's link in the left
		/// </summary>
		string Title { get; set; }

        /// <summary>
        /// Is true when changes are waiting to be applied on the preferences object.
        /// </summary>
        bool Dirty { get; set; }

	    /// <summary>
	    /// Reference to the preferences object.
	    /// </summary>
	    IPreferences Preferences { get; }

        #endregion	   


        #region Methods

        /// <summary>
        /// Creates and returns the user control. This will be added to the Preferences form.
        /// </summary>
        UserControl GetUserControl();

        /// <summary>
        /// Called after all the preference pages have been created. Other preference pages should not be called
        /// They can initialize stuff before the preference form shows.
        /// </summary>
        void OnSetup();

        /// <summary>
        /// Called after the preference form has show, after the ok, cancel or apply button
        /// has been pressed, activation of different pages 
        /// </summary>
        void OnActivate();
      
        /// <summary>
        /// Called when control is shown, note that it doesn't mean the page is active/selected
        /// </summary>
        void OnShow();

        /// <summary>
        /// Called when control is hidden, note that it doesn't mean the page is deactivated 
        /// </summary>
        void OnHide();

        /// <summary>
        /// Called by the Preferences form when the Cancel button is pressed.
        /// Set the canceling policy. For example /reset user preferences. /undo changes etc
        /// Other preference pages should not be called
        /// </summary>
        bool OnCancel();

        /// <summary>
        /// Called by the Preferences form when the Ok or Apply button is clicked.
        /// </summary>
        bool OnApply();

	    #endregion
    }
}
