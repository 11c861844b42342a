/*
 * Keeps each registered feature and feature group in one dictionary keyed by its string ID, and a
 * second dictionary from Keys combinations to the features they trigger. Register and
 * RegisterGroup fill these maps. TryHandleKeyPress looks incoming key data up in the shortcut map
 * and runs the matching feature. LoadKeyboardShortCuts rebuilds the shortcut map from the shortcut
 * loader whenever it raises ShortcutsChanged. Color updates from the core are passed on to every
 * entry, and static helpers read typed values from a ToolStripItem's Tag inside handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Forms;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Windows.User;

namespace Mirilix.Framework.User
{
	#region FeatureManager

	public class FeatureManager : IUserSettings, IEnumerable<AFeature>
	{
		#region Member Variables

		/// <summary>
		/// Features and groups share this one key space, so a group and a feature can never use the
		/// same ID; both Register and RegisterGroup throw on a taken key.
		/// </summary>
		private Dictionary<System.String, AFeature> mSettingsDict = null;

		/// <summary>
		/// Each key combination maps to at most one feature. Register adds entries here, and
		/// LoadKeyboardShortCuts replaces the whole dictionary.
		/// </summary>
		private Dictionary<Keys, Feature> mShortcutsDict = null;

		private List<FeatureSeparator> mSeparatorList = null;

		/// <summary>
		/// Key combinations that the menus claim as accelerators; TryHandleKeyPress leaves these to
		/// the menu when the matching preference is on.
		/// </summary>
		private HashSet<Keys> mAccessibilityKeys = new HashSet<Keys>();

		#endregion // Member Variables


		#region Constructor

		public FeatureManager()
		{
			this.mSettingsDict = new Dictionary<System.String, AFeature>();
			this.mShortcutsDict = new Dictionary<Keys, Feature>();
			this.mSeparatorList = new List<FeatureSeparator>();

			// The color handler is attached only if the core exists when the manager is built; a
			// manager created before that never receives color updates.
			if (Redline.Core != null)
			{
				Redline.Core.OnColorUpdate += new Handler(this.UpdateForms);
			}

			this.KeyboardShortcutLoaderWin = new KeyboardShortcutLoaderWin();
			this.KeyboardShortcutTextWriter = new KeyboardShortcutTextWriter();

			// Any change reported by the loader rebuilds the shortcut map, so shortcuts given at
			// registration last only until the first load.
			this.KeyboardShortcutLoaderWin.ShortcutsChanged += this.LoadKeyboardShortCuts;
		} // FeatureManager

		#endregion // Constructor


		#region UpdateForms Method

		/// <summary>
		/// Runs on each color update from the core, so every feature and group can refresh its
		/// appearance.
		/// </summary>
		private void UpdateForms()
		{
			foreach (AFeature lFeature in this.mSettingsDict.Values)
			{
				lFeature.OnColorUpdate();
			}
		}

		#endregion // UpdateForms Method

		#region InputManager Property

		/// <summary>
		/// The input manager of the running application, whose current interaction the features read and set.
		/// </summary>
		public InputManager InputManager
		{
			get { return Redline.Core?.InputManager; }
		}

		#endregion // InputManager Property

		#region Keyboard Shortcut Properties

		public KeyboardShortcutLoaderWin KeyboardShortcutLoaderWin { get; }

		public KeyboardShortcutTextWriter KeyboardShortcutTextWriter { get; }

		#endregion // Keyboard Shortcut Properties

		#region BuildSeparator Method

		/// <summary>
		/// The FeatureSeparator is kept in mSeparatorList, and the caller gets only its
		/// ToolStripSeparator to place in a menu.
		/// </summary>
		public ToolStripSeparator BuildSeparator(params String[] pFeatures)
		{
			FeatureSeparator lFeatureSeparator = new FeatureSeparator(pFeatures);
			this.mSeparatorList.Add(lFeatureSeparator);

			return lFeatureSeparator.Separator;
		} // BuildSeparator

		#endregion // BuildSeparator Method

		#region GetCurrentShortcuts Method

		/// <summary>
		/// Get Key Map
		/// </summary>
		public Dictionary<IKeyboardShortCut, string> GetCurrentShortcuts()
		{
			// Builds a new dictionary on each call from the current shortcut map, pairing each key
			// combination with the ID of the feature it runs.
			var shortcuts = new Dictionary<IKeyboardShortCut, string>();
			foreach (Keys key in this.mShortcutsDict.Keys)
			{
				var feature = this.mShortcutsDict[key];

				shortcuts.Add(new KeyboardShortcutWin(key), feature.ID);
			}

			return shortcuts;
		} // GetCurrentShortcuts

		#endregion // GetCurrentShortcuts Method

		#region RegisterGroup Method

		public void RegisterGroup(String pKey, String pDisplayString, params String[] pFeatures)
		{
			this.RegisterGroup(pKey, pDisplayString, null, null, pFeatures);

		} // RegisterGroup


		public void RegisterGroup(String pKey, String pDisplayString, Bitmap pIcon, params String[] pFeatures)
		{
			this.RegisterGroup(pKey, pDisplayString, pIcon, null, pFeatures);

		} // RegisterGroup


		/// <summary>
		/// All RegisterGroup overloads end here; a missing icon or dark icon is passed on as null.
		/// </summary>
		public void RegisterGroup(String pKey, String pDisplayString, Bitmap pIcon, Bitmap pIconDark, params String[] pFeatures)
		{
			if (this.mSettingsDict.ContainsKey(pKey))
			{
				throw new Exception("Feature already registered");
			}

			FeatureGroup lFeatureGroup = new FeatureGroup(pKey, pDisplayString, pIcon, pIconDark, pFeatures);
			this.mSettingsDict.Add(pKey, lFeatureGroup);

		} // RegisterGroup

		#endregion // RegisterGroup Method

		#region Register Method

		public void Register(String pKey, String pDisplayString, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, false, null, null, pHandler, pShortcuts);

		} // Register


		public void Register(String pKey, String pDisplayString, bool pLocked, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, pLocked, null, null, pHandler, pShortcuts);

		} // Register


		public void Register(String pKey, String pDisplayString, Bitmap pIcon, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, false, pIcon, null, pHandler, pShortcuts);

		} // Register


		public void Register(String pKey, String pDisplayString, Bitmap pIcon, Bitmap pIconDark, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, false, pIcon, pIconDark, pHandler, pShortcuts);

		} // Register


		public void Register(String pKey, String pDisplayString, bool pLocked, Bitmap pIcon, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, pLocked, pIcon, null, pHandler, pShortcuts);

		} // Register


		/// <summary>
		/// All Register overloads that take bitmaps end here. Every check runs before anything is
		/// added, so a throw leaves both dictionaries unchanged.
		/// </summary>
		public void Register(String pKey, String pDisplayString, bool pLocked, Bitmap pIcon, Bitmap pIconDark, EventHandler pHandler, params Keys[] pShortcuts)
		{
			if (this.mSettingsDict.ContainsKey(pKey))
			{
				throw new Exception("Feature already registered");
			}

			// A single Keys.None stands for "no shortcut", so a call such as Register(id, text,
			// handler, Keys.None) registers the feature without any key.
			if (pShortcuts != null && pShortcuts.Length == 1 && pShortcuts[0] == Keys.None)
			{
				pShortcuts = null;
			}

			if (pShortcuts != null)
			{
				// This checks each key only against keys already registered. The same key given
				// twice in pShortcuts is not rejected, and the indexer assignment below stores it
				// once.
				foreach (Keys lShortcut in pShortcuts)
				{
					if (this.mShortcutsDict.ContainsKey(lShortcut))
					{
						throw new Exception("Shortcut already registered");
					}
				}
			}

			if (pHandler == null)
			{
				throw new Exception("Null pHandler");
			}

			Feature lFeature = new Feature(pKey, pDisplayString, pLocked, pIcon, pIconDark, pHandler, pShortcuts);
			this.mSettingsDict.Add(pKey, lFeature);

			if (pShortcuts != null)
			{
				foreach (Keys lShortcut in pShortcuts)
				{
					this.mShortcutsDict[lShortcut] = lFeature;
				}
			}

		} // Register


		/// <summary>
		/// Registers a feature whose icon is named: the image of that name in the light theme, and in
		/// the dark theme for its dark icon.
		/// </summary>
		public void Register(String pKey, String pDisplayString, String pImageName, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, pImageName, false, pHandler, pShortcuts);

		} // Register


		/// <summary>
		/// Registers a feature with a named icon that is locked while the document is in view mode.
		/// </summary>
		public void RegisterLockedInViewMode(String pKey, String pDisplayString, String pImageName, EventHandler pHandler, params Keys[] pShortcuts)
		{
			this.Register(pKey, pDisplayString, pImageName, true, pHandler, pShortcuts);

		} // RegisterLockedInViewMode


		/// <summary>
		/// Registers a feature with a named icon; pLockedInViewMode disables it while the program is in
		/// view mode (the feature itself is not locked).
		/// </summary>
		public void Register(String pKey, String pDisplayString, String pImageName, bool pLockedInViewMode, EventHandler pHandler, params Keys[] pShortcuts)
		{
			// The icons are looked up by name in both the light and dark theme. The two properties
			// are set afterwards through mSettingsDict[pKey], which works only because the call
			// just above added that key.
			this.Register(pKey, pDisplayString, false, GetThemeImage(Mirilix.Windows.UI.Themes.BBTheme.LightTheme, pImageName),
				GetThemeImage(Mirilix.Windows.UI.Themes.BBTheme.DarkTheme, pImageName), pHandler, pShortcuts);
			this.mSettingsDict[pKey].IsLockedInViewMode = pLockedInViewMode;
			this.mSettingsDict[pKey].ImageName = pImageName;

		} // Register


		/// <summary>
		/// Registers a feature whose handler runs only while pCanExecute allows it (entitlement and
		/// product feature checks); with no pCanExecute the handler always runs.
		/// </summary>
		public void Register(String pKey, String pDisplayString, String pImageName, bool pLockedInViewMode, Func<bool> pCanExecute, EventHandler pHandler, params Keys[] pShortcuts)
		{
			EventHandler lHandler = pHandler;
			// The check is wrapped around the handler, so pCanExecute is evaluated on each run,
			// not once at registration.
			if (pCanExecute != null && pHandler != null)
			{
				lHandler = delegate (object sender, EventArgs e)
				{
					if (pCanExecute())
					{
						pHandler(sender, e);
					}
				};
			}

			this.Register(pKey, pDisplayString, pImageName, pLockedInViewMode, lHandler, pShortcuts);

		} // Register


		/// <summary>
		/// Keys that the menus take as accelerators (Alt and a menu's letter).
		/// </summary>
		public void AddAccessibilityKeys(Keys pKeys)
		{
			this.mAccessibilityKeys.Add(pKeys);
		}

		public void ClearAccessibilityKeys()
		{
			this.mAccessibilityKeys.Clear();
		}

		/// <summary>
		/// Resolves pImageName through the theme's image set, so the same name can give a different
		/// bitmap in each theme.
		/// </summary>
		internal static Bitmap GetThemeImage(Mirilix.Windows.UI.Themes.Interfaces.ITheme pTheme, String pImageName)
		{
			return Mirilix.Windows.UI.Themes.Interfaces.IImagesExtensions.GetImageFromName(pTheme.Images, pImageName);
		}

		#endregion // Register Method

		#region Unregister Method

		/// <summary>
		/// Only the key-to-feature mapping is removed. The feature keeps its own shortcut list, and
		/// a later LoadKeyboardShortCuts can map the key again.
		/// </summary>
		public void Unregister(Keys pShortcut)
		{
			this.mShortcutsDict.Remove(pShortcut);

		} // Unregister

		#endregion // Unregister Method


		#region this[] Method

		public Feature this[String pKey]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown key, and returns null when the key
				// belongs to a group.
				return this.mSettingsDict[pKey] as Feature;
			} // get

		} // this[]

		#endregion // this[] Method

		#region GetGroup Method

		/// <summary>
		/// Gets the group, if pKey is not a group, it returns null
		/// </summary>
		public FeatureGroup GetGroup(String pKey)
		{
			return this.mSettingsDict[pKey] as FeatureGroup;

		} // GetGroup

		#endregion // GetGroup Method

		#region GetAny Method

		/// <summary>
		/// Returns features and groups alike, and throws KeyNotFoundException for an unknown key.
		/// </summary>
		public AFeature GetAny(String pKey)
		{
			return this.mSettingsDict[pKey];
		}

		#endregion // GetAnyMethod

		#region TryHandleKeyPress Method

		internal void TryHandleKeyPress(KeyEventArgs pE)
		{
			if (pE == null)
			{
				return;
			}

			// KeyData includes modifier bits, so the range checks below match only keys pressed
			// without a modifier. For example, Ctrl+S is Keys.Control (131072) plus 83, which
			// gives 131155; that is outside every range, so the shortcut still runs over form
			// fields.
			int lKeyInt = (int) pE.KeyData;


			// Plain digits and letters are let through to the form only when the active document
			// has non-signature form fields and the preference is off.
			if (!APreferences.Keg.EnableSingleKeyShortcutsWithFormFields)
			{
				DocumentContext lActiveDocumentContext = Redline.Core.ActiveDocumentContext;

				if (lActiveDocumentContext != null)
				{
					AcroForm lAcroForm = lActiveDocumentContext.Document.DocCatalog.AcroForm;

					if (lAcroForm != null && lAcroForm.HasNonSignature)
					{
						// Numbers
						if (lKeyInt >= 48 && lKeyInt <= 57)
						{
							return;
						}

						// Alphabet
						if (lKeyInt >= 65 && lKeyInt <= 90)
						{
							return;
						}

						// Numpad
						if (lKeyInt >= 96 && lKeyInt <= 105)
						{
							return;
						}
					}
				}
			}


			Feature lFeature;
			if (this.mShortcutsDict.TryGetValue(pE.KeyData, out lFeature))
			{
				// While menus are reached through keyboard accelerators, a shortcut that is also a
				// menu accelerator is left to the menu.
				if (APreferences.Keg.AccessMenusViaKeyboardAccelerators && this.mAccessibilityKeys.Contains(pE.KeyData))
				{
					// Returning without setting Handled lets the key travel on to the menu.
					Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.None);
					return;
				}

				if (lFeature.ClearInputFlags)
				{
					Redline.Core.InputManager.ClearInputFlags();
				}

				if (lFeature != null)
				{
					lFeature.Execute();
				}
				// Handled is set only for keys found in the shortcut map, so other keys reach the
				// rest of the form's key handling.
				pE.Handled = true;
			}
			else
			{
				// A key with no shortcut resets keyboard panning and is not marked as handled.
				Redline.Core.InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.None);
			}

		} // TryHandleKeyPress

		#endregion // TryHandleKeyPress Method


		#region LoadKeyboardShortCuts Method

		public void LoadKeyboardShortCuts()
		{
			var pKeyMaps = this.KeyboardShortcutLoaderWin.GetKeyboardShortcuts();

			if (pKeyMaps == null)
				return;

			// The map is built from scratch, so any shortcut the loader does not list for a
			// feature is dropped, including ones given at registration.
			var oLoadedMaps = new Dictionary<Keys, Feature>();

			foreach (var pair in this.mSettingsDict)
			{
				// Groups give null here. They get no shortcuts, but they still have their display
				// strings refreshed in the second loop.
				var feature = pair.Value as Feature;

				if (pKeyMaps.ContainsKey(pair.Key))
				{
					var pKeys = new List<Keys>();
					foreach (var keyComp in pKeyMaps[pair.Key])
					{
						// Only Windows key shortcuts are used; any other kind of shortcut in the
						// loaded map is skipped.
						if (!(keyComp is KeyboardShortcutWin shortcut))
							continue;
						pKeys.Add(shortcut.Keys);
					}

					feature?.UpdateShortcuts(pKeys.ToArray());

					foreach (var key in pKeys)
					{
						// Add throws ArgumentException if the loader maps the same key to two
						// features. That throw would leave the old shortcut map in place, but the
						// features updated before it would keep their new shortcut lists.
						if (feature != null)
							oLoadedMaps.Add(key, feature);
					}
				}
				else
				{
					// A feature missing from the loaded map loses all its shortcuts.
					feature?.UpdateShortcuts(null);
				}
			}

			this.mShortcutsDict = oLoadedMaps;

			foreach (var pair in this.mSettingsDict)
			{
				// Display strings are refreshed only after the new map is in place, so any text
				// that shows a shortcut reflects the loaded keys.
				pair.Value.UpdateDisplayStrings();
			}
		} // LoadKeyboardShortCuts

		#endregion // LoadKeyboardShortCuts Method


		#region LoadUserSettings Method

		public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
		{

		} // LoadUserSettings

		#endregion // LoadUserSettings Method

		#region SaveUserSettings Method

		public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
		{

		} // SaveUserSettings

		#endregion // SaveUserSettings Method


		#region Convenient Methods

		#region GetBool Method

		public static bool GetBool(Object sender, bool pDefault)
		{
			// Returns pDefault when sender is not a ToolStripItem or its Tag holds a different
			// type; for example, a Tag of boxed int 1 gives pDefault, not true.
			ToolStripItem lToolStripItem = sender as ToolStripItem;

			if (lToolStripItem != null && lToolStripItem.Tag is bool)
			{
				return (bool) lToolStripItem.Tag;
			}

			return pDefault;
		} // GetBool

		#endregion // GetBool Method

		#region GetInt Method

		/// <summary>
		/// Only a Tag that is exactly a boxed int matches, so a boxed long or a numeric string
		/// falls back to pDefault.
		/// </summary>
		public static int GetInt(Object sender, int pDefault)
		{
			ToolStripItem lToolStripItem = sender as ToolStripItem;

			if (lToolStripItem != null && lToolStripItem.Tag is int)
			{
				return (int) lToolStripItem.Tag;
			}

			return pDefault;
		} // GetInt

		#endregion // GetInt Method

		#region GetString Method

		public static String GetString(Object sender, String pDefault)
		{
			ToolStripItem lToolStripItem = sender as ToolStripItem;

			if (lToolStripItem != null && lToolStripItem.Tag is String)
			{
				return (String) lToolStripItem.Tag;
			}

			return pDefault;
		} // GetString

		#endregion // GetString Method

		#endregion // Convenient Methods


		#region Enumerator Methods

		/// <summary>
		/// Yields features and groups in dictionary order. Registering while enumerating makes the
		/// dictionary throw InvalidOperationException.
		/// </summary>
		public IEnumerator<AFeature> GetEnumerator()
		{
			foreach (AFeature lFeature in this.mSettingsDict.Values)
			{
				yield return lFeature;
			} // foreach

		} // GetEnumerator

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (AFeature lFeature in this.mSettingsDict.Values)
			{
				yield return lFeature;
			} // foreach

		} // IEnumerator.GetEnumerator

		#endregion // Enumerator Methods

	} // FeatureManager

	#endregion // FeatureManager
} // [namespace]
