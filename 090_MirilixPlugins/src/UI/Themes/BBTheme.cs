/*
 * Keeps the current theme for the whole process in static state and announces changes through the
 * ThemeChanged event, with handlers registered on a shared WeakEventManager under the event's
 * name. Reading Theme falls back to a LightTheme created on first use when none was set. Setting
 * Theme raises ThemeChanged only when the new value differs, by Equals, from the stored field.
 */
namespace Mirilix.Plugins.UI.Themes
{
    using System;
    using Mirilix.Core.Utilities.Eventing.Weak;
    using Interfaces;

    public static class BBTheme
    {
        private static ITheme _theme;
        private static ITheme _defaultTheme;

        private static readonly WeakEventManager EventManager = new WeakEventManager();

        public static event EventHandler ThemeChanged
        {
            add
            {
                EventManager.Subscribe<EventArgs>(nameof(ThemeChanged), value);
            }
            remove
            {
                EventManager.Unsubscribe<EventArgs>(nameof(ThemeChanged), value);
            }
        }

        public static ITheme Theme
        {
            get
            {
                return _theme ?? DefaultTheme;
            }
            set
            {
                // This compares with the stored field, not the fallback, so the first assignment
                // of any theme raises the event.
                if (!Equals(value, _theme))
                {
                    _theme = value;
                    // The sender is null because the event is static. For example, assigning a
                    // second LightTheme over a LightTheme raises nothing, since LightTheme
                    // instances compare equal.
                    EventManager.InvokeEvent<EventArgs>(nameof(ThemeChanged), null, EventArgs.Empty);
                }
            }
        }

        private static ITheme DefaultTheme
        {
            get
            {
                if (_defaultTheme == null)
                {
                    _defaultTheme = new LightTheme();
                }

                return _defaultTheme;
            }
        }
    }
}
