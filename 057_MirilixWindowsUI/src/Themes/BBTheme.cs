/*
 * Holds the application-wide current theme in a static field and falls back to a lazily built
 * light theme while none has been set. Assigning a different theme raises ThemeChanged, whose add
 * and remove are routed through a WeakEventManager keyed by the event name.
 */
using System;

using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Windows.UI.Themes.Interfaces;

namespace Mirilix.Windows.UI.Themes
{
	/// <summary>
	///     Provides access to the current theme.
	/// </summary>
	public static class BBTheme
	{
		#region Public Properties and Events

		public static event EventHandler ThemeChanged
		{
			add => EventManager.Subscribe<EventArgs>(nameof(ThemeChanged), value);
			remove => EventManager.Unsubscribe<EventArgs>(nameof(ThemeChanged), value);
		}

		public static ITheme Theme
		{
			// A null _theme, whether never set or set to null, makes every read return the shared
			// LightTheme instance.
			get => _theme ?? _lightTheme.Value;
			set
			{
				// Static object.Equals, so reassigning the same or an equal theme raises no event,
				// but a first assignment of LightTheme still fires even though the effective theme
				// is unchanged.
				if (!Equals(value, _theme))
				{
					_theme = value;

					EventManager.InvokeEvent<EventArgs>(nameof(ThemeChanged), null, EventArgs.Empty);
				}
			}
		}

		public static ITheme LightTheme => _lightTheme.Value;

		public static ITheme DarkTheme => _darkTheme.Value;

		#endregion

		#region Private Members

		private static readonly WeakEventManager EventManager = new WeakEventManager();

		private static ITheme _theme;

		private static readonly Lazy<ITheme> _lightTheme = new Lazy<ITheme>(() => new LightTheme());

		private static readonly Lazy<ITheme> _darkTheme = new Lazy<ITheme>(() => new DarkTheme());

		#endregion
	}
}
