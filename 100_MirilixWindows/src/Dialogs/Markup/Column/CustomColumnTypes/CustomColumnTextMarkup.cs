using System.Collections.Generic;
using Mirilix.Core.Utilities.Eventing.Weak;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
	/// <summary>
	/// View model for a text column: whether it takes several lines and its default text.
	/// </summary>
	public class CustomColumnTextMarkup : WeakPropertyChangedNotifier
	{
		private bool _multiline;
		private string _defaultValue;

		public bool Multiline
		{
			get
			{
				return this._multiline;
			}
			set
			{
				if (this._multiline == value)
					return;
				this._multiline = value;
				this.RaisePropertyChanged("Multiline");
			}
		}

		public string DefaultValue
		{
			get
			{
				return this._defaultValue;
			}
			set
			{
				if (this._defaultValue == value)
					return;
				this._defaultValue = value;
				this.RaisePropertyChanged("DefaultValue");
			}
		}

		public CustomColumnTextMarkup(Dictionary<string, string> pData)
		{
			this.LoadData(pData);
		}

		/// <summary>
		/// The stored text keeps line breaks as "\r"; the text box shows them as "\r\n".
		/// </summary>
		public void LoadData(Dictionary<string, string> pData)
		{
			string data;
			this._multiline = pData.TryGetValue("Multiline", out data) && bool.Parse(data);
			this._defaultValue = pData.TryGetValue("DefaultValue", out data) ? data.Replace("\r", "\r\n") : string.Empty;
		}

		public bool SaveTextData(Dictionary<string, string> pData)
		{
			pData["Multiline"] = this.Multiline.ToString();
			if (!string.IsNullOrEmpty(this.DefaultValue))
				pData["DefaultValue"] = this.DefaultValue.Replace("\r\n", "\r");
			else
				pData.Remove("DefaultValue");
			return true;
		}
	}
}
