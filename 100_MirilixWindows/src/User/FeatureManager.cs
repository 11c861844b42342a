/*
 * Keeps the registry of features by string key, plus a map from key combinations to features that
 * drives keyboard shortcuts. Every Register overload funnels into the full Register, which
 * validates before adding anything; RegisterGroup adds menu groups to the same registry.
 * ProcessKeyShortcut resolves a key event to a feature through GetFeature and runs it.
 * LoadKeyboardShortCuts replaces the whole shortcut map from the loader whenever the loader raises
 * ShortcutsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Brand.Wrapper;
using Mirilix.Core.Entitlement;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Forms;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.User
{
	using Redline = Mirilix.Framework.Redline;

	// <summary>
	// This class helps manage all the features in the app. Features are 
	//  things the user can do - open files, paste, view properties, etc.
	// </summary>
	public class FeatureManager : IUserSettings, IEnumerable<AFeature>
	{
		#region << Members >>

		readonly IEntitlementService _entitlementService;

		/// <summary>
		/// Holds both Feature and FeatureGroup entries under one key space, so a group and a
		/// feature cannot share a key.
		/// </summary>
		readonly Dictionary<string, AFeature> m_oFeatureMap;

		/// <summary>
		/// Not readonly because LoadKeyboardShortCuts swaps in a freshly built map instead of
		/// editing this one.
		/// </summary>
		Dictionary<Keys, Feature> m_oKeyMap;
		readonly List<FeatureSeparator> m_oSeparators;

		/// <summary>
		/// Key combinations that, while menu accelerators are enabled, are left to the menus
		/// instead of running their mapped feature.
		/// </summary>
		readonly HashSet<Keys> m_accessibilityKeys;

		#endregion

		#region << Construction & Destruction >>

		public FeatureManager(InputManager pInputManger, IEntitlementService entitlementService)
		{
			InputManager = pInputManger ?? throw new ArgumentNullException( nameof( pInputManger ) );
			_entitlementService = entitlementService ?? throw new ArgumentNullException(nameof(entitlementService));

			m_oFeatureMap = new Dictionary<string, AFeature>();
			m_oKeyMap = new Dictionary<Keys, Feature>();
			m_oSeparators = new List<FeatureSeparator>();
			m_accessibilityKeys = new HashSet<Keys>();

			KeyboardShortcutLoaderWin = new KeyboardShortcutLoaderWin();
			KeyboardShortcutTextWriter = new KeyboardShortcutTextWriter();

			// From here on every ShortcutsChanged rebuilds the key map; until then it holds only
			// the shortcuts given at registration.
			KeyboardShortcutLoaderWin.ShortcutsChanged += LoadKeyboardShortCuts;
		}
		
		#endregion

		#region << Properties & Lookups >>

		public InputManager InputManager { get; }

		public KeyboardShortcutLoaderWin KeyboardShortcutLoaderWin { get; }

		public KeyboardShortcutTextWriter KeyboardShortcutTextWriter { get; }

		// Usage:
		//		oMenu.Items.Add( Redline.Core.FeatureManager.BuildSeparator( Editing.Cut, Editing.Paste ) );
		public ToolStripSeparator BuildSeparator( params string[] pFeatures )
		{
			FeatureSeparator oSep = new FeatureSeparator( pFeatures );
			m_oSeparators.Add( oSep );
			return oSep.Separator;
		}


		/// <summary>
		/// Get Key Map
		/// </summary>
		public Dictionary<IKeyboardShortCut, string> GetCurrentShortcuts()
		{
			// One entry per mapped key, so a feature with two shortcuts appears twice with the
			// same ID.
			var shortcuts = new Dictionary<IKeyboardShortCut, string>();
			foreach( Keys key in m_oKeyMap.Keys )
			{
				var feature = m_oKeyMap[key];

				shortcuts.Add( new KeyboardShortcutWin( key ), feature.ID );
			}

			return shortcuts;
		}

		public void RegisterGroup( string pKey, string pDisplayString, params string[] pFeatures )
		{
			RegisterGroup( pKey, pDisplayString, null, false, pFeatures );
		}
		public void RegisterGroup( string pKey, string pDisplayString, string pImageName = null, bool isVisibleWhenLocked = false, string[] features = null )
		{
			// Duplicate keys throw, including a key already used by a feature; groups never get
			// shortcuts.
			if( m_oFeatureMap.ContainsKey( pKey ) )
				throw new Exception( "Feature already registered" );

			m_oFeatureMap.Add( pKey, new FeatureGroup( pKey, pDisplayString, pImageName, isVisibleWhenLocked, features ) );
		}
		public void Register( string pKey, string pDisplayString, EventHandler pHandler, params Keys[] pShortcuts )
		{
			Register( pKey, pDisplayString, null, false, null, pHandler, pShortcuts );
		}
		[Obsolete( "This version does not support swapping locked modes. Use locked in view mode instead." )]
		public void Register( string pKey, string pDisplayString, string pImageName, EventHandler pHandler, params Keys[] pShortcuts)
		{
			Register( pKey, pDisplayString, pImageName, false, null, pHandler, pShortcuts );
		}

		public void RegisterLockedInViewMode(string pKey, string pDisplayString, EventHandler pHandler, params Keys[] pShortcuts)
		{
			Register(pKey, pDisplayString, null, true, null, pHandler, pShortcuts);
		}

		public void RegisterLockedInViewMode(string pKey, string pDisplayString, string pImageName, EventHandler pHandler, params Keys[] pShortcuts)
		{
			Register(pKey, pDisplayString, pImageName, true, null, pHandler, pShortcuts);
		}

		public void Register(string key, string displayString, string imageName, bool isLockedInViewMode, EventHandler execute, Keys[] shortcuts = null)
		{
			Register(key, displayString, imageName, isLockedInViewMode, null, execute, shortcuts);
		}

		public void Register(string key, string displayString, string imageName, bool isLockedInViewMode, Func<bool> canExecute, EventHandler execute, Keys[] shortcuts = null)
		{
			if( m_oFeatureMap.ContainsKey( key ) )
				throw new Exception( "Feature already registered" );

			// A single Keys.None, as a params caller may pass to mean no shortcut, is treated as
			// none.
			if( shortcuts is not null && shortcuts.Length == 1 && shortcuts[0] == Keys.None)
				shortcuts = null;

			if( shortcuts is not null )
			{
				// All shortcuts are checked before anything is added, so a clash leaves both maps
				// unchanged; repeats inside the same array are not caught and just map twice to
				// the same feature.
				foreach( Keys key2 in shortcuts )
				{
					if( m_oKeyMap.ContainsKey( key2 ) )
						throw new Exception( "Shortcut already registered" );
				}
			}

			if( execute is null )
				throw new Exception( "Null pHandler" );

			// The default asks the entitlement service on each call, using this feature's key
			// captured by the lambda.
			if (canExecute == null)
			{
				canExecute = () => _entitlementService.IsFeatureEntitled(key);
			}

			var oFeature = new Feature( key, displayString, isLockedInViewMode, canExecute, imageName, execute, shortcuts );

			m_oFeatureMap.Add( key, oFeature );

			if( shortcuts is not null )
			{
				foreach( Keys key2 in shortcuts )
					m_oKeyMap[key2] = oFeature;
			}
		}

		public void Unregister(Keys pShortcut)
		{
			// Only the key mapping goes; the feature stays registered, an unmapped key is a no-op,
			// and the next LoadKeyboardShortCuts rebuilds the map from the loader.
			m_oKeyMap.Remove(pShortcut);
		}

		public Feature this[string pKey]
		{
			get
			{
				// Unknown keys and groups both give null, since the stored value is cast to
				// Feature.
				m_oFeatureMap.TryGetValue(pKey, out var result);
				return result as Feature;
			}
		}
		public FeatureGroup GetGroup( string pKey )
		{
			// Unlike the indexer, an unknown key throws KeyNotFoundException; a non-group entry
			// gives null.
			return m_oFeatureMap[pKey] as FeatureGroup;
		}
		public AFeature GetAny( string pKey )
		{
			return m_oFeatureMap[pKey];
		}

		#endregion

		#region << Methods >>

		private bool GetFeature( Keys pKeys, out Feature feature )
		{
			// Exact match first; otherwise the modifiers are stripped, the bare key is offered to
			// MappedNumericKeypadKey for an alternate, and the same modifiers are restored before
			// a second lookup. For Control|Shift|K, K is passed, and if it maps to M then
			// Control|Shift|M is looked up.
			if (m_oKeyMap.TryGetValue(pKeys, out feature))
				return true;

			var control = (pKeys & Keys.Control) is Keys.Control;
			var shift = (pKeys & Keys.Shift) is Keys.Shift;
			var alt = (pKeys & Keys.Alt) is Keys.Alt;

			var key = pKeys;
			if (control)
				key = key ^ Keys.Control;
			if (shift)
				key = key ^ Keys.Shift;
			if (alt)
				key = key ^ Keys.Alt;

			if (KeyboardShortcutWin.MappedNumericKeypadKey(key, out var numpadKey))
			{
				if (control)
					numpadKey |= Keys.Control;
				if (shift)
					numpadKey |= Keys.Shift;
				if (alt)
					numpadKey |= Keys.Alt;

				return m_oKeyMap.TryGetValue(numpadKey, out feature);
			}

			return false;
		}

		internal async System.Threading.Tasks.Task ProcessKeyShortcut( KeyEventArgs pKeyEventArgs )
		{
			if( pKeyEventArgs is null )
				return;
			
			// KeyData includes modifier bits, which lie far above these ranges, so only unmodified
			// digit, letter and numpad-digit keys return unhandled here, leaving them to the form
			// fields; Shift+A passes through.
			int iKeyCode = ( int )pKeyEventArgs.KeyData;

			//if shortcuts are disabled and we have form fields we're done.
			if(!APreferences.Keg.EnableSingleKeyShortcutsWithFormFields)
			{
				var oDocContext = Redline.Core.ActiveDocumentContext;
				if( oDocContext is not null )
				{
					var acroform = oDocContext.Document.DocCatalog.AcroForm;
					if( acroform is not null && acroform.HasNonSignature)
					{
						// digits
						if( iKeyCode >= 48 && iKeyCode <= 57 )
							return;
						// letters
						if( iKeyCode >= 65 && iKeyCode <= 90 )
							return;
						// numpad
						if( iKeyCode >= 96 && iKeyCode <= 105 )
							return;
					}
				}
			}

			Feature feature;
			if (GetFeature(pKeyEventArgs.KeyData, out feature))
			{
				//if shortcut and menu path are enabled at same time we need to verify 
				if (APreferences.Keg.AccessMenusViaKeyboardAccelerators)
				{
					// A key claimed for menu access resets panning and returns without running the
					// feature or marking the event handled.
					if (m_accessibilityKeys.Contains(pKeyEventArgs.KeyData))
					{
						await InputManager.SetKeyPanDirection(InputManager.KeyPanDirectionEnu.None);
						return;
					}
				}

				if (feature.ClearInputFlags)
					InputManager.ClearInputFlags();
				feature?.Execute();
				// Only this path sets Handled, so unmatched and skipped keys remain available to
				// other handlers.
				pKeyEventArgs.Handled = true;
				return;
			}

			await InputManager.SetKeyPanDirection( InputManager.KeyPanDirectionEnu.None );
		}

		public void LoadUserSettings( XElement pXel )
		{
		}

		public void AddAccessibilityKeys( Keys pKeys )
		{
			m_accessibilityKeys.Add( pKeys );
		}

		public void ClearAccessibilityKeys()
		{
			m_accessibilityKeys.Clear();
		}

		public void SaveUserSettings( XmlWriter pXmlTextWriter )
		{
		}

		#region << Interfaces >>

		public IEnumerator<AFeature> GetEnumerator()
		{
			// Yields features and groups alike, in dictionary order.
			foreach( AFeature oFeature in m_oFeatureMap.Values )
				yield return oFeature;
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach( AFeature oFeature in m_oFeatureMap.Values )
				yield return oFeature;
		}

		#endregion

		public void LoadKeyboardShortCuts()
		{
			var pKeyMaps = KeyboardShortcutLoaderWin.GetKeyboardShortcuts();

			// A null result keeps the current map and shortcuts untouched.
			if( pKeyMaps == null )
				return;
			
			var oLoadedMaps = new Dictionary<Keys, Feature>();

			foreach( var pair in m_oFeatureMap )
			{
				// Groups give null here, so they get no shortcuts but still have their display
				// strings updated below.
				var feature = pair.Value as Feature;

				// The loader's result is keyed by feature ID; only KeyboardShortcutWin entries are
				// kept, and a feature missing from it loses all its shortcuts.
				if( pKeyMaps.ContainsKey( pair.Key ) )
				{
					var pKeys = new List<Keys>();
					foreach( var keyComp in pKeyMaps[pair.Key] )
					{
						if( !( keyComp is KeyboardShortcutWin shortcut ) )
							continue;
						pKeys.Add( shortcut.Keys );
					}

					feature?.UpdateShortcuts( pKeys.ToArray() );

					foreach( var key in pKeys )
					{
						// Dictionary.Add throws ArgumentException if the loaded data gives the
						// same key combination to two features, or twice to one.
						if( feature is not null )
							oLoadedMaps.Add( key, feature );
					}
				}
				else
				{
					feature?.UpdateShortcuts( null);
				}
			}

			m_oKeyMap = oLoadedMaps;

			foreach( var pair in m_oFeatureMap )
			{
				// Runs after the swap, so every entry, groups included, updates its display
				// strings once the new shortcuts are in place.
				pair.Value.UpdateDisplayStrings();
			}
		}

		#endregion

		#region << Static >>

		// NOTE: This is just a helper for the Attach function. We should really
		//       only have to cast once since there seems to be a problem when
		//       Object is a string. It can't be cast as a string?
 public static bool GetBool( object sender, bool pDefault )
		{
			// Yields the Tag only when sender is a ToolStripItem whose Tag is a boxed bool; any
			// other sender, a null Tag or another type gives pDefault.
			ToolStripItem Tool = sender as ToolStripItem;
			return Tool != null && Tool.Tag is bool ? (bool)Tool.Tag : pDefault;
		}
 public static int GetInt( object sender, int pDefault )
		{
			// A Tag holding another numeric type, such as long, fails the int test and gives
			// pDefault.
			ToolStripItem Tool = sender as ToolStripItem;
			return Tool != null && Tool.Tag is int ? (int)Tool.Tag : pDefault;
		}
 public static string GetString( object sender, string pDefault )
		{
			ToolStripItem Tool = sender as ToolStripItem;
			return Tool != null && Tool.Tag is string ? (string)Tool.Tag : pDefault;
		}

		#endregion
	}
}
