using System.Globalization;
using System.Windows.Forms;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;

namespace Mirilix.Windows.User
{
	/// <summary>
	/// A keyboard shortcut held as one WinForms Keys value: the key code with its Control, Shift
	/// and Alt bits. Two shortcuts with the same Keys value are equal, so shortcuts built in
	/// different places can be looked up in sets and maps.
	/// </summary>
	public class KeyboardShortcutWin : IKeyboardShortCut
	{
		#region << Members >>

		static readonly KeysConverter s_oKeysConverter = new KeysConverter();

		#endregion

		#region << Construction & Destruction >>

		public KeyboardShortcutWin( Keys pKeys )
		{
			Keys = pKeys;
		}

		#endregion

		#region << Properties & Lookups >>

		public Keys Keys { get; }

		/// <summary>
		/// The shortcut as the user reads it, in the current culture (as "Ctrl+Shift+S").
		/// </summary>
		public string DisplayString => s_oKeysConverter.ConvertToString( Keys );

		/// <summary>
		/// The shortcut as it is stored, independent of the culture.
		/// </summary>
		public string GetShortcutString()
		{
			return s_oKeysConverter.ConvertToString( null, CultureInfo.InvariantCulture, Keys );
		}

		#endregion

		#region << Static >>

		/// <summary>
		/// Gives the main-keyboard key that a numeric keypad key stands for (NumPad0..NumPad9 give
		/// D0..D9; Add, Subtract and Decimal give Oemplus, OemMinus and OemPeriod). pKey is a key
		/// code without modifiers; any other key gives false.
		/// </summary>
		public static bool MappedNumericKeypadKey( Keys pKey, out Keys pMappedKey )
		{
			if( pKey >= Keys.NumPad0 && pKey <= Keys.NumPad9 )
			{
				pMappedKey = Keys.D0 + ( pKey - Keys.NumPad0 );
				return true;
			}

			switch( pKey )
			{
				case Keys.Add:
					pMappedKey = Keys.Oemplus;
					return true;
				case Keys.Subtract:
					pMappedKey = Keys.OemMinus;
					return true;
				case Keys.Decimal:
					pMappedKey = Keys.OemPeriod;
					return true;
			}

			pMappedKey = pKey;
			return false;
		}

		#endregion

		#region << Equality >>

		public override bool Equals( object obj )
		{
			return obj is KeyboardShortcutWin oOther && oOther.Keys == Keys;
		}

		public override int GetHashCode()
		{
			return Keys.GetHashCode();
		}

		#endregion
	}
}
