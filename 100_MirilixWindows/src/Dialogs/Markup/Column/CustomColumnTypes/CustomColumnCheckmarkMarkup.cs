using System.Collections.Generic;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
	/// <summary>
	/// View model for a checkmark column: whether new markups start marked.
	/// </summary>
	public class CustomColumnCheckmarkMarkup : WeakPropertyChangedNotifier
	{
		private bool _defaultChecked;

		public bool DefaultChecked
		{
			get
			{
				return this._defaultChecked;
			}
			set
			{
				if (this._defaultChecked == value)
					return;
				this._defaultChecked = value;
				this.RaisePropertyChanged("DefaultChecked");
			}
		}

		public CustomColumnCheckmarkMarkup(Dictionary<string, string> pData)
		{
			this.LoadData(pData);
		}

		/// <summary>
		/// A missing or unreadable value leaves the column unmarked by default.
		/// </summary>
		public void LoadData(Dictionary<string, string> pData)
		{
			string defValue;
			bool defVal;
			this._defaultChecked = pData.TryGetValue("DefaultValue", out defValue) && bool.TryParse(defValue, out defVal) && defVal;
		}

		public bool SaveCheckmarkData(Dictionary<string, string> pData)
		{
			pData["DefaultValue"] = this.DefaultChecked.ToString();
			return true;
		}
	}
}
