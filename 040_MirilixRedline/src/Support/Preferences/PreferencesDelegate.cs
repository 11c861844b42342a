using System.Collections.Generic;

namespace Mirilix.Redline.Support.Preferences
{
    /// <summary>
    /// Preferences Loaded Event Handler
    /// </summary>
    /// <param name="sender">Event Source</param>
    /// <param name="e">Preferences Loaded Dictionary</param>
    public delegate void PreferencesLoadedEventHandler(object sender, PreferencesDictionaryEventArgs e);

    /// <summary>
    /// Preferences Re-Sycned Event Handler
    /// </summary>
    /// <param name="sender">Event Source</param>
    /// <param name="e">Preferences Loaded Dictionary</param>
    public delegate void PreferencesResyncEventHandler(object sender, PreferencesDictionaryEventArgs e);

}
