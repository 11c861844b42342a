using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
	/// <summary>
	/// One option of a choice column as the option list shows it: its text, its subject, its number
	/// as text (empty when it has none) and whether it is the default of its subject.
	/// </summary>
	public class ChoiceItem : WeakPropertyChangedNotifier
	{
		private string _item;
		private string _subject;
		private string _numericValue;
		private bool _default;

		public ChoiceItem(string pItem, string pSubject, string pNumericValue, bool pDefault)
		{
			_item = pItem;
			_subject = pSubject;
			_numericValue = pNumericValue;
			_default = pDefault;
		}

		public string Item
		{
			get { return _item; }
			set
			{
				if (_item == value)
					return;
				_item = value;
				RaisePropertyChanged("Item");
				RaisePropertyChanged("Text");
			}
		}

		/// <summary>
		/// The text the option list shows for the option: its item.
		/// </summary>
		public string Text
		{
			get { return _item; }
		}

		public string Subject
		{
			get { return _subject; }
			set
			{
				if (_subject == value)
					return;
				_subject = value;
				RaisePropertyChanged("Subject");
			}
		}

		public string NumericValue
		{
			get { return _numericValue; }
			set
			{
				if (_numericValue == value)
					return;
				_numericValue = value;
				RaisePropertyChanged("NumericValue");
			}
		}

		public bool Default
		{
			get { return _default; }
			set
			{
				if (_default == value)
					return;
				_default = value;
				RaisePropertyChanged("Default");
			}
		}
	}
}
