using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Types.Core;

namespace Mirilix.Revu.ViewModel.Core
{
	/// <summary>
	/// This file contains extension methods for SequenceStyleEnum used by the UserStamp view model. The methods convert sequence style 
	/// to and from text dispayed in the UI.
	/// </summary>
	public static class SequenceStyleExtensions
	{
		#region Public Methods

		/// <summary>
		/// Styles outside the listed cases fall back to the untranslated enum name.
		/// </summary>
		public static string ToUIString(this SequenceStyle pStyle)
		{
			switch (pStyle)
			{
				case SequenceStyle.None:
					return CoreLoc.Translated.StrBlendModeNone;
				case SequenceStyle.Number:
					return CoreLoc.Regional.StrSequenceStyleNumber;
				case SequenceStyle.RomanSmall:
					return CoreLoc.Regional.StrSequenceStyleRomanSmall;
				case SequenceStyle.RomanBig:
					return CoreLoc.Regional.StrSequenceStyleRomanBig;
				case SequenceStyle.LetterSmall:
					return CoreLoc.Regional.StrSequenceStyleLetterSmall;
				case SequenceStyle.LetterBig:
					return CoreLoc.Regional.StrSequenceStyleLetterBig;
			}
			return pStyle.ToString();
		}

		#endregion
	}

	/// <summary>
	/// This is the value converter that is used to convert sequence styles to and from text displayed in the UI.
	/// </summary>
	public class SequenceStyleValueConverter
	{
		#region Fields

		/// <summary>
		/// Pre-computed values for the conversion from sequence style to text and vice versa.
		/// </summary>
		private static readonly Dictionary<string, SequenceStyle> _stringConversions =
			new Dictionary<string, SequenceStyle>
			{
				{SequenceStyle.None.ToUIString(), SequenceStyle.None},
				{SequenceStyle.Number.ToUIString(), SequenceStyle.Number},
				{SequenceStyle.RomanSmall.ToUIString(), SequenceStyle.RomanSmall},
				{SequenceStyle.RomanBig.ToUIString(), SequenceStyle.RomanBig},
				{SequenceStyle.LetterSmall.ToUIString(), SequenceStyle.LetterSmall},
				{SequenceStyle.LetterBig.ToUIString(), SequenceStyle.LetterBig}
			};

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SequenceStyleValueConverter()
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Converts a UI text string into a sequence style.
		/// </summary>
		public static SequenceStyle FromUIString(string pString)
		{
			SequenceStyle result;
			// Unrecognised text maps to None; null throws from the dictionary lookup.
			if (!_stringConversions.TryGetValue(pString, out result))
			{
				return SequenceStyle.None;
			}
			return result;
		}

		#endregion
		
		#region Value Converter Methods
		
		/// <summary>
		/// Converts a passed in value into a string suitable to display in the UI. Used whenever the value
		/// is used as a binding.
		/// </summary>
		public object Convert(object value, System.Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// Throws if the bound value is not a SequenceStyle.
			return ((SequenceStyle) value).ToUIString();
		}

		/// <summary>
		/// Converts a string the the UI value it represents. Used whenever the value is set from a binding.
		/// </summary>
		public object ConvertBack(object value, System.Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// Throws if the bound value is not a string.
			return FromUIString((string) value);
		}
		#endregion
	}
}
