using System;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;

namespace Mirilix.Windows.User
{
	/// <summary>
	/// Writes the keyboard shortcuts as a list for the user to read or print: one line per action
	/// that has a shortcut, its name, then its shortcuts as the user reads them, by feature group.
	/// </summary>
	public class KeyboardShortcutTextWriter : IKeyboardShortcutTextWriter
	{
		public bool SaveKeyboardShortcuts( string pFilename, KeyboardShortcutMapper pMapping )
		{
			var text = new StringBuilder();
			foreach( IShortcutAction action in pMapping.Actions.OrderBy( a => a.Group ).ThenBy( a => a.DisplayString, StringComparer.CurrentCulture ) )
			{
				if( !pMapping.Shortcuts.TryGetValue( action.Key, out var shortcuts ) || shortcuts.Count == 0 )
					continue;

				text.Append( action.DisplayString );
				text.Append( '\t' );
				text.AppendLine( string.Join( ", ", shortcuts.Select( s => s.DisplayString ) ) );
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
	}
}
