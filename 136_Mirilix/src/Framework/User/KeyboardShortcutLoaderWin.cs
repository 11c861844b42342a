using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;

namespace Mirilix.Windows.User
{
	/// <summary>
	/// Reads and writes the user's keyboard shortcuts. The file holds one line per feature key:
	/// the key, then each of its shortcuts in the culture-independent form of
	/// KeyboardShortcutWin.GetShortcutString, separated by tabs. A feature with no line keeps no
	/// shortcut once a file is loaded.
	/// </summary>
	public class KeyboardShortcutLoaderWin : IKeyboardShortcutLoader, IKeyboardShortcutWriter
	{
		#region << Members >>

		const string FILE_NAME = "KeyboardShortcuts.txt";

		static readonly KeysConverter s_oKeysConverter = new KeysConverter();

		#endregion

		#region << Events >>

		/// <summary>
		/// Raised after the user's shortcuts file is saved.
		/// </summary>
		public event Action ShortcutsChanged;

		#endregion

		#region << Properties & Lookups >>

		/// <summary>
		/// The user's shortcuts file, in the preference folder.
		/// </summary>
		static string UserFilePath => Path.Combine( PreferenceCan.PREFERENCE_LOCATION_PATH, FILE_NAME );

		/// <summary>
		/// The shortcuts the program is installed with, beside the program.
		/// </summary>
		static string DefaultsFilePath => Path.Combine( AppDomain.CurrentDomain.BaseDirectory, FILE_NAME );

		#endregion

		#region << IKeyboardShortcutLoader >>

		/// <summary>
		/// The user's saved shortcuts, or null when the user has saved none (the features keep the
		/// shortcuts they were registered with).
		/// </summary>
		public Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcuts()
		{
			return GetKeyboardShortcutsFromFile( UserFilePath );
		}

		/// <summary>
		/// The shortcuts of the file at pPath, or null when it is missing or cannot be read.
		/// </summary>
		public Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutsFromFile( string pPath )
		{
			if( string.IsNullOrEmpty( pPath ) || !File.Exists( pPath ) )
				return null;

			try
			{
				var shortcuts = new Dictionary<string, List<IKeyboardShortCut>>();
				foreach( string line in File.ReadAllLines( pPath, Encoding.UTF8 ) )
				{
					string[] fields = line.Split( '\t' );
					if( fields[0].Length == 0 )
						continue;

					var keys = new List<IKeyboardShortCut>();
					for( int i = 1; i < fields.Length; i++ )
					{
						if( fields[i].Length > 0 )
							keys.Add( new KeyboardShortcutWin( ( Keys )s_oKeysConverter.ConvertFromInvariantString( fields[i] ) ) );
					}

					shortcuts[fields[0]] = keys;
				}

				return shortcuts;
			}
			catch( Exception ex ) when( ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is FormatException )
			{
				return null;
			}
		}

		/// <summary>
		/// The shortcuts the program is installed with, or null when it is installed without a
		/// shortcuts file (the features' registered shortcuts are the defaults then).
		/// </summary>
		public Dictionary<string, List<IKeyboardShortCut>> GetKeyboardShortcutDefaults()
		{
			return GetKeyboardShortcutsFromFile( DefaultsFilePath );
		}

		#endregion

		#region << IKeyboardShortcutWriter >>

		/// <summary>
		/// Saves the mapping as the user's shortcuts and tells the listeners to reload them.
		/// </summary>
		public void SaveKeyboardShortcuts( KeyboardShortcutMapper pMapping )
		{
			if( SaveKeyboardShortcutsAs( UserFilePath, pMapping ) )
				ShortcutsChanged?.Invoke();
		}

		public bool SaveKeyboardShortcutsAs( string pFilename, KeyboardShortcutMapper pMapping )
		{
			var text = new StringBuilder();
			foreach( var pair in pMapping.Shortcuts )
			{
				text.Append( pair.Key );
				foreach( IKeyboardShortCut shortcut in pair.Value )
					text.Append( '\t' ).Append( shortcut.GetShortcutString() );
				text.AppendLine();
			}

			try
			{
				File.WriteAllText( pFilename, text.ToString(), Encoding.UTF8 );
				return true;
			}
			catch( Exception ex ) when( ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException )
			{
				return false;
			}
		}

		#endregion
	}
}
