using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Preferences;

namespace Mirilix.Studio.Administration.ControlPanel
{
    /// <summary>
    ///     This interface defines multiple hook points that allows eminent IStudioPreferencePages classes
    ///     to be integrated into the Studio Control Panel pages
    /// </summary>
    public interface IPreferencePageEx : IPreferencePage
    {
        /// <summary>
        ///     Gets the title of this plug-in in the control panel's preference page's tree.
        /// </summary>
        /// <value>The title of the preference page.</value>
        string Title { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is dirty, meaning that the
        ///     user has made changes to preferences on this instance.
        /// </summary>
        /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
        bool Dirty { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance requires application restart.
        /// </summary>
        /// <value>
        ///     <c>true</c> if [requires restart]; otherwise, <c>false</c>.
        /// </value>
        bool RequiresRestart { get; }

        /// <summary>
        ///     Gets a value indicating whether this instance requires job queue restart.
        /// </summary>
        /// <value>
        ///     <c>true</c> if [requires restart]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        ///     Some settings require the job queue service to restart to correctly load (or unload)
        ///     new processors.
        /// </remarks>
        bool RequiresJobQueueRestart { get; }

        /// <summary>
        ///     Gets the preferences object - You'll want to consider making this
        ///     from the assembly in a static property or map preferences otherwise you
        ///     risk a new preferences object being generated each time. This would
        ///     defeat the purpose.
        /// </summary>
        /// <value>The preferences.</value>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
        IPreferences Preferences { get; }

        /// <summary>
        ///     Gets the user control contained within this preferences setup. Every
        ///     Preferences page needs it's own singleton usercontrol. You can use
        ///     reflection if your control exists in the same assembly to create a new object
        ///     instance using <see cref="Assembly.CreateInstance(string)" />
        /// </summary>
        /// <returns>A new instance of the user control responsible for this preference pages GUI</returns>
        /// <remarks>
        ///     You may create a user control where all of your controls values are bound to
        ///     the settings object in the <see cref="Preferences" />. Simply assigning these values and
        ///     saving the GUI is sufficient for creating and saving the backing settings. Your backing
        ///     XML file will be targeted by the root element typename for this plugin.
        /// </remarks>
        /// <example cref="Mirilix.Studio.Plugins.ExamplePlugin, Mirilix.Studio.Management" />
        UserControl GetUserControl();

        /// <summary>
        ///     Called when [setup]. This is when you need to setup any of your interface
        ///     artifacts that need to be initialized after creation but before the explorer
        ///     begins calling the other interface methods
        /// </summary>
        void OnSetup();

        /// <summary>
        ///     Called is this interface is supposedly active (you don't know the status for certain).
        ///     Legacy method, not used.
        /// </summary>
        void OnActivate();

        /// <summary>
        ///     Called is the preference page is being shown
        /// </summary>
        void OnShow();

        /// <summary>
        ///     Called if the preference page is being hidden
        /// </summary>
        void OnHide();

        /// <summary>
        ///     Called when the user cancels their preference page selections
        /// </summary>
        /// <returns>
        ///     not in use
        /// </returns>
        bool OnCancel();

        /// <summary>
        ///     Called when the user applies changes
        /// </summary>
        /// <returns></returns>
        /// <see cref="OnAppliedChanges" />
        /// <example>
        ///     <code lang="cs">
        ///         public bool OnApply()
        ///         {
        ///         var obj = this.Preferences.Object as SettingsObject;
        ///         var gui = this.GUI as Settings;
        ///         if (obj == null) return false;
        ///         if (gui == null) return false;
        ///         if (gui.HasChanges)
        ///         {
        ///         return this.Preferences.Save();
        ///         }
        ///         return true;
        ///         }
        ///     </code>
        /// </example>
        bool OnApply();

        /// <summary>
        ///     This is the last event called after all the preference pages have been applied.
        /// </summary>
        void OnAppliedChanges();
    }
}
