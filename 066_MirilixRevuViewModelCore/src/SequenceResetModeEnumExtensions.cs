using Mirilix.Core.Localization;
using Mirilix.Types.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core
{
	/// <summary>
	/// This file contains extension methods for SequenceResetModeEnum used by the UserStamp view model. The methods convert sequence reset 
	/// modes to and from text dispayed in the UI.
	/// </summary>
	public static class SequenceResetModeEnumExtensions
	{
		/// <summary>
		/// Modes other than Document and Page fall back to the enum name, which is not translated.
		/// </summary>
		public static string ToUIString(this SequenceResetModeEnum pResetMode)
		{
			switch (pResetMode)
			{
				case SequenceResetModeEnum.Document:
					return CoreLoc.Translated.StrDocument;
				case SequenceResetModeEnum.Page:
					return CoreLoc.Translated.StrPage;
			}
			return pResetMode.ToString();
		}
	}

	/// <summary>
	/// This is the value converter that is used to convert sequence reset modes to and from text displayed in the UI.
	/// </summary>
	public class SequenceResetModeValueConverter
	{
		#region Fields

		/// <summary>
		/// Pre-computed values for the conversion from sequence reset mode to text and vice versa.
		/// </summary>
		private static readonly Dictionary<string, SequenceResetModeEnum> _stringConversions =
			new Dictionary<string, SequenceResetModeEnum>
			{
				{SequenceResetModeEnum.Document.ToUIString(), SequenceResetModeEnum.Document},
				{SequenceResetModeEnum.Page.ToUIString(), SequenceResetModeEnum.Page}
			};

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public SequenceResetModeValueConverter()
		{
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Converts a UI text string into a sequence reset mode
		/// </summary>
		/// <param name="pString">The UI String</param>
		/// <returns>The equivalent SequenceResetModeEnum</returns>
		public static SequenceResetModeEnum FromUIString(string pString)
		{
			SequenceResetModeEnum result;
			// Text outside the table maps to Document; a null string throws from the dictionary
			// lookup.
			if (!_stringConversions.TryGetValue(pString, out result))
			{
				return SequenceResetModeEnum.Document;
			}
			return result;
		}

		#endregion
		
		#region Value Converter Methods
		
		/// <summary>
		/// Converts a passed in value into a string suitable to display in the UI. Used whenever the value
		/// is used as a binding.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Throws if the bound value is not a SequenceResetModeEnum.
			return ((SequenceResetModeEnum) value).ToUIString();
		}

		/// <summary>
		/// Converts a string the the UI value it represents. Used whenever the value is set from a binding.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// Throws if the bound value is not a string.
			return FromUIString((string) value);
		}

		#endregion
	}
}
